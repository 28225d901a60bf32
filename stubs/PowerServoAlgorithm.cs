// Stand-in for the instrument and its physics layer: what the M9420A does with a PowerServo request.
// Its RF output is looped back to its RF input; every result is computed from the request's settings.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Agilent.Physics;

namespace Agilent.SAPhysics.PowerServo
{
    internal sealed class Waveform
    {
        internal double[] IQ;
        internal byte[] Markers;
        internal SigGenMarker RfBlankingMarker;
        internal double SampleRate;
        internal double Rms;
        internal double Scale;
    }

    internal sealed class PowerServoAlgorithm : PhysicsAlgorithm
    {
        internal const double NoiseFloor = -120.0;
        private const int MaxServoSteps = 10;
        private const double FileSampleRate = 200e6;
        private const short ArbMemorySpace = 2;
        private const string ArbOperation = "PowerServoAlgorithm.ArbOperation - ";
        private const string UnsupportedWaveform = ArbOperation + "Upsupported Waveform Type!";
        private readonly Instrument mInstrument;

        internal PowerServoAlgorithm(Instrument instrument)
        {
            mInstrument = instrument;
        }

        /// <summary>Applies the source settings of the parameters at once; raises no event.</summary>
        public override void InternalExecute(PhysicsParameters parameters, AbortHandler abortHandler, bool synchronous)
        {
            Execute((PowerServoParameters)parameters);
        }

        internal CompleteEventArgs Execute(PowerServoParameters p)
        {
            var r = new CompleteEventArgs { MultiThreadCompleteEvent = p.MultiThreadEnable, IFFilterType = p.IFFilterType };
            var errors = new List<string>();
            lock (mInstrument)
            {
                switch (p.OperationMode)
                {
                    case OperationMode.DUT_Setups:
                        Measure(p, r);
                        break;
                    case OperationMode.Action:
                        ArbAction(p, r, errors);
                        break;
                    case OperationMode.Prepare:
                        if (p.GeneratePulseArbSequence)
                        {
                            PulseSequence(p, r, errors);
                        }
                        else if (p.WaveformReferenceName != null && mInstrument.Waveforms.ContainsKey(p.WaveformReferenceName))
                        {
                            mInstrument.Playing = p.WaveformReferenceName;
                        }
                        break;
                    case OperationMode.GetValue:
                        string value;
                        r.GetValue = mInstrument.Values.TryGetValue(p.SetGetValueKey, out value) ? value : string.Empty;
                        break;
                    case OperationMode.SetValue:
                        mInstrument.Values[p.SetGetValueKey] = p.SetValue;
                        break;
                    case OperationMode.PackLicense:
                        PackLicense(p, r, errors);
                        break;
                    case OperationMode.PeerToPeer:
                        PeerToPeer(p, r, errors);
                        break;
                    case OperationMode.UsbConnection:
                        Usb(p, r);
                        break;
                }
            }
            r.ResultInformation = errors.Select(e => new ResultInformationItem(e)).ToArray();
            return r;
        }

        #region DUT set-ups
        /// <summary>Level the looped-back source gives in a band of the given centre and width, else the noise floor.</summary>
        private static double Level(PowerServoParameters p, double centre, double width, double sourceLevel)
        {
            double rf = p.VsgCenterFreq + p.VsgOffsetFreq;
            return p.OutputEnable && Math.Abs(rf - centre) <= width / 2 ? sourceLevel : NoiseFloor;
        }

        private static double[] Bins(int count, int toneBin, double level)
        {
            double[] data = Enumerable.Repeat(NoiseFloor, count).ToArray();
            if (toneBin >= 0 && toneBin < count)
            {
                data[toneBin] = level;
            }
            return data;
        }

        /// <summary>Interleaved I/Q of a tone of the given cycles per sample whose mean power is the level (dBm).</summary>
        private static double[] Tone(int samples, double cyclesPerSample, double level, IQUnitsEnum units)
        {
            double amplitude = Math.Sqrt(Math.Pow(10, level / 10));
            if (units == IQUnitsEnum.VOLTS)
            {
                amplitude *= Math.Sqrt(50.0 / 1000.0);
            }
            var iq = new double[2 * samples];
            for (int i = 0; i < samples; i++)
            {
                double phase = 2 * Math.PI * cyclesPerSample * i;
                iq[2 * i] = amplitude * Math.Cos(phase);
                iq[2 * i + 1] = amplitude * Math.Sin(phase);
            }
            return iq;
        }

