using Keysight.TelvaTor.PeerToPeer;
using Keysight.M9420.Acquisition;
using Keysight.M9420.Util;

namespace Keysight.M9420.Receiver
{

    /// <summary>
    /// Interface For Receiver object.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    public interface IM9420Receiver
    {
        /// <summary>
        /// Gets the M9420Receiver acquisition trigger. This trigger is used to
        /// arm an acquisition of data from a source IQ output.
        /// </summary>
        /// <value>The acquisition trigger.</value>
        IAcquisitionTrigger AcquisitionTrigger { get; }

        /// <summary>
        /// Gets the M9420Receiver external trigger. 
        /// </summary>
        IInputTrigger ExternalTrigger { get; }

        /// <summary>
        /// Gets the M9420Receiver rF burst trigger. 
        /// </summary>
        IInputTrigger RFBurstTrigger { get; }

        /// <summary>
        /// Gets or Sets RF frequency.
        /// </summary>
        double Frequency { get; set; }

        /// <summary>
        /// Gets or Sets RF power.
        /// </summary>
        double Power { get; set; }

        /// <summary>
        /// Gets or sets the IF bandwidth
        /// </summary>
        double IFBandwidth { get; set; }

        /// <summary>
        /// Gets or sets the peak to average ratio.
        /// </summary>
        double PeakToAverage { get; set; }

        /// <summary>
        /// Gets or sets the MH connector
        /// </summary>
        /// <value>The input port.</value>
        Port InputPort { get; set; }
        
        /// <summary>
        /// Gets or sets the level offset for all mixers.
        /// </summary>
        double MixerLevelOffset { get; set; }

        /// <summary>
        /// Gets or Sets IF Filter Bandwidth for M9420A
        /// Sets IF bandwidth to Narrow, 70.8 MHz wide at 3 dB, 
        /// 103.2 MHz wide at ±1 dB, and 225 MHz wide at -30 dB, 
        /// or Wide, 180 MHz wide at 3 dB, 288 MHz wide at ±1 dB,
        /// and 364 MHz wide at –30 dB.
        /// </summary>
        /// <value>The optimize for bandwidths computed.</value>
        IFFilterBandwidth IFFilterBandwidth { get; set; }

        /// <summary>
        /// Gets or Sets IF Filter Bandwidth selection type
        /// </summary>
        /// <value>IF Filter Selection.</value>
        bool IFFilterAutoSetting { get; set; }

        /// <summary>
        /// Returns the min and max values of the available RF frequencies.
        /// </summary>
        void FrequencyLimits(out double Min, out double Max);

        /// <summary>
        /// Returns the min and max values of the RF input power.
        /// </summary>
        void PowerLimits(out double Min, out double Max);

        /// <summary>
        /// Returns the min and max values of the IF frequencies.
        /// </summary>
        void IFBandwidthLimits(out double Min, out double Max);

        /// <summary>
        /// Returns the min and max values of Connector
        /// </summary>
        void InputPortLimits(out Port[] InputPort);

        /// <summary>
        /// Gets the available peer to peer ports.
        /// </summary>
        /// <returns></returns>
        IPeerToPeerPort[] AvailablePeerToPeerPorts { get; }

        /// <summary>
        /// Gets or Sets the Active PeerToPeerIndex.
        /// </summary>
        /// <value>The active peer to peer index.</value>
        int ActivePeerToPeerIndex { get; set; }

        /// <summary>
        /// Receiver optimize mode for Max Bandwidth, Dynamic Range, or Auto.
        /// </summary>
        /// <value>The optimize mode.</value>
        OptimizeMode OptimizeMode { get; set; }

        /// <summary>
        /// Gets or sets the restart source Play upon acquisition Arming.
        /// </summary>
        bool RestartSourcePlayOnArm { get; set; }

        /// <summary>
        /// Gets or sets the TTriggerRouterDestinationEnum.
        /// </summary>
        TriggerRouterDestinationEnum TriggerRouterDestination { get; set; }

        /// <summary>
        /// Resets the receiver issuing to preset.
        /// </summary>
        void Reset();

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

        /// <summary>
        /// Applies all pending property changes.
        /// </summary>
        void Apply();

    }
}
