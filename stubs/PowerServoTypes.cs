// Stand-in for the instrument and its physics layer: the PowerServo request of Keysight's X-Series physics layer
// (Agilent.SAPhysics.PowerServo), its settings, results and enums, written from the driver's calls.
using System;
using Agilent.Physics;
using Agilent.SAPhysics.PowerRanging;

namespace Agilent.SAPhysics.PowerServo
{
    public delegate void CompleteEventHandler(object sender, object args);

    public static class EventShim1
    {
        public static CompleteEventHandler Create(CompleteEventHandler handler) { return handler; }
    }

    public enum AcquisitionMode { IQ, FFT, POWERACQ, SPECTRUM }

    public enum ActionMethodEnum
    {
        LoadArb, ActionArbPlay, ActionArbStop, ActionArbRemove, GetArbInformation, SetArbInformation, CatalogContents, CatalogEmpty,
        VsgRefreshPorts, VsgPrepareMaster, VsgPrepareSlave, VsgWrite, VsgWaitReady, VsgStop,
        VsaRefreshPorts, VsaPrepareMaster, VsaRead, VsaWaitReady, VsaStop
    }

    public enum ArbPlayStartEvent { Immediate, ExternalTrigger, SoftwareTrigger }

    public enum ArbPlayType { Normal, Subset, Sequence }

    [Flags]
    public enum BasebandPowerMode
    {
        LeaveBasebandPowerToPowerServo = 1,
        LeaveRFBlockBlankPowerToPowerServo = 2,
        SetBasebandPowerToUserDefined = 4
    }

    public enum FFTAcquisitionLength
    {
        LENGTH_2 = 2, LENGTH_4 = 4, LENGTH_8 = 8, LENGTH_16 = 16, LENGTH_32 = 32, LENGTH_64 = 64, LENGTH_128 = 128, LENGTH_256 = 256, LENGTH_512 = 512
    }

    public enum FFTWindowShapeEnum { Uniform, Hanning, Flattop, HDRFlattop, Gaussian }

    public enum IFFilterType { FILT_40MHZ, FILT_80MHZ, FILT_160MHZ }

    public enum IQUnitsEnum { SQRTMILLIWATTS50OHM, VOLTS }

    public enum LoadArbEnum { FromFile, FromFileDurationOffset, FromTabularRampData, FromDoubles, FromDoublesWiMarkers, FromFloats, FromShorts }

    [Flags]
    public enum MeasurementActives
    {
        POWERSERVO = 1, ACPR = 2, HARMONIC = 4, IQACQ = 8, POWERACQ = 16, SPECTRUM = 32, HWFFT = 64
    }

    public enum OperationMode { DUT_Setups, Action, Prepare, GetValue, SetValue, PackLicense, PeerToPeer, UsbConnection, M9420ScpiControl }

    public enum PacketLicenseActives { Summary, QuerySlot, Lock, Update, Restore }

    public enum PeerToPeerDataFormatEnum { CF32, CF64 }

    public enum PeerToPeerPortRoleEnum { MasterProducer, MasterConsumer, SlaveProducer, SlaveConsumer }

    public enum SigGenMarker { None, One, Two, Three, Four }

    public enum SigGenSyncTriggerOut
    {
        SigGenTriggerOut_PerArb, SigGenTriggerOut_PerSequenceStep, SigGenTriggerOut_PerSequence, SigGenTriggerOut_DataMarker
    }

    public enum SpectrumAveragesType { Average_Off, Average_CountedPeak, Average_CountedRms, Average_TimedPeak, Average_TimedRms }

    public enum TriggerMode { Level, Pulse }

    public enum TriggerOutRoute
    {
        DestinationFrontPanel, DestinationPXIInternal, DestinationPXI0, DestinationPXI1, DestinationPXI2, DestinationPXI3,
        DestinationPXI4, DestinationPXI5, DestinationPXI6, DestinationPXI7
    }

    public enum TriggerRouteDestination { None, FP, Pxi0, Pxi1, Pxi2, Pxi3, Pxi4, Pxi5, Pxi6, Pxi7 }

    public enum TriggerTermination { HighImpedance, FiftyOhm }

    public enum TriggerTimeoutMode { TimeoutModeWaitInfinite, TimeoutModeAbort, TimeoutModeAutoTriggerOnTimeout }

    public enum UsbActionStatus { USB_DETECT, USB_CONNECT, USB_DISCONNECT }

    public enum VsgModulationType { Digital_IQ_32bit, Digital_IQ_64bit }

    public enum WorkOptimization { Speed, Wait }

    public class ChannelInfo
    {
        public double OffsetFrequency { get; set; }
        public double IFBW { get; set; }
        public double AcquistionTime { get; set; }
        public double FilterAlpha { get; set; }
        public double FilterBw { get; set; }
        public ChannelFilterShapeEnum FilterType { get; set; }
    }

