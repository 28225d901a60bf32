using System.Reflection;
using System.Xml.Serialization;
using Keysight.M9420.Util;

namespace Keysight.M9420.Acquisition
{
    /// <summary>
    /// Lengths available for FFT acquisition.
    /// </summary>
    //--------------------------------------------------------------------------
    [Obfuscation(Exclude = true)]                 //!< Obfusication exclusion
    [System.Runtime.InteropServices.ComVisible(true)]  //!< COM visibility
    public enum FftAcquisitionLength
    {
        #region Members
        /// <summary>
        /// Length of 2.
        /// </summary>
        FFTAcquisitionLength_2 = 2,

        /// <summary>
        /// Length of 4.
        /// </summary>
        FFTAcquisitionLength_4 = 4,

        /// <summary>
        /// Length of 8.
        /// </summary>
        FFTAcquisitionLength_8 = 8,

        /// <summary>
        /// Length of 16.
        /// </summary>
        FFTAcquisitionLength_16 = 16,

        /// <summary>
        /// Length of32.
        /// </summary>
        FFTAcquisitionLength_32 = 32,

        /// <summary>
        /// Length of 64.
        /// </summary>
        FFTAcquisitionLength_64 = 64,

        /// <summary>
        /// Length of 128.
        /// </summary>
        FFTAcquisitionLength_128 = 128,

        /// <summary>
        /// Length of 256.
        /// </summary>
        FFTAcquisitionLength_256 = 256,

        /// <summary>
        /// Length of 512.
        /// </summary>
        FFTAcquisitionLength_512 = 512
        #endregion
    }
}