        /// <summary>Magnitude (dBm) per bin of an FFT capture, in FFT order.</summary>
        private static void Fft(AcquisitionInfo info, double toneOffset, double level, CompleteEventArgs r)
        {
            double sampleRate = info.Channels[0].IFBW * 1.25;
            r.ActualFftSize = (int)info.FftLength;
            int bin = (int)Math.Round(toneOffset / (sampleRate / r.ActualFftSize));
            r.RawFftData = Bins(r.ActualFftSize, (bin % r.ActualFftSize + r.ActualFftSize) % r.ActualFftSize, level);
        }

        private void Measure(PowerServoParameters p, CompleteEventArgs r)
        {
            Stopwatch watch = Stopwatch.StartNew();
            double centre = p.VsaCenterFreq + p.VsaOffsetFreq;
            double toneOffset = p.VsgCenterFreq + p.VsgOffsetFreq - centre;
            double maxLevel = p.FrontEndSetup.MaxLevel;
            double source = p.OutputPower;
            MeasurementActives actives = p.MeasurementActives;

            if ((actives & MeasurementActives.IQACQ) != 0)
            {
                ChannelInfo channel = p.IQAcquisitionInfo.Channels[0];
                double sampleRate = channel.IFBW * 1.25;
                double pin = Level(p, centre, channel.IFBW, source);
                r.IQAcqPoints = (int)Math.Round(channel.AcquistionTime * sampleRate);
                r.IQData = Tone(r.IQAcqPoints, pin > NoiseFloor ? toneOffset / sampleRate : 0, pin, p.IQAcquisitionInfo.IqUnits);
                r.IQOverload = pin > maxLevel;
            }
            if ((actives & MeasurementActives.POWERACQ) != 0)
            {
                r.PwrData = Level(p, centre, p.PowerAccumulationAcquisitionInfo.Channels[0].IFBW, source);
                r.PwrOverload = r.PwrData > maxLevel;
            }
            if ((actives & MeasurementActives.SPECTRUM) != 0)
            {
                AcquisitionInfo info = p.PowerSpectrumAcquisitionInfo;
                double pin = Level(p, centre, info.SpectrumSpan, source);
                r.SpectrumBins = (int)Math.Round(info.SpectrumSpan / info.SpectrumRbw) + 1;
                r.SpecFreqDelta = info.SpectrumRbw;
                r.SpecFreqStart = -info.SpectrumSpan / 2;
                r.SpectrumData = Bins(r.SpectrumBins, (int)Math.Round((toneOffset - r.SpecFreqStart) / r.SpecFreqDelta), pin);
                r.SpecOverload = pin > maxLevel;
            }
            if ((actives & MeasurementActives.HWFFT) != 0)
            {
                r.FftPwrData = Level(p, centre, p.HwFftAcquisitionInfo.Channels[0].IFBW, source);
                Fft(p.HwFftAcquisitionInfo, toneOffset, r.FftPwrData, r);
                r.FftPwrOverload = r.FftPwrData > maxLevel;
            }
            r.Time_SetupVsa = watch.Elapsed.TotalMilliseconds;

            if ((actives & MeasurementActives.POWERSERVO) != 0)
            {
                watch.Restart();
                double width = p.PowerServoAcquisitionInfo.Channels[0].IFBW;
                source = Math.Min(p.OutputPower, p.OutputMaxLimit);
                double measured = Level(p, p.VsaCenterFreq, width, source);
                int count = 1;
                while (Math.Abs(measured - p.TargetPout) > p.PoutMargin && count < MaxServoSteps)
                {
                    double next = Math.Min(source + p.TargetPout - measured, p.OutputMaxLimit);
                    if (next == source)
                    {
                        break;
                    }
                    source = next;
                    measured = Level(p, p.VsaCenterFreq, width, source);
                    count++;
                }
                if (p.PowerServoAcquisitionInfo.AcquisitionMode == AcquisitionMode.FFT)
                {
                    Fft(p.PowerServoAcquisitionInfo, p.VsgCenterFreq + p.VsgOffsetFreq - p.VsaCenterFreq, measured, r);
                }
                r.Pout_ChannelPower = measured;
                r.ServoPass = Math.Abs(measured - p.TargetPout) <= p.PoutMargin;
                r.ServoCount = count;
                r.OverloadInServo = measured > maxLevel;
                r.VsgRFPower = source;
                r.VsgBasebandPower = p.UserDefinePower;
                r.Time_PowerServo = watch.Elapsed.TotalMilliseconds;
            }
            if ((actives & MeasurementActives.ACPR) != 0)
            {
                watch.Restart();
                ChannelInfo[] channels = p.ACPRAcquisitionInfo.Channels;
                r.AcprRefValue = Level(p, p.VsaCenterFreq, channels[0].IFBW, source);
                double[] levels = channels.Select(c => Level(p, p.VsaCenterFreq + c.OffsetFrequency, c.IFBW, source)).ToArray();
                r.AcprValue = levels.Select(l => l - r.AcprRefValue).ToArray();
                r.AcprOverload = levels.Select(l => l > maxLevel).ToArray();
                r.Time_AcprMeas = watch.Elapsed.TotalMilliseconds;
            }
            if ((actives & MeasurementActives.HARMONIC) != 0)
            {
                AcquisitionInfo info = p.HarmonicAcquisitionInfo;
                double width = info.AcquisitionMode == AcquisitionMode.SPECTRUM ? info.SpectrumSpan : info.Channels[0].IFBW;
                double fundamental = Level(p, p.VsaCenterFreq, width, source);
                r.HarmData = Enumerable.Range(2, p.MaxHarmNum)
                    .Select(k => Level(p, k * p.VsaCenterFreq, width, source) - fundamental).ToArray();
                r.HarmOverload = fundamental > maxLevel;
            }
        }
        #endregion

