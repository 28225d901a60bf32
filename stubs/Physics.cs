// Stand-in for the instrument and its physics layer: the physics server, request factory and hardware control
// factory of Keysight's X-Series physics layer (Agilent.Physics), written from the driver's calls.
// One M9420A VXT per chassis/slot, its RF output looped back to its RF input.
using System;
using System.Collections;
using System.Collections.Generic;
using Agilent.SAPhysics.PowerServo;

namespace Agilent.Physics
{
    public enum TriggerSource
    {
        TriggerSourceModeImmediate, TriggerSourceModeExternal1, TriggerSourceModePxiInternal, TriggerSourceModePxi0, TriggerSourceModePxi1,
        TriggerSourceModePxi2, TriggerSourceModePxi3, TriggerSourceModePxi4, TriggerSourceModePxi5, TriggerSourceModePxi6,
        TriggerSourceModePxi7, TriggerSourceModeRfBurst
    }

    public enum CRFSTriggerSource
    {
        CRFSTriggerSource_None, CRFSTriggerSource_External1, CRFSTriggerSource_PxiInternal, CRFSTriggerSource_Pxi0, CRFSTriggerSource_Pxi1,
        CRFSTriggerSource_Pxi2, CRFSTriggerSource_Pxi3, CRFSTriggerSource_Pxi4, CRFSTriggerSource_Pxi5, CRFSTriggerSource_Pxi6,
        CRFSTriggerSource_Pxi7
    }

    public enum TriggerSlope { PositiveSlope, NegativeSlope }

    public enum TriggerOutPolarity { TriggerOutPolarity_Positive, TriggerOutPolarity_Negative }

    public enum SignalInput { SignalInput_rfin, SignalInput_rfinout_fd, SignalInput_rfinout_hd }

    public enum CRFSourceRFIO
    {
        CRFSourceRFIO_RfOut, CRFSourceRFIO_TrxFullDuplex, CRFSourceRFIO_TrxHalfDuplex, CRFSourceRFIO_TrxHalfDuplexHighPower
    }

    public enum CRFSPlaybackMode { CRFSPlaybackMode_Single, CRFSPlaybackMode_Continuous }

    public enum CRFSNextTriggerAction { CRFSNextTriggerAction_Append, CRFSNextTriggerAction_Abort }

    public enum ChannelFilterShapeEnum
    {
        ChannelFilter_None, ChannelFilter_Rectangular, ChannelFilter_Gaussian, ChannelFilter_Nyquist_5, ChannelFilter_RaisedCosine,
        ChannelFilter_RootRaisedCosine, ChannelFilter_RootNyquist_5
    }

    public delegate void WaitForTriggerEventHandler(object sender, object args);

    public delegate void AbortCompleteEventHandler(object sender, object args);

    public static class PhysicsResultShim1
    {
        public static WaitForTriggerEventHandler Create(WaitForTriggerEventHandler handler) { return handler; }

        public static EventHandler Create(EventHandler handler) { return handler; }
    }

    public static class PhysicsResultShim
    {
        public static AbortCompleteEventHandler Create(AbortCompleteEventHandler handler) { return handler; }
    }

    public class PhysicsResultEventArgs : EventArgs
    {
    }

    public class TimeTemperatureStamp
    {
        public DateTime Time { get; internal set; }

        public double Temperature { get; internal set; }
    }

    public class AbortHandler
    {
    }

    public abstract class PhysicsAlgorithm
    {
        public abstract void InternalExecute(PhysicsParameters parameters, AbortHandler abortHandler, bool synchronous);
    }

