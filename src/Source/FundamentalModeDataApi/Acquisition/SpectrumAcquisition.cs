using System;
using System.Runtime.InteropServices;
using Keysight.M9420.Util;

namespace Keysight.M9420.Acquisition
{
    /// <summary>
    /// Defines how to capture a portion of the RF input for analysis. 
    /// In Spectrum or Spectrogram mode:
    /// The Analysis BW is 80% of the Capture BW.
    /// The Capture BW is based on the Duration and an assumed oversample factor
    /// of 1.25.
    /// </summary>
    [ComVisible(false)]
    internal sealed class SpectrumAcquisition :
        Acquisition,
        ISpectrumAcquisition
    {

        private readonly FixedRange<double> mSpanLimits;
        private readonly FixedRange<int> mSampleLimits;
        private readonly FixedRange<double> mRBWLimits;
        private readonly FixedRange<double> mBasebandFrequencyLimits;
        private const double OVERSAMPLE_RATIO = 1.25;

        private double mResolutionBandwidth;
        private double mSpan;
        private double mBasebandFrequency;
        public SpectrumAcquisition(FixedRange<double> spanlimit, FixedRange<int> sampleLimit)
        {
            Averaging = new SpectrumAveraging();
            FftWindowShape = FftWindowShapes.Uniform;
            mSpanLimits = spanlimit;
            mSampleLimits = sampleLimit;
            mRBWLimits = M9420ParameterLimits.RESOLUTION_BANDWIDTH_LIMITS;
            mBasebandFrequencyLimits = M9420ParameterLimits.BASEBAND_FREQUENCY_LIMITS;
        }
        public override double BasebandFrequency
        {
            get
            {
                return mBasebandFrequency;
            }
            set
            {
                if (!mBasebandFrequencyLimits.IsValid( value))
                {
                    throw new ComErrorException( -2147205118,
                        mBasebandFrequencyLimits.RangeValidationErrorMessage( value, "BasebandFrequency", "Hz"));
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
            FftWindowShape = FftWindowShapes.FlatTop;
            BasebandFrequency = 0;
            ResolutionBandwidth = 1e3;
            Span = 40e6;
            Units = PowerUnits.dBm;

            Averaging.Count = 10;
            Averaging.Duration = 0.01;
            Averaging.AveragingType = SpectrumAveragingTypes.Off;
            Averaging.Overlap = 0.5;
        }
        #endregion

        #region ISpectrumAcquisition Interface
        public ISpectrumAveraging Averaging { get; private set; }
        public int Bins { get; set; }
        public int FftLength { get; private set; }
        public FftWindowShapes FftWindowShape { get; set; }

        public double ResolutionBandwidth
        {
            get
            {
                return mResolutionBandwidth;
            }
            set
            {
                if (!mRBWLimits.IsValid(value))
                {
                    throw new ComErrorException(-2147205118,
                        mRBWLimits.RangeValidationErrorMessage(value, "RBW", "Hz"));
                }
                mResolutionBandwidth = value;
            }
        }

        public void ResolutionBandwidthLimits(out double Minimum, out double Maximum)
        {
            Minimum = mRBWLimits.Minimum;
            Maximum = mRBWLimits.Maximum;
        }

        public double SampleRate { get; private set; }
        public int Samples { get; private set; }
        public PowerUnits Units { get; set; }        
        public int TimeRecordSamples { get; private set; }

        public double Span {
            get
            {
                return mSpan;
            }
            set
            {
                if (!mSpanLimits.IsValid(value))
                {
                    throw new ComErrorException(-2147205118,
                    mSpanLimits.RangeValidationErrorMessage(value, "Span", "Hz"));
                }
                mSpan = value;
            }
        }

        public void SpanLimits(out double Minimum, out double Maximum)
        {
            Minimum = mSpanLimits.Minimum;
            Maximum = mSpanLimits.Maximum;
        }

        public void BasebandFrequencyLimits(out double Minimum, out double Maximum)
        {
            Minimum = mBasebandFrequencyLimits.Minimum;
            Maximum = mBasebandFrequencyLimits.Maximum;
        }

        public void ComputePowerSpectrum(double[] iqTime, PowerUnits powerUnits, double[] spectrumOut, ref double fStart, ref double fDelta)
        {//void, need to use blocking call (FFI challenge)
        }
        public void ComputeComplexSpectrum(double[] iqTime, double[] spectrumOut)
        {//void, need to use blocking call (FFI challenge)
        }
        #endregion ISpectrumAcquisition Interface
    }
}
