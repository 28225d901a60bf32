namespace Keysight.M9420.Acquisition
{
    /// <summary>
    /// Defines the interface to spectrum averaging, including averaging period.
    /// </summary>
    public interface ISpectrumAveraging
    {
        /// <summary>
        /// Gets or sets the averaging type; the counted and time kinds each come in peak and RMS
        /// forms.
        /// </summary>
        SpectrumAveragingTypes AveragingType { get; set; }

        /// <summary>
        /// The averaging count or time for this spectrum.
        /// </summary>
        int Count { get; set; }

        /// <summary>
        /// Gets the digital averaging period.
        /// </summary>
        /// <value>The duration.</value>
        double Duration { get; set; }

        /// <summary>
        /// The percentage overlap for each measurement. Represents the beginning of the next measurement 
        /// relative to input acquisition time. Zero is default.
        /// </summary>
        double Overlap { get; set; }
    }
}
