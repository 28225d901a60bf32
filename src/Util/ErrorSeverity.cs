/*
 * Ranks error severities with explicit numbers spaced five apart, so severities can be compared by
 * value.
 */
namespace Keysight.M9420.Util
{
    /// <summary>
    /// Enumerates possible error severities
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    public enum ErrorSeverity
    {
        /// <summary>
        /// Lowest value, zero.
        /// </summary>
        All = 0,
        Information = 5,
        Warning = 10,
        Error = 15,
        Fatal = 20
    }
}
