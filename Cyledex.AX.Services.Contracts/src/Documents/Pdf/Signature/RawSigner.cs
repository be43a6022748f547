using System;
using System.Reflection;

namespace Cyledex.AX.Services.Contracts.Documents.Pdf.Signature;

/// <summary>
///     A signer that allows for signing of authenticated attributes.
/// </summary>
[Obfuscation(Exclude = true, ApplyToMembers = true)]
internal abstract class RawSigner : MarshalByRefObject
{
        /// <summary>
        ///     Signs authenticated attributes.
        /// </summary>
        /// <param name="authenticatedAttributes">
        ///     The authenticated attributes, DER-encoded.
        /// </param>
        /// <returns>
        ///     The signed authenticated attributes, DER-encoded.
        /// </returns>
        /// <remarks>
        ///     The implementation is expected to select the appropriate
        ///     algorithm for computing the digest of <paramref name="authenticatedAttributes" />.
        /// </remarks>
        public abstract byte[] SignAuthenticatedAttributes(byte[] authenticatedAttributes);

        /// <summary>
        ///     Obtains a lifetime service object to control the lifetime policy
        ///     for this instance.
        /// </summary>
        /// <returns>
        ///     <c>null</c> because it doesn't make sense for
        ///     <see cref="RawSigner" /> to expire.
        /// </returns>
        public override object InitializeLifetimeService()
        {
            // Lease never expires.
            return null;
        }
}
