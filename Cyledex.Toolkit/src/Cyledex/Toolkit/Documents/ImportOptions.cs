namespace Cyledex.Toolkit.Documents
{
  using System.Runtime.InteropServices;

  /// <summary>
  /// Represents an options used when inserting (importing) another Microsoft Word document into the specified <see cref="Document"/>
  /// </summary>
  [ComVisible(true)]
  public class ImportOptions
  {
    private ImportStyleMode _importStyleMode;
    private ImportedDocumentDelimiter _importedDocumentDelimiter;
    private ImportedDocumentDelimiterSectionStart _importedDocumentDelimiterSectionStart;
    private ImportedDocumentPageNumbering _importedDocumentPageNumbering;

    /// <summary>
    /// Initializes a new instance of the ImportOptions class.
    /// </summary>
    public ImportOptions()
    {
      // By default the target document's styles take precedence over those of the imported
      // document.
      ImportStyleMode = ImportStyleMode.UseTargetDocumentStyles;
      // The delimiter and the section start below are meant to be set together; changing one alone
      // may leave a combination that does not fit.
      ImportedDocumentDelimiter = ImportedDocumentDelimiter.SourceDocumentStartingSection;

      // With these defaults the imported document starts on a new page and continues the page
      // numbering of the target.
      ImportedDocumentDelimiterSectionStart = ImportedDocumentDelimiterSectionStart.ForceNewPage;
      ImportedDocumentPageNumbering = ImportedDocumentPageNumbering.ForceContinuation;
    }

    /// <summary>
    /// Gets or sets value that represents how styles will be handled during the document insertion.
    /// </summary>
    public ImportStyleMode ImportStyleMode
    {
      get { return _importStyleMode; }
      set { _importStyleMode = value; }
    }

    /// <summary>
    /// Gets or sets the section breaks to insert before or after the imported document (depends on <see cref="ImportedDocumentDelimiterSectionStart"/>)
    /// </summary>
    public ImportedDocumentDelimiter ImportedDocumentDelimiter
    {
      get { return _importedDocumentDelimiter; }
      set { _importedDocumentDelimiter = value; }
    }

    /// <summary>
    /// Gets or sets value how the imported document will start in its own section. Must be specified with the <see cref="ImportedDocumentDelimiter"/> together.
    /// </summary>
    public ImportedDocumentDelimiterSectionStart ImportedDocumentDelimiterSectionStart
    {
      get { return _importedDocumentDelimiterSectionStart; }
      set { _importedDocumentDelimiterSectionStart = value; }
    }

    /// <summary>
    /// Gets or sets value how page numbering will resolved after insertion of the document.
    /// </summary>
    public ImportedDocumentPageNumbering ImportedDocumentPageNumbering
    {
      get { return _importedDocumentPageNumbering; }
      set { _importedDocumentPageNumbering = value; }
    }
  }
}
