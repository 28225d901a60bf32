using System.Reflection;

namespace Keysight.TelvaTor.PeerToPeer
{
    /// <summary>
    /// Peer-to-peer receiver transfer arguments interface.
    /// </summary>
    [Obfuscation(Exclude =true)]   //!< obfusication exclusion
    [global::System.Runtime.InteropServices.ComVisible(true)] //!< COM visibility
    public interface IPeerToPeerReceiverArgs : IPeerToPeerArgs
    {
        #region Properties
        /// <summary>
        /// Segment identifier.
        /// </summary>
        int CaptureID { get; set; }

        /// <summary>
        /// Starting a sample to transfer.
        /// </summary>
        int StartSample { get; set; }

        /// <summary>
        /// Number of samples to transfer.
        /// </summary>
        int NumSamples { get; set; }

        /// <summary>
        /// Scale factor entry for transfer.
        /// </summary>
        double ScaleFactor { get; set; }

        /// <summary>
        /// Returns whether the acquisition resulted in an overloaded condition.
        /// </summary>
        bool Overload { get; set; }

        /// <summary>
        /// Data format handled by this transfer.
        /// </summary>
        PeerToPeerDataFormatEnum DataFormat { get; set; }
        #endregion
    }
}
