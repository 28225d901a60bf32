using Keysight.M9420.Acquisition;
using Keysight.M9420.Util;

namespace Keysight.M9420.Measurement
{
    /// <summary>
    /// Power Servo interface
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    public interface IPowerServo
    {
        /// <summary>
        /// Gets the channel filter for the power servo.
        /// </summary>
        /// <value>The channel filter.</value>
        IChannelFilter ChannelFilter { get; }

        /// <summary>
        /// Gets or sets the AcquisitionMode for power servo.
        /// </summary>
        /// <value>The AcquisitionMode.</value>
        AcquisitionMode AcquisitionMode { get; set; }

        /// <summary>
        /// Gets or sets the amount by which the output power is continuously 
        /// increased if the prescribed output power has not been achieved.
        /// </summary>
        /// <value>The OutputPowerMargin.</value>
        double OutputPowerMargin { get; set; }

        /// <summary>
        /// Gets or sets the time spec for power servo overhead measurement.
        /// </summary>
        /// <value>The Time Spec.</value>
        double OverheadTime { get; set; }

        /// <summary>
        /// Gets Input Power Maximum 
        /// </summary>
        /// <returns></returns>
        double InputPower { get; set; }

        /// <summary>
        /// Gets or sets the Output Power requested for setting the source
        /// output power for the power servo measurement.
        /// </summary>
        /// <value>The OutputPower.</value>
        double OutputPower { get; set; }

        /// <summary>
        /// Gets  the Maximum Output Power attainable by the source.
        /// </summary>
        /// <value>The Maximum Output Power.</value>
        double MaximumOutputPower { get; set; }

        /// <summary>
        /// Amount of Power Head Room requested from the source.
        /// </summary>
        /// <value>The Power Head Room.</value>
        double PowerServoHeadRoom { get; set; }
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
