using System.Reflection;
using System.Runtime.InteropServices;
using Keysight.M9420.Util;

namespace Keysight.M9420.Acquisition
{
    /// <summary>
    /// Interface that wraps the IQAcquisition functions for the FFT acquisition process.
    /// </summary>
    [Obfuscation(Exclude = true)]                 //!< Obfusication exclusion
    [ComVisible(true)]                            //!< COM visibility
    public interface IFFTAcquisition
    {
        /// <summary>
        /// Sets and gets the length, in samples (points), of the FFT acquisition.
        /// </summary>
        FftAcquisitionLength Length { get; set; }

        /// <summary>
        /// Sets and gets the sample rate, in sample/second, of the input data.
        /// </summary>
        double SampleRate { get; set; }

        /// <summary>
        /// <inheritdoc cref="IIQAcquisition.Samples"/>
        /// </summary>
        int Samples { get; set; }

        /// <summary>
        /// Returns the minimum and maximum sample rates.
        /// </summary>
        void SampleRateLimits(out double Minimum, out double Maximum);

        /// <summary>
        /// Gets capture duration, in seconds.
        /// </summary>
        double Duration { get; set; }

        /// <summary>
        /// Sets and gets the number of averages.
        /// </summary>
        int AveragingCount { get; set; }

        /// <summary>
        /// Sets and gets the shape of the FFT window.
        /// </summary>
        FftWindowShapes WindowShape { get; set; }

        /// <summary>
        /// Referes to the channel filter settings.
        /// </summary>
        IChannelFilter ChannelFilter { get; }

        /// <summary>
        /// Sets and gets the baseband frequency.
        /// </summary>
        double BasebandFrequency { get; set; }

        /// <summary>
        /// Returns the minimum and maximum baseband frequencies.
        /// </summary>
        void BasebandFrequencyLimits(out double Minimum, out double Maximum);

        /// <summary>
        /// Validates all acquisition settings together before committing them to the instrument.
        /// </summary>
        [ComVisible(false)]
        void Validate();

        /// <summary>
        /// Resets all acquisition settings to their default values.
        /// </summary>
        [ComVisible(false)]
        void DefaultSettings();
    }
}
