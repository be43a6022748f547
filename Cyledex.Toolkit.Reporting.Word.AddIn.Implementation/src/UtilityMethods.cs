using System.IO;
using System.Reflection;

namespace Cyledex.Toolkit.Reporting.Word.AddIn
{
    /// <summary>
    /// The Word add-in's resources.
    /// </summary>
    internal static class UtilityMethods
    {
        /// <summary>
        /// An image of this assembly's Resources/Images folder, e.g. the picture an image element shows until it is generated.
        /// </summary>
        public static Stream GetResourceImage(string imageName) =>
            typeof(UtilityMethods).Assembly.GetManifestResourceStream("Cyledex.Toolkit.Reporting.Word.AddIn.Implementation.Resources.Images." + imageName);

        /// <summary>
        /// A file of the given assembly's Resources/Misc folder.
        /// </summary>
        public static Stream GetResourceMiscFile(string fileName, Assembly assembly) =>
            assembly.GetManifestResourceStream(assembly.GetName().Name + ".Resources.Misc." + fileName);
    }
}
