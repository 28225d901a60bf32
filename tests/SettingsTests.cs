/*
 * Checks that receiver and source settings inside their reported limits are accepted and applied.
 * Values outside the limits, and invalid trigger or routing combinations, are refused with
 * ComErrorException. Single values are checked as they are assigned, while combinations are
 * checked only at Apply. Resets restore defaults such as 1e9 Hz, module Apply records a test time,
 * and acquisition counts are bounded even in simulation.
 */
using System;
using System.Linq;
using Keysight.M9420;
using Keysight.M9420.Acquisition;
using Keysight.M9420.Receiver;
using Keysight.M9420.Source;
using Keysight.M9420.Util;
using Xunit;

namespace Keysight.M9420.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void ReceiverSettingsWithinLimitsAreAppliedAndOthersRefused()
        {
            using (IM9420 module = SessionTests.Hardware())
            {
                IM9420Receiver receiver = module.M9420Receiver;
                double minimum, maximum;
                receiver.FrequencyLimits(out minimum, out maximum);
                // The refusal message shows the full range as [10000000,6000000000], so the
                // minimum is 1e7.
                Assert.Equal(6e9, maximum);
                Port[] ports;
                receiver.InputPortLimits(out ports);
                // Only these three ports are valid inputs; RFOutput is missing, which is why
                // assigning it throws below.
                Assert.Equal(new[] { Port.RFInput, Port.RFIOFD, Port.RFIOHD }, ports);

                receiver.Frequency = 2.4e9;
                receiver.InputPort = Port.RFIOFD;
                receiver.IFFilterBandwidth = IFFilterBandwidth.Bandwidth_80MHz;
                // Apply keeps the 80 MHz bandwidth as set rather than changing it.
                receiver.Apply();
                Assert.Equal(IFFilterBandwidth.Bandwidth_80MHz, receiver.IFFilterBandwidth);

                var frequency = Assert.Throws<ComErrorException>(() => receiver.Frequency = 7e9);
                Assert.Contains("[10000000,6000000000]", frequency.Message);
                Assert.Throws<ComErrorException>(() => receiver.InputPort = Port.RFOutput);
                // A negative period and a negative timeout are both refused at assignment.
                var period = Assert.Throws<ComErrorException>(() => receiver.AcquisitionTrigger.Period = -1);
                Assert.Equal(-2147205118, period.HResult);
                Assert.Throws<ComErrorException>(() => receiver.AcquisitionTrigger.Timeout = -1);

                receiver.ExternalTrigger.Source = TriggersEnum.PXITrigger0;
                receiver.TriggerRouterDestination = TriggerRouterDestinationEnum.PXITrigger1;
                // Each trigger value is accepted on its own, but Apply refuses this pairing of a
                // PXI source and a PXI router destination.
                var route = Assert.Throws<ComErrorException>(() => receiver.Apply());
                Assert.Contains("cannot PXI 0 ~ 7", route.Message);

                // ReceiverReset restores the frequency to 1e9 and the input port to RFInput.
                module.ReceiverReset();
                Assert.Equal(1e9, receiver.Frequency);
                Assert.Equal(Port.RFInput, receiver.InputPort);
            }
        }

        [Fact]
        public void SourceSettingsWithinLimitsAreAppliedAndOthersRefused()
        {
            using (IM9420 module = SessionTests.Hardware())
            {
                IM9420Souce source = module.M9420Source;
                Port[] ports;
                source.OutputPortLimits(out ports);
                Assert.Equal(new[] { Port.RFOutput, Port.RFIOFD, Port.RFIOHD }, ports);
                double minimum, maximum;
                source.PowerLevelLimits(out minimum, out maximum);
                Assert.Equal(20, maximum);

                // 21 is one above the [-150,20] limits and is refused at assignment.
                var level = Assert.Throws<ComErrorException>(() => source.PowerLevel = 21);
                Assert.Contains("[-150,20]", level.Message);
                Assert.Throws<ComErrorException>(() => source.OutputPort = Port.RFInput);

                source.Frequency = 2e9;
                source.PowerLevel = -5;
                source.OutputEnabled = true;
                source.Apply();

                source.ExternalTrigger.Enabled = true;
                source.ExternalTrigger.Mode = TriggerMode.Level;
                source.ExternalTrigger.TriggerDelay = 1e-3;
                // Level mode with a non-zero TriggerDelay is refused only when Apply checks the
                // combination.
                var delay = Assert.Throws<ComErrorException>(() => source.Apply());
                Assert.Contains("TriggerDelay cannot be non zero", delay.Message);
                source.ExternalTrigger.TriggerDelay = 0;
                source.ExternalTrigger.Source = TriggersEnum.PXIAutoTrigger;
                // With the delay cleared, the auto-assigned backplane trigger source is refused at
                // Apply instead.
                var trigger = Assert.Throws<ComErrorException>(() => source.Apply());
                Assert.Contains("Backplane Auto Assigned Trigger", trigger.Message);
                // The front-panel source is set without an Apply, so nothing checks it before the
                // reset.
                source.ExternalTrigger.Source = TriggersEnum.FrontPanelTrigger;

                // Source Reset restores the frequency to 1e9 and turns the output off.
                source.Reset();
                Assert.Equal(1e9, source.Frequency);
                Assert.False(source.OutputEnabled);
            }
        }

        [Fact]
        public void ModuleResetAndApplyFillTestTime()
        {
            using (IM9420 module = SessionTests.Hardware())
            {
                module.M9420Receiver.Frequency = 3e9;
                module.AcquisitionMode = AcquisitionMode.FFT;
                module.Reset();
                Assert.Equal(1e9, module.M9420Receiver.Frequency);
                Assert.Equal(AcquisitionMode.IQ, module.AcquisitionMode);

                // The first TestTime slot is zeroed so that a positive value after Apply shows
                // that Apply wrote it.
                module.Diagnostics.TestTime[0] = 0;
                module.Apply();
                Assert.True(module.Diagnostics.TestTime[0] > 0);
            }
            using (IM9420 module = SessionTests.Simulated())
            {
                // Reset restores defaults in simulation too.
                module.M9420Receiver.Frequency = 3e9;
                module.Reset();
                Assert.Equal(1e9, module.M9420Receiver.Frequency);
            }
        }

        [Fact]
        public void AcquisitionCountsOutsideTheirLimitsAreRefused()
        {
            using (IM9420 module = SessionTests.Simulated())
            {
                // Both -1 and 0 are refused, so averaging needs at least one count.
                Assert.Throws<ComErrorException>(() => module.SpectrumAcquisition.Averaging.Count = -1);
                Assert.Throws<ComErrorException>(() => module.SpectrumAcquisition.Averaging.Count = 0);
                int minimum, maximum;
                module.IQAcquisition.SampleLimits(out minimum, out maximum);
                // One sample above the reported maximum is refused.
                Assert.Throws<ComErrorException>(() => module.IQAcquisition.Samples = maximum + 1);
            }
        }
    }
}
