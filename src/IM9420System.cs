/*
 * Read-only module identity and status, plus a settable system timeout and a temperature read
 * returned through an out parameter.
 */
using System.Xml.Serialization;
using Keysight.M9420.Util;

namespace Keysight.M9420
{
    public interface IM9420System
    {
        string EffectiveOptions { get; }

        int HislipPort { get; }

        string SerialNumber { get; }

        /// <summary>
        /// IM9420 declares a SystemTimeout of its own, documented in milliseconds.
        /// </summary>
        int SystemTimeout { get; set; }

        void ReadModuleTemperature(out double temperature);

        /// <include file='../../Help/Core_help_descriptions.xml' path='doc/M9415/IM9410/Manufacturer/*' />
        string Manufacturer { get; }


        string Model { get; }


        string FirmwareRevision { get; }


        int InstanceId { get; }
    }
}
