using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Linq;
using Microsoft.Win32;

namespace Keysight.M9420
{
	/// <summary>
	/// Resolver for call xSA assemblies
	/// </summary>
	internal static class DynamicResolver
	{
		/// <summary>
		/// it should be initialized only once per process
		/// </summary>
		internal static void InitialResolver()
		{
			// Clearing the flag lets a later Dispose unhook the handler again after the resolver
			// is initialised once more.
			isDisposed = false;
			// This must run first, because the folder list and fundamentalPath below are both
			// derived from xSAPath.
			DynamicResolver.ReadRegistry();

			// xSA
			ResolverFolders.Clear();
			// Folders are searched in list order: the xSA folder, then its Common subfolder, then
			// its parent. The first folder whose file passes the version check wins.
			ResolverFolders.Add(xSAPath);
			ResolverFolders.Add(Path.Combine(xSAPath, "Common"));

			// Fundamental
			fundamentalPath = xSAPath == String.Empty ? String.Empty : Path.GetDirectoryName(xSAPath);
			// Empty entries can be added here when no path was found. LoadAssembly throws on an
			// empty folder, and the resolver catches that per folder and moves on.
			ResolverFolders.Add(fundamentalPath);

			// The name lists must be filled before the handler is hooked, since the handler
			// returns null for any name not in them.
			InitializeResolverAssemblies();

			// This is hooked last, so resolution never runs against a half-built folder or name
			// list.
			AppDomain.CurrentDomain.AssemblyResolve += CustomResolveM9420;
		}

