using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[DebuggerNonUserCode]
internal sealed class AssemblyResources
{
    private static ResourceManager _resourceManager;
    private static CultureInfo _resourceCulture;

    internal AssemblyResources()
    {
    }

    internal static ResourceManager GetResourceManager()
    {
        if (ReferenceEquals(_resourceManager, null))
        {
            var manager = new ResourceManager(StringDecoder.DecodeString(1680077880), typeof(AssemblyResources).Assembly);
            _resourceManager = manager;
        }
        return _resourceManager;
    }

    internal static CultureInfo GetResourceCulture()
    {
        return _resourceCulture;
    }

    internal static void SetResourceCulture(CultureInfo culture)
    {
        _resourceCulture = culture;
    }
}
