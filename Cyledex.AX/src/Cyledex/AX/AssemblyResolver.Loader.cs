using System;
using System.Linq;
using System.Reflection;

namespace Cyledex.AX
{
	static partial class AssemblyResolver
	{
		private sealed partial class OnDemandAssemblyLoader
		{
			/// <summary>
			/// Loads the assembly holding the resources once; later calls reuse it.
			/// </summary>
			internal Assembly Load()
			{
				return assembly ?? (assembly = TryLoadFromRuntimeOrLocal(assemblyName));
			}
		}
	}

	internal static class AssemblyResolverHelper
	{
		/// <summary>
		/// An assembly of this domain that the (possibly partial) name matches, or null.
		/// </summary>
		internal static Assembly TryGetLoadedAssembly(string assemblyFullName)
		{
			var reference = new AssemblyName(assemblyFullName);
			return AppDomain.CurrentDomain.GetAssemblies()
				.FirstOrDefault(a => AssemblyName.ReferenceMatchesDefinition(reference, a.GetName()));
		}
	}
}
