using System;
using Keysight.M9420.Util;

namespace Keysight.M9420.Modules
{
    public class ModuleFactory : MarshalByRefObject
    {
        public IM9420 Create(string resourceName, bool simulate, string options)
        {
            DynamicResolver.InitialResolver();
            return CreateModule(resourceName, simulate, options);
        }

        public IM9420 CreateModule(string resourceName, bool simulate, string options)
        {
            DynamicResolver.InitialResolver();
            M9420Module module = null;
                try
                {
                ApiSession session = new ApiSession(simulate, options);
                module = new M9420Module(resourceName, session, options);
                return module;
                
                }
                catch (Exception e)
                {
                    throw new Exception("Can not creat M9420 Module.Error: " + e.Message);
                }
            
        }

    }
}
