/*
 * Holds output trigger settings as plain properties with no checks or defaults, so a new instance
 * keeps type default values until a caller assigns them.
 */
using Keysight.M9420.Util;

namespace Keysight.M9420.Trigger
{
    [System.Runtime.InteropServices.ComVisible(false)]
    internal sealed class OutputTrigger : IOutputTrigger
    {
        public bool Enabled
        {
            get;
            set;
        }

        public TriggerEdge Edge
        {
            get;
            set;
        }

        public double PulseWidth
        {
            get;
            set;
        }

        public TriggersEnum Destination
        {
            get;
            set;
        }

        public TriggerMode Mode
        {
            get;
            set;
        }
    }
}
