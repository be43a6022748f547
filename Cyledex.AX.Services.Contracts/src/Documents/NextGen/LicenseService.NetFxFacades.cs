/*
 * Forwards license parsing across an isolation boundary. A caller hands a license payload to the
 * facade, which routes the call through an IsolatedCallGate to the portal. The portal calls the
 * real ILicenseService and returns its LicenseDataDto. Parsing failures come back either unchanged
 * or wrapped, depending on the exception filter given to the portal.
 */
namespace Cyledex.AX.Services.Contracts.Documents.NextGen
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;

    using Cyledex.AX.Services.Contracts.Licensing;
    using Cyledex.AX.Services.Contracts.Documents.NextGen;

    using Cyledex.IsolatedServices;
    using Cyledex.IsolatedServices.Buffers;
    using Cyledex.IsolatedServices.Client;
    using Cyledex.IsolatedServices.CrossAppDomainDelegates;
    using Cyledex.IsolatedServices.Service;

    [ServiceFacade(typeof(ILicenseService), typeof(LicenseServicePortal))]
    [DebuggerStepThrough]
    internal sealed class LicenseServiceFacade : ILicenseService
    {
        readonly LicenseServicePortal _portal;
        readonly IsolatedCallGate callGate;

        LicenseServiceFacade(LicenseServicePortal portal, IsolatedCallGate callGate)
        {
            this._portal = portal;
            this.callGate = callGate;
        }

        [Obfuscation(Exclude = true, ApplyToMembers = false)]
        public static LicenseServiceFacade Create(Object portal, IsolatedCallGate callGate)
        {
            // Create casts the untyped portal argument and fails with InvalidCastException if it
            // is any other type.
            return new LicenseServiceFacade((LicenseServicePortal)portal, callGate);
        }
    
    
        public LicenseDataDto ParseLicense(
        	Cyledex.IsolatedServices.Buffers.BinaryPayload licenseXml
        )
        {
            
            {
                // The licenseXml payload is captured by the lambda and passed to the portal
                // unchanged, with no null or content check on this side.
                return this.callGate.Invoke<Cyledex.AX.Services.Contracts.Licensing.LicenseDataDto>(()=>  _portal.ParseLicense(
                    licenseXml
                ));
            }
            
            

        }
        
    }
    
    
    [DebuggerStepThrough]
    internal sealed class LicenseServicePortal : InfiniteMarshalByRefObject
    {
        readonly ILicenseService _service;
        readonly ExceptionPassThroughFilter _exceptionPassThroughFilter;

        public LicenseServicePortal(ILicenseService service, ExceptionPassThroughFilter exceptionPassThroughFilter)
        {
            this._service = service;
            this._exceptionPassThroughFilter = exceptionPassThroughFilter;

        }
        
    
        [ExcludeFromCodeCoverage]
        public LicenseDataDto ParseLicense(
        	Cyledex.IsolatedServices.Buffers.BinaryPayload licenseXml
        )
        {
            try 
            {
                return this._service.ParseLicense(
                    licenseXml
                );
            }
            catch (Exception exc) when (this._exceptionPassThroughFilter.ShouldWrap(exc))
            {
                // Exceptions the filter selects become an IsolatedServiceInvocationException
                // tagged with ILicenseService and ParseLicense. The rest propagate as thrown,
                // because the when clause is evaluated before any unwinding.
                throw new IsolatedServiceInvocationException("ILicenseService", "ParseLicense", exc);
            }
        }
        
    }
}
