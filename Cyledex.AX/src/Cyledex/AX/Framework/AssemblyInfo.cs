using System.Reflection;

namespace Cyledex.AX.Framework
{
    /// <summary>
    /// The company, product and version an assembly declares about itself.
    /// </summary>
    internal sealed class AssemblyInfo
    {
        public AssemblyInfo(Assembly assembly)
        {
            Company = assembly.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company ?? string.Empty;
            Product = assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? string.Empty;
            Version = assembly.GetName().Version?.ToString() ?? string.Empty;
        }

        public string Company { get; }

        public string Product { get; }

        public string Version { get; }
    }
}
