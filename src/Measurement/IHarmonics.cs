using Keysight.M9420.Util;

namespace Keysight.M9420.Measurement
{
    /// <summary>
    /// Interface for a harmonics measurement.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    public interface IHarmonics
    {
        /// <summary>
        /// Gets or sets the AcquisitionMode for this measurement.
        /// </summary>
        /// <value>The AcquisitionMode.</value>
        AcquisitionMode AcquisitionMode { get; set; }

        /// <summary>
        /// Gets or sets the harmonics frequency.
        /// </summary>
        /// <value>The Harmonics.</value>
        double[] HarmonicsFrequency { get; set; }

        /// <summary>
        /// Gets or sets the fundamental frequency.
        /// </summary>
        /// <value>The Harmonics.</value>
        double FundamentalFrequency { get; set; }

        /// <summary>
        /// Gets or sets the maximum harmonics number for this measurement.
        /// </summary>
        /// <value>The Maximum Harmonics number.</value>
        int MaximumHarmonicsNumber { get; set; }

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
    }
}
