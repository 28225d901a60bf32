using Keysight.M9420.Util;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Keysight.M9420
{
    #region AcquisitionMode
    /// <summary>
    /// Mode of data acquisition.
    /// </summary>
    //--------------------------------------------------------------------------
    [Obfuscation(Exclude=true)]                    //!< Obfuscation exclusion
    [ComVisible(true)]                            //!< COM visibility
    public enum AcquisitionMode
    {
        #region Members
        /// <summary>
        /// Data is returned as in-phase and quadrature-phase samples,
        /// and is preferred when used in combination with the VSA instrument.
        /// </summary>
        [Description("IQ")]
        IQ = 0,

        /// <summary>
        /// An spectrum is returned as a frequency/power pair.
        /// </summary>
        [Description("Spectrum")]
        Spectrum = 1,

        /// <summary>
        /// Power is measured as a single (average/peak/min) value.
        /// </summary>
        [Description("Power")]
        Power = 2,

        /// <summary>
        ///<c>not yet supported in Extension-X</c>
        ///</summary>
        [Description("FFT")]
        FFT = 3
        #endregion
    }
    #endregion
}
