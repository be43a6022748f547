/*
 * Service-side endpoint for Key Vault calls: a marshal-by-reference object that owns the real
 * IAzureKeyVaultService. It forwards ParseIdentifier, GetSecretValue and SignHash to that service
 * and returns each result unchanged. Each forward runs in a try whose catch is filtered by
 * ExceptionPassThroughFilter.ShouldWrap. A true result rethrows the error as an
 * IsolatedServiceInvocationException tagged with the interface and method names. A false result
 * leaves the exception uncaught, so it propagates as thrown.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;

using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Client;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;


#nullable enable
#pragma warning disable CS1591

namespace Cyledex.AX.Services.Contracts.Security.Azure.KeyVault
{
    [DebuggerStepThrough]
    internal sealed class AzureKeyVaultServicePortal : Cyledex.IsolatedServices.CrossAppDomainDelegates.InfiniteMarshalByRefObject
    {
        private readonly global::Cyledex.AX.Services.Contracts.Security.Azure.KeyVault.IAzureKeyVaultService _service;
        /// <summary>
        /// Shared by all three methods; its ShouldWrap decision alone chooses between wrapping an
        /// exception and passing it through.
        /// </summary>
        private readonly Cyledex.IsolatedServices.Service.ExceptionPassThroughFilter _exceptionPassThroughFilter;
        
        public AzureKeyVaultServicePortal(global::Cyledex.AX.Services.Contracts.Security.Azure.KeyVault.IAzureKeyVaultService service, Cyledex.IsolatedServices.Service.ExceptionPassThroughFilter exceptionPassThroughFilter)
        {
            _service = (service);
            _exceptionPassThroughFilter = (exceptionPassThroughFilter);
        }
        
        
        [ExcludeFromCodeCoverage]
        public global::Cyledex.AX.Services.Contracts.Security.Azure.KeyVault.KeyVaultIdentifierDto ParseIdentifier(string identifierUrl)
        {
            try
            {
                return _service.ParseIdentifier(identifierUrl);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                // The names here are literals, so a renamed interface member needs the matching
                // text updated.
                throw new IsolatedServiceInvocationException("IAzureKeyVaultService", "ParseIdentifier", ex);
            }
        }
    
        [ExcludeFromCodeCoverage]
        public string? GetSecretValue(global::Cyledex.AX.Services.Contracts.Security.Azure.KeyVault.KeyVaultConnectionDto connection, string name, string? version)
        {
            try
            {
                return _service.GetSecretValue(connection, name, version);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException("IAzureKeyVaultService", "GetSecretValue", ex);
            }
        }
    
        [ExcludeFromCodeCoverage]
        public byte[] SignHash(global::Cyledex.AX.Services.Contracts.Security.Azure.KeyVault.KeyVaultConnectionDto connection, string name, string? version, global::Cyledex.AX.Services.Contracts.Security.Azure.KeyVault.KeyVaultSignatureAlgorithm algorithm, byte[] digest)
        {
            try
            {
                return _service.SignHash(connection, name, version, algorithm, digest);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                // A KeyVaultOperationException from the service reaches the caller with its own
                // type only when ShouldWrap returns false for it.
                throw new IsolatedServiceInvocationException("IAzureKeyVaultService", "SignHash", ex);
            }
        }
    }
}
