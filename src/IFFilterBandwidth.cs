using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Keysight.M9420.Util;

namespace Keysight.M9420
{
    /// <summary>
    /// Sets and returns the IF filter bandwidth.
    /// </summary>
    //--------------------------------------------------------------------------
    [Obfuscation(Exclude = true)]                 //!< Obfusication exclusion
    [ComVisible(true)]                            //!< COM visibility
    public enum IFFilterBandwidth
    {
        #region Members
        /// <summary>
        /// 40 MHz IF filter bandwidth.
        /// </summary>
        [Description("40MHz")]
        Bandwidth_40MHz = 0,

        /// <summary>
        /// 80 MHz IF filter bandwidth.
        /// </summary>
        [Description("80MHz")]
        Bandwidth_80MHz = 1,

        /// <summary>
        /// 160 MHz IF filter bandwidth.
        /// </summary>
        [Description("160MHz")]
        Bandwidth_160MHz = 2
        #endregion
    }
}
