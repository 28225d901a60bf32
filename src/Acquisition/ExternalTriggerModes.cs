using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Keysight.M9420.Util;

namespace Keysight.M9420.Acquisition
{
    #region ExternalTriggerModes
    /// <summary>
    /// Comments preserved from original description: Specifies the IQ Acquisition External trigger mode.
    /// </summary>
    //--------------------------------------------------------------------------
    [Obfuscation(Exclude = true)]                 //!< Obfusication exclusion
    [ComVisible(true)]                            //!< COM visibility
    public enum ExternalTriggerModes
    {
        #region Members
        /// <summary>
        /// Signals acquisition for instantaneous measurements of the signal at the selected trigger port.
        /// </summary>
        [Description("Precise")]
        Precise = 0,

        /// <summary>
        /// Signals acquisition for polling mixed signals (both analog and digital data) and measure one-bit data.
        /// In this case, acquisition waits for the polled logic level to go high before signaling the instruments to start acquiring data.
        /// <c>not yet supported in Extension-X</c>
        /// </summary>
        [Description("Latched")]
        Latched = 1
        #endregion
    }
    #endregion
}
