/*
 * Holds the real IDocumentsService as an InfiniteMarshalByRefObject that the facade calls, and
 * forwards each call to it with arguments unchanged. Every method uses the same guard: exceptions
 * that the ExceptionPassThroughFilter selects are rethrown as IsolatedServiceInvocationException,
 * naming IDocumentsService and the method and keeping the original as inner exception. All other
 * exceptions propagate untouched. Consumers and callbacks are passed on as received, and in the
 * shown code disconnecting them is done by the facade.
 */
#pragma warning disable CS1591

#nullable enable

using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;

namespace Cyledex.AX.Services.Contracts.Documents.Legacy
{
    [DebuggerStepThrough]
    internal sealed class DocumentsServicePortal : InfiniteMarshalByRefObject
    {
        private readonly IDocumentsService _service;
        private readonly ExceptionPassThroughFilter _exceptionPassThroughFilter;

        /// <summary>
        /// Both dependencies are stored without null checks. A null filter would throw inside the
        /// when clause, which the runtime treats as false, so exceptions would pass through
        /// unwrapped.
        /// </summary>
        public DocumentsServicePortal(IDocumentsService service, ExceptionPassThroughFilter exceptionPassThroughFilter)
        {
            _service = service;
            _exceptionPassThroughFilter = exceptionPassThroughFilter;
        }

        [ExcludeFromCodeCoverage]
        public DocumentGenerationResultDto GenerateDocument(string executionId, BinaryPayload template, string? dataSourcePackageXml, DocumentSaveOptionsDto? saveOptions, ILabelProviderCallback? labelProvider, IDocumentConverterCallback? documentConverter, BinaryPayloadConsumer result)
        {
            // ShouldWrap is evaluated before unwinding. When it is true, the new exception carries
            // this method's name as a string literal, so renaming the method means changing that
            // literal as well.
            try
            {
                return _service.GenerateDocument(executionId, template, dataSourcePackageXml, saveOptions, labelProvider, documentConverter, result);
            }
            catch (Exception x) when (_exceptionPassThroughFilter.ShouldWrap(x))
            {
                throw new IsolatedServiceInvocationException("IDocumentsService", "GenerateDocument", x);
            }
        }

        [ExcludeFromCodeCoverage]
        public DocumentGenerationResultDto GenerateDocumentAsEmfImages(string executionId, BinaryPayload template, string? dataSourcePackageXml, int? pageRangeFrom, int? pageRangeTo, ILabelProviderCallback? labelProvider, BinaryPayloadConsumer result)
        {
            try
            {
                // The page range bounds are forwarded as nullable ints, with no range or ordering
                // check at this layer.
                return _service.GenerateDocumentAsEmfImages(executionId, template, dataSourcePackageXml, pageRangeFrom, pageRangeTo, labelProvider, result);
            }
            catch (Exception x) when (_exceptionPassThroughFilter.ShouldWrap(x))
            {
                throw new IsolatedServiceInvocationException("IDocumentsService", "GenerateDocumentAsEmfImages", x);
            }
        }

        [ExcludeFromCodeCoverage]
        public void ConvertWord(BinaryPayload word, DocumentSaveOptionsDto? saveOptions, BinaryPayloadConsumer result)
        {
            try
            {
                // Void operations use the same guard as value-returning ones. The consumer result
                // is handed to the service as received, not wrapped.
                _service.ConvertWord(word, saveOptions, result);
            }
            catch (Exception x) when (_exceptionPassThroughFilter.ShouldWrap(x))
            {
                throw new IsolatedServiceInvocationException("IDocumentsService", "ConvertWord", x);
            }
        }

        [ExcludeFromCodeCoverage]
        public void ConvertWordToImages(BinaryPayload word, DocWordImageOptionsDto options, BinaryPayloadConsumer result)
        {
            try
            {
                // options is declared non-nullable but is not checked here, so whatever arrives is
                // passed straight to the service.
                _service.ConvertWordToImages(word, options, result);
            }
            catch (Exception x) when (_exceptionPassThroughFilter.ShouldWrap(x))
            {
                throw new IsolatedServiceInvocationException("IDocumentsService", "ConvertWordToImages", x);
            }
        }

