/*
 * Selects a trigger input's termination: high impedance or a 50 ohm load.
 */
namespace Keysight.M9420.Util
{
    /// <summary>
    /// Trigger termination
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    public enum TriggerTermination
    {
        /// <summary>
        /// Zero, the default.
        /// </summary>
        [Description("High Impedance")]
        HighImpedance,
        [Description("50 Ohm")]
        FiftyOhm
    }
}
