/*
 * Runs certificate calls on the wrapped ICertificateService and passes results straight back;
 * CertificateServiceFacade reaches it through its call gate. Each method catches only the
 * exceptions that ExceptionPassThroughFilter.ShouldWrap accepts. It rethrows them as
 * IsolatedServiceInvocationException, tagged with the interface and method names and holding the
 * original as its inner exception. All other exceptions propagate as thrown. The class derives
 * from InfiniteMarshalByRefObject.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;
using Cyledex.AX.Services.Contracts.Certificates;

namespace Cyledex.AX.Services.Contracts.Certificates;

[DebuggerStepThrough]
internal sealed class CertificateServicePortal : InfiniteMarshalByRefObject
{
    private readonly ICertificateService _service;
    private readonly ExceptionPassThroughFilter _exceptionPassThroughFilter;

    public CertificateServicePortal(ICertificateService service,
        ExceptionPassThroughFilter exceptionPassThroughFilter)
    {
        _service = service;
        _exceptionPassThroughFilter = exceptionPassThroughFilter;
    }

    [ExcludeFromCodeCoverage]
    public void VerifyCertificate(byte[] certificateDerBytes)
    {
        // Because the test sits in a when filter, an exception the filter rejects never enters the
        // catch and keeps its original type and stack trace.
        try
        {
            _service.VerifyCertificate(certificateDerBytes);
        }
        catch (Exception e) when (_exceptionPassThroughFilter.ShouldWrap(e))
        {
            throw new IsolatedServiceInvocationException("ICertificateService", "VerifyCertificate", e);
        }
    }

    [ExcludeFromCodeCoverage]
    public byte[] EncodeDerSignature(byte[] rawSignature)
    {
        try
        {
            return _service.EncodeDerSignature(rawSignature);
        }
        catch (Exception e) when (_exceptionPassThroughFilter.ShouldWrap(e))
        {
            throw new IsolatedServiceInvocationException("ICertificateService", "EncodeDerSignature", e);
        }
    }

    [ExcludeFromCodeCoverage]
    public bool IsSecP256k1Certificate(byte[] certificateDerBytes)
    {
        try
        {
            return _service.IsSecP256k1Certificate(certificateDerBytes);
        }
        catch (Exception e) when (_exceptionPassThroughFilter.ShouldWrap(e))
        {
            throw new IsolatedServiceInvocationException("ICertificateService", "IsSecP256k1Certificate", e);
        }
    }
}
