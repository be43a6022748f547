/*
 * Forwards each IPkcs7SignatureService call to the wrapped service and returns its result
 * unchanged. When ExceptionPassThroughFilter.ShouldWrap accepts a thrown exception, it is rethrown
 * as IsolatedServiceInvocationException with the interface name, the method name as a literal and
 * the original as inner exception; other exceptions pass through uncaught.
 * Pkcs7SignatureServiceFacade.Create receives an instance as object and casts it back to this
 * type.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;

namespace Cyledex.AX.Services.Contracts.Documents.Pdf.Signature;

#pragma warning disable 1591
[DebuggerStepThrough]
internal sealed class Pkcs7SignatureServicePortal : InfiniteMarshalByRefObject
{
        private readonly IPkcs7SignatureService _service;
        private readonly ExceptionPassThroughFilter _exceptionPassThroughFilter;

        public Pkcs7SignatureServicePortal(IPkcs7SignatureService service, ExceptionPassThroughFilter exceptionPassThroughFilter)
        {
            _service = service;
            _exceptionPassThroughFilter = exceptionPassThroughFilter;
        }

        [ExcludeFromCodeCoverage]
        public byte[] BuildSignedCms(Pkcs7SignatureRequestDto request, BinaryPayload rangeBytes, RawSigner signer)
        {
            try
            {
                // Exceptions raised by signer while the service calls it surface through this same
                // try and are filtered like the service's own.
                return _service.BuildSignedCms(request, rangeBytes, signer);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new Cyledex.IsolatedServices.IsolatedServiceInvocationException(nameof(IPkcs7SignatureService), "BuildSignedCms", ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public int EstimateSignatureSize(Pkcs7SignatureRequestDto request)
        {
            try
            {
                // The size estimate is returned as the service computed it; this layer adds no
                // margin.
                return _service.EstimateSignatureSize(request);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new Cyledex.IsolatedServices.IsolatedServiceInvocationException(nameof(IPkcs7SignatureService), "EstimateSignatureSize", ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public LtvMaterialDto CollectLtvMaterial(Pkcs7SignatureRequestDto request)
        {
            try
            {
                return _service.CollectLtvMaterial(request);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new Cyledex.IsolatedServices.IsolatedServiceInvocationException(nameof(IPkcs7SignatureService), "CollectLtvMaterial", ex);
            }
        }
}
