/*
 * Drives the source's arbitrary-waveform catalog on an opened module. It uploads waveforms in four
 * sample types, reads and changes each entry's sample rate, RMS and scale, plays one, and then
 * removes and clears entries. It also checks the errors raised for unknown, empty or missing
 * waveforms. Further tests build waveforms from a temporary file, a power ramp and a pulse
 * sequence, and check what a simulated session and an unlicensed waveform pack answer. The catalog
 * string is a count followed by the names in alphabetical order, not upload order.
 */
using System;
using System.IO;
using System.Linq;
using Keysight.M9420;
using Keysight.M9420.Modulation.Events;
using Keysight.M9420.Source;
using Keysight.M9420.Util;
using Xunit;

namespace Keysight.M9420.Tests
{
    public class ArbTests
    {
        /// <summary>
        /// Two hundred values alternating 0.5 and 0.0, shared by the upload tests; the marker
        /// upload pairs it with 100 marker bytes, one for every two values.
        /// </summary>
        private static readonly double[] Tone = Enumerable.Range(0, 200).Select(i => i % 2 == 0 ? 0.5 : 0.0).ToArray();

        [Fact]
        public void UploadedWaveformsAreListedChangedPlayedAndRemoved()
        {
            using (IM9420 module = SessionTests.Hardware())
            {
                IM9420Souce source = module.M9420Source;
                // The three numbers after the data are sample rate, RMS and scale, as the
                // ArbInformation read-back below shows; the upload also makes 100e6 the source's
                // current ArbSampleRate.
                source.UploadArbD("doubles", Tone, 100e6, 0.5, 1.0);
                Assert.Equal(100e6, source.ArbSampleRate);
                source.UploadArbDm("markers", Tone, new byte[100], 50e6, 0.5, 0.8, Marker.Two);
                source.UploadArbF("floats", Tone.Select(v => (float)v).ToArray(), 25e6, 0.5, 1.0);
                // The cast truncates, so 0.5 becomes 16383 rather than 16384.
                source.UploadArbS("shorts", Tone.Select(v => (short)(v * 32767)).ToArray(), 10e6, 0.5, 1.0);
                // The names come back sorted, so markers sits between floats and shorts even
                // though it was uploaded second.
                Assert.Equal("4,doubles,floats,markers,shorts", source.ModulationCatalogContents());

                double sampleRate, rms, scale;
                source.ArbInformation("markers", out sampleRate, out rms, out scale);
                Assert.Equal(new[] { 50e6, 0.5, 0.8 }, new[] { sampleRate, rms, scale });
                // One call replaces all three values of the entry, and the new values are read
                // back unchanged.
                source.ModifyArbInformation("markers", 40e6, 0.6, 0.9);
                source.ArbInformation("markers", out sampleRate, out rms, out scale);
                Assert.Equal(new[] { 40e6, 0.6, 0.9 }, new[] { sampleRate, rms, scale });

                // Play is followed at once by StopModulation so that the removals below act on a
                // stopped source.
                source.PlayArb("floats", StartEventType.Immediate);
                source.StopModulation();
                source.RemoveArb("doubles");
                Assert.Equal("3,floats,markers,shorts", source.ModulationCatalogContents());
                // With nothing left, the catalog reads as the bare count "0" with no names.
                source.ClearModulationCatalog();
                Assert.Equal("0", source.ModulationCatalogContents());
            }
        }

        [Fact]
        public void UnknownEmptyAndMissingWaveformsAreRefused()
        {
            using (IM9420 module = SessionTests.Hardware())
            {
                IM9420Souce source = module.M9420Source;
                // Each refused call throws ComErrorException; only part of the message is matched,
                // so surrounding text may change freely.
                Assert.Contains("unknown is not in the ARB memory", Assert.Throws<ComErrorException>(() => source.RemoveArb("unknown")).Message);
                Assert.Contains("unknown is not in the ARB memory", Assert.Throws<ComErrorException>(() => source.ModifyArbInformation("unknown", 1e6, 1, 1)).Message);
                // An empty data array is refused rather than stored as a zero-length waveform.
                Assert.Contains("Upsupported Waveform Type!", Assert.Throws<ComErrorException>(() => source.UploadArbD("empty", new double[0], 1e6, 1, 1)).Message);
                Assert.Contains("Can not find waveform file", Assert.Throws<ComErrorException>(() => source.UploadEncryptedArb("missing", "/no/such/file.wfm")).Message);
                Assert.Contains("Can not find waveform file", Assert.Throws<ComErrorException>(() => module.LoadWaveform("/no/such", "file.wfm")).Message);
                Assert.Contains("unknown is not in the ARB memory", Assert.Throws<ComErrorException>(() => module.GeneratePulseArbSequence("unknown", 0, 50, false)).Message);
                // None of the failed calls above left an entry behind.
                Assert.Equal("0", source.ModulationCatalogContents());
            }
        }

