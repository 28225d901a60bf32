/*
 * Checks in a simulated session how the spectrum acquisition derives sample rate, record length
 * and FFT length from span and resolution bandwidth. A synthetic complex tone then shows that the
 * centred power spectrum puts it in the expected bin. It also shows that the tone's power converts
 * correctly between dBm, volts squared and dBm per hertz, and that the complex spectrum's
 * magnitude peaks in the same bin.
 */
using System;
using System.Linq;
using Keysight.M9420;
using Keysight.M9420.Acquisition;
using Xunit;

namespace Keysight.M9420.Tests
{
    public class SpectrumTests
    {
        [Fact]
        public void ToneIQGivesItsPeakInItsBinAtItsPower()
        {
            using (IM9420 module = SessionTests.Simulated())
            {
                ISpectrumAcquisition spectrum = module.SpectrumAcquisition;
                spectrum.FftWindowShape = FftWindowShapes.Uniform;
                spectrum.Span = 8e6;
                spectrum.ResolutionBandwidth = 1e4;
                // An 8e6 span gives a 10e6 sample rate; 10e6 / 1e4 gives 1000 record samples, and
                // the FFT length rounds up to the power of two 1024.
                Assert.Equal(10e6, spectrum.SampleRate);
                Assert.Equal(1000, spectrum.TimeRecordSamples);
                Assert.Equal(1024, spectrum.FftLength);

                // This bandwidth makes the record exactly 1024 samples, so the tone completes
                // whole cycles and falls in a single bin.
                spectrum.ResolutionBandwidth = 10e6 / 1024;
                int length = spectrum.FftLength;
                const int toneBin = 100;
                // Amplitude 0.1 squared is 0.01, which the assertions read as 0.01 mW, that is -20
                // dBm.
                double amplitude = Math.Sqrt(0.01);
                double[] iq = new double[2 * length];
                for (int i = 0; i < length; i++)
                {
                    iq[2 * i] = amplitude * Math.Cos(2 * Math.PI * toneBin * i / length);
                    iq[2 * i + 1] = amplitude * Math.Sin(2 * Math.PI * toneBin * i / length);
                }

                double fStart = 0, fDelta = 0;
                double[] power = new double[length];
                spectrum.ComputePowerSpectrum(iq, PowerUnits.dBm, power, ref fStart, ref fDelta);
                int peak = Array.IndexOf(power, power.Max());
                // Output bin 0 is -fs/2, so the tone lands at 512 + 100 = 612.
                Assert.Equal(length / 2 + toneBin, peak);
                Assert.Equal(-20.0, power[peak], 6);
                Assert.Equal(-5e6, fStart);
                // -5e6 + 612 × 9765.625 = 976562.5, which is 100 × 10e6 / 1024.
                Assert.Equal(toneBin * 10e6 / length, fStart + peak * fDelta, 6);
                Assert.Equal(length, spectrum.Samples);

                spectrum.ComputePowerSpectrum(iq, PowerUnits.VoltsSquared, power, ref fStart, ref fDelta);
                // 0.01 mW is 1e-5 W, and times 50 ohms that is 5e-4 volts squared.
                Assert.Equal(0.01 / 1000 * 50, power[peak], 9);
                spectrum.ComputePowerSpectrum(iq, PowerUnits.dBmPerHz, power, ref fStart, ref fDelta);
                // Per hertz subtracts 10·log10 of the 9765.625 Hz bin width, about 39.9 dB.
                Assert.Equal(-20.0 - 10 * Math.Log10(fDelta), power[peak], 6);

                double[] complex = new double[2 * length];
                spectrum.ComputeComplexSpectrum(iq, complex);
                double[] magnitude = Enumerable.Range(0, length).Select(i => Math.Sqrt(complex[2 * i] * complex[2 * i] + complex[2 * i + 1] * complex[2 * i + 1])).ToArray();
                Assert.Equal(peak, Array.IndexOf(magnitude, magnitude.Max()));
                // The complex spectrum is scaled so that the peak's magnitude equals the tone's
                // amplitude of 0.1.
                Assert.Equal(amplitude, magnitude[peak], 9);
            }
        }
    }
}
