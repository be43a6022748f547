/*
 * Runs a document conversion on the host for a caller reaching it through a callback proxy: the
 * source payload is streamed into the converter, and the converted bytes go to the supplied
 * consumer while only the errors return in the result object.
 */
using System;
using Cyledex.AX.Documents;
using Cyledex.AX.Services.Contracts.Documents;
using Cyledex.IsolatedServices.Buffers;

namespace Cyledex.AX.Reporting
{
    /// <summary>
    /// Wraps the host's <see cref="IDocumentConverter"/> in a host-side callback. The worker
    /// calls this through the callback proxy: the host runs the conversion and returns the result.
    /// </summary>
    internal sealed class DocumentConverterCallbackBridge : MarshalByRefObject, IDocumentConverterCallback
    {
        private readonly IDocumentConverter _documentConverter;

        public DocumentConverterCallbackBridge(IDocumentConverter documentConverter)
        {
            _documentConverter = documentConverter;
        }

        public DocumentConverterResultDto ConvertDocument(
            BinaryPayload wordDocument, DocumentSaveOptionsDto saveOptions, BinaryPayloadConsumer result)
        {
            using (var sourceStream = wordDocument.OpenRead())
            {
                var conversionResult =
                    _documentConverter.ConvertDocument(sourceStream, DocumentGenerationDtoMapper.ToDocSaveOptions(saveOptions));

                // Throws when the conversion result is not a byte array, for example a page image
                // list.
                var convertedDocument = conversionResult.ResultAsConvertedDocumentByteArray;
                if (convertedDocument != null)
                {
                    // A null result skips the consumer; otherwise the temporary payload is
                    // disposed after Consume returns.
                    using (var payload = BinaryPayload.FromBytes(convertedDocument))
                        result.Consume(payload);
                }

                // A null error array becomes an empty one.
                return new DocumentConverterResultDto { Errors = conversionResult.Errors ?? new string[0] };
            }
        }
    }
}
