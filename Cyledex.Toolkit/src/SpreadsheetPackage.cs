/// <summary>
/// Document storage holding a spreadsheet (.xlsx) document; rejects sources of any other document type.
/// </summary>
internal sealed class SpreadsheetPackage : ByteStorage
{
	/// <summary>Initializes a new instance of the <see cref="SpreadsheetPackage" /> class with the specified source document.</summary>
	/// <param name="source">the source document</param>
	/// <exception cref="InvalidDocumentTypeException">source document is not a spreadsheet</exception>
	public SpreadsheetPackage(ByteStorage source) : base(source)
	{
		// The base constructor has already loaded the source, so the check sees the actual
		// content; any other result from abpj, including null, rejects it.
		if (this.abpj() != typeof(DocumentFormat.OpenXml.Packaging.SpreadsheetDocument))
		{
			throw new InvalidDocumentTypeException(ResourceStrings2.GetString(1197141949));
		}
	}

	/// <summary>Initializes a new instance of the <see cref="SpreadsheetPackage" /> class with the specified source document.</summary>
	/// <param name="source">the source document</param>
	/// <param name="takeOwnership">flag passed on to the base storage</param>
	/// <exception cref="InvalidDocumentTypeException">source document is not a spreadsheet</exception>
	public SpreadsheetPackage(ByteStorage source, bool takeOwnership) : base(source, takeOwnership)
	{
		// Same rejection as the other loading constructors, so no non-spreadsheet instance is ever
		// returned from them.
		if (this.abpj() != typeof(DocumentFormat.OpenXml.Packaging.SpreadsheetDocument))
		{
			throw new InvalidDocumentTypeException(ResourceStrings2.GetString(1197141949));
		}
	}

	/// <summary>Initializes a new instance of the <see cref="SpreadsheetPackage" /> class with the specified file name.</summary>
	/// <param name="fileName">the document file name</param>
	/// <exception cref="InvalidDocumentTypeException">source document is not a spreadsheet</exception>
	public SpreadsheetPackage(string fileName) : base(fileName)
	{
		// Same rejection as the other loading constructors, so no non-spreadsheet instance is ever
		// returned from them.
		if (this.abpj() != typeof(DocumentFormat.OpenXml.Packaging.SpreadsheetDocument))
		{
			throw new InvalidDocumentTypeException(ResourceStrings2.GetString(1197141949));
		}
	}

	/// <summary>Initializes a new instance of the <see cref="SpreadsheetPackage" /> class with the specified file name.</summary>
	/// <param name="fileName">the document file name</param>
	/// <param name="writable">flag passed on to the base storage</param>
	/// <exception cref="InvalidDocumentTypeException">source document is not a spreadsheet</exception>
	public SpreadsheetPackage(string fileName, bool writable) : base(fileName, writable)
	{
		// Same rejection as the other loading constructors, so no non-spreadsheet instance is ever
		// returned from them.
		if (this.abpj() != typeof(DocumentFormat.OpenXml.Packaging.SpreadsheetDocument))
		{
			throw new InvalidDocumentTypeException(ResourceStrings2.GetString(1197141949));
		}
	}

	/// <summary>Initializes a new instance of the <see cref="SpreadsheetPackage" /> class from the byte array containing the document.</summary>
	/// <param name="fileName">the document file name</param>
	/// <param name="content">the document content as byte array</param>
	/// <exception cref="InvalidDocumentTypeException">source document is not a spreadsheet</exception>
	public SpreadsheetPackage(string fileName, byte[] content) : base(content)
	{
		// The byte-array base constructor receives no file name, so it is applied here, before the
		// type check runs.
		this.aboz(fileName);
		if (this.abpj() != typeof(DocumentFormat.OpenXml.Packaging.SpreadsheetDocument))
		{
			throw new InvalidDocumentTypeException(ResourceStrings2.GetString(1197141949));
		}
	}

	/// <summary>Initializes a new instance of the <see cref="SpreadsheetPackage" /> class from the byte array containing the document.</summary>
	/// <param name="fileName">the document file name</param>
	/// <param name="content">the document content as byte array</param>
	/// <param name="takeOwnership">flag passed on to the base storage</param>
	/// <exception cref="InvalidDocumentTypeException">source document is not a spreadsheet</exception>
	public SpreadsheetPackage(string fileName, byte[] content, bool takeOwnership) : base(content, takeOwnership)
	{
		// As above, the name is set before the type check, because the base constructor takes only
		// the bytes.
		this.aboz(fileName);
		if (this.abpj() != typeof(DocumentFormat.OpenXml.Packaging.SpreadsheetDocument))
		{
			throw new InvalidDocumentTypeException(ResourceStrings2.GetString(1197141949));
		}
	}

	/// <summary>Initializes a new instance of the <see cref="SpreadsheetPackage" /> class from the <see cref="T:System.IO.MemoryStream" /> containing the document.</summary>
	/// <param name="fileName">the document file name</param>
	/// <param name="stream">the <see cref="T:System.IO.MemoryStream" /> containing the document</param>
	public SpreadsheetPackage(string fileName, System.IO.MemoryStream stream) : base(fileName, stream)
	{
	}

	/// <summary>Initializes a new instance of the <see cref="SpreadsheetPackage" /> class from the <see cref="T:System.IO.MemoryStream" /> containing the document.</summary>
	/// <param name="fileName">the document file name</param>
	/// <param name="stream">the <see cref="T:System.IO.MemoryStream" /> containing the document</param>
	/// <param name="writable">flag passed on to the base storage</param>
	public SpreadsheetPackage(string fileName, System.IO.MemoryStream stream, bool writable) : base(fileName, stream, writable)
	{
	}
}
