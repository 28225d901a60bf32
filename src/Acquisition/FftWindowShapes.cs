using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Keysight.M9420.Util;

namespace Keysight.M9420.Acquisition
{
    #region FftWindowShapes
    /// <summary>
    /// Defines the one of several shapes for the FFT acqusition window.
    /// </summary>
    //--------------------------------------------------------------------------
    [Obfuscation(Exclude = true)]                 //!< Obfusication exclusion
    [ComVisible(true)]                            //!< COM visibility
    public enum FftWindowShapes
    {
        #region Members
        /// <summary>
        /// Uses Uniform window shape in FFT measurements.
        /// <c>Not yet supported in Extension-X.</c>
        /// </summary>
        [Description("Uniform")]
        Uniform = 0,

        /// <summary>
        /// Uses Hanning window type in FFT measurements.
        /// </summary>
        [Description("Hanning")]
        Hanning = 1,

        /// <summary>
        /// Uses FlatTop window shape in FFT measurements.
        /// </summary>
        [Description("Flat Top")]
        FlatTop = 2,

        /// <summary>
        /// <c>Not yet supported in Extension-X.</c>
        /// </summary>
        [Description("Hdr Flat Top")]
        HdrFlatTop = 3,

        /// <summary>
        /// Uses Gaussian window shape in FFT measurements.
        /// </summary>
        [Description("Gaussian")]
        Gaussian = 4
        #endregion
    }
    #endregion
}
