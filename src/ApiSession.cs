using System;
using System.Runtime.InteropServices;
using Keysight.M9420.Util;

namespace Keysight.M9420
{
	[ComVisible(false)]
	public class ApiSession : BaseApiSession
	{
		private bool mDisposed;

		public ApiSession(bool simulated) : this(simulated, string.Empty)
		{
		}

		public ApiSession(bool simulated, string options) : base(simulated, options)
		{
		}

		/// The status event register.
		public Int64 StatusEventRegister { get; set; }

		/// Clears the event state or bits in the status event register.
		public void ClearStatusEvent(StatusEventEnum value)
		{
			// Clearing AllEvents zeroes the whole register.
			StatusEventRegister &= ~StatusEventMask(value);
		}

		/// Sets the event state or bits in the status event register.
		public void SetStatusEvent(StatusEventEnum value)
		{
			StatusEventRegister |= StatusEventMask(value);
		}

		/// Indicates whether the status event is emitted, i.e. the state or bit in the
		/// status event register is 1.
		public bool GetStatusEventState(StatusEventEnum value)
		{
			// For a multi-bit mask such as ErrorInQueue, this is true when any one of its bits is
			// set.
			return 0 != (StatusEventRegister & StatusEventMask(value));
		}

		/// The status event mask corresponding to the StatusEventEnum
		private static Int64 StatusEventMask(StatusEventEnum value)
		{
			switch (value)
			{
				// ~0 is the int -1, sign-extended to a long with all 64 bits set.
				case StatusEventEnum.AllEvents: return ~0;
				case StatusEventEnum.UserDefined: return 0x001L;
				case StatusEventEnum.ModulatorDacOverload: return 0x002L;
				case StatusEventEnum.ModulatorIqOverload: return 0x004L;
				case StatusEventEnum.ReferenceUnlocked: return 0x008L;
				case StatusEventEnum.TriggerTimeout: return 0x010L;
				// Four bits, 0x1000 through 0x8000, all stand for this one event.
				case StatusEventEnum.ErrorInQueue: return 0xF000L;
				default:
					// Enum values without a mask fail here, so the set, clear and query methods
					// all throw for them.
					throw new ComErrorException(
						(int)M9420ErrorEnums.InternalApplicationError,
						string.Format("Unhandled StatusEventEnum value: {0}",
							Description.GetAttribute(value)));
			}
		}
	}
}
