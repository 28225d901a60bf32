using Keysight.M9420.Util;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Keysight.M9420
{
    #region SampleWordSize
    /// <summary>
    /// Size of data words. Returned by <see cref="Keysight.M9420.Acquisition.IIQAcquisition.SampleSize"/>.
    /// </summary>
    //--------------------------------------------------------------------------
    [global::System.Reflection.Obfuscation(Exclude = true)]                      //!< obfusication exclusion
    [global::System.Runtime.InteropServices.ComVisibleAttribute(true)]          //!< COM visibility
    public enum SampleWordSize
    {
        #region Members
        /// <summary>
        /// 32Bit sample word size is used in IQ acquisition.
        /// </summary>
        [Description("32-Bit Word Size")]
        Size32Bits = 0,

        /// <summary>
        /// 64Bit sample word size is used in IQ acquisition.
        /// </summary>
        [Description("64-Bit Word Size")]
        Size64Bits = 1
        #endregion
    }
    #endregion
}
