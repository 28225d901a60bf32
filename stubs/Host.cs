// Stand-in for the instrument and its host software: VISA (AgVisa32), the embedded X-App host (EmbedX) and the
// TRx module driver, written from the driver's calls. Everything stays in-process: no socket is opened.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using Agilent.Physics;

public static class AgVisa32
{
    private const int VI_SUCCESS = 0;
    private const int VI_ERROR_INV_OBJECT = unchecked((int)0xBFFF000E);
    private const int VI_ERROR_RSRC_NFOUND = unchecked((int)0xBFFF0011);
    private const int VI_ERROR_NSUP_ATTR = unchecked((int)0xBFFF001D);
    private const int VI_ATTR_PXI_CHASSIS = 0x3FFF0206;
    private const int VI_ATTR_PXI_SLOT = 0x3FFF00E8;
    private static readonly Dictionary<int, Session> sSessions = new Dictionary<int, Session>();
    private static int sLastSession;

    private sealed class Session
    {
        internal Instrument Instrument;
        internal string Response = string.Empty;
    }

    /// <summary>
    /// Unlike VISA, this stub does not store the returned session, so passing it to viGetAttribute,
    /// viPrintf or viRead gives VI_ERROR_INV_OBJECT.
    /// </summary>
    public static int viOpenDefaultRM(out int sesn)
    {
        sesn = Interlocked.Increment(ref sLastSession);
        return VI_SUCCESS;
    }

    /// <summary>Opens PXI&lt;n&gt;::CHASSIS&lt;c&gt;::SLOT&lt;s&gt;[::FUNC&lt;f&gt;][::INSTR] or the HiSLIP address of a started X-App.</summary>
    public static int viOpen(int sesn, string rsrc, int mode, int timeout, out int vi)
    {
        vi = 0;
        Instrument instrument = null;
        Match pxi = Regex.Match(rsrc ?? string.Empty, @"^PXI\d+::CHASSIS(\d+)::SLOT(\d+)(::FUNC\d+)?(::INSTR)?$", RegexOptions.IgnoreCase);
        Match hislip = Regex.Match(rsrc ?? string.Empty, @"^TCPIP0::localhost::hislip(\d+)::INSTR$", RegexOptions.IgnoreCase);
        if (pxi.Success)
        {
            instrument = Instrument.At(int.Parse(pxi.Groups[1].Value), int.Parse(pxi.Groups[2].Value));
        }
        else if (hislip.Success)
        {
            instrument = Agilent.Sa.EmbedX.EmbedxHost.Started(int.Parse(hislip.Groups[1].Value));
        }
        if (instrument == null)
        {
            return VI_ERROR_RSRC_NFOUND;
        }
        lock (sSessions)
        {
            vi = Interlocked.Increment(ref sLastSession);
            sSessions[vi] = new Session { Instrument = instrument };
        }
        return VI_SUCCESS;
    }

    private static Session Find(int vi)
    {
        lock (sSessions)
        {
            Session session;
            return sSessions.TryGetValue(vi, out session) ? session : null;
        }
    }

    /// <summary>
    /// An unknown handle still gives VI_SUCCESS here, where VISA returns VI_ERROR_INV_OBJECT.
    /// </summary>
    public static int viClose(int vi)
    {
        lock (sSessions)
        {
            sSessions.Remove(vi);
        }
        return VI_SUCCESS;
    }

    public static int viGetAttribute(int vi, int attribute, out int value)
    {
        value = 0;
        Session session = Find(vi);
        if (session == null)
        {
            return VI_ERROR_INV_OBJECT;
        }
        switch (attribute)
        {
            case VI_ATTR_PXI_CHASSIS:
                value = session.Instrument.Chassis;
                return VI_SUCCESS;
            case VI_ATTR_PXI_SLOT:
                value = session.Instrument.Slot;
                return VI_SUCCESS;
            default:
                return VI_ERROR_NSUP_ATTR;
        }
    }

