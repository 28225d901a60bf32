namespace Keysight.M9420.Measurement
{
	using System;
	using System.Runtime.InteropServices;
	using Keysight.M9420.Acquisition;

	/// <summary>
	/// Acpr instance
	/// </summary>
	[ComVisible(false)]
	internal sealed class Acpr : IAcpr
	{
		/// <summary>
		/// Constructs an object of type Acpr.
		/// </summary>
		public Acpr()
		{
			// Each array starts with one zeroed element so one ACPR offset can be read before
			// either setter runs.
			this.ChannelFilterAlpha = new double[1];
			this.ChannelFilterBandwidth = new double[1];
			this.ChannelFilterShape = new ChannelFilterShapes[1];
			this.OffsetFrequency = new double[1];
			this.Span = new double[1];
			this.Duration = new double[1];
		}

		/// <summary>
		/// Gets or sets acquisition mode
		/// </summary>
		public AcquisitionMode AcquisitionMode { get; set; }

		/// <summary>
		/// Correct the vector signal analysis acquisition for ACPR application 
		/// </summary>
		/// <param name="shape">Channel filter shape</param>
		/// <param name="alpha">Channel filter  alpha</param>
		/// <param name="bandwidth">Channel filter bandwidth</param>
		public void SetChannelFilter(ChannelFilterShapes[] shape, double[] alpha, double[] bandwidth)
		{
			// The caller's arrays are stored by reference, so later edits by the caller show
			// through here. Null is accepted, and the three lengths are not checked against each
			// other.
			this.ChannelFilterShape = shape;
			this.ChannelFilterAlpha = alpha;
			this.ChannelFilterBandwidth = bandwidth;
		}

		/// <summary>
		/// Correct the vector signal analysis measurement for ACPR application 
		/// </summary>
		/// <param name="offsetFrequency"> offset Frequency</param>
		/// <param name="span">Measurement span</param>
		/// <param name="duration">Measurement duration</param>
		/// <param name="numberOfMeasure">Acpr Number</param>
		public void SetMeausreAcpr(double[] offsetFrequency, double[] span, double[] duration, int numberOfMeasure)
		{
			// The arrays are stored by reference as well, and numberOfMeasure is not checked
			// against their lengths.
			this.OffsetFrequency = offsetFrequency;
			this.Span = span;
			this.Duration = duration;
			this.AcprNumber = numberOfMeasure;
		}

		/// <summary>
		/// Gets or sets channel filter alpha
		/// </summary>
		public double[] ChannelFilterAlpha { get; set; }

		/// <summary>
		/// Gets or sets channel filter bandwidth
		/// </summary>
		public double[] ChannelFilterBandwidth { get; set; }

		/// <summary>
		/// Gets or sets channel filter shape
		/// </summary>
		public ChannelFilterShapes[] ChannelFilterShape { get; set; }

		/// <summary>
		/// Gets or sets offset frequency
		/// </summary>
		public double[] OffsetFrequency { get; set; }

		/// <summary>
		/// Gets or sets span
		/// </summary>
		public double[] Span { get; set; }

		/// <summary>
		/// Gets or sets duration
		/// </summary>
		public double[] Duration { get; set; }

		/// <summary>
		/// Gets or sets number of measure (ACPR)
		/// </summary>
		public int AcprNumber { get; set; }

		/// <summary>
		/// Gets or sets average number
		/// </summary>
		public int AveragingNumber { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether it will use channel power for ref/ use maximum instead
		/// </summary>
		public bool UseChanPwrForRef { get; set; }

		/// <summary>
		/// Gets or sets reference power
		/// </summary>
		public double ReferencePower { get; set; }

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
			this.AcquisitionMode = AcquisitionMode.FFT;
			// DefaultSettings leaves every array as it is. A count of one matches only the
			// one-element arrays the constructor creates.
			this.AcprNumber = 1;
			this.AveragingNumber = 1;
			this.UseChanPwrForRef = false;
			this.ReferencePower = 0.0;
		}
	}
}
