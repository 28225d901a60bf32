/*
 * Stores output trigger settings plus a synchronization type and a marker value, all as unchecked
 * properties with no defaults of their own. M9420Source creates three of these, and its
 * DefaultSettings gives them identical values except Destination.
 */
using System;
using Keysight.M9420.Util;

namespace Keysight.M9420.Trigger
{
    [System.Runtime.InteropServices.ComVisible(false)]
    internal sealed class SynchronizationTrigger : ISynchronizationTrigger, IOutputTrigger
    {
        #region IOutputTrigger Members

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
        #endregion

        public SynchronizationTriggerType Type
        {
            get; set;
        }

        public Marker MarkerValue
        {
            get; set;
        }
    }
}