        [Fact]
        public void FilesRampsAndPulsesBecomeWaveforms()
        {
            // A unique folder under the temp path keeps parallel or repeated runs from sharing the
            // waveform file.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // 1000 I/Q samples of big-endian 16-bit full scale I and zero Q
            File.WriteAllBytes(Path.Combine(folder, "carrier.wfm"),
                Enumerable.Range(0, 1000).SelectMany(i => new byte[] { 0x7F, 0xFF, 0, 0 }).ToArray());
            try
            {
                using (IM9420 module = SessionTests.Hardware())
                {
                    IM9420Souce source = module.M9420Source;
                    // LoadWaveform takes the folder and the file name separately, and the catalog
                    // keeps the file name, extension included, as the entry name.
                    module.LoadWaveform(folder, "carrier.wfm");
                    Assert.Equal(200e6, source.ArbSampleRate);
                    Assert.Equal(1.0, source.ArbRmsValue, 9);
                    module.LoadShortWaveform(folder, "carrier.wfm", 0, 1e-6);
                    // The same file is accepted with 0 in the third argument but refused with 1.
                    Assert.Throws<ComErrorException>(() => module.LoadShortWaveform(folder, "carrier.wfm", 1, 1e-6));
                    source.UploadEncryptedArb("encrypted", Path.Combine(folder, "carrier.wfm"));

                    // The last argument becomes the source's ArbSampleRate, as the next assertion
                    // shows.
                    module.GeneratePowerRampArb("ramp", -20, 0, 1e-5, 1e6);
                    Assert.Equal(1e6, source.ArbSampleRate);
                    double rampRms = source.ArbRmsValue;
                    Assert.InRange(rampRms, 0.1, 1.0);
                    module.GeneratePulseArbSequence("ramp", 0, 50, false);
                    // Reusing the name "ramp" with 50 as the third argument leaves the RMS at the
                    // ramp's value times sqrt(0.5); for example, 0.4 becomes about 0.283.
                    Assert.Equal(rampRms * Math.Sqrt(0.5), source.ArbRmsValue, 9);
                    // The pulse sequence replaced the ramp under the same name, so the count is 3
                    // and not 4.
                    Assert.Equal("3,carrier.wfm,encrypted,ramp", source.ModulationCatalogContents());
                }
            }
            finally
            {
                // The recursive delete sits in finally so that the temp folder goes even when an
                // assertion fails.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void SimulatedWaveformsAnswerAsTheirCodeSays()
        {
            using (IM9420 module = SessionTests.Simulated())
            {
                module.M9420Source.UploadArbD("doubles", Tone, 100e6, 0.5, 1.0);
                module.LoadWaveform("/no/such", "file.wfm");
                // In simulation, the upload and the load of a nonexistent file both return without
                // error, and the catalog answers "0,0,0".
                Assert.Equal("0,0,0", module.M9420Source.ModulationCatalogContents());
            }
        }

        [Fact]
        public void WaveformPackLicenceIsRefusedWithoutALicence()
        {
            using (IM9420 module = SessionTests.Hardware())
            {
                IWaveformPack pack = module.M9420Source.WaveformPack;
                Assert.Contains("No waveform pack licence", pack.PackSummary);
                string status, time, filename, waveformId;
                // Without a licence, ReadSlot still returns true and reports the slot as
                // "Unlicensed", while locking, updating and restoring throw.
                Assert.True(pack.ReadSlot(1, out status, out time, out filename, out waveformId));
                Assert.Equal("Unlicensed", status);
                Assert.Throws<ComErrorException>(() => pack.LockSlot(1));
                Assert.Throws<ComErrorException>(() => pack.UpdateSlot(1, "pack.lic"));
                Assert.Throws<ComErrorException>(() => pack.RestoreSlot(1, "/backup"));
            }
            using (IM9420 module = SessionTests.Simulated())
            {
                // The simulated pack returns a fixed summary string and reports LockSlot as
                // succeeding.
                Assert.Equal("PackSummary in simulate.", module.M9420Source.WaveformPack.PackSummary);
                Assert.True(module.M9420Source.WaveformPack.LockSlot(1));
            }
        }
    }
}
