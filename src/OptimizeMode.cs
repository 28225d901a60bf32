using System.Reflection;
using System.Runtime.InteropServices;
using Keysight.M9420.Util;

namespace Keysight.M9420
{
    #region OptimizeMode
    /// <summary>
    /// Selects between optimizing for speed or for performance.
    /// </summary>
    //--------------------------------------------------------------------------
    [ComVisible(true)]                            //!< COM visibility
    [Obfuscation(Exclude = true)]                 //!< Obfusication exclusion
    public enum OptimizeMode
    {
        #region Members
        /// <summary>
        /// Speed is 0, so it is the default value of any unset OptimizeMode field or variable.
        /// </summary>
        [Description("Speed")]
        Speed = 0,

        [Description("Performance")]
        Performance = 1
        #endregion
    }
    #endregion
}
