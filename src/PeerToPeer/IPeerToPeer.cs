using System.Reflection;

namespace Keysight.TelvaTor.PeerToPeer
{
    /// <summary>
    /// Interface used describe peer-to-peer communication.
    /// </summary>
    //--------------------------------------------------------------------------
    [Obfuscation(Exclude = true)]                 //!< obfusication exclusion
    [global::System.Runtime.InteropServices.ComVisible(true)]  //!< COM visibility
    public interface IPeerToPeer
    {
        #region Properties
        /// <summary>
        /// Gets a list of available peer-to-peer ports.
        /// </summary>
        IPeerToPeerPort[] AvailablePeerToPeerPorts { get; }

        /// <summary>
        /// Gets or sets the selected peer-to-peer port.  As a consumer (waveform source)
        /// this should be a slave port.  As a producer (waveform receiver), this should
        /// be a master port.
        /// </summary>
        IPeerToPeerPort SelectedPeerToPeerPort { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Examines the slave and master port of the instrument, initializing internal resources
        /// for each, and adding them to <see cref="AvailablePeerToPeerPorts"/>.
        /// </summary>
        void InitializePeerToPeerPorts();
        #endregion
    }
}
