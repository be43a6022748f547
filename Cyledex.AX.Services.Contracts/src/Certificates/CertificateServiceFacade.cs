/*
 * Implements ICertificateService on the calling side by forwarding each method, with its arguments
 * as given, to a CertificateServicePortal, and every call goes through the IsolatedCallGate.
 * Instances come only from the static Create factory, which receives the portal as an untyped
 * object.
 */
using System.Diagnostics;
using System.Reflection;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Client;
using Cyledex.IsolatedServices.Service;
using Cyledex.AX.Services.Contracts.Certificates;

namespace Cyledex.AX.Services.Contracts.Certificates;

[DebuggerStepThrough]
[ServiceFacade(typeof(ICertificateService), typeof(CertificateServicePortal), false)]
internal sealed class CertificateServiceFacade : ICertificateService
{
    private readonly CertificateServicePortal _portal;
    private readonly IsolatedCallGate _callGate;

    private CertificateServiceFacade(CertificateServicePortal portal, IsolatedCallGate callGate)
    {
        _portal = portal;
        _callGate = callGate;
    }

    /// <summary>
    /// The portal arrives as object and is cast here, so passing anything other than a
    /// CertificateServicePortal throws InvalidCastException.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public static CertificateServiceFacade Create(object portal, IsolatedCallGate callGate)
    {
        return new CertificateServiceFacade((CertificateServicePortal)portal, callGate);
    }

    public void VerifyCertificate(byte[] certificateDerBytes)
    {
        _callGate.Invoke(() => { _portal.VerifyCertificate(certificateDerBytes); });
    }

    public byte[] EncodeDerSignature(byte[] rawSignature)
    {
        return _callGate.Invoke(() => _portal.EncodeDerSignature(rawSignature));
    }

    public bool IsSecP256k1Certificate(byte[] certificateDerBytes)
    {
        return _callGate.Invoke(() => _portal.IsSecP256k1Certificate(certificateDerBytes));
    }
}