    public class AcquisitionInfo
    {
        public AcquisitionInfo()
        {
            Channels = new[] { new ChannelInfo() };
        }

        public AcquisitionMode AcquisitionMode { get; set; }
        public FFTWindowShapeEnum FFTWindowShape { get; set; }
        public FFTAcquisitionLength FftLength { get; set; }
        public ChannelInfo[] Channels { get; set; }
        public double SpectrumRbw { get; set; }
        public double SpectrumSpan { get; set; }
        public double SpectrumAvgTime { get; set; }
        public double SpectrumFftOverlap { get; set; }
        public SpectrumAveragesType SpectrumAvgType { get; set; }
        public int SpectrumAvgNum { get; set; }
        public IQUnitsEnum IqUnits { get; set; }
    }

    public class TriggerOutputInfo
    {
        public SigGenMarker TriggerOutMarkerRouting { get; set; }
        public TriggerOutRoute TriggerOutRoute { get; set; }
        public bool TriggerOutEnable { get; set; }
        public TriggerMode TriggerOutMode { get; set; }
        public TriggerOutPolarity TriggerOutPolarity { get; set; }
        public double TriggerOutPulseWidth { get; set; }
        public SigGenSyncTriggerOut TriggerOutSync { get; set; }
    }

    /// <summary>
    /// Every setting of a PowerServo request; the request itself and its clones carry them.
    /// </summary>
    public class PowerServoParameters : PhysicsParameters
    {
        public PowerServoParameters()
        {
            ACPRAcquisitionInfo = new AcquisitionInfo();
            HarmonicAcquisitionInfo = new AcquisitionInfo();
            PowerServoAcquisitionInfo = new AcquisitionInfo();
            IQAcquisitionInfo = new AcquisitionInfo();
            PowerAccumulationAcquisitionInfo = new AcquisitionInfo();
            PowerSpectrumAcquisitionInfo = new AcquisitionInfo();
            HwFftAcquisitionInfo = new AcquisitionInfo();
        }

        public bool MultiThreadEnable { get; set; }
        public OperationMode OperationMode { get; set; }
        public ActionMethodEnum ActionMethod { get; set; }
        public MeasurementActives MeasurementActives { get; set; }
        public BasebandPowerMode BasebandPowerMode { get; set; }
        public TriggerOutputInfo[] TriggerOutputs { get; set; }
        public AcquisitionInfo ACPRAcquisitionInfo { get; private set; }
        public AcquisitionInfo HarmonicAcquisitionInfo { get; private set; }
        public AcquisitionInfo PowerServoAcquisitionInfo { get; private set; }
        public AcquisitionInfo IQAcquisitionInfo { get; private set; }
        public AcquisitionInfo PowerAccumulationAcquisitionInfo { get; private set; }
        public AcquisitionInfo PowerSpectrumAcquisitionInfo { get; private set; }
        public AcquisitionInfo HwFftAcquisitionInfo { get; private set; }
        public ModularFrontEndSetup FrontEndSetup { get; set; }

        public double VsaCenterFreq { get; set; }
        public double VsaOffsetFreq { get; set; }
        public double VsgCenterFreq { get; set; }
        public double VsgOffsetFreq { get; set; }
        public double TargetPout { get; set; }
        public double OutputPower { get; set; }
        public double PoutMargin { get; set; }
        public double OutputMaxLimit { get; set; }
        public double PowerServoHeadRoom { get; set; }
        public double UserDefinePower { get; set; }
        public double RFBlank { get; set; }
        public bool OutputEnable { get; set; }
        public SignalInput SignalInput { get; set; }
        public CRFSourceRFIO SignalOutput { get; set; }
        public IFFilterType IFFilterType { get; set; }
        public bool IFFilterAutoMode { get; set; }
        public WorkOptimization VsaWorkOptimization { get; set; }
        public WorkOptimization VsgWorkOptimization { get; set; }
        public bool RestartSourcePlayOnArm { get; set; }
        public bool IM3OptimizationSwitch { get; set; }
        public bool NoiseFigurePath { get; set; }
        public ushort MaxHarmNum { get; set; }
        public int AcprAvgNum { get; set; }
        public bool UseChanPwrForRef { get; set; }

