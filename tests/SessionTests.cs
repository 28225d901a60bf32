/*
 * Builds sessions for the other test classes and checks session lifetime, identity and supporting
 * services. Hardware and Simulated wrap the module factory: its Boolean argument selects
 * simulation, and the options string carries comma-separated key=value flags such as AppStart and
 * MultInst. Other tests cover releasing resources, the embedded application's HiSLIP port,
 * instances in their own AppDomain, and open failures. They also cover identity and health
 * queries, key-value settings, session flags, the error queue's order and overflow, description
 * lookups, and which folder a dependent assembly loads from.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using Keysight.M9420;
using Keysight.M9420.Modules;
using Keysight.M9420.Util;
using Xunit;

namespace Keysight.M9420.Tests
{
    public class SessionTests
    {
        /// <summary>
        /// Default resource in slot 2; tests that need another module pass their own slot.
        /// </summary>
        internal const string Resource = "PXI0::CHASSIS1::SLOT2::INSTR";

        /// <summary>
        /// AppStart=false by default keeps the embedded application from starting, so HislipPort
        /// stays 0 unless a test passes other options.
        /// </summary>
        internal static IM9420 Hardware(string resource = Resource, string options = "AppStart=false")
        {
            return new M9420ModuleFactory().Create(resource, false, options);
        }

        internal static IM9420 Simulated()
        {
            return new M9420ModuleFactory().Create(Resource, true, "");
        }

        [Fact]
        public void SimulatedSessionOpens()
        {
            using (IM9420 module = Simulated())
            {
                Assert.True(module.Simulated);
            }
        }

        [Fact]
        public void HardwareSessionOpensWithAppStartFalseAndReleases()
        {
            IM9420 module = Hardware();
            Assert.False(module.Simulated);
            Assert.Equal(0, module.M9420System.HislipPort);
            // This test releases the instance and then the factory's resources instead of calling
            // Dispose.
            module.ReleaseResources();
            new M9420ModuleFactory().ReleaseResources();
        }

        [Fact]
        public void DefaultOptionsStartTheEmbeddedXApp()
        {
            // Empty options leave AppStart at its default, which starts the embedded application
            // and opens a HiSLIP port.
            using (IM9420 module = Hardware(options: ""))
            {
                Assert.True(module.M9420System.HislipPort > 0);
            }
        }

        [Fact]
        public void MultInstOpensInItsOwnAppDomain()
        {
            IM9420 module = Hardware(options: "AppStart=false,MultInst=true");
            // MultInst=true hands back a remoting transparent proxy, and the static lookup by
            // InstanceId finds the same instance.
            Assert.True(RemotingServices.IsTransparentProxy(module));
            IM9420 found = M9420ModuleFactory.GetReceiverInstance(module.M9420System.InstanceId);
            Assert.True(found != null && found.M9420System.InstanceId == module.M9420System.InstanceId);
            module.Dispose();
        }

        [Fact]
        public void ResourceVisaCannotOpenFails()
        {
            // Assert.Throws matches the exact type, so the outer error is a plain Exception that
            // wraps a ComErrorException carrying the HardwareInitializationError code.
            var error = Assert.Throws<Exception>(() => Hardware("PXI0::NOWHERE::INSTR"));
            Assert.Contains("viGetAttribute fail", error.Message);
            Assert.Equal((int)M9420ErrorEnums.HardwareInitializationError, Assert.IsType<ComErrorException>(error.InnerException).HResult);
        }

        [Fact]
        public void IdentityAndHealthComeFromTheInstrument()
        {
            using (IM9420 module = Hardware("PXI0::CHASSIS1::SLOT3::INSTR"))
            {
                IM9420System system = module.M9420System;
                Assert.Equal("506,B1X,M05,FDX,HDX,1EA,PS1", system.EffectiveOptions);
                Assert.Equal("MY00010003", system.SerialNumber);
                Assert.Equal("M9420A", system.Model);
                Assert.Equal("Keysight Technologies", system.Manufacturer);
                Assert.True(system.InstanceId > 0);
                double temperature;
                system.ReadModuleTemperature(out temperature);
                Assert.InRange(temperature, 25.0, 45.0);
                // A zero timeout is refused at assignment.
                Assert.Throws<ComErrorException>(() => system.SystemTimeout = 0);

                int result;
                string message;
                module.SelfTest(out result, out message);
                Assert.Equal(0, result);
                // Setting this receiver flag makes SelfTest return 1; it is set back to "False" so
                // that the later checks in this session run without it.
                module.SetValue("RECEIVER ExtRefMissingFlag", "True");
                module.SelfTest(out result, out message);
                Assert.Equal(1, result);
                module.SetValue("RECEIVER ExtRefMissingFlag", "False");

                int code;
                // 19 lies inside the [-150,20] limits and does not throw, but it queues an error
                // code; the second ErrorQuery returns 0 because the first one took that entry.
                module.M9420Source.PowerLevel = 19;
                module.ErrorQuery(out code, out message);
                Assert.Equal(-2147205108, code);
                module.ErrorQuery(out code, out message);
                Assert.Equal(0, code);

                module.SetStatusEvent(StatusEventEnum.TriggerTimeout);
                Assert.True(module.GetStatusEventState(StatusEventEnum.TriggerTimeout));
                // With only TriggerTimeout set, the register reads 0x10; clearing the event makes
                // its state false again.
                Assert.Equal(0x10L, module.StatusEventRegister);
                module.ClearStatusEvent(StatusEventEnum.TriggerTimeout);
                Assert.False(module.GetStatusEventState(StatusEventEnum.TriggerTimeout));
            }
        }

        [Fact]
        public void SimulationGuardsAnswerAtOnce()
        {
            using (IM9420 module = Simulated())
            {
                int result;
                string message;
                module.SelfTest(out result, out message);
                Assert.Equal(0, result);
                double temperature;
                module.M9420System.ReadModuleTemperature(out temperature);
                // In simulation, each guarded call returns at once: temperature is -1, GetValue
                // returns "", and SelfTest and Abort succeed.
                Assert.Equal(-1.0, temperature);
                module.SetValue("key", "value");
                string value;
                module.GetValue("key", out value);
                Assert.Equal("", value);
                module.Abort();
            }
        }

        [Fact]
        public void LoadXAppStartsTheEmbeddedXApp()
        {
            using (IM9420 module = Hardware())
            {
                // LoadXApp starts the embedded application later, in a session opened with
                // AppStart=false.
                module.LoadXApp();
                Assert.True(module.M9420System.HislipPort > 0);
            }
        }

        [Fact]
        public void ValueSetIsReadBack()
        {
            using (IM9420 module = Hardware())
            {
                string value;
                module.SetValue("SOURCE Comment", "looped back");
                module.GetValue("SOURCE Comment", out value);
                Assert.Equal("looped back", value);
                // An unknown key reads back as an empty string rather than throwing.
                module.GetValue("SOURCE Unknown", out value);
                Assert.Equal("", value);
            }
        }

        [Fact]
        public void SessionFlagsComeFromTheOptions()
        {
            // GetFlag returns the option text as given, GetBooleanFlag accepts "false" and "1",
            // and a missing key falls back to the default passed in.
            var session = new ApiSession(false, "AppStart=false,CloseButtonDisable=1");
            Assert.Equal("false", session.GetFlag("AppStart"));
            Assert.False(session.GetBooleanFlag("AppStart", true));
            Assert.True(session.GetBooleanFlag("CloseButtonDisable", false));
            Assert.True(session.GetBooleanFlag("MultInst", true));
            session.SetFlag("MultInst", "yes");
            Assert.Equal("yes", session.GetFlag("MultInst"));
            Assert.True(session.GetBooleanFlag("MultInst", true));
            // After DeleteFlag, GetFlag returns the supplied default "none".
            session.DeleteFlag("AppStart");
            Assert.Equal("none", session.GetFlag("AppStart", "none"));
            // InitializeFlags rebuilds the flags from the options string, so AppStart returns as
            // "false" and MultInst, set only by SetFlag, reads "".
            session.InitializeFlags();
            Assert.Equal("false", session.GetFlag("AppStart"));
            Assert.Equal("", session.GetFlag("MultInst"));
        }

        /// <summary>
        /// Counts the NewErrorQueued notifications so the test can tell which calls added to the
        /// queue.
        /// </summary>
        private sealed class CountingSession : BaseApiSession
        {
            internal int Queued;

            public CountingSession() : base(true)
            {
            }

            public override void NotifyOfErrorEvent(ErrorQueueEvent queueEventType)
            {
                if (queueEventType == ErrorQueueEvent.NewErrorQueued)
                {
                    Queued++;
                }
            }
        }

        [Fact]
        public void ErrorQueueAnswersInOrderAndThrowsOnceFilled()
        {
            var session = new CountingSession();
            ErrorQueue queue = session.ErrorQueue;
            // With an empty queue, NewErrorAndThrow throws its own code and queues nothing, with
            // or without an inner exception.
            var first = Assert.Throws<ComErrorException>(() => queue.NewErrorAndThrow(-1, "first"));
            Assert.Equal(-1, first.HResult);
            Assert.Throws<ComErrorException>(() => queue.NewErrorAndThrow(-1, "first", new Exception()));
            Assert.Equal(0, session.Queued);
            queue.NewError(-2, "second");
            queue.NewError(-3, "third");
            // Once the queue holds entries, NewErrorAndThrow queues the new error as well and
            // throws CheckErrorQueue instead of its own code.
            var checkQueue = Assert.Throws<ComErrorException>(() => queue.NewErrorAndThrow(-4, "fourth"));
            Assert.Equal((int)M9420ErrorEnums.CheckErrorQueue, checkQueue.HResult);
            Assert.Equal(3, session.Queued);

            int code;
            string message = null;
            // Query returns entries first in, first out: -2, -3, -4, and then 0 with "No Error."
            // when the queue is empty.
            foreach (int expected in new[] { -2, -3, -4, 0 })
            {
                queue.Query(out code, out message);
                Assert.Equal(expected, code);
            }
            Assert.Equal("No Error.", message);
        }

        [Fact]
        public void DescriptionsMapBothWays()
        {
            string text = Description.GetAttribute(AcquisitionMode.Power);
            // GetAttribute and FindByDescription are inverses, ToList gives the four
            // AcquisitionMode members, and an unmatched description throws.
            Assert.Equal(AcquisitionMode.Power, Description.FindByDescription(text, typeof(AcquisitionMode)));
            Assert.Equal(4, Description.ToList(typeof(AcquisitionMode)).Count);
            var error = Assert.Throws<ComErrorException>(() => Description.FindByDescription("no such mode", typeof(AcquisitionMode)));
            Assert.Equal(-2147205118, error.HResult);
        }

        [Fact]
        public void StandInResolvesFromXsaFolderOnly()
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // The assembly is absent from the base directory, yet after a session opens it is
            // loaded from a subfolder of that directory.
            Assert.False(File.Exists(Path.Combine(baseDirectory, "Agilent.SAPhysics.dll")));

            using (IM9420 module = Hardware())
            {
                Assert.Equal("M9420A", module.M9420System.Model);
            }
            string location = AppDomain.CurrentDomain.GetAssemblies().Single(a => a.GetName().Name == "Agilent.SAPhysics").Location;
            Assert.Equal(Path.Combine(baseDirectory, "Agilent.SA.xSA"), Path.GetDirectoryName(location));

            // The example program is copied with only the library and MathNet.Numerics into a bare
            // temp folder, so the assembly's subfolder is missing.
            string bare = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            string example = Path.Combine(baseDirectory, "..", "..", "..", "..", "example", "bin", "Debug", "net48", "M9420Example.exe");
            foreach (string file in new[] { example, Path.Combine(baseDirectory, "Keysight.M9420.dll"), Path.Combine(baseDirectory, "MathNet.Numerics.dll") })
            {
                File.Copy(file, Path.Combine(bare, Path.GetFileName(file)));
            }
            var start = new ProcessStartInfo("mono", "M9420Example.exe") { WorkingDirectory = bare, UseShellExecute = false, RedirectStandardError = true };
            using (Process run = Process.Start(start))
            {
                // Standard error is read to its end before WaitForExit, so that a full redirect
                // pipe cannot block the child, and it must name the missing assembly.
                Assert.Contains("Agilent.SAPhysics", run.StandardError.ReadToEnd());
                run.WaitForExit();
            }
            Directory.Delete(bare, true);
        }
    }
}
