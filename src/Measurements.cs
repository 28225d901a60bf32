using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Keysight.M9420.Util;

namespace Keysight.M9420
{
    #region Measurements
    /// <summary>
    /// Measurements returned by the M9420.
    /// </summary>
    //--------------------------------------------------------------------------
    [Obfuscation(Exclude = true)]                 //!< Obfusication exclusion
    [ComVisible(true)]                            //!< COM visibility
    public enum Measurements
    {
        #region Members
        /// <summary>
        /// No measurement.
        /// </summary>
        [Description("None")]
        None = 0,

        /// <summary>
        /// VSA setup frequency measurement.
        /// </summary>
        [Description("SetupVsa")]
        SetupVsa = 1,

        /// <summary>
        /// VSG center frequency measurement.
        /// </summary>
        [Description("SetupVsg")]
        SetupVsg = 2,

        /// <summary>
        /// VSA setup frequency measurement.
        /// </summary>
        [Description("SetupVsaFrequency")]
        SetupVsaFrequency = 4,

        /// <summary>
        /// VSG center frequency measurement.
        /// </summary>
        [Description("SetupVsgFrequency")]
        SetupVsgFrequency = 8,

        /// <summary>
        /// Output power measurement.
        /// </summary>
        [Description("PowerServo")]
        PowerServo = 16,

        /// <summary>
        /// ACPR measurement.
        /// </summary>
        [Description("ACPR")]
        ACPR = 32,

        /// <summary>
        /// Harmonics measurement.
        /// </summary>
        [Description("Harmonics")]
        Harmonics = 64,

        /// <summary>
        /// Generate pulse arb sequence measurment.
        /// </summary>
        [Description("GeneratePulseArbSequence")]
        GeneratePulseArbSequence = 128
        #endregion
    }
    #endregion
}
