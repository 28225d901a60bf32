/*
 * Keeps the settings of an FFT acquisition. Baseband frequency and sample rate are checked against
 * FixedRange limits: the sample-rate range comes from the constructor and the baseband range from
 * M9420ParameterLimits. The same ranges are reported back through the two Limits methods. The
 * remaining properties are stored without checks. DefaultSettings sets Samples to 512 and Length
 * to its 512 enum value as two separate writes that no code keeps in step. The channel filter is
 * created once and only its fields change afterwards.
 */
using System.Runtime.InteropServices;
using Keysight.M9420.Util;

namespace Keysight.M9420.Acquisition
{
    /// <summary>
    /// Defines how to capture a portion of the RF input for analysis. 
    /// </summary>
    [ComVisible(false)]
    internal sealed class FFTAcquisition :
        Acquisition,
        IFFTAcquisition
    {
        #region Private Fields
        private double mSampleRate;
        private readonly FixedRange<double> mSampleRateLimits;
        private readonly FixedRange<double> mBasebandFrequencyLimits;
        private double mBasebandFrequency;
        #endregion

        #region Constructors
        /// <summary>
        /// The constructor does not call DefaultSettings, so SampleRate, BasebandFrequency and the
        /// other properties keep their type defaults until a caller resets them.
        /// </summary>
        public FFTAcquisition(FixedRange<double> sampleRateLimit)
        {
            mSampleRateLimits = sampleRateLimit;
            mBasebandFrequencyLimits = M9420ParameterLimits.BASEBAND_FREQUENCY_LIMITS;
            ChannelFilter = new ChannelFilter();
        }
        #endregion

        public override double BasebandFrequency
        {
            get
            {
                return mBasebandFrequency;
            }
            set
            {
                // Validity is decided by the shared FixedRange. A rejected value throws with a
                // message built from that same range, and the stored frequency is left unchanged.
                if (!mBasebandFrequencyLimits.IsValid(value))
                {
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        mBasebandFrequencyLimits.RangeValidationErrorMessage(value, "BasebandFrequency", "Hz"));
                }
                mBasebandFrequency = value;
            }

        }

        #region IAcquisition Interface
        /// <summary>
        /// No checks are made here, so Duration, Samples and SampleRate are never compared against
        /// each other or against licensed limits.
        /// </summary>
        public override void Validate()
        {
        }

        public override void DefaultSettings()
        {//void to avoid COM FFI burden
            // These writes go through the range-checked setters in order. If 50e6 lies outside the
            // sample-rate range given to the constructor, the call throws at SampleRate, and
            // Duration and the later settings keep their old values.
            BasebandFrequency = 0;
            SampleRate = 50e6;
            Duration = 0.0001;
            WindowShape = FftWindowShapes.Uniform;
            Samples = 512;
            Length = FftAcquisitionLength.FFTAcquisitionLength_512;
            // Alpha 0.22 replaces the 0.0 that the ChannelFilter constructor sets. The bandwidth
            // and shape are written again with the same values the constructor used.
            ChannelFilter.Alpha = 0.22;
            ChannelFilter.Bandwidth = 1e6;
            ChannelFilter.Shape = ChannelFilterShapes.None;
        }
        #endregion

        #region IFftAcquisition Interface
        /// <summary>
        /// The active acquisition time length.
        /// </summary>
        public FftAcquisitionLength Length { get; set; }
        public double SampleRate
        {
            get
            {
                return mSampleRate;
            }
            set
            {
                if (!this.mSampleRateLimits.IsValid(value))
                {
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        this.mSampleRateLimits.RangeValidationErrorMessage(value, "Sample Rate", "Samples/s"));
                }
                mSampleRate = value;
            }
        }
        /// <summary>
        /// Samples, Duration, AveragingCount and WindowShape are plain stored values.
        /// AveragingCount is not touched by DefaultSettings, so it keeps its previous value across
        /// a reset.
        /// </summary>
        public int Samples { get; set; }

        /// <summary>
        /// Get the range of legal Sample Rate values.
        /// </summary>
        /// <param name="Minimum"></param>
        /// <param name="Maximum"></param>
        public void SampleRateLimits(out double Minimum, out double Maximum)
        {
            // This reports the same range that the SampleRate setter enforces.
            Minimum = this.mSampleRateLimits.Minimum;
            Maximum = this.mSampleRateLimits.Maximum;
        }

        public double Duration { get; set; }

        public int AveragingCount { get; set; }

        public FftWindowShapes WindowShape { get; set; }

        public IChannelFilter ChannelFilter { get; private set; }

        /// <summary>
        /// Get the range of legal Baseband Frequency values.
        /// </summary>
        /// <param name="Minimum"></param>
        /// <param name="Maximum"></param>
        public void BasebandFrequencyLimits(out double Minimum, out double Maximum)
        {
            Minimum = this.mBasebandFrequencyLimits.Minimum;
            Maximum = this.mBasebandFrequencyLimits.Maximum;
        }
        #endregion
    }
}
