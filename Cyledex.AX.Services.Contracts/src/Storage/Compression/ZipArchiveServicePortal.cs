/*
 * Forwards each IZipArchiveService call unchanged to a concrete service and returns its result.
 * When the service throws, the shared ExceptionPassThroughFilter decides the outcome. Rejected
 * exceptions propagate as they are. Accepted ones are rethrown as an
 * IsolatedServiceInvocationException naming the interface and method, with the original as inner
 * exception.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;

namespace Cyledex.AX.Services.Contracts.Storage.Compression
{
    /// <summary>
    /// Cross-AppDomain marshal-by-ref portal for <see cref="IZipArchiveService"/>.
    /// </summary>
    [DebuggerStepThrough]
    internal sealed class ZipArchiveServicePortal : InfiniteMarshalByRefObject
    {
        private readonly IZipArchiveService _service;
        private readonly ExceptionPassThroughFilter _exceptionPassThroughFilter;

        public ZipArchiveServicePortal(
            IZipArchiveService service,
            ExceptionPassThroughFilter exceptionPassThroughFilter)
        {
            _service = service;
            _exceptionPassThroughFilter = exceptionPassThroughFilter;
        }

        /// <summary>
        /// Nothing is checked here: password and archiveComment may be null and reach the service
        /// as given, and this method does not disconnect result.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void CreateArchive(ZipEntryMetadataDto[] entries, BinaryPayload[] contents, ZipCompressionLevel compressionLevel, string? password, ZipEncryptionMethod encryptionMethod, string? archiveComment, BinaryPayloadConsumer result)
        {
            try
            {
                _service.CreateArchive(entries, contents, compressionLevel, password, encryptionMethod, archiveComment, result);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                // This runs only when ShouldWrap returns true; if the filter itself throws, that
                // counts as false and the original exception propagates.
                throw new IsolatedServiceInvocationException(nameof(IZipArchiveService), nameof(IZipArchiveService.CreateArchive), ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public ZipEntryMetadataDto[] ReadEntryMetadata(BinaryPayload archive)
        {
            try
            {
                return _service.ReadEntryMetadata(archive);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                // For example, a failure here is wrapped with the strings "IZipArchiveService" and
                // "ReadEntryMetadata" produced by nameof.
                throw new IsolatedServiceInvocationException(nameof(IZipArchiveService), nameof(IZipArchiveService.ReadEntryMetadata), ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public ZipEntryMetadataDto ExtractEntry(BinaryPayload archive, string fileName, BinaryPayloadConsumer content)
        {
            try
            {
                // The service's metadata object is returned as-is, and this method does not
                // disconnect content.
                return _service.ExtractEntry(archive, fileName, content);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException(nameof(IZipArchiveService), nameof(IZipArchiveService.ExtractEntry), ex);
            }
        }
    }
}
