/*
 * Wraps a single StartEventType setting, which a new instance sets to Immediate until a caller
 * assigns another value.
 */
using System;

namespace Keysight.M9420.Modulation.Events
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public sealed class StartEvent
    {
        public StartEvent()
        {
            Type = StartEventType.Immediate;
        }

        public StartEventType Type
        {
            get;
            set;
        }
    }
}
