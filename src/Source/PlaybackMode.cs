/*
 * Chooses whether the source plays its waveform once or continuously.
 */
using Keysight.M9420.Util;

namespace Keysight.M9420.Source
{
    /// <summary>
    /// Enumerates the playback mode
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    public enum PlaybackMode
    {
        /// <summary>
        /// Zero, the default for an unset value.
        /// </summary>
        [Description("Single")]
        Single,
        [Description("Continuous")]
        Continuous
    }
}
