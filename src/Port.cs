/*
 * RF connectors of the module; M9420ParameterLimits keeps RFIOFD and RFIOHD as its PORT_FDX and
 * PORT_HDX constants.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using Keysight.M9420.Util;

namespace Keysight.M9420
{
    #region Port
    /// <summary>
    /// RF ports of the M9420 module.
    /// </summary>
    //--------------------------------------------------------------------------
    [ComVisible(true)]                            //!< COM visibility
    [Obfuscation(Exclude = true)]                 //!< Obfusication exclusion
    public enum Port
    {
        #region Members
        /// <summary>
        /// RFInput is 0, so it is the default value of an unset Port.
        /// </summary>
        [Description("RFInput")]
        RFInput = 0,

        [Description("RFOutput")]
        RFOutput = 1,

        [Description("RFIOHD")]
        RFIOHD = 2,

        [Description("RFIOFD")]
        RFIOFD = 3
        #endregion
    }
    #endregion
}
