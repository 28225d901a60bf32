/*
 * Builds a module inside whichever application domain this object lives in; being a
 * MarshalByRefObject lets the other factory drive it from a separate domain. Each path primes
 * DynamicResolver, makes an ApiSession and wraps it with the resource name.
 */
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
                try
                {
                ApiSession session = new ApiSession(simulate, options);
                return new M9420Module(resourceName, session, options);
                
                }
                catch (Exception e)
                {
                    // Any construction failure is rewrapped here, with the original kept as the
                    // inner exception.
                    throw new Exception("Can not creat M9420 Module.Error: " + e.Message, e);
                }
            
        }

    }
}
