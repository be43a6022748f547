/*
 * Forwards ParseLicense to the real ILicenseService. For exceptions that the
 * ExceptionPassThroughFilter selects, it throws IsolatedServiceInvocationException naming
 * ILicenseService and ParseLicense.
 */
#pragma warning disable CS1591

#nullable enable

using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Cyledex.AX.Services.Contracts.Licensing;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;

namespace Cyledex.AX.Services.Contracts.Documents.Legacy
{
    [DebuggerStepThrough]
    internal sealed class LicenseServicePortal : InfiniteMarshalByRefObject
    {
        private readonly ILicenseService _service;
        private readonly ExceptionPassThroughFilter _exceptionPassThroughFilter;

        public LicenseServicePortal(ILicenseService service, ExceptionPassThroughFilter exceptionPassThroughFilter)
        {
            _service = service;
            _exceptionPassThroughFilter = exceptionPassThroughFilter;
        }

        [ExcludeFromCodeCoverage]
        public LicenseDataDto ParseLicense(BinaryPayload licenseXml)
        {
            try
            {
                // Exceptions for which ShouldWrap returns false leave this method with their
                // original type and stack. The rest are wrapped, keeping the original as inner
                // exception.
                return _service.ParseLicense(licenseXml);
            }
            catch (Exception x) when (_exceptionPassThroughFilter.ShouldWrap(x))
            {
                throw new IsolatedServiceInvocationException("ILicenseService", "ParseLicense", x);
            }
        }
    }
}
