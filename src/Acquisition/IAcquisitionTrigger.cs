using Keysight.M9420.Util;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Keysight.M9420.Acquisition
{
    /// <summary>
    /// Interface that exposes trigger functions of the ADC in the M9420 module.
    /// </summary>
    [Obfuscation(Exclude = true)]                 //!< Obfusication exclusion
    [ComVisible(true)]                            //!< COM visibility
    public interface IAcquisitionTrigger
    {


        /// <summary>
        /// Defines the trigger mode.
        /// </summary>
        /// <remarks>
        ///<c>not yet supported in Extension-X</c>
        ///</remarks>
        AcquisitionTriggeringModes Mode { get; set; }

        /// <summary>
        /// Selects between precise or latched external triggering.
        /// </summary>
        /// <remarks>
        ///<c>not yet supported in Extension-X</c>
        ///</remarks>
        ExternalTriggerModes ExternalTriggerMode { get; set; }

        /// <summary>
        /// Sets and gets the source of the trigger.
        /// </summary>
        TriggersEnum ExternalTriggerSource { get; set; }

        /// <summary>
        /// Sets the time between triggers, in seconds. Zero selects asynchronous operation.
        /// <c>not yet supported in Extension-X</c>.
        /// </summary>
        int Period { get; set; }

        /// <summary>
        ///<c>not yet supported in Extension-X</c>.
        /// </summary>
        double Delay { get; set; }

        /// <summary>
        /// Defines the trigger timeout mode.
        /// </summary>
        /// <remarks>
        ///<c>not yet supported in Extension-X</c>
        ///</remarks>
        AcquisitionTriggerTimeoutModes TimeoutMode { get; set; }

        /// <summary>
        /// Sets the trigger timeout in milliseconds.
        /// </summary>
        /// <remarks>
        ///<c>not yet supported in Extension-X</c>
        ///</remarks>
        int Timeout { get; set; }

        /// <summary>
        /// Sets the default settings for Acquisition Trigger.
        /// </summary>
        void DefaultSettings();
    }
}
