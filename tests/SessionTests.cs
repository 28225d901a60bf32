using System;
using System.IO;
using System.Linq;
using Keysight.M9420;
using Keysight.M9420.Modules;
using Keysight.M9420.Util;
using Xunit;

namespace Keysight.M9420.Tests
{
    public class SessionTests
    {
        internal const string Resource = "PXI0::CHASSIS1::SLOT2::INSTR";

        internal static IM9420 Hardware(string resource = Resource, string options = "AppStart=false")
        {
            return new M9420ModuleFactory().Create(resource, false, options);
        }

        [Fact]
        public void SimulatedSessionOpens()
        {
            using (IM9420 module = new M9420ModuleFactory().Create(Resource, true, ""))
            {
                Assert.True(module.Simulated);
            }
        }

        [Fact]
        public void StandInResolvesFromXsaFolderOnly()
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Assert.False(File.Exists(Path.Combine(baseDirectory, "Agilent.SAPhysics.dll")));

            using (IM9420 module = Hardware())
            {
                Assert.Equal("M9420A", module.M9420System.Model);
            }
            string location = AppDomain.CurrentDomain.GetAssemblies().Single(a => a.GetName().Name == "Agilent.SAPhysics").Location;
            Assert.Equal(Path.Combine(baseDirectory, "Agilent.SA.xSA"), Path.GetDirectoryName(location));
        }
    }
}