        public TriggerSource TriggerSource { get; set; }
        public TriggerSource TriggerRouteInSource { get; set; }
        public bool TriggerEnabled { get; set; }
        public double TriggerDelay { get; set; }
        public double TriggerHoldoff { get; set; }
        public double TriggerLevel { get; set; }
        public double TriggerGlitchMaskHigh { get; set; }
        public double TriggerGlitchMaskLow { get; set; }
        public int TriggerTimeout { get; set; }
        public TriggerTimeoutMode TriggerTimeoutMode { get; set; }
        public TriggerMode TriggerInputMode { get; set; }
        public TriggerSlope TriggerSlope { get; set; }
        public TriggerTermination TriggerTermination { get; set; }
        public TriggerRouteDestination TriggerRouteOutDestination { get; set; }
        public bool VsgTriggerEnabled { get; set; }
        public CRFSTriggerSource VsgTriggerSource { get; set; }
        public double VsgTriggerDelay { get; set; }
        public double VsgTriggerHoldoff { get; set; }
        public double VsgTriggerLevel { get; set; }
        public double VsgTriggerPulseWidth { get; set; }
        public int VsgTriggerTimeout { get; set; }
        public TriggerTimeoutMode VsgTriggerTimeoutMode { get; set; }
        public TriggerMode VsgTriggerInputMode { get; set; }
        public TriggerSlope VsgTriggerSlope { get; set; }
        public TriggerTermination VsgTriggerTermination { get; set; }
        public TriggerRouteDestination VsgTriggerRouteOutDestination { get; set; }

        public string WaveformReferenceName { get; set; }
        public string WaveformId { get; set; }
        public string WaveformFilePath { get; set; }
        public LoadArbEnum LoadWaveformType { get; set; }
        public double[] ArbDoubles { get; set; }
        public float[] ArbFloats { get; set; }
        public short[] ArbShorts { get; set; }
        public byte[] ArbMarkers { get; set; }
        public SigGenMarker ArbRfBlankingMarker { get; set; }
        public double ArbSampleRate { get; set; }
        public double ArbRmsValue { get; set; }
        public double ArbScaleFactor { get; set; }
        public double LengthToLoad { get; set; }
        public double StartOffset { get; set; }
        public double MinPower { get; set; }
        public double MaxPower { get; set; }
        public double RampArbDuration { get; set; }
        public double RampArbSampleRate { get; set; }
        public bool GeneratePulseArbSequence { get; set; }
        public bool GeneratePulseArbSequenceAlign10MHz { get; set; }
        public double LeadTime { get; set; }
        public double DutyCycle { get; set; }
        public ArbPlayType ArbPlayType { get; set; }
        public ArbPlayStartEvent ArbPlayStartEvent { get; set; }
        public double ArbPlayDuration { get; set; }
        public bool ArbStateEnable { get; set; }
        public bool ArbRestart { get; set; }
        public bool ModulationEnable { get; set; }
        public double BasebandDelay { get; set; }
        public double BasebandGainBalance { get; set; }
        public bool StartPlaybackOn10MHzClock { get; set; }
        public CRFSPlaybackMode PlaybackMode { get; set; }
        public int PlayCount { get; set; }
        public CRFSNextTriggerAction NextTriggerAction { get; set; }

        public string SetGetValueKey { get; set; }
        public string SetValue { get; set; }
        public PacketLicenseActives PacketLicenseActives { get; set; }
        public ushort SlotIndex { get; set; }
        public string FileName { get; set; }
        public string DrectoryName { get; set; }
        public UsbActionStatus UsbAction { get; set; }
        public string UsbConnecttDevs { get; set; }
        public string UsbDisConnectDevs { get; set; }

        public int VsgActivePeerToPeerPortIndex { get; set; }
        public int VsaActivePeerToPeerPortIndex { get; set; }
        public string VsgPeerToPeerReferenceName { get; set; }
        public int VsgPeerToPeerVisaSessionID { get; set; }
        public short VsgPeerToPeerSpace { get; set; }
        public long VsgPeerToPeerOffset { get; set; }
        public long VsgPeerToPeerLength { get; set; }
        public int VsgPeerToPeerTimeout { get; set; }
        public int VsaPeerToPeerCaptureID { get; set; }
        public int VsaPeerToPeerStartSample { get; set; }
        public int VsaPeerToPeerNumSamples { get; set; }
        public int VsaPeerToPeerVisaSessionID { get; set; }
        public short VsaPeerToPeerSpace { get; set; }
        public long VsaPeerToPeerOffset { get; set; }
        public long VsaPeerToPeerLength { get; set; }
        public int VsaPeerToPeerTimeout { get; set; }
    }

    public class PowerServoRequest : PowerServoParameters
    {
        internal PowerServoRequest(PowerServoAlgorithm algorithm)
        {
            Algorithm = algorithm;
        }

        public event CompleteEventHandler Complete;

        public event WaitForTriggerEventHandler WaitForTrigger;

        public event EventHandler Triggered;

        public PhysicsParameters PhysicsParameters
        {
            get { return this; }
        }

