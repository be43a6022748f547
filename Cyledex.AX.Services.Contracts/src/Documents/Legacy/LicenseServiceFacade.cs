/*
 * Implements ILicenseService, whose single call ParseLicense runs through an IsolatedCallGate
 * against a LicenseServicePortal. The portal arrives as object in Create and is cast there, so an
 * object of the wrong type fails at construction.
 */
#pragma warning disable CS1591

#nullable enable

using System.Diagnostics;
using System.Reflection;
using Cyledex.AX.Services.Contracts.Licensing;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.IsolatedServices.Client;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;

namespace Cyledex.AX.Services.Contracts.Documents.Legacy
{
    [DebuggerStepThrough]
    [ServiceFacade(typeof(ILicenseService), typeof(LicenseServicePortal), false)]
    internal sealed class LicenseServiceFacade : ILicenseService
    {
        private readonly LicenseServicePortal _portal;
        private readonly IsolatedCallGate _callGate;

        private LicenseServiceFacade(LicenseServicePortal portal, IsolatedCallGate callGate)
        {
            _portal = portal;
            _callGate = callGate;
        }

        [Obfuscation(Exclude = true, ApplyToMembers = false)]
        public static LicenseServiceFacade Create(object portal, IsolatedCallGate callGate)
        {
            return new LicenseServiceFacade((LicenseServicePortal) portal, callGate);
        }

        public LicenseDataDto ParseLicense(BinaryPayload licenseXml)
        {
            // The license payload goes to the portal unchanged, and the LicenseDataDto it returns
            // is passed back without checks. No consumer is involved, so there is no disconnect
            // step.
            return _callGate.Invoke(() =>
            {
                return _portal.ParseLicense(licenseXml);
            });
        }
    }
}
