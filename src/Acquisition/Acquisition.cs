using System.Runtime.InteropServices;
using Keysight.M9420.Util;

namespace Keysight.M9420.Acquisition
{
    /// <summary>
    /// Defines how to capture a portion of the RF input for analysis.
    /// </summary>
    [ComVisible(false)]
    internal abstract class Acquisition
    {
        /// <summary>
        /// The baseband frequency of the acquisition.
        /// </summary>
        public abstract double BasebandFrequency { get; set; }
        /// <summary>
        /// Validate the Acquisition settings.
        /// * This method specifically checks that calculated values do not exceed licensable limits.
        /// * Individual parameter range checking is done in the property setter.
        /// @exception ComErrorException Hardware resources are unavailable for the acquisition settings specified.
        /// </summary>
        public abstract void Validate();
        /// <summary>
        /// Sets default acquisition settings for the instrument mode to which this instance belongs.
        /// * This function does not preserve the structural integrity of individual objects (e.g. Spectrum, Spectrogram) and
        ///   should only be called indirectly from an API class finalizer.
        /// </summary>
        public abstract void DefaultSettings(); //void to avoid COM FFI burden
    }
}