        /// <summary>Runs the request at once; a triggered capture raises WaitForTrigger before it and Triggered after it.</summary>
        public void Process()
        {
            bool triggered = OperationMode == OperationMode.DUT_Setups && MeasurementActives != 0 && TriggerEnabled
                && TriggerSource != TriggerSource.TriggerSourceModeImmediate;
            if (triggered && WaitForTrigger != null)
            {
                WaitForTrigger(this, EventArgs.Empty);
            }
            CompleteEventArgs results = ((PowerServoAlgorithm)Algorithm).Execute(this);
            if (triggered && Triggered != null)
            {
                Triggered(this, EventArgs.Empty);
            }
            if (Complete != null)
            {
                Complete(this, results);
            }
        }

        /// <summary>Nothing is left running after Process, so there is nothing to abort.</summary>
        public void Abort()
        {
        }
    }

    public class ResultInformationItem
    {
        internal ResultInformationItem(string text)
        {
            OptionalText = text;
        }

        public string OptionalText { get; private set; }
    }

    public class PacketLicenseInfo
    {
        public string status;
        public string time;
        public string filename;
        public string waveformidentifier;
    }

    public class PeerToPeerPortInfo
    {
        public PeerToPeerPortRoleEnum Role { get; internal set; }
        public int PortID { get; internal set; }
        public int VisaSessionID { get; internal set; }
        public int JobID { get; internal set; }
    }

    public class CompleteEventArgs : EventArgs
    {
        public bool MultiThreadCompleteEvent { get; internal set; }
        public ResultInformationItem[] ResultInformation { get; internal set; }
        public string GetValue { get; internal set; }
        public IFFilterType IFFilterType { get; internal set; }

        public int SpectrumBins { get; internal set; }
        public int ActualFftSize { get; internal set; }
        public int IQAcqPoints { get; internal set; }
        public double[] SpectrumData { get; internal set; }
        public double[] RawFftData { get; internal set; }
        public double[] IQData { get; internal set; }
        public double SpecFreqStart { get; internal set; }
        public double SpecFreqDelta { get; internal set; }
        public double FftPwrData { get; internal set; }
        public double PwrData { get; internal set; }
        public bool SpecOverload { get; internal set; }
        public bool FftPwrOverload { get; internal set; }
        public bool IQOverload { get; internal set; }
        public bool PwrOverload { get; internal set; }

        public double Pout_ChannelPower { get; internal set; }
        public double AcprRefValue { get; internal set; }
        public bool ServoPass { get; internal set; }
        public bool OverloadInServo { get; internal set; }
        public int ServoCount { get; internal set; }
        public double[] AcprValue { get; internal set; }
        public bool[] AcprOverload { get; internal set; }
        public double[] HarmData { get; internal set; }
        public bool HarmOverload { get; internal set; }
        public double Time_PowerServo { get; internal set; }
        public double Time_AcprMeas { get; internal set; }
        public double Time_SetupVsa { get; internal set; }
        public double Time_SetupVsg { get; internal set; }
        public double Time_SetVsaTestFreq { get; internal set; }
        public double Time_SetVsgTestFreq { get; internal set; }

        public double VsgRFPower { get; internal set; }
        public double VsgBasebandPower { get; internal set; }
        public double ArbRmsValue { get; internal set; }
        public double ArbSampleRate { get; internal set; }
        public double ArbScaleFactor { get; internal set; }
        public string ArbCatalogContents { get; internal set; }

        public string Summary { get; internal set; }
        public PacketLicenseInfo PacketLicenseInfo { get; internal set; }

        public PeerToPeerPortInfo[] VsgAvailablePeerToPeerPorts { get; internal set; }
        public PeerToPeerPortInfo[] VsaAvailablePeerToPeerPorts { get; internal set; }
        public VsgModulationType VsgPeerToPeerModulationType { get; internal set; }
        public PeerToPeerDataFormatEnum VsgPeerToPeerDataformat { get; internal set; }
        public PeerToPeerDataFormatEnum VsaPeerToPeerDataFormat { get; internal set; }
        public long VsgPeerToPeerNumBytes { get; internal set; }
        public long VsgPeerToPeerOffset { get; internal set; }
        public long VsaPeerToPeerNumBytes { get; internal set; }
        public short VsgPeerToPeerSpace { get; internal set; }
        public int VsgPeerToPeerJobId { get; internal set; }
        public int VsaPeerToPeerJobId { get; internal set; }
        public double VsaPeerToPeerScalFactor { get; internal set; }
        public bool VsaPeerToPeerOverload { get; internal set; }

        public string[] UsbDevsName { get; internal set; }
        public string ConnectStatus { get; internal set; }
        public string DisConnectStatus { get; internal set; }
    }
}
