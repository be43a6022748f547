/*
 * Opens an Open XML package through the base DocumentPackage and accepts it only if it is a
 * presentation. The eight constructors take a source package, a file path, a byte array with a
 * file name, or a memory stream with a file name, each with and without an extra flag that is
 * passed on unchanged. Every one repeats the same type check after the base constructor has run.
 */
using DocumentFormat.OpenXml.Packaging;

internal sealed class PresentationDocumentHandle : DocumentPackage
{
    public PresentationDocumentHandle(DocumentPackage source)
        : base(source)
    {
        // The check runs after base construction, so a package of another Open XML type is opened
        // first and then rejected with InvalidDocumentTypeException.
        if (this.GetDocumentType() != typeof(PresentationDocument))
            throw new InvalidDocumentTypeException(ResourceStrings.GetString(1626162755));
    }

    public PresentationDocumentHandle(DocumentPackage source, bool flag)
        : base(source, flag)
    {
        if (this.GetDocumentType() != typeof(PresentationDocument))
            throw new InvalidDocumentTypeException(ResourceStrings.GetString(1626162755));
    }

    public PresentationDocumentHandle(string path)
        : base(path)
    {
        if (this.GetDocumentType() != typeof(PresentationDocument))
            throw new InvalidDocumentTypeException(ResourceStrings.GetString(1626162755));
    }

    public PresentationDocumentHandle(string path, bool flag)
        : base(path, flag)
    {
        if (this.GetDocumentType() != typeof(PresentationDocument))
            throw new InvalidDocumentTypeException(ResourceStrings.GetString(1626162755));
    }

    public PresentationDocumentHandle(string fileName, byte[] content)
        : base(content)
    {
        // The base constructor receives only the bytes, so the file name is set here, before the
        // type check.
        SetFileName(fileName);
        if (this.GetDocumentType() != typeof(PresentationDocument))
            throw new InvalidDocumentTypeException(ResourceStrings.GetString(1626162755));
    }

    public PresentationDocumentHandle(string fileName, byte[] content, bool flag)
        : base(content, flag)
    {
        SetFileName(fileName);
        if (this.GetDocumentType() != typeof(PresentationDocument))
            throw new InvalidDocumentTypeException(ResourceStrings.GetString(1626162755));
    }

    public PresentationDocumentHandle(string fileName, System.IO.MemoryStream stream)
        : base(fileName, stream)
    {
        if (this.GetDocumentType() != typeof(PresentationDocument))
            throw new InvalidDocumentTypeException(ResourceStrings.GetString(1626162755));
    }

    public PresentationDocumentHandle(string fileName, System.IO.MemoryStream stream, bool flag)
        : base(fileName, stream, flag)
    {
        if (this.GetDocumentType() != typeof(PresentationDocument))
            throw new InvalidDocumentTypeException(ResourceStrings.GetString(1626162755));
    }
}