    public class PhysicsParameters
    {
        public PhysicsAlgorithm Algorithm { get; internal set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    public class ConstructionSpecifier
    {
        public ConstructionSpecifier(ushort pciBus, ushort pciDevice)
        {
            PciBus = pciBus;
            PciDevice = pciDevice;
        }

        public ushort PciBus { get; private set; }

        public ushort PciDevice { get; private set; }
    }

    public sealed class SAHardwareControlFactory
    {
        private static readonly SAHardwareControlFactory sInstance = new SAHardwareControlFactory();

        public static SAHardwareControlFactory Instance
        {
            get { return sInstance; }
        }

        /// <summary>The module each constructed product is bound to, by product id.</summary>
        public Hashtable AlgorithmBuilders { get; private set; }

        public void Construct(string configFile, string productID, string vendor, string[] configChoices,
            object licence, List<ConstructionSpecifier> specifiers, int index)
        {
            ConstructionSpecifier specifier = specifiers[index];
            AlgorithmBuilders = new Hashtable { { productID, Instrument.At(specifier.PciBus, specifier.PciDevice) } };
        }

        public void Shutdown()
        {
            AlgorithmBuilders = null;
        }
    }

    public class PhysicsServer : MarshalByRefObject
    {
        private readonly Hashtable mAlgorithmBuilders;

        public PhysicsServer(Hashtable algorithmBuilders)
        {
            mAlgorithmBuilders = algorithmBuilders;
        }

        public static bool MultiQueueEnabled { get; set; }

        internal Instrument Instrument { get; private set; }

        public void Init()
        {
            foreach (object builder in mAlgorithmBuilders.Values)
            {
                Instrument = (Instrument)builder;
            }
        }

        public void Stop()
        {
            Instrument = null;
        }
    }

    public class PhysicsRequestFactory
    {
        private readonly PhysicsServer mServer;

        public PhysicsRequestFactory(PhysicsServer server)
        {
            mServer = server;
        }

        public object ConstructRequest(string name)
        {
            Instrument instrument = mServer.Instrument;
            switch (name)
            {
                case "PowerServo":
                    return new PowerServoRequest(new PowerServoAlgorithm(instrument));
                case "HWCapability":
                    return new Agilent.SAPhysics.HWCapability.HWCapabilityRequest();
                case "AnalogDebug":
                    return new Agilent.SAPhysics.AnalogDebug.AnalogDebugRequest(instrument);
                case "PhysicsStatus":
                    return new Agilent.SAPhysics.PhysicsStatus.PhysicsStatusRequest(instrument);
                case "AlignmentsList":
                    return new Agilent.Physics.AlignmentsList.AlignmentsListRequest();
                default:
                    throw new ArgumentException("Unknown physics request " + name);
            }
        }

        public object ConstructRequest(string name, int queue)
        {
            return ConstructRequest(name);
        }

        public object ConstructAlignment(string name)
        {
            return new Agilent.SAPhysics.Alignment.AlignmentRequest(mServer.Instrument, name);
        }
    }

    /// <summary>
    /// The state of one M9420A: what it keeps between requests and sessions.
    /// </summary>
    internal sealed class Instrument
    {
        internal const string Model = "M9420A";
        internal const string Firmware = "A.01.00";
        internal const string UsbNoiseSource = "USB NoiseSource 0";
        private static readonly Dictionary<string, Instrument> sInstruments = new Dictionary<string, Instrument>();
        private readonly DateTime mPoweredOn = DateTime.Now;

        internal readonly SortedDictionary<string, Waveform> Waveforms = new SortedDictionary<string, Waveform>(StringComparer.Ordinal);
        internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        internal readonly HashSet<string> Aligned = new HashSet<string>();
        internal string Playing;
        internal int LastJobId;

        private Instrument(int chassis, int slot)
        {
            Chassis = chassis;
            Slot = slot;
        }

        internal static Instrument At(int chassis, int slot)
        {
            lock (sInstruments)
            {
                string key = chassis + "/" + slot;
                Instrument instrument;
                if (!sInstruments.TryGetValue(key, out instrument))
                {
                    instrument = new Instrument(chassis, slot);
                    sInstruments[key] = instrument;
                }
                return instrument;
            }
        }

        internal int Chassis { get; private set; }

        internal int Slot { get; private set; }

        internal string SerialNumber
        {
            get { return string.Format("MY{0:D4}{1:D4}", Chassis, Slot); }
        }

        /// <summary>Module temperature in °C: it warms from 25 °C towards 45 °C after power-on.</summary>
        internal double Temperature
        {
            get { return 25.0 + 20.0 * (1.0 - Math.Exp(-(DateTime.Now - mPoweredOn).TotalSeconds / 600.0)); }
        }
    }
}
