/*
 * Keeps the settings of a power acquisition: bandwidth, duration and baseband frequency are each
 * range-checked when set, and the units and channel filter are stored alongside. Bandwidth limits
 * and licensed sample limits come from the constructor, and the duration and baseband limits come
 * from M9420ParameterLimits. The setters check only their own value. Validate is where bandwidth
 * and duration are combined into a sample count and compared with the licensed memory, so it needs
 * to run after both are set.
 */
using System;

using System.Runtime.InteropServices;
using Keysight.M9420.Util;

namespace Keysight.M9420.Acquisition
{
    /// <summary>
    /// Defines how to capture a portion of the RF input for analysis.
    /// In Windowed FFT-64, the Analysis BW is 80% of the Capture BW.
    /// The Capture BW is based on the Duration and an assumed oversample factor
    /// of 1.25.
    /// </summary>
    [ComVisible(false)]
    internal sealed class PowerAcquisition :
        Acquisition,
        IPowerAcquisition
    {
        #region Private fields
        private readonly FixedRange<double> mBwLimits;
        private readonly FixedRange<int> mSampleLimits;
        private readonly FixedRange<double> mDurationLimits;
        private readonly FixedRange<double> mBasebandFrequencyLimits;

        private double mBandwidth;
        private double mDuration;
        private double mBasebandFrequency;
        #endregion

        #region Constructors
        public PowerAcquisition(FixedRange<double> Bwlimit, FixedRange<int> sampleLimit)
        {
            ChannelFilter = new ChannelFilter();
            mBwLimits = Bwlimit;
            mSampleLimits = sampleLimit;
            mDurationLimits = M9420ParameterLimits.ACQUISITION_DURATION_LIMITS;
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
            const double kOverSampleFactor = 1.25;
            // The count is rounded up before the check. With the defaults, 1e-4 s × 5e6 Hz × 1.25
            // = 625 samples, and a product of 624.2 would become 625.
            int samples = (int)Math.Ceiling(Duration * Bandwidth * kOverSampleFactor);
            // If the derived count falls outside the licensed sample range, the call throws and no
            // setting is changed. A count that fits returns without side effects.
            if (!mSampleLimits.IsValid(samples))
            {
                string msg = string.Format("The required number of samples based on Duration and Bandwidth exceeds the licensed memory");
                throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError, msg);
            }
        }

        public override void DefaultSettings()
        {//void to avoid COM FFI burden
            // Bandwidth is written before Duration, and each passes only its own range check.
            // DefaultSettings does not call Validate, so the combined sample count is not checked
            // here.
            Bandwidth = 5e6;
            BasebandFrequency = 0;
            Duration = 0.0001;
            Units = PowerUnits.dBm;
            // Alpha 0.22 replaces the 0.0 from the ChannelFilter constructor.
            ChannelFilter.Alpha = 0.22;
            ChannelFilter.Bandwidth = 1e6;
            ChannelFilter.Shape = ChannelFilterShapes.None;
        }
        #endregion

        #region IPowerAcquisition Interface
        public double Bandwidth
        {
            get
            {
                return mBandwidth;
            }
            set
            {
                // The message names the bandwidth parameter using the spelling in the string
                // argument, and the stored bandwidth is left unchanged on failure.
                if (!mBwLimits.IsValid(value))
                {
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        mBwLimits.RangeValidationErrorMessage(value, "Bandwidht", "Hz"));
                }
                mBandwidth = value;
            }
        }

        public void BandwidthLimits(out double Minimum, out double Maximum)
        {
            Minimum = mBwLimits.Minimum;
            Maximum = mBwLimits.Maximum;
        }
        public IChannelFilter ChannelFilter { get; private set; }

        public double Duration
        {
            get
            {
                return mDuration;
            }
            set
            {
                // Duration limits are the shared acquisition-duration range rather than a
                // per-instance limit from the constructor.
                if (!mDurationLimits.IsValid(value))
                {
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        mDurationLimits.RangeValidationErrorMessage(value, "Duration", "Second"));
                }
                mDuration = value;
            }
        }

        public PowerUnits Units { get; set; }

        public void DurationLimits(out double Minimum, out double Maximum)
        {
            Minimum = mDurationLimits.Minimum;
            Maximum = mDurationLimits.Maximum;
        }

        public void BasebandFrequencyLimits(out double Minimum, out double Maximum)
        {
            Minimum = mBasebandFrequencyLimits.Minimum;
            Maximum = mBasebandFrequencyLimits.Maximum;
        }
        #endregion

    }
}