    /// <summary>
    /// The attribute and value are ignored, and any open session gets VI_SUCCESS, whereas VISA sets
    /// the attribute or reports an error such as VI_ERROR_NSUP_ATTR.
    /// </summary>
    public static int viSetAttribute(int vi, int attribute, int value)
    {
        return Find(vi) == null ? VI_ERROR_INV_OBJECT : VI_SUCCESS;
    }

    /// <summary>Sends a command; the module answers *IDN? with its identity.</summary>
    public static int viPrintf(int vi, string format)
    {
        // Nothing is written and the format is not expanded; only *IDN? sets a reply, and any
        // other command leaves the pending reply as it was.
        Session session = Find(vi);
        if (session == null)
        {
            return VI_ERROR_INV_OBJECT;
        }
        if (format.Trim() == "*IDN?")
        {
            session.Response = string.Format("Keysight Technologies,{0},{1},{2}\n",
                Instrument.Model, session.Instrument.SerialNumber, Instrument.Firmware);
        }
        return VI_SUCCESS;
    }

    /// <summary>
    /// With no reply pending, this stub returns an empty buffer and VI_SUCCESS at once, where VISA
    /// would wait and report VI_ERROR_TMO. A reply longer than count is cut and its rest dropped,
    /// where VISA keeps the rest for the next read.
    /// </summary>
    public static int viRead(int vi, out string buffer, int count)
    {
        buffer = string.Empty;
        Session session = Find(vi);
        if (session == null)
        {
            return VI_ERROR_INV_OBJECT;
        }
        buffer = session.Response.Length > count ? session.Response.Substring(0, count) : session.Response;
        session.Response = string.Empty;
        return VI_SUCCESS;
    }
}

namespace Agilent.Sa.EmbedX
{
    /// <summary>The embedded X-App of one module: its physics server, request factory and HiSLIP device.</summary>
    public class EmbedxHost : IDisposable
    {
        private static readonly Dictionary<int, Instrument> sStarted = new Dictionary<int, Instrument>();
        private static int sLastDevice;

        public static EmbedxHost Instance()
        {
            return new EmbedxHost();
        }

        internal static Instrument Started(int hislipDevice)
        {
            lock (sStarted)
            {
                Instrument instrument;
                return sStarted.TryGetValue(hislipDevice, out instrument) ? instrument : null;
            }
        }

        public PhysicsRequestFactory EmbedXPhysicsRequestFactory { get; private set; }

        public int HiSLIPDeviceNumber { get; private set; }

        public void Construct(int chassis, int slot, bool disableCloseButton)
        {
            Instrument instrument = Instrument.At(chassis, slot);
            var server = new PhysicsServer(new Hashtable { { Instrument.Model, instrument } });
            server.Init();
            lock (sStarted)
            {
                HiSLIPDeviceNumber = ++sLastDevice;
                sStarted[HiSLIPDeviceNumber] = instrument;
            }
            EmbedXPhysicsRequestFactory = new PhysicsRequestFactory(server);
        }

        public void Dispose()
        {
            lock (sStarted)
            {
                sStarted.Remove(HiSLIPDeviceNumber);
            }
        }
    }
}

namespace Agilent.ModularInstruments.TRxModule.Security.SecureStorage
{
    public static class ModuleUtility
    {
        public static Transceiver CreateTransceiver(int chassis, int slot)
        {
            return new Transceiver(Instrument.At(chassis, slot));
        }
    }

    public class Transceiver : IDisposable
    {
        private readonly Instrument mInstrument;

        internal Transceiver(Instrument instrument)
        {
            mInstrument = instrument;
        }

        public string SerialNumber
        {
            get { return mInstrument.SerialNumber; }
        }

        public string ModelNumber
        {
            get { return Instrument.Model; }
        }

        /// <summary>The stand-in has no front-panel LED to light.</summary>
        public void SetLEDStatus(int status)
        {
        }

        public void Dispose()
        {
        }
    }
}
