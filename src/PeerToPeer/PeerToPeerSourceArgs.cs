/*
 * Plain COM-visible container describing a source peer-to-peer transfer: reference name,
 * modulation type, data format, address space, offset and byte count.
 */
namespace Keysight.TelvaTor.PeerToPeer
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class PeerToPeerSourceArgs : IPeerToPeerSourceArgs
    {
        public string ReferenceName { get; set; }

        public ArbDataFormat ModulationType { get; set; }

        public PeerToPeerDataFormatEnum DataFormat { get; set; }

        public short Space { get; set; }

        public long Offset { get; set; }

        public long NumBytes { get; set; }

    }
}
