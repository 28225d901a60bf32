/*
 * Plain COM-visible container describing a receiver peer-to-peer transfer: capture id, sample
 * range, scale factor, overload flag, data format and byte count.
 */
namespace Keysight.TelvaTor.PeerToPeer
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class PeerToPeerReceiverArgs : IPeerToPeerReceiverArgs
    {
        public int CaptureID { get; set; }

        public int StartSample { get; set; }

        public int NumSamples { get; set; }

        public double ScaleFactor { get; set; }

        public bool Overload { get; set; }

        public PeerToPeerDataFormatEnum DataFormat { get; set; }

        public long NumBytes { get; set; }
    }
}
