/*
 * Keeps the settings of an I/Q capture. The sample rate and sample count are checked against
 * licensed ranges passed to the constructor, and the baseband frequency against the shared
 * parameter limits. DefaultSettings derives the sample count from the sample rate and the
 * averaging period from the sample count, so the order of its writes matters. SampleSize has a
 * private setter and only ever receives the 64-bit value. The SampleLimits overloads therefore
 * report the undoubled maximum unless the caller asks about 32-bit words.
 */
using System.Runtime.InteropServices;
using Keysight.M9420.Util;

namespace Keysight.M9420.Acquisition
{
    [ComVisible(false)]
    internal sealed class IQAcquisition :
        Acquisition,
        IIQAcquisition
    {
        #region Private Fields
        private readonly FixedRange<int> mSampleLimits;
        private readonly FixedRange<double> mSampleRateLimits;
        private readonly FixedRange<double> mBasebandFrequencyLimits;
        private double mSampleRate;
        private int mSamples;
        private double mBasebandFrequency;
        #endregion
        #region Constructors
        /// <summary>
        /// The averaging and channel-filter objects are created once and never replaced.
        /// DefaultSettings is not called here, so mSampleRate, mSamples and mBasebandFrequency stay
        /// at zero until it runs.
        /// </summary>
        public IQAcquisition(FixedRange<double> srLimit, FixedRange<int> sampleLimit)
        {
            Averaging = new IQAveraging();
            ChannelFilter = new ChannelFilter();
            SampleSize = SampleWordSize.Size64Bits;
            mSampleRateLimits = srLimit;
            mSampleLimits = sampleLimit;
            mBasebandFrequencyLimits = M9420ParameterLimits.BASEBAND_FREQUENCY_LIMITS;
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
                if (!mBasebandFrequencyLimits.IsValid(value))
                {
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        mBasebandFrequencyLimits.RangeValidationErrorMessage(value, "BasebandFrequency", "Hz"));
                }
                mBasebandFrequency = value;
            }
        }

        #region IAcquisition Interface
        public override void Validate()
        {
        }

        public override void DefaultSettings()
        {//void to avoid COM FFI burden
            BasebandFrequency = 0;
            SampleRate = 50e6;
            // This depends on SampleRate being written on the line above. With 50e6 samples/s,
            // 50e6 × 1e-3 = 50,000 samples, which is a 1 ms record. The Samples setter throws if
            // 50,000 lies outside the licensed sample range.
            Samples = (int)(SampleRate * 1e-3);
            SampleSize = SampleWordSize.Size64Bits;
            Units = IQUnits.SquareRootMilliWatts;

            Averaging.Count = 10;
            Averaging.AveragingType = IQAveragingType.Off;
            // The averaging period is copied from Samples, here 50,000, so it covers the whole
            // record. It must follow the Samples assignment to pick up the new value.
            Averaging.Period = Samples;

            ChannelFilter.Alpha = 0.0;
            ChannelFilter.Bandwidth = 1e6;
            ChannelFilter.Shape = ChannelFilterShapes.None;
        }
        #endregion

        #region IIqAcquisition Interface

        public IIQAveraging Averaging { get; private set; }

        public IChannelFilter ChannelFilter { get; private set; }

        public double SampleRate
        {
            get { return mSampleRate; }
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
        public int Samples
        {
            get
            {
                return mSamples;
            }
            set
            {
                // The extra value < 1 test rejects zero and negative counts even when the licensed
                // range would admit them.
                if (!mSampleLimits.IsValid(value) || value < 1)
                {
                    string msg = string.Format("The number of Samples {0} is outside of the licensed sample limits of [{1},{2}]",
                                                value, mSampleLimits.Minimum, mSampleLimits.Maximum);
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError, msg);
                }
                mSamples = value;
            }
        }
        public IQUnits Units { get; set; }

        public void SampleRateLimits(out double Minimum, out double Maximum)
        {
            Minimum = this.mSampleRateLimits.Minimum;
            Maximum = this.mSampleRateLimits.Maximum;
        }

        /// <summary>
        /// The maximum is always taken from the 64-bit case, whatever SampleSize currently holds,
        /// and the minimum comes straight from the licensed range.
        /// </summary>
        public void SampleLimits(out int Minimum, out int Maximum)
        {
            SampleLimits(SampleWordSize.Size64Bits, out Maximum);
            Minimum = this.mSampleLimits.Minimum;
        }

        /// <summary>
        /// A 32-bit word reports twice the licensed maximum. For example, a licensed maximum of
        /// 1,000,000 is reported as 2,000,000. Any other size, including 64-bit, falls through to
        /// the undoubled value. The Samples setter checks against mSampleLimits directly, not
        /// against this doubled figure.
        /// </summary>
        public void SampleLimits(SampleWordSize ProposedSampleSize, out int MaximumSamples)
        {
            switch (ProposedSampleSize)
            {
                case SampleWordSize.Size32Bits:
                    MaximumSamples = this.mSampleLimits.Maximum * 2;
                    return;

                case SampleWordSize.Size64Bits:
                default:
                    MaximumSamples = this.mSampleLimits.Maximum;
                    return;
            }
        }

        public SampleWordSize SampleSize { get; private set; }

        public void BasebandFrequencyLimits(out double Minimum, out double Maximum)
        {
            Minimum = mBasebandFrequencyLimits.Minimum;
            Maximum = mBasebandFrequencyLimits.Maximum;
        }
        #endregion
    }
}
