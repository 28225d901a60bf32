/*
 * Units for returned power values: one linear unit and two logarithmic ones.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using Keysight.M9420.Util;

namespace Keysight.M9420
{
    #region PowerUnits
    /// <summary>
    /// Units of returned power values.
    /// </summary>
    //--------------------------------------------------------------------------
    [ComVisible(true)]                            //!< COM visibility
    [Obfuscation(Exclude = true)]                 //!< Obfusication exclusion
    public enum PowerUnits
    {
        #region Members
        [Description("VoltsSquared")]
        VoltsSquared = 0,

        [Description("dBm")]
        dBm = 1,

        /// <summary>
        /// dBmPerHz is a density, so converting it to total dBm needs the bandwidth it covers.
        /// </summary>
        [Description("dBmPerHz")]
        dBmPerHz = 2
        #endregion
    }
    #endregion
}
