/*
 * Covers the peer-to-peer streaming ports. The source offers consumer ports that stream a stored
 * waveform, and the receiver offers producer ports that stream a capture; each port's role is
 * fixed. Prepare fills an args object with the data format, byte count and offset, and those
 * values feed StartAsync, which then runs through Wait and Stop. Also checks port listing in
 * simulation and opening and closing the USB noise source by name.
 */
using System.Linq;
using Keysight.M9420;
using Keysight.M9420.Util;
using Keysight.TelvaTor.PeerToPeer;
using Xunit;

namespace Keysight.M9420.Tests
{
    public class PeerToPeerTests
    {
        [Fact]
        public void SourcePortsStreamAStoredWaveform()
        {
            using (IM9420 module = SessionTests.Hardware())
            {
                // "first" holds 400 values and "second" 200, so the byte counts and offsets below
                // can be checked against them.
                module.M9420Source.UploadArbD("first", new double[400], 1e6, 1, 1);
                module.M9420Source.UploadArbD("second", new double[200], 1e6, 1, 1);
                IPeerToPeerPort[] ports = module.M9420Source.AvailablePeerToPeerPorts;
                Assert.Equal(new[] { PeerToPeerPortRoleEnum.MasterConsumer, PeerToPeerPortRoleEnum.SlaveConsumer }, ports.Select(p => p.Role).ToArray());
                module.M9420Source.ActivePeerToPeerIndex = 1;
                Assert.Equal(1, module.M9420Source.ActivePeerToPeerIndex);

                var master = new PeerToPeerSourceArgs { ReferenceName = "second" };
                ports[0].Prepare(master);
                Assert.Equal(PeerToPeerDataFormatEnum.F32, master.DataFormat);
                Assert.Equal(ArbDataFormat.IQ32Bit, master.ModulationType);
                // 800 bytes is 200 values at 4 bytes each in F32.
                Assert.Equal(800, master.NumBytes);
                var slave = new PeerToPeerSourceArgs { ReferenceName = "second" };
                ports[1].Prepare(slave);
                // The slave's offset of 1600 equals the 400 values of "first" at 4 bytes each.
                Assert.Equal(1600, slave.Offset);

                int first, second;
                // The master streams to the slave's session, using the space, offset and length
                // that the slave's Prepare returned.
                ports[0].StartAsync(ports[1].VisaSessionID, slave.Space, (ulong)slave.Offset, slave.NumBytes, out first);
                Assert.True(ports[0].Wait(1000));
                ports[0].Stop();
                ports[0].StartAsync(ports[1].VisaSessionID, slave.Space, (ulong)slave.Offset, slave.NumBytes, out second);
                // A second start after Stop gets a larger job id than the first.
                Assert.True(second > first);

                // Ports reject a role change, so each port's role stays as listed.
                Assert.Throws<ComErrorException>(() => ports[0].Role = PeerToPeerPortRoleEnum.SlaveProducer);
            }
        }

        [Fact]
        public void ReceiverPortsStreamACapture()
        {
            using (IM9420 module = SessionTests.Hardware())
            {
                IPeerToPeerPort[] ports = module.M9420Receiver.AvailablePeerToPeerPorts;
                Assert.Equal(new[] { PeerToPeerPortRoleEnum.MasterProducer, PeerToPeerPortRoleEnum.SlaveProducer }, ports.Select(p => p.Role).ToArray());
                // The receiver's active port is the master producer at index 0.
                module.M9420Receiver.ActivePeerToPeerIndex = 0;

                var args = new PeerToPeerReceiverArgs { NumSamples = 1000 };
                ports[0].Prepare(args);
                Assert.Equal(PeerToPeerDataFormatEnum.F32, args.DataFormat);
                // 1000 requested samples give 8000 bytes, 8 per sample.
                Assert.Equal(8000, args.NumBytes);
                Assert.True(args.ScaleFactor > 0);
                int jobId;
                // The port streams to its own session with space and offset 0, and a real job gets
                // an id above 0.
                ports[0].StartAsync(ports[0].VisaSessionID, 0, 0, args.NumBytes, out jobId);
                Assert.True(jobId > 0);
                Assert.True(ports[0].Wait(1000));
                ports[0].Stop();

                // Zero samples is refused at Prepare rather than at StartAsync.
                Assert.Throws<ComErrorException>(() => ports[0].Prepare(new PeerToPeerReceiverArgs { NumSamples = 0 }));
                Assert.Throws<ComErrorException>(() => ports[1].Role = PeerToPeerPortRoleEnum.MasterConsumer);
            }
        }

        [Fact]
        public void SimulatedPortsAreListed()
        {
            using (IM9420 module = SessionTests.Simulated())
            {
                Assert.Equal(2, module.M9420Source.AvailablePeerToPeerPorts.Length);
                int jobId;
                // In simulation, StartAsync returns job id 0 without checking its arguments.
                module.M9420Receiver.AvailablePeerToPeerPorts[0].StartAsync(0, 0, 0, 0, out jobId);
                Assert.Equal(0, jobId);
            }
        }

        [Fact]
        public void UsbNoiseSourceOpensByItsNameOnly()
        {
            using (IM9420 module = SessionTests.Hardware())
            {
                // Exactly one device name is listed; Open and Close return status strings rather
                // than throwing, and an unknown name yields "Connect Failed".
                string[] names = module.NoiseSource.GetName();
                Assert.Equal(new[] { "USB NoiseSource 0" }, names);
                Assert.Equal("Connect Successful", module.NoiseSource.Open(names[0]));
                Assert.Equal("DisConnect", module.NoiseSource.Close(names[0]));
                Assert.StartsWith("Connect Failed", module.NoiseSource.Open("USB NoiseSource 9"));
            }
        }
    }
}
