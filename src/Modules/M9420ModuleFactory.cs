/*
 * Creates receiver modules from a resource name, a simulation flag and a comma-separated option
 * string. It builds them in the current application domain, or, when the option MultInst equals
 * "true", through a factory proxy living in a newly created domain. Every module created is
 * appended to a static list shared by all factory instances, which GetReceiverInstance searches by
 * system instance id. Creating a domain also attaches an assembly-resolve handler to the current
 * domain. That handler looks first among loaded assemblies and then asks DynamicResolver to load
 * from the executing assembly's folder; ReleaseResources disposes the resolver and detaches the
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Keysight.M9420.Util;
using System.IO;

namespace Keysight.M9420.Modules
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [Obfuscation(Exclude = true)]
    public class M9420ModuleFactory : IM9420ModuleFactory
    {
        /// <summary>
        /// Holds the domain made by the latest CreateAppDomain call; each call replaces the
        /// previous one.
        /// </summary>
        private AppDomain mLocalAppDomain;

        public IM9420 Create(string resourceName, bool simulate, string options)
        {
            IM9420 module = null;
            // Entries are split on commas with empty ones dropped, then each on '=' taking the
            // first two parts, so "MultInst=true,,Mode=1" gives keys MultInst and Mode; an entry
            // without '=' throws an index error and a repeated key makes ToDictionary throw.
            var optionStr = options.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);

            var optionDic = optionStr.ToDictionary(s => s.Split('=')[0], s => s.Split('=')[1]);

            var multInst = false;
            // The match is case-sensitive, so "True" or "1" leaves the module in the current
            // domain.
            if (optionDic.ContainsKey("MultInst") && optionDic["MultInst"] == "true")
            {
                multInst = true;
            }
            if (multInst)
            {
                CreateAppDomain(null);
                // ReSharper disable once PossibleNullReferenceException
                var factory =
                    (ModuleFactory)
                        mLocalAppDomain.CreateInstanceAndUnwrap(typeof (ModuleFactory).Assembly.FullName,
                            typeof (ModuleFactory).FullName);

                // ModuleFactory derives from MarshalByRefObject, so this call runs inside the new
                // domain through a proxy.
                module = factory.Create(resourceName, simulate, options);
            }
            else
            {
                var factory = new ModuleFactory();

                module = factory.Create(resourceName, simulate, options);
            }
            
            m9420ModuleSet.Add((M9420Module)module);
            return module;
        }
        public bool CreateAppDomain(string appDomain)
        {
            if (string.IsNullOrEmpty(appDomain))
            {
                // Passing null or empty yields a name of "M942X" followed by the hexadecimal hash
                // code of a fresh GUID string.
                appDomain = "M942X" + Guid.NewGuid().ToString().GetHashCode().ToString("x");
            }
            var setup = new AppDomainSetup();
            setup.ApplicationName = appDomain;
            var exeFile = Assembly.GetExecutingAssembly().Location;
            setup.ApplicationBase = Path.GetDirectoryName(exeFile);
            mLocalAppDomain = AppDomain.CreateDomain(appDomain, null, setup);
            // Removing before adding keeps the handler registered once even when several domains
            // are created.
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            return true;
        }
        private readonly object _LOCK_ASSEMBLYRESOLVE = new object();
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            lock (_LOCK_ASSEMBLYRESOLVE)
            {
                Assembly myAssembly = null;
                try
                {
                    var requestAssemblyName = new AssemblyName(args.Name);
                    var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                    // Matches on the full display name (name, version, culture, key token), so a
                    // loaded assembly of another version is not reused.
                    myAssembly =
                        assemblies.FirstOrDefault(
                            assembly => assembly.GetName().FullName == requestAssemblyName.FullName);
                    if (myAssembly != null)
                        return myAssembly;
                    var targetDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    myAssembly = DynamicResolver.LoadAssembly(targetDir, requestAssemblyName);
                }
                catch (Exception)
                {
                }
                // Any failure in lookup or loading is swallowed and null is returned, which leaves
                // the request unresolved.
                return myAssembly;
            }
        }
        /// <summary>
        /// Linear search of the shared list; the first module with that instance id wins, and null
        /// means none matched.
        /// </summary>
        public static IM9420 GetReceiverInstance(int InstanceId)
        {
            foreach (M9420Module module in m9420ModuleSet)
            {
                if (module.M9420System.InstanceId == InstanceId)
                {
                    return module;
                }
            }
            return null;
        }
        public void ReleaseResources()
        {
            DynamicResolver.Dispose();
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
        }
        private static readonly List<M9420Module> m9420ModuleSet = new List<M9420Module>();
    }
}