        #region ARB memory
        private bool Find(string name, List<string> errors, out Waveform waveform)
        {
            if (name != null && mInstrument.Waveforms.TryGetValue(name, out waveform))
            {
                return true;
            }
            waveform = null;
            errors.Add(ArbOperation + "Waveform " + name + " is not in the ARB memory");
            return false;
        }

        private static void Report(Waveform waveform, CompleteEventArgs r)
        {
            r.ArbSampleRate = waveform.SampleRate;
            r.ArbRmsValue = waveform.Rms;
            r.ArbScaleFactor = waveform.Scale;
        }

        private static double Rms(double[] iq)
        {
            return Math.Sqrt(iq.Sum(v => v * v) / (iq.Length / 2));
        }

        private void ArbAction(PowerServoParameters p, CompleteEventArgs r, List<string> errors)
        {
            Waveform waveform;
            string name = p.WaveformReferenceName;
            switch (p.ActionMethod)
            {
                case ActionMethodEnum.LoadArb:
                    LoadArb(p, r, errors);
                    break;
                case ActionMethodEnum.GetArbInformation:
                    if (Find(name, errors, out waveform))
                    {
                        Report(waveform, r);
                    }
                    break;
                case ActionMethodEnum.SetArbInformation:
                    if (Find(name, errors, out waveform))
                    {
                        waveform.SampleRate = p.ArbSampleRate;
                        waveform.Rms = p.ArbRmsValue;
                        waveform.Scale = p.ArbScaleFactor;
                        Report(waveform, r);
                    }
                    break;
                case ActionMethodEnum.ActionArbRemove:
                    if (Find(name, errors, out waveform))
                    {
                        mInstrument.Waveforms.Remove(name);
                        if (mInstrument.Playing == name)
                        {
                            mInstrument.Playing = null;
                        }
                    }
                    break;
                case ActionMethodEnum.CatalogContents:
                    r.ArbCatalogContents = string.Join(",", new[] { mInstrument.Waveforms.Count.ToString() }.Concat(mInstrument.Waveforms.Keys));
                    break;
                case ActionMethodEnum.CatalogEmpty:
                    mInstrument.Waveforms.Clear();
                    mInstrument.Playing = null;
                    break;
                case ActionMethodEnum.ActionArbPlay:
                    if (Find(name, errors, out waveform))
                    {
                        mInstrument.Playing = name;
                    }
                    break;
                case ActionMethodEnum.ActionArbStop:
                    mInstrument.Playing = null;
                    break;
            }
        }

