/*
 * Names what drives an output trigger: a user event, a timer expiring, or another trigger.
 */
namespace Keysight.M9420.Util
{
    /// <summary>
    /// Output trigger source
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    public enum TriggerOutputSource
    {
        [Description("User Event")]
        UserEvent,
        /// <summary>
        /// Shown as "Timer" although the member is named TimerExpired.
        /// </summary>
        [Description("Timer")]
        TimerExpired,
        [Description("Other Trigger")]
        OtherTrigger
    }
}
