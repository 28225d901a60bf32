using System.Reflection;
using System.Runtime.InteropServices;
using Keysight.M9420.Util;

namespace Keysight.TelvaTor.PeerToPeer
{
    #region ArbDataFormat
    /// <summary>
    /// Waveform data format of an arb file.
    /// </summary>
    //--------------------------------------------------------------------------
    [Obfuscation(Exclude = true)]                 //!< obfusication exclusion
    [ComVisible(true)]                            //!< COM visibility
    public enum ArbDataFormat
    {
        #region Members
        /// <summary>
        /// In-phase data points are represented by signed 16-bit integers.
        /// </summary>
        IOnly16Bit = 66,

        /// <summary>
        /// In-phase data points are represented by signed 32-bit integers.
        /// </summary>
        IOnly32Bit = 99,

        /// <summary>
        /// In-phase and quadrature phase data are represented by 32 bit single-precision floating point numbers.
        /// </summary>
        IQ32Bit = 3,

        /// <summary>
        /// In-phase and quadrature phase data are represented by 64 bit double-precision floating point numbers.
        /// </summary>
        IQ64Bit = 36,

        /// <summary>
        /// Symbol data elements are represented by signed 4bit integers.
        /// </summary>
        Symbol4Bit = 128,

        /// <summary>
        /// Symbol data elements are represented by unsigned 8bit integers.
        /// </summary>
        Symbol8Bit = 129,

        /// <summary>
        /// Symbol data elements are represented by unsigned 16bit integers.
        /// </summary>
        Symbol16Bit = 130,

        /// <summary>
        /// Symbol data elements are represented by unsigned 32bit integers.
        /// </summary>
        Symbol32Bit = 131,

        /// <summary>
        /// Symbol data elements are represented by unsigned 64bit integers.
        /// </summary>
        Symbol64Bit = 132,

        /// <summary>
        /// Built-in control waveform.
        /// </summary>
        Control = 4
        #endregion
    }
    #endregion
}