        private void LoadArb(PowerServoParameters p, CompleteEventArgs r, List<string> errors)
        {
            var waveform = new Waveform { SampleRate = p.ArbSampleRate, Rms = p.ArbRmsValue, Scale = p.ArbScaleFactor };
            string name = p.WaveformReferenceName;
            switch (p.LoadWaveformType)
            {
                case LoadArbEnum.FromDoubles:
                    waveform.IQ = p.ArbDoubles;
                    break;
                case LoadArbEnum.FromDoublesWiMarkers:
                    waveform.IQ = p.ArbDoubles;
                    waveform.Markers = p.ArbMarkers;
                    waveform.RfBlankingMarker = p.ArbRfBlankingMarker;
                    break;
                case LoadArbEnum.FromFloats:
                    waveform.IQ = p.ArbFloats == null ? null : p.ArbFloats.Select(v => (double)v).ToArray();
                    break;
                case LoadArbEnum.FromShorts:
                    waveform.IQ = p.ArbShorts == null ? null : p.ArbShorts.Select(v => v / 32767.0).ToArray();
                    break;
                case LoadArbEnum.FromFile:
                case LoadArbEnum.FromFileDurationOffset:
                    string path = Path.Combine(p.WaveformFilePath ?? string.Empty, p.WaveformId ?? string.Empty);
                    if (!File.Exists(path))
                    {
                        errors.Add(ArbOperation + "Can not find waveform file " + path);
                        return;
                    }
                    name = string.IsNullOrEmpty(name) ? p.WaveformId : name;
                    waveform.IQ = ReadFile(path, p, errors);
                    if (waveform.IQ == null)
                    {
                        return;
                    }
                    waveform.SampleRate = FileSampleRate;
                    waveform.Scale = 1.0;
                    waveform.Rms = waveform.IQ.Length < 2 ? 0 : Rms(waveform.IQ);
                    break;
                case LoadArbEnum.FromTabularRampData:
                    int samples = (int)Math.Round(p.RampArbDuration * p.RampArbSampleRate);
                    waveform.IQ = new double[2 * Math.Max(samples, 0)];
                    for (int i = 0; i < samples; i++)
                    {
                        double level = samples == 1 ? p.MaxPower : p.MinPower + (p.MaxPower - p.MinPower) * i / (samples - 1);
                        waveform.IQ[2 * i] = Math.Pow(10, (level - p.MaxPower) / 20);
                    }
                    waveform.SampleRate = p.RampArbSampleRate;
                    waveform.Scale = 1.0;
                    waveform.Rms = samples < 1 ? 0 : Rms(waveform.IQ);
                    break;
            }
            if (waveform.IQ == null || waveform.IQ.Length < 2 || string.IsNullOrEmpty(name))
            {
                errors.Add(UnsupportedWaveform);
                return;
            }
            mInstrument.Waveforms[name] = waveform;
            Report(waveform, r);
        }

        /// <summary>A waveform file holds interleaved big-endian 16-bit I/Q, played at the full sample rate.</summary>
        private static double[] ReadFile(string path, PowerServoParameters p, List<string> errors)
        {
            byte[] bytes = File.ReadAllBytes(path);
            int first = 0, count = bytes.Length / 4;
            if (p.LoadWaveformType == LoadArbEnum.FromFileDurationOffset)
            {
                first = Math.Min(count, (int)Math.Round(p.StartOffset * FileSampleRate));
                count = Math.Min(count - first, (int)Math.Round(p.LengthToLoad * FileSampleRate));
                if (count <= 0)
                {
                    errors.Add(ArbOperation + "Can not load short version of Signal Studio Waveform");
                    return null;
                }
            }
            var iq = new double[2 * count];
            for (int i = 0; i < iq.Length; i++)
            {
                int at = 4 * first + 2 * i;
                iq[i] = (short)(bytes[at] << 8 | bytes[at + 1]) / 32767.0;
            }
            return iq;
        }

        /// <summary>Turns a stored waveform into a burst: lead time off, the waveform on, then off for the duty cycle (%).</summary>
        private void PulseSequence(PowerServoParameters p, CompleteEventArgs r, List<string> errors)
        {
            Waveform waveform;
            if (!Find(p.WaveformReferenceName, errors, out waveform))
            {
                return;
            }
            if (p.DutyCycle <= 0 || p.DutyCycle > 100 || p.LeadTime < 0)
            {
                errors.Add("PowerServoAlgorithm.GeneratePulseArbSequence - LeadTime must be >= 0 and DutyCycle within (0,100] %");
                return;
            }
            int on = waveform.IQ.Length / 2;
            int lead = (int)Math.Round(p.LeadTime * waveform.SampleRate);
            int total = lead + (int)Math.Round(on * 100.0 / p.DutyCycle);
            int step = p.GeneratePulseArbSequenceAlign10MHz ? Math.Max(1, (int)Math.Round(waveform.SampleRate / 10e6)) : 1;
            total = (total + step - 1) / step * step;
            var iq = new double[2 * total];
            Array.Copy(waveform.IQ, 0, iq, 2 * lead, 2 * on);
            waveform.Rms *= Math.Sqrt((double)on / total);
            waveform.IQ = iq;
            waveform.Markers = null;
            Report(waveform, r);
        }
        #endregion

