using Keysight.M9420.Util;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Keysight.M9420
{
    /// <summary>
    /// Interface describing the trigger at a specified location of the M9420 module.
    /// </summary>
    [Obfuscation(Exclude = true)]                 //!< Obfusication exclusion
    [ComVisible(true)]                            //!< COM visibility
    public interface IUserOutputTrigger
    {
        /// <summary>
        /// Enables and disables any generated trigger.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Specifies the edge of the External Source Out trigger.
        /// </summary>
        TriggerEdge Edge { get; set; }

        /// <summary>
        /// Specifies the length, in seconds, of the output trigger pulse.
        /// </summary>
        double PulseWidth { get; set; }

        /// <summary>
        /// Generates a trigger.
        /// </summary>
        void GenerateTrigger();
    }
}
