using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Keysight.M9420
{
	/// <summary>
	/// Vector Signal Analyzer diagnostics block
	/// </summary>
	[ComVisible(false)]
	internal sealed class Diagnostics : IDiagnositics
	{
		/// <summary>
		/// Stopwatch object to caluate time difference
		/// </summary>
		public Stopwatch Watch { get; set; }

		/// <summary>
		/// Elapsed time in miliseconds since stopwatch start
		/// </summary>
		public double ElapsedInMilliseconds
		{
			get
			{
				// ElapsedTicks counts Stopwatch ticks, not DateTime ticks, so it is divided by
				// Stopwatch.Frequency to get seconds. The cast to double comes first so the
				// division is not integer division. For example, 25,000 ticks at 10,000,000 per
				// second gives 2.5 ms.
				return ((double)Watch.ElapsedTicks / Stopwatch.Frequency * 1000);
			}
		}

		/// <summary>
		/// Store previous test time
		/// </summary>
		public Double[] TestTime { get; set; }

		/// <summary>
		/// Construct a diagnostic block
		/// </summary>
		public Diagnostics()
		{
			// The stopwatch is created stopped; nothing here starts it.
			this.Watch = new Stopwatch();

			this.TestTime = new Double[2];
		}
	}
}
