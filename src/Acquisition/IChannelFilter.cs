using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Keysight.M9420.Util;

namespace Keysight.M9420.Acquisition
{
    /// <summary>
    /// Interface describing the channel filter component of the M9420 module.
    /// </summary>
    [Obfuscation(Exclude = true)]                 //!< Obfusication exclusion
    [ComVisible(true)]                            //!< COM visibility
    public interface IChannelFilter
    {

        /// <summary>
        /// Specifies the alpha parameter for raised cosine and root raised cosine channel filters.
        /// </summary>
        double Alpha { get; set; }

        /// <summary>
        /// Sets and gets the channel filter bandwidth, which is defined as the frequency delta between the one-half
        /// amplitude (6 dB) points of the filter. This parameter is defined as the -6 dB bandwidth of the channel filter (in Hz). This parameter is not defined for Shape = None.
        /// </summary>
        double Bandwidth { get; set; }

        /// <summary>
        /// Defines the shape of the channel filter that shapes the
        /// passband of the final filter.
        /// </summary>
        ChannelFilterShapes Shape { get; set; }
    }
}
