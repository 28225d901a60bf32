/*
 * Runs the power servo loop, with ACPR and harmonics added, on an opened module and reads back
 * each result. ServoSetUp tunes source and receiver to 2 GHz, enables the setup and servo
 * measurements, and sets the servo target and its output bounds. MeasureProcess then runs every
 * enabled measurement before the Read calls collect their results. The second test sets a target
 * above the maximum output power and checks that the servo fails at that cap.
 */
using System.Linq;
using Keysight.M9420;
using Keysight.M9420.Acquisition;
using Xunit;

namespace Keysight.M9420.Tests
{
    public class MeasurementTests
    {
        /// <summary>
        /// Returns an open module that the caller must dispose; target becomes the servo's
        /// InputPower, and the servo starts at -10 with a ceiling of 10.
        /// </summary>
        private static IM9420 ServoSetUp(double target)
        {
            IM9420 module = SessionTests.Hardware();
            module.M9420Source.Frequency = 2e9;
            module.M9420Source.PowerLevel = -10;
            module.M9420Source.OutputEnabled = true;
            module.M9420Receiver.Frequency = 2e9;
            // The Measurements flags are OR-ed and then cast, because EnabledMeasurements is an
            // int.
            module.EnabledMeasurements = (int)(Measurements.SetupVsa | Measurements.SetupVsg | Measurements.SetupVsaFrequency
                | Measurements.SetupVsgFrequency | Measurements.PowerServo);
            module.PowerServo.InputPower = target;
            module.PowerServo.OutputPower = -10;
            module.PowerServo.MaximumOutputPower = 10;
            return module;
        }

        [Fact]
        public void PowerServoAcprAndHarmonicsMeasureTheLoop()
        {
            using (IM9420 module = ServoSetUp(5))
            {
                // Or-assignment keeps the setup and servo bits already enabled by ServoSetUp.
                module.EnabledMeasurements |= (int)(Measurements.ACPR | Measurements.Harmonics);
                // Three channels at offsets 0, +5e6 and -5e6, each 3.84e6 wide; the final 3
                // matches the array lengths.
                module.Acpr.SetMeausreAcpr(new[] { 0, 5e6, -5e6 }, new[] { 3.84e6, 3.84e6, 3.84e6 }, new[] { 1e-3, 1e-3, 1e-3 }, 3);
                // The default-valued shapes and zeros leave only the 3.84e6 widths as meaningful
                // filter settings.
                module.Acpr.SetChannelFilter(new ChannelFilterShapes[3], new double[3], new[] { 3.84e6, 3.84e6, 3.84e6 });
                module.Harmonics.FundamentalFrequency = 2e9;
                module.Harmonics.MaximumHarmonicsNumber = 2;
                module.MeasureProcess();

                double channelPower;
                bool pass, overload;
                int count;
                module.ReadPowerServo(out channelPower, out pass, out overload, out count);
                Assert.True(pass);
                Assert.Equal(5, channelPower);
                Assert.Equal(2, count);
                // The servo reached the target of 5 in two iterations, and the source's PowerLevel
                // was left at the final level.
                Assert.Equal(5, module.M9420Source.PowerLevel);

                double[] acpr;
                bool[] acprOverload;
                module.ReadAcpr(out acpr, out acprOverload);
                // The main channel reads 0 and both adjacent channels read -125, relative to a
                // ReferencePower equal to the servo's result of 5.
                Assert.Equal(new[] { 0.0, -125.0, -125.0 }, acpr);
                Assert.Equal(5, module.Acpr.ReferencePower);

                double[] harmonics;
                module.ReadHarmonics(out harmonics, out overload);
                Assert.Equal(new[] { -125.0, -125.0 }, harmonics);

                double[] magnitude = null;
                // Passing null by ref lets the call allocate the array; its peak equals the
                // settled power.
                module.ReadPowerServoManitudeData(ref magnitude);
                Assert.Equal(5, magnitude.Max());
                double[] times;
                module.ReadMeasureTime(out times);
                Assert.Equal(6, times.Length);
            }
        }

        [Fact]
        public void TargetAboveTheMaximumOutputPowerFails()
        {
            using (IM9420 module = ServoSetUp(15))
            {
                module.MeasureProcess();
                double channelPower;
                bool pass, overload;
                int count;
                module.ReadPowerServo(out channelPower, out pass, out overload, out count);
                Assert.False(pass);
                // With a target of 15 and a maximum of 10, pass is false and the channel power
                // stops at the cap of 10.
                Assert.Equal(10, channelPower);
            }
        }
    }
}
