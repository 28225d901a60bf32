using Keysight.TelvaTor.PeerToPeer;
using Keysight.M9420.Util;
using Keysight.M9420.Modulation.Events;

namespace Keysight.M9420.Source
{
    /// <summary>
    /// Playback Type
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    public enum ArbPlayMode
    {
        /// <summary>
        /// Members use default numbering: Arb = 0, ArbSubset = 1, Sequence = 2. The enum is COM
        /// visible, so reordering or inserting members changes the values COM clients see.
        /// </summary>
        [Description("Arb")]
        Arb,

        [Description("ArbSubset")]
        ArbSubset,

        [Description("Sequence")]
        Sequence
    }

    /// <summary>
    /// Interface for M9420 source object.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    public interface IM9420Souce
    {
        /// <summary>
        /// Gets or sets RF frequency.
        /// </summary>
        double Frequency { get; set; }

        /// <summary>
        /// Gets or sets RF power level.
        /// </summary>
        double PowerLevel { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [output enabled].
        /// </summary>
        /// <value><c>true</c> if [output enabled]; otherwise, <c>false</c>.</value>
        bool OutputEnabled { get; set; }

        /// <summary>
        /// Gets or sets the RF output port. OutputPortLimits reports the ports on offer.
        /// </summary>
        Port OutputPort { get; set; }

        /// <summary>
        /// Gets the m9420 source synchronization output trigger.
        /// The trigger is routed to a backplane PXI trigger
        /// or left unconnected depending on the configuration setting
        /// This is to simulate the behavior of the M9410A M9330A Master module
        /// before FW revision 3.3061.81091
        /// SynchronizationTriggerRoute setting takes precedence over the EmulateM9410Sync_OutputTrigger
        /// </summary>
        /// <returns> Synchoniziation output trigger</returns>
        ISynchronizationTrigger SynchronizationOutputTrigger { get; }

        /// <summary>
        /// Gets the m9420 source synchronization output trigger 2.
        /// The trigger is routed to a backplane PXI trigger
        /// or left unconnected depending on the configuration setting
        /// This is to simulate the behavior of the M9410A M9330A Master module
        /// before FW revision 3.3061.81091
        /// </summary>
        /// <returns> Synchonization output trigger</returns>
        ISynchronizationTrigger SynchronizationOutputTrigger2 { get; }

        /// <summary>
        /// Gets the m9420 source synchronization output trigger 3.
        /// The trigger is routed to a backplane PXI trigger
        /// or left unconnected depending on the configuration setting
        /// This is to simulate the behavior of the M9410A M9330A Master module
        /// before FW revision 3.3061.81091
        /// </summary>
        /// <returns> Synchonization output trigger</returns>
        ISynchronizationTrigger SynchronizationOutputTrigger3 { get; }

        /// <summary>
        /// Gets the source external trigger. 
        /// </summary>
        IInputTrigger ExternalTrigger { get; }

        /// <summary>
        /// Returns the minimum and/or maximum frequency settings.
        /// </summary>
        void FrequencyLimits(out double minimum, out double maximum);

        /// <summary>
        /// Returns the minimum and/or maximum powerLevel settings.
        /// </summary>
        void PowerLevelLimits(out double minimum, out double maximum);

        /// <summary>
        /// Returns the minimum and maximum outputPorts settings.
        /// </summary>
        void OutputPortLimits(out Port[] outputPort);

        /// <summary>
        /// Gets or sets the play mode.
        /// </summary>
        /// <value>The play mode.</value>
        ArbPlayMode PlayMode { get; set; }

        /// <summary>
        /// Gets or sets the play duration.
        /// </summary>
        /// <value>The play duration.</value>
        double PlayDuration { get; set; }

        /// <summary>
        /// Gets or sets the name of the arb waveform being played, for single current play mode.
        /// Note that for (and only for) SGT arb, WaveName could represent a subset name since 
        /// currently we don't allow subset playback.
        /// </summary>
        /// <returns>The single current play arb object, that contains the model of electronic 
        /// signal generator and any other meta-information.</returns>
        string WaveformName { get; set; }
        
        /// <summary>
        /// Gets or sets the play start event.
        /// </summary>
        /// <value>The play start event.</value>
        StartEventType PlayStartEvent { get; set; }
               
        /// <summary>
        /// Gets or sets a value indicating whether [I Q modulation enabled].
        /// </summary>
        /// <value><c>true</c> if [I Q modulation enabled]; otherwise, <c>false</c>.</value>
        bool IQModulationEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [Arb Mod Enabled].
        /// </summary>
        /// <value><c>true</c> if [arb Mod Enabled]; otherwise, <c>false</c>.</value>
        bool ArbEnabled { get; set; }

        /// <summary>
        /// Gets or sets the Baseband Frequency.
        /// </summary>
        double BasebandFreqency { get; set; }

        /// <summary>
        /// Gets or sets the Baseband Power.
        /// </summary>
        double BasebandPower { get; set; }

        /// <summary>
        /// Gets or sets the Baseband Blank Power.
        /// </summary>
        double BasebandBlankPower { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [Use Arb Marker For Blank].
        /// </summary>
        /// <value> true or false </value>
        bool BasebandBlankPowerEnable { get; set; }

        /// <summary>
        /// Gets or sets the arb rms value.
        /// </summary>
        /// <value>The power.</value>
        double ArbRmsValue { get; set; }

        /// <summary>
        /// Gets or sets the arb sample rate.
        /// </summary>
        /// <value>The sample rate.</value>
        double ArbSampleRate { get; set; }

        /// <summary>
        /// Gets or sets the iq modulation delay.
        /// </summary>
        double BasebandDelay { get; set; }

        /// <summary>
        /// Gets or sets the IQ gain value.
        /// </summary>
        double BasebandGainBalance { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the playback should follow
        /// the 10 MHz Clock.
        /// </summary>
        /// <value><c>true</c> if playback is on 10 MHz clock.</value>
        bool StartPlaybackOn10MHzClock { get; set; }

        /// <summary>
        /// Gets the available peer to peer ports.
        /// </summary>
        /// <returns></returns>
        Keysight.TelvaTor.PeerToPeer.IPeerToPeerPort[] AvailablePeerToPeerPorts { get; }

        /// <summary>
        /// Gets or sets the Active Peer to peer index. Must be an index into the
        /// AvailablePeerToPeerPorts collection. 
        /// </summary>
        /// <value>The index of the active peer to peer.</value>
        int ActivePeerToPeerIndex { get; set; }

        /// <summary>
        /// Gets the waveform pack.
        /// </summary>
        /// <returns>
        /// The waveform pack.
        /// </returns>
        IWaveformPack WaveformPack { get; }

        /// <summary>
        /// Plays the waveform pointed to by ReferenceName.
        /// </summary>
        /// <param name="ReferenceName">Name of the reference file.</param>
        /// <param name="StartEvent">Start Trigger of the waveform playback</param>
        void PlayArb(string ReferenceName, StartEventType StartEvent);

        /// <summary>
        /// Stops all modulation, including the interleaved settings. (arb.DynamicModulation,
        /// PlayBackStatus.None, arb.ModConfiguration and other relevant settings).
        /// </summary>
        void StopModulation();

        /// <summary>
        /// Uploads an IQ and marker waveform to the instrument.
        /// </summary>
        /// <param name="ReferenceName">ReferenceName of the file. Full directory length requirements apply.</param>
        /// <param name="InterleavedIQ">Array of interleaved IQ(rmsized rand clipped if desired).</param>
        /// <param name="Markers">Array of markers associated with this waveform in bit format. 1-offset to 4-offset.</param>
        /// <param name="SampleRate">Sample rate of the waveform.</param>
        /// <param name="RmsPower">The power associated with the waveform.</param>
        /// <param name="ScaleFactor">ScaleFactor used to uploaded the file to the AWG.</param>
        /// <param name="RfBlankingMarker">Marker that will be used on the RFBlanking.</param>
        void UploadArbDm(string ReferenceName, double[] InterleavedIQ, byte[] Markers,
            double SampleRate, double RmsPower, double ScaleFactor, Marker RfBlankingMarker);

        /// <summary>
        /// Uploads an IQ without a marker waveform to the instrument.
        /// </summary>
        /// <param name="ReferenceName">ReferenceName of the file. Full directory length requirements apply.</param>
        /// <param name="InterleavedIQ">Array of interleaved IQ(rmsized rand clipped if desired).</param>
        /// <param name="SampleRate">Sample rate of the waveform.</param>
        /// <param name="RmsPower">The power associated with the waveform.</param>
        /// <param name="ScaleFactor">ScaleFactor used to uploaded the file to the AWG.</param>
        void UploadArbD(string ReferenceName, double[] InterleavedIQ,
            double SampleRate, double RmsPower, double ScaleFactor);

        /// <summary>
        /// Uploads an IQ without a marker waveform to the instrument.
        /// </summary>
        /// <param name="ReferenceName">ReferenceName of the file. Full directory length requirements apply.</param>
        /// <param name="InterleavedIQ">Array of interleaved IQ(rmsized rand clipped if desired).</param>
        /// <param name="SampleRate">Sample rate of the waveform.</param>
        /// <param name="RmsPower">The power associated with the waveform.</param>
        /// <param name="ScaleFactor">ScaleFactor used to uploaded the file to the AWG.</param>
        void UploadArbF(string ReferenceName, float[] InterleavedIQ,
            double SampleRate, double RmsPower, double ScaleFactor);

        /// <summary>
        /// Uploads an IQ without a marker waveform to the instrument.
        /// </summary>
        /// <param name="ReferenceName">ReferenceName of the file. Full directory length requirements apply.</param>
        /// <param name="InterleavedIQ">Array of interleaved IQ(rmsized rand clipped if desired).</param>
        /// <param name="SampleRate">Sample rate of the waveform.</param>
        /// <param name="RmsPower">The power associated with the waveform.</param>
        /// <param name="ScaleFactor">ScaleFactor used to uploaded the file to the AWG.</param>
        void UploadArbS(string ReferenceName, short[] InterleavedIQ,
            double SampleRate, double RmsPower, double ScaleFactor);

        /// <summary>
        /// Upload Encrypted Arb waveform. Please contact your sales representative for a token file.
        /// </summary>
        /// <param name="ReferenceName">Name to use to store the waveform.</param>
        /// <param name="FileName">Full path name of the encrypted file.</param>
        /// <exception cref="AWG::InputBufferWrongSize"> 
        /// Thrown when an encrypted file is not the correct size relative to the
        /// number of samples. This can result from an incorrect token file being
        /// used to decrypt the IQ data. 
        /// </exception>
        void UploadEncryptedArb(string ReferenceName, string FileName);

        /// <summary>
        /// Removes any uploaded Arb from the hardware. 
        /// </summary>
        /// <param name="ReferenceName">ReferenceName of the file to remove. If the
        /// waveform is a subset waveform then the remove is based upon the combined subset name
        /// fileNameWitoutExtension_startmarker_endmarker 
        /// </param>
        /// <exception cref="AWG::ArbNotFound"> 
        /// Thrown when the waveform reference file/subset reference file is not found.
        /// </exception> 
        /// <exception cref="AWG::ArbInUse">
        /// Thrown when the the waveform is being played back.
        /// </exception>
        void RemoveArb(string ReferenceName);

        /// <summary>
        /// Queries a Arbs loaded information. 
        /// </summary>
        /// <param name="ReferenceName"> Reference file Name for typical arb files or subset 
        /// combined names for subset arb files. 
        /// file_start_stop
        /// </param>
        /// <param name="SampleRate">
        /// SampleRate of the waveform
        /// </param>
        /// <param name="RmsPower">
        /// The power at which the waevform will play (in dbm) at. 
        /// </param>
        /// <param name="ScaleFactor">
        /// Maximum I and Q value to be played at RmsPower. [0,1)
        /// </param>
        /// <exception cref="AWG::ArbNotFound"> 
        /// Thrown when the waveform reference file/subset reference file is not found.
        /// </exception> 
        void ArbInformation(string ReferenceName, out double SampleRate, out double RmsPower, out double ScaleFactor);

        /// <summary>
        /// Modify Arb Information
        /// </summary>
        /// <param name="ReferenceName">
        /// Reference file Name for typical arb files or subset 
        /// combined names for subset arb files. 
        /// </param>
        /// <param name="SampleRate">
        /// SampleRate of the waveform
        /// </param>
        /// <param name="RmsPower">
        /// The power at which the waevform will play (in dbm) at. 
        /// </param>
        /// <param name="ScaleFactor">
        /// Maximum I and Q value to be played at RmsPower. [0,1)
        /// </param>
        /// <exception cref="AWG::ArbNotFound"> 
        /// Thrown when the waveform reference file/subset reference file is not found.
        /// </exception> 
        void ModifyArbInformation(string ReferenceName, double SampleRate, double RmsPower, double ScaleFactor);

        /// <summary>
        /// Returns a list of all uploaded modulation waveforms and subsets.
        /// </summary>
        /// <returns>Waveform Catalog Contents</returns>
        string ModulationCatalogContents();

        /// <summary>
        /// Clears uploaded waveforms and subsets.
        /// </summary>
        void ClearModulationCatalog();

        /// <summary>
        /// Gets or sets the Source playback optimize mode.
        /// </summary>
        OptimizeMode OptimizeMode { get; set; }

        /// <summary>
        /// Gets or sets the playback mode for Single or Continuous playback.
        /// </summary>
        PlaybackMode PlaybackMode { get; set; }

        /// <summary>
        /// Resets the source to its preset defaults.
        /// </summary>
        void Reset();

        /// <summary>
        /// Gets or sets the ArbRestart flag.
        /// </summary>
        bool ArbRestart { get; set; }

        /// <summary>
        /// Gets or sets the trigger router destination.
        /// </summary>
        TriggerRouterDestinationEnum TriggerRouterDestination { get; set; }

        /// <summary>
        /// Applies pending new and pending initial changes.
        /// </summary>
        void Apply();

        /// <summary>
        /// Checks that property state is valid.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        void Validate();

        /// <summary>
        /// Sets all values for this measurement to factory defaults.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        void DefaultSettings();
    }
}
