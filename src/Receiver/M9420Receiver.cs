/*
 * Keeps the receiver's settings (frequency, power, IF bandwidth, peak-to-average, input port,
 * filter, mode and trigger objects). Numeric values are checked against ranges, and the port
 * against a list, all given at construction. Setters only store values; Apply then drives the
 * driver through a fixed configure, process and wait sequence, and Reset is DefaultSettings
 * followed by Apply. In simulation Apply returns at once, the active peer-to-peer index stays
 * local, and two driverless ports stand in for those the driver would otherwise supply.
 */
using System;
using Keysight.M9420.Util;
using Description = Keysight.M9420.Util.Description;

namespace Keysight.M9420.Receiver
{
    [System.Runtime.InteropServices.ComVisible(false)]
    internal sealed class M9420Receiver : IM9420Receiver
    {
        /// <summary>
        /// These ranges and the port list are passed in by the creator; the peak-to-average range
        /// instead comes from a shared constant.
        /// </summary>
        private readonly FixedRange<double> mIFBwLimits;
        private readonly FixedRange<double> mFrequencyLimits;
        private readonly FixedRange<double> mPowerLimits;
        private readonly FixedRange<double> mPeakToAverageLimits;
        private readonly Port[] mInputPortLimits;
        private double mFrequency;
        private double mIFBandwidth;
        private double mPeakToAverage;
        private double mPower;
        private Port mInputPort;
        private Acquisition.IAcquisitionTrigger mAcquisitonTrigger;
        private IInputTrigger mExternalTrigger;
        private IInputTrigger mRFBurstTrigger;
        private readonly ApiSession mSession;
        private readonly ConfigurePhysicsRequest mDriver;
        private readonly bool mSimulated;
        private int mActivePeerToPeerIndex;
        private IFFilterBandwidth mIFFiterBandwidth;

        public M9420Receiver(FixedRange<double> FrequencyLimit,
                             FixedRange<double> IFBwLimit,
                             FixedRange<double> PowerLimit,
                             Port[] InputPortLimit,
                             ConfigurePhysicsRequest driver,
                             ApiSession session)
        {
            mFrequencyLimits = FrequencyLimit;
            mIFBwLimits = IFBwLimit;
            mPowerLimits = PowerLimit;
            mInputPortLimits = InputPortLimit;
            mPeakToAverageLimits = M9420ParameterLimits.PEAK_TO_AVERAGE_LIMITS;
            mAcquisitonTrigger = new Acquisition.AcquisitionTrigger(session);
            mExternalTrigger = new Trigger.InputTrigger();
            mRFBurstTrigger = new Trigger.InputTrigger();
            mDriver = driver;
            mSession = session;
            mSimulated = mSession.Simulated;
            // This must come after mDriver and mSimulated are set, since it branches on simulation
            // and otherwise calls the driver.
            InitializePeerToPeerPorts();
        }

        public Acquisition.IAcquisitionTrigger AcquisitionTrigger
        {
            get { return mAcquisitonTrigger; }
        }

        public IInputTrigger ExternalTrigger
        {
            get { return mExternalTrigger; }
        }

        public IInputTrigger RFBurstTrigger
        {
            get { return mRFBurstTrigger; }
        }

        public double Frequency
        {
            get { return mFrequency; }
            set
            {
                // An out-of-range value throws before assignment, so the previous frequency is
                // kept; the other range-checked setters behave the same way.
                if (!mFrequencyLimits.IsValid(value))
                {
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                    mFrequencyLimits.RangeValidationErrorMessage(value, "Frequence", "Hz"));
                }
                    mFrequency = value;
            }
        }

        public void FrequencyLimits(out double minimum, out double maximum)
        {
            minimum = mFrequencyLimits.Minimum;
            maximum = mFrequencyLimits.Maximum;
        }

