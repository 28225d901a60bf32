/*
 * Receiver-side peer-to-peer port that hands Prepare, StartAsync, Wait and Stop to the driver's
 * receiver calls, each followed by ReportError(true) inside the same try block. Any exception from
 * either call is rethrown as a ComErrorException with the physics error code and only the original
 * message. In simulation every operation does nothing, StartAsync gives job id 0 and Wait returns
 * true. The role is fixed when the port is built.
 */
using Keysight.M9420;
using Keysight.M9420.Util;

namespace Keysight.TelvaTor.PeerToPeer
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    internal class ReceiverPeerToPeerPort : AbstractPeerToPeerPort
    {
        private readonly ConfigurePhysicsRequest mDriver;
        private readonly bool mSimulate;
        private PeerToPeerPortRoleEnum mRole;
        /// <summary>
        /// This constructor requires a driver and never turns on simulation, so the port always
        /// talks to the driver.
        /// </summary>
        public ReceiverPeerToPeerPort(ConfigurePhysicsRequest driver, short space, ulong offset, int portId, PeerToPeerPortRoleEnum role)
            : base(space, offset, portId)
        {
            if (driver == null)
            {
                throw new ComErrorException((int)M9420ErrorEnums.InternalApplicationError, "Driver parameter must be provided.");
            }
            
            mDriver = driver;
            mRole = role;
        }

        /// <summary>
        /// In simulation the driver is ignored and may be null; mDriver then stays null, which is
        /// why every operation checks mSimulate first.
        /// </summary>
        public ReceiverPeerToPeerPort(ConfigurePhysicsRequest driver, int portId, PeerToPeerPortRoleEnum role, bool simulate)
            : base(portId)
        {
            mSimulate = simulate;
            if (simulate)
            {
                mRole = role;
                return;
            }
            if (driver == null)
            {
                throw new ComErrorException((int)M9420ErrorEnums.InternalApplicationError, "Driver parameter must be provided.");
            }

            mDriver = driver;
            mRole = role;
        }

        public override PeerToPeerPortRoleEnum Role
        {
            get { return mRole; }
            set
            {
                // Assigning the current role is accepted silently; any other role is refused, with
                // its description attribute in the message.
                if (value != mRole)
                {
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        string.Format("{0} is not supported.", Description.GetAttribute(value)));
                }
            }
        }

        public override void Prepare(IPeerToPeerArgs args)
        {
            if (!mSimulate)
            {
                try
                {
                    // The master preparation call is used whatever the role.
                    mDriver.ReceiverPeerToPeer_PrepareMaster(args);
                    mDriver.ReportError(true);
                }
                catch (System.Exception ex)
                {
                    throw new ComErrorException((int)M9420ErrorEnums.PhysicsError, ex.Message);
                }
            }
        }

        public override void StartAsync(int peerVisaSessionId, short peerSpace, ulong peerOffset, long length, out int jobId)
        {
            if (!mSimulate)
            {
                try
                {
                    mDriver.ReceiverPeerToPeer_StartAsync(peerVisaSessionId, peerSpace, peerOffset, length, out jobId);
                    mDriver.ReportError(true);
                }
                catch (System.Exception ex)
                {
                    throw new ComErrorException((int)M9420ErrorEnums.PhysicsError, ex.Message);
                }
            }
            else
            {
                // The out parameter must be assigned on every path, so simulation reports job 0.
                jobId = 0;
            }
        }

        public override bool Wait(int timeoutMs)
        {
            if (!mSimulate)
            {
                try
                {
                    // The result is held so that ReportError runs, and can throw, before it is
                    // returned.
                    var result = mDriver.ReceiverPeerToPeer_Wait(timeoutMs);
                    mDriver.ReportError(true);
                    return result;
                }
                catch (System.Exception ex)
                {
                    throw new ComErrorException((int)M9420ErrorEnums.PhysicsError, ex.Message);
                }

            }
            return true;
        }

        public override void Stop()
        {
            if (!mSimulate)
            {
                try
                {
                    mDriver.ReceiverPeerToPeer_Stop();
                    mDriver.ReportError(true);
                }
                catch (System.Exception ex)
                {
                    throw new ComErrorException((int)M9420ErrorEnums.PhysicsError, ex.Message);
                }
            }
        }
    }
}
