using System.Reflection;
using System.Runtime.InteropServices;

namespace Keysight.M9420
{
    /// <summary>
    /// Interface allowing control over noise source path.
    /// </summary>
    /// <remarks>
    /// Refer to <see cref="IM9420.NoiseSource"/>.
    /// </remarks>
    [Obfuscation(Exclude = true)]                 //!< Obfusication exclusion
    [ComVisible(true)]                            //!< COM visibility
    public interface INoiseSorce
    {
        /// <summary>
        /// Gets available noise source names.
        /// </summary>
        /// <returns>An array of available noise source names.</returns>
        string[] GetName();

        /// <summary>
        /// Opens the named noise source.
        /// </summary>
        /// <param name="name">Noise source name, as listed by <see cref="GetName"/></param>
        /// <returns>Result of the operation.</returns>
        string Open(string name);

        /// <summary>
        /// Closes the named noise source.
        /// </summary>
        /// <param name="name">Noise source name, as listed by <see cref="GetName"/></param>
        /// <returns>Result of the operation.</returns>
        string Close(string name);
    }
}
