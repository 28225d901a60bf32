using Keysight.M9420.Acquisition;
using Keysight.M9420.Util;
using System;
using System.Linq;
namespace Keysight.M9420.Measurement
{
    /// <summary>
    /// Interface for an ACPR measurement.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    public interface IAcpr
    {
        /// <summary>
        /// Gets or sets the AcquisitionMode for this measurement.
        /// </summary>
        /// <value>The AcquisitionMode.</value>
        AcquisitionMode AcquisitionMode { get; set; }

        /// <summary>
        /// Gets or sets the channel filter alpha array for this measurement.
        /// </summary>
        /// <value>The channel filter alpha.</value>
        double[] ChannelFilterAlpha { get; set; }

        /// <summary>
        /// Gets or sets the channel filter used for ACLR measurement.
        /// </summary>
        /// <value>The channel filter bandwidth.</value>
        double[] ChannelFilterBandwidth { get; set; }

        /// <summary>
        /// Gets or sets the channel filter shape array for this measurement.
        /// </summary>
        /// <value>The channel filter shape.</value>
        ChannelFilterShapes[] ChannelFilterShape { get; set; }

        /// <summary>
        /// Gets or sets the measurement OffsetFrequency.
        /// </summary>
        /// <value>The OffsetFrequency.</value>
        double[] OffsetFrequency { get; set; }

        /// <summary>
        /// Gets or sets the span of the measurement.
        /// </summary>
        /// <value>The span.</value>
        double[] Span { get; set; }

        /// <summary>
        /// Gets or sets the duration of the measurement.
        /// </summary>
        /// <value>The duration.</value>
        double[] Duration { get; set; }

        /// <summary>
        /// Gets or sets the number of ACPR measurement to be performed.
        /// </summary>
        /// <value>The Number.</value>
        int AcprNumber { get; set; }

        /// <summary>
        /// Gets or sets the ACPR averaging number to be performed.
        /// </summary>
        /// <value>The Number.</value>
        int AveragingNumber { get; set; }

        /// <summary>
        /// Set the usage of channel power for reference.
        /// </summary>
        /// <value>The UseChanPwr.</value>
        bool UseChanPwrForRef { get; set; }

        /// <summary>
        /// Set the user reference power.
        /// </summary>
        /// <value>The reference power.</value>
        double ReferencePower { get; set; }
        /// <summary>
        /// Sets the channel filter alpha array and shape array for this measurement.
        /// </summary>
        /// <param name="shape">Root raised cosine or none, default root raised cosine</param>
        /// <param name="alpha">The channel filter alpha for this measurement.</param>
        /// <param name="bandwidth">The channel filter bandwidth for this measurement</param>
        void SetChannelFilter(ChannelFilterShapes[] shape, double[] alpha, double[] bandwidth);

        /// <summary>
        /// Set the acpr measurement. Data entry same as X-Series ACPR
        /// </summary>
        /// <param name="offsetFrequency">The distance from the peak of the transmit channel to the center frequency of the reference channel.</param>
        /// <param name="span">The width of the transmit channel.</param>
        /// <param name="duration">Power measurement averaging time.</param>
        /// <param name="numberOfMeasure">Numbers of averaging for trace measurement.</param>
        void SetMeausreAcpr(double[] offsetFrequency, double[] span, double[] duration, int numberOfMeasure);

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
