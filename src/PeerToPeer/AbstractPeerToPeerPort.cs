/*
 * Base for peer-to-peer ports that keeps the port id, VISA session id, job id and role, leaving
 * Prepare, StartAsync and Stop to subclasses; Wait succeeds at once unless overridden and IsFifo
 * is always false.
 */
namespace Keysight.TelvaTor.PeerToPeer
{
    internal abstract class AbstractPeerToPeerPort : IPeerToPeerPort
    {
        private readonly short mSpace;
        private readonly ulong mOffset;
        /// <summary>
        /// Marks a port on which no transfer job has started; both constructors set it.
        /// </summary>
        private const int INVALID_JOB_ID = -1;  
        public abstract void Prepare(IPeerToPeerArgs args);

        public abstract void StartAsync(int peerVisaSessionId, short peerSpace, ulong peerOffset, long length, out int jobId);

        public abstract void Stop();

        protected AbstractPeerToPeerPort(short space, ulong offset, int portId)
        {
            mSpace = space;
            mOffset = offset;
            PortID = portId;
            JobID = INVALID_JOB_ID;
        }

        /// <summary>
        /// This constructor leaves the space and offset at zero.
        /// </summary>
        protected AbstractPeerToPeerPort(int portId)
        {
            PortID = portId;
            JobID = INVALID_JOB_ID;
        }

        public int PortID { get; protected set; }

        public virtual PeerToPeerPortRoleEnum Role { get; set; }

        public int VisaSessionID { get; set; }

        public int JobID { get; set; }

        public bool IsFifo { get { return false; } }

        public virtual bool Wait(int timeoutMs)
        {
            return true;
        }
    }
}
