/*
 * Connects the M9420 module model to the physics layer. The constructor finds the chassis and slot
 * over VISA and starts either a local physics server or an embedded application. It then builds
 * one main power-servo request plus auxiliary requests and loads the alignment list. Each later
 * call copies settings from the module object given to SetModuleInstance into that shared request,
 * starts it, and blocks on an AutoResetEvent that a Complete handler sets. A typical measurement
 * runs Initial_Measurement, then ConfigureMeasurement or ConfigureAcquisition, then Process and
 * WaitForComplete, then the Read, Get and Update methods, which read the last results kept in
 * m_PowerServoResults. Action, pack-license, peer-to-peer and USB calls reuse the same request by
 * switching its OperationMode, and that mode stays set until another call changes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Agilent.ModularInstruments.TRxModule.Security.SecureStorage;
using Microsoft.Win32;
using Keysight.M9420;
using Keysight.M9420.Modules;
using Keysight.M9420.Util;
using Keysight.M9420.Acquisition;
using System.IO;
using Keysight.M9420.Receiver;
using Keysight.M9420.Source;
using Agilent.SAPhysics.PowerRanging;
using Agilent.Physics.AlignmentsList;
using Agilent.Sa.EmbedX;
using Keysight.TelvaTor.PeerToPeer;

namespace Keysight.M9420
{
    /// <summary>
    /// Owns the physics requests for one module and all the wait handles that turn their
    /// asynchronous completion events into blocking calls. Its fields hold request settings and
    /// results between calls. The order of calls therefore matters: a Configure method writes
    /// fields that stay in force, and Process and the wait methods then use them. It is hidden from
    /// COM and sealed.
    /// </summary>
    [ComVisible(false)]
    internal sealed class ConfigurePhysicsRequest
    {

        #region Private Variable
        /// <summary>
        /// Module model that every Configure method reads and every Update method writes back to.
        /// It stays null until SetModuleInstance runs, and none of the methods that use it check
        /// for null.
        /// </summary>
        Keysight.M9420.Modules.M9420Module mTRX = null;

        /// <summary>
        /// Main request used by nearly every operation. CreatePhysics wires its Complete,
        /// WaitForTrigger and Triggered events. Fields written on it persist between calls, so a
        /// value set by one Configure method stays until another method overwrites it.
        /// </summary>
        private Agilent.SAPhysics.PowerServo.PowerServoRequest m_PowerServoRequest;

        /// <summary>
        /// Second power-servo request, built with an extra construction argument of 1.
        /// ProcessSourceOnly runs its algorithm with parameters cloned from the main request. Its
        /// events are wired to the same handlers as the main request.
        /// </summary>
        private Agilent.SAPhysics.PowerServo.PowerServoRequest m_PowerServoRequestSourceOnly;
        /// <summary>
        /// Requests for the capability query, analog test-point reads and time/temperature status.
        /// Each has its own completion handler and AutoResetEvent further down.
        /// </summary>
        private Agilent.SAPhysics.HWCapability.HWCapabilityRequest m_HWCapabilityRequest;
        private Agilent.SAPhysics.AnalogDebug.AnalogDebugRequest m_AnalogDebugRequest;
        private Agilent.SAPhysics.PhysicsStatus.PhysicsStatusRequest m_PhysicsStatusRequest;
        /// <summary>
        /// Time and temperature stamp stored by PhysicsStatusCompleted. QueryAlignmentStatus passes
        /// it to each alignment to decide whether that alignment is due.
        /// </summary>
        private Agilent.Physics.TimeTemperatureStamp m_TimeTemperatureStamp;

        /// <summary>
        /// Group names of valid alignments, filled by AlignmentsListRequestCompleted while
        /// CreatePhysics waits. It is walked once right after to register each alignment.
        /// </summary>
        private ArrayList m_groups;
        /// <summary>
        /// AlignmentRequest objects whose IsAlignAllNow returned true. QueryAlignmentStatus and
        /// Align iterate this list and no other.
        /// </summary>
        private ArrayList m_AlignmentAllNowAlignments;
        /// <summary>
        /// Group name to an ArrayList of alignment names, also supplied by the alignment list
        /// completion.
        /// </summary>
        private Hashtable m_alignmentsHashTable;
        /// <summary>
        /// Alignment name to the first group it was seen in. AddAlignmentToList checks it so a name
        /// listed under several groups is registered once.
        /// </summary>
        private Hashtable m_alignmentGroupNames;

        /// <summary>
        /// Enabled measurement flags in the fixed order Initial_Measurement uses.
        /// ConfigureMeasurement replays the list in that same order.
        /// </summary>
        private List<Measurements> mEnabledMeasurementList;

        private bool m_PowerServoDone = false;
        /// <summary>
        /// Results of the latest completion of either power-servo request, replaced under
        /// lock(this) in PowerServoCompleted. Every Read, Get and Update method reads from it, so
        /// they reflect only the most recent completed run, and it is null before the first
        /// completion.
        /// </summary>
        private Agilent.SAPhysics.PowerServo.CompleteEventArgs m_PowerServoResults;
        /// <summary>
        /// Set by WaitForComplete when its wait times out. The next single-thread Process or
        /// ProcessSourceOnly aborts the request first and then clears the flag.
        /// </summary>
        private bool m_NeedPowerServoRequestAbort = false;
        /// <summary>
        /// Latest results of the capability and analog debug requests, stored by their completion
        /// handlers under the instance lock.
        /// </summary>
        private Agilent.SAPhysics.HWCapability.CompleteEventArgs HWCapabilityRequestResults;
        private Agilent.SAPhysics.AnalogDebug.CompleteEventArgs AnalogDebugRequestResults;
        /// <summary>
        /// Front-end setup object created in Inital. ConfigureSetupVsa fills it, and it is assigned
        /// to the request by both ConfigureSetupVsa and ConfigureMeasurePowerServo.
        /// </summary>
        private Agilent.SAPhysics.PowerRanging.ModularFrontEndSetup m_ModularFrontEndSetup;
        /// <summary>
        /// One-shot flags raised by ConfigureMeasurePowerServo. UpdateHarewareInformation copies
        /// the servoed source power and the actual FFT size back into the module only while they
        /// are set, then clears them.
        /// </summary>
        private bool m_UpdateSourcePowerLevel = false;
        private bool m_UpdateFFTAcqusition = false;

        // Construction specifiers
        private int mChassisNumber;
        /// <summary>
        /// Chassis and slot returned by GetResourceDetails. They drive physics construction and the
        /// transceiver handle in GetModuleInformation.
        /// </summary>
        private int mSlotNumber;

        /// <summary>
        /// Session whose ErrorQueue receives every physics error routed through ProcessError. It is
        /// set by SetModuleInstance.
        /// </summary>
        private ApiSession mSession;

        /// <summary>
        /// Driver objects stored by the peer-to-peer port refresh methods so their port arrays can
        /// be filled.
        /// </summary>
        private Keysight.M9420.Receiver.M9420Receiver mReceiver;
        private Keysight.M9420.Source.M9420Source mSource;

        /// <summary>
        /// Set only on the local-server path in StartPhysicsRequest. Dispose uses its null state to
        /// tell that path from the embedded-application path.
        /// </summary>
        private Agilent.Physics.SAHardwareControlFactory m_controlFactory;
        /// <summary>
        /// Local physics server, created and initialised in StartPhysicsRequest and stopped in
        /// Dispose.
        /// </summary>
        private Agilent.Physics.PhysicsServer m_server;
        /// <summary>
        /// Factory that every request is built from. StartPhysicsRequest creates it over the local
        /// server, or StartXApp takes it from the embedded host.
        /// </summary>
        private Agilent.Physics.PhysicsRequestFactory requestFactory;
        /// <summary>
        /// Embedded application host, assigned on the STA thread that StartXApp starts.
        /// WaitxSAProcess polls it until its request factory appears.
        /// </summary>
        private EmbedxHost EmbedxSAHost;

        #region Event
        /// <summary>
        /// Set by PowerServoCompleted for single-thread runs. Process, GetValue, SetValue,
        /// pack-license, USB and receiver peer-to-peer calls wait on it.
        /// </summary>
        private System.Threading.AutoResetEvent m_PowerServoAutoResetEvent = new System.Threading.AutoResetEvent(false);
        /// <summary>
        /// Set by PowerServoCompleted when the results carry MultiThreadCompleteEvent.
        /// Process4MultiThread resets it and WaitOne4MultiThread waits on it.
        /// </summary>
        private System.Threading.AutoResetEvent m_PowerServoMultiThreadAutoResetEvent = new System.Threading.AutoResetEvent(false);

        /// <summary>
        /// Set by the WaitForTrigger and Triggered events of both power-servo requests.
        /// WaitUntilArmed and WaitUntilTriggered wait on them, and ResetAllEventState clears both
        /// before a single-thread Process.
        /// </summary>
        private System.Threading.AutoResetEvent mArmedEvent = new System.Threading.AutoResetEvent(false);
        private System.Threading.AutoResetEvent mTriggeredEvent = new System.Threading.AutoResetEvent(false);
        /// <summary>
        /// One event per auxiliary request, each set by its own completion handler. The capability
        /// and analog debug handlers set theirs in a finally block, so the waiting caller resumes
        /// even if storing the result throws.
        /// </summary>
        private System.Threading.AutoResetEvent m_HWCapabilityRequestResetEvent = new System.Threading.AutoResetEvent(false);
        private System.Threading.AutoResetEvent m_AnalogDebugRequestResetEvent = new System.Threading.AutoResetEvent(false);
        private System.Threading.AutoResetEvent m_PhysicsStatusRequestResetEvent = new System.Threading.AutoResetEvent(false);
        private System.Threading.AutoResetEvent m_AlignmentsListRequestResetEvent = new System.Threading.AutoResetEvent(false);
        private System.Threading.AutoResetEvent m_AlignmentRequestResetEvent = new System.Threading.AutoResetEvent(false);
        #endregion

        private readonly string[] mAlignmentName_Receiver = new string[] { "RfResponseFast" , "ConversionGain", "IfSlope", };
        private readonly string[] mAlignmentName_Source = new string[] { "IQMap", "IfResponse", "SourceOffset", };

        #endregion
        #region Private property
        /// <summary>
        /// Read-only accessors over the request fields. Methods use these and the m_ fields
        /// interchangeably, and both refer to the same objects.
        /// </summary>
        private Agilent.SAPhysics.PowerServo.PowerServoRequest PowerServoRequest
        {
            get { return m_PowerServoRequest; }
        }

        private Agilent.SAPhysics.PowerServo.PowerServoRequest PowerServoRequestSourceOnly
        {
            get { return m_PowerServoRequestSourceOnly; }
        }

        private Agilent.SAPhysics.HWCapability.HWCapabilityRequest HWCapabilityRequest
        {
            get { return m_HWCapabilityRequest; }
        }

        private Agilent.SAPhysics.AnalogDebug.AnalogDebugRequest AnalogDebugRequest
        {
            get { return m_AnalogDebugRequest; }
        }
        #endregion

        #region Constructor / Initial
        /// <summary>
        /// Instantiates PhysicsRequests (PowerServoRequest etc.)
        /// constructs TRxModule controller/driver object.
        /// </summary>
        public ConfigurePhysicsRequest(string resourceName, ref int hislipPort, bool startApp, bool disableCloseButton)
        {
            // Query TRx board for construction specifiers
            GetResourceDetails(resourceName, out mChassisNumber, out mSlotNumber);

            // Construct physics platform and requests
            CreatePhysics(mChassisNumber, mSlotNumber, ref hislipPort, startApp, disableCloseButton);

            // Initialize enabled measurement list
            mEnabledMeasurementList = new List<Measurements>();

            // Inital must run after CreatePhysics because it writes into m_PowerServoRequest,
            // which CreatePhysics constructs. The enabled list is created just before, so later
            // Initial_Measurement calls can clear it.
            this.Inital();
        }

        /// <summary>
        /// Tears down whichever back end the constructor started: the local physics server with its
        /// control factory, or the embedded host. The two paths are exclusive and are chosen by
        /// whether m_controlFactory is non-null.
        /// </summary>
        public void Dispose()
        {
            if (this.m_controlFactory != null)
            {
                if (this.m_server != null)
                {
                    // The server is disconnected from remoting before Stop, so it no longer
                    // receives remote calls while it shuts down.
                    System.Runtime.Remoting.RemotingServices.Disconnect(m_server);
                    this.m_server.Stop();
                }
                // Factory shutdown comes last, after the server built from its algorithm builders
                // has stopped.
                this.m_controlFactory.Shutdown();
            }
            else
            {

                if (this.EmbedxSAHost != null)
                {
                    this.EmbedxSAHost.Dispose();
                    //Garbage collector thinks the object is still needing the variable untill we de-allocate it
                    this.EmbedxSAHost = null;
                }
            }
        }
        #endregion

        #region Protected Property

        /// <summary>
        /// Sets the M9420 Class instance to be used in the Request class.
        /// <param name="module">Instance of M9420Module</param>
        /// <param name="session">Instance of ApiSession</param>
        /// </summary>
        public void SetModuleInstance(Keysight.M9420.Modules.M9420Module module, ApiSession session)
        {
            // Must be called before any Configure, Update or GetIQData call. Those read mTRX, and
            // error reporting through ProcessError uses mSession, with no null check on either.
            mTRX = module;
            mSession = session;
        }

        #endregion

        #region Measurement Configurations
        /// <summary>
        /// Re-tunes only the analyzer: the center comes from the receiver frequency and the offset
        /// is forced to zero. All other request fields keep what earlier calls wrote.
        /// </summary>
        public void ConfigureSetVsaFrequency()
        {

            // Configure Source Center frequency and Offset frequencies
            this.PowerServoRequest.VsaCenterFreq = mTRX.M9420Receiver.Frequency;
            this.PowerServoRequest.VsaOffsetFreq = 0.0;
        }


        /// <summary>
        /// Re-tunes only the generator: the center comes from the source frequency and the offset
        /// from the source's baseband frequency. Other fields are untouched.
        /// </summary>
        public void ConfigureSetVsgFrequency()
        {
            // Configure Source Center frequency and Offset frequencies
            this.PowerServoRequest.VsgCenterFreq = mTRX.M9420Source.Frequency;
            this.PowerServoRequest.VsgOffsetFreq = mTRX.M9420Source.BasebandFreqency;
        }
        /// <summary>
        /// Get module's Manufacturer, Serial Number, Model Name and Firmeare Revision
        /// </summary>
        /// <param name="serialNumber">Module serial number.</param>
        /// <param name="manufacturer">Module Manufacturer.</param>
        /// <param name="model">Module Model number.</param>
        /// <param name="FirmwareRevision">Module Firmware Revision</param>
        public void GetModuleInformation(ref string serialNumber, ref string manufacturer, ref string model, ref string FirmwareRevision)
        {
            // Read MTRX instrument information
            Transceiver trx = null;
            try
            {
                // Opens its own transceiver handle for this chassis and slot instead of going
                // through the physics layer. The finally block disposes the handle whether the
                // reads succeed or fail.
                trx = ModuleUtility.CreateTransceiver(mChassisNumber, mSlotNumber);
                serialNumber = trx.SerialNumber;
                model = trx.ModelNumber;

                // The manufacturer is a fixed string; it is not read from the hardware.
                manufacturer = "Keysight Technologies";

                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(
                    "SOFTWARE\\Keysight\\MTRX"))
                {
                    // If the registry key is missing, FirmwareRevision keeps the caller's value.
                    // If the value exists but is not a string, the as-cast sets FirmwareRevision
                    // to null.
                    if (key != null)
                    {
                        object o = key.GetValue("FirmwareVersion");
                        FirmwareRevision = o as string;
                    }
                }
                // LED status is written as 0 and then 1, so the final state is 1.
                trx.SetLEDStatus(0);
                trx.SetLEDStatus(1);
            }
            catch (Exception err)
            {
                // Any failure, including registry access or the LED writes, is rethrown with a
                // generic message and the original as InnerException.
                throw new Exception("Error while reading module information", err);
            }
            finally
            {
                if (trx != null)
                    trx.Dispose();
            }
        }

        /// <summary>
        /// Configure ACPR measurement settings.
        /// </summary>
        private void ConfigureMeasureAcpr()
        {
            // Setup which measurements to run/compute in physics layer  Acpr
            this.PowerServoRequest.MeasurementActives |= Agilent.SAPhysics.PowerServo.MeasurementActives.ACPR;

            // Configure Source Center frequency and Offset frequencies
            this.PowerServoRequest.VsaOffsetFreq = 0.0;
            // The ACPR flag was ORed in above, so flags raised by other measurements in the same
            // pass stay set. The analyzer is tuned to the receiver frequency with zero offset, and
            // later entries in the pass may overwrite both.
            this.PowerServoRequest.VsaCenterFreq = mTRX.M9420Receiver.Frequency;

            // FFT mode takes window shape and length from the shared FFTAcquisition settings.
            // Power mode sets only the mode. Spectrum and every other mode throw here, although
            // the harmonics setup accepts Spectrum.
            switch (mTRX.Acpr.AcquisitionMode)
            {
                case AcquisitionMode.FFT:
                    this.PowerServoRequest.ACPRAcquisitionInfo.AcquisitionMode = Agilent.SAPhysics.PowerServo.AcquisitionMode.FFT;
                    this.PowerServoRequest.ACPRAcquisitionInfo.FFTWindowShape = FftWindowShapeTransform(this.mTRX.FFTAcquisition.WindowShape);
                    this.PowerServoRequest.ACPRAcquisitionInfo.FftLength = FftWindowLengthTransform(this.mTRX.FFTAcquisition.Length);
                    break;
                case AcquisitionMode.Power:
                    this.PowerServoRequest.ACPRAcquisitionInfo.AcquisitionMode = Agilent.SAPhysics.PowerServo.AcquisitionMode.POWERACQ;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Unsupported Measurement Acquisition Mode: " + Description.GetAttribute(mTRX.Acpr.AcquisitionMode));
            }
            // One ChannelInfo is created per entry in the first dimension of OffsetFrequency.
            // Span, Duration, ChannelFilterAlpha, ChannelFilterBandwidth and ChannelFilterShape
            // are read at the same index, so each must hold at least that many entries. With two
            // offsets, Channels gets two entries built from element 0 and element 1 of every
            // array.
            int channelsCount = this.mTRX.Acpr.OffsetFrequency.GetLength(0);
            // A new array replaces the previous channel list, so channels from an earlier ACPR
            // setup with more offsets do not remain.
            this.PowerServoRequest.ACPRAcquisitionInfo.Channels = new Agilent.SAPhysics.PowerServo.ChannelInfo[channelsCount];
            for (int i = 0; i < channelsCount; ++i)
            {
                this.PowerServoRequest.ACPRAcquisitionInfo.Channels[i] = new Agilent.SAPhysics.PowerServo.ChannelInfo();
                this.PowerServoRequest.ACPRAcquisitionInfo.Channels[i].OffsetFrequency = this.mTRX.Acpr.OffsetFrequency[i];
                this.PowerServoRequest.ACPRAcquisitionInfo.Channels[i].IFBW = this.mTRX.Acpr.Span[i];
                this.PowerServoRequest.ACPRAcquisitionInfo.Channels[i].AcquistionTime = this.mTRX.Acpr.Duration[i];
                this.PowerServoRequest.ACPRAcquisitionInfo.Channels[i].FilterAlpha = this.mTRX.Acpr.ChannelFilterAlpha[i];
                this.PowerServoRequest.ACPRAcquisitionInfo.Channels[i].FilterBw = this.mTRX.Acpr.ChannelFilterBandwidth[i];
                this.PowerServoRequest.ACPRAcquisitionInfo.Channels[i].FilterType = ChannelFilterShapeTransform(this.mTRX.Acpr.ChannelFilterShape[i]);
            }
            // Averaging count and the reference-power choice are written once for all channels,
            // after the per-channel loop.
            this.PowerServoRequest.AcprAvgNum = this.mTRX.Acpr.AveragingNumber;
            this.PowerServoRequest.UseChanPwrForRef = this.mTRX.Acpr.UseChanPwrForRef;
        }

        /// <summary>
        /// Configures harmonics. It raises the HARMONIC flag and tunes the analyzer to the
        /// fundamental frequency rather than the receiver frequency. It also caps the harmonic
        /// count and copies acquisition settings from whichever shared acquisition object matches
        /// the harmonics acquisition mode.
        /// </summary>
        private void ConfigureMeasureHarmonics()
        {
            // Setup which measurements to run/compute in physics layer Harmonic
            this.PowerServoRequest.MeasurementActives |= Agilent.SAPhysics.PowerServo.MeasurementActives.HARMONIC;

            // Configure Source Center frequency and Offset frequencies
            this.PowerServoRequest.VsaOffsetFreq = 0.0;
            this.PowerServoRequest.VsaCenterFreq = mTRX.Harmonics.FundamentalFrequency;
            this.PowerServoRequest.MaxHarmNum = (ushort)mTRX.Harmonics.MaximumHarmonicsNumber;

            switch (mTRX.Harmonics.AcquisitionMode)
            {
                // Every branch writes into Channels[0] of HarmonicAcquisitionInfo. This class
                // never allocates that array, so it must already exist on the request.
                case AcquisitionMode.FFT:
                    this.PowerServoRequest.HarmonicAcquisitionInfo.AcquisitionMode = Agilent.SAPhysics.PowerServo.AcquisitionMode.FFT;
                    this.PowerServoRequest.HarmonicAcquisitionInfo.FFTWindowShape = FftWindowShapeTransform(this.mTRX.FFTAcquisition.WindowShape);
                    this.PowerServoRequest.HarmonicAcquisitionInfo.FftLength = FftWindowLengthTransform(this.mTRX.FFTAcquisition.Length);
                    // IF bandwidth is the sample rate divided by 1.25: a 200e6 sample rate gives
                    // 160e6. The same ratio is used in the power servo, IQ and FFT setups, and in
                    // reverse for the sample-rate limit in GetHWCapability.
                    this.PowerServoRequest.HarmonicAcquisitionInfo.Channels[0].IFBW = this.mTRX.FFTAcquisition.SampleRate / 1.25;
                    this.PowerServoRequest.HarmonicAcquisitionInfo.Channels[0].AcquistionTime = this.mTRX.FFTAcquisition.Duration;
                    this.PowerServoRequest.HarmonicAcquisitionInfo.Channels[0].FilterAlpha = this.mTRX.FFTAcquisition.ChannelFilter.Alpha;
                    this.PowerServoRequest.HarmonicAcquisitionInfo.Channels[0].FilterBw = this.mTRX.FFTAcquisition.ChannelFilter.Bandwidth;
                    this.PowerServoRequest.HarmonicAcquisitionInfo.Channels[0].FilterType = ChannelFilterShapeTransform(this.mTRX.FFTAcquisition.ChannelFilter.Shape);
                    break;
                case AcquisitionMode.Power:
                    this.PowerServoRequest.HarmonicAcquisitionInfo.AcquisitionMode = Agilent.SAPhysics.PowerServo.AcquisitionMode.POWERACQ;
                    // Power mode reads the shared PowerAcquisition settings and uses its baseband
                    // frequency as the channel offset.
                    this.PowerServoRequest.HarmonicAcquisitionInfo.Channels[0].OffsetFrequency = this.mTRX.PowerAcquisition.BasebandFrequency;
                    this.PowerServoRequest.HarmonicAcquisitionInfo.Channels[0].IFBW = this.mTRX.PowerAcquisition.Bandwidth;
                    this.PowerServoRequest.HarmonicAcquisitionInfo.Channels[0].AcquistionTime = this.mTRX.PowerAcquisition.Duration;
                    this.PowerServoRequest.HarmonicAcquisitionInfo.Channels[0].FilterAlpha = this.mTRX.PowerAcquisition.ChannelFilter.Alpha;
                    this.PowerServoRequest.HarmonicAcquisitionInfo.Channels[0].FilterBw = this.mTRX.PowerAcquisition.ChannelFilter.Bandwidth;
                    this.PowerServoRequest.HarmonicAcquisitionInfo.Channels[0].FilterType = ChannelFilterShapeTransform(this.mTRX.PowerAcquisition.ChannelFilter.Shape);
                    break;
                // Spectrum mode uses resolution bandwidth, span, averaging and window shape from
                // SpectrumAcquisition. This branch does not set channel filter fields.
                case AcquisitionMode.Spectrum:
                    this.PowerServoRequest.HarmonicAcquisitionInfo.AcquisitionMode = Agilent.SAPhysics.PowerServo.AcquisitionMode.SPECTRUM;
                    this.PowerServoRequest.HarmonicAcquisitionInfo.Channels[0].OffsetFrequency = this.mTRX.SpectrumAcquisition.BasebandFrequency;
                    this.PowerServoRequest.HarmonicAcquisitionInfo.SpectrumRbw = this.mTRX.SpectrumAcquisition.ResolutionBandwidth;
                    this.PowerServoRequest.HarmonicAcquisitionInfo.SpectrumSpan = this.mTRX.SpectrumAcquisition.Span;
                    Agilent.SAPhysics.PowerServo.SpectrumAveragesType averagesType;
                    // Maps each averaging type one-to-one onto the physics enum. Any other value
                    // throws before any averaging field is written.
                    switch (this.mTRX.SpectrumAcquisition.Averaging.AveragingType)
                    {
                        case SpectrumAveragingTypes.Off:
                            averagesType = Agilent.SAPhysics.PowerServo.SpectrumAveragesType.Average_Off;
                            break;
                        case SpectrumAveragingTypes.CountedPeak:
                            averagesType = Agilent.SAPhysics.PowerServo.SpectrumAveragesType.Average_CountedPeak;
                            break;
                        case SpectrumAveragingTypes.CountedRms:
                            averagesType = Agilent.SAPhysics.PowerServo.SpectrumAveragesType.Average_CountedRms;
                            break;
                        case SpectrumAveragingTypes.TimePeak:
                            averagesType = Agilent.SAPhysics.PowerServo.SpectrumAveragesType.Average_TimedPeak;
                            break;
                        case SpectrumAveragingTypes.TimeRms:
                            averagesType = Agilent.SAPhysics.PowerServo.SpectrumAveragesType.Average_TimedRms;
                            break;
                        default:
                            throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                                "Unsupported AveragingType.");
                    }
                    this.PowerServoRequest.HarmonicAcquisitionInfo.SpectrumAvgType = averagesType;
                    this.PowerServoRequest.HarmonicAcquisitionInfo.SpectrumAvgNum = this.mTRX.SpectrumAcquisition.Averaging.Count;
                    this.PowerServoRequest.HarmonicAcquisitionInfo.SpectrumAvgTime = this.mTRX.SpectrumAcquisition.Averaging.Duration;
                    this.PowerServoRequest.HarmonicAcquisitionInfo.SpectrumFftOverlap = this.mTRX.SpectrumAcquisition.Averaging.Overlap;
                    this.PowerServoRequest.HarmonicAcquisitionInfo.FFTWindowShape = FftWindowShapeTransform(this.mTRX.SpectrumAcquisition.FftWindowShape);
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Unsupported Measurement Acquisition Mode: " + Description.GetAttribute(mTRX.Harmonics.AcquisitionMode));
            }
        }

        /// <summary>
        /// Configures the power servo. It raises the POWERSERVO flag and points the request at the
        /// shared front-end setup object. It then copies target, output, margin, limit and headroom
        /// values from the module and arms m_UpdateSourcePowerLevel, so UpdateHarewareInformation
        /// later writes the servoed source levels back.
        /// </summary>
        private void ConfigureMeasurePowerServo()
        {
            // Setup which measurements to run/compute in physics layer PowerServo
            this.PowerServoRequest.MeasurementActives |= Agilent.SAPhysics.PowerServo.MeasurementActives.POWERSERVO;

            // Configure Source Center frequency and Offset frequencies
            this.PowerServoRequest.VsaOffsetFreq = 0.0;

            // This is the same ModularFrontEndSetup instance that ConfigureSetupVsa fills. When
            // SetupVsa runs earlier in the same ConfigureMeasurement pass, its nominal power,
            // crest factor, mixer offset and ranging mode carry into the servo.
            this.PowerServoRequest.FrontEndSetup = this.m_ModularFrontEndSetup;
            // TargetPout is taken from the servo's InputPower property. The fields are paired as
            // written here, not by matching names.
            this.PowerServoRequest.TargetPout = this.mTRX.PowerServo.InputPower;
            this.PowerServoRequest.OutputPower = this.mTRX.PowerServo.OutputPower;
            this.PowerServoRequest.PoutMargin = this.mTRX.PowerServo.OutputPowerMargin;
            this.PowerServoRequest.OutputMaxLimit = this.mTRX.PowerServo.MaximumOutputPower;
            this.PowerServoRequest.PowerServoHeadRoom = this.mTRX.PowerServo.PowerServoHeadRoom;
            // Only FFT and Power modes are accepted. FFT also arms m_UpdateFFTAcqusition, so the
            // actual FFT size is copied back after the run.
            switch (mTRX.PowerServo.AcquisitionMode)
            {
                case AcquisitionMode.FFT:
                    this.PowerServoRequest.PowerServoAcquisitionInfo.AcquisitionMode = Agilent.SAPhysics.PowerServo.AcquisitionMode.FFT;
                    this.PowerServoRequest.PowerServoAcquisitionInfo.FFTWindowShape = FftWindowShapeTransform(this.mTRX.FFTAcquisition.WindowShape);
                    this.PowerServoRequest.PowerServoAcquisitionInfo.FftLength = FftWindowLengthTransform(this.mTRX.FFTAcquisition.Length);
                    this.PowerServoRequest.PowerServoAcquisitionInfo.Channels[0].IFBW = this.mTRX.FFTAcquisition.SampleRate / 1.25;
                    this.PowerServoRequest.PowerServoAcquisitionInfo.Channels[0].AcquistionTime = this.mTRX.FFTAcquisition.Duration;
                    this.PowerServoRequest.PowerServoAcquisitionInfo.Channels[0].FilterAlpha = this.mTRX.FFTAcquisition.ChannelFilter.Alpha;
                    this.PowerServoRequest.PowerServoAcquisitionInfo.Channels[0].FilterBw = this.mTRX.FFTAcquisition.ChannelFilter.Bandwidth;
                    this.PowerServoRequest.PowerServoAcquisitionInfo.Channels[0].FilterType = ChannelFilterShapeTransform(this.mTRX.FFTAcquisition.ChannelFilter.Shape);
                    this.m_UpdateFFTAcqusition = true;
                    break;
                case AcquisitionMode.Power:
                    this.PowerServoRequest.PowerServoAcquisitionInfo.AcquisitionMode = Agilent.SAPhysics.PowerServo.AcquisitionMode.POWERACQ;
                    this.PowerServoRequest.PowerServoAcquisitionInfo.Channels[0].OffsetFrequency = this.mTRX.PowerAcquisition.BasebandFrequency;
                    this.PowerServoRequest.PowerServoAcquisitionInfo.Channels[0].IFBW = this.mTRX.PowerAcquisition.Bandwidth;
                    this.PowerServoRequest.PowerServoAcquisitionInfo.Channels[0].AcquistionTime = this.mTRX.PowerAcquisition.Duration;
                    this.PowerServoRequest.PowerServoAcquisitionInfo.Channels[0].FilterAlpha = this.mTRX.PowerAcquisition.ChannelFilter.Alpha;
                    this.PowerServoRequest.PowerServoAcquisitionInfo.Channels[0].FilterBw = this.mTRX.PowerAcquisition.ChannelFilter.Bandwidth;
                    this.PowerServoRequest.PowerServoAcquisitionInfo.Channels[0].FilterType = ChannelFilterShapeTransform(this.mTRX.PowerAcquisition.ChannelFilter.Shape);
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Unsupported Measurement Acquisition Mode: " + Description.GetAttribute(this.mTRX.PowerServo.AcquisitionMode));
            }
            this.m_UpdateSourcePowerLevel = true;
            // Plain assignment that hands baseband power to the servo. Because PowerServo follows
            // SetupVsg in the enabled list, this replaces a LeaveRFBlockBlankPowerToPowerServo bit
            // that ConfigureSetupVsg added in the same pass.
            this.PowerServoRequest.BasebandPowerMode = Agilent.SAPhysics.PowerServo.BasebandPowerMode.LeaveBasebandPowerToPowerServo;
        }

        /// <summary>
        /// Translates the receiver's acquisition trigger, external trigger, RF-burst trigger and
        /// trigger routing into the request. External-trigger mode, edge and termination are mapped
        /// and written even when the acquisition trigger is Immediate, so an unsupported value
        /// there throws in any mode. RF-burst values are written after the external ones and
        /// replace them when the source is RF burst.
        /// </summary>
        private void ConfigureReceiverTrigger()
        {
            Agilent.Physics.TriggerSource physicsTriggerSourceReceiver = Agilent.Physics.TriggerSource.TriggerSourceModeImmediate;

            // Starts from Immediate. External maps the ten trigger sources one-to-one onto the
            // physics list, RFBurst selects the burst source, and any other mode throws.
            switch (this.mTRX.M9420Receiver.AcquisitionTrigger.Mode)
            {
                case AcquisitionTriggeringModes.Immediate:
                    physicsTriggerSourceReceiver = Agilent.Physics.TriggerSource.TriggerSourceModeImmediate;
                    break;
                case AcquisitionTriggeringModes.External:
                    switch (this.mTRX.M9420Receiver.ExternalTrigger.Source)
                    {
                        case TriggersEnum.FrontPanelTrigger:
                            physicsTriggerSourceReceiver = Agilent.Physics.TriggerSource.TriggerSourceModeExternal1;
                            break;
                        case TriggersEnum.InternalTrigger:
                            physicsTriggerSourceReceiver = Agilent.Physics.TriggerSource.TriggerSourceModePxiInternal;
                            break;
                        case TriggersEnum.PXITrigger0:
                            physicsTriggerSourceReceiver = Agilent.Physics.TriggerSource.TriggerSourceModePxi0;
                            break;
                        case TriggersEnum.PXITrigger1:
                            physicsTriggerSourceReceiver = Agilent.Physics.TriggerSource.TriggerSourceModePxi1;
                            break;
                        case TriggersEnum.PXITrigger2:
                            physicsTriggerSourceReceiver = Agilent.Physics.TriggerSource.TriggerSourceModePxi2;
                            break;
                        case TriggersEnum.PXITrigger3:
                            physicsTriggerSourceReceiver = Agilent.Physics.TriggerSource.TriggerSourceModePxi3;
                            break;
                        case TriggersEnum.PXITrigger4:
                            physicsTriggerSourceReceiver = Agilent.Physics.TriggerSource.TriggerSourceModePxi4;
                            break;
                        case TriggersEnum.PXITrigger5:
                            physicsTriggerSourceReceiver = Agilent.Physics.TriggerSource.TriggerSourceModePxi5;
                            break;
                        case TriggersEnum.PXITrigger6:
                            physicsTriggerSourceReceiver = Agilent.Physics.TriggerSource.TriggerSourceModePxi6;
                            break;
                        case TriggersEnum.PXITrigger7:
                            physicsTriggerSourceReceiver = Agilent.Physics.TriggerSource.TriggerSourceModePxi7;
                            break;

                        // same source can't use as internal and external trigger source.
                        default:
                            throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError, "Unsupported ExternalTrigger source: "
                                + Description.GetAttribute(this.mTRX.M9420Receiver.ExternalTrigger.Source));
                    }
                    break;
                case AcquisitionTriggeringModes.RFBurst:
                    physicsTriggerSourceReceiver = Agilent.Physics.TriggerSource.TriggerSourceModeRfBurst;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError, "Unsupported AcquisitionTrigger Mode");
            }


            this.PowerServoRequest.TriggerSource = physicsTriggerSourceReceiver;
            this.PowerServoRequest.TriggerDelay = this.mTRX.M9420Receiver.AcquisitionTrigger.Delay;
            this.PowerServoRequest.TriggerTimeout = this.mTRX.M9420Receiver.AcquisitionTrigger.Timeout;
            // Starts from auto-trigger, but each recognised timeout mode is assigned explicitly
            // and unknown values throw. The source-side mapping in ConfigureSourceExternalTrigger
            // falls back instead.
            Agilent.SAPhysics.PowerServo.TriggerTimeoutMode triggerTimeoutMode = Agilent.SAPhysics.PowerServo.TriggerTimeoutMode.TimeoutModeAutoTriggerOnTimeout;
            switch (this.mTRX.M9420Receiver.AcquisitionTrigger.TimeoutMode)
            {
                case AcquisitionTriggerTimeoutModes.WaitInfinite:
                    triggerTimeoutMode = Agilent.SAPhysics.PowerServo.TriggerTimeoutMode.TimeoutModeWaitInfinite;
                    break;
                case AcquisitionTriggerTimeoutModes.TimeoutAbort:
                    triggerTimeoutMode = Agilent.SAPhysics.PowerServo.TriggerTimeoutMode.TimeoutModeAbort;
                    break;
                case AcquisitionTriggerTimeoutModes.AutoTriggerOnTimeout:
                    triggerTimeoutMode = Agilent.SAPhysics.PowerServo.TriggerTimeoutMode.TimeoutModeAutoTriggerOnTimeout;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Unsupported AcquisitionTriggerTimeoutModes");
            }

            this.PowerServoRequest.TriggerTimeoutMode = triggerTimeoutMode;
            // Obtain External Trigger settings
            this.PowerServoRequest.TriggerEnabled = this.mTRX.M9420Receiver.ExternalTrigger.Enabled;
            this.PowerServoRequest.TriggerHoldoff = this.mTRX.M9420Receiver.ExternalTrigger.Duration;
            this.PowerServoRequest.TriggerLevel = this.mTRX.M9420Receiver.ExternalTrigger.Threshold;

            // Level and Pulse map directly. No separate burst mode is read, so the RF-burst path
            // also uses this external trigger mode.
            Agilent.SAPhysics.PowerServo.TriggerMode physicsTriggerMode = Agilent.SAPhysics.PowerServo.TriggerMode.Level;
            switch (this.mTRX.M9420Receiver.ExternalTrigger.Mode)
            {
                case TriggerMode.Level:
                    physicsTriggerMode = Agilent.SAPhysics.PowerServo.TriggerMode.Level;
                    break;
                case TriggerMode.Pulse:
                    physicsTriggerMode = Agilent.SAPhysics.PowerServo.TriggerMode.Pulse;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Unsupported ExternalTrigger Mode");

            }
            this.PowerServoRequest.TriggerInputMode = physicsTriggerMode;


            // The slope is first taken from the external trigger edge. For RF burst it is
            // recomputed from the burst trigger edge below and written a second time.
            Agilent.Physics.TriggerSlope physicsRfBurstTriggerSlope = Agilent.Physics.TriggerSlope.PositiveSlope; ;
            switch (mTRX.M9420Receiver.ExternalTrigger.Edge)
            {
                case Util.TriggerEdge.Rising:
                    physicsRfBurstTriggerSlope = Agilent.Physics.TriggerSlope.PositiveSlope;
                    break;
                case Util.TriggerEdge.Falling:
                    physicsRfBurstTriggerSlope = Agilent.Physics.TriggerSlope.NegativeSlope;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Unsupported ExternalTrigger Slope");
            }
            this.PowerServoRequest.TriggerSlope = physicsRfBurstTriggerSlope;



            // Termination comes only from the external trigger, including when the RF-burst source
            // is selected.
            Agilent.SAPhysics.PowerServo.TriggerTermination physicsRfBurstTriggerTermination = Agilent.SAPhysics.PowerServo.TriggerTermination.HighImpedance; ;
            switch (mTRX.M9420Receiver.ExternalTrigger.Termination)
            {
                case TriggerTermination.HighImpedance:
                    physicsRfBurstTriggerTermination = Agilent.SAPhysics.PowerServo.TriggerTermination.HighImpedance;
                    break;
                case TriggerTermination.FiftyOhm:
                    physicsRfBurstTriggerTermination = Agilent.SAPhysics.PowerServo.TriggerTermination.FiftyOhm;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Unsupported ExternalTrigger Termination");

            }
            this.PowerServoRequest.TriggerTermination = physicsRfBurstTriggerTermination;

            // RFBurst is sinked in external trigger obj
            if (physicsTriggerSourceReceiver == Agilent.Physics.TriggerSource.TriggerSourceModeRfBurst)
            {
                // Overwrites the enabled, holdoff and level values written above with the burst
                // trigger's values. Mode and termination keep the external trigger's values.
                this.PowerServoRequest.TriggerEnabled = this.mTRX.M9420Receiver.RFBurstTrigger.Enabled;
                this.PowerServoRequest.TriggerHoldoff = this.mTRX.M9420Receiver.RFBurstTrigger.Duration;
                this.PowerServoRequest.TriggerLevel = this.mTRX.M9420Receiver.RFBurstTrigger.Threshold;

                switch (mTRX.M9420Receiver.RFBurstTrigger.Edge)
                {
                    case TriggerEdge.Rising:
                        physicsRfBurstTriggerSlope = Agilent.Physics.TriggerSlope.PositiveSlope;
                        break;
                    case TriggerEdge.Falling:
                        physicsRfBurstTriggerSlope = Agilent.Physics.TriggerSlope.NegativeSlope;
                        break;
                    default:
                        throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                            "Unsupported RFBurst Trigger Slope");
                }
                this.PowerServoRequest.TriggerSlope = physicsRfBurstTriggerSlope;
            }

            // Glitch masks are set to zero on every call; no module setting feeds them.
            this.PowerServoRequest.TriggerGlitchMaskHigh = 0.0;
            this.PowerServoRequest.TriggerGlitchMaskLow = 0.0;

            Agilent.SAPhysics.PowerServo.TriggerRouteDestination physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerRouteDestination.None;
            // Routing the trigger out to a PXI line requires the external trigger source to be the
            // front panel. Destination PXITrigger3 with source PXITrigger1 throws, while the same
            // destination with source FrontPanelTrigger gives Pxi3.
            switch (mTRX.M9420Receiver.TriggerRouterDestination)
            {
                case TriggerRouterDestinationEnum.None:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerRouteDestination.None;
                    break;
                case TriggerRouterDestinationEnum.PXITrigger0:
                    if (mTRX.M9420Receiver.ExternalTrigger.Source != TriggersEnum.FrontPanelTrigger)
                    {
                        throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                            "M9420Receiver.ExternalTrigger.TriggerRouterDestination cannot PXI 0 ~ 7, when ExternalTrigger.Source is not FrontPanelTrigger");
                    }
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerRouteDestination.Pxi0;
                    break;
                case TriggerRouterDestinationEnum.PXITrigger1:
                    if (mTRX.M9420Receiver.ExternalTrigger.Source != TriggersEnum.FrontPanelTrigger)
                    {
                        throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                            "M9420Receiver.ExternalTrigger.TriggerRouterDestination cannot PXI 0 ~ 7, when ExternalTrigger.Source is not FrontPanelTrigger");
                    }
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerRouteDestination.Pxi1;
                    break;
                case TriggerRouterDestinationEnum.PXITrigger2:
                    if (mTRX.M9420Receiver.ExternalTrigger.Source != TriggersEnum.FrontPanelTrigger)
                    {
                        throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                            "M9420Receiver.ExternalTrigger.TriggerRouterDestination cannot PXI 0 ~ 7, when ExternalTrigger.Source is not FrontPanelTrigger");
                    }
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerRouteDestination.Pxi2;
                    break;
                case TriggerRouterDestinationEnum.PXITrigger3:
                    if (mTRX.M9420Receiver.ExternalTrigger.Source != TriggersEnum.FrontPanelTrigger)
                    {
                        throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                            "M9420Receiver.ExternalTrigger.TriggerRouterDestination cannot PXI 0 ~ 7, when ExternalTrigger.Source is not FrontPanelTrigger");
                    }
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerRouteDestination.Pxi3;
                    break;
                case TriggerRouterDestinationEnum.PXITrigger4:
                    if (mTRX.M9420Receiver.ExternalTrigger.Source != TriggersEnum.FrontPanelTrigger)
                    {
                        throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                            "M9420Receiver.ExternalTrigger.TriggerRouterDestination cannot PXI 0 ~ 7, when ExternalTrigger.Source is not FrontPanelTrigger");
                    }
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerRouteDestination.Pxi4;
                    break;
                case TriggerRouterDestinationEnum.PXITrigger5:
                    if (mTRX.M9420Receiver.ExternalTrigger.Source != TriggersEnum.FrontPanelTrigger)
                    {
                        throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                            "M9420Receiver.ExternalTrigger.TriggerRouterDestination cannot PXI 0 ~ 7, when ExternalTrigger.Source is not FrontPanelTrigger");
                    }
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerRouteDestination.Pxi5;
                    break;
                case TriggerRouterDestinationEnum.PXITrigger6:
                    if (mTRX.M9420Receiver.ExternalTrigger.Source != TriggersEnum.FrontPanelTrigger)
                    {
                        throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                            "M9420Receiver.ExternalTrigger.TriggerRouterDestination cannot PXI 0 ~ 7, when ExternalTrigger.Source is not FrontPanelTrigger");
                    }
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerRouteDestination.Pxi6;
                    break;
                case TriggerRouterDestinationEnum.PXITrigger7:
                    if (mTRX.M9420Receiver.ExternalTrigger.Source != TriggersEnum.FrontPanelTrigger)
                    {
                        throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                            "M9420Receiver.ExternalTrigger.TriggerRouterDestination cannot PXI 0 ~ 7, when ExternalTrigger.Source is not FrontPanelTrigger");
                    }
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerRouteDestination.Pxi7;
                    break;
                // Destinations other than None and PXI 0 to 7 throw here, including the second
                // front-panel line that the source side accepts.
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        string.Format("M9420Receiver.ExternalTrigger.TriggerRouterDestination cannot be {0}", mTRX.M9420Receiver.TriggerRouterDestination));

            }
            this.PowerServoRequest.TriggerRouteOutDestination = physicsTriggerOutRouteDestination;

            // While routing is active, the route input is External1 for a front-panel source and
            // Immediate for any other source, since all other cases only break. Because of the
            // check above, a non-None route already implies a front-panel source, so External1 is
            // what gets written.
            if (this.PowerServoRequest.TriggerRouteOutDestination != Agilent.SAPhysics.PowerServo.TriggerRouteDestination.None)
            {
                physicsTriggerSourceReceiver = Agilent.Physics.TriggerSource.TriggerSourceModeImmediate;
                switch (mTRX.M9420Receiver.ExternalTrigger.Source)
                {
                    case TriggersEnum.FrontPanelTrigger:
                        physicsTriggerSourceReceiver = Agilent.Physics.TriggerSource.TriggerSourceModeExternal1;
                        break;
                    case TriggersEnum.InternalTrigger:
                        break;
                    case TriggersEnum.PXITrigger0:
                        break;
                    case TriggersEnum.PXITrigger1:
                        break;
                    case TriggersEnum.PXITrigger2:
                        break;
                    case TriggersEnum.PXITrigger3:
                        break;
                    case TriggersEnum.PXITrigger4:
                        break;
                    case TriggersEnum.PXITrigger5:
                        break;
                    case TriggersEnum.PXITrigger6:
                        break;
                    case TriggersEnum.PXITrigger7:
                        break;
                    default:
                        break;
                }

                this.PowerServoRequest.TriggerRouteInSource = physicsTriggerSourceReceiver;

            }
        }

        /// <summary>
        /// Translates the source's external trigger, ARB restart flag and trigger routing into the
        /// Vsg fields of the request. Each field is written as soon as its value is mapped, so a
        /// throw partway through leaves the earlier Vsg fields updated.
        /// </summary>
        private void ConfigureSourceExternalTrigger()
        {
            // Obtain External Trigger settings
            this.PowerServoRequest.VsgTriggerEnabled = this.mTRX.M9420Source.ExternalTrigger.Enabled;
            this.PowerServoRequest.VsgTriggerDelay = this.mTRX.M9420Source.ExternalTrigger.TriggerDelay;
            this.PowerServoRequest.VsgTriggerHoldoff = this.mTRX.M9420Source.ExternalTrigger.Duration;
            this.PowerServoRequest.VsgTriggerLevel = this.mTRX.M9420Source.ExternalTrigger.Threshold;
            this.PowerServoRequest.VsgTriggerPulseWidth = this.mTRX.M9420Source.ExternalTrigger.PulseWidth;

            // Level and Pulse map directly onto the input mode; any other mode throws.
            Agilent.SAPhysics.PowerServo.TriggerMode physicsTriggerMode = Agilent.SAPhysics.PowerServo.TriggerMode.Level;
            switch (mTRX.M9420Source.ExternalTrigger.Mode)
            {
                case TriggerMode.Level:
                    physicsTriggerMode = Agilent.SAPhysics.PowerServo.TriggerMode.Level;
                    break;
                case TriggerMode.Pulse:
                    physicsTriggerMode = Agilent.SAPhysics.PowerServo.TriggerMode.Pulse;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Unsupported ExternalTrigger Mode");
            }
            this.PowerServoRequest.VsgTriggerInputMode = physicsTriggerMode;

            Agilent.Physics.TriggerSlope physicsTriggerSlope = Agilent.Physics.TriggerSlope.PositiveSlope;
            switch (mTRX.M9420Source.ExternalTrigger.Edge)
            {
                case TriggerEdge.Rising:
                    physicsTriggerSlope = Agilent.Physics.TriggerSlope.PositiveSlope;
                    break;
                case TriggerEdge.Falling:
                    physicsTriggerSlope = Agilent.Physics.TriggerSlope.NegativeSlope;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Unsupported ExternalTrigger Slope");
            }
            this.PowerServoRequest.VsgTriggerSlope = physicsTriggerSlope;

            // The source uses the CRFS trigger source enum, not the receiver's TriggerSource enum.
            // The ten recognised sources map one-to-one and others throw.
            Agilent.Physics.CRFSTriggerSource physicsTriggerSource = Agilent.Physics.CRFSTriggerSource.CRFSTriggerSource_None;
            switch (mTRX.M9420Source.ExternalTrigger.Source)
            {
                case TriggersEnum.FrontPanelTrigger:
                    physicsTriggerSource = Agilent.Physics.CRFSTriggerSource.CRFSTriggerSource_External1;
                    break;
                case TriggersEnum.InternalTrigger:
                    physicsTriggerSource = Agilent.Physics.CRFSTriggerSource.CRFSTriggerSource_PxiInternal;
                    break;
                case TriggersEnum.PXITrigger0:
                    physicsTriggerSource = Agilent.Physics.CRFSTriggerSource.CRFSTriggerSource_Pxi0;
                    break;
                case TriggersEnum.PXITrigger1:
                    physicsTriggerSource = Agilent.Physics.CRFSTriggerSource.CRFSTriggerSource_Pxi1;
                    break;
                case TriggersEnum.PXITrigger2:
                    physicsTriggerSource = Agilent.Physics.CRFSTriggerSource.CRFSTriggerSource_Pxi2;
                    break;
                case TriggersEnum.PXITrigger3:
                    physicsTriggerSource = Agilent.Physics.CRFSTriggerSource.CRFSTriggerSource_Pxi3;
                    break;
                case TriggersEnum.PXITrigger4:
                    physicsTriggerSource = Agilent.Physics.CRFSTriggerSource.CRFSTriggerSource_Pxi4;
                    break;
                case TriggersEnum.PXITrigger5:
                    physicsTriggerSource = Agilent.Physics.CRFSTriggerSource.CRFSTriggerSource_Pxi5;
                    break;
                case TriggersEnum.PXITrigger6:
                    physicsTriggerSource = Agilent.Physics.CRFSTriggerSource.CRFSTriggerSource_Pxi6;
                    break;
                case TriggersEnum.PXITrigger7:
                    physicsTriggerSource = Agilent.Physics.CRFSTriggerSource.CRFSTriggerSource_Pxi7;
                    break;

                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Unsupported ExternalTrigger source: "
                        + Description.GetAttribute(this.mTRX.M9420Source.ExternalTrigger.Source));
            }
            this.PowerServoRequest.VsgTriggerSource = physicsTriggerSource;



            Agilent.SAPhysics.PowerServo.TriggerTermination physicsTriggerTermination = Agilent.SAPhysics.PowerServo.TriggerTermination.HighImpedance; ;
            switch (mTRX.M9420Source.ExternalTrigger.Termination)
            {
                case TriggerTermination.HighImpedance:
                    physicsTriggerTermination = Agilent.SAPhysics.PowerServo.TriggerTermination.HighImpedance;
                    break;
                case TriggerTermination.FiftyOhm:
                    physicsTriggerTermination = Agilent.SAPhysics.PowerServo.TriggerTermination.FiftyOhm;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Unsupported ExternalTrigger Termination");

            }
            this.PowerServoRequest.VsgTriggerTermination = physicsTriggerTermination;


            this.PowerServoRequest.VsgTriggerTimeout = mTRX.M9420Source.ExternalTrigger.Timeout;

            // Unlike the other mappings in this class, an unrecognised timeout mode falls back to
            // Abort instead of throwing.
            Agilent.SAPhysics.PowerServo.TriggerTimeoutMode physicsTriggerTimeoutMode = Agilent.SAPhysics.PowerServo.TriggerTimeoutMode.TimeoutModeAbort;
            switch (mTRX.M9420Source.ExternalTrigger.TimeoutMode)
            {
                case TriggerTimeoutMode.TimeoutAbort:
                    physicsTriggerTimeoutMode = Agilent.SAPhysics.PowerServo.TriggerTimeoutMode.TimeoutModeAbort;
                    break;
                case TriggerTimeoutMode.WaitInfinite:
                    physicsTriggerTimeoutMode = Agilent.SAPhysics.PowerServo.TriggerTimeoutMode.TimeoutModeWaitInfinite;
                    break;
                case TriggerTimeoutMode.AutoTriggerOnTimeout:
                    physicsTriggerTimeoutMode = Agilent.SAPhysics.PowerServo.TriggerTimeoutMode.TimeoutModeAutoTriggerOnTimeout;
                    break;
                default:
                    physicsTriggerTimeoutMode = Agilent.SAPhysics.PowerServo.TriggerTimeoutMode.TimeoutModeAbort;
                    break;
            }
            this.PowerServoRequest.VsgTriggerTimeoutMode = physicsTriggerTimeoutMode;

            // A non-zero delay in Level mode is rejected only when the trigger is enabled; a
            // disabled trigger may carry any delay. The check runs after the Vsg trigger fields
            // are already written.
            if (mTRX.M9420Source.ExternalTrigger.Enabled && mTRX.M9420Source.ExternalTrigger.TriggerDelay != 0.0 && mTRX.M9420Source.ExternalTrigger.Mode == TriggerMode.Level)
            {
                throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                    "M9420Source.ExternalTrigger.TriggerDelay cannot be non zero when M9420Source.ExternalTrigger.Mode = TriggerMode.Level");
            }


            // ARB restart is copied here as well as being read by ConfigureSetupVsg to choose the
            // next-trigger action.
            this.PowerServoRequest.ArbRestart = mTRX.M9420Source.ArbRestart;

            Agilent.SAPhysics.PowerServo.TriggerRouteDestination physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerRouteDestination.None;
            // FrontPanelTrigger2 is accepted only when the trigger source is a PXI line, and PXI
            // destinations need the front-panel source, the reverse rule. Source PXITrigger2 with
            // destination FrontPanelTrigger2 gives FP, while source FrontPanelTrigger with the
            // same destination throws.
            switch (mTRX.M9420Source.TriggerRouterDestination)
            {
                case TriggerRouterDestinationEnum.None:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerRouteDestination.None;
                    break;
                case TriggerRouterDestinationEnum.FrontPanelTrigger2:
                    if (mTRX.M9420Source.ExternalTrigger.Source == TriggersEnum.FrontPanelTrigger || mTRX.M9420Source.ExternalTrigger.Source == TriggersEnum.InternalTrigger)
                    {
                        throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                            "M9420Source.ExternalTrigger.TriggerRouterDestination cannot FrontPanelTrigger2, when ExternalTrigger.Source is not PXI 0 ~ 7");
                    }
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerRouteDestination.FP;
                    break;
                case TriggerRouterDestinationEnum.PXITrigger0:
                    if (mTRX.M9420Source.ExternalTrigger.Source != TriggersEnum.FrontPanelTrigger)
                    {
                        throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                            "M9420Source.ExternalTrigger.TriggerRouterDestination cannot PXI 0 ~ 7, when ExternalTrigger.Source is not FrontPanelTrigger");
                    }
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerRouteDestination.Pxi0;
                    break;
                case TriggerRouterDestinationEnum.PXITrigger1:
                    if (mTRX.M9420Source.ExternalTrigger.Source != TriggersEnum.FrontPanelTrigger)
                    {
                        throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                            "M9420Source.ExternalTrigger.TriggerRouterDestination cannot PXI 0 ~ 7, when ExternalTrigger.Source is not FrontPanelTrigger");
                    }
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerRouteDestination.Pxi1;
                    break;
                case TriggerRouterDestinationEnum.PXITrigger2:
                    if (mTRX.M9420Source.ExternalTrigger.Source != TriggersEnum.FrontPanelTrigger)
                    {
                        throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                            "M9420Source.ExternalTrigger.TriggerRouterDestination cannot PXI 0 ~ 7, when ExternalTrigger.Source is not FrontPanelTrigger");
                    }
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerRouteDestination.Pxi2;
                    break;
                case TriggerRouterDestinationEnum.PXITrigger3:
                    if (mTRX.M9420Source.ExternalTrigger.Source != TriggersEnum.FrontPanelTrigger)
                    {
                        throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                            "M9420Source.ExternalTrigger.TriggerRouterDestination cannot PXI 0 ~ 7, when ExternalTrigger.Source is not FrontPanelTrigger");
                    }
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerRouteDestination.Pxi3;
                    break;
                case TriggerRouterDestinationEnum.PXITrigger4:
                    if (mTRX.M9420Source.ExternalTrigger.Source != TriggersEnum.FrontPanelTrigger)
                    {
                        throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                            "M9420Source.ExternalTrigger.TriggerRouterDestination cannot PXI 0 ~ 7, when ExternalTrigger.Source is not FrontPanelTrigger");
                    }
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerRouteDestination.Pxi4;
                    break;
                case TriggerRouterDestinationEnum.PXITrigger5:
                    if (mTRX.M9420Source.ExternalTrigger.Source != TriggersEnum.FrontPanelTrigger)
                    {
                        throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                            "M9420Source.ExternalTrigger.TriggerRouterDestination cannot PXI 0 ~ 7, when ExternalTrigger.Source is not FrontPanelTrigger");
                    }
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerRouteDestination.Pxi5;
                    break;
                case TriggerRouterDestinationEnum.PXITrigger6:
                    if (mTRX.M9420Source.ExternalTrigger.Source != TriggersEnum.FrontPanelTrigger)
                    {
                        throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                            "M9420Source.ExternalTrigger.TriggerRouterDestination cannot PXI 0 ~ 7, when ExternalTrigger.Source is not FrontPanelTrigger");
                    }
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerRouteDestination.Pxi6;
                    break;
                case TriggerRouterDestinationEnum.PXITrigger7:
                    if (mTRX.M9420Source.ExternalTrigger.Source != TriggersEnum.FrontPanelTrigger)
                    {
                        throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                            "M9420Source.ExternalTrigger.TriggerRouterDestination cannot PXI 0 ~ 7, when ExternalTrigger.Source is not FrontPanelTrigger");
                    }
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerRouteDestination.Pxi7;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        string.Format("M9420Source.ExternalTrigger.TriggerRouterDestination cannot be {0}", mTRX.M9420Source.TriggerRouterDestination));
            }
            this.PowerServoRequest.VsgTriggerRouteOutDestination = physicsTriggerOutRouteDestination;


        }
        /// <summary>
        /// Fills the three trigger outputs that Inital creates, from SynchronizationOutputTrigger,
        /// SynchronizationOutputTrigger2 and SynchronizationOutputTrigger3 in index order. Each
        /// block maps marker, destination, enable, mode, polarity, pulse width and sync type,
        /// reusing the same local variables after resetting them. Outputs 0 and 1 share error
        /// texts, while output 2's texts name the third trigger.
        /// </summary>
        private void ConfigureSourceTrigger()
        {
            // Markers None and One to Four map onto the physics marker values; any other value
            // throws before output 0 is touched.
            Agilent.SAPhysics.PowerServo.SigGenMarker physicsMarker = Agilent.SAPhysics.PowerServo.SigGenMarker.None;
            switch (mTRX.M9420Source.SynchronizationOutputTrigger.MarkerValue)
            {
                case Marker.None:
                    physicsMarker = Agilent.SAPhysics.PowerServo.SigGenMarker.None;
                    break;
                case Marker.One:
                    physicsMarker = Agilent.SAPhysics.PowerServo.SigGenMarker.One;
                    break;
                case Marker.Two:
                    physicsMarker = Agilent.SAPhysics.PowerServo.SigGenMarker.Two;
                    break;
                case Marker.Three:
                    physicsMarker = Agilent.SAPhysics.PowerServo.SigGenMarker.Three;
                    break;
                case Marker.Four:
                    physicsMarker = Agilent.SAPhysics.PowerServo.SigGenMarker.Four;
                    break;

                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Unsupported SynchronizationOutputTrigger DataMarker");

            }
            // Relies on the three-entry TriggerOutputs array allocated in Inital; index 0 through
            // 2 must already hold objects.
            this.PowerServoRequest.TriggerOutputs[0].TriggerOutMarkerRouting = physicsMarker;

            Agilent.SAPhysics.PowerServo.TriggerOutRoute physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationFrontPanel;
            // Output destinations include the internal PXI line and the front panel. The
            // route-destination checks in the external trigger methods follow different rules.
            switch (mTRX.M9420Source.SynchronizationOutputTrigger.Destination)
            {
                case TriggersEnum.FrontPanelTrigger:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationFrontPanel;
                    break;
                case TriggersEnum.InternalTrigger:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXIInternal;
                    break;
                case TriggersEnum.PXITrigger0:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXI0;
                    break;
                case TriggersEnum.PXITrigger1:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXI1;
                    break;
                case TriggersEnum.PXITrigger2:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXI2;
                    break;
                case TriggersEnum.PXITrigger3:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXI3;
                    break;
                case TriggersEnum.PXITrigger4:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXI4;
                    break;
                case TriggersEnum.PXITrigger5:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXI5;
                    break;
                case TriggersEnum.PXITrigger6:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXI6;
                    break;
                case TriggersEnum.PXITrigger7:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXI7;
                    break;

                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                       "Unsupported SynchronizationOutputTrigger Destination");
            }
            this.PowerServoRequest.TriggerOutputs[0].TriggerOutRoute = physicsTriggerOutRouteDestination;

            this.PowerServoRequest.TriggerOutputs[0].TriggerOutEnable = mTRX.M9420Source.SynchronizationOutputTrigger.Enabled;


            Agilent.SAPhysics.PowerServo.TriggerMode physicsTriggerMode = Agilent.SAPhysics.PowerServo.TriggerMode.Level;
            switch (mTRX.M9420Source.SynchronizationOutputTrigger.Mode)
            {
                case TriggerMode.Level:
                    physicsTriggerMode = Agilent.SAPhysics.PowerServo.TriggerMode.Level;
                    break;
                case TriggerMode.Pulse:
                    physicsTriggerMode = Agilent.SAPhysics.PowerServo.TriggerMode.Pulse;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Unsupported SynchronizationOutputTrigger Mode");
            }
            this.PowerServoRequest.TriggerOutputs[0].TriggerOutMode = physicsTriggerMode;


            // Edge maps to output polarity: Rising gives positive, Falling gives negative.
            Agilent.Physics.TriggerOutPolarity physicsTriggerPolarity = Agilent.Physics.TriggerOutPolarity.TriggerOutPolarity_Positive;
            switch (mTRX.M9420Source.SynchronizationOutputTrigger.Edge)
            {
                case TriggerEdge.Rising:
                    physicsTriggerPolarity = Agilent.Physics.TriggerOutPolarity.TriggerOutPolarity_Positive;
                    break;
                case TriggerEdge.Falling:
                    physicsTriggerPolarity = Agilent.Physics.TriggerOutPolarity.TriggerOutPolarity_Negative;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Unsupported SynchronizationOutputTrigger Polarity");
            }
            this.PowerServoRequest.TriggerOutputs[0].TriggerOutPolarity = physicsTriggerPolarity;

            this.PowerServoRequest.TriggerOutputs[0].TriggerOutPulseWidth = mTRX.M9420Source.SynchronizationOutputTrigger.PulseWidth;


            // Starts from the enum default, but the four sync types map directly and anything else
            // throws, so the default is never written.
            Agilent.SAPhysics.PowerServo.SigGenSyncTriggerOut physicsSigGenSyncTriggerOutputType = default(Agilent.SAPhysics.PowerServo.SigGenSyncTriggerOut);
            switch (mTRX.M9420Source.SynchronizationOutputTrigger.Type)
            {
                case SynchronizationTriggerType.PerArb:
                    physicsSigGenSyncTriggerOutputType = Agilent.SAPhysics.PowerServo.SigGenSyncTriggerOut.SigGenTriggerOut_PerArb;
                    break;
                case SynchronizationTriggerType.PerSequenceStep:
                    physicsSigGenSyncTriggerOutputType = Agilent.SAPhysics.PowerServo.SigGenSyncTriggerOut.SigGenTriggerOut_PerSequenceStep;
                    break;
                case SynchronizationTriggerType.PerSequence:
                    physicsSigGenSyncTriggerOutputType = Agilent.SAPhysics.PowerServo.SigGenSyncTriggerOut.SigGenTriggerOut_PerSequence;
                    break;
                case SynchronizationTriggerType.DataMarker:
                    physicsSigGenSyncTriggerOutputType = Agilent.SAPhysics.PowerServo.SigGenSyncTriggerOut.SigGenTriggerOut_DataMarker;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Unsupported SynchronizationOutputTrigger Type");
            }
            this.PowerServoRequest.TriggerOutputs[0].TriggerOutSync = physicsSigGenSyncTriggerOutputType;

            // Second output block: the same mapping as output 0, applied to
            // SynchronizationOutputTrigger2 and written to index 1.
            physicsMarker = Agilent.SAPhysics.PowerServo.SigGenMarker.None;
            switch (mTRX.M9420Source.SynchronizationOutputTrigger2.MarkerValue)
            {
                case Marker.None:
                    physicsMarker = Agilent.SAPhysics.PowerServo.SigGenMarker.None;
                    break;
                case Marker.One:
                    physicsMarker = Agilent.SAPhysics.PowerServo.SigGenMarker.One;
                    break;
                case Marker.Two:
                    physicsMarker = Agilent.SAPhysics.PowerServo.SigGenMarker.Two;
                    break;
                case Marker.Three:
                    physicsMarker = Agilent.SAPhysics.PowerServo.SigGenMarker.Three;
                    break;
                case Marker.Four:
                    physicsMarker = Agilent.SAPhysics.PowerServo.SigGenMarker.Four;
                    break;

                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Unsupported SynchronizationOutputTrigger DataMarker");

            }
            this.PowerServoRequest.TriggerOutputs[1].TriggerOutMarkerRouting = physicsMarker;


            physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationFrontPanel;
            switch (mTRX.M9420Source.SynchronizationOutputTrigger2.Destination)
            {
                case TriggersEnum.FrontPanelTrigger:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationFrontPanel;
                    break;
                case TriggersEnum.InternalTrigger:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXIInternal;
                    break;
                case TriggersEnum.PXITrigger0:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXI0;
                    break;
                case TriggersEnum.PXITrigger1:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXI1;
                    break;
                case TriggersEnum.PXITrigger2:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXI2;
                    break;
                case TriggersEnum.PXITrigger3:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXI3;
                    break;
                case TriggersEnum.PXITrigger4:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXI4;
                    break;
                case TriggersEnum.PXITrigger5:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXI5;
                    break;
                case TriggersEnum.PXITrigger6:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXI6;
                    break;
                case TriggersEnum.PXITrigger7:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXI7;
                    break;

                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                       "Unsupported SynchronizationOutputTrigger Destination");
            }
            this.PowerServoRequest.TriggerOutputs[1].TriggerOutRoute = physicsTriggerOutRouteDestination;

            this.PowerServoRequest.TriggerOutputs[1].TriggerOutEnable = mTRX.M9420Source.SynchronizationOutputTrigger2.Enabled;


            physicsTriggerMode = Agilent.SAPhysics.PowerServo.TriggerMode.Level;
            switch (mTRX.M9420Source.SynchronizationOutputTrigger2.Mode)
            {
                case TriggerMode.Level:
                    physicsTriggerMode = Agilent.SAPhysics.PowerServo.TriggerMode.Level;
                    break;
                case TriggerMode.Pulse:
                    physicsTriggerMode = Agilent.SAPhysics.PowerServo.TriggerMode.Pulse;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Unsupported SynchronizationOutputTrigger Mode");
            }
            this.PowerServoRequest.TriggerOutputs[1].TriggerOutMode = physicsTriggerMode;


            physicsTriggerPolarity = Agilent.Physics.TriggerOutPolarity.TriggerOutPolarity_Positive;
            switch (mTRX.M9420Source.SynchronizationOutputTrigger2.Edge)
            {
                case TriggerEdge.Rising:
                    physicsTriggerPolarity = Agilent.Physics.TriggerOutPolarity.TriggerOutPolarity_Positive;
                    break;
                case TriggerEdge.Falling:
                    physicsTriggerPolarity = Agilent.Physics.TriggerOutPolarity.TriggerOutPolarity_Negative;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Unsupported SynchronizationOutputTrigger Polarity");
            }
            this.PowerServoRequest.TriggerOutputs[1].TriggerOutPolarity = physicsTriggerPolarity;

            this.PowerServoRequest.TriggerOutputs[1].TriggerOutPulseWidth = mTRX.M9420Source.SynchronizationOutputTrigger2.PulseWidth;


            physicsSigGenSyncTriggerOutputType = default(Agilent.SAPhysics.PowerServo.SigGenSyncTriggerOut);
            switch (mTRX.M9420Source.SynchronizationOutputTrigger2.Type)
            {
                case SynchronizationTriggerType.PerArb:
                    physicsSigGenSyncTriggerOutputType = Agilent.SAPhysics.PowerServo.SigGenSyncTriggerOut.SigGenTriggerOut_PerArb;
                    break;
                case SynchronizationTriggerType.PerSequenceStep:
                    physicsSigGenSyncTriggerOutputType = Agilent.SAPhysics.PowerServo.SigGenSyncTriggerOut.SigGenTriggerOut_PerSequenceStep;
                    break;
                case SynchronizationTriggerType.PerSequence:
                    physicsSigGenSyncTriggerOutputType = Agilent.SAPhysics.PowerServo.SigGenSyncTriggerOut.SigGenTriggerOut_PerSequence;
                    break;
                case SynchronizationTriggerType.DataMarker:
                    physicsSigGenSyncTriggerOutputType = Agilent.SAPhysics.PowerServo.SigGenSyncTriggerOut.SigGenTriggerOut_DataMarker;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Unsupported SynchronizationOutputTrigger Type");
            }
            this.PowerServoRequest.TriggerOutputs[1].TriggerOutSync = physicsSigGenSyncTriggerOutputType;

            // Third output block for SynchronizationOutputTrigger3, written to index 2, with error
            // texts that name the third trigger.
            physicsMarker = Agilent.SAPhysics.PowerServo.SigGenMarker.None;
            switch (mTRX.M9420Source.SynchronizationOutputTrigger3.MarkerValue)
            {
                case Marker.None:
                    physicsMarker = Agilent.SAPhysics.PowerServo.SigGenMarker.None;
                    break;
                case Marker.One:
                    physicsMarker = Agilent.SAPhysics.PowerServo.SigGenMarker.One;
                    break;
                case Marker.Two:
                    physicsMarker = Agilent.SAPhysics.PowerServo.SigGenMarker.Two;
                    break;
                case Marker.Three:
                    physicsMarker = Agilent.SAPhysics.PowerServo.SigGenMarker.Three;
                    break;
                case Marker.Four:
                    physicsMarker = Agilent.SAPhysics.PowerServo.SigGenMarker.Four;
                    break;

                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Unsupported SynchronizationOutputTrigger3 DataMarker");

            }
            this.PowerServoRequest.TriggerOutputs[2].TriggerOutMarkerRouting = physicsMarker;


            physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationFrontPanel;
            switch (mTRX.M9420Source.SynchronizationOutputTrigger3.Destination)
            {
                case TriggersEnum.FrontPanelTrigger:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationFrontPanel;
                    break;
                case TriggersEnum.InternalTrigger:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXIInternal;
                    break;
                case TriggersEnum.PXITrigger0:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXI0;
                    break;
                case TriggersEnum.PXITrigger1:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXI1;
                    break;
                case TriggersEnum.PXITrigger2:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXI2;
                    break;
                case TriggersEnum.PXITrigger3:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXI3;
                    break;
                case TriggersEnum.PXITrigger4:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXI4;
                    break;
                case TriggersEnum.PXITrigger5:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXI5;
                    break;
                case TriggersEnum.PXITrigger6:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXI6;
                    break;
                case TriggersEnum.PXITrigger7:
                    physicsTriggerOutRouteDestination = Agilent.SAPhysics.PowerServo.TriggerOutRoute.DestinationPXI7;
                    break;

                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                       "Unsupported SynchronizationOutputTrigger3 Destination");
            }
            this.PowerServoRequest.TriggerOutputs[2].TriggerOutRoute = physicsTriggerOutRouteDestination;

            this.PowerServoRequest.TriggerOutputs[2].TriggerOutEnable = mTRX.M9420Source.SynchronizationOutputTrigger3.Enabled;


            physicsTriggerMode = Agilent.SAPhysics.PowerServo.TriggerMode.Level;
            switch (mTRX.M9420Source.SynchronizationOutputTrigger3.Mode)
            {
                case TriggerMode.Level:
                    physicsTriggerMode = Agilent.SAPhysics.PowerServo.TriggerMode.Level;
                    break;
                case TriggerMode.Pulse:
                    physicsTriggerMode = Agilent.SAPhysics.PowerServo.TriggerMode.Pulse;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Unsupported SynchronizationOutputTrigger3 Mode");
            }
            this.PowerServoRequest.TriggerOutputs[2].TriggerOutMode = physicsTriggerMode;


            physicsTriggerPolarity = Agilent.Physics.TriggerOutPolarity.TriggerOutPolarity_Positive;
            switch (mTRX.M9420Source.SynchronizationOutputTrigger3.Edge)
            {
                case TriggerEdge.Rising:
                    physicsTriggerPolarity = Agilent.Physics.TriggerOutPolarity.TriggerOutPolarity_Positive;
                    break;
                case TriggerEdge.Falling:
                    physicsTriggerPolarity = Agilent.Physics.TriggerOutPolarity.TriggerOutPolarity_Negative;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Unsupported SynchronizationOutputTrigger3 Polarity");
            }
            this.PowerServoRequest.TriggerOutputs[2].TriggerOutPolarity = physicsTriggerPolarity;

            this.PowerServoRequest.TriggerOutputs[2].TriggerOutPulseWidth = mTRX.M9420Source.SynchronizationOutputTrigger3.PulseWidth;


            physicsSigGenSyncTriggerOutputType = default(Agilent.SAPhysics.PowerServo.SigGenSyncTriggerOut);
            switch (mTRX.M9420Source.SynchronizationOutputTrigger3.Type)
            {
                case SynchronizationTriggerType.PerArb:
                    physicsSigGenSyncTriggerOutputType = Agilent.SAPhysics.PowerServo.SigGenSyncTriggerOut.SigGenTriggerOut_PerArb;
                    break;
                case SynchronizationTriggerType.PerSequenceStep:
                    physicsSigGenSyncTriggerOutputType = Agilent.SAPhysics.PowerServo.SigGenSyncTriggerOut.SigGenTriggerOut_PerSequenceStep;
                    break;
                case SynchronizationTriggerType.PerSequence:
                    physicsSigGenSyncTriggerOutputType = Agilent.SAPhysics.PowerServo.SigGenSyncTriggerOut.SigGenTriggerOut_PerSequence;
                    break;
                case SynchronizationTriggerType.DataMarker:
                    physicsSigGenSyncTriggerOutputType = Agilent.SAPhysics.PowerServo.SigGenSyncTriggerOut.SigGenTriggerOut_DataMarker;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Unsupported SynchronizationOutputTrigger3 Type");
            }
            this.PowerServoRequest.TriggerOutputs[2].TriggerOutSync = physicsSigGenSyncTriggerOutputType;
        }
        /// <summary>
        /// Sets up an IQ capture. The analyzer offset becomes the IQ baseband frequency and the
        /// IQACQ flag is ORed in. Channel 0 gets a zero offset, the filter settings, and bandwidth
        /// and capture time derived from the sample rate and sample count.
        /// </summary>
        private void ConfigureIQAcquisition()
        {
            this.PowerServoRequest.VsaOffsetFreq = mTRX.IQAcquisition.BasebandFrequency;
            PowerServoRequest.MeasurementActives |= Agilent.SAPhysics.PowerServo.MeasurementActives.IQACQ;

            this.PowerServoRequest.IQAcquisitionInfo.AcquisitionMode = Agilent.SAPhysics.PowerServo.AcquisitionMode.IQ;

            Agilent.SAPhysics.PowerServo.IQUnitsEnum iqUnits;
            // Volts and VoltsPeak both become VOLTS on the request, so the physics layer receives
            // the same unit for both. SquareRootMilliWatts also changes how GetIQData counts
            // doubles per sample.
            switch (this.mTRX.IQAcquisition.Units)
            {
                case IQUnits.SquareRootMilliWatts:
                    iqUnits = Agilent.SAPhysics.PowerServo.IQUnitsEnum.SQRTMILLIWATTS50OHM;
                    break;
                case IQUnits.Volts:
                    iqUnits = Agilent.SAPhysics.PowerServo.IQUnitsEnum.VOLTS;
                    break;
                case IQUnits.VoltsPeak:
                    iqUnits = Agilent.SAPhysics.PowerServo.IQUnitsEnum.VOLTS;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Unsupported IQUnits Type");
            }
            this.PowerServoRequest.IQAcquisitionInfo.IqUnits = iqUnits;

            this.PowerServoRequest.IQAcquisitionInfo.Channels[0].OffsetFrequency = 0.0;
            this.PowerServoRequest.IQAcquisitionInfo.Channels[0].FilterAlpha = this.mTRX.IQAcquisition.ChannelFilter.Alpha;
            this.PowerServoRequest.IQAcquisitionInfo.Channels[0].FilterBw = this.mTRX.IQAcquisition.ChannelFilter.Bandwidth;
            this.PowerServoRequest.IQAcquisitionInfo.Channels[0].FilterType = ChannelFilterShapeTransform(this.mTRX.IQAcquisition.ChannelFilter.Shape);
            // IF bandwidth is the sample rate divided by 1.25: 125e6 gives 100e6.
            this.PowerServoRequest.IQAcquisitionInfo.Channels[0].IFBW = this.mTRX.IQAcquisition.SampleRate / 1.25;
            // Capture time is the sample count divided by the sample rate: 10000 samples at 1e6
            // per second gives 0.01.
            this.PowerServoRequest.IQAcquisitionInfo.Channels[0].AcquistionTime = this.mTRX.IQAcquisition.Samples / this.mTRX.IQAcquisition.SampleRate;
        }

        /// <summary>
        /// Sets up power accumulation. The analyzer offset becomes the power acquisition baseband
        /// frequency while channel 0's own offset stays zero. Bandwidth, duration and filter come
        /// from PowerAcquisition.
        /// </summary>
        private void ConfigurePowerAcquisition()
        {
            this.PowerServoRequest.VsaOffsetFreq = mTRX.PowerAcquisition.BasebandFrequency;
            // Setup which measurements to run/compute in physics layer Power
            this.PowerServoRequest.MeasurementActives |= Agilent.SAPhysics.PowerServo.MeasurementActives.POWERACQ;

            this.PowerServoRequest.PowerAccumulationAcquisitionInfo.AcquisitionMode = Agilent.SAPhysics.PowerServo.AcquisitionMode.POWERACQ;

            this.PowerServoRequest.PowerAccumulationAcquisitionInfo.Channels[0].OffsetFrequency = 0.0;
            this.PowerServoRequest.PowerAccumulationAcquisitionInfo.Channels[0].IFBW = this.mTRX.PowerAcquisition.Bandwidth;
            this.PowerServoRequest.PowerAccumulationAcquisitionInfo.Channels[0].AcquistionTime = this.mTRX.PowerAcquisition.Duration;
            this.PowerServoRequest.PowerAccumulationAcquisitionInfo.Channels[0].FilterAlpha = this.mTRX.PowerAcquisition.ChannelFilter.Alpha;
            this.PowerServoRequest.PowerAccumulationAcquisitionInfo.Channels[0].FilterBw = this.mTRX.PowerAcquisition.ChannelFilter.Bandwidth;
            this.PowerServoRequest.PowerAccumulationAcquisitionInfo.Channels[0].FilterType = ChannelFilterShapeTransform(this.mTRX.PowerAcquisition.ChannelFilter.Shape);
        }

        /// <summary>
        /// Sets up a spectrum capture on PowerSpectrumAcquisitionInfo, with RBW, span, averaging
        /// and window shape from SpectrumAcquisition. The averaging map is the same as in the
        /// Spectrum branch of the harmonics setup.
        /// </summary>
        private void ConfigureSpectrumAcquisition()
        {
            this.PowerServoRequest.VsaOffsetFreq = mTRX.SpectrumAcquisition.BasebandFrequency;
            // Setup which measurements to run/compute in physics layer Power
            this.PowerServoRequest.MeasurementActives |= Agilent.SAPhysics.PowerServo.MeasurementActives.SPECTRUM;

            this.PowerServoRequest.PowerSpectrumAcquisitionInfo.AcquisitionMode = Agilent.SAPhysics.PowerServo.AcquisitionMode.SPECTRUM;

            this.PowerServoRequest.PowerSpectrumAcquisitionInfo.Channels[0].OffsetFrequency = 0.0;
            this.PowerServoRequest.PowerSpectrumAcquisitionInfo.SpectrumRbw = this.mTRX.SpectrumAcquisition.ResolutionBandwidth;
            this.PowerServoRequest.PowerSpectrumAcquisitionInfo.SpectrumSpan = this.mTRX.SpectrumAcquisition.Span;

            Agilent.SAPhysics.PowerServo.SpectrumAveragesType averagesType;
            switch (this.mTRX.SpectrumAcquisition.Averaging.AveragingType)
            {
                case SpectrumAveragingTypes.Off:
                    averagesType = Agilent.SAPhysics.PowerServo.SpectrumAveragesType.Average_Off;
                    break;
                case SpectrumAveragingTypes.CountedPeak:
                    averagesType = Agilent.SAPhysics.PowerServo.SpectrumAveragesType.Average_CountedPeak;
                    break;
                case SpectrumAveragingTypes.CountedRms:
                    averagesType = Agilent.SAPhysics.PowerServo.SpectrumAveragesType.Average_CountedRms;
                    break;
                case SpectrumAveragingTypes.TimePeak:
                    averagesType = Agilent.SAPhysics.PowerServo.SpectrumAveragesType.Average_TimedPeak;
                    break;
                case SpectrumAveragingTypes.TimeRms:
                    averagesType = Agilent.SAPhysics.PowerServo.SpectrumAveragesType.Average_TimedRms;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "Unsupported AveragingType.");
            }
            this.PowerServoRequest.PowerSpectrumAcquisitionInfo.SpectrumAvgType = averagesType;
            this.PowerServoRequest.PowerSpectrumAcquisitionInfo.SpectrumAvgNum = this.mTRX.SpectrumAcquisition.Averaging.Count;
            this.PowerServoRequest.PowerSpectrumAcquisitionInfo.SpectrumAvgTime = this.mTRX.SpectrumAcquisition.Averaging.Duration;
            this.PowerServoRequest.PowerSpectrumAcquisitionInfo.SpectrumFftOverlap = this.mTRX.SpectrumAcquisition.Averaging.Overlap;
            this.PowerServoRequest.PowerSpectrumAcquisitionInfo.FFTWindowShape = FftWindowShapeTransform(this.mTRX.SpectrumAcquisition.FftWindowShape);
        }

        /// <summary>
        /// Sets up a hardware FFT capture and raises the HWFFT flag. Window, length, filter,
        /// duration and bandwidth come from FFTAcquisition, with IF bandwidth again the sample rate
        /// divided by 1.25.
        /// </summary>
        private void ConfigureFFTAcquisition()
        {
            this.PowerServoRequest.VsaOffsetFreq = mTRX.FFTAcquisition.BasebandFrequency;
            PowerServoRequest.MeasurementActives |= Agilent.SAPhysics.PowerServo.MeasurementActives.HWFFT;

            PowerServoRequest.HwFftAcquisitionInfo.AcquisitionMode = Agilent.SAPhysics.PowerServo.AcquisitionMode.FFT;

            PowerServoRequest.HwFftAcquisitionInfo.FFTWindowShape = FftWindowShapeTransform(this.mTRX.FFTAcquisition.WindowShape);
            PowerServoRequest.HwFftAcquisitionInfo.FftLength = FftWindowLengthTransform(this.mTRX.FFTAcquisition.Length);

            PowerServoRequest.HwFftAcquisitionInfo.Channels[0].IFBW = this.mTRX.FFTAcquisition.SampleRate / 1.25;
            PowerServoRequest.HwFftAcquisitionInfo.Channels[0].AcquistionTime = this.mTRX.FFTAcquisition.Duration;
            PowerServoRequest.HwFftAcquisitionInfo.Channels[0].OffsetFrequency = 0.0;
            PowerServoRequest.HwFftAcquisitionInfo.Channels[0].FilterAlpha = this.mTRX.FFTAcquisition.ChannelFilter.Alpha;
            PowerServoRequest.HwFftAcquisitionInfo.Channels[0].FilterBw = this.mTRX.FFTAcquisition.ChannelFilter.Bandwidth;
            PowerServoRequest.HwFftAcquisitionInfo.Channels[0].FilterType = ChannelFilterShapeTransform(this.mTRX.FFTAcquisition.ChannelFilter.Shape);
        }
        #endregion
        #region public method
        /// <summary>
        /// One-time request defaults set by the constructor: DUT setup mode, no active
        /// measurements, no pulse-sequence generation, a new front-end setup object, and three
        /// empty trigger outputs that ConfigureSourceTrigger fills later.
        /// </summary>
        private void Inital()
        {

            this.PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.DUT_Setups;
            this.PowerServoRequest.MeasurementActives = 0;
            this.PowerServoRequest.GeneratePulseArbSequence = false;

            this.m_ModularFrontEndSetup = new ModularFrontEndSetup();

            // Exactly three outputs, matching indices 0 to 2 used by ConfigureSourceTrigger.
            this.PowerServoRequest.TriggerOutputs = new Agilent.SAPhysics.PowerServo.TriggerOutputInfo[3];
            this.PowerServoRequest.TriggerOutputs[0] = new Agilent.SAPhysics.PowerServo.TriggerOutputInfo();
            this.PowerServoRequest.TriggerOutputs[1] = new Agilent.SAPhysics.PowerServo.TriggerOutputInfo();
            this.PowerServoRequest.TriggerOutputs[2] = new Agilent.SAPhysics.PowerServo.TriggerOutputInfo();

            this.PowerServoRequest.GeneratePulseArbSequence = false;
        }

        /// <summary>
        /// Resets the request to DUT setup with no measurements and rebuilds the enabled list from
        /// the bit mask in mTRX.EnabledMeasurements. Each candidate value is ANDed with the mask
        /// and kept if the result is non-zero, in the fixed order of the array below.
        /// </summary>
        public void Initial_Measurement()
        {
            this.PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.DUT_Setups;
            this.PowerServoRequest.MeasurementActives = 0;
            this.PowerServoRequest.GeneratePulseArbSequence = false;
            this.mEnabledMeasurementList.Clear();

            // Selectively apply DUT setups according to module config
            Measurements[] measurements = new Measurements[] { 
                Measurements.SetupVsa,
                Measurements.SetupVsg,
                Measurements.SetupVsaFrequency,
                Measurements.SetupVsgFrequency,
                Measurements.PowerServo, 
                Measurements.ACPR,
                Measurements.Harmonics,
            };

            Measurements result;
            // Order matters because ConfigureMeasurement replays this list and later steps
            // overwrite shared fields. With ACPR and Harmonics both enabled, ACPR sets
            // VsaCenterFreq to the receiver frequency, and Harmonics then replaces it with the
            // fundamental frequency.
            foreach (Measurements measurement in measurements)
            {
                // With a mask holding only the SetupVsa and ACPR values, two entries are added,
                // SetupVsa then ACPR, and the other five AND to zero. Mask bits outside these
                // seven values are never added.
                result = (Measurements)(mTRX.EnabledMeasurements & (int)measurement);
                if (result != 0)
                {
                    mEnabledMeasurementList.Add(result);
                }
            }
        }

        /// <summary>
        /// Resets mode and measurement flags before ConfigureAcquisition. Unlike
        /// Initial_Measurement, it leaves the enabled measurement list as it was.
        /// </summary>
        public void Initial_Acqusition()
        {
            this.PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.DUT_Setups;
            this.PowerServoRequest.MeasurementActives = 0;
            this.PowerServoRequest.GeneratePulseArbSequence = false;
        }


        /// <summary>
        /// Same reset as Initial_Acqusition; the enabled measurement list is not touched.
        /// </summary>
        public void Initial_SetupVsaVsg()
        {
            this.PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.DUT_Setups;
            this.PowerServoRequest.MeasurementActives = 0;
            this.PowerServoRequest.GeneratePulseArbSequence = false;
        }
        /// <summary>
        /// Applies the receiver setup. It tunes to the receiver frequency with zero offset and
        /// fills the shared front-end setup. It then maps input port, work optimisation and IF
        /// filter, configures triggering, and selects the IM3 or noise-figure path.
        /// </summary>
        public void ConfigureSetupVsa()
        {


            // Configure Source Center frequency and Offset frequencies
            this.PowerServoRequest.VsaCenterFreq = mTRX.M9420Receiver.Frequency;
            this.PowerServoRequest.VsaOffsetFreq = 0.0;

            // The front-end object is the one ConfigureMeasurePowerServo also assigns to
            // FrontEndSetup. Ranging mode is fixed to LowPowerGain here regardless of module
            // settings.
            this.m_ModularFrontEndSetup.SetNominalPower(this.mTRX.M9420Receiver.Power);
            this.m_ModularFrontEndSetup.SetPeakToAveragePowerRatio(this.mTRX.M9420Receiver.PeakToAverage);
            this.m_ModularFrontEndSetup.SetMixerLevelOffset(this.mTRX.M9420Receiver.MixerLevelOffset);
            this.m_ModularFrontEndSetup.SetRangingMode(PowerRangingMode.LowPowerGain);

            this.PowerServoRequest.FrontEndSetup = this.m_ModularFrontEndSetup;

            // RF input, full-duplex RFIO and half-duplex RFIO map to their signal inputs.
            // Output-only ports and anything else throw.
            switch (mTRX.M9420Receiver.InputPort)
            {
                case Port.RFInput:
                    this.PowerServoRequest.SignalInput = Agilent.Physics.SignalInput.SignalInput_rfin;
                    break;
                case Port.RFIOFD:
                    this.PowerServoRequest.SignalInput = Agilent.Physics.SignalInput.SignalInput_rfinout_fd;
                    break;
                case Port.RFIOHD:
                    this.PowerServoRequest.SignalInput = Agilent.Physics.SignalInput.SignalInput_rfinout_hd;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        string.Format("Unmapped input port {0}", Description.GetAttribute(mTRX.M9420Receiver.InputPort)));
            }

            // Speed maps to Speed, and Performance maps to the physics value Wait.
            switch (mTRX.M9420Receiver.OptimizeMode)
            {
                case OptimizeMode.Speed:
                    this.PowerServoRequest.VsaWorkOptimization = Agilent.SAPhysics.PowerServo.WorkOptimization.Speed;
                    break;
                case OptimizeMode.Performance:
                    this.PowerServoRequest.VsaWorkOptimization = Agilent.SAPhysics.PowerServo.WorkOptimization.Wait;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        string.Format("Undefined OptimzeMode {0}", Description.GetAttribute(mTRX.M9420Receiver.OptimizeMode)));
            }
            this.PowerServoRequest.RestartSourcePlayOnArm = mTRX.M9420Receiver.RestartSourcePlayOnArm;

            this.PowerServoRequest.IFFilterAutoMode = mTRX.M9420Receiver.IFFilterAutoSetting;

            // The three IF filter bandwidths map one-to-one, while the auto setting is passed
            // separately above.
            switch (mTRX.M9420Receiver.IFFilterBandwidth)
            {
                case IFFilterBandwidth.Bandwidth_40MHz:
                    this.PowerServoRequest.IFFilterType = Agilent.SAPhysics.PowerServo.IFFilterType.FILT_40MHZ;
                    break;
                case IFFilterBandwidth.Bandwidth_80MHz:
                    this.PowerServoRequest.IFFilterType = Agilent.SAPhysics.PowerServo.IFFilterType.FILT_80MHZ;
                    break;
                case IFFilterBandwidth.Bandwidth_160MHz:
                    this.PowerServoRequest.IFFilterType = Agilent.SAPhysics.PowerServo.IFFilterType.FILT_160MHZ;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        string.Format("Undefined IFFilterBandwidth {0}", Description.GetAttribute(mTRX.M9420Receiver.IFFilterBandwidth)));
            }

            // The receiver trigger mapping runs after port, optimisation and filter are written.
            // If it throws, those fields are already updated.
            this.ConfigureReceiverTrigger();


            // Both paths are cleared first, so only the current selection stays on. A value
            // outside IM3, NoiseFigure and None leaves both off without an error.
            this.PowerServoRequest.IM3OptimizationSwitch = false;
            this.PowerServoRequest.NoiseFigurePath = false;
            switch (this.mTRX.OptimizationMode)
            {
                case OptimizationMode.IM3:
                    this.PowerServoRequest.IM3OptimizationSwitch = true;
                    break;
                case OptimizationMode.NoiseFigure:
                    this.PowerServoRequest.NoiseFigurePath = true;
                    break;
                case OptimizationMode.None:
                    break;
            }
        }

        /// <summary>
        /// Applies the source setup. powerServo chooses whether baseband power is left to the servo
        /// or set to the user-defined BasebandPower; ConfigureMeasurement passes true.
        /// </summary>
        public void ConfigureSetupVsg(bool powerServo)
        {
            // Configure Source Center frequency and Offset frequencies
            this.PowerServoRequest.VsgCenterFreq = mTRX.M9420Source.Frequency;
            this.PowerServoRequest.VsgOffsetFreq = mTRX.M9420Source.BasebandFreqency;
            this.PowerServoRequest.OutputPower = mTRX.M9420Source.PowerLevel;
            this.PowerServoRequest.OutputEnable = mTRX.M9420Source.OutputEnabled;
            this.PowerServoRequest.UserDefinePower = mTRX.M9420Source.BasebandPower;
            this.PowerServoRequest.BasebandPowerMode = powerServo ? Agilent.SAPhysics.PowerServo.BasebandPowerMode.LeaveBasebandPowerToPowerServo
                : Agilent.SAPhysics.PowerServo.BasebandPowerMode.SetBasebandPowerToUserDefined;

            this.PowerServoRequest.RFBlank = mTRX.M9420Source.BasebandBlankPower;
            // BasebandPowerMode works as combinable flags. With blanking enabled and powerServo
            // true, the result is LeaveBasebandPowerToPowerServo |
            // LeaveRFBlockBlankPowerToPowerServo.
            if (mTRX.M9420Source.BasebandBlankPowerEnable)
            {
                this.PowerServoRequest.BasebandPowerMode |= Agilent.SAPhysics.PowerServo.BasebandPowerMode.LeaveRFBlockBlankPowerToPowerServo;
            }

            // RFOutput maps to RfOut, full-duplex RFIO to TrxFullDuplex and half-duplex RFIO to
            // TrxHalfDuplex. RFInput and other ports throw.
            switch (mTRX.M9420Source.OutputPort)
            {
                case Port.RFOutput:
                    this.PowerServoRequest.SignalOutput = Agilent.Physics.CRFSourceRFIO.CRFSourceRFIO_RfOut;
                    break;
                case Port.RFIOFD:
                    this.PowerServoRequest.SignalOutput = Agilent.Physics.CRFSourceRFIO.CRFSourceRFIO_TrxFullDuplex;
                    break;
                case Port.RFIOHD:
                    this.PowerServoRequest.SignalOutput = Agilent.Physics.CRFSourceRFIO.CRFSourceRFIO_TrxHalfDuplex;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        string.Format("Unmapped output port {0}", Description.GetAttribute(mTRX.M9420Source.OutputPort)));
            }

            this.PowerServoRequest.WaveformReferenceName = mTRX.M9420Source.WaveformName;

            // Arb, ArbSubset and Sequence map to Normal, Subset and Sequence play; anything else
            // throws before ArbPlayType is written.
            Agilent.SAPhysics.PowerServo.ArbPlayType physicsArbPlayMode;
            switch (mTRX.M9420Source.PlayMode)
            {
                case ArbPlayMode.Arb:
                    physicsArbPlayMode = Agilent.SAPhysics.PowerServo.ArbPlayType.Normal;
                    break;
                case ArbPlayMode.ArbSubset:
                    physicsArbPlayMode = Agilent.SAPhysics.PowerServo.ArbPlayType.Subset;
                    break;
                case ArbPlayMode.Sequence:
                    physicsArbPlayMode = Agilent.SAPhysics.PowerServo.ArbPlayType.Sequence;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        string.Format("Unkown ArbPlayMode {0}", Description.GetAttribute(mTRX.M9420Source.PlayMode)));
            }
            this.PowerServoRequest.ArbPlayType = physicsArbPlayMode;

            this.PowerServoRequest.ArbPlayDuration = mTRX.M9420Source.PlayDuration;
            this.PowerServoRequest.BasebandDelay = mTRX.M9420Source.BasebandDelay;
            this.PowerServoRequest.StartPlaybackOn10MHzClock = mTRX.M9420Source.StartPlaybackOn10MHzClock;
            this.PowerServoRequest.BasebandGainBalance = mTRX.M9420Source.BasebandGainBalance;
            this.PowerServoRequest.ModulationEnable = mTRX.M9420Source.IQModulationEnabled;

            this.PowerServoRequest.ArbStateEnable = mTRX.M9420Source.ArbEnabled;

            // Single play sets PlayCount to 1 and appends on the next trigger. Continuous play
            // leaves PlayCount as it was, aborting on the next trigger when ArbRestart is set and
            // appending otherwise.
            switch (mTRX.M9420Source.PlaybackMode)
            {
                case PlaybackMode.Single:
                    this.PowerServoRequest.PlaybackMode = Agilent.Physics.CRFSPlaybackMode.CRFSPlaybackMode_Single;
                    this.PowerServoRequest.PlayCount = 1;
                    this.PowerServoRequest.NextTriggerAction = Agilent.Physics.CRFSNextTriggerAction.CRFSNextTriggerAction_Append;
                    break;
                case PlaybackMode.Continuous:
                    this.PowerServoRequest.PlaybackMode = Agilent.Physics.CRFSPlaybackMode.CRFSPlaybackMode_Continuous;
                    if (mTRX.M9420Source.ArbRestart)
                        this.PowerServoRequest.NextTriggerAction = Agilent.Physics.CRFSNextTriggerAction.CRFSNextTriggerAction_Abort;
                    else
                        this.PowerServoRequest.NextTriggerAction = Agilent.Physics.CRFSNextTriggerAction.CRFSNextTriggerAction_Append;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        string.Format("Unkown Source PlaybackMode {0}", Description.GetAttribute(this.mTRX.M9420Source.PlaybackMode)));
            }

            switch (mTRX.M9420Source.OptimizeMode)
            {
                case OptimizeMode.Speed:
                    this.PowerServoRequest.VsgWorkOptimization = Agilent.SAPhysics.PowerServo.WorkOptimization.Speed;
                    break;
                case OptimizeMode.Performance:
                    this.PowerServoRequest.VsgWorkOptimization = Agilent.SAPhysics.PowerServo.WorkOptimization.Wait;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        string.Format("Undefined OptimzeMode {0}", Description.GetAttribute(mTRX.M9420Source.OptimizeMode)));
            }
            // Output triggers are configured first, then the external trigger. Either can throw
            // after the source fields above are already written.
            this.ConfigureSourceTrigger();
            this.ConfigureSourceExternalTrigger();
            // Source play start event
            switch (mTRX.M9420Source.PlayStartEvent)
            {
                // Unknown start events fall back to Immediate instead of throwing.
                case Modulation.Events.StartEventType.Immediate:
                    PowerServoRequest.ArbPlayStartEvent = Agilent.SAPhysics.PowerServo.ArbPlayStartEvent.Immediate;
                    break;
                case Modulation.Events.StartEventType.ExternalTrigger:
                    PowerServoRequest.ArbPlayStartEvent = Agilent.SAPhysics.PowerServo.ArbPlayStartEvent.ExternalTrigger;
                    break;
                case Modulation.Events.StartEventType.SoftwareTrigger:
                    PowerServoRequest.ArbPlayStartEvent = Agilent.SAPhysics.PowerServo.ArbPlayStartEvent.SoftwareTrigger;
                    break;
                default:
                    PowerServoRequest.ArbPlayStartEvent = Agilent.SAPhysics.PowerServo.ArbPlayStartEvent.Immediate;
                    break;
            }
        }

        /// <summary>
        /// Runs the setup method for each entry of the list built by Initial_Measurement, in list
        /// order, so later setups overwrite shared fields from earlier ones. SetupVsg is always
        /// called with true, leaving baseband power to the servo. A value without a setup method
        /// here throws.
        /// </summary>
        public void ConfigureMeasurement()
        {
            foreach (Measurements measurement in mEnabledMeasurementList)
            {
                switch (measurement)
                {
                    case Measurements.SetupVsa:
                        ConfigureSetupVsa();
                        break;
                    case Measurements.SetupVsg:
                        ConfigureSetupVsg(true);
                        break;
                    case Measurements.SetupVsaFrequency:
                        ConfigureSetVsaFrequency();
                        break;
                    case Measurements.SetupVsgFrequency:
                        ConfigureSetVsgFrequency();
                        break;
                    case Measurements.ACPR:
                        ConfigureMeasureAcpr();
                        break;
                    case Measurements.Harmonics:
                        ConfigureMeasureHarmonics();
                        break;
                    case Measurements.PowerServo:
                        ConfigureMeasurePowerServo();
                        break;
                    default:
                        throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                            string.Format("Unsupported Measurement type {0}", Description.GetAttribute(measurement)));
                }
            }
        }

        /// <summary>
        /// Configure Module's IQ acquisition settings.
        /// </summary>
        public void ConfigureAcquisition()
        {

            // Dispatches on the module's AcquisitionMode. Each branch ORs its own flag into
            // MeasurementActives, so calling Initial_Acqusition first clears flags left by an
            // earlier mode.
            switch (this.mTRX.AcquisitionMode)
            {
                case AcquisitionMode.IQ:
                    this.ConfigureIQAcquisition();
                    break;
                case AcquisitionMode.Power:
                    this.ConfigurePowerAcquisition();
                    break;
                case AcquisitionMode.Spectrum:
                    this.ConfigureSpectrumAcquisition();
                    break;
                case AcquisitionMode.FFT:
                    this.ConfigureFFTAcquisition();
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        string.Format("Unsupported Acqusition Mode {0}", Description.GetAttribute(this.mTRX.AcquisitionMode)));

            }
        }

        /// <summary>
        /// Starts the main request asynchronously. A pending abort from a timed-out wait runs only
        /// on single-thread calls. Before Process, either only the multi-thread event is reset, or
        /// the single-thread, armed and triggered events are reset, so a signal from an earlier run
        /// cannot satisfy the coming wait.
        /// </summary>
        public void Process(bool multiThreadEnable = false, bool resetEvent4MultiThread = false)
        {
            PowerServoRequest.MultiThreadEnable = multiThreadEnable;
            // A multi-thread call leaves the pending-abort flag set, and the next single-thread
            // call carries out the abort.
            if (m_NeedPowerServoRequestAbort && PowerServoRequest.MultiThreadEnable == false)
            {
                this.m_PowerServoRequest.Abort();
                this.m_NeedPowerServoRequestAbort = false;
            }
            if (resetEvent4MultiThread)
            {
                this.m_PowerServoMultiThreadAutoResetEvent.Reset();
            }
            else
            {
                this.ResetAllEventState();
            }

            // Returns without waiting. Completion arrives through PowerServoCompleted, which picks
            // the event to set from the results' MultiThreadCompleteEvent.
            this.m_PowerServoRequest.Process();
        }

        /// <summary>
        /// Multi-thread form used by the action, ARB and source peer-to-peer calls. Only the
        /// multi-thread event is reset, so the armed and triggered events keep any earlier signal.
        /// </summary>
        public void Process4MultiThread()
        {
            Process(true, true);
        }
        /// <summary>
        /// Waits with no timeout; returns true once PowerServoCompleted sets the multi-thread
        /// event.
        /// </summary>
        public bool WaitOne4MultiThread()
        {
            return m_PowerServoMultiThreadAutoResetEvent.WaitOne();
        }
        /// <summary>
        /// Same wait with a timeout in milliseconds; false means the time ran out.
        /// </summary>
        public bool WaitOne4MultiThread(int timeOut)
        {
            return m_PowerServoMultiThreadAutoResetEvent.WaitOne(timeOut);
        }


        public void SetOperationMode(Agilent.SAPhysics.PowerServo.OperationMode optMode)
        {
            PowerServoRequest.OperationMode = optMode;
        }

        /// <summary>
        /// Blocks on the single-thread event and returns WaitOne's result: true when completion was
        /// signalled, false on timeout, whatever the local name says. A timeout flags an abort for
        /// the next Process. The last result texts are handed back to the caller and logged with
        /// exceptions off, but the two ARB load texts still go through NewErrorAndThrow.
        /// </summary>
        public bool WaitForComplete(int Timeout, ref string[] errorInformation)
        {
            bool waitTimeOutHappened = true;

            waitTimeOutHappened = m_PowerServoAutoResetEvent.WaitOne(Timeout);

            if (waitTimeOutHappened == false)
                m_NeedPowerServoRequestAbort = true;

            // After a timeout these texts belong to the previous completed run, because
            // m_PowerServoResults is replaced only on completion.
            ReportPhysicsError(ref errorInformation);
            ProcessError(errorInformation, false);

            return waitTimeOutHappened;

        }

        /// <summary>
        /// Overload that can wait on either event. It does not return the texts but logs them
        /// through ReportError(false), with the same timeout and abort handling.
        /// </summary>
        public bool WaitForComplete(int Timeout, bool waitMultiThread = false)
        {
            bool waitTimeOutHappened = true;

            if (waitMultiThread)
            {
                waitTimeOutHappened = WaitOne4MultiThread(Timeout);
            }
            else
            {
                waitTimeOutHappened = m_PowerServoAutoResetEvent.WaitOne(Timeout);
            }

            if (waitTimeOutHappened == false)
                m_NeedPowerServoRequestAbort = true;

            ReportError(false);

            return waitTimeOutHappened;

        }

        /// <summary>
        /// Aborts the main request immediately and clears the pending-abort flag so the next
        /// Process does not abort again.
        /// </summary>
        public void Abort()
        {
            m_PowerServoRequest.Abort();
            m_NeedPowerServoRequestAbort = false;
        }


        /// <summary>
        /// Waits for the WaitForTrigger event of either power-servo request: true means armed,
        /// false means timed out. Result texts are logged without raising, except the ARB load
        /// texts that ProcessError always passes to NewErrorAndThrow.
        /// </summary>
        public bool WaitUntilArmed(int Timeout)
        {
            try
            {
                bool waitTimeOutHappened = true;

                waitTimeOutHappened = mArmedEvent.WaitOne(Timeout);

                ReportError(false);

                return waitTimeOutHappened;
            }
            catch (Exception ex)
            {
                // Any exception inside the try block is rewrapped with this message and the
                // original as inner exception, not only one caused by an invalid timeout.
                throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError, "Bad timeout value", ex);
            }

        }

        /// <summary>
        /// Waits for the Triggered event. Errors are reported with exceptions enabled, so any
        /// unrecognised physics result text goes to NewErrorAndThrow from here.
        /// </summary>
        public bool WaitUntilTriggered(int Timeout)
        {
            try
            {
                bool waitTimeOutHappened = true;

                waitTimeOutHappened = mTriggeredEvent.WaitOne(Timeout);

                // It should have 2 situation need to raise the error
                // 1. timeout (with any timeout mode) 2.Trigger is Immediate (but log as debug info)
                ReportError(true);

                return waitTimeOutHappened;
            }
            catch (Exception ex)
            {
                throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError, "Bad timeout value", ex);
            }

        }
        /// <summary>
        /// Copies result sizes back after an acquisition: the bin count for Spectrum or the actual
        /// FFT size for FFT. IQ and Power need nothing and reach their break. Any other mode
        /// throws; the default label's position before those cases does not change which case
        /// matches.
        /// </summary>
        public void UpdateAcquitionInformation()
        {
            switch (this.mTRX.AcquisitionMode)
            {
                case AcquisitionMode.Spectrum:
                    this.mTRX.SpectrumAcquisition.Bins = this.m_PowerServoResults.SpectrumBins;
                    break;
                case AcquisitionMode.FFT:
                    this.mTRX.FFTAcquisition.Samples = this.m_PowerServoResults.ActualFftSize;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        string.Format("Unsupported Acqusition Mode {0}", Description.GetAttribute(this.mTRX.AcquisitionMode)));

                case AcquisitionMode.IQ:
                case AcquisitionMode.Power:
                    break;
            }
        }

        /// <summary>
        /// Copies the ARB RMS value and sample rate from the last completed run into the source
        /// driver.
        /// </summary>
        public void UpdateArbInformation()
        {
            mTRX.M9420Source.ArbRmsValue = this.m_PowerServoResults.ArbRmsValue;
            mTRX.M9420Source.ArbSampleRate = this.m_PowerServoResults.ArbSampleRate;
        }

        /// <summary>
        /// Update currently used experiment settings as displayed according to last query hardware results. 
        /// </summary>
        public void UpdateHarewareInformation()
        {
            // Each flag was set by ConfigureMeasurePowerServo and is cleared here after copying. A
            // later run without the servo therefore does not overwrite the source power or FFT
            // sample count from its results.
            if (this.m_UpdateSourcePowerLevel)
            {
                mTRX.M9420Source.PowerLevel = this.m_PowerServoResults.VsgRFPower;
                mTRX.M9420Source.BasebandPower = this.m_PowerServoResults.VsgBasebandPower;
                m_UpdateSourcePowerLevel = false;
            }
            if (this.m_UpdateFFTAcqusition)
            {
                mTRX.FFTAcquisition.Samples = this.m_PowerServoResults.ActualFftSize;
                m_UpdateFFTAcqusition = false;
            }

            // ACPR reference power is copied on every call, whether or not ACPR was part of the
            // run.
            mTRX.Acpr.ReferencePower = m_PowerServoResults.AcprRefValue;
        }
        /// <summary>
        /// Set waveform reference name and file path, download waveform file from physics layer.
        /// </summary>
        /// <param name="FilePath">Waveform file full path.</param>
        public void LoadWaveform(string FilePath, string FileName)
        {
            // Leaves the request in Action mode with LoadArb, so a later measurement must reset
            // the mode through one of the Initial methods. The reference name is set empty, and
            // the file is identified by WaveformId and WaveformFilePath.
            PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.Action;
            this.m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.LoadArb;

            PowerServoRequest.WaveformId = FileName;
            PowerServoRequest.WaveformFilePath = FilePath;
            PowerServoRequest.WaveformReferenceName = "";
            PowerServoRequest.LoadWaveformType = Agilent.SAPhysics.PowerServo.LoadArbEnum.FromFile;

            // Runs on the multi-thread path and waits with no timeout, so the call returns only
            // after the load completes.
            Process4MultiThread();

            WaitOne4MultiThread();
        }

        /// <summary>
        /// Load short version waveform
        /// </summary>
        /// <param name="FilePath">Waveform full path</param>
        public void LoadShortWaveform(string FilePath, string FileName, double StartTime, double TimeToLoad)
        {
            // Same as LoadWaveform, but loads only part of the file: StartTime becomes StartOffset
            // and TimeToLoad becomes LengthToLoad.
            PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.Action;
            this.m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.LoadArb;

            PowerServoRequest.WaveformId = FileName;
            PowerServoRequest.WaveformFilePath = FilePath;
            PowerServoRequest.WaveformReferenceName = "";
            PowerServoRequest.LoadWaveformType = Agilent.SAPhysics.PowerServo.LoadArbEnum.FromFileDurationOffset;
            PowerServoRequest.LengthToLoad = TimeToLoad;
            PowerServoRequest.StartOffset = StartTime;

            Process4MultiThread();

            WaitOne4MultiThread();
        }


        /// <summary>
        /// Rebuilds the enabled list through Initial_Measurement and switches to Prepare mode with
        /// the pulse generation flag set. It then runs and waits, and clears the flag so later runs
        /// do not regenerate the sequence. OperationMode stays Prepare afterwards.
        /// </summary>
        public void GeneratePulseArbSequence(string RefName, double LeadTime, double DutyCycle, bool Align10MHz)
        {
            // Setup which measurements to run/compute in physics layer
            this.Initial_Measurement();
            this.PowerServoRequest.GeneratePulseArbSequence = true;

            this.SetOperationMode(Agilent.SAPhysics.PowerServo.OperationMode.Prepare);
            PowerServoRequest.WaveformReferenceName = RefName;
            PowerServoRequest.LeadTime = LeadTime;
            PowerServoRequest.DutyCycle = DutyCycle;
            PowerServoRequest.GeneratePulseArbSequenceAlign10MHz = Align10MHz;
            Process4MultiThread();

            WaitOne4MultiThread();

            PowerServoRequest.GeneratePulseArbSequence = false;


        }

        /// <summary>
        /// Generate ARB From Power Ramp
        /// </summary>
        /// <param name="RefName">Waveform Reference Name</param>
        /// <param name="MinPower">Low Power Value (dBm)</param>
        /// <param name="MaxPower">High Power Value (dBm)</param>
        /// <param name="Duration">On Off Delay (s)</param>
        /// <param name="SampleRate">IQ Sample Rate (SPS)</param>
        public void GeneratePowerRampArb(string RefName, double MinPower, double MaxPower, double Duration, double SampleRate)
        {

            // Builds an ARB from tabular ramp data between MinPower and MaxPower with the given
            // duration and sample rate. Like the other LoadArb actions, it leaves Action mode set.
            PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.Action;
            this.m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.LoadArb;

            PowerServoRequest.WaveformReferenceName = RefName;
            PowerServoRequest.LoadWaveformType = Agilent.SAPhysics.PowerServo.LoadArbEnum.FromTabularRampData;
            PowerServoRequest.MinPower = MinPower;
            PowerServoRequest.MaxPower = MaxPower;
            PowerServoRequest.RampArbDuration = Duration;
            PowerServoRequest.RampArbSampleRate = SampleRate;

            // Execute 
            Process4MultiThread();
            WaitOne4MultiThread();

        }

        /// <summary>
        /// Reads the servo outputs of the last completed run; no request is issued. Before any
        /// completion the results field is null.
        /// </summary>
        public void ReadPowerServo(out double ChannelPower, out bool ServoPass, out bool Overload, out int ServoCount)
        {
            ChannelPower = m_PowerServoResults.Pout_ChannelPower;
            ServoPass = m_PowerServoResults.ServoPass;
            Overload = m_PowerServoResults.OverloadInServo;
            ServoCount = m_PowerServoResults.ServoCount;
        }

        public void ReadAcpr(out double[] Acpr, out bool[] Overload)
        {
            Acpr = m_PowerServoResults.AcprValue;
            Overload = m_PowerServoResults.AcprOverload;
        }

        /// <summary>
        /// Six times in fixed order: power servo, ACPR, VSA setup, VSG setup, VSA frequency, VSG
        /// frequency.
        /// </summary>
        public void ReadMeasureTime(out double[] measureTime)
        {
            measureTime = new double[] { m_PowerServoResults.Time_PowerServo, m_PowerServoResults.Time_AcprMeas,m_PowerServoResults.Time_SetupVsa,
            m_PowerServoResults.Time_SetupVsg,m_PowerServoResults.Time_SetVsaTestFreq,m_PowerServoResults.Time_SetVsgTestFreq};
        }

        /// <summary>
        /// Harmonic values and a single overload flag from the last completed run.
        /// </summary>
        public void ReadHarmonics(out double[] harmonics, out bool Overload)
        {
            harmonics = m_PowerServoResults.HarmData;
            Overload = m_PowerServoResults.HarmOverload;
        }

        /// <summary>
        ///  Download module's hw capability information, update available maximun/minimum range of frequency,
        /// sampleRate, baseband frequency and bandwidth
        /// </summary>
        /// <param name="Options">Model special option</param>
        /// <param name="ModelNumber">Model number</param>
        public void GetHWCapability(ref string[] Options, ref string ModelNumber)
        {
            // Runs the capability request, waits with no timeout, and rewrites static limits in
            // M9420ParameterLimits. Those limits are shared by everything that reads them, not
            // only by this instance.
            this.m_HWCapabilityRequest.Process();
            this.m_HWCapabilityRequestResetEvent.WaitOne();
            Options = this.HWCapabilityRequestResults.Options;
            ModelNumber = this.HWCapabilityRequestResults.ModelNumber;

            Keysight.M9420.Util.M9420ParameterLimits.FREQUENCY_LIMITS = new FixedRange<double>(this.HWCapabilityRequestResults.MinFreq, this.HWCapabilityRequestResults.MaxFreq);

            Double maxIfBw = 0.0;
            Hashtable tableHashtable = null;
            // Keeps the DIF entry with the largest MaxIFBw, and the first one when values are
            // equal. The sample limits further down come from that same entry.
            foreach (Hashtable table in this.HWCapabilityRequestResults.DIFCapability)
            {
                if ((Double)table["MaxIFBw"] > maxIfBw)
                {
                    maxIfBw = (Double)table["MaxIFBw"];
                    tableHashtable = table;
                }
            }
            Keysight.M9420.Util.M9420ParameterLimits.BANDWIDTH_LIMITS = new FixedRange<double>(Keysight.M9420.Util.M9420ParameterLimits.BANDWIDTH_LIMITS.Minimum, maxIfBw);
            // The baseband frequency range is symmetric around zero: a maximum IF bandwidth of
            // 160e6 gives -160e6 to 160e6. The bandwidth minimum is kept from the existing limit.
            Keysight.M9420.Util.M9420ParameterLimits.BASEBAND_FREQUENCY_LIMITS = new FixedRange<double>(-1.0 * maxIfBw, maxIfBw);
            Hashtable StandardHashtable = (Hashtable)this.HWCapabilityRequestResults.Query["InternalSourceCapability"];
            Hashtable outputPortsHashtable = (Hashtable)StandardHashtable["OutputPorts"];

            // Maximum source output is the largest AmplitudeMax of the RF out, full-duplex and
            // high-power half-duplex ports. All three entries are read from the table.
            double maxSourceOut = 0.0;
            Hashtable outPutHashTable;
            outPutHashTable = (Hashtable)outputPortsHashtable[Agilent.Physics.CRFSourceRFIO.CRFSourceRFIO_RfOut];
            maxSourceOut = (double)outPutHashTable["AmplitudeMax"];
            outPutHashTable = (Hashtable)outputPortsHashtable[Agilent.Physics.CRFSourceRFIO.CRFSourceRFIO_TrxFullDuplex];
            if (maxSourceOut < (double)outPutHashTable["AmplitudeMax"])
                maxSourceOut = (double)outPutHashTable["AmplitudeMax"];
            outPutHashTable = (Hashtable)outputPortsHashtable[Agilent.Physics.CRFSourceRFIO.CRFSourceRFIO_TrxHalfDuplexHighPower];
            if (maxSourceOut < (double)outPutHashTable["AmplitudeMax"])
                maxSourceOut = (double)outPutHashTable["AmplitudeMax"];

            Keysight.M9420.Util.M9420ParameterLimits.OUTPUT_POWER_LIMITS = new FixedRange<double>(Keysight.M9420.Util.M9420ParameterLimits.OUTPUT_POWER_LIMITS.Minimum, maxSourceOut);



            // The sample-rate maximum is the bandwidth maximum times 1.25, the inverse of the IFBW
            // rule in the acquisition setups: 160e6 gives 200e6. The minimum is taken from the B40
            // sample-rate limit.
            Keysight.M9420.Util.M9420ParameterLimits.SAMPLE_RATE_LIMITS = new FixedRange<double>(Keysight.M9420.Util.M9420ParameterLimits.SAMPLE_RATE_B40_LIMITS.Minimum, Keysight.M9420.Util.M9420ParameterLimits.BANDWIDTH_LIMITS.Maximum * 1.25);
            // MaxCaptureSamples64 is read as UInt64 and cast to int for the sample limit. The
            // power-acquisition sample limit shares the same minimum.
            UInt64 samples = (UInt64)tableHashtable["MaxCaptureSamples64"];
            int samplesMin = (int)tableHashtable["MinCaptureSamples"];
            Keysight.M9420.Util.M9420ParameterLimits.SAMPLES_LIMITS = new FixedRange<int>(samplesMin, (int)samples);
            Keysight.M9420.Util.M9420ParameterLimits.POWERACQUISITION_SAMPLES_LIMITS = new FixedRange<int>(samplesMin, (int)tableHashtable["MaxPwrAccSamples"]);
            Keysight.M9420.Util.M9420ParameterLimits.RESOLUTION_BANDWIDTH_LIMITS = new FixedRange<double>(this.HWCapabilityRequestResults.MinRbw, this.HWCapabilityRequestResults.MaxRbw);
        }
        /// <summary>
        /// Fetch VSA IQ measurement data
        /// </summary>
        /// <param name="StartSample">Start sample</param>
        /// <param name="Samples">Samples to fetch</param>
        /// <param name="Data">IQ data array</param>
        /// <param name="Overload">True indicate Overloaded</param>
        public void GetIQData(int StartSample, int Samples, ref double[] Data, ref bool Overload)
        {
            // Copies a slice of the last IQ capture into Data. At least one point must have been
            // captured, and StartSample + Samples must fit inside IQAcqPoints: with 1000 points,
            // StartSample 900 and Samples 200 throws.
            int actualSamples = this.m_PowerServoResults.IQAcqPoints;

            if (actualSamples <= 0)
                throw new ComErrorException((int)M9420ErrorEnums.PhysicsError, string.Format("IQ Acqusition: Acutal Samples equal {0}"
                    , actualSamples));

            if (actualSamples < StartSample + Samples)
                throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError, "StartSample + Samples must <= Actual Samples");

            int samples = 0;
            int start = StartSample;
            // SquareRootMilliWatts copies Samples doubles from StartSample. Other units count two
            // doubles per sample, so StartSample 10 with Samples 100 copies 200 doubles starting
            // at index 20.
            if (this.mTRX.IQAcquisition.Units == IQUnits.SquareRootMilliWatts)
                samples = Samples;
            else
            {
                samples = Samples * 2;
                start = StartSample * 2;
            }

            // Data is reallocated only when it is null or too short. A longer array keeps its
            // length and its elements past the copied count.
            if (Data == null || Data.Length < samples)
                Array.Resize<double>(ref Data, samples);
            // ConstrainedCopy either copies all elements or throws and leaves Data unchanged.
            Array.ConstrainedCopy(m_PowerServoResults.IQData, start, Data, 0, samples);
            Overload = m_PowerServoResults.IQOverload;
        }
        /// <summary>
        /// Fetch VSA power measurement.
        /// </summary>
        /// <param name="power">Power value</param>
        /// <param name="Overload">True indicate Overloaded</param>
        public void GetPower(ref double power, ref bool Overload)
        {
            power = m_PowerServoResults.PwrData;
            Overload = m_PowerServoResults.PwrOverload;
        }

        /// <summary>
        /// Power value and overload flag from the FFT path of the last run.
        /// </summary>
        public void GetFFTPower(ref double power, ref bool Overload)
        {
            power = m_PowerServoResults.FftPwrData;
            Overload = m_PowerServoResults.FftPwrOverload;
        }
        /// <summary>
        /// Fetch FFT waveform measurement
        /// </summary>
        /// <param name="Data">Magnitude data array</param>
        /// <param name="Overload">True indicate Overloaded</param>
        public void GetMagnitudeData(ref double[] Data, ref bool Overload)
        {
            // Copies FFTAcquisition.Samples points, the size that the Update methods write back
            // after a run. The caller must have sized Data to at least that many.
            int limitPoints = this.mTRX.FFTAcquisition.Samples;
            Array.ConstrainedCopy(m_PowerServoResults.RawFftData, 0, Data, 0, limitPoints);
            Overload = m_PowerServoResults.FftPwrOverload;
        }

        /// <summary>
        /// Fetch VSA spectrum measurement data
        /// </summary>
        /// <param name="Data">Spectrum data array</param>
        /// <param name="Overload">True indicate Overloaded</param>
        /// <param name="fStart">Start frequency</param>
        /// <param name="fDelta">Frequency step delta</param>
        public void GetPowerSpectrum(ref double[] Data, ref bool Overload, ref double fStart, ref double fDelta)
        {
            // Copies SpectrumBins values; Data must already hold at least that many. The start
            // frequency and bin spacing come from the same results.
            int actualSamples = m_PowerServoResults.SpectrumBins;
            Array.Copy(m_PowerServoResults.SpectrumData, 0, Data, 0, actualSamples);
            Overload = m_PowerServoResults.SpecOverload;
            fStart = m_PowerServoResults.SpecFreqStart;
            fDelta = m_PowerServoResults.SpecFreqDelta;
        }

        /// <summary>
        /// Reads a named value through the single-thread path, waiting with no timeout. The mode
        /// stays GetValue afterwards.
        /// </summary>
        public void GetValue(string key, out string value)
        {
            PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.GetValue;
            m_PowerServoRequest.SetGetValueKey = key;
            this.Process();

            this.m_PowerServoAutoResetEvent.WaitOne();
            value = m_PowerServoResults.GetValue;
        }

        /// <summary>
        /// Writes a named value the same way; nothing is read back from the results.
        /// </summary>
        public void SetValue(string key, string value)
        {
            PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.SetValue;

            this.m_PowerServoRequest.SetGetValueKey = key;
            this.m_PowerServoRequest.SetValue = value;
            this.Process();

            this.m_PowerServoAutoResetEvent.WaitOne();

        }

        /// <summary>
        /// Reads the source temperature test point through the analog debug request, waiting with
        /// no timeout (-1). Any failure is rethrown keeping only its message text.
        /// </summary>
        public void ReadModuleTemperature(out double temperature)
        {
            try
            {
                this.AnalogDebugRequest.Command = Agilent.SAPhysics.AnalogDebug.CommandEnum.readtestpoint;
                this.AnalogDebugRequest.SelectedTestpoint = "Source_SourceTemp";
                this.AnalogDebugRequest.Process();
                m_AnalogDebugRequestResetEvent.WaitOne(-1);

                temperature = this.AnalogDebugRequestResults.TestpointReadValue;

            }
            catch (Exception ex)
            {
                throw new ComErrorException((int)M9420ErrorEnums.PhysicsError,
                    string.Format("ReadModuleTemperature Error: " + ex.Message));
            }
        }

        /// <summary>
        /// Collects the last run's result texts and passes them to ProcessError. With
        /// exceptionEnable true, unrecognised texts go to NewErrorAndThrow.
        /// </summary>
        public void ReportError(bool exceptionEnable)
        {
            String[] errorInformation = new String[0];
            ReportPhysicsError(ref errorInformation);
            ProcessError(errorInformation, exceptionEnable);
        }
        #endregion

        #region Private method

        /// <param name="errors">Physics Layer Error Information</param>
        /// <param name="exceptionEnable">True means enble exception, if error exist</param>
        private void ProcessError(string[] errors, bool exceptionEnable)
        {
            // Routes each result text into the session error queue. Texts equal to Error are
            // dropped. The two unfinished-measurement texts and the trigger timeout text are
            // logged as AcquisitionTimeout with shorter messages. The two ARB load texts always go
            // to NewErrorAndThrow. Other texts go to NewErrorAndThrow when exceptionEnable is true
            // and are logged as PhysicsError otherwise.
            if (errors.Length > 0)
            {
                foreach (string s in errors)
                {
                    switch (s)
                    {
                        // Ignore this error.
                        case "Error":
                            // continue skips the generic logging at the bottom; only the default
                            // case with exceptions off reaches it.
                            continue;
                        //Replace the error descriptin with the sever information.
                        case "QueueServer.ExecuteAlgorithm - Measurement did not finish (Done0)":
                        case "PowerServoAlgorithm.RunPATestSequence - Measurement did not finish (Done0)":
                            mSession.ErrorQueue.NewError((int)M9420ErrorEnums.AcquisitionTimeout,
                                "Measurement did not finish (Done0)");
                            continue;
                        case "PowerServoAlgorithm.RunPATestSequence - Time out on waiting for trigger!":
                            mSession.ErrorQueue.NewError((int)M9420ErrorEnums.AcquisitionTimeout,
                                "Time out on waiting for trigger!");
                            continue;

                        case "PowerServoAlgorithm.ArbOperation - Can not load short version of Signal Studio Waveform":
                        case "PowerServoAlgorithm.ArbOperation - Upsupported Waveform Type!":
                            this.mSession.ErrorQueue.NewErrorAndThrow((int)M9420ErrorEnums.PhysicsError, s);
                            continue;
                        default:
                            if (exceptionEnable)
                            {
                                this.mSession.ErrorQueue.NewErrorAndThrow((int)M9420ErrorEnums.PhysicsError, s);
                                continue;
                            }
                            break;

                    }
                    // Reached only through the break in the default case, so each text is logged
                    // once.
                    this.mSession.ErrorQueue.NewError((int)M9420ErrorEnums.PhysicsError, s);
                }
            }

        }

        /// <summary>
        /// Opens the default VISA resource manager and the resource, reads the PXI chassis and slot
        /// attributes, and closes both handles in finally, even when a read fails. A negative
        /// status from viGetAttribute counts as failure.
        /// </summary>
        private void GetResourceDetails(string resource,
            out int chassis, out int slot)
        {
            int status = 0;
            int session = 0;
            int index = 0;
            AgVisa32.viOpenDefaultRM(out session);
            AgVisa32.viOpen(session, resource, 0, 0, out index);

            // Query the module for its chassis and slot numbers
            const int VI_ATTR_PXI_CHASSIS = 0x3FFF0206;
            const int VI_ATTR_PXI_SLOT = 0x3FFF00E8;

            try
            {
                status = AgVisa32.viGetAttribute(
                    index, VI_ATTR_PXI_CHASSIS, out chassis);
                if (status < 0)
                {
                    throw new ComErrorException((int)M9420ErrorEnums.HardwareInitializationError,
                        string.Format("viGetAttribute fail to get VI_ATTR_PXI_CHASSIS, error code : {0}", status));
                }

                status = AgVisa32.viGetAttribute(
                    index, VI_ATTR_PXI_SLOT, out slot);
                if (status < 0)
                {
                    throw new ComErrorException((int)M9420ErrorEnums.HardwareInitializationError,
                        string.Format("viGetAttribute fail to get VI_ATTR_PXI_CHASSIS, error code : {0}", status));
                }
            }
            finally
            {
                AgVisa32.viClose(index);
                AgVisa32.viClose(session);
            }
        }

        /// <summary>
        /// Turns the last results into an array of OptionalText strings. Null results or no entries
        /// give an empty array, never null, so ProcessError can read Length without a null check.
        /// </summary>
        private void ReportPhysicsError(ref string[] errorInformation)
        {
            if (this.m_PowerServoResults == null)
            {
                errorInformation = new String[0];
                return;
            }

            int errorCount = this.m_PowerServoResults.ResultInformation.Length;

            if (errorCount > 0)
            {
                errorInformation = new string[errorCount];

                for (int i = 0; i < errorCount; i++)
                {
                    errorInformation[i] = m_PowerServoResults.ResultInformation[i].OptionalText;
                }
                return;
            }

            errorInformation = new String[0];
        }

        /// <summary>
        /// Starts the XApp or use the existing C:\ProgramData\Keysight\X-Series Instrument
        /// </summary>
        /// <param name="chassis">pxi chassis</param>
        /// <param name="slot">pxi slot</param>
        /// <param name="disableCloseButton">Disable close button after running estar app</param>
        /// <param name="hislipPort">returns the estar app port hislip port</param>
        public void CreatePhysics(int chassis, int slot, ref int hislipPort, bool startApp, bool disableCloseButton)
        {
            // Construct physics server in another thread
            hislipPort = 0;
            // hislipPort stays 0 on the local-server path; only StartXApp sets it. Both paths
            // leave requestFactory set, and every request below is built from it.
            if (startApp)
                StartXApp(chassis, slot, disableCloseButton, ref hislipPort);
            else
                StartPhysicsRequest(chassis, slot);


            // Construct physics request for implementation
            this.m_PowerServoRequest = (Agilent.SAPhysics.PowerServo.PowerServoRequest)this.requestFactory.ConstructRequest("PowerServo");
            // The source-only request takes an extra argument of 1. It gets the same handlers as
            // the main request, so its completions also land in m_PowerServoResults and release
            // the same events.
            this.m_PowerServoRequestSourceOnly = (Agilent.SAPhysics.PowerServo.PowerServoRequest)this.requestFactory.ConstructRequest("PowerServo", 1);

            this.m_PowerServoRequest.Complete += Agilent.SAPhysics.PowerServo.EventShim1.Create(new Agilent.SAPhysics.PowerServo.CompleteEventHandler(this.PowerServoCompleted));
            this.m_PowerServoRequestSourceOnly.Complete += Agilent.SAPhysics.PowerServo.EventShim1.Create(new Agilent.SAPhysics.PowerServo.CompleteEventHandler(this.PowerServoCompleted));

            this.m_HWCapabilityRequest = (Agilent.SAPhysics.HWCapability.HWCapabilityRequest)this.requestFactory.ConstructRequest("HWCapability");
            this.m_HWCapabilityRequest.Complete += Agilent.SAPhysics.HWCapability.EventShim.Create(new Agilent.SAPhysics.HWCapability.CompleteEventHandler(this.HWCapabilityRequestCompleted));

            // WaitForTrigger and Triggered of both requests feed mArmedEvent and mTriggeredEvent,
            // so the wait methods cannot tell which request signalled.
            this.m_PowerServoRequest.WaitForTrigger += Agilent.Physics.PhysicsResultShim1.Create(new Agilent.Physics.WaitForTriggerEventHandler(this.Event_WaitUntilArmed));
            this.m_PowerServoRequestSourceOnly.WaitForTrigger += Agilent.Physics.PhysicsResultShim1.Create(new Agilent.Physics.WaitForTriggerEventHandler(this.Event_WaitUntilArmed));

            this.m_PowerServoRequest.Triggered += Agilent.Physics.PhysicsResultShim1.Create(new EventHandler(this.Event_WaitUntilTriggered));
            this.m_PowerServoRequestSourceOnly.Triggered += Agilent.Physics.PhysicsResultShim1.Create(new EventHandler(this.Event_WaitUntilTriggered));



            // Analog debug and physics status requests each get one completion handler, used later
            // by ReadModuleTemperature and QueryAlignmentStatus.
            this.m_AnalogDebugRequest = (Agilent.SAPhysics.AnalogDebug.AnalogDebugRequest)this.requestFactory.ConstructRequest("AnalogDebug");
            this.m_AnalogDebugRequest.Complete += Agilent.SAPhysics.AnalogDebug.AnalogDebugShim.Create(new Agilent.SAPhysics.AnalogDebug.CompleteHandler(this.AnalogDebugRequestCompleted));

            this.m_PhysicsStatusRequest = (Agilent.SAPhysics.PhysicsStatus.PhysicsStatusRequest)this.requestFactory.ConstructRequest("PhysicsStatus");
            this.m_PhysicsStatusRequest.Complete += Agilent.SAPhysics.PhysicsStatus.EventShim.Create(new Agilent.SAPhysics.PhysicsStatus.CompleteEventHandler(this.PhysicsStatusCompleted));

            // The alignment tables are created before the list request because AddAlignmentToList,
            // called below, writes into them.
            this.m_alignmentGroupNames = new Hashtable();
            this.m_AlignmentAllNowAlignments = new ArrayList();
            AlignmentsListRequest alignmentsListRequest = this.requestFactory.ConstructRequest("AlignmentsList") as AlignmentsListRequest;

            if (alignmentsListRequest != null)
            {
                Agilent.Physics.AlignmentsList.CompleteHandler completeHandler = Agilent.Physics.AlignmentsList.AlignmentsListShim.Create(new Agilent.Physics.AlignmentsList.CompleteHandler(this.AlignmentsListRequestCompleted));
                Agilent.Physics.AbortCompleteEventHandler abortCompleteHandler = Agilent.Physics.PhysicsResultShim.Create(new Agilent.Physics.AbortCompleteEventHandler(this.AlignmentsListRequestAbortCompleted));
                alignmentsListRequest.Complete += completeHandler;
                alignmentsListRequest.AbortComplete += abortCompleteHandler;
                // Blocks with no timeout until AlignmentsListRequestCompleted has stored the
                // groups and table and set the event. The handlers are then detached and the
                // request disposed before the results are walked.
                alignmentsListRequest.Process(true);
                this.m_AlignmentsListRequestResetEvent.WaitOne();

                alignmentsListRequest.AbortComplete -= abortCompleteHandler;
                alignmentsListRequest.Complete -= completeHandler;
                alignmentsListRequest.Dispose();

                // Walks groups in list order, and a group without an ArrayList in the table is
                // skipped. The group order decides which group a shared alignment name is recorded
                // under.
                foreach (string item in m_groups)
                {
                    ArrayList list = m_alignmentsHashTable[item] as ArrayList;
                    if (list != null)
                    {
                        foreach (string text in list)
                        {
                            AddAlignmentToList(text, item);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Stores the results of either power-servo request under lock(this). In finally it sets
        /// the multi-thread event when the results carry MultiThreadCompleteEvent, and the
        /// single-thread event otherwise.
        /// </summary>
        public void PowerServoCompleted(Object sender, Object args)
        {
            try
            {
                lock (this)
                {
                    this.m_PowerServoResults = (Agilent.SAPhysics.PowerServo.CompleteEventArgs)args;
                    this.m_PowerServoDone = true;
                }
            }
            catch (Exception ex)
            {
                throw new ComErrorException((int)M9420ErrorEnums.PhysicsError,
                   string.Format("PowerServoCompleted Error: " + ex.Message));
            }
            finally
            {

                if (m_PowerServoResults.MultiThreadCompleteEvent)
                {
                    m_PowerServoMultiThreadAutoResetEvent.Set();
                }
                else
                    m_PowerServoAutoResetEvent.Set();
            }



        }

        /// <summary>
        /// Clears the single-thread, armed and triggered events; the multi-thread event is left as
        /// it is.
        /// </summary>
        private void ResetAllEventState()
        {
            m_PowerServoAutoResetEvent.Reset();
            mArmedEvent.Reset();
            mTriggeredEvent.Reset();
        }

        /// <summary>
        /// Takes and releases the instance lock, which the completion handlers hold while storing
        /// results, then sets mArmedEvent in finally.
        /// </summary>
        public void Event_WaitUntilArmed(Object sender, Object args)
        {
            try
            {
                lock (this)
                {
                }
            }
            catch (Exception ex)
            {
                throw new ComErrorException((int)M9420ErrorEnums.PhysicsError,
                   string.Format("Event_WaitUntilArmed Error: " + ex.Message));
            }
            finally
            {
                mArmedEvent.Set();
            }
        }

        /// <summary>
        /// Same pattern for mTriggeredEvent; the error text in the catch names
        /// Event_WaitUntilArmed.
        /// </summary>
        public void Event_WaitUntilTriggered(Object sender, Object args)
        {
            try
            {
                lock (this)
                {
                }
            }
            catch (Exception ex)
            {
                throw new ComErrorException((int)M9420ErrorEnums.PhysicsError,
                   string.Format("Event_WaitUntilArmed Error: " + ex.Message));
            }
            finally
            {
                mTriggeredEvent.Set();
            }
        }

        /// <summary>
        /// Stores the capability results under the lock; the finally block releases the wait in
        /// GetHWCapability.
        /// </summary>
        public void HWCapabilityRequestCompleted(Object sender, Object args)
        {
            try
            {
                lock (this)
                {
                    this.HWCapabilityRequestResults = (Agilent.SAPhysics.HWCapability.CompleteEventArgs)args;
                }
            }
            catch (Exception ex)
            {
                throw new ComErrorException((int)M9420ErrorEnums.PhysicsError,
                   string.Format("HWCapabilityRequestCompleted Error: " + ex.Message));
            }
            finally
            {
                m_HWCapabilityRequestResetEvent.Set();
            }
        }



        /// <summary>
        /// Stores the analog debug results under the lock; the finally block releases the wait in
        /// ReadModuleTemperature.
        /// </summary>
        public void AnalogDebugRequestCompleted(Object sender, Object args)
        {
            try
            {
                lock (this)
                {
                    this.AnalogDebugRequestResults = (Agilent.SAPhysics.AnalogDebug.CompleteEventArgs)args;
                }
            }
            catch (Exception ex)
            {
                throw new ComErrorException((int)M9420ErrorEnums.PhysicsError,
                   string.Format("AnalogDebugRequest Error: " + ex.Message));
            }
            finally
            {
                m_AnalogDebugRequestResetEvent.Set();
            }
        }

        /// <summary>
        /// Stores the time/temperature stamp and releases the wait in QueryAlignmentStatus. No lock
        /// is taken here.
        /// </summary>
        public void PhysicsStatusCompleted(object sender, object statusEventArgs)
        {
            this.m_TimeTemperatureStamp = ((Agilent.SAPhysics.PhysicsStatus.CompleteEventArgs)statusEventArgs).TimeTemperature;
            m_PhysicsStatusRequestResetEvent.Set();
        }

        /// <summary>
        /// Captures the valid alignment table and group list and releases the wait in
        /// CreatePhysics.
        /// </summary>
        public void AlignmentsListRequestCompleted(object sender, object args)
        {
            AlignmentsListEventArgs alignmentsListEventArgs = (AlignmentsListEventArgs)args;
            this.m_alignmentsHashTable = alignmentsListEventArgs.ValidAlignmentsHT;
            this.m_groups = alignmentsListEventArgs.ValidGroupsList;
            m_AlignmentsListRequestResetEvent.Set();
        }

        /// <summary>
        /// Only casts its arguments; it does not set m_AlignmentsListRequestResetEvent.
        /// </summary>
        public void AlignmentsListRequestAbortCompleted(object sender, object args)
        {
            Agilent.Physics.PhysicsResultEventArgs physicsResultEventArgs = (Agilent.Physics.PhysicsResultEventArgs)args;
        }

        /// <summary>
        /// A new alignment name is recorded with its group, and names already recorded are ignored,
        /// so the first group wins. Only alignments that report IsAlignAllNow go into the list used
        /// by QueryAlignmentStatus and Align. ConstructAlignment runs even for a name already
        /// recorded.
        /// </summary>
        private void AddAlignmentToList(string alignmentName, string groupName)
        {
            Agilent.SAPhysics.Alignment.AlignmentRequest alignmentRequest = requestFactory.ConstructAlignment(alignmentName) as Agilent.SAPhysics.Alignment.AlignmentRequest;
            if (alignmentRequest != null && !m_alignmentGroupNames.ContainsKey(alignmentName))
            {
                if (alignmentRequest.IsAlignAllNow())
                {
                    m_AlignmentAllNowAlignments.Add(alignmentRequest);
                }
                m_alignmentGroupNames[alignmentName] = groupName;
            }
        }


        public int ChassisNumber
        {
            get { return mChassisNumber; }
        }

        public int SlotNumber
        {
            get { return mSlotNumber; }
        }

        /// <summary>
        /// Null on the embedded-application path, where StartPhysicsRequest is not called.
        /// </summary>
        public Agilent.Physics.PhysicsServer physicsServer
        {
            get { return this.m_server; }
        }

        /// <summary>
        /// Local-server start. It constructs the hardware control factory from a module
        /// configuration file with one construction specifier built from the chassis and slot that
        /// CreatePhysics passes. It then builds the physics server from the factory's algorithm
        /// builders, initialises it, and creates the request factory over it.
        /// </summary>
        private void StartPhysicsRequest(int pciBus, int pciDevice)
        {
            string moduleConfigurationsFileName = @"C:\ProgramData\Keysight\X-Series Instrument\M9420AModules.config";
            string productID = "M9420A";
            string vendor = "Genova";
            string[] configChoices = { "" };
            List<Agilent.Physics.ConstructionSpecifier> constructionSpecifiers = new List<Agilent.Physics.ConstructionSpecifier>();
            constructionSpecifiers.Add(new Agilent.Physics.ConstructionSpecifier((UInt16)pciBus, (UInt16)pciDevice));
            this.m_controlFactory = Agilent.Physics.SAHardwareControlFactory.Instance;
            try
            {
                // Exceptions from construction are replaced by a plain Exception that carries only
                // the message.
                m_controlFactory.Construct(moduleConfigurationsFileName, productID, vendor, configChoices, null, constructionSpecifiers, 0);
            }
            catch (Exception e)
            {
                throw new System.Exception(e.Message);
            }

            // Get constructed algorithm builders.
            Hashtable algorithmBuilders = m_controlFactory.AlgorithmBuilders;

            // We only enable multiple queues
            Agilent.Physics.PhysicsServer.MultiQueueEnabled = true;
            // Initialize physics server with algorithm builders.
            this.m_server = new Agilent.Physics.PhysicsServer(algorithmBuilders);
            // Init runs before the request factory is created over the server. The static
            // MultiQueueEnabled switch is set before the server is constructed.
            this.m_server.Init();
            this.requestFactory = new Agilent.Physics.PhysicsRequestFactory(this.m_server);
        }
        public Agilent.Physics.PhysicsRequestFactory physicsRequestFactory
        {
            get { return this.requestFactory; }
        }
        #endregion

        #region X-App

        /// <summary>
        /// Embedded-application start. A new STA thread constructs the host while this thread polls
        /// in WaitxSAProcess, then the request factory is taken from the host. Only
        /// ExternalException is rewrapped here; exceptions thrown in StartxSAProcess arise on the
        /// worker thread, not inside this try block.
        /// </summary>
        public void StartXApp(int chassis, int slot, bool disableCloseButton, ref int hislipPort)
        {
            try
            {
                System.Threading.ThreadStart threadStart = delegate ()
                {
                    this.StartxSAProcess(chassis, slot, disableCloseButton);
                };
                System.Threading.Thread main = new System.Threading.Thread(threadStart);
                // The apartment state must be set before Start, so the host is constructed on an
                // STA thread.
                main.SetApartmentState(System.Threading.ApartmentState.STA);
                main.Start();

                WaitxSAProcess(ref hislipPort);

                this.requestFactory = this.EmbedxSAHost.EmbedXPhysicsRequestFactory;
            }
            catch (System.Runtime.InteropServices.ExternalException err)
            {
                throw new ComErrorException((int)M9420ErrorEnums.HardwareInitializationError,
                   string.Format("Error when start XApp : " + err.Message));
            }
        }


        private void StartxSAProcess(int chassis, int slot, bool disableCloseButton)
        {
            try
            {
                // The singleton host is stored in EmbedxSAHost before Construct runs, so the
                // polling thread can find the field while construction is still under way.
                this.EmbedxSAHost = EmbedxHost.Instance();
                this.EmbedxSAHost.Construct(chassis, slot, disableCloseButton);
            }
            catch (Exception ex)
            {
                throw new ComErrorException((int)M9420ErrorEnums.PhysicsError,
                   string.Format("StartxSAProcess Error: " + ex.Message));
            }
        }


        /// <summary>
        /// Polls every 3 s until the host exposes a request factory or 600000 ms (10 minutes) pass.
        /// It then builds the HiSLIP resource string from the host's device number and retries an
        /// identification query every 3 s until the reply has the expected model prefix. Both loops
        /// share one stopwatch, so if the first takes 4 minutes the second has 6 left. Running out
        /// of time returns without an error.
        /// </summary>
        private void WaitxSAProcess(ref int hislipPort)
        {
            const int VI_ATTR_TMO_VALUE = 0x3FFF001A;
            int visuSession = 0;
            int visuIndex = 0;
            string id = "";
            string instrumentAddress = "";

            //initialize timer for maximum of 10 minutes "should be plenty" if the physics doesn't connect in this time then the user needs
            //to fix it. The app is probably not running. 
            Stopwatch timer = new Stopwatch();

            AgVisa32.viOpenDefaultRM(out visuSession);
            timer.Reset();
            timer.Restart();

            do
            {
                System.Threading.Thread.Sleep(3000);

            } while (this.EmbedxSAHost.EmbedXPhysicsRequestFactory == null && timer.ElapsedMilliseconds < 600000);

            hislipPort = this.EmbedxSAHost.HiSLIPDeviceNumber;
            instrumentAddress = "TCPIP0::localhost::hislip" + hislipPort + "::INSTR";

            do
            {
                AgVisa32.viOpen(visuSession, instrumentAddress, 0, 0, out visuIndex);
                // Each attempt opens a new session with a 10000 ms I/O timeout, sends the query,
                // reads up to 1024 characters and closes the session.
                AgVisa32.viSetAttribute(visuIndex, VI_ATTR_TMO_VALUE, 10000);
                AgVisa32.viPrintf(visuIndex, "*IDN?\n");
                AgVisa32.viRead(visuIndex, out id, 1024);
                AgVisa32.viClose(visuIndex);
                System.Threading.Thread.Sleep(3000);
            } while (!id.StartsWith("Keysight Technologies,M942") && timer.ElapsedMilliseconds < 600000);
            AgVisa32.viClose(visuSession);

        }
        #endregion

        #region Packet License

        /// <summary>
        /// Property getter that runs a pack-license summary on the single-thread path and waits
        /// with no timeout. Reading it therefore issues a request and leaves PackLicense mode set.
        /// </summary>
        public string PackSummary
        {
            get
            {
                m_PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.PackLicense;
                m_PowerServoRequest.PacketLicenseActives = Agilent.SAPhysics.PowerServo.PacketLicenseActives.Summary;

                this.Process();

                m_PowerServoAutoResetEvent.WaitOne();
                return this.m_PowerServoResults.Summary;
            }
        }

        /// <summary>
        /// Queries one slot, with Index narrowed to UInt16. Status, time, file name and waveform
        /// identifier come from the completed run, and the method returns true on every path that
        /// returns.
        /// </summary>
        public bool ReadSlot(int Index, out string Status, out string Time, out string Filename, out string WaveformId)
        {
            m_PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.PackLicense;
            m_PowerServoRequest.PacketLicenseActives = Agilent.SAPhysics.PowerServo.PacketLicenseActives.QuerySlot;
            m_PowerServoRequest.SlotIndex = (UInt16)Index;

            this.Process();

            m_PowerServoAutoResetEvent.WaitOne();
            Status = m_PowerServoResults.PacketLicenseInfo.status;
            Time = m_PowerServoResults.PacketLicenseInfo.time;
            Filename = m_PowerServoResults.PacketLicenseInfo.filename;
            WaveformId = m_PowerServoResults.PacketLicenseInfo.waveformidentifier;
            return true;
        }

        /// <summary>
        /// Locks one slot with the same request pattern; the return value is a constant true.
        /// </summary>
        public bool LockSlot(int Index)
        {
            m_PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.PackLicense;
            m_PowerServoRequest.PacketLicenseActives = Agilent.SAPhysics.PowerServo.PacketLicenseActives.Lock;
            m_PowerServoRequest.SlotIndex = (UInt16)Index;

            this.Process();

            m_PowerServoAutoResetEvent.WaitOne();

            return true;
        }

        /// <summary>
        /// Updates one slot from the given file name; the return value is a constant true.
        /// </summary>
        public bool UpdateSlot(int Index, string Filename)
        {
            m_PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.PackLicense;
            m_PowerServoRequest.PacketLicenseActives = Agilent.SAPhysics.PowerServo.PacketLicenseActives.Update;
            m_PowerServoRequest.SlotIndex = (UInt16)Index;
            m_PowerServoRequest.FileName = Filename;

            this.Process();

            m_PowerServoAutoResetEvent.WaitOne();

            return true;
        }

        /// <summary>
        /// Restores one slot from the given directory; the return value is a constant true.
        /// </summary>
        public bool RestoreSlot(int Index, string DirectoryName)
        {
            m_PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.PackLicense;
            m_PowerServoRequest.PacketLicenseActives = Agilent.SAPhysics.PowerServo.PacketLicenseActives.Restore;
            m_PowerServoRequest.SlotIndex = (UInt16)Index;
            m_PowerServoRequest.DrectoryName = DirectoryName;

            this.Process();

            m_PowerServoAutoResetEvent.WaitOne();

            return true;
        }
        #endregion

        #region PeerToPeer

        /// <summary>
        /// Maps the peer-to-peer ARB format to the physics modulation type; unknown values become
        /// 32-bit IQ.
        /// </summary>
        private Agilent.SAPhysics.PowerServo.VsgModulationType ModulationTypeConvert(Keysight.TelvaTor.PeerToPeer.ArbDataFormat modulationType)
        {
            Agilent.SAPhysics.PowerServo.VsgModulationType result = Agilent.SAPhysics.PowerServo.VsgModulationType.Digital_IQ_32bit;

            switch (modulationType)
            {
                case Keysight.TelvaTor.PeerToPeer.ArbDataFormat.IQ32Bit:
                    result = Agilent.SAPhysics.PowerServo.VsgModulationType.Digital_IQ_32bit;
                    break;
                case Keysight.TelvaTor.PeerToPeer.ArbDataFormat.IQ64Bit:
                    result = Agilent.SAPhysics.PowerServo.VsgModulationType.Digital_IQ_64bit;
                    break;
                default:
                    result = Agilent.SAPhysics.PowerServo.VsgModulationType.Digital_IQ_32bit;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Reverse of the mapping above; unknown physics values become IQ32Bit.
        /// </summary>
        private Keysight.TelvaTor.PeerToPeer.ArbDataFormat ModulationTypeConvert(Agilent.SAPhysics.PowerServo.VsgModulationType modulationType)
        {
            Keysight.TelvaTor.PeerToPeer.ArbDataFormat result = Keysight.TelvaTor.PeerToPeer.ArbDataFormat.IQ32Bit;

            switch (modulationType)
            {
                case Agilent.SAPhysics.PowerServo.VsgModulationType.Digital_IQ_32bit:
                    result = Keysight.TelvaTor.PeerToPeer.ArbDataFormat.IQ32Bit;
                    break;
                case Agilent.SAPhysics.PowerServo.VsgModulationType.Digital_IQ_64bit:
                    result = Keysight.TelvaTor.PeerToPeer.ArbDataFormat.IQ64Bit;
                    break;
                default:
                    result = Keysight.TelvaTor.PeerToPeer.ArbDataFormat.IQ32Bit;
                    break;
            }
            return result;
        }

        /// <summary>
        /// F32 maps to CF32 and F64 to CF64; anything else becomes CF32.
        /// </summary>
        private Agilent.SAPhysics.PowerServo.PeerToPeerDataFormatEnum PeerToPeerDataFormatEnumConvert(Keysight.TelvaTor.PeerToPeer.PeerToPeerDataFormatEnum dataFormat)
        {
            Agilent.SAPhysics.PowerServo.PeerToPeerDataFormatEnum result;

            switch (dataFormat)
            {
                case Keysight.TelvaTor.PeerToPeer.PeerToPeerDataFormatEnum.F32:
                    result = Agilent.SAPhysics.PowerServo.PeerToPeerDataFormatEnum.CF32;
                    break;
                case Keysight.TelvaTor.PeerToPeer.PeerToPeerDataFormatEnum.F64:
                    result = Agilent.SAPhysics.PowerServo.PeerToPeerDataFormatEnum.CF64;
                    break;
                default:
                    result = Agilent.SAPhysics.PowerServo.PeerToPeerDataFormatEnum.CF32;
                    break;

            }
            return result;
        }

        /// <summary>
        /// Reverse of the format mapping above; unknown values become F32.
        /// </summary>
        private Keysight.TelvaTor.PeerToPeer.PeerToPeerDataFormatEnum PeerToPeerDataFormatEnumConvert(Agilent.SAPhysics.PowerServo.PeerToPeerDataFormatEnum dataFormat)
        {
            Keysight.TelvaTor.PeerToPeer.PeerToPeerDataFormatEnum result = Keysight.TelvaTor.PeerToPeer.PeerToPeerDataFormatEnum.F32;

            switch (dataFormat)
            {
                case Agilent.SAPhysics.PowerServo.PeerToPeerDataFormatEnum.CF32:
                    result = Keysight.TelvaTor.PeerToPeer.PeerToPeerDataFormatEnum.F32;
                    break;
                case Agilent.SAPhysics.PowerServo.PeerToPeerDataFormatEnum.CF64:
                    result = Keysight.TelvaTor.PeerToPeer.PeerToPeerDataFormatEnum.F64;
                    break;
                default:
                    result = Keysight.TelvaTor.PeerToPeer.PeerToPeerDataFormatEnum.F32;
                    break;

            }
            return result;
        }

        /// <summary>
        /// Four roles map by name; anything else becomes MasterConsumer.
        /// </summary>
        private Keysight.TelvaTor.PeerToPeer.PeerToPeerPortRoleEnum PeerToPeerPortRoleEnumConvert(Agilent.SAPhysics.PowerServo.PeerToPeerPortRoleEnum role)
        {
            Keysight.TelvaTor.PeerToPeer.PeerToPeerPortRoleEnum result = Keysight.TelvaTor.PeerToPeer.PeerToPeerPortRoleEnum.MasterConsumer;

            switch (role)
            {
                case Agilent.SAPhysics.PowerServo.PeerToPeerPortRoleEnum.MasterConsumer:
                    result = Keysight.TelvaTor.PeerToPeer.PeerToPeerPortRoleEnum.MasterConsumer;
                    break;
                case Agilent.SAPhysics.PowerServo.PeerToPeerPortRoleEnum.MasterProducer:
                    result = Keysight.TelvaTor.PeerToPeer.PeerToPeerPortRoleEnum.MasterProducer;
                    break;
                case Agilent.SAPhysics.PowerServo.PeerToPeerPortRoleEnum.SlaveConsumer:
                    result = Keysight.TelvaTor.PeerToPeer.PeerToPeerPortRoleEnum.SlaveConsumer;
                    break;
                case Agilent.SAPhysics.PowerServo.PeerToPeerPortRoleEnum.SlaveProducer:
                    result = Keysight.TelvaTor.PeerToPeer.PeerToPeerPortRoleEnum.SlaveProducer;
                    break;
                default:
                    result = Keysight.TelvaTor.PeerToPeer.PeerToPeerPortRoleEnum.MasterConsumer;
                    break;
            }
            return result;
        }

        #region Source

        /// <summary>
        /// Refreshes the source ports on the multi-thread path, then builds port objects on the
        /// driver only if it has none yet. An existing array is kept even if the reported port
        /// count has changed.
        /// </summary>
        public void UpdateSourceAvailablePeerToPeerPorts(Keysight.M9420.Source.M9420Source driver)
        {
            this.mSource = driver;
            m_PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.PeerToPeer;
            m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.VsgRefreshPorts;

            Process4MultiThread();
            WaitOne4MultiThread();

            int portsCount = m_PowerServoResults.VsgAvailablePeerToPeerPorts.Length;

            if (mSource.AvailablePeerToPeerPorts == null)
            {
                mSource.mAvailablePeerToPeerPorts = new SourcePeerToPeerPort[portsCount];

                // Each port gets this instance as owner, its port ID and converted role, plus the
                // VISA session and job IDs reported for it.
                for (int i = 0; i < portsCount; i++)
                {
                    PeerToPeerPortRoleEnum role = PeerToPeerPortRoleEnumConvert(m_PowerServoResults.VsgAvailablePeerToPeerPorts[i].Role);
                    mSource.mAvailablePeerToPeerPorts[i] =
                        new Keysight.TelvaTor.PeerToPeer.SourcePeerToPeerPort(this, m_PowerServoResults.VsgAvailablePeerToPeerPorts[i].PortID, role, false);

                    mSource.mAvailablePeerToPeerPorts[i].VisaSessionID = m_PowerServoResults.VsgAvailablePeerToPeerPorts[i].VisaSessionID;
                    mSource.mAvailablePeerToPeerPorts[i].JobID = m_PowerServoResults.VsgAvailablePeerToPeerPorts[i].JobID;
                }
            }
        }

        /// <summary>
        /// Passes straight through to the request and takes effect on the next Vsg peer-to-peer
        /// run.
        /// </summary>
        public int SourceActivePeerToPeerIndex
        {
            set { m_PowerServoRequest.VsgActivePeerToPeerPortIndex = value; }
            get { return m_PowerServoRequest.VsgActivePeerToPeerPortIndex; }
        }

        /// <summary>
        /// args must be a PeerToPeerSourceArgs; for other types the as-cast yields null and reading
        /// ReferenceName throws. After the run, modulation type, data format and byte count are
        /// written back into the same args object.
        /// </summary>
        public void SourcePeerToPeer_PrepareMaster(Keysight.TelvaTor.PeerToPeer.IPeerToPeerArgs args)
        {
            m_PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.PeerToPeer;
            Keysight.TelvaTor.PeerToPeer.PeerToPeerSourceArgs sargs = args as Keysight.TelvaTor.PeerToPeer.PeerToPeerSourceArgs;
            m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.VsgPrepareMaster;
            m_PowerServoRequest.VsgPeerToPeerReferenceName = sargs.ReferenceName;

            Process4MultiThread();
            WaitOne4MultiThread();

            sargs.ModulationType = ModulationTypeConvert(m_PowerServoResults.VsgPeerToPeerModulationType);
            sargs.DataFormat = PeerToPeerDataFormatEnumConvert(m_PowerServoResults.VsgPeerToPeerDataformat);
            sargs.NumBytes = m_PowerServoResults.VsgPeerToPeerNumBytes;
        }

        /// <summary>
        /// Slave preparation uses the same pattern and also returns the space and offset.
        /// </summary>
        public void SourcePeerToPeer_PrepareSlave(Keysight.TelvaTor.PeerToPeer.IPeerToPeerArgs args)
        {
            m_PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.PeerToPeer;
            Keysight.TelvaTor.PeerToPeer.PeerToPeerSourceArgs sargs = args as Keysight.TelvaTor.PeerToPeer.PeerToPeerSourceArgs;
            m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.VsgPrepareSlave;
            m_PowerServoRequest.VsgPeerToPeerReferenceName = sargs.ReferenceName;

            Process4MultiThread();
            WaitOne4MultiThread();

            sargs.ModulationType = ModulationTypeConvert(m_PowerServoResults.VsgPeerToPeerModulationType);
            sargs.DataFormat = PeerToPeerDataFormatEnumConvert(m_PowerServoResults.VsgPeerToPeerDataformat);
            sargs.Space = m_PowerServoResults.VsgPeerToPeerSpace;
            sargs.Offset = m_PowerServoResults.VsgPeerToPeerOffset;
            sargs.NumBytes = m_PowerServoResults.VsgPeerToPeerNumBytes;
        }

        /// <summary>
        /// Starts a source write on the multi-thread path and returns the job ID from the results.
        /// The unsigned peer offset is cast to Int64 for the request.
        /// </summary>
        public void SourcePeerToPeer_StartAsync(int peerVisaSessionId, Int16 peerSpace, UInt64 peerOffset, Int64 length, out int jobId)
        {
            m_PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.PeerToPeer;
            m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.VsgWrite;

            m_PowerServoRequest.VsgPeerToPeerVisaSessionID = peerVisaSessionId;
            m_PowerServoRequest.VsgPeerToPeerSpace = peerSpace;
            m_PowerServoRequest.VsgPeerToPeerOffset = (Int64)peerOffset;
            m_PowerServoRequest.VsgPeerToPeerLength = length;
            m_PowerServoRequest.VsgPeerToPeerVisaSessionID = peerVisaSessionId;

            //Call PS
            Process4MultiThread();
            WaitOne4MultiThread();

            jobId = m_PowerServoResults.VsgPeerToPeerJobId;
        }

        /// <summary>
        /// Sends the timeout to the physics layer and waits with no local timeout; returns true
        /// whenever the wait ends.
        /// </summary>
        public bool SourcePeerToPeer_Wait(int timeoutMs)
        {
            m_PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.PeerToPeer;
            m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.VsgWaitReady;
            m_PowerServoRequest.VsgPeerToPeerTimeout = timeoutMs;

            Process4MultiThread();
            WaitOne4MultiThread();
            return true;
        }

        /// <summary>
        /// Stops the source peer-to-peer transfer and waits on the multi-thread event.
        /// </summary>
        public void SourcePeerToPeer_Stop()
        {
            m_PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.PeerToPeer;
            m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.VsgStop;

            Process4MultiThread();
            WaitOne4MultiThread();
        }
        #endregion

        #region Receiver

        /// <summary>
        /// Receiver counterpart of the source refresh, but on the single-thread path, so it also
        /// resets the armed and triggered events. An existing port array is kept.
        /// </summary>
        public void UpdateReceiverAvailablePeerToPeerPorts(Keysight.M9420.Receiver.M9420Receiver driver)
        {
            this.mReceiver = driver;
            m_PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.PeerToPeer;
            m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.VsaRefreshPorts;

            Process();
            m_PowerServoAutoResetEvent.WaitOne();

            int portsCount = m_PowerServoResults.VsaAvailablePeerToPeerPorts.Length;
            if (mReceiver.AvailablePeerToPeerPorts == null)
            {
                mReceiver.mAvailablePeerToPeerPorts = new ReceiverPeerToPeerPort[portsCount];

                for (int i = 0; i < portsCount; i++)
                {
                    PeerToPeerPortRoleEnum role = PeerToPeerPortRoleEnumConvert(m_PowerServoResults.VsaAvailablePeerToPeerPorts[i].Role);
                    mReceiver.mAvailablePeerToPeerPorts[i] =
                         new Keysight.TelvaTor.PeerToPeer.ReceiverPeerToPeerPort(this, m_PowerServoResults.VsaAvailablePeerToPeerPorts[i].PortID, role, false);

                    mReceiver.mAvailablePeerToPeerPorts[i].VisaSessionID = m_PowerServoResults.VsaAvailablePeerToPeerPorts[i].VisaSessionID;
                    mReceiver.mAvailablePeerToPeerPorts[i].JobID = m_PowerServoResults.VsaAvailablePeerToPeerPorts[i].JobID;
                }
            }
        }

        public int ReceiverActivePeerToPeerIndex
        {
            set { m_PowerServoRequest.VsaActivePeerToPeerPortIndex = value; }
            get { return m_PowerServoRequest.VsaActivePeerToPeerPortIndex; }
        }

        /// <summary>
        /// args must be a PeerToPeerReceiverArgs. Capture ID, start sample and sample count go in;
        /// data format, scale factor, overload and byte count come back in the same object.
        /// </summary>
        public void ReceiverPeerToPeer_PrepareMaster(Keysight.TelvaTor.PeerToPeer.IPeerToPeerArgs args)
        {
            m_PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.PeerToPeer;
            Keysight.TelvaTor.PeerToPeer.PeerToPeerReceiverArgs rargs = args as Keysight.TelvaTor.PeerToPeer.PeerToPeerReceiverArgs;
            m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.VsaPrepareMaster;

            m_PowerServoRequest.VsaPeerToPeerCaptureID = rargs.CaptureID;
            m_PowerServoRequest.VsaPeerToPeerStartSample = rargs.StartSample;
            m_PowerServoRequest.VsaPeerToPeerNumSamples = rargs.NumSamples;

            Process();
            m_PowerServoAutoResetEvent.WaitOne();

            rargs.DataFormat = PeerToPeerDataFormatEnumConvert(m_PowerServoResults.VsaPeerToPeerDataFormat);
            rargs.ScaleFactor = m_PowerServoResults.VsaPeerToPeerScalFactor;
            rargs.Overload = m_PowerServoResults.VsaPeerToPeerOverload;
            rargs.NumBytes = m_PowerServoResults.VsaPeerToPeerNumBytes;
        }

        /// <summary>
        /// Starts a receiver read and returns its job ID. It follows the source version's field
        /// pattern but waits on the single-thread event.
        /// </summary>
        public void ReceiverPeerToPeer_StartAsync(int peerVisaSessionId, Int16 peerSpace, UInt64 peerOffset, Int64 length, out int jobId)
        {
            m_PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.PeerToPeer;
            m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.VsaRead;

            m_PowerServoRequest.VsaPeerToPeerVisaSessionID = peerVisaSessionId;
            m_PowerServoRequest.VsaPeerToPeerSpace = peerSpace;
            m_PowerServoRequest.VsaPeerToPeerOffset = (Int64)peerOffset;
            m_PowerServoRequest.VsaPeerToPeerLength = length;
            m_PowerServoRequest.VsaPeerToPeerVisaSessionID = peerVisaSessionId;

            //Call PS
            Process();
            m_PowerServoAutoResetEvent.WaitOne();

            jobId = m_PowerServoResults.VsaPeerToPeerJobId;
        }

        /// <summary>
        /// Sends the timeout to the physics layer and waits on the single-thread event with no
        /// local timeout; returns true whenever the wait ends.
        /// </summary>
        public bool ReceiverPeerToPeer_Wait(int timeoutMs)
        {
            m_PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.PeerToPeer;
            m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.VsaWaitReady;
            m_PowerServoRequest.VsaPeerToPeerTimeout = timeoutMs;

            Process();
            m_PowerServoAutoResetEvent.WaitOne();
            return true;
        }

        /// <summary>
        /// Stops the receiver peer-to-peer transfer on the single-thread path.
        /// </summary>
        public void ReceiverPeerToPeer_Stop()
        {
            m_PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.PeerToPeer;
            m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.VsaStop;
            Process();
            m_PowerServoAutoResetEvent.WaitOne();
        }

        #endregion

        #endregion
        #region Functions not currently used


        public void UpdateSourceState()
        {
        }
        /// <summary>
        /// Maps the IF filter from the last results back to the receiver setting; unknown values
        /// become 40 MHz.
        /// </summary>
        public void UpdateReceiverState()
        {
            switch (m_PowerServoResults.IFFilterType)
            {
                case Agilent.SAPhysics.PowerServo.IFFilterType.FILT_40MHZ:
                    this.mTRX.M9420Receiver.IFFilterBandwidth = IFFilterBandwidth.Bandwidth_40MHz;
                    break;
                case Agilent.SAPhysics.PowerServo.IFFilterType.FILT_80MHZ:
                    this.mTRX.M9420Receiver.IFFilterBandwidth = IFFilterBandwidth.Bandwidth_80MHz;
                    break;
                case Agilent.SAPhysics.PowerServo.IFFilterType.FILT_160MHZ:
                    this.mTRX.M9420Receiver.IFFilterBandwidth = IFFilterBandwidth.Bandwidth_160MHz;
                    break;
                default:
                    this.mTRX.M9420Receiver.IFFilterBandwidth = IFFilterBandwidth.Bandwidth_40MHz;
                    break;
            }
        }

        /// <summary>
        /// Only prepares an ARB play action: mode, reference name, external trigger and start
        /// event. No Process call is made, so nothing runs until a later Process.
        /// </summary>
        public void PlayArb(string ReferenceName, Modulation.Events.StartEventType StartEvent)
        {
            PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.Action;
            this.m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.ActionArbPlay;

            PowerServoRequest.WaveformReferenceName = ReferenceName;

            ConfigureSourceExternalTrigger();
            // Source play start event
            switch (StartEvent)
            {
                case Modulation.Events.StartEventType.Immediate:
                    PowerServoRequest.ArbPlayStartEvent = Agilent.SAPhysics.PowerServo.ArbPlayStartEvent.Immediate;
                    break;
                case Modulation.Events.StartEventType.ExternalTrigger:
                    PowerServoRequest.ArbPlayStartEvent = Agilent.SAPhysics.PowerServo.ArbPlayStartEvent.ExternalTrigger;
                    break;
                case Modulation.Events.StartEventType.SoftwareTrigger:
                    PowerServoRequest.ArbPlayStartEvent = Agilent.SAPhysics.PowerServo.ArbPlayStartEvent.SoftwareTrigger;
                    break;
                default:
                    PowerServoRequest.ArbPlayStartEvent = Agilent.SAPhysics.PowerServo.ArbPlayStartEvent.Immediate;
                    break;
            }
        }

        /// <summary>
        /// Stops ARB playback and waits on the multi-thread event with no timeout.
        /// </summary>
        public void StopModulation()
        {
            PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.Action;
            this.m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.ActionArbStop;

            Process4MultiThread();
            WaitOne4MultiThread();
        }

        /// <summary>
        /// Uploads interleaved IQ doubles with marker bytes. The blanking marker is cast by numeric
        /// value, so the Marker and SigGenMarker members must line up numerically.
        /// </summary>
        public void UploadArbDm(string ReferenceName, double[] InterleavedIQ, byte[] Markers, double SampleRate, double RmsPower, double ScaleFactor, Marker RfBlankingMarker)
        {
            PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.Action;
            this.m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.LoadArb;

            m_PowerServoRequest.LoadWaveformType = Agilent.SAPhysics.PowerServo.LoadArbEnum.FromDoublesWiMarkers;
            m_PowerServoRequest.WaveformReferenceName = ReferenceName;
            m_PowerServoRequest.ArbDoubles = InterleavedIQ;
            m_PowerServoRequest.ArbMarkers = Markers;
            m_PowerServoRequest.ArbSampleRate = SampleRate;
            m_PowerServoRequest.ArbRmsValue = RmsPower;
            m_PowerServoRequest.ArbScaleFactor = ScaleFactor;
            m_PowerServoRequest.ArbRfBlankingMarker = (Agilent.SAPhysics.PowerServo.SigGenMarker)RfBlankingMarker;


            //Call PS
            Process4MultiThread();

            WaitOne4MultiThread();
        }

        /// <summary>
        /// Uploads interleaved IQ doubles without markers, with the given sample rate, RMS value
        /// and scale factor.
        /// </summary>
        public void UploadArbD(string ReferenceName, double[] InterleavedIQ, double SampleRate, double RmsPower, double ScaleFactor)
        {
            PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.Action;
            this.m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.LoadArb;

            m_PowerServoRequest.LoadWaveformType = Agilent.SAPhysics.PowerServo.LoadArbEnum.FromDoubles;
            m_PowerServoRequest.WaveformReferenceName = ReferenceName;
            m_PowerServoRequest.ArbDoubles = InterleavedIQ;
            m_PowerServoRequest.ArbSampleRate = SampleRate;
            m_PowerServoRequest.ArbRmsValue = RmsPower;
            m_PowerServoRequest.ArbScaleFactor = ScaleFactor;


            //Call PS
            Process4MultiThread();

            WaitOne4MultiThread();
        }

        /// <summary>
        /// Float variant of the upload; the same ARB fields are set from the arguments.
        /// </summary>
        public void UploadArbF(string ReferenceName, float[] InterleavedIQ, double SampleRate, double RmsPower, double ScaleFactor)
        {
            PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.Action;
            this.m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.LoadArb;

            m_PowerServoRequest.LoadWaveformType = Agilent.SAPhysics.PowerServo.LoadArbEnum.FromFloats;
            m_PowerServoRequest.WaveformReferenceName = ReferenceName;
            m_PowerServoRequest.ArbFloats = InterleavedIQ;
            m_PowerServoRequest.ArbSampleRate = SampleRate;
            m_PowerServoRequest.ArbRmsValue = RmsPower;
            m_PowerServoRequest.ArbScaleFactor = ScaleFactor;


            //Call PS
            Process4MultiThread();

            WaitOne4MultiThread();
        }

        /// <summary>
        /// Short-integer variant of the upload; the same ARB fields are set from the arguments.
        /// </summary>
        public void UploadArbS(string ReferenceName, short[] InterleavedIQ, double SampleRate, double RmsPower, double ScaleFactor)
        {
            PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.Action;
            this.m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.LoadArb;

            m_PowerServoRequest.LoadWaveformType = Agilent.SAPhysics.PowerServo.LoadArbEnum.FromShorts;
            m_PowerServoRequest.WaveformReferenceName = ReferenceName;
            m_PowerServoRequest.ArbShorts = InterleavedIQ;
            m_PowerServoRequest.ArbSampleRate = SampleRate;
            m_PowerServoRequest.ArbRmsValue = RmsPower;
            m_PowerServoRequest.ArbScaleFactor = ScaleFactor;


            //Call PS
            Process4MultiThread();

            WaitOne4MultiThread();
        }

        /// <summary>
        /// Splits FileName into directory and file name for the request, the same fields that
        /// LoadWaveform takes as separate arguments.
        /// </summary>
        public void UploadEncryptedArb(string ReferenceName, string FileName)
        {
            PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.Action;
            this.m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.LoadArb;

            m_PowerServoRequest.LoadWaveformType = Agilent.SAPhysics.PowerServo.LoadArbEnum.FromFile;
            m_PowerServoRequest.WaveformReferenceName = ReferenceName;

            m_PowerServoRequest.WaveformFilePath = Path.GetDirectoryName(FileName);
            m_PowerServoRequest.WaveformId = Path.GetFileName(FileName);


            //Call PS
            Process4MultiThread();

            WaitOne4MultiThread();
        }

        /// <summary>
        /// Removes the named ARB and waits on the multi-thread event.
        /// </summary>
        public void RemoveArb(string ReferenceName)
        {
            PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.Action;
            this.m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.ActionArbRemove;

            m_PowerServoRequest.WaveformReferenceName = ReferenceName;


            //Call PS
            Process4MultiThread();

            WaitOne4MultiThread();
        }

        /// <summary>
        /// Reads the ARB's sample rate, RMS value and scale factor from the results of the
        /// GetArbInformation run.
        /// </summary>
        public void ArbInformation(string ReferenceName, out double SampleRate, out double RmsPower, out double ScaleFactor)
        {
            PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.Action;
            this.m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.GetArbInformation;

            m_PowerServoRequest.WaveformReferenceName = ReferenceName;


            //Call PS
            Process4MultiThread();

            WaitOne4MultiThread();

            SampleRate = this.m_PowerServoResults.ArbSampleRate;
            RmsPower = this.m_PowerServoResults.ArbRmsValue;
            ScaleFactor = this.m_PowerServoResults.ArbScaleFactor;
        }

        /// <summary>
        /// Writes new sample rate, RMS and scale values for the named ARB.
        /// </summary>
        public void ModifyArbInformation(string ReferenceName, double SampleRate, double RmsPower, double ScaleFactor)
        {
            PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.Action;
            this.m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.SetArbInformation;

            m_PowerServoRequest.WaveformReferenceName = ReferenceName;
            m_PowerServoRequest.ArbSampleRate = SampleRate;
            m_PowerServoRequest.ArbRmsValue = RmsPower;
            m_PowerServoRequest.ArbScaleFactor = ScaleFactor;


            //Call PS
            Process4MultiThread();

            WaitOne4MultiThread();
        }

        /// <summary>
        /// Returns the catalog text from the results of the CatalogContents run.
        /// </summary>
        public string ModulationCatalogContents()
        {
            PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.Action;
            this.m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.CatalogContents;

            //Call PS
            Process4MultiThread();

            WaitOne4MultiThread();

            return m_PowerServoResults.ArbCatalogContents;

        }

        /// <summary>
        /// Empties the ARB catalog and waits on the multi-thread event.
        /// </summary>
        public void ClearModulationCatalog()
        {
            PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.Action;
            this.m_PowerServoRequest.ActionMethod = Agilent.SAPhysics.PowerServo.ActionMethodEnum.CatalogEmpty;

            Process4MultiThread();
            WaitOne4MultiThread();
        }
        #endregion

        #region USB

        /// <summary>
        /// Detects USB devices on the single-thread path and returns the device names from the
        /// results.
        /// </summary>
        public string[] NoiseSource_GetName()
        {
            m_PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.UsbConnection;
            m_PowerServoRequest.UsbAction = Agilent.SAPhysics.PowerServo.UsbActionStatus.USB_DETECT;

            Process();
            m_PowerServoAutoResetEvent.WaitOne();

            return m_PowerServoResults.UsbDevsName;
        }

        /// <summary>
        /// Connects the named USB device and returns the connection status text from the results.
        /// </summary>
        public string NoiseSource_Open(string name)
        {
            m_PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.UsbConnection;
            m_PowerServoRequest.UsbAction = Agilent.SAPhysics.PowerServo.UsbActionStatus.USB_CONNECT;
            m_PowerServoRequest.UsbConnecttDevs = name;

            Process();
            m_PowerServoAutoResetEvent.WaitOne();

            return m_PowerServoResults.ConnectStatus;
        }

        /// <summary>
        /// Disconnects the named USB device and returns the disconnection status text from the
        /// results.
        /// </summary>
        public string NoiseSource_Close(string name)
        {
            m_PowerServoRequest.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.UsbConnection;
            m_PowerServoRequest.UsbAction = Agilent.SAPhysics.PowerServo.UsbActionStatus.USB_DISCONNECT;
            m_PowerServoRequest.UsbDisConnectDevs = name;

            Process();
            m_PowerServoAutoResetEvent.WaitOne();

            return m_PowerServoResults.DisConnectStatus;
        }


        #endregion
        /// <summary>
        /// Requests a fresh time/temperature stamp, waits with no timeout, and asks each
        /// align-all-now alignment whether it is due. It builds one line per alignment, the name
        /// followed by ALIGNMENT NEEDED or ALIGNMENT NOT NEEDED and a newline. It returns true if
        /// any is due; an empty list gives an empty string and false.
        /// </summary>
        public bool QueryAlignmentStatus(out string alignmentStatus)
        {
            bool alignmentsRequired = false;
            this.m_PhysicsStatusRequest.Process();
            this.m_PhysicsStatusRequestResetEvent.WaitOne();

            alignmentStatus = "";
            foreach (Agilent.SAPhysics.Alignment.AlignmentRequest alignmentRequest in m_AlignmentAllNowAlignments)
            {
                if (alignmentRequest.AlignmentRequired(m_TimeTemperatureStamp))
                {
                    alignmentsRequired = true;
                    alignmentStatus += alignmentRequest.AlignmentName() + ",ALIGNMENT NEEDED\n";
                }
                else
                {
                    alignmentStatus += alignmentRequest.AlignmentName() + ",ALIGNMENT NOT NEEDED\n";
                }
            }

            return alignmentsRequired;
        }

        /// <summary>
        /// Runs each align-all-now alignment one at a time: attach the handler, start, wait with no
        /// timeout for AlignmentRequestCompleted, then detach. Every listed alignment runs, not
        /// only those QueryAlignmentStatus reported as due.
        /// </summary>
        public void Align()
        {
            Agilent.SAPhysics.Alignment.CompleteEventHandler completeHandler = new Agilent.SAPhysics.Alignment.CompleteEventHandler(this.AlignmentRequestCompleted);
            foreach (Agilent.SAPhysics.Alignment.AlignmentRequest alignmentRequest in m_AlignmentAllNowAlignments)
            {
                alignmentRequest.Complete += completeHandler;
                alignmentRequest.Process();
                this.m_AlignmentRequestResetEvent.WaitOne();
                alignmentRequest.Complete -= completeHandler;
            }
        }

        public void AlignmentRequestCompleted(object sender, object args)
        {
            m_AlignmentRequestResetEvent.Set();
        }

        #region Data transform
        /// <summary>
        /// Nyquist and RootNyquist become the _5 variants, and RootCosine becomes RootRaisedCosine.
        /// Unknown shapes throw ApplicationException rather than the ComErrorException that the
        /// other mappings use.
        /// </summary>
        private Agilent.Physics.ChannelFilterShapeEnum ChannelFilterShapeTransform(ChannelFilterShapes Shape)
        {
            Agilent.Physics.ChannelFilterShapeEnum shape = Agilent.Physics.ChannelFilterShapeEnum.ChannelFilter_RaisedCosine;
            switch (Shape)
            {
                case ChannelFilterShapes.None:
                    shape = Agilent.Physics.ChannelFilterShapeEnum.ChannelFilter_None;
                    break;
                case ChannelFilterShapes.Rectangular:
                    shape = Agilent.Physics.ChannelFilterShapeEnum.ChannelFilter_Rectangular;
                    break;
                case ChannelFilterShapes.Gaussian:
                    shape = Agilent.Physics.ChannelFilterShapeEnum.ChannelFilter_Gaussian;
                    break;
                case ChannelFilterShapes.Nyquist:
                    shape = Agilent.Physics.ChannelFilterShapeEnum.ChannelFilter_Nyquist_5;
                    break;
                case ChannelFilterShapes.RaisedCosine:
                    shape = Agilent.Physics.ChannelFilterShapeEnum.ChannelFilter_RaisedCosine;
                    break;
                case ChannelFilterShapes.RootCosine:
                    shape = Agilent.Physics.ChannelFilterShapeEnum.ChannelFilter_RootRaisedCosine;
                    break;
                case ChannelFilterShapes.RootNyquist:
                    shape = Agilent.Physics.ChannelFilterShapeEnum.ChannelFilter_RootNyquist_5;
                    break;
                default:
                    throw new ApplicationException(string.Format("Unkown Filter shape {0}", Description.GetAttribute(Shape)));
            }
            return shape;
        }

        /// <summary>
        /// Five window shapes map one-to-one, with FlatTop becoming Flattop and HdrFlatTop becoming
        /// HDRFlattop; anything else throws.
        /// </summary>
        private Agilent.SAPhysics.PowerServo.FFTWindowShapeEnum FftWindowShapeTransform(FftWindowShapes Shape)
        {
            Agilent.SAPhysics.PowerServo.FFTWindowShapeEnum windowShape = Agilent.SAPhysics.PowerServo.FFTWindowShapeEnum.Uniform;
            switch (Shape)
            {
                case FftWindowShapes.Uniform:
                    windowShape = Agilent.SAPhysics.PowerServo.FFTWindowShapeEnum.Uniform;
                    break;
                case FftWindowShapes.Hanning:
                    windowShape = Agilent.SAPhysics.PowerServo.FFTWindowShapeEnum.Hanning;
                    break;
                case FftWindowShapes.FlatTop:
                    windowShape = Agilent.SAPhysics.PowerServo.FFTWindowShapeEnum.Flattop;
                    break;
                case FftWindowShapes.HdrFlatTop:
                    windowShape = Agilent.SAPhysics.PowerServo.FFTWindowShapeEnum.HDRFlattop;
                    break;
                case FftWindowShapes.Gaussian:
                    windowShape = Agilent.SAPhysics.PowerServo.FFTWindowShapeEnum.Gaussian;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        string.Format("Unmapped window shape {0}", Description.GetAttribute(Shape)));
            }
            return windowShape;
        }

        /// <summary>
        /// Lengths from 2 to 512 map one-to-one; anything else throws.
        /// </summary>
        private Agilent.SAPhysics.PowerServo.FFTAcquisitionLength FftWindowLengthTransform(FftAcquisitionLength length)
        {
            Agilent.SAPhysics.PowerServo.FFTAcquisitionLength windowLength = Agilent.SAPhysics.PowerServo.FFTAcquisitionLength.LENGTH_512;
            switch (length)
            {
                case FftAcquisitionLength.FFTAcquisitionLength_512:
                    windowLength = Agilent.SAPhysics.PowerServo.FFTAcquisitionLength.LENGTH_512;
                    break;
                case FftAcquisitionLength.FFTAcquisitionLength_256:
                    windowLength = Agilent.SAPhysics.PowerServo.FFTAcquisitionLength.LENGTH_256;
                    break;
                case FftAcquisitionLength.FFTAcquisitionLength_128:
                    windowLength = Agilent.SAPhysics.PowerServo.FFTAcquisitionLength.LENGTH_128;
                    break;
                case FftAcquisitionLength.FFTAcquisitionLength_64:
                    windowLength = Agilent.SAPhysics.PowerServo.FFTAcquisitionLength.LENGTH_64;
                    break;
                case FftAcquisitionLength.FFTAcquisitionLength_32:
                    windowLength = Agilent.SAPhysics.PowerServo.FFTAcquisitionLength.LENGTH_32;
                    break;
                case FftAcquisitionLength.FFTAcquisitionLength_16:
                    windowLength = Agilent.SAPhysics.PowerServo.FFTAcquisitionLength.LENGTH_16;
                    break;
                case FftAcquisitionLength.FFTAcquisitionLength_8:
                    windowLength = Agilent.SAPhysics.PowerServo.FFTAcquisitionLength.LENGTH_8;
                    break;
                case FftAcquisitionLength.FFTAcquisitionLength_4:
                    windowLength = Agilent.SAPhysics.PowerServo.FFTAcquisitionLength.LENGTH_4;
                    break;
                case FftAcquisitionLength.FFTAcquisitionLength_2:
                    windowLength = Agilent.SAPhysics.PowerServo.FFTAcquisitionLength.LENGTH_2;
                    break;
                default:
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        string.Format("Unmapped window shape {0}", Description.GetAttribute(length)));
            }
            return windowLength;
        }
        #endregion
        #region Pulse ARB PA2 project

        #region Source Only
        /// <summary>
        /// Runs the source-only request's algorithm synchronously on this thread, using a clone of
        /// the main request's parameters forced to Prepare mode with the multi-thread flag applied.
        /// Abort and event reset follow the same rules as Process. Both completion events are then
        /// set, so waiters on either path are released once InternalExecute returns.
        /// </summary>
        public void ProcessSourceOnly(bool multiThreadEnable = false, bool resetEvent4MultiThread = false)
        {
            PowerServoRequestSourceOnly.MultiThreadEnable = multiThreadEnable;
            if (m_NeedPowerServoRequestAbort && PowerServoRequestSourceOnly.MultiThreadEnable == false)
            {
                this.m_PowerServoRequestSourceOnly.Abort();
                this.m_NeedPowerServoRequestAbort = false;
            }
            if (resetEvent4MultiThread)
            {
                this.m_PowerServoMultiThreadAutoResetEvent.Reset();
            }
            else
            {
                this.ResetAllEventState();
            }

            Agilent.Physics.PhysicsAlgorithm physicsAlgorithm = (Agilent.Physics.PhysicsAlgorithm)this.PowerServoRequestSourceOnly.PhysicsParameters.Algorithm;

            // Cloning means the main request's current settings are used but not changed; its own
            // OperationMode stays as it was.
            Agilent.SAPhysics.PowerServo.PowerServoParameters physicsParams = (Agilent.SAPhysics.PowerServo.PowerServoParameters)this.PowerServoRequest.PhysicsParameters.Clone();
            physicsParams.MultiThreadEnable = multiThreadEnable;
            physicsParams.OperationMode = Agilent.SAPhysics.PowerServo.OperationMode.Prepare;
            physicsAlgorithm.InternalExecute(physicsParams, new Agilent.Physics.AbortHandler(), true);

            this.m_PowerServoMultiThreadAutoResetEvent.Set();
            this.m_PowerServoAutoResetEvent.Set();
        }
        #endregion

        #endregion
    }
}
