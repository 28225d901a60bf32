using Keysight.M9420;
using Keysight.M9420.Util;
using System.Xml.Serialization;

namespace Keysight.M9420
{
    /// <summary>
    /// Interface of a module factory describing 'this' module for the peg session.
    /// </summary>
    /// <preliminary/>
    //--------------------------------------------------------------------------
    [global::System.Runtime.InteropServices.ComVisibleAttribute(true)]           //!< COM visibility
    [global::System.Reflection.Obfuscation(Exclude = true)]                      //!< obfusication exclusion
    public interface IM9420ModuleFactory
    {
        /// <summary>
        /// Creates an instance of a M9420.
        /// </summary>
        /// <param name="resourceName">Resource name for 'this' peg session.</param>
        /// <param name="simulate">Indicates whether to put the driver in simulation mode.</param>
        /// <param name="options">Contains a list of key-value pairs that specify
        /// initialization parameters for the session.
        /// Currently, the following options are defined:
        /// - M9420_OPTION_DBG_GUI
        /// - M9420_OPTION_DRIVER_MODE </param>
        IM9420 Create(string resourceName, bool simulate, string options);
    }
}