        public double Power
        {
            get { return mPower; }
            set
            {
                if (!mPowerLimits.IsValid(value))
                {
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError, 
                    mPowerLimits.RangeValidationErrorMessage(value,"Power","dBm"));
                }
                    mPower = value;
            }
        }

        public void PowerLimits(out double minimum, out double maximum)
        {
            minimum = mPowerLimits.Minimum;
            maximum = mPowerLimits.Maximum;
        }

        public double IFBandwidth
        {
            get { return mIFBandwidth; }
            set
            {
                if (!mIFBwLimits.IsValid(value))
                {
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                         mIFBwLimits.RangeValidationErrorMessage(value,"IFBandwidth","Hz"));
                }
                    mIFBandwidth = value;
            }
        }

        public void IFBandwidthLimits(out double minimum, out double maximum)
        {
            minimum = mIFBwLimits.Minimum;
            maximum = mIFBwLimits.Maximum;
        }

        public double PeakToAverage
        {
            get { return mPeakToAverage; }
            set
            {
                if(!mPeakToAverageLimits.IsValid(value))
                {
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                         mPeakToAverageLimits.RangeValidationErrorMessage(value, "PeakToAverage", "dB"));
                }
                    mPeakToAverage = value;
            }
        }

        /// <summary>
        /// Hands out the same array the InputPort setter checks against, so changes made to it
        /// change which ports are accepted.
        /// </summary>
        public void InputPortLimits(out Port[] InputPort)
        {
            InputPort = mInputPortLimits;
        }

        public Port InputPort
        {
            get { return mInputPort; }
            set
            {
                // A port is accepted only if it appears in the list given at construction.
                if (Array.IndexOf(mInputPortLimits, value) == -1)
                {
                    throw new ComErrorException(
                       (int)M9420ErrorEnums.ParameterValidationError, "Option Port does not support.");
                }
                    mInputPort = value;
            }
        }

        /// <summary>
        /// This offset and the filter settings below are stored without any check.
        /// </summary>
        public double MixerLevelOffset { get; set; }

        public IFFilterBandwidth IFFilterBandwidth
        {
            get { return mIFFiterBandwidth; }
            set { mIFFiterBandwidth = value; }
        }

        public bool IFFilterAutoSetting { get; set; }

        public Keysight.TelvaTor.PeerToPeer.IPeerToPeerPort[] AvailablePeerToPeerPorts
        {
            get { return mAvailablePeerToPeerPorts; }
        }

        public int ActivePeerToPeerIndex
        {
            get { return mActivePeerToPeerIndex; }
            set
            {
                // The driver is told first, so if it throws the stored index is left unchanged; no
                // check against the port array length is made here.
                if (!mSimulated)
                {
                    mDriver.ReceiverActivePeerToPeerIndex = value;
                }
                mActivePeerToPeerIndex = value;
            }
        }

        /// <summary>
        /// Backing array for AvailablePeerToPeerPorts; outside simulation this class assigns it
        /// nowhere, and the driver call below is handed this receiver instead.
        /// </summary>
        public Keysight.TelvaTor.PeerToPeer.ReceiverPeerToPeerPort[] mAvailablePeerToPeerPorts;

        public void InitializePeerToPeerPorts()
        {
            if (mSimulated)
            {
                // Simulation builds two ports with ids 1 and 2, both MasterConsumer and without a
                // driver.
                mAvailablePeerToPeerPorts = new Keysight.TelvaTor.PeerToPeer.ReceiverPeerToPeerPort[2];
                mAvailablePeerToPeerPorts[0] = new Keysight.TelvaTor.PeerToPeer.ReceiverPeerToPeerPort(
                    null, 1, Keysight.TelvaTor.PeerToPeer.PeerToPeerPortRoleEnum.MasterConsumer, true);
                mAvailablePeerToPeerPorts[1] = new Keysight.TelvaTor.PeerToPeer.ReceiverPeerToPeerPort(
                     null, 2, Keysight.TelvaTor.PeerToPeer.PeerToPeerPortRoleEnum.MasterConsumer, true);
                return ;
            }
            mDriver.UpdateReceiverAvailablePeerToPeerPorts(this);
        }
        public OptimizeMode OptimizeMode { get; set; }

        public bool RestartSourcePlayOnArm { get; set; }

        public Util.TriggerRouterDestinationEnum TriggerRouterDestination { get; set; }

        public void Reset()
        {
            // Defaults are stored first, then applied; in simulation Apply does nothing, so Reset
            // only resets the stored values.
            DefaultSettings();
            Apply();
        }

        public void Validate()
        {
        }

        /// <summary>
        /// Each value goes through its property setter, so a default outside the given ranges, or
        /// RFInput missing from the port list, makes this throw partway with the earlier defaults
        /// already stored.
        /// </summary>
        public void DefaultSettings()
        {
            Frequency = 1.0e9;
            Power = -10;
            // IF bandwidth and peak-to-average start at the top of their ranges.
            IFBandwidth = mIFBwLimits.Maximum;
            PeakToAverage = mPeakToAverageLimits.Maximum;
            InputPort = Port.RFInput;
            MixerLevelOffset = 0.0;
            OptimizeMode = OptimizeMode.Speed;
            RestartSourcePlayOnArm = true;
            IFFilterBandwidth = IFFilterBandwidth.Bandwidth_40MHz;
            IFFilterAutoSetting = true;

            AcquisitionTrigger.DefaultSettings();
            ExternalTrigger.DefaultSetting();
            // Each mode is set after DefaultSetting so it overrides whatever that call chose: the
            // external trigger uses pulse mode, and the RF burst trigger uses level mode with a
            // threshold of -20.
            ExternalTrigger.Mode = TriggerMode.Pulse;
            RFBurstTrigger.DefaultSetting();
            RFBurstTrigger.Mode = TriggerMode.Level;
            RFBurstTrigger.Threshold = -20;
            TriggerRouterDestination = TriggerRouterDestinationEnum.None;
        }

        public void Apply()
        {
            if (mSimulated)
            {
                return;
            }
            // The steps run in this order: initial setup, VSA setup, VSA frequency, then Process.
            mDriver.Initial_SetupVsaVsg();
            mDriver.ConfigureSetupVsa();
            mDriver.ConfigureSetVsaFrequency();
            mDriver.Process(false, false);
            // On a failed wait the session error queue is handed a physics error before
            // UpdateReceiverState can run.
            if (!mDriver.WaitForComplete(-1, false))
            {
                mSession.ErrorQueue.NewErrorAndThrow((int)M9420ErrorEnums.PhysicsError,
                        "Wait for PhysicsRequest to complete fail");
            }
            // This runs last, only after the driver reports the processing complete.
            mDriver.UpdateReceiverState();
        }
    }
}
