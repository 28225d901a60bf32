namespace Keysight.M9420.Measurement
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// Harmonics instance
	/// </summary>
	[ComVisible(false)]
	internal sealed class Harmonics : IHarmonics
	{
		/// <summary>
		/// Constructs an object of type Harmonics.
		/// </summary>
		public Harmonics()
		{
			// It's default harmonics number
			this.HarmonicsFrequency = new double[1];
		}

		/// <summary>
		/// Gets or sets acquisition mode
		/// </summary>
		public AcquisitionMode AcquisitionMode { get; set; }

		/// <summary>
		/// Gets or sets harmonics frequency
		/// </summary>
		public double[] HarmonicsFrequency { get; set; }

		/// <summary>
		/// Gets or sets fundamental frequency(Hz)
		/// </summary>
		public double FundamentalFrequency { get; set; }

		/// <summary>
		/// Gets or sets maximum harmonic number
		/// </summary>
		public int MaximumHarmonicsNumber { get; set; }

		/// <summary>
		/// Validate instance properties
		/// </summary>
		public void Validate()
		{
		}

		/// <summary>
		/// Default setting
		/// </summary>
		public void DefaultSettings()
		{
			this.AcquisitionMode = AcquisitionMode.Power;
			// This writes into the existing array. It throws if HarmonicsFrequency was set to null
			// or to an empty array.
			this.HarmonicsFrequency[0] = 0.0;
			// This is 100 MHz, since the unit is Hz.
			this.FundamentalFrequency = 100000000.0;
			this.MaximumHarmonicsNumber = 1;
		}
	}
}