        #region Licence, peer-to-peer and USB
        /// <summary>The stand-in holds no waveform-pack licence: it says so and refuses every change.</summary>
        private static void PackLicense(PowerServoParameters p, CompleteEventArgs r, List<string> errors)
        {
            switch (p.PacketLicenseActives)
            {
                case PacketLicenseActives.Summary:
                    r.Summary = "No waveform pack licence is installed";
                    break;
                case PacketLicenseActives.QuerySlot:
                    r.PacketLicenseInfo = new PacketLicenseInfo { status = "Unlicensed", time = "", filename = "", waveformidentifier = "" };
                    break;
                default:
                    errors.Add(string.Format("PowerServoAlgorithm.PackLicense - No waveform pack licence is installed: {0} of slot {1} refused",
                        p.PacketLicenseActives, p.SlotIndex));
                    break;
            }
        }

        private PeerToPeerPortInfo[] Ports(PeerToPeerPortRoleEnum master, PeerToPeerPortRoleEnum slave)
        {
            return new[] { master, slave }.Select((role, i) => new PeerToPeerPortInfo
            {
                Role = role, PortID = i + 1, VisaSessionID = mInstrument.Slot * 100 + i + 1, JobID = -1
            }).ToArray();
        }

        private void PeerToPeer(PowerServoParameters p, CompleteEventArgs r, List<string> errors)
        {
            Waveform waveform;
            switch (p.ActionMethod)
            {
                case ActionMethodEnum.VsgRefreshPorts:
                    r.VsgAvailablePeerToPeerPorts = Ports(PeerToPeerPortRoleEnum.MasterConsumer, PeerToPeerPortRoleEnum.SlaveConsumer);
                    break;
                case ActionMethodEnum.VsaRefreshPorts:
                    r.VsaAvailablePeerToPeerPorts = Ports(PeerToPeerPortRoleEnum.MasterProducer, PeerToPeerPortRoleEnum.SlaveProducer);
                    break;
                case ActionMethodEnum.VsgPrepareMaster:
                case ActionMethodEnum.VsgPrepareSlave:
                    if (Find(p.VsgPeerToPeerReferenceName, errors, out waveform))
                    {
                        r.VsgPeerToPeerModulationType = VsgModulationType.Digital_IQ_32bit;
                        r.VsgPeerToPeerDataformat = PeerToPeerDataFormatEnum.CF32;
                        r.VsgPeerToPeerNumBytes = waveform.IQ.Length * 4L;
                        r.VsgPeerToPeerSpace = ArbMemorySpace;
                        r.VsgPeerToPeerOffset = mInstrument.Waveforms
                            .TakeWhile(w => w.Key != p.VsgPeerToPeerReferenceName).Sum(w => w.Value.IQ.Length * 4L);
                    }
                    break;
                case ActionMethodEnum.VsaPrepareMaster:
                    if (p.VsaPeerToPeerNumSamples <= 0 || p.VsaPeerToPeerStartSample < 0)
                    {
                        errors.Add("PowerServoAlgorithm.PeerToPeer - StartSample must be >= 0 and NumSamples > 0");
                        break;
                    }
                    ChannelInfo channel = p.IQAcquisitionInfo.Channels[0];
                    r.VsaPeerToPeerDataFormat = PeerToPeerDataFormatEnum.CF32;
                    r.VsaPeerToPeerNumBytes = p.VsaPeerToPeerNumSamples * 8L;
                    r.VsaPeerToPeerScalFactor = Math.Sqrt(Math.Pow(10, p.FrontEndSetup.NominalPower / 10));
                    r.VsaPeerToPeerOverload = Level(p, p.VsaCenterFreq + p.VsaOffsetFreq, channel.IFBW, p.OutputPower) > p.FrontEndSetup.MaxLevel;
                    break;
                case ActionMethodEnum.VsgWrite:
                    r.VsgPeerToPeerJobId = ++mInstrument.LastJobId;
                    break;
                case ActionMethodEnum.VsaRead:
                    r.VsaPeerToPeerJobId = ++mInstrument.LastJobId;
                    break;
            }
        }

        /// <summary>One USB noise source is attached; only its name connects or disconnects.</summary>
        private void Usb(PowerServoParameters p, CompleteEventArgs r)
        {
            switch (p.UsbAction)
            {
                case UsbActionStatus.USB_DETECT:
                    r.UsbDevsName = new[] { Instrument.UsbNoiseSource };
                    break;
                case UsbActionStatus.USB_CONNECT:
                    r.ConnectStatus = p.UsbConnecttDevs == Instrument.UsbNoiseSource ? "Connect Successful" : "Connect Failed: no device " + p.UsbConnecttDevs;
                    break;
                case UsbActionStatus.USB_DISCONNECT:
                    r.DisConnectStatus = p.UsbDisConnectDevs == Instrument.UsbNoiseSource ? "DisConnect" : "DisConnect Failed: no device " + p.UsbDisConnectDevs;
                    break;
            }
        }
        #endregion
    }
}
