/*
 * Lists, opens and closes noise sources by name, passing each call to the driver unless simulated,
 * in which case fixed strings are returned and the driver is not touched.
 */
using Keysight.M9420.Util;

namespace Keysight.M9420
{
    [System.Runtime.InteropServices.ComVisible(false)]
    internal sealed class NoiseSource : INoiseSorce
    {
        private readonly bool mSimulated;
        private readonly ConfigurePhysicsRequest mDriver;
        public NoiseSource(bool simulated, ConfigurePhysicsRequest driver)
        {
            mSimulated = simulated;
            mDriver = driver;
        }

        public string[] GetName()
        {
            if (mSimulated)
            {
                // Simulation reports two sources; the first name carries a trailing space.
                return new string[2] {"NoiseSource 0 ", "NoiseSource 1"};
            }
            var name = mDriver.NoiseSource_GetName();
            // An empty list from the driver becomes a single "No Device" entry, so callers always
            // get at least one name.
            if (name.Length == 0)
            {
                name = new string[] {"No Device"};
            }
            return name;
        }

        public string Open(string name)
        {
            if (mSimulated)
            {
                return "Connect Successful";
            }

            return mDriver.NoiseSource_Open(name);
        }

        public string Close(string name)
        {
            if (mSimulated)
            {
                return "DisConnect";
            }

            return mDriver.NoiseSource_Close(name);
        }
    }
}
