/*
 * Checks how the module acquires in its IQ, Power, Spectrum and FFT modes and which reads it
 * refuses. The simulated test runs IQ only and reads data after Arm and WaitForData. The hardware
 * tests build the module with LoopedBack, which sets the source to -10 dBm and the receiver to 2
 * GHz. They then run each capture through Acquire, so mode, arm, trigger and data always come in
 * the same order. Readings are checked against the source level, and reads with the wrong mode,
 * offset or buffer size must throw ComErrorException.
 */
using System;
using System.Linq;
using Keysight.M9420;
using Keysight.M9420.Acquisition;
using Keysight.M9420.Modules;
using Keysight.M9420.Util;
using Xunit;

namespace Keysight.M9420.Tests
{
    public class AcquisitionTests
    {
        [Fact]
        public void SimulatedIQDataAfterArmAndPowerRefusedBeforeArmOrInWrongMode()
        {
            using (IM9420 module = SessionTests.Simulated())
            {
                double power = 0;
                bool overload = false;
                // In the module's starting mode GetPower is refused. The HResult tells this
                // refusal apart from the not-armed one checked next.
                var wrongMode = Assert.Throws<ComErrorException>(() => module.GetPower(0, ref power, ref overload));
                Assert.Equal(-2147203117, wrongMode.HResult);

                module.AcquisitionMode = AcquisitionMode.Power;
                // Now the mode is Power but nothing has been armed, so the call fails with a
                // different HResult.
                var beforeArm = Assert.Throws<ComErrorException>(() => module.GetPower(0, ref power, ref overload));
                Assert.Equal(-2147203108, beforeArm.HResult);

                module.AcquisitionMode = AcquisitionMode.IQ;
                module.Arm();
                Assert.True(module.WaitForData(1000));
                double[] data = null;
                module.GetIQData(0, 0, 1000, ref data, ref overload);
                // Two doubles come back per sample, so 1000 samples at start 0 give 2000 values.
                Assert.Equal(2000, data.Length);
            }
        }

        /// <summary>
        /// Tunes the source to the given frequency at -10 dBm with its output on, and the receiver
        /// to 2 GHz. The caller owns the module and disposes it through using.
        /// </summary>
        private static IM9420 LoopedBack(double sourceFrequency)
        {
            IM9420 module = SessionTests.Hardware();
            module.M9420Source.Frequency = sourceFrequency;
            module.M9420Source.PowerLevel = -10;
            module.M9420Source.OutputEnabled = true;
            module.M9420Receiver.Frequency = 2e9;
            return module;
        }

        /// <summary>
        /// The mode is set before Arm, and each wait must succeed within 1000 ms in this order:
        /// armed, then triggered, then data.
        /// </summary>
        private static void Acquire(IM9420 module, AcquisitionMode mode)
        {
            module.AcquisitionMode = mode;
            module.Arm();
            Assert.True(module.WaitUntilArmed(1000));
            Assert.True(module.WaitUntilTriggered(1000));
            Assert.True(module.WaitForData(1000));
        }

