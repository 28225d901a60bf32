namespace Keysight.M9420
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Fixed range
	/// </summary>
	/// <typeparam name="T"><c>T</c> data type</typeparam>
	[ComVisible(false)]
	public class FixedRange<T> where T : IComparable
	{
		/// <summary>
		/// Construct a fixed range
		/// </summary>
		/// <param name="lower">Lower array</param>
		/// <param name="upper">Upper array</param>
		public FixedRange(T lower, T upper)
		{
			// Equal bounds are allowed and give a one-value range. Lower above upper throws. A
			// null lower bound fails with NullReferenceException.
			if (lower.CompareTo(upper) > 0)
			{
				throw new ApplicationException("The lower bounds must be less than or equal to the upper bounds");
			}

			this.Minimum = lower;
			this.Maximum = upper;
		}

		/// <summary>
		/// Gets minimum value of the range
		/// </summary>
		public T Minimum { get; private set; }

		/// <summary>
		/// Gets maximum value of the range
		/// </summary>
		public T Maximum { get; private set; }

		/// <summary>
		/// Returns true if the argument is within the (inclusive) range
		/// </summary>
		/// <param name="c">Object Instance</param>
		/// <returns>returns true if the value is within fixed range</returns>
		public bool IsValid(T c)
		{
			// Both ends are inclusive: [1,5] accepts 1 and 5 but rejects 0 and 6.
			return ((c.CompareTo(Minimum) >= 0) && (c.CompareTo(this.Maximum) <= 0));
		}

		/// <summary>
		/// Returns an error message that the value is out of range, including the value, the name of the field, and range
		/// </summary>
		/// <param name="value">Value of data type T</param>
		/// <param name="fieldName">Field name</param>
		/// <param name="units">Units of value</param>
		/// <returns>Message detail</returns>
		public string RangeValidationErrorMessage(T value, string fieldName, string units)
		{
			// This only formats the message and does not test the value. For example: "The Gain
			// value 7 is not in the valid range [1,5] dB."
			return string.Format("The {0} value {1} is not in the valid range [{2},{3}] {4}.", fieldName, value, this.Minimum, this.Maximum, units);
		}
	}
}
