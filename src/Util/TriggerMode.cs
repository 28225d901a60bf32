namespace Keysight.M9420.Util
{
    /// <summary>
    /// This enumerates the modes of the hardware trigger.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    public enum TriggerMode
    {
        /// <summary>
        /// Level is 0, so an unset value means Level Trigger.
        /// </summary>
        [Description("Level Trigger")]
        Level,
        [Description("Pulse Trigger")]
        Pulse
    }
}
