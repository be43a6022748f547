/*
 * Turns a page orientation value into its localized display text.
 */
using Cyledex.AX.ResourceFiles.Localization;

namespace Cyledex.AX.Documents
{
    /// <summary>
    /// The orientation of a document page.
    /// </summary>
    public static class DocPageOrientationExtensions
    {
        public static string ToPageOrientationString(this DocPageOrientation value)
        {
            // Values other than Portrait and Landscape leave this as the empty string, so callers
            // get "" rather than an exception.
            var result = string.Empty;
            switch (value)
            {
                case DocPageOrientation.Portrait:
                    result = Messages.DocumentPageOrientationPortrait;
                    break;
                case DocPageOrientation.Landscape:
                    result = Messages.DocumentPageOrientationLandscape;
                    break;
            }

            return result;
        }
    }
}
