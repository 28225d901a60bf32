namespace Keysight.M9420.Measurement
{
	using System.Runtime.InteropServices;
	using Keysight.M9420.Acquisition;

	/// <summary>
	/// Power Servo instance
	/// </summary>
	[ComVisible(false)]
	internal sealed class PowerServo : IPowerServo
	{
		/// <summary>
		/// Constructs an object of type Power Servo
		/// </summary>
		public PowerServo()
		{
			// ChannelFilter is assigned only here because its setter is private, so this instance
			// is never replaced. DefaultSettings does not reset it.
			this.ChannelFilter = new ChannelFilter();
		}

		/// <summary>
		/// Gets ChannelFilter should not be null and is valid check done by IChannelFilter instance
		/// </summary>
		public IChannelFilter ChannelFilter { get; private set; }

		/// <summary>
		/// Gets or sets acquisition mode for optimization execution
		/// </summary>
		public AcquisitionMode AcquisitionMode { get; set; }

		/// <summary>
		/// Gets or sets power servo output power margin, unit is dB
		/// </summary>
		public double OutputPowerMargin { get; set; }

		/// <summary>
		/// Gets or sets over head time, units is second
		/// </summary>
		public double OverheadTime { get; set; }

		/// <summary>
		/// Gets or sets acquisition input power, unit is dBm
		/// </summary>
		public double InputPower { get; set; }

		/// <summary>
		/// Gets or sets acquisition output power, unit is dBm
		/// </summary>
		public double OutputPower { get; set; }

		/// <summary>
		/// Gets or sets the maximun output power, unit is dBm
		/// </summary>
		public double MaximumOutputPower { get; set; }

		/// <summary>
		/// Gets or sets power servo max output power head room, unit is dB
		/// </summary>
		public double PowerServoHeadRoom { get; set; }

		/// <summary>
		/// Validate instance properties
		/// </summary>
		public void Validate()
		{
		}

		/// <summary>
		/// To set all properties to default values. If the value is located in enum table, the default value
		/// should be written in manual, otherwise, the default value should be the boundary value
		/// </summary>
		public void DefaultSettings()
		{
			// The margin is in dB, while the input, output and maximum powers below are in dBm.
			this.OutputPowerMargin = 0.5;
			// The overhead time is in seconds; zero means no overhead is allowed for.
			this.OverheadTime = 0.0;
			this.InputPower = 0.0;
			this.OutputPower = 0.0;
			// 30 dBm is the default ceiling on output power. The 7 dB head room below is a
			// separate value and is not subtracted from it here.
			this.MaximumOutputPower = 30;
			this.AcquisitionMode = AcquisitionMode.FFT;
			this.PowerServoHeadRoom = 7.0;
		}
	}
}
