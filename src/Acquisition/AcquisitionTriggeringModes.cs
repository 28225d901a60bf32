using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Keysight.M9420.Util;

namespace Keysight.M9420.Acquisition
{
    #region AcquisitionTriggeringModes
    /// <summary>
    /// Comments preserved from original description: Specifies the IQ Acquisition trigger mode.
    /// </summary>
    //--------------------------------------------------------------------------
    [Obfuscation(Exclude = true)]                 //!< Obfusication exclusion
    [ComVisible(true)]                            //!< COM visibility
    public enum AcquisitionTriggeringModes
    {
        #region Members
        /// <summary>
        /// Does not wait for an acquisition trigger to occur before returning in
        /// an armed state.
        /// </summary>
        [Description("Immediate")]
        Immediate = 0,

        /// <summary>
        /// Waits for an acquisition trigger to occur via an external port.
        /// </summary>
        [Description("External")]
        External = 1,

        /// <summary>
        ///<c>not yet supported in Extension-X</c>
        ///</summary>
        [Description("Magnitude")]
        Magnitude = 2,

        /// <summary>
        ///<c>not yet supported in Extension-X</c>
        ///</summary>
        [Description("RFBurst")]
        RFBurst = 3
        #endregion
    }
    #endregion
}
