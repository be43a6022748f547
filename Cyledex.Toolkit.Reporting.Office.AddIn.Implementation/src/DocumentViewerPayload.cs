using System.Collections.Generic;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Pagination;

namespace Cyledex.Toolkit.Reporting.Office.AddIn;

/// <summary>
/// A <see cref="DocumentViewerPayload"/> is an immutable snapshot of data that can be used to render and visually inspect the document layout.
/// </summary>
/// <param name="GeneratedDocument">The <see cref="Document"/> created through report processing.</param>
/// <param name="LayoutingResult">The <see cref="LayoutingResult"/> from running a report in preview mode.</param>
/// <param name="FlatFormatProvider">The <see cref="FlatFormatProvider"/> returned by ReportProcessor.LayoutDocument.</param>
/// <param name="ParagraphToBulletTextMappings">A dictionary of paragraphs and their corresponding bullet text representations.</param>
internal record DocumentViewerPayload(
    Document GeneratedDocument,
    LayoutingResult LayoutingResult,
    FlatFormatProvider FlatFormatProvider,
    Dictionary<Paragraph, string> ParagraphToBulletTextMappings);
