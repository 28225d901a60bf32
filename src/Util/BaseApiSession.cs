using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Keysight.M9420.Util
{
	/// <summary>
	/// This is the base implementation of IApiSession, which provides basic
	/// functionality for the Hardware Resources lock object and busy indicator.
	/// </summary>
	[ComVisible(false)]
	public class BaseApiSession : IApiSession, IDisposable
	{
		protected readonly string mInitialFlags;
		private bool mDisposed;

		public BaseApiSession(bool simulated) : this(simulated, string.Empty)
		{
		}

		/// A dictionary for string command lookup.
		///
		/// Usage: mFlags[commandName] = value;
		protected readonly Dictionary<string, string> mFlags = new Dictionary<string, string>();

		public BaseApiSession(bool simulated, string options)
		{
			mInitialFlags = options;
			ErrorQueue = new ErrorQueue(this);
			Simulated = simulated;
			HardwareResources = new object();
			// This runs last, after mInitialFlags is set. mFlags already exists because field
			// initializers run before the constructor body.
			InitializeFlags();
		}

		/// Implements IApiSession.HardwareResources.
		public object HardwareResources { get; private set; }

		/// Implements IApiSession.IsHardwareBusy.
		public bool IsHardwareBusy { get; set; }

		/// Implements IApiSession.ErrorQueue.
		public ErrorQueue ErrorQueue { get; private set; }

		/// The base implementation does nothing. This method can be overridden
		/// in a derived class to add behavior when a queue goes empty or goes non-empty.
		public virtual void NotifyOfErrorEvent(ErrorQueueEvent queueEventType)
		{
		}

		/// Implements IApiSession.Simulated.
		public bool Simulated { get; set; }

		/// Implements IApiSession.SetFlag
		public void SetFlag(string name, string value)
		{
			lock (mFlags)
			{
				mFlags[name] = value;
			}
		}

		/// Implements IApiSession.GetFlag.
		public string GetFlag(string name)
		{
			return GetFlag(name, string.Empty);
		}
		
		/// Implements IApiSession.GetFlag.
		public string GetFlag(string name, string defaultValue)
		{
			lock (mFlags)
			{
				if (mFlags.ContainsKey(name))
				{
					return mFlags[name];
				}
			}
			return defaultValue;
		}

		/// Implements IApiSession.GetBooleanFlag.
		public bool GetBooleanFlag(string name, bool defaultValue)
		{
			string str;
			bool retval;
			int intValue;

			lock (mFlags)
			{
				if (mFlags.ContainsKey(name))
				{
					str = mFlags[name].Trim();
					if (bool.TryParse(str, out retval))
					{
						return retval;
					}
					// "2" gives true and "0" gives false, while text such as "yes" falls back to
					// the default.
					if (int.TryParse(str, out intValue))
					{
						return intValue != 0;
					}
				}
			}
			return defaultValue;
		}

		/// Implements IApiSession.DeleteFlag
		public void DeleteFlag(string name)
		{
			lock (mFlags)
			{
				if (mFlags.ContainsKey(name))
				{
					mFlags.Remove(name);
				}
			}
		}

		/// Implements IApiSession.InitializeFlags.
		public void InitializeFlags()
		{
			lock (mFlags)
			{
				// Reparsing starts from an empty table, so changes made through SetFlag or
				// DeleteFlag are discarded.
				mFlags.Clear();
				if (!string.IsNullOrEmpty(mInitialFlags))
				{
					var separators = new char[] { ',', ';', ' ' };
					var subseparato = new char[] { '=' };
					try
					{
						// Commas, semicolons and spaces all separate entries, so "Sim=1;
						// Trace=true" gives Sim as "1" and Trace as "true". A value cannot contain
						// these characters.
						var tokens =
							mInitialFlags.Split(separators, StringSplitOptions.RemoveEmptyEntries);
						foreach (var token in tokens)
						{
							// Only the text between the first and second '=' is kept, so "a=b=c"
							// stores a as "b". A token with no '=' is skipped, and a repeated name
							// keeps its last value.
							var kvToken = token.Split(subseparato);
							if (kvToken.Length > 1)
							{
								mFlags[kvToken[0]] = kvToken[1];
							}
						}
					}
					catch
					{
					}
				}
			}
		}

		public virtual void Dispose()
		{
			if (mDisposed) return;
			mDisposed = true;
		}
	}
}
