using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Keysight.M9420.Util;

namespace Keysight.M9420
{
    /// <summary>
    /// Marker source available when arbitrary waveforms or sequences are created.
    /// </summary>
    //--------------------------------------------------------------------------
    [Obfuscation(Exclude = true)]                 //!< Obfusication exclusion
    [ComVisible(true)]                            //!< COM visibility
    public enum Marker
    {
        #region Members
        /// <summary>
        /// No markers are available.
        /// </summary>
        [Description("None")]
        None = 0,

        /// <summary>
        /// Marker bit 1 is available.
        /// </summary>
        [Description("M1")]
        One = 1,

        /// <summary>
        /// Marker bit 2 is available.
        /// </summary>
        [Description("M2")]
        Two = 2,

        /// <summary>
        /// Marker bit 3 is available.
        /// </summary>
        [Description("M3")]
        Three = 3,

        /// <summary>
        /// Marker bit 4 with the FSK modulation type is available.
        /// </summary>
        [Description("M4")]
        Four = 4
        #endregion
    }
}