        [Fact]
        public void EveryModeReturnsTheLoopedBackSource()
        {
            using (IM9420 module = LoopedBack(2e9))
            {
                bool overload = false;
                module.IQAcquisition.Samples = 1000;
                Acquire(module, AcquisitionMode.IQ);
                double[] iq = null;
                module.GetIQData(0, 0, 1000, ref iq, ref overload);
                Assert.Equal(2000, iq.Length);
                // I²+Q² of the first sample must be 0.1 to six places. That is 10^(-10/10) mW, the
                // source's -10 dBm.
                Assert.Equal(0.1, iq[0] * iq[0] + iq[1] * iq[1], 6);
                // Only 1000 samples were captured, so starting at sample 1 and asking for 1000
                // runs one sample past the end and must throw.
                Assert.Throws<ComErrorException>(() => module.GetIQData(0, 1, 1000, ref iq, ref overload));

                double power = 0;
                Acquire(module, AcquisitionMode.Power);
                module.GetPower(0, ref power, ref overload);
                Assert.Equal(-10, power);
                Assert.False(overload);

                module.SpectrumAcquisition.Span = 1e6;
                module.SpectrumAcquisition.ResolutionBandwidth = 1e4;
                Acquire(module, AcquisitionMode.Spectrum);
                // A 1 MHz span at 10 kHz resolution gives 1e6/1e4 = 100 steps, so 101 bins with
                // both ends included.
                Assert.Equal(101, module.SpectrumAcquisition.Bins);
                double[] spectrum = new double[100];
                double fStart = 0, fDelta = 0;
                // The buffer must hold every bin, so 100 elements are refused and the 101-element
                // one below is accepted.
                Assert.Throws<ComErrorException>(() => module.GetPowerSpectrum(0, ref spectrum, ref overload, ref fStart, ref fDelta));
                spectrum = new double[101];
                module.GetPowerSpectrum(0, ref spectrum, ref overload, ref fStart, ref fDelta);
                // Bins start at -span/2 = -5e5 Hz and step by the resolution bandwidth. Bin 50 is
                // -5e5 + 50 × 1e4 = 0 Hz from the receiver, where the 2 GHz source sits, so the
                // peak is there.
                Assert.Equal(50, Array.IndexOf(spectrum, spectrum.Max()));
                Assert.Equal(-10, spectrum[50]);
                Assert.Equal(-5e5, fStart);
                Assert.Equal(1e4, fDelta);

                Acquire(module, AcquisitionMode.FFT);
                module.GetFFTPower(0, ref power, ref overload);
                Assert.Equal(-10, power);
                double[] magnitude = null;
                module.GetManitudeData(0, ref magnitude, ref overload);
                Assert.Equal(512, magnitude.Length);
                // GetPower belongs to Power mode, so after an FFT capture it must throw.
                Assert.Throws<ComErrorException>(() => module.GetPower(0, ref power, ref overload));

                // Moves the source 1 MHz off the receiver and switches IQ to volts. It then arms
                // and waits only for data, checking afterwards that the capture counts as
                // triggered and has data.
                module.M9420Source.Frequency = 2.001e9;
                module.IQAcquisition.Units = IQUnits.Volts;
                module.AcquisitionMode = AcquisitionMode.IQ;
                module.Arm();
                Assert.True(module.WaitForData(1000));
                Assert.True(module.IsTriggered && module.HasData);
                double[] fromFirst = null, fromSecond = null;
                module.GetIQData(0, 0, 2, ref fromFirst, ref overload);
                module.GetIQData(0, 1, 1, ref fromSecond, ref overload);
                // The second argument is the start sample. Two samples from 0 give four values,
                // and dropping the first pair must leave exactly the one sample read from start 1.
                Assert.Equal(fromFirst.Skip(2), fromSecond);
                module.Abort();
            }
        }

        [Fact]
        public void ReceiverBandAndRangeDecideTheReading()
        {
            using (IM9420 module = LoopedBack(2.5e9))
            {
                double power = 0;
                bool overload = false;
                Acquire(module, AcquisitionMode.Power);
                module.GetPower(0, ref power, ref overload);
                // With the source 500 MHz above the receiver's 2 GHz, the power reading is
                // expected to be -120.
                Assert.Equal(-120, power);

                module.M9420Source.Frequency = 2e9;
                // The receiver is ranged for -30 with no peak-to-average headroom. The -10 dBm
                // source is then 20 dB above that range, so overload must be set.
                module.M9420Receiver.Power = -30;
                module.M9420Receiver.PeakToAverage = 0;
                Acquire(module, AcquisitionMode.Power);
                module.GetPower(0, ref power, ref overload);
                Assert.True(overload);
            }
        }

        [Fact]
        public void ExternallyTriggeredCaptureIsArmedThenTriggered()
        {
            using (IM9420 module = LoopedBack(2e9))
            {
                module.M9420Receiver.AcquisitionTrigger.Mode = AcquisitionTriggeringModes.External;
                module.M9420Receiver.ExternalTrigger.Enabled = true;
                // With the external trigger enabled, the full Acquire sequence of armed, triggered
                // and data must succeed.
                Acquire(module, AcquisitionMode.Power);

                module.M9420Receiver.ExternalTrigger.Enabled = false;
                module.Arm();
                // Once the external trigger is disabled in external mode, Arm must not reach the
                // armed state within 100 ms.
                Assert.False(module.WaitUntilArmed(100));
            }
        }
    }
}
