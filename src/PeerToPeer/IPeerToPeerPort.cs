using System;
using System.Reflection;

namespace Keysight.TelvaTor.PeerToPeer
{
    /// <summary>
    /// Interface used to describe peer-to-peer ports.
    /// </summary>
    //--------------------------------------------------------------------------
    [Obfuscation(Exclude = true)]                  //!< obfusication exclusion
    [global::System.Runtime.InteropServices.ComVisible(true)]  //!< COM visibility
    public interface IPeerToPeerPort
    {
        #region Properties
        /// <summary>
        /// Identifier for this port.
        /// </summary>
        int PortID { get; }

        /// <summary>
        /// Gets or sets the peer to peer port role.
        /// </summary>
        PeerToPeerPortRoleEnum Role { get; set; }

        /// <summary>
        /// Session identifier for the port.
        /// </summary>
        int VisaSessionID { get; }

        /// <summary>
        /// Port transfer job identifier -- negative value means jhob not assigned.
        /// </summary>
        int JobID { get; }

        /// <summary>
        /// Gets whether the port is a FIFO, targeting certain types of transfers.
        /// </summary>
        bool IsFifo { get; }
        #endregion

        #region Methods
        /// <summary>
        /// Prepares a peer-to-peer port for data transer.
        /// </summary>
        /// <param name="Args">Arguments describing the transfer</param>
        void Prepare(IPeerToPeerArgs Args);

        /// <summary>
        /// Starts a peer-to-peer port transfer.
        /// </summary>
        /// <param name="PeerVisaSessionId">VISA resource of the other other peer port</param>
        /// <param name="PeerSpace">Memory space of the other peer port</param>
        /// <param name="PeerOffset">Memory offset of the other peer port</param>
        /// <param name="Length">Length of the transfer</param>
        /// <param name="JobId">[out] Returns identifier for the transfer job started.</param>
        void StartAsync(int PeerVisaSessionId, short PeerSpace, ulong PeerOffset, long Length, out int
        JobId);

        /// <summary>
        /// Waits for port transfer to complete.
        /// </summary>
        /// <param name="TimeoutMs">Timeout to wait for, in milliseconds</param>
        /// <returns>True if job completed without timeout</returns>
        bool Wait(int TimeoutMs);

        /// <summary>
        /// Stops any port transfers.
        /// </summary>
        void Stop();
        #endregion
    }
}