		#region Resolver registry
		/// <summary>
		/// Get the path from registry
		/// </summary>
		private static void ReadRegistry()
		{
			// A folder under the application base directory takes precedence over the registry.
			var tempPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Agilent.SA.xSA");
			if (Directory.Exists(tempPath))
			{
				xSAPath = tempPath;
			}
			else
			{

				// The keys are tried in this order, and the first one that yields a non-empty
				// FirmwarePath wins.
				var mtrxRegKeys = new[] { @"Keysight\MTRX", @"Agilent\MTRX" };
				foreach (var mtrxRegKeyString in mtrxRegKeys)
				{
					using (var tempRegKey = OpenSubkeySoftware(Registry.LocalMachine, mtrxRegKeyString))
					{
						if (null != tempRegKey)
						{
							// A missing FirmwarePath value resets xSAPath to empty, so the next
							// key is still tried.
							LookupPathInRegistry(tempRegKey);
						}

						if (xSAPath != String.Empty)
						{
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// to retrieve specified key-node under software key
		/// </summary>
		/// <param name="regKey">base key</param>
		/// <param name="regPath">sub key</param>
		/// <returns>the specified key-noe under software key if exists; otherwise, null </returns>
		private static RegistryKey OpenSubkeySoftware(RegistryKey regKey, string regPath)
		{
			if (regKey == null || string.IsNullOrEmpty(regPath))
			{
				return null;
			}

			// The subkey is built as SOFTWARE\<regPath>. OpenSubKey returns null when the key does
			// not exist.
			return regKey.OpenSubKey(Path.Combine("SOFTWARE", regPath));
		}

		/// <summary>
		/// Set the xSA path from registry
		/// </summary>
		private static void LookupPathInRegistry(RegistryKey rootKey)
		{
			var firmwarePath = rootKey.GetValue("FirmwarePath");

			// GetValue returns null for a missing value. A value that is not a string makes this
			// cast throw.
			xSAPath = firmwarePath == null ? string.Empty : (string)firmwarePath;
		}
		#endregion

		#region resolving registration
		/// <summary>
		/// initialize resolver assemblies list
		/// </summary>
		private static void InitializeResolverAssemblies()
		{
			// Both lists are cleared so that repeated initialisation does not duplicate entries.
			ResolverAssemblies.Clear();
			ResolverCommonLibraries.Clear();

			// Native Fundamental
			ResolverAssemblies.Add("GarbeVel");
			ResolverAssemblies.Add("Agilent.Physics");
			ResolverAssemblies.Add("Agilent.Physics.SAHardwareControl");
			ResolverAssemblies.Add("Agilent.PhysicsServices");
			ResolverAssemblies.Add("Agilent.PhysicsServer");

			//Agilent.SA.Common
			ResolverAssemblies.Add("Agilent.SAPhysics");
			ResolverAssemblies.Add("Agilent.SAPhysics.Interfaces");
			ResolverAssemblies.Add("Agilent.SAPhysics.Interfaces1");
			ResolverAssemblies.Add("Agilent.SAPhysics.Interfaces2");
			ResolverAssemblies.Add("Agilent.SAPhysics.Interfaces3");
			ResolverAssemblies.Add("Agilent.SAPhysics.Interfaces4");
			ResolverAssemblies.Add("Agilent.SAPhysics.Interfaces5");
			ResolverAssemblies.Add("Agilent.SAPhysics.Interfaces6");
			ResolverAssemblies.Add("Agilent.SAPhysics.Interfaces7");
			ResolverAssemblies.Add("Agilent.SAPhysics.Interfaces8");
			ResolverAssemblies.Add("Agilent.SAPhysics.Interfaces9");
			ResolverAssemblies.Add("Agilent.SAPhysics.Interfaces10");
			ResolverAssemblies.Add("Agilent.SAPhysics.Interfaces11");
			ResolverAssemblies.Add("Agilent.SAPhysics.Interfaces12");
			ResolverAssemblies.Add("Agilent.SAPhysics.Interfaces13");
			ResolverAssemblies.Add("Agilent.SAPhysics.Interfaces14");
			ResolverAssemblies.Add("Agilent.SAPhysics.Interfaces15");
			ResolverAssemblies.Add("Agilent.SAPhysics.Interfaces16");
			ResolverAssemblies.Add("Agilent.SAPhysics.Interfaces17");
			ResolverAssemblies.Add("Agilent.SAPhysics.Interfaces18");
			ResolverAssemblies.Add("Agilent.SAPhysics.Interfaces19");
			ResolverAssemblies.Add("Agilent.SAPhysics.Interfaces20");
			ResolverAssemblies.Add("Agilent.SAPhysics.Interfaces24_5");
			ResolverAssemblies.Add("Agilent.SAPhysics.AlignData");
			ResolverAssemblies.Add("Agilent.SAPhysics.DSPSignal");
			ResolverAssemblies.Add("Agilent.SA.GpsaEngine");
			ResolverAssemblies.Add("Agilent.SA.MacUtilities");
			ResolverAssemblies.Add("Agilent.SA.GpsaTypes");
			ResolverAssemblies.Add("Agilent.SA.BackusDsp");
			ResolverAssemblies.Add("Agilent.SA.RathMath");
			ResolverAssemblies.Add("Agilent.SA.Dsp");
			ResolverAssemblies.Add("Agilent.SA.Vsa.DisplayCore");
			ResolverAssemblies.Add("Agilent.SA.Vsa.LTE.UI.ObjectModel");

			// Meas core
			ResolverAssemblies.Add("EmbedxInterface");
			ResolverAssemblies.Add("EmbedX");
			ResolverAssemblies.Add("MeasCore");
			ResolverAssemblies.Add("MeasScience");
			ResolverAssemblies.Add("MeasMetadata");
			ResolverAssemblies.Add("MeasPresentation");
			ResolverAssemblies.Add("BlockMemoryManager");

			ResolverAssemblies.Add("Agilent.TMFrameworkInternal");
			ResolverAssemblies.Add("Agilent.TMFrameworkInternal.InstrumentIO");
			ResolverAssemblies.Add("SourceGrid");

			// COM SA
			ResolverAssemblies.Add("Agilent.SA.InstInterfaces");
			ResolverAssemblies.Add("Agilent.Sa.System");

			// Common BB
			ResolverAssemblies.Add("Agilent.ObtPhysics.ModuleDriver.TRxModule");
			ResolverAssemblies.Add("Agilent.ObtPhysics.ModuleDriver.Interfaces");
			ResolverAssemblies.Add("Agilent.ObtPhysics.ModuleDriver.Core");
			ResolverAssemblies.Add("Agilent.ModularInstruments.TRxModule.Security.SecureStorage");
			ResolverAssemblies.Add("Microsoft.Diagnostics.Tracing.EventSource");

			// native memory array
			ResolverAssemblies.Add("Keysight.NativeMemory.Arrays");
			ResolverAssemblies.Add("Agilent.Physics.AbortHandler");
		}

		/// <summary>
		/// the assemblies in resolver folder path WILL BE RESOLVED. else WILL BE SKIPPED :
		/// xSASagArch/Agilent.Sag.Appl.RsaFpgaTest.exe
		/// xSASagArch/EE.Glue.TestDataImpl.dll
		/// </summary>
		/// <param name="sender">the sender object</param>
		/// <param name="args">resolve event argument</param>
		/// <returns>Assembly</returns>
		private static Assembly CustomResolveM9420(object sender, ResolveEventArgs args)
		{
			// The simple Name selects the list. The FullName, including version, culture and
			// token, keys the failure cache.
			var requestedAssemblyName = new AssemblyName(args.Name);
			if (!ResolverAssemblies.Contains(requestedAssemblyName.Name) && !ResolverCommonLibraries.Contains(requestedAssemblyName.Name))
			{
				// Returning null leaves the request to other handlers or to the normal load
				// failure.
				return null;
			}

			Assembly assembly = null;
			string loadedFrom = "";
			// A full name that failed before is not retried, so repeated misses do not rescan
			// every folder.
			if (assembly == null && !_failLoadedAssembliesDic.Keys.Contains(requestedAssemblyName.FullName))
			{
				foreach (string resolverPath in ResolverFolders)
				{
					try
					{
						// An exception from one folder, including an empty folder path, only moves
						// the search on to the next folder.
						if (null != (assembly = LoadAssembly(resolverPath, requestedAssemblyName)))
						{
							loadedFrom = resolverPath;
							break;
						}
					}
					catch (Exception)
					{
						assembly = null;
					}
				}
			}

			var actualVersion = (null == assembly) ? "<not found>" : assembly.GetName().Version.ToString();
			var requestVersion = (requestedAssemblyName.Version == null) ? "<unknown>" : requestedAssemblyName.Version.ToString();
			var loadedInfo = string.IsNullOrEmpty(loadedFrom) ? string.Empty : " in " + loadedFrom;

			if (assembly == null)
			{
				// failed to load from BB
				if (!_failLoadedAssembliesDic.Keys.Contains(requestedAssemblyName.FullName))
				{
					// Only failures are recorded here. Dispose clears them, so they can be retried
					// after re-initialisation.
					_failLoadedAssembliesDic.Add(requestedAssemblyName.FullName, args.RequestingAssembly);
				}
			}

			return assembly;
		}

		/// <summary>
		/// dispose function
		/// </summary>
		public static void Dispose()
		{
			// A second call returns early and does not unhook the handler again.
			if (isDisposed) { return; }
			isDisposed = true;
			_loadedAssembliesDic.Clear();
			_failLoadedAssembliesDic.Clear();
			AppDomain.CurrentDomain.AssemblyResolve -= CustomResolveM9420;
		}

		#endregion resolving registration

		#region internal function
		/// <summary>
		/// internal function for loading assembly
		/// </summary>
		/// <param name="assemblyPath">the specified assembly file path</param>
		/// <param name="requestedAssemblyName">the assembly name</param>
		/// <returns>returns a valid assembly if the specified path has assembly even though failure; otherwise, null </returns>
		internal static Assembly LoadAssembly(string assemblyPath, AssemblyName requestedAssemblyName)
		{
			Assembly assembly = null;
			if (string.IsNullOrEmpty(assemblyPath))
			{
				// The message's parameter name is "assemblyPath", but an empty string also raises
				// ArgumentNullException.
				throw new ArgumentNullException("assemblyPath");
			}

			var assemblyName = requestedAssemblyName.Name;

			// the dll name has been changed into Syncfusion.Core from v15
			if (assemblyName.Equals("Syncfusion.Grid.Base"))
			{
				// The requested name is mapped to a different file name. The list checks below use
				// the mapped name.
				assemblyName = "Syncfusion.Core";
			}

			// Only <folder>\<Name>.dll is probed, so files with any other extension are never
			// found.
			var location = Path.Combine(assemblyPath, assemblyName + ".dll");

			// The cache is keyed by full file path, so the same name found in two folders gets two
			// entries.
			if (_loadedAssembliesDic.Keys.Contains(location))
			{
				assembly = _loadedAssembliesDic[location];
			}


			if (assembly == null)
			{
				try
				{
					if (File.Exists(location))
					{
						// GetAssemblyName reads the manifest without loading the file, so a file
						// with a rejected version is never loaded.
						var checkAssemblyName = AssemblyName.GetAssemblyName(location);

						if ((requestedAssemblyName.Version == null) || (requestedAssemblyName.GetPublicKeyToken() == null) ||
						   (ResolverAssemblies.Contains(assemblyName) && checkAssemblyName.Version >= requestedAssemblyName.Version && (checkAssemblyName.Version.Major > requestedAssemblyName.Version.Major || (checkAssemblyName.Version.Major == requestedAssemblyName.Version.Major && checkAssemblyName.Version.Minor >= requestedAssemblyName.Version.Minor))) ||
						   (ResolverCommonLibraries.Contains(assemblyName) && checkAssemblyName.Version == requestedAssemblyName.Version))
						{
							assembly = Assembly.LoadFrom(location);
							_loadedAssembliesDic.Add(location, assembly);
						}
					}
				}
				catch (Exception ex)
				{
					// The original exception survives only as message text; callers receive a
					// plain Exception.
					throw new Exception(ex.ToString());
				}
			}

			if (assembly != null)
			{
				var loadedAssemblyVersion = assembly.GetName().Version;
				var requestVersion = requestedAssemblyName.Version;
				var token = requestedAssemblyName.GetPublicKeyToken();

				// The check is repeated because a cached assembly skipped the check above. A path
				// cached for a lower request can still be refused for a higher one.
				if ((requestVersion == null) || (token == null) ||
					(ResolverAssemblies.Contains(assemblyName) && loadedAssemblyVersion >= requestVersion && (loadedAssemblyVersion.Major > requestVersion.Major || (loadedAssemblyVersion.Major == requestVersion.Major && loadedAssemblyVersion.Minor >= requestVersion.Minor))) ||
					(ResolverCommonLibraries.Contains(assemblyName) && loadedAssemblyVersion == requestVersion))
				{
					return assembly;
				}
			}

			return null;
		}
		#endregion internal function

		#region private variables
		/// <summary>
		/// dispose indicator
		/// </summary>
		private static bool isDisposed = false;

		/// <summary>
		/// the real xSA path in registry installaed directory
		/// </summary>
		private static string xSAPath = String.Empty;

		/// <summary>
		/// the real fundamental path in registry installaed directory
		/// </summary>
		private static string fundamentalPath = String.Empty;

		/// <summary>
		/// resolever folders
		/// </summary>
		private static readonly List<string> ResolverFolders = new List<string>();

		/// <summary>
		/// the assemblies in the list WILL BE resolved
		/// otherwise, will be skipped :
		/// xSASagArch/Agilent.Sag.Appl.RsaFpgaTest.exe
		/// xSASagArch/EE.Glue.TestDataImpl.dll
		/// </summary>
		private static readonly List<string> ResolverAssemblies = new List<string>();

		/// <summary>
		/// common libraries for .NET 4.5 runtime
		/// </summary>
		private static readonly List<string> ResolverCommonLibraries = new List<string>();

		/// <summary>
		/// the loaded assemblies from BB or user defined path
		/// </summary>
		private static Dictionary<string, Assembly> _loadedAssembliesDic = new Dictionary<string, Assembly>();

		/// <summary>
		/// the assemblies which is failed to load frome BB or user defined path
		/// </summary>
		private static Dictionary<string, Assembly> _failLoadedAssembliesDic = new Dictionary<string, Assembly>();
		#endregion private variables
	}
}
