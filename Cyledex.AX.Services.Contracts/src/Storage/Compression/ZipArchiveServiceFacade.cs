/*
 * Implements IZipArchiveService by sending each call, with unchanged arguments, to a
 * ZipArchiveServicePortal through an IsolatedCallGate. Both are fixed when the static Create
 * factory builds the instance. CreateArchive and ExtractEntry each take a BinaryPayloadConsumer
 * and disconnect it in a finally block once the gated call ends. ReadEntryMetadata takes no
 * consumer and returns the portal's array directly.
 */
using System.Diagnostics;
using System.Reflection;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.IsolatedServices.Client;

namespace Cyledex.AX.Services.Contracts.Storage.Compression
{
    /// <summary>
    /// Client facade for <see cref="IZipArchiveService"/>.
    /// </summary>
    [DebuggerStepThrough]
    [ServiceFacade(typeof(IZipArchiveService), typeof(ZipArchiveServicePortal))]
    internal sealed class ZipArchiveServiceFacade : IZipArchiveService
    {
        private readonly ZipArchiveServicePortal _portal;
        private readonly IsolatedCallGate _callGate;

        private ZipArchiveServiceFacade(ZipArchiveServicePortal portal, IsolatedCallGate callGate)
        {
            _portal = portal;
            _callGate = callGate;
        }

        // Called through late binding.
        [Obfuscation(Exclude = true, ApplyToMembers = false)]
        public static ZipArchiveServiceFacade Create(object portal, IsolatedCallGate callGate)
        {
            // A portal object of another type makes the cast throw InvalidCastException.
            return new ZipArchiveServiceFacade((ZipArchiveServicePortal)portal, callGate);
        }

        public void CreateArchive(ZipEntryMetadataDto[] entries, BinaryPayload[] contents, ZipCompressionLevel compressionLevel, string? password, ZipEncryptionMethod encryptionMethod, string? archiveComment, BinaryPayloadConsumer result)
        {
            // The finally below runs whether the portal call completes or throws, so result is
            // disconnected exactly once per call.
            try
            {
                _callGate.Invoke(delegate
                {
                    _portal.CreateArchive(entries, contents, compressionLevel, password, encryptionMethod, archiveComment, result);
                });
            }
            finally
            {
                result?.Disconnect();
            }
        }

        public ZipEntryMetadataDto[] ReadEntryMetadata(BinaryPayload archive)
        {
            return _callGate.Invoke(delegate
            {
                return _portal.ReadEntryMetadata(archive);
            });
        }

        public ZipEntryMetadataDto ExtractEntry(BinaryPayload archive, string fileName, BinaryPayloadConsumer content)
        {
            try
            {
                return _callGate.Invoke(delegate
                {
                    return _portal.ExtractEntry(archive, fileName, content);
                });
            }
            finally
            {
                // The null-conditional skips Disconnect for a null consumer, so no
                // NullReferenceException can replace the call's own outcome.
                content?.Disconnect();
            }
        }
    }
}
