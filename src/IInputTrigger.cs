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
    public interface IInputTrigger
    {
        bool Enabled { get; set; }
        TriggerEdge Edge { get; set; }
        TriggerTermination Termination { get; set; }
        double Threshold { get; set; }
        double Duration { get; set; }
        /// <summary>
        /// TimeoutMode decides how Timeout is applied. Timeout is an int, while the other timing
        /// settings are doubles.
        /// </summary>
        TriggerTimeoutMode TimeoutMode { get; set; }
        int Timeout { get; set; }
        TriggersEnum Source { get; set; }
        TriggerMode Mode { get; set; }
        double TriggerDelay { get; set; }
        double PulseWidth { get; set; }
        /// <summary>
        /// Returns all settings above to their defaults.
        /// </summary>
        void DefaultSetting();
    }
}
