/*
 * Roles a peer-to-peer port can take, stored in IPeerToPeerPort.Role; IPeerToPeer expects a
 * waveform source to select a slave port and a waveform receiver a master port.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using Keysight.M9420.Util;

namespace Keysight.TelvaTor.PeerToPeer
{
    #region PeerToPeerPortRoleEnum
    /// <summary>
    /// Role of a peer-to-peer port.
    /// </summary>
    //--------------------------------------------------------------------------
    [Obfuscation(Exclude = true)]                 //!< obfusication exclusion
    [ComVisible(true)]                            //!< COM visibility
    public enum PeerToPeerPortRoleEnum
    {
        #region Members
        /// <summary>
        /// MasterProducer is 0, so it is what an unset role reads as.
        /// </summary>
        [Description("Master Producer Peer-To-Peer Port Role")]
        MasterProducer = 0,

        [Description("Master Consumer Peer-To-Peer Port Role")]
        MasterConsumer = 1,

        [Description("Slave Producer Peer-To-Peer Port Role")]
        SlaveProducer = 2,

        [Description("Slave Consumer Peer-To-Peer Port Role")]
        SlaveConsumer = 3,

        /// <summary>
        /// TwoWay is the only role not tied to one direction.
        /// </summary>
        [Description("Two Way Peer-To-Peer Port Role")]
        TwoWay = 4,
        #endregion
    }
    #endregion
}
