// Stand-in for the instrument and its physics layer: the capability, debug, status, alignment and front-end
// requests of Keysight's X-Series physics layer, written from the driver's calls.
using System;
using System.Collections;
using Agilent.Physics;

namespace Agilent.SAPhysics.HWCapability
{
    public delegate void CompleteEventHandler(object sender, object args);

    public static class EventShim
    {
        public static CompleteEventHandler Create(CompleteEventHandler handler) { return handler; }
    }

    public class CompleteEventArgs : EventArgs
    {
        public string[] Options { get; internal set; }
        public string ModelNumber { get; internal set; }
        public double MinFreq { get; internal set; }
        public double MaxFreq { get; internal set; }
        public double MinRbw { get; internal set; }
        public double MaxRbw { get; internal set; }
        public Hashtable[] DIFCapability { get; internal set; }
        public Hashtable Query { get; internal set; }
    }

    /// <summary>The capability of an M9420A with options 506, B1X, M05, FDX, HDX, 1EA and PS1.</summary>
    public class HWCapabilityRequest
    {
        public event CompleteEventHandler Complete;

        private static Hashtable Port(double amplitudeMax)
        {
            return new Hashtable { { "AmplitudeMax", amplitudeMax } };
        }

        public void Process()
        {
            var ports = new Hashtable
            {
                { CRFSourceRFIO.CRFSourceRFIO_RfOut, Port(10.0) },
                { CRFSourceRFIO.CRFSourceRFIO_TrxFullDuplex, Port(10.0) },
                { CRFSourceRFIO.CRFSourceRFIO_TrxHalfDuplexHighPower, Port(20.0) }
            };
            var difCapability = new Hashtable
            {
                { "MaxIFBw", 160e6 }, { "MaxCaptureSamples64", (ulong)536870912 }, { "MinCaptureSamples", 16 }, { "MaxPwrAccSamples", 536870912 }
            };
            var results = new CompleteEventArgs
            {
                Options = new[] { "506", "B1X", "M05", "FDX", "HDX", "1EA", "PS1" },
                ModelNumber = Instrument.Model,
                MinFreq = 10e6,
                MaxFreq = 6e9,
                MinRbw = 10,
                MaxRbw = 40e6,
                DIFCapability = new[] { difCapability },
                Query = new Hashtable { { "InternalSourceCapability", new Hashtable { { "OutputPorts", ports } } } }
            };
            if (Complete != null)
            {
                Complete(this, results);
            }
        }
    }
}

namespace Agilent.SAPhysics.AnalogDebug
{
    public enum CommandEnum { readtestpoint }

    public delegate void CompleteHandler(object sender, object args);

    public static class AnalogDebugShim
    {
        public static CompleteHandler Create(CompleteHandler handler) { return handler; }
    }

    public class CompleteEventArgs : EventArgs
    {
        public double TestpointReadValue { get; internal set; }
    }

    public class AnalogDebugRequest
    {
        private readonly Instrument mInstrument;

        internal AnalogDebugRequest(Instrument instrument)
        {
            mInstrument = instrument;
        }

        public event CompleteHandler Complete;

        public CommandEnum Command { get; set; }

        public string SelectedTestpoint { get; set; }

        /// <summary>Reads the selected test point; the only one the module has is Source_SourceTemp (°C).</summary>
        public void Process()
        {
            double value = SelectedTestpoint == "Source_SourceTemp" ? mInstrument.Temperature : double.NaN;
            if (Complete != null)
            {
                Complete(this, new CompleteEventArgs { TestpointReadValue = value });
            }
        }
    }
}

namespace Agilent.SAPhysics.PhysicsStatus
{
    public delegate void CompleteEventHandler(object sender, object args);

    public static class EventShim
    {
        public static CompleteEventHandler Create(CompleteEventHandler handler) { return handler; }
    }

    public class CompleteEventArgs : EventArgs
    {
        public TimeTemperatureStamp TimeTemperature { get; internal set; }
    }

    public class PhysicsStatusRequest
    {
        private readonly Instrument mInstrument;

        internal PhysicsStatusRequest(Instrument instrument)
        {
            mInstrument = instrument;
        }

        public event CompleteEventHandler Complete;

        public void Process()
        {
            var stamp = new TimeTemperatureStamp { Time = DateTime.Now, Temperature = mInstrument.Temperature };
            if (Complete != null)
            {
                Complete(this, new CompleteEventArgs { TimeTemperature = stamp });
            }
        }
    }
}

namespace Agilent.SAPhysics.Alignment
{
    public delegate void CompleteEventHandler(object sender, object args);

    /// <summary>An align-all-now alignment: required until it has run on the module.</summary>
    public class AlignmentRequest
    {
        private readonly Instrument mInstrument;
        private readonly string mName;

        internal AlignmentRequest(Instrument instrument, string name)
        {
            mInstrument = instrument;
            mName = name;
        }

        public event CompleteEventHandler Complete;

        public bool IsAlignAllNow()
        {
            return true;
        }

        public bool AlignmentRequired(TimeTemperatureStamp stamp)
        {
            lock (mInstrument)
            {
                return !mInstrument.Aligned.Contains(mName);
            }
        }

        public string AlignmentName()
        {
            return mName;
        }

        public void Process()
        {
            lock (mInstrument)
            {
                mInstrument.Aligned.Add(mName);
            }
            if (Complete != null)
            {
                Complete(this, EventArgs.Empty);
            }
        }
    }
}

namespace Agilent.Physics.AlignmentsList
{
    public delegate void CompleteHandler(object sender, object args);

    public static class AlignmentsListShim
    {
        public static CompleteHandler Create(CompleteHandler handler) { return handler; }
    }

    public class AlignmentsListEventArgs : EventArgs
    {
        public Hashtable ValidAlignmentsHT { get; internal set; }
        public ArrayList ValidGroupsList { get; internal set; }
    }

    /// <summary>Lists the module's alignments by group: the receiver's and the source's.</summary>
    public class AlignmentsListRequest : IDisposable
    {
        public event CompleteHandler Complete;

        public event AbortCompleteEventHandler AbortComplete;

        public void Process(bool validOnly)
        {
            var alignments = new Hashtable
            {
                { "Receiver", new ArrayList { "RfResponseFast", "ConversionGain", "IfSlope" } },
                { "Source", new ArrayList { "IQMap", "IfResponse", "SourceOffset" } }
            };
            if (Complete != null)
            {
                Complete(this, new AlignmentsListEventArgs { ValidAlignmentsHT = alignments, ValidGroupsList = new ArrayList { "Receiver", "Source" } });
            }
        }

        public void Dispose()
        {
            AbortComplete = null;
        }
    }
}

namespace Agilent.SAPhysics.PowerRanging
{
    public enum PowerRangingMode { LowPowerGain }

    /// <summary>Front-end set-up of the receiver: the nominal power and peak-to-average ratio it is ranged for.</summary>
    public class ModularFrontEndSetup
    {
        internal double NominalPower;
        internal double PeakToAverage;
        internal double MixerLevelOffset;
        internal PowerRangingMode RangingMode;

        /// <summary>Highest level (dBm) the front end takes without overload.</summary>
        internal double MaxLevel
        {
            get { return NominalPower + PeakToAverage; }
        }

        public void SetNominalPower(double power) { NominalPower = power; }

        public void SetPeakToAveragePowerRatio(double ratio) { PeakToAverage = ratio; }

        public void SetMixerLevelOffset(double offset) { MixerLevelOffset = offset; }

        public void SetRangingMode(PowerRangingMode mode) { RangingMode = mode; }
    }
}
