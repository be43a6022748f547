/*
 * Holds four settings for importing one document into another: which styles the imported content
 * uses, how the imported document is delimited, how the delimiting section starts, and how page
 * numbering is handled. The parameterless constructor sets each one through its property: the
 * target document's styles, the source document's starting section as the delimiter, a forced new
 * page, and forced continuation of numbering.
 */
using System.Runtime.InteropServices;
namespace Cyledex.Documents.ObjectModel
{
	[ComVisible(true)]
	public class ImportOptions
	{
		private ImportStyleMode importStyleMode;
		private ImportedDocumentDelimiter importedDocumentDelimiter;
		private ImportedDocumentDelimiterSectionStart importedDocumentDelimiterSectionStart;
		private ImportedDocumentPageNumbering importedDocumentPageNumbering;

		public ImportStyleMode ImportStyleMode
		{
			get
			{
				return importStyleMode;
			}
			set
			{
				importStyleMode = value;
			}
		}

		public ImportedDocumentDelimiter ImportedDocumentDelimiter
		{
			get
			{
				return importedDocumentDelimiter;
			}
			set
			{
				importedDocumentDelimiter = value;
			}
		}

		public ImportedDocumentDelimiterSectionStart ImportedDocumentDelimiterSectionStart
		{
			get
			{
				return importedDocumentDelimiterSectionStart;
			}
			set
			{
				importedDocumentDelimiterSectionStart = value;
			}
		}

		public ImportedDocumentPageNumbering ImportedDocumentPageNumbering
		{
			get
			{
				return importedDocumentPageNumbering;
			}
			set
			{
				importedDocumentPageNumbering = value;
			}
		}

		public ImportOptions()
		{
			ImportStyleMode = ImportStyleMode.UseTargetDocumentStyles;
			ImportedDocumentDelimiter = ImportedDocumentDelimiter.SourceDocumentStartingSection;
			ImportedDocumentDelimiterSectionStart = ImportedDocumentDelimiterSectionStart.ForceNewPage;
			ImportedDocumentPageNumbering = ImportedDocumentPageNumbering.ForceContinuation;
		}
	}
}
