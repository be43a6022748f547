using System.IO;
using Cyledex.Utilities;

namespace Cyledex.Toolkit.Reporting.Excel.AddIn
{
    /// <summary>
    /// The Excel add-in's resources and help.
    /// </summary>
    internal static class UtilityMethods
    {
        /// <summary>
        /// An image of this assembly's Resources/Images folder, e.g. the picture an image element shows until it is generated.
        /// </summary>
        public static Stream GetResourceImage(string imageName)
        {
            return typeof(UtilityMethods).Assembly.GetManifestResourceStream("Cyledex.Toolkit.Reporting.Excel.AddIn.Implementation.Resources.Images." + imageName);
        }

        /// <summary>
        /// Opens the online help at the given topic; null opens its start page.
        /// </summary>
        public static void ShowHelp(string topic)
        {
            BrowserHelper.OpenUrl("https://help.example/" + topic);
        }
    }
}
