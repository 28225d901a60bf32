namespace Keysight.M9420.Acquisition
{
    /// <summary>
    /// Interface for a power measurement object.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    public interface IPowerAcquisition
    {
        /// <summary>
        /// Gets or sets the measurement bandwidth.
        /// </summary>
        /// <value>The bandwidth.</value>
        double Bandwidth { get; set; }

        /// <summary>
        /// Gets measurement bandwidth limits.
        /// </summary>
        /// <param name="Minimum">[no documentation].</param>
        /// <param name="Maximum">[no documentation].</param>
        void BandwidthLimits(out double Minimum, out double Maximum);

        /// <summary>
        /// Gets or sets the baseband frequency for this measurement.
        /// </summary>
        /// <value>The baseband frequency.</value>
        double BasebandFrequency { get; set; }

        /// <summary>
        /// Queries the limits for the BasebandFrequency property.
        /// </summary>
        /// <param name="Minimum">[no documentation].</param>
        /// <param name="Maximum">[no documentation].</param>
        void BasebandFrequencyLimits(out double Minimum, out double Maximum);

        /// <summary>
        /// Gets the channel filter for the measurement.
        /// </summary>
        /// <value>The channel filter.</value>
        IChannelFilter ChannelFilter { get; }

        /// <summary>
        /// Gets or sets the measurement duration.
        /// </summary>
        /// <value>The duration.</value>
        double Duration { get; set; }

        /// <summary>
        /// Gets or sets the power or signal units.
        /// </summary>
        /// <value>The units.</value>
        PowerUnits Units { get; set; }

        /// <summary>
        /// Gets measurement duration limits.
        /// </summary>
        /// <param name="Minimum">[no documentation].</param>
        /// <param name="Maximum">[no documentation].</param>
        void DurationLimits(out double Minimum, out double Maximum);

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
