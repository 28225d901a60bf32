using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Keysight.M9420.Util;

namespace Keysight.M9420.Acquisition
{
    #region AcquisitionTriggerTimeoutModes
    /// <summary>
    ///<c>not yet supported in Extension-X</c>
    /// </summary>
    //--------------------------------------------------------------------------
    [Obfuscation(Exclude = true)]                 //!< Obfuscation exclusion
    [ComVisible(true)]                            //!< COM visibility
    public enum AcquisitionTriggerTimeoutModes
    {
        #region Members
        /// <summary>
        ///<c>not yet supported in Extension-X</c>
        ///</summary>
        [Description("Wait Infinite")]
        WaitInfinite = 0,

        /// <summary>
        ///<c>not yet supported in Extension-X</c>
        ///</summary>
        [Description("Timeout Abort")]
        TimeoutAbort = 1,

        /// <summary>
        ///<c>not yet supported in Extension-X</c>
        ///</summary>
        [Description("Auto Trigger on Timeout")]
        AutoTriggerOnTimeout = 2
        #endregion
    }
    #endregion
}