        [ExcludeFromCodeCoverage]
        public void ConcatenateWord(BinaryPayload[] documents, BinaryPayloadConsumer result)
        {
            try
            {
                // The array is forwarded as received, with no copy and no check for empty or null
                // elements.
                _service.ConcatenateWord(documents, result);
            }
            catch (Exception x) when (_exceptionPassThroughFilter.ShouldWrap(x))
            {
                throw new IsolatedServiceInvocationException("IDocumentsService", "ConcatenateWord", x);
            }
        }

        [ExcludeFromCodeCoverage]
        public void ConvertWordToHtml(BinaryPayload word, BinaryPayloadConsumer result)
        {
            try
            {
                // Wrapped failures name ConvertWordToHtml, which keeps them apart from ConvertWord
                // failures in the exception.
                _service.ConvertWordToHtml(word, result);
            }
            catch (Exception x) when (_exceptionPassThroughFilter.ShouldWrap(x))
            {
                throw new IsolatedServiceInvocationException("IDocumentsService", "ConvertWordToHtml", x);
            }
        }

        [ExcludeFromCodeCoverage]
        public TemplateDocumentInfoDto? InspectTemplate(BinaryPayload document)
        {
            try
            {
                // A null TemplateDocumentInfoDto from the service is returned as is and is not
                // treated as an error.
                return _service.InspectTemplate(document);
            }
            catch (Exception x) when (_exceptionPassThroughFilter.ShouldWrap(x))
            {
                throw new IsolatedServiceInvocationException("IDocumentsService", "InspectTemplate", x);
            }
        }

        [ExcludeFromCodeCoverage]
        public string? ExtractSampleDataSource(BinaryPayload template)
        {
            try
            {
                // A null string from the service passes back unchanged. Only thrown exceptions
                // reach the filter.
                return _service.ExtractSampleDataSource(template);
            }
            catch (Exception x) when (_exceptionPassThroughFilter.ShouldWrap(x))
            {
                throw new IsolatedServiceInvocationException("IDocumentsService", "ExtractSampleDataSource", x);
            }
        }

        [ExcludeFromCodeCoverage]
        public void PrintDocument(BinaryPayload word, PrintDocumentDto options)
        {
            try
            {
                // Print options and the payload are forwarded unchanged. A failure while printing
                // is wrapped only if the filter selects it.
                _service.PrintDocument(word, options);
            }
            catch (Exception x) when (_exceptionPassThroughFilter.ShouldWrap(x))
            {
                throw new IsolatedServiceInvocationException("IDocumentsService", "PrintDocument", x);
            }
        }

        [ExcludeFromCodeCoverage]
        public void SetEngineDefaults()
        {
            try
            {
                // Takes no arguments, so only exceptions raised by the service itself can be
                // wrapped here.
                _service.SetEngineDefaults();
            }
            catch (Exception x) when (_exceptionPassThroughFilter.ShouldWrap(x))
            {
                throw new IsolatedServiceInvocationException("IDocumentsService", "SetEngineDefaults", x);
            }
        }

        [ExcludeFromCodeCoverage]
        public bool HasEngineProperty(string propertyName)
        {
            try
            {
                // A false answer is returned as a normal result, not turned into an exception.
                return _service.HasEngineProperty(propertyName);
            }
            catch (Exception x) when (_exceptionPassThroughFilter.ShouldWrap(x))
            {
                throw new IsolatedServiceInvocationException("IDocumentsService", "HasEngineProperty", x);
            }
        }

        [ExcludeFromCodeCoverage]
        public string? GetEngineProperty(string propertyName)
        {
            try
            {
                // A null value from the service, which the nullable return type allows, is passed
                // back as null.
                return _service.GetEngineProperty(propertyName);
            }
            catch (Exception x) when (_exceptionPassThroughFilter.ShouldWrap(x))
            {
                throw new IsolatedServiceInvocationException("IDocumentsService", "GetEngineProperty", x);
            }
        }

        [ExcludeFromCodeCoverage]
        public bool SetEngineProperty(string propertyName, string? value)
        {
            try
            {
                // A null value is forwarded as null. The boolean result comes straight from the
                // service.
                return _service.SetEngineProperty(propertyName, value);
            }
            catch (Exception x) when (_exceptionPassThroughFilter.ShouldWrap(x))
            {
                throw new IsolatedServiceInvocationException("IDocumentsService", "SetEngineProperty", x);
            }
        }
    }
}
