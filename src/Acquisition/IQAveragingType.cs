using Keysight.M9420.Util;

namespace Keysight.M9420.Acquisition
{
    // Description of averaging IQ/symbol measurements
    /// <summary>
    /// These are the available averaging types for IQ measurements.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    public enum IQAveragingType
    {
        /// <summary>
        /// Off is 0, the default for any unset field of this type.
        /// </summary>
        [Description("Off, no averaging")]
        Off,
        /// <summary>
        /// Time is 1; new types belong after it so existing values keep their numbers.
        /// </summary>
        [Description("Time")]
        Time
    }
}
