using System.Reflection;

namespace Keysight.TelvaTor.PeerToPeer
{
    /// <summary>
    /// Interface to describe all transfer arguments needed for a peer-to-peer transfer.
    /// </summary>
    [Obfuscation(Exclude = true)]                 //!< obfusication exclusion
    [global::System.Runtime.InteropServices.ComVisible(true)]  //!< COM visibility
    public interface IPeerToPeerArgs
    {
        #region Properties
        /// <summary>
        /// Number of data bytes to transfer.
        /// </summary>
        long NumBytes { get; set; }
        #endregion
    }
}
