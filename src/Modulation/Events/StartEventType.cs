/*
 * Names what starts waveform playback: starting at once, an external hardware trigger, or a
 * software trigger.
 */
using Keysight.M9420.Util;

namespace Keysight.M9420.Modulation.Events
{    
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    public enum StartEventType
    {
        /// <summary>
        /// Zero, the default for an unset value.
        /// </summary>
        [Description("Immediate")]
        Immediate,
        
        [Description("External Trigger")]
        ExternalTrigger,

        [Description("Software Trigger")]
        SoftwareTrigger
    } 
}
