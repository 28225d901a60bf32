namespace Keysight.M9420.Acquisition
{
    /// <summary>
    /// Describes averaging for IQ/Symbol measurements
    /// </summary>
    public interface IIQAveraging
    {
        /// <summary>
        /// Gets or sets the averaging type.
        /// </summary>
        /// <returns>
        /// IQAveragingType
        /// </returns>
        IQAveragingType AveragingType { get; set; }

        /// <summary>
        /// Gets or sets the averaging count.
        /// </summary>
        /// <returns>Integer</returns>
        int Count { get; set; }

        /// <summary>
        /// Contains the digital acquisition averaging period.
        /// </summary>
        /// <value>The period.</value>
        /// <returns>Integer</returns>
        int Period { get; set; }
    }
}
