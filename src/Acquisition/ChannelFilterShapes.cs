using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Keysight.M9420.Util;

namespace Keysight.M9420.Acquisition
{
    #region ChannelFilterShapes
    /// <summary>
    /// Defines the shape of the channel filter that shapes the passband of the final filter.
    /// </summary>
    //--------------------------------------------------------------------------
    [Obfuscation(Exclude = true)]                 //!< Obfusication exclusion
    [ComVisible(true)]                            //!< COM visibility
    public enum ChannelFilterShapes
    {
        #region Members
        /// <summary>
        /// No channel filter is applied.
        /// </summary>
        [Description("None")]
        None = 0,

        /// <summary>
        /// A channel filter magnitude response is applied that has a 1.0 value across the filter passband.
        /// </summary>
        [Description("Rectangular")]
        Rectangular = 1,

        /// <summary>
        /// A channel filter magnitude response is applied that has a s shape that follows a Gaussian curve.
        /// </summary>
        [Description("Gaussian")]
        Gaussian = 2,

        /// <summary> 
        /// A channel filter magnitude response is applied that has a s shape that follows a sin(x)/x curve.
        /// </summary>
        [Description("Nyquist")]
        Nyquist = 3,

        /// <summary>
        /// A channel filter magnitude response is applied that has a s shape that follows a raised cosine curve.
        /// </summary>
        [Description("Raised Cosine")]
        RaisedCosine = 4,

        /// <summary>
        /// <c>not yet supported in Extension-X</c>
        /// </summary>
        [Description("Root Raised Cosine")]
        RootCosine = 5,

        /// <summary>
        /// <c>not yet supported in Extension-X</c>
        /// </summary>
        [Description("Root Nyquist")]
        RootNyquist = 6
        #endregion
    }
    #endregion
}
