using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Keysight.M9420.Util;

namespace Keysight.M9420
{
    /// <summary>
    /// Interface describing the synchronization trigger of the M9420 module.
    /// </summary>
    [global::System.Reflection.Obfuscation(Exclude = true)]                      //!< obfusication exclusion
    [global::System.Runtime.InteropServices.ComVisibleAttribute(true)]          //!< COM visibility
    public interface ISynchronizationTrigger : IOutputTrigger
    {
        /// <summary>
        /// Configures the sync trigger event, which coincides with every arb.
        /// </summary>
        SynchronizationTriggerType Type { get; set; }

        /// <summary>
        /// Specifies the marker number that is assigned to the sync trigger,
        /// thereby determining when the sync trigger event occurs.
        /// </summary>
        Marker MarkerValue { get; set; }
    }
}
