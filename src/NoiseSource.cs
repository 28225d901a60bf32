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
                return new string[2] {"NoiseSource 0 ", "NoiseSource 1"};
            }
            var name = mDriver.NoiseSource_GetName();
            if (name.Length == 0)
            {
                name = new string[] {"No Device"};
            }
            return name;
        }

        public string Open(string name)
        {
            string returnstr = null;
            if (mSimulated)
            {
                returnstr = "Connect Successful";
                return returnstr;
            }

            returnstr = mDriver.NoiseSource_Open(name);
            return returnstr;
        }

        public string Close(string name)
        {
            string returnstr = null;
            if (mSimulated)
            {
                returnstr = "DisConnect";
                return returnstr;
            }

            returnstr = mDriver.NoiseSource_Close(name);
            return returnstr;
        }
    }
}
