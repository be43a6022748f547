/*
 * Declares a callback that converts a Word payload according to save options and writes the output
 * into a BinaryPayloadConsumer. Alongside it are enums for save format, image color depth and
 * diagnostic severity.
 */
using Cyledex.IsolatedServices.Buffers;

namespace Cyledex.AX.Services.Contracts.Documents;

internal interface IDocumentConverterCallback
{
    DocumentConverterResultDto ConvertDocument(
        BinaryPayload wordDocument,
        DocumentSaveOptionsDto saveOptions,
        BinaryPayloadConsumer result
    );
}

internal enum DocSaveFormatDto
{
    Word,
    Pdf,
    Xps,
    Html,
    Tiff,
    Bmp,
    Emf,
    Gif,
    Jpeg,
    Png
}

internal enum DocWordImageColorDepthDto
{
    Default = 0,
    BitsPerPixel1 = 1,
    BitsPerPixel4 = 2,
    BitsPerPixel8 = 3,
    BitsPerPixel24 = 4,
    BitsPerPixel32 = 5
}

internal enum DocumentDiagnosticSeverity
{
    Info,
    Warning,
    Error
}
