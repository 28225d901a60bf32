using System;
using System.Runtime.InteropServices;
using Keysight.M9420.Util;
using Keysight.M9420;

namespace Keysight.M9420
{
    /// <summary>
    /// Defines the interface for the API portion of the software.
    /// To preserve code history this is called "ApiSession"
    /// instead of "ModuleApi".
    /// </summary>
    [ComVisible(false)]
    public interface IApiSession
    {

        /// <summary>
        /// Gets the hardware resources.
        /// </summary>
        /// <value>
        /// The hardware resources.
        /// </value>
        object HardwareResources { get; }

        /// <summary>
        /// Gets a queue for all errors and messages posted by M9420 session.
        /// </summary>
        /// <value>
        /// The error queue.
        /// </value>
        /// <seealso cref="Keysight.M9420.Util.ErrorQueue" />
        ErrorQueue ErrorQueue { get; }

        /// <summary>
        /// Gets or sets a flag defining whether the the driver is in simulation mode?
        /// </summary>
        /// <value>
        /// <c>true</c> if simulated is true otherwise, <c>false</c>.
        /// </value>
        bool Simulated { get; set; }

        /// <summary>
        /// Sets a value into a memory store
        /// keyed by the specified name.
        /// </summary>
        void SetFlag(string name, string value);

        /// <summary>
        /// Gets a value from a memory store keyed by the
        /// specified name.
        /// </summary>
        /// <param name="Name">Name of the key for the flag.</param>
        /// <returns>String representation of the requested value.</returns>
        string GetFlag(string Name);

        /// <summary>
        /// Gets a value from a memory store keyed by the
        /// specified name. If it has not been assigned a default
        /// value is assigned before being returned.
        /// </summary>
        /// <param name="Name">Name of the key for the flag.</param>
        /// <param name="DefaultValue">Default value to be assigned if value not found.</param>
        /// <returns>String representation of the requested value.</returns>
        string GetFlag(string Name, string DefaultValue);


        /// <summary>
        /// Gets a value from a memory store keyed by the
        /// specified name. If it has not been assigned a default
        /// value is assigned before being returned.
        /// </summary>
        /// <returns> Boolean representation of the requested value.</returns>
        bool GetBooleanFlag(string Name, bool DefaultValue);

        /// <summary>
        /// Deletes a value from a memory store keyed by the
        /// specified name.
        /// </summary>
        /// <param name="name">The key.</param>
        void DeleteFlag(string name);

        /// <summary>
        /// Used to initialize remote UI flags in the M9420 session.
        /// </summary>
        void InitializeFlags();
    }
}
