using System.Reflection;
using System.Runtime.InteropServices;

namespace Keysight.M9420
{
    /// <summary>
    /// Interface giving access to the alignment status of the module.
    /// </summary>
    [Obfuscation(Exclude = true)]                 //!< Obfusication exclusion
    [ComVisible(true)]                            //!< COM visibility
    public interface ICalibration
    {
        /// <summary>
        /// Queries the alignment status.
        /// </summary>
        /// <param name="alignmentStatus">[out] Alignment status.</param>
        bool QueryAlignmentStatus(out string alignmentStatus);
    }
}
