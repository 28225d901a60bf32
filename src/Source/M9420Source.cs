/*
 * Models a signal source whose settings (frequency, power, output port, baseband values and
 * triggers) are checked and cached in fields, while ARB upload, playback, catalog, waveform-pack
 * and peer-to-peer operations go to the ConfigurePhysicsRequest driver. When the session is
 * simulated, the driver-facing methods skip the driver and return fixed or empty results, so
 * cached settings still work without hardware. Most driver calls are followed by ReportError and
 * wrapped, so a failure surfaces as a ComErrorException with the PhysicsError code. Reset restores
 * defaults through the checking setters, clears the catalog, stops modulation and reconfigures the
 * hardware; Apply pushes the setup to hardware and waits for it to finish.
 */
using System;
using Keysight.M9420.Util;
using Keysight.M9420.Trigger;
using Keysight.M9420.Modulation.Events;
using Keysight.M9420.Modulation;
using Keysight.TelvaTor.PeerToPeer;
namespace Keysight.M9420.Source
{
    [System.Runtime.InteropServices.ComVisible(false)]
    internal sealed class M9420Source : IM9420Souce, IWaveformPack
    {
        private const string WAVEFORM_PACK_FEATURE_ERROR = "Waveform Pack Licensing is currently only supported for VXT hardware sets";
        #region private fields
        private double mFrequency;
        private double mPowerLevel;
        private bool mOutputEnabled;
        private Port mOutputPort;
        private ISynchronizationTrigger mSynchronizationOutputTrigger;
        private ISynchronizationTrigger mSynchronizationOutputTrigger2;
        private ISynchronizationTrigger mSynchronizationOutputTrigger3;
        private IInputTrigger mExternalTrigger;
        private double mBasebandFrequency;
        private double mBasebandPower;
        private double mBasebandBlankPower;
        private double mBasebandDelay;
        private double mBasebandGainBanlance;
        private bool mStartPlaybackOn10MHzClock;
        /// <summary>
        /// Ranges fixed at construction; each checking setter tests the new value against one of
        /// them and throws before assigning, so a rejected value leaves the stored field unchanged.
        /// </summary>
        private readonly FixedRange<double> mFrequencyLimits;
        private readonly FixedRange<double> mPowerLevelLimits;
        private readonly Port[] mOutputPortLimits;
        private readonly FixedRange<double> mBasebandFrequencyLimits;
        private readonly FixedRange<double> mBasebandPowerLimits;
        #endregion
        private readonly ApiSession mSession;
        private ConfigurePhysicsRequest mDriver;
        /// <summary>
        /// Copied from the session once in the constructor, so a later change to the session's flag
        /// is not seen here.
        /// </summary>
        private bool mSimulated;
        /// <summary>
        /// Holds the last value written through ActivePeerToPeerIndex, with no check against the
        /// length of the port array.
        /// </summary>
        private int mActivePeerToPeerIndex;
        /// <summary>
        /// Gets two built-in ports in simulation; in hardware mode this class never assigns it, and
        /// only the driver call in InitializePeerToPeerPorts, which receives this object, can fill
        /// it.
        /// </summary>
        public Keysight.TelvaTor.PeerToPeer.SourcePeerToPeerPort[] mAvailablePeerToPeerPorts;
        /// <summary>
        /// The baseband frequency and power ranges come from M9420ParameterLimits, not from the
        /// arguments. The constructor does not call DefaultSettings, so settings keep their type
        /// defaults (0, false, the default Port) until DefaultSettings or Reset runs.
        /// </summary>
        public M9420Source(FixedRange<double> FrequencyLimit, FixedRange<double> PowerLevelLimit,
            Port[] OutputPortLimit, ConfigurePhysicsRequest driver, ApiSession session)
        {
            #region Limits
            mFrequencyLimits = FrequencyLimit;
            mPowerLevelLimits = PowerLevelLimit;
            mOutputPortLimits = OutputPortLimit;
            mBasebandFrequencyLimits = M9420ParameterLimits.BASEBAND_FREQUENCY_LIMITS;
            mBasebandPowerLimits = M9420ParameterLimits.BASEBAND_POWER_LIMITS;
            #endregion
            mSynchronizationOutputTrigger = new SynchronizationTrigger();
            mSynchronizationOutputTrigger2 = new SynchronizationTrigger();
            mSynchronizationOutputTrigger3 = new SynchronizationTrigger();
            mExternalTrigger = new InputTrigger();

            mDriver = driver;
            mSession = session;
            // The simulation flag must be cached before InitializePeerToPeerPorts runs, because
            // that method branches on it and otherwise needs mDriver already assigned.
            mSimulated = mSession.Simulated;
            InitializePeerToPeerPorts();
        }
        public double Frequency
        {
            get { return mFrequency; }
            set
            {
                // The range is checked before assignment, so an out-of-range frequency throws
                // ParameterValidationError and the previous frequency stays in place.
                if (!mFrequencyLimits.IsValid(value))
                {
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        mFrequencyLimits.RangeValidationErrorMessage(value, "Frequence", "Hz"));
                }
                mFrequency = value;
            }
        }
        public double PowerLevel
        {
            get { return mPowerLevel; }
            set
            {
                if (!mPowerLevelLimits.IsValid(value))
                {
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        mPowerLevelLimits.RangeValidationErrorMessage(value, "PowerLevel", "dBm"));
                }
                //UCAL check
                if (value > 18)
                {
                    // This entry does not throw, so the value is still stored once it passes the
                    // range check. For example 19 is stored and logged as UCAL, while 18 is stored
                    // silently.
                    mSession.ErrorQueue.NewError((int)M9420ErrorEnums.UCAL, "The instrument is in UCAL state.");
                }

                mPowerLevel = value;
            }
        }
        public bool OutputEnabled
        {
            get { return mOutputEnabled; }
            set { mOutputEnabled = value; }
        }
        public Port OutputPort
        {
            get { return mOutputPort; }
            set
            {
                // Array.IndexOf tests membership, so only ports in the array given to the
                // constructor are accepted; anything else throws ParameterValidationError.
                if (Array.IndexOf<Port>(mOutputPortLimits, value) == -1)
                {
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Does not support this port");
                }
                mOutputPort = value;
            }
        }
        public ISynchronizationTrigger SynchronizationOutputTrigger
        {
            get { return mSynchronizationOutputTrigger; }
        }
        public ISynchronizationTrigger SynchronizationOutputTrigger2
        {
            get { return mSynchronizationOutputTrigger2; }
        }
        public ISynchronizationTrigger SynchronizationOutputTrigger3
        {
            get { return mSynchronizationOutputTrigger3; }
        }
        public IInputTrigger ExternalTrigger
        {
            get { return mExternalTrigger; }
        }
        public void FrequencyLimits(out double minimum, out double maximum)
        {
            minimum = mFrequencyLimits.Minimum;
            maximum = mFrequencyLimits.Maximum;
        }

        public void PowerLevelLimits(out double minimum, out double maximum)
        {
            minimum = mPowerLevelLimits.Minimum;
            maximum = mPowerLevelLimits.Maximum;
        }
        public void OutputPortLimits(out Port[] outputPort)
        {
            // Returns the same array instance that the OutputPort setter checks against, so
            // changing its elements changes which ports the setter accepts.
            outputPort = mOutputPortLimits;
        }
        public OptimizeMode OptimizeMode
        {
            get;
            set;
        }
        /// <summary>
        /// Defaults are applied first, even in simulation. In simulation the catalog clear and the
        /// stop are no-ops, and the hardware reconfiguration below is skipped.
        /// </summary>
        public void Reset()
        {
            DefaultSettings();
            ClearModulationCatalog();
            StopModulation();

            if (mSimulated) { return; }
            // Unlike Apply, this sets the operation mode before the VSA/VSG setup and processes
            // with Process4MultiThread. It also ignores the WaitForComplete result and calls no
            // UpdateSourceState afterwards.
            mDriver.SetOperationMode(Agilent.SAPhysics.PowerServo.OperationMode.M9420ScpiControl);
            mDriver.Initial_SetupVsaVsg();
            mDriver.ConfigureSetupVsg(false);
            mDriver.ConfigureSetVsgFrequency();
            mDriver.Process4MultiThread();
            mDriver.WaitForComplete(-1, true);
        }

        public void Validate()
        {
        }
        #region Modulation
        //ModulationAndBurstControls
        public ArbPlayMode PlayMode
        {
            get;
            set;
        }
        public double PlayDuration
        {
            get;
            set;
        }
        public string WaveformName
        {
            get;
            set;
        }
        /// <summary>
        /// Stored without checks; a successful PlayArb also overwrites it with the start event that
        /// was played.
        /// </summary>
        public StartEventType PlayStartEvent
        {
            get;
            set;
        }
        public bool IQModulationEnabled
        {
            get;
            set;
        }
        public bool ArbEnabled
        {
            get;
            set;
        }
        #endregion
        #region Baseband
        public double BasebandFreqency
        {
            get { return mBasebandFrequency; }
            set
            {
                if (!mBasebandFrequencyLimits.IsValid(value))
                {
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        mBasebandFrequencyLimits.RangeValidationErrorMessage(value, "BasebandFrequency", "Hz"));
                }
                mBasebandFrequency = value;
            }
        }
        public double BasebandPower
        {
            get { return mBasebandPower; }
            set
            {
                if (!mBasebandPowerLimits.IsValid(value))
                {
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        mBasebandPowerLimits.RangeValidationErrorMessage(value, "BasebandPower", "dB"));
                }
                mBasebandPower = value;
            }
        }
        public double BasebandBlankPower
        {
            get { return mBasebandBlankPower; }
            set
            {
                // Blank power is checked against the same range as BasebandPower, so both
                // properties accept the same values.
                if (!mBasebandPowerLimits.IsValid(value))
                {
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        mBasebandPowerLimits.RangeValidationErrorMessage(value, "BasebandBlankPower", "dB"));
                }
                mBasebandBlankPower = value;
            }
        }
        public bool BasebandBlankPowerEnable
        {
            get;
            set;
        }
        public double ArbRmsValue
        {
            get;
            set;
        }
        public double ArbSampleRate
        {
            get;
            set;
        }
        public double BasebandDelay
        {
            get { return mBasebandDelay; }
            set
            {
                // The range is held in seconds, but the message scales by 1e9 to show nanoseconds;
                // for example 2.5e-6 is reported as 2500.0, and a limit of 1e-9 as 1.0.
                if (!M9420ParameterLimits.BASEBAND_DELAY_LIMITS.IsValid(value))
                {
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError, string.Format("The Baseband Delay value {0:0.0#} is outside the range [{1:0.0#},{2:0.0#}] ns.",
                        value * 1000000000, M9420ParameterLimits.BASEBAND_DELAY_LIMITS.Minimum * 1000000000,
                        M9420ParameterLimits.BASEBAND_DELAY_LIMITS.Maximum * 1000000000));
                }
                mBasebandDelay = value;
            }
        }
        public double BasebandGainBalance
        {
            get { return mBasebandGainBanlance; }
            set
            {
                // Unlike the delay message, values are shown unscaled, in dB, with one or two
                // decimals.
                if (!M9420ParameterLimits.BASEBAND_GAIN_BALANCE_LIMITS.IsValid(value))
                {
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError, string.Format("The Baseband Gain Balance value {0:0.0#} is outside the range [{1:0.0#},{2:0.0#}] dB.",
                        value, M9420ParameterLimits.BASEBAND_GAIN_BALANCE_LIMITS.Minimum,
                        M9420ParameterLimits.BASEBAND_GAIN_BALANCE_LIMITS.Maximum));
                }
                mBasebandGainBanlance = value;
            }
        }
        public PlaybackMode PlaybackMode
        {
            get;
            set;
        }
        public bool StartPlaybackOn10MHzClock
        {
            get { return mStartPlaybackOn10MHzClock; }
            set { mStartPlaybackOn10MHzClock = value; }
        }
        /// <summary>
        /// Returns this object, so the waveform-pack members below share its driver and simulation
        /// flag.
        /// </summary>
        public IWaveformPack WaveformPack
        {
            get { return this; }
        }
        #endregion
        #region DefaultSetting
        /// <summary>
        /// Every assignment goes through the public setters, so the defaults face the same range
        /// and port checks. If the constructor's limits exclude 1e9 Hz, -10 dBm or RFOutput, this
        /// throws, and the fields assigned before that point keep their new values.
        /// </summary>
        public void DefaultSettings()
        {
            Frequency = 1e9;
            PowerLevel = -10;
            OutputEnabled = false;
            OutputPort = Port.RFOutput;

            // The three synchronization triggers get the same defaults except Destination:
            // PXITrigger0, InternalTrigger and FrontPanelTrigger, in that order.
            SynchronizationOutputTrigger.Enabled = false;
            SynchronizationOutputTrigger.Type = SynchronizationTriggerType.PerArb;
            SynchronizationOutputTrigger.MarkerValue = Marker.None;
            SynchronizationOutputTrigger.Edge = TriggerEdge.Rising;
            SynchronizationOutputTrigger.PulseWidth = 10e-6;
            SynchronizationOutputTrigger.Destination = TriggersEnum.PXITrigger0;
            SynchronizationOutputTrigger.Mode = TriggerMode.Pulse;

            SynchronizationOutputTrigger2.Enabled = false;
            SynchronizationOutputTrigger2.Type = SynchronizationTriggerType.PerArb;
            SynchronizationOutputTrigger2.MarkerValue = Marker.None;
            SynchronizationOutputTrigger2.Edge = TriggerEdge.Rising;
            SynchronizationOutputTrigger2.PulseWidth = 10e-6;
            SynchronizationOutputTrigger2.Destination = TriggersEnum.InternalTrigger;
            SynchronizationOutputTrigger2.Mode = TriggerMode.Pulse;

            SynchronizationOutputTrigger3.Enabled = false;
            SynchronizationOutputTrigger3.Type = SynchronizationTriggerType.PerArb;
            SynchronizationOutputTrigger3.MarkerValue = Marker.None;
            SynchronizationOutputTrigger3.Edge = TriggerEdge.Rising;
            SynchronizationOutputTrigger3.PulseWidth = 10e-6;
            SynchronizationOutputTrigger3.Destination = TriggersEnum.FrontPanelTrigger;
            SynchronizationOutputTrigger3.Mode = TriggerMode.Pulse;

            BasebandFreqency = 0;
            PlayMode = ArbPlayMode.Arb;
            PlayDuration = 1e-6;
            WaveformName = " ";
            PlayStartEvent = StartEventType.Immediate;
            ArbRmsValue = 1;
            ArbSampleRate = 0;
            // BasebandPower 0 and BasebandBlankPower -50 must both lie inside
            // BASEBAND_POWER_LIMITS, and BasebandDelay 0 inside BASEBAND_DELAY_LIMITS, or this
            // method throws at that line.
            BasebandPower = 0;
            BasebandBlankPower = -50;
            BasebandBlankPowerEnable = false;
            BasebandDelay = 0;
            StartPlaybackOn10MHzClock = false;
            BasebandGainBalance = 0;
            IQModulationEnabled = true;
            ArbEnabled = true;
            PlaybackMode = PlaybackMode.Continuous;
            OptimizeMode = OptimizeMode.Speed;

            // Only four ExternalTrigger fields are set here. Compared with InputTrigger's own
            // defaults, Mode goes from Level to Pulse, TriggerDelay from 0 to 0.2e-3 and Threshold
            // from 0.5 to 1.0. Enabled, Edge, Source and the other fields keep whatever value they
            // last held.
            ExternalTrigger.Mode = TriggerMode.Pulse;
            ExternalTrigger.TriggerDelay = 0.2e-3;
            ExternalTrigger.Threshold = 1.0;
            ExternalTrigger.PulseWidth = 4e-9;
            ArbRestart = false;
            SourceSettingMultiThreadEnable = false;
            TriggerRouterDestination = TriggerRouterDestinationEnum.None;
        }
        #endregion

        #region Waveform Pack
        public string PackSummary
        {
            get
            {
                // In simulation this returns fixed text and never touches the driver.
                if (mSimulated)
                {
                    return "PackSummary in simulate.";
                }
                else
                {
                    try
                    {
                        string inforStr = mDriver.PackSummary;
                        // ReportError runs inside the try, so an exception it raises is wrapped
                        // the same way as a failed read.
                        mDriver.ReportError(true);
                        return inforStr;
                    }
                    catch (Exception comEx)
                    {
                        // Any exception, including a ComErrorException from lower down, is
                        // rethrown with the PhysicsError code and only its message. The original
                        // exception is not attached as the inner exception.
                        throw new ComErrorException((int)M9420ErrorEnums.PhysicsError, comEx.Message);
                    }
                }
            }
        }

        public bool ReadSlot(int Index, out string Status, out string Time, out string Filename, out string WaveformId)
        {
            // Simulation reports success and sets all four outputs to empty strings.
            if (mSimulated)
            {
                Status = "";
                Time = "";
                Filename = "";
                WaveformId = "";
                return true;
            }
            try
            {
                bool isSuccessed = mDriver.ReadSlot(Index, out Status, out Time, out Filename, out WaveformId);
                mDriver.ReportError(true);
                return isSuccessed;
            }
            catch (Exception comEx)
            {
                throw new ComErrorException((int)M9420ErrorEnums.PhysicsError, comEx.Message);
            }
        }

        public bool LockSlot(int Index)
        {
            // Simulation reports success without a driver call; UpdateSlot and RestoreSlot follow
            // the same pattern.
            if (mSimulated)
            {
                return true;
            }
            try
            {
                bool isSuccessed = mDriver.LockSlot(Index);
                mDriver.ReportError(true);
                return isSuccessed;
            }
            catch (Exception comEx)
            {
                throw new ComErrorException((int)M9420ErrorEnums.PhysicsError, comEx.Message);
            }
        }

        public bool UpdateSlot(int Index, string Filename)
        {
            if (mSimulated)
            {
                return true;
            }
            try
            {
                bool isSuccessed = mDriver.UpdateSlot(Index, Filename);
                mDriver.ReportError(true);
                return isSuccessed;
            }
            catch (Exception comEx)
            {
                throw new ComErrorException((int)M9420ErrorEnums.PhysicsError, comEx.Message);
            }
        }

        public bool RestoreSlot(int Index, string DirectoryName)
        {
            if (mSimulated)
            {
                return true;
            }
            try
            {
                bool isSuccessed = mDriver.RestoreSlot(Index, DirectoryName);
                mDriver.ReportError(true);
                return isSuccessed;
            }
            catch (Exception comEx)
            {
                throw new ComErrorException((int)M9420ErrorEnums.PhysicsError, comEx.Message);
            }
        }
        #endregion
        #region Peer To Peer
        /// <summary>
        /// Hands out the stored SourcePeerToPeerPort array as IPeerToPeerPort[] through array
        /// covariance, so callers get the same array instance. It is null in hardware mode until
        /// the driver fills it.
        /// </summary>
        public IPeerToPeerPort[] AvailablePeerToPeerPorts
        {
            get { return mAvailablePeerToPeerPorts; }
        }

        public int ActivePeerToPeerIndex
        {
            get { return mActivePeerToPeerIndex; }
            // The driver is updated before the cached index, so if that assignment throws, the
            // stored index keeps its old value.
            set
            {
                if (!mSimulated)
                {
                    mDriver.SourceActivePeerToPeerIndex = value;
                }
                mActivePeerToPeerIndex = value;
            }
        }
        public void InitializePeerToPeerPorts()
        {
            // Simulation builds two ports numbered 1 and 2, both MasterConsumer, each with null as
            // the first argument.
            if (mSimulated)
            {
                mAvailablePeerToPeerPorts = new Keysight.TelvaTor.PeerToPeer.SourcePeerToPeerPort[2];
                mAvailablePeerToPeerPorts[0] = new Keysight.TelvaTor.PeerToPeer.SourcePeerToPeerPort(null, 1, PeerToPeerPortRoleEnum.MasterConsumer, true);
                mAvailablePeerToPeerPorts[1] = new Keysight.TelvaTor.PeerToPeer.SourcePeerToPeerPort(null, 2, PeerToPeerPortRoleEnum.MasterConsumer, true);
            }
            else
            {
                mDriver.UpdateSourceAvailablePeerToPeerPorts(this);
            }
        }
        #endregion
        #region Physical Operate
        /// <summary>
        /// Playback is queued, processed for the source only, then awaited. PlayStartEvent is
        /// recorded only after the wait, UpdateSourceState and ReportError have all succeeded.
        /// </summary>
        public void PlayArb(string ReferenceName, StartEventType StartEvent)
        {
            if (mSimulated)
            {
                return;
            }
            try
            {
                mDriver.PlayArb(ReferenceName, StartEvent);
                mDriver.ProcessSourceOnly(false, false);
                bool result = mDriver.WaitForComplete(-1, false);
                if (!result)
                {
                    // NewErrorAndThrow throws inside the try, so the catch below rewraps it. The
                    // caller sees PhysicsError with the message of whichever exception
                    // NewErrorAndThrow raised, even when that exception carried CheckErrorQueue.
                    mSession.ErrorQueue.NewErrorAndThrow((int)M9420ErrorEnums.PhysicsError, "Wait for Source PhysicsRequest to complete fail");
                }
                mDriver.UpdateSourceState();
                mDriver.ReportError(true);
                PlayStartEvent = StartEvent;
            }
            catch (Exception excep)
            {
                throw new ComErrorException((int)M9420ErrorEnums.PhysicsError, excep.Message);
            }
        }

        /// <summary>
        /// Reset also calls this, right after the catalog is cleared.
        /// </summary>
        public void StopModulation()
        {
            if (mSimulated)
            {
                return;
            }
            try
            {
                mDriver.StopModulation();
                mDriver.ReportError(true);
                
            }
            catch (Exception excep)
            {
                throw new ComErrorException((int)M9420ErrorEnums.PhysicsError, excep.Message);
            }
        }

        /// <summary>
        /// The upload variants differ only in the sample array type (double, float or Int16); this
        /// one also passes marker bytes and a blanking marker. Each refreshes the driver's ARB
        /// information right after the upload and before ReportError.
        /// </summary>
        public void UploadArbDm(string ReferenceName, double[] InterleavedIQ, byte[] Markers,
                                double SampleRate, double RmsPower, double ScaleFactor, Marker RfBlankingMarker)
        {
            if (mSimulated)
            {
                return;
            }
            try
            {
                mDriver.UploadArbDm(ReferenceName, InterleavedIQ, Markers, SampleRate, RmsPower, ScaleFactor, RfBlankingMarker);
                mDriver.UpdateArbInformation();
                mDriver.ReportError(true);
            }
            catch (Exception excep)
            {
                throw new ComErrorException((int)M9420ErrorEnums.PhysicsError, excep.Message);
            }
        }

        public void UploadArbD(string ReferenceName, double[] InterleavedIQ,
                               double SampleRate, double RmsPower, double ScaleFactor)
        {
            if (mSimulated)
            {
                return;
            }
            try
            {
                mDriver.UploadArbD(ReferenceName, InterleavedIQ, SampleRate, RmsPower, ScaleFactor);
                mDriver.UpdateArbInformation();
                mDriver.ReportError(true);
            }
            catch (Exception excep)
            {
                throw new ComErrorException((int)M9420ErrorEnums.PhysicsError, excep.Message);
            }
        }

        public void UploadArbF(string ReferenceName, float[] InterleavedIQ,
                               double SampleRate, double RmsPower, double ScaleFactor)
        {
            if (mSimulated)
            {
                return;
            }
            try
            {
                mDriver.UploadArbF(ReferenceName, InterleavedIQ, SampleRate, RmsPower, ScaleFactor);
                mDriver.UpdateArbInformation();
                mDriver.ReportError(true);
            }
            catch (Exception excep)
            {
                throw new ComErrorException((int)M9420ErrorEnums.PhysicsError, excep.Message);
            }
        }

        public void UploadArbS(string ReferenceName, Int16[] InterleavedIQ,
                               double SampleRate, double RmsPower, double ScaleFactor)
        {
            if (mSimulated)
            {
                return;
            }
            try
            {
                mDriver.UploadArbS(ReferenceName, InterleavedIQ, SampleRate, RmsPower, ScaleFactor);
                mDriver.UpdateArbInformation();
                mDriver.ReportError(true);
            }
            catch (Exception excep)
            {
                throw new ComErrorException((int)M9420ErrorEnums.PhysicsError, excep.Message);
            }
        }

        /// <summary>
        /// Passes a file name in place of sample arrays, then refreshes the ARB information like
        /// the array uploads.
        /// </summary>
        public void UploadEncryptedArb(string ReferenceName, string FileName)
        {
            if (mSimulated)
            {
                return;
            }
            try
            {
                mDriver.UploadEncryptedArb(ReferenceName, FileName);
                mDriver.UpdateArbInformation();
                mDriver.ReportError(true);
            }
            catch (Exception excep)
            {
                throw new ComErrorException((int)M9420ErrorEnums.PhysicsError, excep.Message);
            }
        }

        public void RemoveArb(string ReferenceName)
        {
            if (mSimulated)
            {
                return;
            }
            try
            {
                // Removal does not call UpdateArbInformation, unlike the upload methods.
                mDriver.RemoveArb(ReferenceName);
                mDriver.ReportError(true);
            }
            catch (Exception excep)
            {
                throw new ComErrorException((int)M9420ErrorEnums.PhysicsError, excep.Message);
            }
        }

        public void ArbInformation(string ReferenceName, out double SampleRate, out double RmsPower, out double ScaleFactor)
        {
            // Simulation returns zero for all three values.
            if (mSimulated)
            {
                SampleRate = 0;
                RmsPower = 0;
                ScaleFactor = 0;
                return;
            }
            try
            {
                mDriver.ArbInformation(ReferenceName, out SampleRate, out RmsPower, out ScaleFactor);
                // This is the only ReportError call in the class that passes false; what the flag
                // does lies in the driver.
                mDriver.ReportError(false);
            }
            catch (Exception excep)
            {
                throw new ComErrorException((int)M9420ErrorEnums.PhysicsError, excep.Message);
            }
        }

        public void ModifyArbInformation(string ReferenceName, double SampleRate, double RmsPower, double ScaleFactor)
        {
            if (mSimulated)
            {
                return;
            }
            try
            {
                mDriver.ModifyArbInformation(ReferenceName, SampleRate, RmsPower, ScaleFactor);
                mDriver.ReportError(true);
            }
            catch (Exception excep)
            {
                throw new ComErrorException((int)M9420ErrorEnums.PhysicsError, excep.Message);
            }
        }


        public string ModulationCatalogContents()
        {
            if (mSimulated)
            {
                // Simulation returns the fixed catalog text without a driver call.
                return "0,0,0";
            }
            try
            {
                string sRet = mDriver.ModulationCatalogContents();
                mDriver.ReportError(true);
                return sRet;
            }
            catch (Exception excep)
            {
                throw new ComErrorException((int)M9420ErrorEnums.PhysicsError, excep.Message);
            }
        }

        public void ClearModulationCatalog()
        {
            if (mSimulated)
            {
                return;
            }
            try
            {
                // Reset calls this before StopModulation.
                mDriver.ClearModulationCatalog();
                mDriver.ReportError(true);
            }
            catch (Exception excep)
            {
                throw new ComErrorException((int)M9420ErrorEnums.PhysicsError, excep.Message);
            }
        }

        /// <summary>
        /// Unlike the other driver methods, this has no try/catch and calls no ReportError. Driver
        /// exceptions reach the caller unwrapped, and a failed wait throws whatever
        /// NewErrorAndThrow raises, with its own code.
        /// </summary>
        public void Apply()
        {
            if (mSimulated)
            {
                return;
            }

            mDriver.Initial_SetupVsaVsg();
            mDriver.ConfigureSetupVsg(false);
            mDriver.ConfigureSetVsgFrequency();
            // Here the operation mode is set after configuration and just before processing, the
            // reverse of its place in Reset.
            mDriver.SetOperationMode(Agilent.SAPhysics.PowerServo.OperationMode.M9420ScpiControl);
            mDriver.ProcessSourceOnly(false, false);
            
            bool result = mDriver.WaitForComplete(-1, false);
            if (!result)
            {
                mSession.ErrorQueue.NewErrorAndThrow((int)M9420ErrorEnums.PhysicsError, "Wait for Source PhysicsRequest to complete fail");
            }
            mDriver.UpdateSourceState();
        }
        /// <summary>
        /// These three are stored without checks and are reset by DefaultSettings to false, false
        /// and None.
        /// </summary>
        public bool ArbRestart
        {
            get; set;
        }

        public bool SourceSettingMultiThreadEnable
        {
            get; set;
        }
        public TriggerRouterDestinationEnum TriggerRouterDestination
        {
            get; set;
        }
        #endregion
    }
}
