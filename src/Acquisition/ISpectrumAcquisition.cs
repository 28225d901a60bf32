using System;
using System.Linq;

namespace Keysight.M9420.Acquisition
{
    /// <summary>
    /// Interface for a spectrum measurement object.
    /// </summary>
    public interface ISpectrumAcquisition
    {
        /// <summary>
        /// Gets the averaging object.
        /// </summary>
        /// <value>The averaging.</value>
        ISpectrumAveraging Averaging { get; }

        /// <summary>
        /// Gets or sets the baseband frequency for this spectrum.
        /// </summary>
        /// <value>The baseband frequency.</value>
        double BasebandFrequency { get; set; }

        /// <summary>
        /// Gets or sets the number of bins in the spectrum.
        /// </summary>
        /// <value>The bins.</value>
        int Bins { get; set; }

        /// <summary>
        /// Gets the computed FFT length (including zero-padding)
        /// </summary>
        /// <value>The length of the FFT.</value>
        int FftLength { get; }

        /// <summary>
        /// Gets or sets the window type.
        /// </summary>
        /// <value>The window shape.</value>
        FftWindowShapes FftWindowShape { get; set; }

        /// <summary>
        /// Gets or sets the resolution bandwidth.
        /// </summary>
        /// <value>The bandwidth.</value>
        double ResolutionBandwidth { get; set; }

        /// <summary>
        /// Queries the limits for the Bandwidth property.
        /// </summary>
        /// <param name="Minimum">[no documentation].</param>
        /// <param name="Maximum">[no documentation].</param>
        void ResolutionBandwidthLimits(out double Minimum, out double Maximum);

        /// <summary>
        /// Gets the final sample rate (resampled if necessary).
        /// </summary>
        /// <value>The sample rate.</value>
        double SampleRate { get; }

        /// <summary>
        /// Gets the final number of samples.
        /// </summary>
        /// <value>The samples.</value>
        int Samples { get; }

        /// <summary>
        /// Gets or sets the power or signal units.
        /// </summary>
        /// <value>The units.</value>
        PowerUnits Units { get; set; }

        /// <summary>
        /// Gets the number of input samples for this measurement, assuming acquisition time record.
        /// </summary>
        /// <value>The time record samples.</value>
        int TimeRecordSamples { get; }

        /// <summary>
        /// Gets or sets the span.
        /// </summary>
        /// <value>The span.</value>
        double Span { get; set; }

        /// <summary>
        /// Queries the limits for the Span property.
        /// </summary>
        /// <param name="Minimum">[no documentation].</param>
        /// <param name="Maximum">[no documentation].</param>
        void SpanLimits(out double Minimum, out double Maximum);

        /// <summary>
        /// Queries the limits for the BasebandFrequency property.
        /// </summary>
        /// <param name="Minimum">[no documentation].</param>
        /// <param name="Maximum">[no documentation].</param>
        void BasebandFrequencyLimits(out double Minimum, out double Maximum);

        /// <summary>
        /// Checks that property state is valid.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        void Validate();

        /// <summary>
        /// Sets all values for this measurement to factory defaults.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        void DefaultSettings();

        /// <summary>
        /// Computes the power spectrum from IQ input.
        /// </summary>
        /// <param name="iqTime">The iq time array.</param>
        /// <param name="powerUnits">The power units.</param>
        /// <param name="spectrumOut">The spectrum out array.</param>
        /// <param name="fStart">The fStart output.</param>
        /// <param name="fDelta">The fDelta output.</param>
        [System.Runtime.InteropServices.ComVisible(false)]
        void ComputePowerSpectrum(double[] iqTime, PowerUnits powerUnits, double[] spectrumOut, ref double fStart, ref double fDelta);

        /// <summary>
        /// Computes the complex spectrum from IQ input.
        /// </summary>
        /// <param name="iqTime">The iq time array input.</param>
        /// <param name="spectrumOut">The spectrum out array output.</param>
        [System.Runtime.InteropServices.ComVisible(false)]
        void ComputeComplexSpectrum(double[] iqTime, double[] spectrumOut);
    }
}
