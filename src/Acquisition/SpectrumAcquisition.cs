/*
 * Keeps spectrum settings and turns an I/Q time record into a spectrum. SampleRate is derived as
 * Span × 1.25, and TimeRecordSamples as SampleRate divided by the resolution bandwidth, rounded
 * up. FftLength is the next power of two at or above that. Both compute methods go through
 * WindowedSpectrum, which sets Samples as a side effect, windows and zero-pads the record,
 * transforms it and rotates the bins so that they start at -SampleRate/2. Bins is stored but not
 * used by the code here.
 */
using System;
using System.Linq;
using System.Numerics;
using System.Runtime.InteropServices;
using MathNet.Numerics;
using MathNet.Numerics.IntegralTransforms;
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
        /// <summary>
        /// With the default Span of 40e6 Hz, SampleRate becomes 40e6 × 1.25 = 50e6 samples/s.
        /// </summary>
        private const double OVERSAMPLE_RATIO = 1.25;

        private double mResolutionBandwidth;
        private double mSpan;
        private double mBasebandFrequency;
        /// <summary>
        /// DefaultSettings is not called here, so Span and ResolutionBandwidth stay at zero until
        /// set. Every value derived from them depends on that reset.
        /// </summary>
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
                    throw new ComErrorException( (int)M9420ErrorEnums.ParameterValidationError,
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
            // FlatTop replaces the Uniform shape that the constructor sets.
            FftWindowShape = FftWindowShapes.FlatTop;
            BasebandFrequency = 0;
            ResolutionBandwidth = 1e3;
            Span = 40e6;
            Units = PowerUnits.dBm;

            // Averaging is reset field by field on the object created in the constructor. Overlap
            // 0.5 and Duration 0.01 are stored without range checks.
            Averaging.Count = 10;
            Averaging.Duration = 0.01;
            Averaging.AveragingType = SpectrumAveragingTypes.Off;
            Averaging.Overlap = 0.5;
        }
        #endregion

        #region ISpectrumAcquisition Interface
        public ISpectrumAveraging Averaging { get; private set; }
        public int Bins { get; set; }
        /// <summary>
        /// This is the smallest power of two not below TimeRecordSamples, starting from 1. With the
        /// defaults, 50,000 samples gives 65,536, and any TimeRecordSamples of 1 or less gives 1.
        /// </summary>
        public int FftLength
        {
            get
            {
                int length = 1;
                while (length < TimeRecordSamples)
                {
                    length *= 2;
                }
                return length;
            }
        }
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
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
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

        public double SampleRate
        {
            // This is read-only and follows Span, so changing Span changes the sample rate, the
            // record length and the FFT length together.
            get { return Span * OVERSAMPLE_RATIO; }
        }
        public int Samples { get; private set; }
        public PowerUnits Units { get; set; }        
        public int TimeRecordSamples
        {
            // With the defaults, 50e6 / 1e3 = 50,000 samples. A resolution bandwidth of 3e3 gives
            // 16,666.67, which is rounded up to 16,667.
            get { return (int)Math.Ceiling(SampleRate / ResolutionBandwidth); }
        }

        public double Span {
            get
            {
                return mSpan;
            }
            set
            {
                if (!mSpanLimits.IsValid(value))
                {
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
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

        /// <summary>
        /// spectrumOut needs at least FftLength entries. The noise bandwidth is SampleRate × Σw² /
        /// (Σw)². For a rectangular window of N samples this reduces to SampleRate / N, for example
        /// 50e6 / 50,000 = 1,000 Hz.
        /// </summary>
        public void ComputePowerSpectrum(double[] iqTime, PowerUnits powerUnits, double[] spectrumOut, ref double fStart, ref double fDelta)
        {//void, need to use blocking call (FFI challenge)
            double[] window;
            Complex[] spectrum = WindowedSpectrum(iqTime, out window);
            double noiseBandwidth = SampleRate * window.Sum(w => w * w) / Math.Pow(window.Sum(), 2);
            for (int i = 0; i < spectrum.Length; i++)
            {
                // Because the input is in square-root milliwatts, the squared magnitude is read as
                // milliwatts. In volts squared, 1 mW becomes 1 / 1000 × 50 = 0.05, which is the
                // value across 50 ohms. In dBm, 1 mW becomes 0. Unit values not listed in the
                // switch leave the entry untouched.
                double milliWatts = spectrum[i].MagnitudeSquared();
                switch (powerUnits)
                {
                    case PowerUnits.VoltsSquared:
                        spectrumOut[i] = milliWatts / 1000 * 50;
                        break;
                    case PowerUnits.dBm:
                        spectrumOut[i] = 10 * Math.Log10(milliWatts);
                        break;
                    case PowerUnits.dBmPerHz:
                        spectrumOut[i] = 10 * Math.Log10(milliWatts / noiseBandwidth);
                        break;
                }
            }
            // The bin spacing uses the padded FFT length. With the defaults, fDelta = 50e6 /
            // 65,536 ≈ 762.94 Hz, and the first bin sits at -25e6 Hz.
            fStart = -SampleRate / 2;
            fDelta = SampleRate / FftLength;
        }
        /// <summary>
        /// The output is interleaved as real then imaginary per bin, so spectrumOut needs 2 ×
        /// FftLength entries. The returned window is not used here.
        /// </summary>
        public void ComputeComplexSpectrum(double[] iqTime, double[] spectrumOut)
        {//void, need to use blocking call (FFI challenge)
            double[] window;
            Complex[] spectrum = WindowedSpectrum(iqTime, out window);
            for (int i = 0; i < spectrum.Length; i++)
            {
                spectrumOut[2 * i] = spectrum[i].Real;
                spectrumOut[2 * i + 1] = spectrum[i].Imaginary;
            }
        }

        /// <summary>
        /// Windows the I/Q time record (in square-root milliwatts), zero-pads it to FftLength and transforms it,
        /// scaled so that a tone's bin holds its amplitude; the bins run from -SampleRate/2 upwards.
        /// </summary>
        private Complex[] WindowedSpectrum(double[] iqTime, out double[] window)
        {
            Samples = Math.Min(iqTime.Length / 2, TimeRecordSamples);
            switch (FftWindowShape)
            {
                case FftWindowShapes.Hanning:
                    window = Window.Hann(Samples);
                    break;
                case FftWindowShapes.FlatTop:
                case FftWindowShapes.HdrFlatTop:
                    window = Window.FlatTop(Samples);
                    break;
                case FftWindowShapes.Gaussian:
                    window = Window.Gauss(Samples, 0.4);
                    break;
                // Uniform and any shape not listed above use the Dirichlet window, which weights
                // every sample equally.
                default:
                    window = Window.Dirichlet(Samples);
                    break;
            }
            // Each weight is divided by the window's sum. For a rectangular window of 50,000
            // samples, every sample is scaled by 1/50,000.
            double gain = window.Sum();
            int length = FftLength;
            // The new array starts at zero, so the positions from Samples up to FftLength form the
            // zero padding.
            var record = new Complex[length];
            for (int i = 0; i < Samples; i++)
            {
                record[i] = new Complex(iqTime[2 * i], iqTime[2 * i + 1]) * (window[i] / gain);
            }
            // NoScaling leaves the transform unnormalised, so the only amplitude scaling is the
            // division by the window sum above.
            Fourier.Forward(record, FourierOptions.NoScaling);
            var spectrum = new Complex[length];
            for (int i = 0; i < length; i++)
            {
                // This shifts the bins by half the length so that index 0 holds the most negative
                // frequency. For length 8, spectrum[0] takes record[4], and spectrum[4] takes
                // record[0], the DC bin.
                spectrum[i] = record[(i + length / 2) % length];
            }
            return spectrum;
        }
        #endregion ISpectrumAcquisition Interface
    }
}
