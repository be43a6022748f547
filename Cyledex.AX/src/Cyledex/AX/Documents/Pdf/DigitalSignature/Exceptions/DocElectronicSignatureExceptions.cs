using System;

namespace Cyledex.AX.Documents.Pdf.DigitalSignature.Exceptions
{
    /// <summary>
    /// Signing or building the signature failed.
    /// </summary>
    public class DocPdfDigitalSignatureException : Exception
    {
        public DocPdfDigitalSignatureException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The signature is to appear on a user-defined page that the document does not have.
    /// </summary>
    public class DocElectronicSignatureSignatureApperanceInvalidUserDefinePageException : Exception
    {
        public DocElectronicSignatureSignatureApperanceInvalidUserDefinePageException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The auto-generated signature rectangle has a negative horizontal offset.
    /// </summary>
    public class DocElectronicSignatureAppearanceRectengleHorizontalOffsetNegativeException : Exception
    {
        public DocElectronicSignatureAppearanceRectengleHorizontalOffsetNegativeException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The auto-generated signature rectangle has a negative vertical offset.
    /// </summary>
    public class DocElectronicSignatureAppearanceRectengleVerticalOffsetNegativeException : Exception
    {
        public DocElectronicSignatureAppearanceRectengleVerticalOffsetNegativeException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The signature rectangle lies outside the visible area of the page.
    /// </summary>
    public class DocElectronicSignatureAppearanceRectangleOutsideDocumentAreaException : Exception
    {
        public DocElectronicSignatureAppearanceRectangleOutsideDocumentAreaException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The signature rectangle is too small for the auto-generated text.
    /// </summary>
    public class DocElectronicSignatureSignatureApperanceRectangleToSmallException : Exception
    {
        public DocElectronicSignatureSignatureApperanceRectangleToSmallException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The signature font is below the smallest size allowed.
    /// </summary>
    public class DocElectronicSignatureSignatureApperanceFontToSmallException : Exception
    {
        public DocElectronicSignatureSignatureApperanceFontToSmallException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The signature font is above the largest size allowed.
    /// </summary>
    public class DocElectronicSignatureSignatureApperanceFontToBigException : Exception
    {
        public DocElectronicSignatureSignatureApperanceFontToBigException(string message) : base(message)
        {
        }
    }
}
