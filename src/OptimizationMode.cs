using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Keysight.M9420.Util;

namespace Keysight.M9420
{
    #region OptimizationMode
    /// <summary>
    /// Mode for System Optimization.
    /// </summary>
    //--------------------------------------------------------------------------
    [global::System.Reflection.Obfuscation(Exclude = true)]                      //!< obfusication exclusion
    [global::System.Runtime.InteropServices.ComVisibleAttribute(true)]          //!< COM visibility
    public enum OptimizationMode
    {
        #region Members
        /// <summary>
        /// No optimization selected.
        /// </summary>
        [Description("None")]
        None = 0,

        /// <summary>
        /// Optimize for noise based measurements.
        /// </summary>
        [Description("NoiseFigure")]
        NoiseFigure = 1,

        /// <summary>
        /// Optimize for intermodulation measurements.
        /// </summary>
        [Description("IM3")]
        IM3 = 2
        #endregion
    }
    #endregion
}
