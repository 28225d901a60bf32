using Keysight.M9420;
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
            using (IM9420 module = new M9420ModuleFactory().Create(SessionTests.Resource, true, ""))
            {
                double power = 0;
                bool overload = false;
                var wrongMode = Assert.Throws<ComErrorException>(() => module.GetPower(0, ref power, ref overload));
                Assert.Equal(-2147203117, wrongMode.HResult);

                module.AcquisitionMode = AcquisitionMode.Power;
                var beforeArm = Assert.Throws<ComErrorException>(() => module.GetPower(0, ref power, ref overload));
                Assert.Equal(-2147203108, beforeArm.HResult);

                module.AcquisitionMode = AcquisitionMode.IQ;
                module.Arm();
                Assert.True(module.WaitForData(1000));
                double[] data = null;
                module.GetIQData(0, 0, 1000, ref data, ref overload);
                Assert.Equal(2000, data.Length);
            }
        }
    }
}
