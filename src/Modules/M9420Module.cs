/*
 * Implements the instrument module object that ties a receiver, a source, four acquisition
 * configurations and three measurement configurations to one session and, outside simulation, to
 * one ConfigurePhysicsRequest that drives the hardware. The constructor parses the option string,
 * reads the hardware options and module identity, picks parameter limits and ports from them,
 * builds the sub-objects and ends with Reset. A typical capture is Arm to configure and start
 * processing, then WaitUntilArmed, WaitUntilTriggered and WaitForData, then the one Get method
 * that matches AcquisitionMode. The armed, triggered and data-ready flags are state shared between
 * threads and guarded by one lock. When the session is simulated, hardware calls return early or
 * fill their outputs with synthetic noise.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using Keysight.M9420.Util;
using System.Collections.Generic;
using Keysight.M9420.Source;
using Keysight.M9420.Receiver;
using Keysight.M9420.Acquisition;
using System.Diagnostics.CodeAnalysis;
using Keysight.M9420.Measurement;

namespace Keysight.M9420.Modules
{
    [ComVisible(false)]
    internal sealed class M9420Module : MarshalByRefObject, IM9420, IDisposable, IM9420System, ICalibration
    {
        /// <summary>
        /// Option codes that the HasOption properties look for in the comma-joined capability
        /// string returned by GetEffectiveOptions.
        /// </summary>
        internal const string OPTION_504 = "504";
        internal const string OPTION_506 = "506";
        internal const string OPTION_B40 = "B40";
        internal const string OPTION_B85 = "B85";
        internal const string OPTION_B1X = "B1X";
        internal const string OPTION_FP3 = "FP3";
        internal const string OPTION_PS1 = "PS1";
        internal const string OPTION_M02 = "M02";
        internal const string OPTION_M05 = "M05";
        internal const string OPTION_1EA = "1EA";
        internal const string OPTION_FDX = "FDX";
        internal const string OPTION_HDX = "HDX";

        /// <summary>
        /// Shared across all instances and only changed through Interlocked.Increment, so each
        /// constructed module gets a distinct id: 1, then 2, and so on.
        /// </summary>
        private static int mInstanceIdCount;

        private readonly int mInstanceId;
        /// <summary>
        /// Passed by ref to the ConfigurePhysicsRequest constructor and to StartXApp, which may
        /// overwrite it; HislipPort reports whatever value they leave.
        /// </summary>
        private int mHislipPort = 1;
        /// <summary>
        /// Guards the armed, triggered and data-ready flags so that a thread polling IsArmed or
        /// HasData sees a value written whole by the thread running Arm or WaitForData.
        /// </summary>
        private readonly object mPropertyLock = new object();
        /// <summary>
        /// Kept as one instance so that repeated simulated GetPower and GetFFTPower calls continue
        /// one random sequence.
        /// </summary>
        private readonly Random mRandom = new Random();
        private readonly object mIqDataLock = new object();
        /// <summary>
        /// Filled by reference by WaitForComplete in WaitOnDataAvailable and WaitOne; the one-slot
        /// array is only a starting value that the call may replace.
        /// </summary>
        private string[] ErrorInformation = new string[1];

        /// <summary>
        /// Settled, armed, triggered and data-ready flags for the current capture; read and written
        /// only through the locked properties further down.
        /// </summary>
        private bool mSettled;
        private bool mArmed;
        private bool mTriggered;
        private bool mDataReady;

        private AcquisitionMode mAcquisitionMode;
        /// <summary>
        /// Comma-joined capability list, assigned only in the constructor outside simulation.
        /// </summary>
        private readonly string mEffectiveOptions;
        private readonly string mSerialNumber;
        private readonly string mManufacturer;
        private readonly string mModel;
        private readonly string mFirmwareRevision;
        /// <summary>
        /// Session passed in by the caller; it provides the Simulated flag, the error queue and the
        /// status event register, and Dispose disposes it.
        /// </summary>
        private readonly ApiSession mSession;

        private bool mDisposed;
        /// <summary>
        /// Starts at zero; the SystemTimeout setter only accepts values greater than zero.
        /// </summary>
        private int mSystemTimeout;
        private double[] mIqData;

        /// <summary>
        /// Stays null when the session is simulated, which is why nearly every public method checks
        /// Simulated before using it; Dispose sets it back to null.
        /// </summary>
        private ConfigurePhysicsRequest mConfigurePhysicsRequest;
        /// <summary>
        /// Filled by reference in GetHWCapability during GetEffectiveOptions.
        /// </summary>
        private string ModelNumber;

        /// <summary>
        /// Holds the stopwatch and the TestTime array that Apply, WaitForData and MeasureProcess
        /// write their timings into.
        /// </summary>
        private Diagnostics mDiagnostics;
        private NoiseSource mNoiseSource;

        /// <summary>
        /// Each HasOption property matches by substring over the whole comma-joined string, not by
        /// exact token.
        /// </summary>
        internal bool HasOption506
        {
            get { return mEffectiveOptions.Contains(OPTION_506); }
        }
       
        internal bool HasOptionB85
        {
            get { return mEffectiveOptions.Contains(OPTION_B85); }
        }

        internal bool HasOptionB1X
        {
            get { return mEffectiveOptions.Contains(OPTION_B1X); }
        }

        internal bool HasOptionFP3
        {
            get { return mEffectiveOptions.Contains(OPTION_FP3); }
        }

        internal bool HasOptionPS1
        {
            get { return mEffectiveOptions.Contains(OPTION_PS1); }
        }
       
        internal bool HasOptionM05
        {
            get { return mEffectiveOptions.Contains(OPTION_M05); }
        }
      
        internal bool HasOption1EA
        {
            get { return mEffectiveOptions.Contains(OPTION_1EA); }
        }

        internal bool HasOptionFDX
        {
            get { return mEffectiveOptions.Contains(OPTION_FDX); }
        }

        internal bool HasOptionHDX
        {
            get { return mEffectiveOptions.Contains(OPTION_HDX); }
        }

        /// <summary>
        /// Resets the mode, the receiver, the source, every acquisition and every measurement
        /// configuration to defaults without touching hardware; Reset follows it with Apply to push
        /// the settings out.
        /// </summary>
        private void DefaultSettings()
        {
            AcquisitionMode = AcquisitionMode.IQ;
            M9420Receiver.DefaultSettings();
            M9420Source.DefaultSettings();

            IQAcquisition.DefaultSettings();
            PowerAcquisition.DefaultSettings();
            SpectrumAcquisition.DefaultSettings();
            FFTAcquisition.DefaultSettings();

            Acpr.DefaultSettings();
            Harmonics.DefaultSettings();
            PowerServo.DefaultSettings();

            OptimizationMode = OptimizationMode.None;
        }

        /// <summary>
        /// True only while the constructor builds the sub-objects; it is cleared before Reset runs.
        /// </summary>
        private bool IsPoweringUp { get; set; }

        /// <summary>
        /// Win32 call used by ClearMemory; passing -1 for both sizes asks Windows to trim the
        /// process working set as far as it can.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "SetProcessWorkingSetSize")]
        public static extern int SetProcessWorkingSetSize(
                     IntPtr process,
                    IntPtr minSize,
                     IntPtr maxSize);

        private ApiSession Session
        {
            get { return mSession; }
        }

        /// <summary>
        /// Builds the options string from the hardware capability list; for example {"506","B1X"}
        /// becomes "506,B1X".
        /// </summary>
        private string GetEffectiveOptions()
        {
            string[] Capability = new string[1];
            // Also fills ModelNumber as a side effect of the same call.
            mConfigurePhysicsRequest.GetHWCapability(ref Capability, ref ModelNumber);

            StringBuilder sb = new StringBuilder();
            foreach (string item in Capability)
            {
                sb.Append(item);
                sb.Append(",");
            }

            // Drops the trailing comma left by the loop; the length check keeps an empty
            // capability list from producing a negative length and yields "".
            if (sb.Length > 0)
            {
                sb.Length -= 1;
            }
            return sb.ToString();
        }

        private string DetermineLicenses()
        {
            StringBuilder sb = new StringBuilder();
            return sb.ToString();
        }

        /// <summary>
        /// The options string is a comma-separated list of key=value pairs, such as
        /// "AppStart=false,CloseButtonDisable=true", and it must not be null. Construction order
        /// matters: hardware options are read first because they decide which ports and limits the
        /// receiver and source are built with, and Reset runs last so that defaults are applied to
        /// fully built sub-objects.
        /// </summary>
        public M9420Module(string resourceName, ApiSession session, string options)
        {
            mSession = session;
            // Interlocked keeps ids distinct when modules are created on several threads at once.
            mInstanceId = Interlocked.Increment(ref mInstanceIdCount);

            bool appStart = true;
            bool buttonState = false;

            // Empty entries, such as those from ",," or a trailing comma, are removed before
            // parsing.
            string[] OptionList = options.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Each entry is split at '=' and the parts before and after the first '=' become key
            // and value; a key given twice makes ToDictionary throw ArgumentException.
            Dictionary<string, string> OptionOccurs = OptionList.ToDictionary(s =>s.Split('=')[0],s => s.Split('=')[1]);

            // AppStart defaults to true and is turned off only by the exact text "false"; any
            // other value leaves it true.
            if (OptionOccurs.ContainsKey("AppStart") == true) 
            {
                if (OptionOccurs["AppStart"] == "false")
                    appStart = false;
            }

            // Only the exact texts "true" and "false" change the close-button flag; any other
            // value keeps the default of false.
            if (OptionOccurs.ContainsKey("CloseButtonDisable")) 
            {
                if (OptionOccurs["CloseButtonDisable"] == "true")
                    buttonState = true;
                else if (OptionOccurs["CloseButtonDisable"] == "false")
                    buttonState = false;
            }

            IsPoweringUp = true;

            // Every module gets the plain RF input and output ports; options FDX and HDX each add
            // a shared port to both lists.
            List<Port> RFInputPorts = new List<Port> { Port.RFInput };
            List<Port> RFOutputPorts = new List<Port> { Port.RFOutput };
            
            // Hardware path: opening ConfigurePhysicsRequest starts the connection and may update
            // mHislipPort, and the capability and identity queries fill the read-only fields,
            // which a constructor is allowed to pass by ref.
            if (!Simulated)
            {
                mConfigurePhysicsRequest = new ConfigurePhysicsRequest(resourceName, ref mHislipPort, appStart, buttonState);
                mEffectiveOptions = GetEffectiveOptions();
                mConfigurePhysicsRequest.GetModuleInformation(ref mSerialNumber, ref mManufacturer, ref mModel, ref mFirmwareRevision);
                // Both options can be present together, which gives three input and three output
                // ports.
                if (this.HasOptionFDX)
                {
                    RFInputPorts.Add(Port.RFIOFD);
                    RFOutputPorts.Add(Port.RFIOFD);
                }
                if (this.HasOptionHDX)
                {
                    RFInputPorts.Add(Port.RFIOHD);
                    RFOutputPorts.Add(Port.RFIOHD);
                }
            }

            // Base limits used on hardware; they do not depend on the options read above.
            FixedRange<double> FrequencyLimits = M9420ParameterLimits.FREQUENCY_LIMITS;
            FixedRange<double> BandwidthLimtis = M9420ParameterLimits.BANDWIDTH_LIMITS;
            FixedRange<double> InputPowerLimits = M9420ParameterLimits.INPUT_POWER_LIMITS;
            FixedRange<double> OutputPowerLimits = M9420ParameterLimits.OUTPUT_POWER_LIMITS;
            Port[] InputPort = RFInputPorts.ToArray();
            Port[] OutPort = RFOutputPorts.ToArray();
            FixedRange<double> SampleRateLimits = M9420ParameterLimits.SAMPLE_RATE_LIMITS;
            FixedRange<int> SampleAcqLimits = M9420ParameterLimits.SAMPLES_LIMITS;
            FixedRange<int> SampleAcpLimits = M9420ParameterLimits.POWERACQUISITION_SAMPLES_LIMITS;
            FixedRange<double> BWLimits = M9420ParameterLimits.BANDWIDTH_LIMITS;


            // A simulated module takes the wider 506, B1X and M05 limits and all three ports, so
            // every parameter range can be exercised without hardware.
            if (this.Simulated)
            {
                FrequencyLimits = M9420ParameterLimits.FREQUENCY_506_LIMITS;
                BandwidthLimtis = M9420ParameterLimits.BANDWIDTH_B1X_LIMITS;
                InputPowerLimits = M9420ParameterLimits.INPUT_POWER_LIMITS;
                InputPort = new Port[] { Port.RFInput, Port.RFIOFD, Port.RFIOHD };
                OutPort = new Port[] { Port.RFOutput, Port.RFIOFD, Port.RFIOHD };
                SampleRateLimits = M9420ParameterLimits.SAMPLE_RATE_B1X_LIMITS;
                SampleAcqLimits = M9420ParameterLimits.SAMPLES_M05_LIMITS;
                SampleAcpLimits = M9420ParameterLimits.SAMPLES_M05_LIMITS;
                BWLimits = M9420ParameterLimits.BANDWIDTH_B1X_LIMITS;
            }

            // The receiver and source get the same physics request object as this module (null in
            // simulation), so their setting changes and this module's Process calls act on one
            // hardware session.
            M9420Receiver = new Keysight.M9420.Receiver.M9420Receiver(FrequencyLimits,BandwidthLimtis, InputPowerLimits, InputPort, 
                                                                      mConfigurePhysicsRequest,mSession);
            M9420Source = new Keysight.M9420.Source.M9420Source(FrequencyLimits, OutputPowerLimits, OutPort, 
                                                                 mConfigurePhysicsRequest, mSession);
            IQAcquisition = new Keysight.M9420.Acquisition.IQAcquisition(SampleRateLimits, SampleAcqLimits);
            SpectrumAcquisition = new Keysight.M9420.Acquisition.SpectrumAcquisition(BWLimits, SampleAcqLimits);
            PowerAcquisition = new Keysight.M9420.Acquisition.PowerAcquisition(BWLimits,SampleAcpLimits);
            FFTAcquisition = new Keysight.M9420.Acquisition.FFTAcquisition(SampleRateLimits);

            PowerServo = new Keysight.M9420.Measurement.PowerServo();
            Acpr = new Keysight.M9420.Measurement.Acpr();
            Harmonics = new Keysight.M9420.Measurement.Harmonics();
            // The noise source is told directly whether the session is simulated, since it may
            // receive a null request object.
            mNoiseSource = new NoiseSource(mSession.Simulated, mConfigurePhysicsRequest);

            mDisposed = false;
            IsPoweringUp = false;
            mDiagnostics = new Diagnostics();

            // Registers this module with the request object only on hardware, after all
            // sub-objects exist.
            if (!Simulated)
            {
                mConfigurePhysicsRequest.SetModuleInstance(this, mSession);
            }
            // In simulation Reset only restores defaults; on hardware it also applies them and
            // resets the source.
            Reset();
            }

        public AcquisitionMode AcquisitionMode
        {
            get
            {
                return mAcquisitionMode;
            }
            set
            {
                mAcquisitionMode = value;
            }
        }

        /// <summary>
        /// Runs hardware alignment; a simulated module does nothing.
        /// </summary>
        public void Align()
        {
            if (Simulated)
            {
                return;
            }

            mConfigurePhysicsRequest.Align();
        }
        /// <summary>
        /// Restarts the external application on the chassis and slot recorded by the request
        /// object; the close-button flag comes from the session flag, defaulting to false, not from
        /// the constructor options, and the port may be updated by reference.
        /// </summary>
        public void LoadXApp()
        {
            if (Simulated)
            {
                return;
            }

            mConfigurePhysicsRequest.StartXApp(mConfigurePhysicsRequest.ChassisNumber, mConfigurePhysicsRequest.SlotNumber,
                                               Session.GetBooleanFlag("CloseButtonDisable", false), ref mHislipPort);
        }

        /// <summary>
        /// Disposes the module, then forces full garbage collections so that objects released by
        /// Dispose are reclaimed at once.
        /// </summary>
        public void ReleaseResources()
        {
            this.Dispose();
            GC.Collect();
            GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
        }

        /// <summary>
        /// Delegates to the session, so changing it also changes what every other user of that
        /// session sees.
        /// </summary>
        public bool Simulated
        {
            get { return mSession.Simulated; }
            set { mSession.Simulated = value; }
        }

        /// <summary>
        /// Pops one entry from the session error queue into code and message.
        /// </summary>
        public void ErrorQuery(out int code, out string message)
        {
            mSession.ErrorQueue.Query(out code, out message);
        }


        /// <summary>
        /// self test query
        /// </summary>
        public void SelfTest(out int Result, out string message)
        {
            // Pass is the default; simulation always passes, and on hardware only the external
            // reference check can change the result.
            Result = 0;
            message = "Self test passed";

            if (Simulated)
            {
                return;
            }

            // for external ref check, if the ExtRefMissingFlag is ture ,self test fail ,report the error
            string ExtRefMissing;
            // The flag is read as text through the generic key lookup.
            mConfigurePhysicsRequest.GetValue("RECEIVER ExtRefMissingFlag", out ExtRefMissing);

            // Exact, case-sensitive match: only "True" marks a failure, with Result 1.
            if (ExtRefMissing == "True")
            {
                Result = 1;
                message = "SelfTest fail, ExtRefMissing";
            }
        }

        /// <summary>
        /// reset query
        /// </summary>
        public void Reset()
        {
            // Simulation has no hardware to apply to, so only the in-memory defaults are restored.
            if (Simulated)
            {
                DefaultSettings();
                return;
            }

            DefaultSettings();

            // Apply must run after DefaultSettings so that the hardware receives the default
            // configuration, and it throws if processing does not finish.
            Apply();
            // Runs after Apply, so the source reset acts on hardware that already holds the
            // default setup.
            M9420Source.Reset();
        }

        public string SupportedModel
        {
            get { return "M9420A"; }
        }

        /// <summary>
        /// Pushes the current analyzer and generator settings to hardware and blocks until
        /// processing ends. The five configure calls run in a fixed order, setup before frequency,
        /// with the analyzer before the generator, before Process.
        /// </summary>
        public void Apply()
        {
            
            if (Simulated)
            {
                return;
            }

            mConfigurePhysicsRequest.Initial_SetupVsaVsg();

            mConfigurePhysicsRequest.ConfigureSetupVsa();

            mConfigurePhysicsRequest.ConfigureSetVsaFrequency();

            mConfigurePhysicsRequest.ConfigureSetupVsg(false);

            mConfigurePhysicsRequest.ConfigureSetVsgFrequency();

            // Restarting the stopwatch right before Process makes TestTime[0] cover only
            // processing and waiting.
            mDiagnostics.Watch.Reset();
            mDiagnostics.Watch.Start();

            // Both flags are passed as false here, as in Arm and MeasureProcess.
            mConfigurePhysicsRequest.Process(false,false);

            // A timeout of -1 is passed through to WaitForComplete; if the wait reports failure,
            // WaitOne queues a physics error and throws, so the state updates below are skipped.
            WaitOne(-1);
            // TestTime[0] is the host-side elapsed time and TestTime[1] is the first entry of the
            // time reported by the hardware.
            mDiagnostics.TestTime[0] = mDiagnostics.ElapsedInMilliseconds;
            double[] MeasureTime = new double[6];
            // ReadMeasureTime replaces the array, so the six-element allocation above is only a
            // starting value.
            ReadMeasureTime(out MeasureTime);
            mDiagnostics.TestTime[1] = MeasureTime[0];

            // after process , update the current state
            mConfigurePhysicsRequest.UpdateSourceState();
            // Refreshes the receiver side as well as the source, which the existing comment above
            // mentions.
            mConfigurePhysicsRequest.UpdateReceiverState();
        }

        public void Abort()
        {
            if (Simulated)
            {
                return;
            }

            mConfigurePhysicsRequest.Abort();
        }

        /// <summary>
        /// Set by the first Arm and never cleared by this class, so the Get methods only refuse to
        /// run until Arm has been called once.
        /// </summary>
        private bool ArmCalled { get; set; }

        /// <summary>
        /// Failure here is reported softly: an acquisition timeout error is queued and false is
        /// returned, so callers such as WaitForData can report it to their own caller.
        /// </summary>
        private bool WaitOnDataAvailable(int Timeout)
        {
            bool Finished=mConfigurePhysicsRequest.WaitForComplete(Timeout, ref ErrorInformation);

            if (!Finished)
            {
                Session.ErrorQueue.NewError((int)M9420ErrorEnums.AcquisitionTimeout, "Measurement did not finish (WaitForData Timeout Occur)");
            }

            return Finished;
        }

        /// <summary>
        /// Unlike WaitOnDataAvailable, a failed wait is treated as fatal: the session queues a
        /// physics error and throws.
        /// </summary>
        private bool WaitOne(int Timeout)
        {
            bool Finished = mConfigurePhysicsRequest.WaitForComplete(Timeout, ref ErrorInformation);
           
            if (!Finished)
            {
                Session.ErrorQueue.NewErrorAndThrow((int)M9420ErrorEnums.PhysicsError, "Wait for PhysicsRequest to complete fail");  
            }
            
            return Finished;
        }

        /// <summary>
        /// Translates each physics error text: the literal "Error" entries are skipped, the known
        /// "did not finish" and trigger timeout texts throw an acquisition timeout at once,
        /// stopping the loop, and any other text is queued as a physics error.
        /// </summary>
        private void PhysicsErrorProcess(string[] errorInformation)
        {
            foreach (var error in errorInformation)
            {
                switch (error)
                {
                    case "Error":
                       continue;
                    case "Physics Error:QueueServer.ExecuteAlgorithm - Measurement did not finish (Done0)":
                    case "Physics Error:PowerServoAlgorithm.RunPATestSequence - Measurement did not finish (Done0)":
                        throw new ComErrorException((int)M9420ErrorEnums.AcquisitionTimeout, "Measurement did not finish (Done0)");
                    case "Physics Error:PowerServoAlgorithm.RunPATestSequence - Time out on waiting for trigger!":
                        throw new ComErrorException((int)M9420ErrorEnums.AcquisitionTimeout, "Time out on waiting for trigger!");
                    default:
                        break;
                }
                Session.ErrorQueue.NewError((int)M9420ErrorEnums.PhysicsError, error);
            }
            return;
        }

        /// <summary>
        /// Starts an acquisition without waiting for it; callers must follow with the Wait methods
        /// and then a Get method.
        /// </summary>
        public void Arm()
        {
            // Set before the simulation check, so the Get methods accept calls in simulation as
            // well.
            ArmCalled = true;

            // A simulated capture is complete at once, so all three flags go true together and the
            // Wait methods return true.
            if (Simulated)
            { 
                IsArmed = true;
                IsTriggered = true;
                HasData = true;
                return;
            }

            // Clears the previous capture's flags before reconfiguring, so pollers do not see
            // stale data from an earlier Arm.
            IsArmed = false;
            IsTriggered = false;
            HasData = false;

            mConfigurePhysicsRequest.Initial_SetupVsaVsg();

            mConfigurePhysicsRequest.ConfigureSetupVsa();         

            mConfigurePhysicsRequest.ConfigureSetVsaFrequency();

            mConfigurePhysicsRequest.ConfigureSetupVsg(false);

            mConfigurePhysicsRequest.ConfigureSetVsgFrequency();


            // Adds the acquisition setup on top of the analyzer and generator setup that Apply
            // also performs.
            mConfigurePhysicsRequest.Initial_Acqusition();
            mConfigurePhysicsRequest.ConfigureAcquisition();

            mDiagnostics.Watch.Reset();
            mDiagnostics.Watch.Start();

            // Processing starts here but is not awaited; the stopwatch started above keeps running
            // until WaitForData reads it.
            mConfigurePhysicsRequest.Process(false,false);
        }

        /// <summary>
        /// Blocks until the capture started by Arm finishes or Timeout runs out; on success it
        /// marks the capture triggered with data ready and refreshes the acquisition information
        /// from hardware.
        /// </summary>
        public bool WaitForData(int Timeout)
        {
   
            if (Simulated)
            {
                return true;
            }

            // A timeout does not throw here; it queues an error and leaves the flags unchanged.
            bool Result=WaitOnDataAvailable(Timeout);

            // Timings are recorded even when the wait failed, so TestTime then shows how long the
            // wait took before giving up.
            mDiagnostics.TestTime[0] = mDiagnostics.ElapsedInMilliseconds;
            double[] MeasureTime = new double[6];
            ReadMeasureTime(out MeasureTime);
            mDiagnostics.TestTime[1] = MeasureTime[0];

            // IsArmed is not set here, only IsTriggered and HasData.
            if (Result)
            {            
                IsTriggered = true;
                HasData = true;
                mConfigurePhysicsRequest.UpdateAcquitionInformation();
            }
 
            return Result;
        }

        public bool WaitUntilArmed(int Timeout)
        {
            bool Armed = false;
            if (Simulated)
            {
                return true;
            }

            if (M9420Receiver.AcquisitionTrigger.Mode == AcquisitionTriggeringModes.Immediate)
            {
                // No need to wait for arm in free run mode
                IsArmed = true;
                return true;
            }

            // On a trigger mode other than Immediate, the result of the hardware wait becomes the
            // armed flag, so a timeout leaves IsArmed false.
            Armed = mConfigurePhysicsRequest.WaitUntilArmed(Timeout);
            IsArmed = Armed;

            // after WaitUntilArmed , Update the Receiver State
            mConfigurePhysicsRequest.UpdateReceiverState();

            return Armed;
        }

        /// <summary>
        /// Same pattern as WaitUntilArmed: immediate mode succeeds at once, otherwise the hardware
        /// result becomes the triggered flag and the receiver state is refreshed.
        /// </summary>
        public bool WaitUntilTriggered(int Timeout)
        {
            bool Triggered = false;
            if (Simulated)
            {
                return true;
            }
            
            if (M9420Receiver.AcquisitionTrigger.Mode == AcquisitionTriggeringModes.Immediate)
            {
                // No need to wait for trigger in free run mode
                IsTriggered = true;
                return true;
            }

            Triggered = mConfigurePhysicsRequest.WaitUntilTriggered(Timeout);
            IsTriggered = Triggered;
            // after WaitUntilTriggered , Update the Receiver State
            mConfigurePhysicsRequest.UpdateReceiverState();

            return Triggered;
        }

        /// <summary>
        /// Returns this same object through its system interface; Calibration below does likewise.
        /// </summary>
        public IM9420System M9420System
        {
            get { return this; }
        }

        public IM9420Receiver M9420Receiver { get; private set; }

        public IM9420Souce M9420Source { get; private set; }

        /// <summary>
        /// Each waveform method on hardware does its work, then refreshes the waveform information
        /// and calls ReportError(true); simulation returns without doing anything.
        /// </summary>
        public void LoadWaveform(string FilePath, string FileName)
        {
            if (Simulated)
            {
                return;
            }

            mConfigurePhysicsRequest.LoadWaveform(FilePath, FileName);
            // Refreshed after the load so that the cached waveform information matches what was
            // just loaded.
            mConfigurePhysicsRequest.UpdateArbInformation();
            mConfigurePhysicsRequest.ReportError(true); 
        }

        public void LoadShortWaveform(string FilePath, string FileName, double StartTime, double TimeToLoad)
        {
            if (Simulated)
            {
                return;
            }

            mConfigurePhysicsRequest.LoadShortWaveform(FilePath, FileName, StartTime, TimeToLoad);
            mConfigurePhysicsRequest.UpdateArbInformation();
            mConfigurePhysicsRequest.ReportError(true); 

        }

        /// <summary>
        /// Builds a pulse waveform sequence from the named reference waveform; the refresh and
        /// error report steps follow as in the load methods.
        /// </summary>
        public void GeneratePulseArbSequence(string RefName, double LeadTime, double DutyCycle, bool Align10MHz)
        {
            if (Simulated)
            {
                return;
            }

            mConfigurePhysicsRequest.GeneratePulseArbSequence(RefName, LeadTime, DutyCycle, Align10MHz);
            mConfigurePhysicsRequest.UpdateArbInformation();
            mConfigurePhysicsRequest.ReportError(true); 
        }

        public void GeneratePowerRampArb(string RefName, double MinPower, double MaxPower, double Duration, double SampleRate)
        {
            if (Simulated)
            {
                return;
            }

            mConfigurePhysicsRequest.GeneratePowerRampArb(RefName, MinPower, MaxPower, Duration, SampleRate);
            mConfigurePhysicsRequest.UpdateArbInformation();
            mConfigurePhysicsRequest.ReportError(true); 

        }

        /// <summary>
        /// Runs the enabled measurements in a blocking way: configure, process, wait, then refresh
        /// state and store the elapsed time in TestTime[0].
        /// </summary>
        public void MeasureProcess()
        {
            // The stopwatch is restarted before the simulation check, so it also restarts in
            // simulation.
            mDiagnostics.Watch.Reset();
            mDiagnostics.Watch.Start();

            if (Simulated)
            {
                return;
            }

            mConfigurePhysicsRequest.Initial_Measurement();
            mConfigurePhysicsRequest.ConfigureMeasurement();

            mConfigurePhysicsRequest.Process(false,false);

            // Waits with a timeout of -1; a failed wait only queues an error, and the refreshes
            // below still run.
            WaitOnDataAvailable(-1);

            mConfigurePhysicsRequest.UpdateHarewareInformation();
            mConfigurePhysicsRequest.UpdateReceiverState();
            // Stopped before it is read, so TestTime[0] keeps the processing time until the next
            // restart.
            mDiagnostics.Watch.Stop();

            mDiagnostics.TestTime[0] = mDiagnostics.ElapsedInMilliseconds;
        }

        /// <summary>
        /// Simulation reports zero power, a failed servo, no overload and a count of zero.
        /// </summary>
        public void ReadPowerServo(out double ChannelPower, out bool ServoPass, out bool Overload, out int ServoCount)
        {
            if (Simulated)
            {
                ChannelPower = 0.0;
                ServoPass = false;
                Overload = false;
                ServoCount = 0;
                return;
            }

            mConfigurePhysicsRequest.ReadPowerServo(out ChannelPower, out ServoPass, out Overload, out ServoCount);
        }

        /// <summary>
        /// Checks the power servo's own acquisition mode rather than the module's AcquisitionMode,
        /// and does not require Arm to have been called.
        /// </summary>
        public void ReadPowerServoManitudeData(ref double[] Data)
        {
            if(PowerServo.AcquisitionMode != AcquisitionMode.FFT)
                 throw new ComErrorException((int)M9420ErrorEnums.InconsistentAcquisitionParameters, string.Format("Unable to GetManitudeData in {0} mode.", Description.GetAttribute(PowerServo.AcquisitionMode)));

            // The expected length comes from the FFT acquisition sample count; an existing array
            // is kept when it is at least that long, so for example a 2048-element buffer is
            // reused for 1024 samples and its tail is left as it was.
            int DataLength = FFTAcquisition.Samples;
            bool Overload = false;

            if (Data == null || DataLength > Data.Length)
            {
                Data = new double[DataLength];
            }

            // Simulation fills only the first DataLength values with Gaussian noise of mean 0 and
            // standard deviation 0.001.
            if (Simulated)
            {
                Overload = false;
                Random rand = new Random();
                for (int index = 0; index < DataLength; index++)
                {
                    Data[index] = RandomGaussian(rand, 0.0, 0.001);
                }
                return;
            }
            else
            {
                mConfigurePhysicsRequest.GetMagnitudeData(ref Data, ref Overload);
            }
        }

        /// <summary>
        /// Simulation returns one-element arrays holding 0 and false.
        /// </summary>
        public void ReadAcpr(out double[] Acpr, out bool[] Overload)
        {
            if (Simulated)
            {
                Acpr = new double[1];
                Overload = new bool[1];
                return;
            }

            mConfigurePhysicsRequest.ReadAcpr(out Acpr, out Overload);
        }

        public void ReadHarmonics(out double[] harmonics, out bool Overload)
        {
            if (Simulated)
            {
                harmonics = new double[1];
                Overload = false;
                return;
            }

            mConfigurePhysicsRequest.ReadHarmonics(out harmonics, out Overload);
        }

        /// <summary>
        /// Simulation returns six zeros, so callers see a measured time of 0.
        /// </summary>
        public void ReadMeasureTime(out double[] measureTime)
        {
            if (Simulated)
            {

                measureTime = new double[6];
                return;
            }
            mConfigurePhysicsRequest.ReadMeasureTime(out measureTime);
        }

        public int EnabledMeasurements { get; set; }

        public IPowerServo PowerServo { get; private set; }

        public IAcpr Acpr { get; private set; }

        public IHarmonics Harmonics { get; private set; }

        public IIQAcquisition IQAcquisition { get;  private set; }

        public ISpectrumAcquisition SpectrumAcquisition { get;  private set; }

        public IPowerAcquisition PowerAcquisition { get; private set; }

        public IFFTAcquisition FFTAcquisition { get; private set; }

        public void GetComplexSpectrum(int CaptureID, ref double[] Data, ref bool Overload)
        {

        }

        /// <summary>
        /// Unlike GetIQData, this method never grows the caller's array; the checks run in order:
        /// mode, then Arm, then the bin count, then the array length.
        /// </summary>
        public void GetPowerSpectrum(int CaptureID, ref double[] Data, ref bool Overload, ref double fStart, ref double fDelta)
        {
            if (this.AcquisitionMode != AcquisitionMode.Spectrum)
                throw new ComErrorException((int)M9420ErrorEnums.InconsistentAcquisitionParameters,
                       string.Format("Unable to GetPowerSpectrum in {0} mode.", Description.GetAttribute(this.AcquisitionMode)));
            if (!ArmCalled)
                throw new ComErrorException((int)M9420ErrorEnums.NotArmedForTrigger, "Arm() must be called before GetPowerSpectrum()");
            // A bin count of zero or below means the spectrum configuration cannot produce data,
            // so it is reported as an internal error.
            if (this.SpectrumAcquisition.Bins <= 0)
                throw new ComErrorException((int)M9420ErrorEnums.InternalApplicationError, string.Format("SpetrumAcqusition Bin equal {0}.", this.SpectrumAcquisition.Bins));
            // The array may be longer than Bins; only the first Bins values are written in
            // simulation.
            if (Data == null || Data.Length < this.SpectrumAcquisition.Bins)
                throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError, "Data array length must be >= SpectrumAcquisition.Bins");

            // Simulated spectra are Gaussian noise with 0 for both start frequency and step.
            if (Simulated)
            {
                Overload = false;
                Random rand = new Random();
                for (int index = 0; index < this.SpectrumAcquisition.Bins; index++)
                {
                    Data[index] = RandomGaussian(rand, 0.0, 0.001);
                }
                fStart = 0;
                fDelta = 0;
                return;
            }
            mConfigurePhysicsRequest.GetPowerSpectrum(ref Data, ref Overload, ref fStart, ref fDelta);
        }

        public void GetIQData(int CaptureID, int StartSample, int Samples, ref double[] Data, ref bool Overload)
        {
            if (this.AcquisitionMode != AcquisitionMode.IQ)
                throw new ComErrorException((int)M9420ErrorEnums.InconsistentAcquisitionParameters,
                       string.Format("Unable to GetIQData in {0} mode.", Description.GetAttribute(this.AcquisitionMode)));
            if (!ArmCalled)
                throw new ComErrorException((int)M9420ErrorEnums.NotArmedForTrigger, "Arm() must be called before GetIQData()");
            // The buffer is replaced unless its half-length equals Samples; for example, with
            // Samples 4 a length of 8 or 9 is kept, but a length of 10 is replaced by a new array
            // of 8.
            if (Data == null || Samples != Data.Length / 2)
                Data = new double[Samples * 2];

            if (Simulated)
            {
                Overload = false;
                Random rand = new Random();
                for (int index = 0; index < Samples; index++)
                {
                    double phiNoise = RandomGaussian(rand, 0.0, 0.001);
                    double phiNoiseOrtho = RandomGaussian(rand, 0.0, 0.02);
                    Data[index * 2] = Math.Sin(2 * Math.PI * index / Samples + phiNoiseOrtho) + phiNoise;
                    double amplitudeNoise = RandomGaussian(rand, 0.0, 0.002);
                    double amplitudeNoiseQuadrature = RandomGaussian(rand, 0.0, 0.01);
                    Data[index * 2 + 1] = Math.Cos(2 * Math.PI * index / Samples + amplitudeNoiseQuadrature) + amplitudeNoise ;
                }
                return;
            }
            mConfigurePhysicsRequest.GetIQData(StartSample, Samples, ref Data, ref Overload);
        }

        /// <summary>
        /// Requires Power mode and a previous Arm; simulated power is Gaussian with mean -40 and
        /// standard deviation 10 and is never flagged as overloaded.
        /// </summary>
        public void GetPower(int CaptureID, ref double power, ref bool Overload)
        {
             if (this.AcquisitionMode != AcquisitionMode.Power)
                throw new ComErrorException((int)M9420ErrorEnums.InconsistentAcquisitionParameters,
                       string.Format("Unable to GetPower in {0} mode.", Description.GetAttribute(this.AcquisitionMode)));
             if (!ArmCalled)
                 throw new ComErrorException((int)M9420ErrorEnums.NotArmedForTrigger, "Arm() must be called before GetPower()");

             if (Simulated)
             {
                 Overload = false;
                 // Uses the shared mRandom instance, unlike the array methods, which create a new
                 // Random on each call.
                 power = RandomGaussian(mRandom, -40.0, 10.0);
                 return;
             }
            
            mConfigurePhysicsRequest.GetPower(ref power, ref Overload);
        }

        /// <summary>
        /// FFT counterpart of GetPower, with the same simulated distribution and the same checks,
        /// but requiring FFT mode.
        /// </summary>
        public void GetFFTPower(int CaptureID, ref double power, ref bool Overload)
        {
            if (this.AcquisitionMode != AcquisitionMode.FFT)
                throw new ComErrorException((int)M9420ErrorEnums.InconsistentAcquisitionParameters,
                       string.Format("Unable to GetFFTPower in {0} mode.", Description.GetAttribute(this.AcquisitionMode)));
            if (!ArmCalled)
                throw new ComErrorException((int)M9420ErrorEnums.NotArmedForTrigger, "Arm() must be called before GetFFTPower()");

            if (Simulated)
            {
                Overload = false;
                power = RandomGaussian(mRandom, -40.0, 10.0);
                return;
            }
            mConfigurePhysicsRequest.GetFFTPower(ref power, ref Overload);
        }

        /// <summary>
        /// Same buffer rule as ReadPowerServoManitudeData: reuse if long enough for
        /// FFTAcquisition.Samples, else allocate. Unlike that method, this one checks the module's
        /// AcquisitionMode and requires Arm.
        /// </summary>
        public void GetManitudeData(int CaptureID, ref double[] Data, ref bool Overload)
        {
            if (this.AcquisitionMode != AcquisitionMode.FFT)
                throw new ComErrorException((int)M9420ErrorEnums.InconsistentAcquisitionParameters,
                       string.Format("Unable to GetManitudeData in {0} mode.", Description.GetAttribute(this.AcquisitionMode)));
            if (!ArmCalled)
                throw new ComErrorException((int)M9420ErrorEnums.NotArmedForTrigger, "Arm() must be called before GetManitudeData()");

            int DataLength = FFTAcquisition.Samples;
            if (Data == null || DataLength > Data.Length)
            {
                Data = new double[DataLength];
            }

            if (Simulated)
            {
                Overload = false;
                Random rand = new Random();
                for (int index = 0; index < DataLength; index++)
                {
                    Data[index] = RandomGaussian(rand, 0.0, 0.001);
                }
                return;
            }
            mConfigurePhysicsRequest.GetMagnitudeData(ref Data, ref Overload);    
        }

        public bool IsSettled
        {
            get
            {
                lock (mPropertyLock) { return mSettled; }
            }
            private set { }
        }

        /// <summary>
        /// Cleared by Arm, then set by WaitUntilArmed or by simulated Arm; every access goes
        /// through mPropertyLock.
        /// </summary>
        public bool IsArmed
        {
            get
            {
                lock (mPropertyLock) { return mArmed; }
            }
            private set
            {
                lock (mPropertyLock) { mArmed = value; }
            }
        }

        public bool IsTriggered
        {
            get
            {
                lock (mPropertyLock) { return mTriggered; }
            }
            private set
            {
                lock (mPropertyLock) { mTriggered = value; }
            }
        }

        public bool HasData
        {
            get
            {
                lock (mPropertyLock) { return mDataReady; }
            }
            private set
            {
                lock (mPropertyLock) { mDataReady = value; }
            }
        }

        /// <summary>
        /// The status register and the event helpers below live in the session, so other users of
        /// that session share them.
        /// </summary>
        public long StatusEventRegister
        {
            get { return Session.StatusEventRegister; }
            set { Session.StatusEventRegister = value; }
        }

        public void ClearStatusEvent(StatusEventEnum Value)
        {
            Session.ClearStatusEvent(Value);
        }

        public void SetStatusEvent(StatusEventEnum Value)
        {
            Session.SetStatusEvent(Value);
        }

        public bool GetStatusEventState(StatusEventEnum Value)
        {
            return Session.GetStatusEventState(Value);
        }

        public string EffectiveOptions
        {
            get { return mEffectiveOptions; }
        }

        /// <summary>
        /// Value left by the physics request during construction or by LoadXApp; it stays 1 if
        /// neither changed it, and in simulation.
        /// </summary>
        public int HislipPort
        {
            get { return mHislipPort; }
        }

        public string SerialNumber
        {
            get { return mSerialNumber; }
        }

        public void ReadModuleTemperature(out double temperature)
        {
            // -1 is returned in simulation and stays the value unless the hardware read replaces
            // it.
            temperature = -1.0;
            if (Simulated)
            {
                return;
            }

            mConfigurePhysicsRequest.ReadModuleTemperature(out temperature);
        }

        public string Manufacturer
        {
            get { return mManufacturer; }
        }

        public string Model
        {
            get { return mModel; }
        }

        public string FirmwareRevision
        {
            get { return mFirmwareRevision; }
        }

        public int InstanceId
        {
            get { return mInstanceId; }
        }

        /// <summary>
        /// Stored only; nothing in this class reads it back. Zero and negative values throw a
        /// parameter validation error.
        /// </summary>
        public int SystemTimeout
        {
            get { return mSystemTimeout; }
            set
            {
                if (value <= 0)
                {
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError, "System timeout must be greater than 0.0 seconds.");
                }
                mSystemTimeout = value;
            }
        }

        /// <summary>
        /// Generic key/value access to the physics request; simulation returns an empty string and
        /// ignores writes.
        /// </summary>
        public void GetValue(string key, out string value)
        {
            value = string.Empty;
            if (Simulated)
            {
                return;
            }

            mConfigurePhysicsRequest.GetValue(key, out value);
        }

        public void SetValue(string key, string value)
        {
            if (Simulated)
            {
                return;
            }

            mConfigurePhysicsRequest.SetValue(key, value);
        }

        public IDiagnositics Diagnostics
        {
            get { return mDiagnostics; }
        }

        public ICalibration Calibration
        {
            get { return this; }
        }

        /// <summary>
        /// Simulation reports false with an empty status; on hardware both the result and the text
        /// come from the request object.
        /// </summary>
        public bool QueryAlignmentStatus(out string alignmentStatus)
        {
            alignmentStatus = "";
            if (Simulated)
            {
                return false;
            }

            return mConfigurePhysicsRequest.QueryAlignmentStatus(out alignmentStatus);
        }

        public OptimizationMode OptimizationMode { get; set; }

        /// <summary>
        /// Like DefaultSettings but leaves the source settings alone, then applies; in simulation
        /// Apply returns at once, so only the in-memory state changes.
        /// </summary>
        public void ReceiverReset()
        {
            AcquisitionMode = AcquisitionMode.IQ;
            M9420Receiver.DefaultSettings();
            IQAcquisition.DefaultSettings();
            PowerAcquisition.DefaultSettings();
            SpectrumAcquisition.DefaultSettings();
            FFTAcquisition.DefaultSettings();

            Acpr.DefaultSettings();
            Harmonics.DefaultSettings();
            PowerServo.DefaultSettings();

            OptimizationMode = OptimizationMode.None;
            Apply();
        }

        #region INoiseSorce members
        /// <summary>
        /// The noise source object is created in the constructor and exposed here as it is.
        /// </summary>
        public INoiseSorce NoiseSource
        {
            get { return mNoiseSource; }
        }
        #endregion


        /// <summary>
        /// Raw access to the physics server and request factory held by the request object; both go
        /// through mConfigurePhysicsRequest, which is null in simulation and after Dispose.
        /// </summary>
        public object PhysicsServer
        {
            get 
            {
                return mConfigurePhysicsRequest.physicsServer;
            }
        }

        public object PhysicsRequestFactory
        {
            get
            {
                return mConfigurePhysicsRequest.physicsRequestFactory;
            }
        }

        /// <summary>
        /// Box–Muller transform: two uniform draws u1 and u2 give one standard normal value, which
        /// is then scaled and shifted; for example, with u1 = e^-0.5 and u2 = 0.25 the normal value
        /// is sqrt(1) * sin(pi/2) = 1, so mean + stdDev is returned.
        /// </summary>
        private static double RandomGaussian(Random rand, double mean, double stdDev)
        {
            double u1 = rand.NextDouble();
            double u2 = rand.NextDouble();
            double randStdNormal = Math.Sqrt(-2.0 * Math.Log(u1)) * Math.Sin(2.0 * Math.PI * u2);
            return mean + stdDev * randStdNormal;
        }

        /// <summary>
        /// Idempotent through mDisposed: the first call closes the hardware request object, if
        /// there is one, and then the session, and later calls return at once.
        /// </summary>
        public void Dispose()
        {
            if (mDisposed)
            {
                return;
            }

            if (!Simulated)
            {
                // Set to null after disposal so that the request object is not used again through
                // this module.
                mConfigurePhysicsRequest.Dispose();
                mConfigurePhysicsRequest = null;
            }

            // The session is disposed even when simulated, so a caller must not go on using the
            // session passed to the constructor.
            mSession.Dispose();
            mDisposed = true;
        }

        /// <summary>
        /// Static helper: a full collection and the finalizers run first, so memory they free is
        /// released before the working set is trimmed.
        /// </summary>
        public static void ClearMemory()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // The Win32 call exists only on Windows NT-family platforms, so it is skipped
            // elsewhere.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                SetProcessWorkingSetSize(Process.GetCurrentProcess().Handle, (IntPtr)(-1), (IntPtr)(-1));
            }
        }
    }
}
