/*
 * Names three CSS selector combinators: child, adjacent sibling and general sibling.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

// ReSharper disable CheckNamespace

namespace OpenXmlPowerTools.HtmlToWml.CSS
{
    internal enum CssCombinator
    {
        ChildOf,
        PrecededImmediatelyBy,
        PrecededBy,
    }
}
