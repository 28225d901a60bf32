using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Keysight.M9420.Util;

namespace Keysight.M9420
{
    #region StatusEventEnum
    /// <summary>
    /// Specifies the status conditions available.
    /// </summary>
    //--------------------------------------------------------------------------
    [global::System.Reflection.Obfuscation(Exclude = true)]                      //!< obfusication exclusion
    [global::System.Runtime.InteropServices.ComVisibleAttribute(true)]          //!< COM visibility
    public enum StatusEventEnum
    {
        #region Members
        /// <summary>
        /// All events.
        /// </summary>
        [Description("All Events")]
        AllEvents = 0,

        /// <summary>
        /// There is an error in the queue.
        /// </summary>
        [Description("Error In The Queue")]
        ErrorInQueue = 1,

        /// <summary>
        /// A user defined event.
        /// </summary>
        [Description("User Defined")]
        UserDefined = 2,

        /// <summary>
        /// Modulator DAC is overload.
        /// </summary>
        [Description("Modulator DAC Overload")]
        ModulatorDacOverload = 3,

        /// <summary>
        /// Modulator IQ overload.
        /// </summary>
        [Description("Modulator IQ Overload")]
        ModulatorIqOverload = 4,

        /// <summary>
        /// Reference unlocked.
        /// </summary>
        [Description("Reference Unlocked")]
        ReferenceUnlocked = 5,

        /// <summary>
        /// Trigger timeout.
        /// </summary>
        [Description("Trigger Timeout")]
        TriggerTimeout = 6
        #endregion
    }
    #endregion
}
