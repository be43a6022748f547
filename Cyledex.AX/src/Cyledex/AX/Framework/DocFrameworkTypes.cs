using System;
using System.IO;
using System.Linq;
using Cyledex.AX.ResourceFiles;
using System.Reflection;
using System.Web;

namespace Cyledex.AX.Framework
{
    internal enum EnvironmentMode
    {
        Production,
        Development
    }

    public enum DocFileType
    {
        Unknown,
        Bmp,
        Docx,
        Emf,
        Gif,
        Html,
        Jp2,
        Jpeg,
        Otf,
        Pdf,
        Png,
        Pptx,
        Rtf,
        Tif,
        Ttc,
        Ttf,
        Vsdx,
        Xlsx,
        Xps,
        Zip
    }

    internal static class DocMimeType
    {
        /// <summary>
        /// The MIME type registered for a file extension (".pdf"); "application/octet-stream" when none is.
        /// </summary>
        public static string GetMimeType(string extension) => MimeMapping.GetMimeMapping("file" + extension);
    }
}

namespace Cyledex.AX.ResourceFiles.Localization
{
    /// <summary>
    /// Names the parameter an argument check reports when the caller passes no name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    internal sealed class LocalizableStringAttribute : Attribute
    {
        public LocalizableStringAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}

namespace Cyledex.AX
{
    internal static class AssemblyHelper
    {
        public static Assembly GetExecutingAssembly() => typeof(AssemblyHelper).Assembly;

        /// <summary>
        /// The manifest name of an embedded resource, e.g. "Cyledex.AX.ResourceFiles.Fonts.Arial.ttf".
        /// </summary>
        public static string GetResourcePath(string fileName, ResourceNamespaceMarker folder) => $"Cyledex.AX.ResourceFiles.{folder}.{fileName}";

        public static Stream GetResourceAsStream(string resourcePath) => GetExecutingAssembly().GetManifestResourceStream(resourcePath);

        public static byte[] GetResourceAsByteArray(string resourcePath)
        {
            using (Stream resource = GetExecutingAssembly().GetManifestResourceStream(resourcePath)
                ?? throw new InvalidOperationException($"The resource '{resourcePath}' is not embedded in {GetExecutingAssembly().GetName().Name}."))
            using (var buffer = new MemoryStream())
            {
                resource.CopyTo(buffer);
                return buffer.ToArray();
            }
        }

        /// <summary>
        /// Loads every assembly that the assemblies of the given types reference; false when one fails to load.
        /// </summary>
        public static bool LoadReferencingAssemblies(Type[] types)
        {
            bool loaded = true;
            foreach (AssemblyName reference in types.Select(t => t.Assembly).Distinct().SelectMany(a => a.GetReferencedAssemblies()))
            {
                try
                {
                    Assembly.Load(reference);
                }
                catch (Exception)
                {
                    loaded = false;
                }
            }

            return loaded;
        }
    }

    internal static class ExceptionHelper
    {
        /// <summary>
        /// The loader exceptions of the first ReflectionTypeLoadException in the chain, one per line;
        /// null when there is none.
        /// </summary>
        public static string GetLoaderExceptionsDetail(Exception exception)
        {
            for (Exception current = exception; current != null; current = current.InnerException)
            {
                if (current is ReflectionTypeLoadException typeLoad)
                    return string.Join(Environment.NewLine, typeLoad.LoaderExceptions.Where(e => e != null).Select(e => e.Message));
            }

            return null;
        }
    }
}

namespace Cyledex.AX
{
    /// <summary>
    /// Marks a method the host runs once when the application starts, after claiming the start with
    /// <see cref="CyledexAX.TryClaimAppStartup"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class AppStartupHandlerAttribute : Attribute
    {
    }
}
