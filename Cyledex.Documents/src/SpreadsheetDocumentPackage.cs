using System.Linq;
using DocumentFormat.OpenXml.Packaging;

/// <summary>
/// Represents an XLSX document.
/// </summary>
sealed class SpreadsheetDocumentPackage : DocumentPackage
{
    /// <summary>
    /// Initializes a new instance of <see cref="SpreadsheetDocumentPackage"/> class from an existing <see cref="DocumentPackage"/> instance.
    /// </summary>
    /// <param name="previous">The existing instance, from which the new one will be created.</param>
    public SpreadsheetDocumentPackage(DocumentPackage previous) : base(previous)
    {
        // The type check runs only after the base constructor has finished, so a package of
        // another kind is already open when InvalidDocumentTypeException is thrown. Every
        // constructor here uses the same message key.
        if (this.iqa() != typeof(SpreadsheetDocument))
            throw new InvalidDocumentTypeException(ResourceStrings.hwa(1626162789));
    }

    /// <summary>
    /// Initializes a new instance of <see cref="SpreadsheetDocumentPackage"/> class from an existing <see cref="DocumentPackage"/> instance and optionally automatically saves the new instance upon release of the previous one.
    /// </summary>
    /// <param name="previous">The existing instance, from which the new one will be created.</param>
    /// <param name="autoSaveOnRelease">If <c>true</c> - the new <see cref="DocumentPackage"/> instance will save the underlying document automatically upon release of the previous <see cref="DocumentPackage"/> instance.</param>
    public SpreadsheetDocumentPackage(DocumentPackage previous, bool autoSaveOnRelease) : base(previous, autoSaveOnRelease)
    {
        // The check ignores autoSaveOnRelease, so a package that is not a SpreadsheetDocument is
        // rejected whichever value is passed.
        if (this.iqa() != typeof(SpreadsheetDocument))
            throw new InvalidDocumentTypeException(ResourceStrings.hwa(1626162789));
    }

    /// <summary>
    /// Initializes a new instance of <see cref="SpreadsheetDocumentPackage"/> class that opens the specified Microsoft Excel (xlsx) file.
    /// </summary>
    /// <param name="path">A string specifying the full path of the Microsoft Excel file for creating the new instance.</param>
    public SpreadsheetDocumentPackage(string path)
         : base(path)
    {
        // A path that opens as any package other than a SpreadsheetDocument fails here, after the
        // base constructor has already opened it.
        if (this.iqa() != typeof(SpreadsheetDocument))
            throw new InvalidDocumentTypeException(ResourceStrings.hwa(1626162789));
    }

    /// <summary>
    /// Initializes a new instance of <see cref="SpreadsheetDocumentPackage"/> class that opens the specified Microsoft Excel (xlsx) file and optionally automatically saves the instance upon release.
    /// </summary>
    /// <param name="path">A string specifying the full path of the Microsoft Excel file for creating the new instance.</param>
    /// <param name="autoSaveOnRelease">If <c>true</c> - the new <see cref="DocumentPackage"/> instance will save the underlying document automatically upon release.</param>
    public SpreadsheetDocumentPackage(string path, bool autoSaveOnRelease)
         : base(path, autoSaveOnRelease)
    {
        // The same rule applies as in the single-path overload, with the auto-save flag already
        // handed to the base constructor.
        if (this.iqa() != typeof(SpreadsheetDocument))
            throw new InvalidDocumentTypeException(ResourceStrings.hwa(1626162789));
    }

    /// <summary>
    /// Initializes a new instance of <see cref="SpreadsheetDocumentPackage"/> class using the specified bytes of Microsoft Excel (xlsx) file.
    /// </summary>
    /// <param name="path">A string specifying the full path of the document.</param>
    /// <param name="documentBytes">A byte array with the document contents to construct or create the <see cref="DocumentPackage"/> from.</param>
    public SpreadsheetDocumentPackage(string path, byte[] documentBytes)
         : base(documentBytes)
    {
        // The byte-array base constructor is not given the path, so the path is passed to ipq
        // separately. This call comes before the type check, so it has already run when a
        // non-spreadsheet is rejected.
        ipq(path);

		// Rejection can happen only after both the base constructor and ipq have run.
		if (this.iqa() != typeof(SpreadsheetDocument))
            throw new InvalidDocumentTypeException(ResourceStrings.hwa(1626162789));
    }

    /// <summary>
    /// Initializes a new instance of <see cref="SpreadsheetDocumentPackage"/> class using the specified bytes of Microsoft Excel (xlsx) file and optionally automatically saves the instance upon release.
    /// </summary>
    /// <param name="path">A string specifying the full path of the document.</param>
    /// <param name="documentBytes">A byte array with the document contents to construct or create the <see cref="DocumentPackage"/> from.</param>
    /// <param name="autoSaveOnRelease">If <c>true</c> - the new <see cref="DocumentPackage"/> instance will save the underlying document automatically upon release.</param>
    public SpreadsheetDocumentPackage(string path, byte[] documentBytes, bool autoSaveOnRelease)
        : base(documentBytes, autoSaveOnRelease)
    {
        // As in the two-argument byte overload, the path goes to ipq rather than to the base
        // constructor.
        ipq(path);

		// The order is the same as in the two-argument byte overload: ipq first, then the type
		// check.
		if (this.iqa() != typeof(SpreadsheetDocument))
            throw new InvalidDocumentTypeException(ResourceStrings.hwa(1626162789));
    }

    /// <summary>
    /// Initializes a new instance of <see cref="SpreadsheetDocumentPackage"/> class using the specified memory stream representing a Microsoft Excel (xlsx) file.
    /// </summary>
    /// <param name="path">A string specifying the full path of the document.</param>
    /// <param name="documentStream">A memory stream with the document contents to construct or create the <see cref="DocumentPackage"/> from.</param>
    public SpreadsheetDocumentPackage(string path, System.IO.MemoryStream documentStream)
        : base(path, documentStream)
    {
    }

    /// <summary>
    /// Initializes a new instance of <see cref="SpreadsheetDocumentPackage"/> class using the specified memory stream representing a Microsoft Excel (xlsx) file and optionally automatically saves the instance upon release.
    /// </summary>
    /// <param name="path">A string specifying the full path of the document.</param>
    /// <param name="documentStream">A memory stream with the document contents to construct or create the <see cref="DocumentPackage"/> from.</param>
    /// <param name="autoSaveOnRelease">If <c>true</c> - the new <see cref="DocumentPackage"/> instance will save the underlying document automatically upon release.</param>
    public SpreadsheetDocumentPackage(string path, System.IO.MemoryStream documentStream, bool autoSaveOnRelease)
        : base(path, documentStream, autoSaveOnRelease)
    {
    }
}
