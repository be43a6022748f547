/*
 * Implements IDocumentsService by forwarding every call, with its arguments and result unchanged,
 * to a DocumentsServicePortal through an IsolatedCallGate. Methods that take a
 * BinaryPayloadConsumer disconnect it in a finally block, so this happens when the call ends,
 * whether it returned or threw. Calls without a consumer, such as InspectTemplate, PrintDocument
 * and the engine property methods, are plain forwards with no cleanup.
 */
#pragma warning disable CS1591

#nullable enable

using System.Diagnostics;
using System.Reflection;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.IsolatedServices.Client;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;

namespace Cyledex.AX.Services.Contracts.Documents.Legacy
{
    [DebuggerStepThrough]
    [ServiceFacade(typeof(IDocumentsService), typeof(DocumentsServicePortal), false)]
    internal sealed class DocumentsServiceFacade : IDocumentsService
    {
        private readonly DocumentsServicePortal _portal;
        private readonly IsolatedCallGate _callGate;

        private DocumentsServiceFacade(DocumentsServicePortal portal, IsolatedCallGate callGate)
        {
            _portal = portal;
            _callGate = callGate;
        }

        [Obfuscation(Exclude = true, ApplyToMembers = false)]
        public static DocumentsServiceFacade Create(object portal, IsolatedCallGate callGate)
        {
            // The cast throws InvalidCastException if the object is not a DocumentsServicePortal.
            // A null portal passes the cast and fails only when it is first used inside a gate
            // call.
            return new DocumentsServiceFacade((DocumentsServicePortal) portal, callGate);
        }

        public DocumentGenerationResultDto GenerateDocument(string executionId, BinaryPayload template, string? dataSourcePackageXml, DocumentSaveOptionsDto? saveOptions, ILabelProviderCallback? labelProvider, IDocumentConverterCallback? documentConverter, BinaryPayloadConsumer result)
        {
            // The try covers the whole gate call, so the finally disconnects result after success,
            // after a portal exception and after a gate failure alike. The cast requires result to
            // be an InfiniteMarshalByRefObject, and a null result skips Disconnect through the
            // null-conditional call.
            try
            {
                return _callGate.Invoke(() =>
                {
                    return _portal.GenerateDocument(executionId, template, dataSourcePackageXml, saveOptions, labelProvider, documentConverter, result);
                });
            }
            finally
            {
                ((InfiniteMarshalByRefObject) result)?.Disconnect();
            }
        }

        /// <summary>
        /// Same shape as GenerateDocument, but it forwards an optional page range where
        /// GenerateDocument takes save options and a converter callback. Null bounds are passed on
        /// as null.
        /// </summary>
        public DocumentGenerationResultDto GenerateDocumentAsEmfImages(string executionId, BinaryPayload template, string? dataSourcePackageXml, int? pageRangeFrom, int? pageRangeTo, ILabelProviderCallback? labelProvider, BinaryPayloadConsumer result)
        {
            try
            {
                return _callGate.Invoke(() =>
                {
                    return _portal.GenerateDocumentAsEmfImages(executionId, template, dataSourcePackageXml, pageRangeFrom, pageRangeTo, labelProvider, result);
                });
            }
            finally
            {
                ((InfiniteMarshalByRefObject) result)?.Disconnect();
            }
        }

        public void ConvertWord(BinaryPayload word, DocumentSaveOptionsDto? saveOptions, BinaryPayloadConsumer result)
        {
            // This method returns nothing, so the gate's action form of Invoke is used. result is
            // still disconnected in the finally block.
            try
            {
                _callGate.Invoke(() =>
                {
                    _portal.ConvertWord(word, saveOptions, result);
                });
            }
            finally
            {
                ((InfiniteMarshalByRefObject) result)?.Disconnect();
            }
        }

        public void ConvertWordToImages(BinaryPayload word, DocWordImageOptionsDto options, BinaryPayloadConsumer result)
        {
            // options is forwarded unchanged. The consumer is cleaned up the same way as in
            // ConvertWord.
            try
            {
                _callGate.Invoke(() =>
                {
                    _portal.ConvertWordToImages(word, options, result);
                });
            }
            finally
            {
                ((InfiniteMarshalByRefObject) result)?.Disconnect();
            }
        }

        public void ConcatenateWord(BinaryPayload[] documents, BinaryPayloadConsumer result)
        {
            // The documents array is handed to the portal as received. Its order and any empty or
            // null entries are not checked at this layer.
            try
            {
                _callGate.Invoke(() =>
                {
                    _portal.ConcatenateWord(documents, result);
                });
            }
            finally
            {
                ((InfiniteMarshalByRefObject) result)?.Disconnect();
            }
        }

        public void ConvertWordToHtml(BinaryPayload word, BinaryPayloadConsumer result)
        {
            // Follows the ConvertWord pattern: a gate call wrapped in try, and a disconnect of
            // result in the finally block.
            try
            {
                _callGate.Invoke(() =>
                {
                    _portal.ConvertWordToHtml(word, result);
                });
            }
            finally
            {
                ((InfiniteMarshalByRefObject) result)?.Disconnect();
            }
        }

        public TemplateDocumentInfoDto? InspectTemplate(BinaryPayload document)
        {
            // No consumer is involved, so there is no try/finally. A null result from the portal
            // reaches the caller as null.
            return _callGate.Invoke(() =>
            {
                return _portal.InspectTemplate(document);
            });
        }

        public string? ExtractSampleDataSource(BinaryPayload template)
        {
            return _callGate.Invoke(() =>
            {
                return _portal.ExtractSampleDataSource(template);
            });
        }

        public void PrintDocument(BinaryPayload word, PrintDocumentDto options)
        {
            // Print options are forwarded unchanged, and no consumer needs disconnecting
            // afterwards.
            _callGate.Invoke(() =>
            {
                _portal.PrintDocument(word, options);
            });
        }

        public void SetEngineDefaults()
        {
            // Takes no arguments; the only work done here is the gate call.
            _callGate.Invoke(() =>
            {
                _portal.SetEngineDefaults();
            });
        }

        public bool HasEngineProperty(string propertyName)
        {
            // The engine property methods forward propertyName, and value where given, unchanged.
            // The booleans from HasEngineProperty and SetEngineProperty come straight from the
            // portal.
            return _callGate.Invoke(() =>
            {
                return _portal.HasEngineProperty(propertyName);
            });
        }

        public string? GetEngineProperty(string propertyName)
        {
            return _callGate.Invoke(() =>
            {
                return _portal.GetEngineProperty(propertyName);
            });
        }

        public bool SetEngineProperty(string propertyName, string? value)
        {
            return _callGate.Invoke(() =>
            {
                return _portal.SetEngineProperty(propertyName, value);
            });
        }
    }
}
