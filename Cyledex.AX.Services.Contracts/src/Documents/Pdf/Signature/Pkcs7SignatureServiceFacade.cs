/*
 * Implements IPkcs7SignatureService on the calling side by passing each call through the
 * IsolatedCallGate to a Pkcs7SignatureServicePortal and returning its value unchanged. None of its
 * methods take a BinaryPayloadConsumer, so unlike the PDF facade there is no finally block and
 * nothing is disconnected after a call.
 */
using System.Diagnostics;
using System.Reflection;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.IsolatedServices.Client;

namespace Cyledex.AX.Services.Contracts.Documents.Pdf.Signature;

#pragma warning disable 1591
[DebuggerStepThrough]
[ServiceFacade(typeof(IPkcs7SignatureService), typeof(Pkcs7SignatureServicePortal), false)]
internal sealed class Pkcs7SignatureServiceFacade : IPkcs7SignatureService
{
        private readonly Pkcs7SignatureServicePortal _portal;
        private readonly IsolatedCallGate _callGate;

        private Pkcs7SignatureServiceFacade(Pkcs7SignatureServicePortal portal, IsolatedCallGate callGate)
        {
            _portal = portal;
            _callGate = callGate;
        }

        [Obfuscation(Exclude = true, ApplyToMembers = false)]
        public static Pkcs7SignatureServiceFacade Create(object portal, IsolatedCallGate callGate)
        {
            // The portal is passed as object and cast here; a value of any other type throws
            // InvalidCastException.
            return new Pkcs7SignatureServiceFacade((Pkcs7SignatureServicePortal)portal, callGate);
        }

        public byte[] BuildSignedCms(Pkcs7SignatureRequestDto request, BinaryPayload rangeBytes, RawSigner signer)
        {
            // signer is a RawSigner, a MarshalByRefObject whose lease never expires, so the
            // service side can call SignAuthenticatedAttributes back through it.
            return _callGate.Invoke(() => _portal.BuildSignedCms(request, rangeBytes, signer));
        }

        public int EstimateSignatureSize(Pkcs7SignatureRequestDto request)
        {
            return _callGate.Invoke(() => _portal.EstimateSignatureSize(request));
        }

        public LtvMaterialDto CollectLtvMaterial(Pkcs7SignatureRequestDto request)
        {
            return _callGate.Invoke(() => _portal.CollectLtvMaterial(request));
        }
}
