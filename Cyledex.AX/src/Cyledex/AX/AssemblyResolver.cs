/*
 * Serves embedded resource requests made by this assembly by loading, on demand, the assembly that
 * holds the requested resource. Start hooks the app domain's ResourceResolve event, and the
 * handler looks up the resource name in a table built lazily from WhitelistedResources. In that
 * table, each resource name maps to one OnDemandAssemblyLoader shared by all resources of the same
 * assembly. The table is built once under a lock and published through a volatile field, and a
 * thread-static flag stops nested resolution while a load runs.
 */
using Cyledex.AX.ResourceFiles;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Cyledex.AX
{
	static partial class AssemblyResolver
	{
		//Assemblies mapped to their respective embedded resources
		//(assembly|resource1|resource2|.. etc)
		private static readonly string[] WhitelistedResources =
		{
			"zx_297532cdbee247fdcca3fc31e2b998b5, PublicKeyToken=c2a1f9cfb4f15acd|Cyledex.AX.ResourceFiles.Aspose.Total.NET.lic|Cyledex.AX.ResourceFiles.Fonts.Arial.ttf|Cyledex.AX.ResourceFiles.Fonts.Calibri.ttf",
			"zx_e9bf4e5744a44e2bfa98aa3fe6c74da7, PublicKeyToken=c2a1f9cfb4f15acd|Cyledex.AX.ResourceFiles.Fonts.CourierNew.ttf|Cyledex.AX.ResourceFiles.Fonts.Helvetica.ttf",
			"zx_99401131952c4746ae6d2fbd004e5237, PublicKeyToken=c2a1f9cfb4f15acd|Cyledex.AX.ResourceFiles.Fonts.TimesNewRoman.ttf",
			"zx_4c4217aae0d14c6e1a941cb2523d7f33, PublicKeyToken=c2a1f9cfb4f15acd|Cyledex.AX.ResourceFiles.Fonts.Verdana.ttf|Cyledex.AX.ResourceFiles.IccProfiles.CMYK.CoatedFOGRA27.icc|Cyledex.AX.ResourceFiles.IccProfiles.CMYK.CoatedFOGRA39.icc",
			"zx_c58ceb4f756748aa8f8d0859e6714a2e, PublicKeyToken=c2a1f9cfb4f15acd|Cyledex.AX.ResourceFiles.IccProfiles.CMYK.CoatedGRACoL2006.icc|Cyledex.AX.ResourceFiles.IccProfiles.CMYK.JapanColor2001Coated.icc",
			"zx_f1cd3e53740143c53ee82e5fad65af27, PublicKeyToken=c2a1f9cfb4f15acd|Cyledex.AX.ResourceFiles.IccProfiles.CMYK.JapanColor2001Uncoated.icc|Cyledex.AX.ResourceFiles.IccProfiles.CMYK.JapanColor2002Newspaper.icc",
			"zx_9a4a86fb01524f60f631be7405af1ea9, PublicKeyToken=c2a1f9cfb4f15acd|Cyledex.AX.ResourceFiles.IccProfiles.CMYK.JapanColor2003WebCoated.icc|Cyledex.AX.ResourceFiles.IccProfiles.CMYK.JapanWebCoated.icc",
			"zx_9213d41717e74385c4c7a58ddb79328f, PublicKeyToken=c2a1f9cfb4f15acd|Cyledex.AX.ResourceFiles.IccProfiles.CMYK.USWebCoatedSWOP.icc|Cyledex.AX.ResourceFiles.IccProfiles.CMYK.USWebUncoated.icc",
			"zx_91056d425c2e424fd88bcd7ce7693120, PublicKeyToken=c2a1f9cfb4f15acd|Cyledex.AX.ResourceFiles.IccProfiles.CMYK.UncoatedFOGRA29.icc|Cyledex.AX.ResourceFiles.IccProfiles.CMYK.WebCoatedFOGRA28.icc",
			"zx_70540d6ef88d4fcefc482b708f34cf09, PublicKeyToken=c2a1f9cfb4f15acd|Cyledex.AX.ResourceFiles.IccProfiles.CMYK.WebCoatedSWOP2006Grade3.icc|Cyledex.AX.ResourceFiles.IccProfiles.CMYK.WebCoatedSWOP2006Grade5.icc|Cyledex.AX.ResourceFiles.IccProfiles.RGB.AdobeRGB1998.icc|Cyledex.AX.ResourceFiles.IccProfiles.RGB.AppleRGB.icc|Cyledex.AX.ResourceFiles.IccProfiles.RGB.ColorMatchRGB.icc|Cyledex.AX.ResourceFiles.IccProfiles.RGB.PAL_SECAM.icc|Cyledex.AX.ResourceFiles.IccProfiles.RGB.SMPTE-C.icc|Cyledex.AX.ResourceFiles.IccProfiles.RGB.VideoHD.icc|Cyledex.AX.ResourceFiles.IccProfiles.RGB.VideoNTSC.icc|Cyledex.AX.ResourceFiles.IccProfiles.RGB.VideoPAL.icc|Cyledex.AX.ResourceFiles.IccProfiles.RGB.sRGB2014.icc|Cyledex.AX.ResourceFiles.Images.seal.png"
		};

		/// <summary>
		/// Captures the containing assembly once, because the same instance is the identity checked
		/// against RequestingAssembly and the object locked while the table is built.
		/// </summary>
		static AssemblyResolver()
		{
			_initialAssembly = typeof(AssemblyResolver).Assembly;
		}

		private static readonly Assembly _initialAssembly;

		/// <summary>
		/// Maps each resource name to its loader and stays null until the first lookup; volatile so
		/// the unlocked null check in EnsureLookupTable reads the reference published after the
		/// table is filled.
		/// </summary>
		private static volatile Dictionary<string, OnDemandAssemblyLoader> _lookupTable;

		/// <summary>
		/// Set only while OnDemandLoad runs on the current thread; ThreadStatic so one thread's
		/// load does not block resolution on another thread.
		/// </summary>
		[ThreadStatic] private static bool isResolving;

		internal static void Start()
		{
			// The handler is called for every failed resource lookup in the app domain, so
			// ResourceResolve filters requests itself; each call to Start adds one more
			// subscription.
			AppDomain.CurrentDomain.ResourceResolve += ResourceResolve;

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static Assembly ResourceResolve(object sender, ResolveEventArgs args)
		{
			// Requests from any other assembly, including those with a null RequestingAssembly,
			// return null so that other handlers or the runtime handle them.
			if (!ReferenceEquals(args.RequestingAssembly, _initialAssembly))
			{
				return null;
			}

			// A resource request raised while this thread is already loading returns null instead
			// of re-entering the table and loader.
			if (isResolving)
			{
				return null;
			}

			return OnDemandLoad(args.Name);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Assembly OnDemandLoad(string name)
		{
			try
			{
				// The flag is set inside try so that the finally block clears it even when
				// building the table or loading the assembly throws.
				isResolving = true;

				EnsureLookupTable();
				// Names match ordinally and case-sensitively; for example
				// "Cyledex.AX.ResourceFiles.Fonts.Verdana.ttf" finds the loader of the fourth
				// entry, shared with its two ICC profiles, and an unlisted name returns null.
				return _lookupTable.TryGetValue(name, out var assemblyLoader) ? assemblyLoader.Load() : null;
			}
			finally
			{
				isResolving = false;
			}
		}

		private static void EnsureLookupTable()
		{
			//double check reference type access to avoid synchronization when Lookup table is already created
			if (_lookupTable == null)
			{
				// The second null check inside the lock ensures that only the first thread builds
				// the table when several threads arrive together.
				lock (_initialAssembly)
				{
					if (_lookupTable == null)
					{
						// With 10 entries the initial capacity is 30, only a sizing hint; the 31
						// listed resources still fit because the dictionary grows.
						var tempTable = new Dictionary<string, OnDemandAssemblyLoader>(WhitelistedResources.Length * 3, StringComparer.Ordinal);
						foreach (var assemblyNameToResources in WhitelistedResources)
						{
							// Segment 0 is the assembly name and every later segment is a resource
							// held by it; the third entry, for example, splits into 2 parts with
							// one resource.
							var splittedNameAndResourcesForAssembly = assemblyNameToResources.Split('|');
							var assemblyLoader = new OnDemandAssemblyLoader(splittedNameAndResourcesForAssembly[0]);
							for (int i = 1; i < splittedNameAndResourcesForAssembly.Length; i++)
							{
								var resource = splittedNameAndResourcesForAssembly[i];
								// Add throws on a resource name already in the table, so each
								// resource may appear in only one entry.
								tempTable.Add(resource, assemblyLoader);
							}
						}
						// The table is assigned only after it is completely filled, so readers
						// outside the lock never see a partly built dictionary.
						_lookupTable = tempTable;
					}
				}
			}
		}

		private sealed partial class OnDemandAssemblyLoader
		{
			private readonly string assemblyName;
			/// <summary>
			/// volatile so a reference written by one thread is read by others without a lock.
			/// </summary>
			private volatile Assembly assembly;

			internal OnDemandAssemblyLoader(string assemblyName)
			{
				this.assemblyName = assemblyName;
			}

			/// <summary>
			/// Reuses an assembly already loaded under that full name; otherwise Assembly.Load
			/// loads it by name and throws if it cannot be found.
			/// </summary>
			private static Assembly TryLoadFromRuntimeOrLocal(string assemblyFullName)
			{
				var assembly = AssemblyResolverHelper.TryGetLoadedAssembly(assemblyFullName);
				if (assembly != null)
				{
					return assembly;
				}
				return Assembly.Load(assemblyFullName);
			}
		}
	}
}
