/*
 * Static FixedRange bounds for the module's settings; readonly fields are fixed presets, while the
 * fields in the Properties region are plain mutable statics that start as one preset and can be
 * reassigned, so readers see the last assignment.
 */
using System.Runtime.InteropServices;

namespace Keysight.M9420.Util
{
    /// <summary>
    /// Parameter limits of the M9420.
    /// </summary>
    //--------------------------------------------------------------------------
    [ComVisible(false)]                           //!< COM invisibility
    public static class M9420ParameterLimits
    {
        #region Fields

        /// <summary>
        /// Frequency presets run from 10 MHz to 3.8 GHz or to 6.0 GHz.
        /// </summary>
        internal static readonly FixedRange<double> FREQUENCY_504_LIMITS =
            new FixedRange<double>(10e6, 3.8e9);
        internal static readonly FixedRange<double> FREQUENCY_506_LIMITS =
            new FixedRange<double>(10e6, 6.0e9);
        internal static readonly FixedRange<double> POWER_1EA_LIMITS =
            new FixedRange<double>(-100.0, +25.0);
        internal static readonly FixedRange<double> BANDWIDTH_B85_LIMITS =
            new FixedRange<double>(1, 80e6);
        internal static readonly FixedRange<double> BANDWIDTH_B1X_LIMITS =
            new FixedRange<double>(1, 160e6);
        internal static readonly FixedRange<double> BANDWIDTH_B40_LIMITS =
            new FixedRange<double>(1, 40e6);
        /// <summary>
        /// Each sample-rate preset is 1.25 times the matching bandwidth preset: 40e6 to 50e6, 80e6
        /// to 100e6, 160e6 to 200e6.
        /// </summary>
        internal static readonly FixedRange<double> SAMPLE_RATE_B40_LIMITS =
            new FixedRange<double>(100, 50e6); 
        internal static readonly FixedRange<double> SAMPLE_RATE_B85_LIMITS =
            new FixedRange<double>(100, 100e6);
        internal static readonly FixedRange<double> SAMPLE_RATE_B1X_LIMITS =
            new FixedRange<double>(100, 200e6);
        /// <summary>
        /// Sample-count maxima are 2^28 and 2^29; both presets start at 16.
        /// </summary>
        internal static readonly FixedRange<int> SAMPLES_M02_LIMITS =
            new FixedRange<int>(16, 268435456);
        internal static readonly FixedRange<int> SAMPLES_M05_LIMITS =
            new FixedRange<int>(16, 536870912);
        internal static readonly Port PORT_FDX = Port.RFIOFD;
        internal static readonly Port PORT_HDX = Port.RFIOHD;
        #endregion

        #region Properties
        /// <summary>
        /// Static initializers run in textual order, so these must stay below the presets they
        /// copy; moved above, they would read an unset default value.
        /// </summary>
        internal static FixedRange<double> FREQUENCY_LIMITS = FREQUENCY_504_LIMITS;
        internal static FixedRange<double> INPUT_POWER_LIMITS =
                    new FixedRange<double>(-200.0, 33);
        internal static FixedRange<double> OUTPUT_POWER_LIMITS =
                    new FixedRange<double>(-150.0, 10);
        internal static FixedRange<double> SAMPLE_RATE_LIMITS=SAMPLE_RATE_B40_LIMITS;
        internal static FixedRange<int> SAMPLES_LIMITS= SAMPLES_M02_LIMITS;
        /// <summary>
        /// Starts as the same instance as SAMPLES_LIMITS, but reassigning one field does not change
        /// the other.
        /// </summary>
        internal static FixedRange<int> POWERACQUISITION_SAMPLES_LIMITS= SAMPLES_M02_LIMITS;
        internal static FixedRange<double> BANDWIDTH_LIMITS = BANDWIDTH_B40_LIMITS;
        /// <summary>
        /// Matches the -80 MHz to +80 MHz baseband frequency range documented on IIQAcquisition.
        /// </summary>
        internal static FixedRange<double> BASEBAND_FREQUENCY_LIMITS =
                     new FixedRange<double>(-80e6,
                                            +80e6);
        internal static FixedRange<double> BASEBAND_POWER_LIMITS =
                     new FixedRange<double>(-50, 10);
        internal static FixedRange<double> RESOLUTION_BANDWIDTH_LIMITS =
                     new FixedRange<double>(10, 40e6);
        #endregion

        /// <summary>
        /// Acquisition duration may range from 1 ns to 10 s, and baseband delay from -250 ns to
        /// +250 ns.
        /// </summary>
        internal static readonly FixedRange<double> ACQUISITION_DURATION_LIMITS =
            new FixedRange<double>(1e-9, 10);
        internal static readonly FixedRange<double> PEAK_TO_AVERAGE_LIMITS =
            new FixedRange<double>(0, 20);
        internal static readonly FixedRange<double> BASEBAND_DELAY_LIMITS =
            new FixedRange<double>(-250e-9, +250e-9);
        internal static readonly FixedRange<double> BASEBAND_GAIN_BALANCE_LIMITS =
                     new FixedRange<double>(-1.0, 1.0);
    }
}
