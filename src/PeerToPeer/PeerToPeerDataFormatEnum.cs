/*
 * Sample encodings for peer-to-peer transfers, used as the DataFormat of both receiver and source
 * transfer arguments.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Keysight.M9420.Util;

namespace Keysight.TelvaTor.PeerToPeer
{
    #region PeerToPeerDataFormatEnum
    /// <summary>
    /// Data format.
    /// </summary>
    //--------------------------------------------------------------------------
    [Obfuscation(Exclude = true)]                 //!< obfusication exclusion
    [ComVisible(true)]                            //!< COM visibility
    public enum PeerToPeerDataFormatEnum
    {
        #region Members
        /// <summary>
        /// Being 0, Opaque is the value an unassigned DataFormat holds by default.
        /// </summary>
        [Description("Unknown or Opaque")]
        Opaque = 0,

        [Description("8-bit signed integer")]
        I8 = 1,

        [Description("16-bit signed, 2’s complement, little-endian")]
        I16 = 2,

        [Description("32-bit signed, 2’s complement, little-endian")]
        I32 = 3,

        [Description("32-bit IEEE floating-point, little-endian")]
        F32 = 4,

        [Description("64-bit IEEE floating-point, little-endian")]
        F64 = 5,

        /// <summary>
        /// The two packed formats jump to 101 and 102, apart from the standard 0 to 5 codes; each
        /// keeps 32-bit words but reuses low bits for overload or marks.
        /// </summary>
        [Description("31-bits same as I32.  LSB is overload")]
        K_I31V1 = 101,

        [Description("24-bits same as I32LE.  Least significant 8 bits for marks")]
        K_I24M8 = 102,
        #endregion
    }
    #endregion
}
