using Keysight.M9420.Util;

namespace Keysight.M9420.Source
{
    /// <summary>
    /// Interface to the waveform pack object.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    public interface IWaveformPack
    {
        /// <summary>
        /// Gets a summary of the number of slots available and how many are used.
        /// </summary>
        /// <returns>
        /// Summary of slots available and filled.
        /// </returns>
        string PackSummary { get; }

        /// <summary>
        ///  The waveform pack provides 16 slots for uploading waveform files.  
        ///  You can use this method to query any individual slot to determine if it’s used,
        ///  un used, or at risk for being swapped with another waveform pack during a session.
        ///  It also provides the file name and date of the last waveform pack update.
        /// </summary>
        /// <param name="Index">The index for querying the corresponding slot.</param>
        /// <param name="Status">This returns  one of three output strings: “Open”, “Locked”, or “Not Available”.</param>
        /// <param name="Time">This returns a timestamp for the waveform pack slot’s last file change. It uses the M9420A’s
        /// current time and date settings.</param>
        /// <param name="Filename">The name of the file stored in the waveform pack slot.</param>
        /// <param name="WaveformId">The id of the file stored in the waveform pack slot. Please copy this ID and restore of RestoreSlot(Int32, String)</param>
        /// <returns>
        /// true if read is sucessful otherwise false.
        /// </returns>
        bool ReadSlot(int Index, out string Status, out string Time, out string Filename, out string WaveformId);
        
        /// <summary>
        /// Locks the SLOT. This means it cannot be overwritten by another file in a new pack.
        /// </summary>
        /// <param name="Index">The index of the slot to be locked.</param>
        /// <returns>
        /// true if slot is locked otherwise false.
        /// </returns>
        bool LockSlot(int Index);
        /// <summary>
        /// Updates the given file into the waveform pack slot.
        /// </summary>
        /// <param name="Index">The index.</param>
        /// <param name="Filename">The name of the file that that needs to be updated to Pack</param>
        /// <returns></returns>
        bool UpdateSlot(int Index, string Filename);
        /// <summary>
        /// Restores the given slot using the information in a user selected pack.
        /// </summary>
        /// <param name="Index">The index.</param>
        /// <param name="DirectoryName">Name of the directory.</param>
        /// <returns></returns>
        bool RestoreSlot(int Index, string DirectoryName);
    }
}
