/*
 * Caller-side IAzureKeyVaultService. ParseIdentifier, GetSecretValue and SignHash are each wrapped
 * in a closure and run through an IsolatedCallGate against an AzureKeyVaultServicePortal, and
 * their return values come back unchanged. The facade holds only the portal and the gate, both
 * fixed at creation. It does no parsing, caching or validation of its own.
 */
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Reflection;

using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Client;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;


#nullable enable
#pragma warning disable CS1591

namespace Cyledex.AX.Services.Contracts.Security.Azure.KeyVault
{
    [Cyledex.IsolatedServices.ServiceFacade(typeof(global::Cyledex.AX.Services.Contracts.Security.Azure.KeyVault.IAzureKeyVaultService), typeof(global::Cyledex.AX.Services.Contracts.Security.Azure.KeyVault.AzureKeyVaultServicePortal), false)]
    [DebuggerStepThrough]
    internal sealed class AzureKeyVaultServiceFacade : global::Cyledex.AX.Services.Contracts.Security.Azure.KeyVault.IAzureKeyVaultService
    {
        private readonly global::Cyledex.AX.Services.Contracts.Security.Azure.KeyVault.AzureKeyVaultServicePortal _portal;
        private readonly global::Cyledex.IsolatedServices.Client.IsolatedCallGate _callGate;
        
        private AzureKeyVaultServiceFacade(global::Cyledex.AX.Services.Contracts.Security.Azure.KeyVault.AzureKeyVaultServicePortal portal, global::Cyledex.IsolatedServices.Client.IsolatedCallGate callGate)
        {
            _portal = (portal);
            _callGate = (callGate);
        }
        
        /// <summary>
        /// The cast from object makes a wrong portal type fail here with InvalidCastException
        /// rather than on the first call.
        /// </summary>
        [global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
        public static new AzureKeyVaultServiceFacade Create(object portal, global::Cyledex.IsolatedServices.Client.IsolatedCallGate callGate) => new AzureKeyVaultServiceFacade((global::Cyledex.AX.Services.Contracts.Security.Azure.KeyVault.AzureKeyVaultServicePortal)portal, callGate);
    
        
        public global::Cyledex.AX.Services.Contracts.Security.Azure.KeyVault.KeyVaultIdentifierDto ParseIdentifier(string identifierUrl) =>
            _callGate.Invoke(() => _portal.ParseIdentifier(identifierUrl));
        
        /// <summary>
        /// A null version is passed through as is; the facade gives it no meaning of its own.
        /// </summary>
        public string? GetSecretValue(global::Cyledex.AX.Services.Contracts.Security.Azure.KeyVault.KeyVaultConnectionDto connection, string name, string? version) =>
            _callGate.Invoke(() => _portal.GetSecretValue(connection, name, version));
        
        /// <summary>
        /// Digest and algorithm go through unchecked, and the signature bytes come back exactly as
        /// the portal returns them.
        /// </summary>
        public byte[] SignHash(global::Cyledex.AX.Services.Contracts.Security.Azure.KeyVault.KeyVaultConnectionDto connection, string name, string? version, global::Cyledex.AX.Services.Contracts.Security.Azure.KeyVault.KeyVaultSignatureAlgorithm algorithm, byte[] digest) =>
            _callGate.Invoke(() => _portal.SignHash(connection, name, version, algorithm, digest));
    }
}
