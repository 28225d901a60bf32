/*
 * Names the spectrum averaging choices: off, or peak or RMS combining, bounded by a count or by a
 * time.
 */
using Keysight.M9420.Util;

namespace Keysight.M9420.Acquisition
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    public enum SpectrumAveragingTypes
    {
        /// <summary>
        /// Zero, the default value of this enum.
        /// </summary>
        [Description("Off")]
        Off,
        [Description("Counted Peak")]
        CountedPeak,
        [Description("Counted RMS")]
        CountedRms,
        [Description("Time Peak")]
        TimePeak,
        [Description("Time RMS")]
        TimeRms
    }
}
