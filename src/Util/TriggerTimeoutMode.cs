/*
 * Chooses what happens when a trigger wait times out: keep waiting, abort, or fire the trigger
 * automatically.
 */
namespace Keysight.M9420.Util
{
    /// <summary>
    /// Enumerates the possible trigger timeout modes.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    public enum TriggerTimeoutMode
    {
        /// <summary>
        /// Zero, the enum default.
        /// </summary>
        [Description("Wait Infinitely")]
        WaitInfinite,
        [Description("Timeout Abort")]
        TimeoutAbort,
        [Description("Auto Trigger On Timeout")]
        AutoTriggerOnTimeout
    }
}
