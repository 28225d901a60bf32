/*
 * Checks that a module in slot 5 reports the alignments it needs, and that after Align none of its
 * six status lines reads "ALIGNMENT NEEDED". It also checks that a simulated session returns an
 * empty status at once.
 */
using Keysight.M9420;
using Xunit;

namespace Keysight.M9420.Tests
{
    public class CalibrationTests
    {
        [Fact]
        public void AlignRunsTheNeededAlignments()
        {
            using (IM9420 module = SessionTests.Hardware("PXI0::CHASSIS1::SLOT5::INSTR"))
            {
                string status;
                // QueryAlignmentStatus returns true while any alignment is needed; the status is
                // lines of "name,state", each ending in '\n'.
                Assert.True(module.Calibration.QueryAlignmentStatus(out status));
                Assert.Contains("RfResponseFast,ALIGNMENT NEEDED\n", status);
                Assert.Contains("SourceOffset,ALIGNMENT NEEDED\n", status);

                module.Align();
                Assert.False(module.Calibration.QueryAlignmentStatus(out status));
                // The final '\n' makes Split yield one trailing empty element, hence the minus one
                // when counting six lines.
                Assert.Equal(6, status.Split('\n').Length - 1);
                Assert.DoesNotContain(",ALIGNMENT NEEDED", status);
            }
        }

        [Fact]
        public void SimulatedAlignmentAnswersAtOnce()
        {
            using (IM9420 module = SessionTests.Simulated())
            {
                string status;
                // Simulation returns false with an empty status, and Align returns without work.
                Assert.False(module.Calibration.QueryAlignmentStatus(out status));
                Assert.Equal("", status);
                module.Align();
            }
        }
    }
}
