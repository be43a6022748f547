/*
 * Maps each DocPdfaValueKind member to the fixed type-name string used for it in XMP output, using
 * one switch expression with no state or lookup table.
 */
using System;

namespace Cyledex.AX.Documents.Pdf.Properties.Xmp
{
	/// <summary>
	/// Extension methods for the <see cref="DocPdfaValueKind"/> enum.
	/// </summary>
	public static class DocPdfaValueKindExtensions
	{
		/// <summary>
		/// Converts a <see cref="DocPdfaValueKind"/> to its corresponding rdf:parseType XmpBoxType string.
		/// </summary>
		public static string ToXmlValue(this DocPdfaValueKind valueKind)
		{
			// Most strings equal the enum member name, but MimeType, Url and Guid become
			// "MIMEType", "URL" and "GUID". Any value not listed, such as an integer cast to the
			// enum, throws ArgumentOutOfRangeException instead of returning null.
			return valueKind switch
			{
				DocPdfaValueKind.Boolean => "Boolean",
				DocPdfaValueKind.Integer => "Integer",
				DocPdfaValueKind.Real => "Real",
				DocPdfaValueKind.Date => "Date",
				DocPdfaValueKind.Text => "Text",
				DocPdfaValueKind.AgentName => "AgentName",
				DocPdfaValueKind.Language => "Language",
				DocPdfaValueKind.MimeType => "MIMEType",
				DocPdfaValueKind.ProperName => "ProperName",
				DocPdfaValueKind.Url => "URL",
				DocPdfaValueKind.Guid => "GUID",
				DocPdfaValueKind.Part => "Part",
				DocPdfaValueKind.RenditionClass => "RenditionClass",
				DocPdfaValueKind.Version => "Version",
				DocPdfaValueKind.XPath => "XPath",
				DocPdfaValueKind.Bag => "Bag",
				DocPdfaValueKind.Seq => "Seq",
				DocPdfaValueKind.Alt => "Alt",
				_ => throw new ArgumentOutOfRangeException(nameof(valueKind))
			};
		}
	}
}
