/*
 * Names six CSS attribute-selector comparisons: exact value, word in a space-separated list, value
 * or hyphen-prefixed value, suffix, prefix and substring.
 */
using Cyledex.Toolkit.Documents.Shapes;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Table = DocumentFormat.OpenXml.Wordprocessing.Table;
using TableProperties = DocumentFormat.OpenXml.Wordprocessing.TableProperties;
using Text = DocumentFormat.OpenXml.Wordprocessing.Text;

// ReSharper disable CheckNamespace

namespace OpenXmlPowerTools.HtmlToWml.CSS
{
    internal enum CssAttributeOperator
    {
        Equals,
        InList,
        Hyphenated,
        EndsWith,
        BeginsWith,
        Contains,
    }
}
