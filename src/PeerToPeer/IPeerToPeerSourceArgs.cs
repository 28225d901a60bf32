using Keysight.M9420.Util;
using System;
using System.Reflection;

namespace Keysight.TelvaTor.PeerToPeer
{
    /// <summary>
    /// Comments preserved from original description: Arguments for sending arb data via peer-to-peer method
    /// </summary>
    //--------------------------------------------------------------------------
    [global::System.Runtime.InteropServices.ComVisibleAttribute(true)]                       //!< COM visibility
    [Obfuscation(Exclude=true)]    //!< obfusication exclusion
    public interface IPeerToPeerSourceArgs : IPeerToPeerArgs
    {
        #region Properties

        /// <summary>
        /// Name to use for arb waveform segment
        /// </summary>
        string ReferenceName { get; set; }

        ///<summary>
        /// Type of waveform
        ///</summary>
        ArbDataFormat ModulationType { get; set; }

        ///<summary>
        /// Data format handled by this transfer.
        ///</summary>
        PeerToPeerDataFormatEnum DataFormat { get; set; }

        /// <summary>
        /// Gets or sets the 16-Bit memory address space to transfer data to. Used for Access and Context Memory.
        /// </summary>
        short Space { get; set; }

        /// <summary>
        /// Gets or sets the 64-Bit memory address offset to transfer data to. Used for Access and Context Memory.
        /// </summary>
        long Offset { get; set; }
        #endregion
    }
}
