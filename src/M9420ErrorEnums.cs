/*
 * Error codes the driver reports, each paired through its Description attribute with the message
 * text; members are not listed in numeric order, so a new code must be checked against every
 * value, not only its neighbors.
 */
using Keysight.M9420.Util;

namespace Keysight.M9420
{
    #region M9420ErrorEnums
    /// <summary>
    /// Error codes reported by the M9420 driver.
    /// </summary>
    //--------------------------------------------------------------------------
    public enum M9420ErrorEnums
    {
        #region Members
        /// <summary>
        /// Zero is the only non-negative code and means success; every other member is negative.
        /// </summary>
        [Description("No Error.")]
        NoError = 0,

        /// <summary>
        /// Start of a run of consecutive codes, from -2147205120 up to InternalApplicationError at
        /// -2147205112.
        /// </summary>
        [Description("Check error queue for errors")]
        CheckErrorQueue = -2147205120,

        [Description("Unable to initialize hardware")]
        HardwareInitializationError = -2147205119,

        [Description("Parameter value is invalid")]
        ParameterValidationError = -2147205118,

        [Description("Unrecognized error")]
        UnrecognizedError = -2147205117,

        [Description("Unable to load user flatness table")]
        UnableToLoadUserFlatness = -2147205116,

        [Description("Unable to save user flatness table")]
        UnableToSaveUserFlatness = -2147205115,

        [Description("Invalid parameter setting user flatness table")]
        BadParameterSettingUserFlatness = -2147205114,

        [Description("Trying to get an empty user flatness table")]
        TryingToGetEmptyUserFlatnessTable = -2147205113,

        [Description("Internal Application Error")]
        InternalApplicationError = -2147205112,

        [Description("License system error.")]
        LicenseSystemError = -2147205094,

        /// <summary>
        /// Calibration status codes run consecutively from -2147205088 (instrument due) to
        /// -2147205083 (module not calibrated).
        /// </summary>
        [Description("Instrument calibration will be due soon.")]
        InstrumentCalibrationDue = -2147205088,

        [Description("Instrument calibration has expired.")]
        InstrumentCalibrationExpired = -2147205087,

        [Description("Instrument not calibrated.")]
        InstrumentNotCalibrated = -2147205086,

        [Description("Module calibration will be due soon.")]
        ModuleCalibrationDue = -2147205085,

        [Description("Module calibration has expired.")]
        ModuleCalibrationExpired = -2147205084,

        [Description("Module not calibrated.")]
        ModuleNotCalibrated = -2147205083,

        /// <summary>
        /// Acquisition codes use a separate block: InconsistentAcquisitionParameters at
        /// -2147203117, then -2147203111 through -2147203107 consecutively.
        /// </summary>
        [Description("Acquisition parameters are not consistent for bandwidth and time and could not be set")]
        InconsistentAcquisitionParameters = -2147203117,

        [Description("FFT size is not a power of two")]
        FftSizeNotPowerOfTwo = -2147203111,

        [Description("FFT size is less than the minimum size")]
        FftSizeLessThanMinimum = -2147203110,

        [Description("FFT size is greater than the maximum size")]
        FftSizeGreaterThanMaximum = -2147203109,

        [Description("Acquisition is not armed for trigger")]
        NotArmedForTrigger = -2147203108,

        [Description("Acquisition has timed out")]
        AcquisitionTimeout = -2147203107,

        /// <summary>
        /// SelfTestFailed, AmplitudeAlignmentFailed, UnsupportedFeature and UCAL fill -2147205111
        /// to -2147205108, just after InternalApplicationError, although they are listed last.
        /// </summary>
        [Description("Self test failed.")]
        SelfTestFailed = -2147205110,

        [Description("Amplitude Alignment error occurred")]
        AmplitudeAlignmentFailed = -2147205109,

        /// <summary>
        /// PhysicsError at -2147205020 lies outside every other block.
        /// </summary>
        [Description("Physics report error occurred")]
        PhysicsError = -2147205020,

        [Description("This feature is not supported by the software driver.")]
        UnsupportedFeature = -2147205111,

        /// <summary>
        /// The trailing comma after UCAL is allowed in C# and adds no member.
        /// </summary>
        [Description("The instrument is in ucal state.")]
        UCAL = -2147205108,
        #endregion
    }
    #endregion
}
