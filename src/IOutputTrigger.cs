using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Keysight.M9420.Util;

namespace Keysight.M9420
{
    /// <summary>
    /// Interface describing the trigger at a specified location of the M9420 module.
    /// </summary>
    [Obfuscation(Exclude = true)]                 //!< Obfusication exclusion
    [ComVisible(true)]                            //!< COM visibility
    public interface IOutputTrigger
    {
        bool Enabled { get; set; }
        TriggerEdge Edge { get; set; }
        double PulseWidth { get; set; }
        /// <summary>
        /// Destination replaces the input trigger's Source. ISynchronizationTrigger extends this
        /// interface, so any change here reaches it too.
        /// </summary>
        TriggersEnum Destination { get; set; }
        TriggerMode Mode { get; set; }
    }
}
