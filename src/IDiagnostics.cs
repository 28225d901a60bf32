/*
 * COM-visible diagnostics interface whose sole member is a settable array of test times.
 */
using System.Reflection;
using System.Runtime.InteropServices;

namespace Keysight.M9420
{
    [ComVisible(true)]                            //!< COM visibility
    [Obfuscation(Exclude = true)]                 //!< Obfusication exclusion
    public interface IDiagnositics
    {
        double[] TestTime { get; set; }
    }
}
