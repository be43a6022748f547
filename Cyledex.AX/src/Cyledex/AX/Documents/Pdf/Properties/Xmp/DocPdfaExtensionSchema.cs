using System;
using System.Collections.Generic;

namespace Cyledex.AX.Documents.Pdf.Properties.Xmp
{
    /// <summary>
    /// Declares one XMP extension schema used by the document.
    /// </summary>
    public sealed record DocPdfaExtensionSchema
    {
        /// <summary>
        /// Schema label.
        /// </summary>
        public string SchemaLabel { get; }

        /// <summary>
        /// Schema namespace URI.
        /// </summary>
        public string NamespaceURI { get; }

        /// <summary>
        /// Preferred namespace prefix.
        /// </summary>
        public string Prefix { get; }

        /// <summary>
        /// Property declarations in this schema.
        /// </summary>
        public List<DocPdfaPropertyDefinition> Properties { get; }
            = new List<DocPdfaPropertyDefinition>();

        /// <summary>
        /// Value type declarations in this schema.
        /// </summary>
        public List<DocPdfaTypeDefinition> Types { get; }
            = new List<DocPdfaTypeDefinition>();

        /// <summary>
        /// Initializes a new <see cref="DocPdfaExtensionSchema"/>.
        /// </summary>
        /// <param name="namespaceUri">Absolute namespace URI.</param>
        /// <param name="prefix">Preferred prefix.</param>
        /// <param name="schemaLabel">Optional schema label.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="namespaceUri"/> or <paramref name="prefix"/> is <see langword="null"/> or empty.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="namespaceUri"/> is not a valid absolute URI with an accepted scheme.
        /// </exception>
        public DocPdfaExtensionSchema(string namespaceUri, string prefix, string schemaLabel)
        {
            // Null and empty both raise ArgumentNullException here, so an empty namespace never
            // reaches the URI check and callers see the same exception type for either case.
            if (string.IsNullOrEmpty(namespaceUri))
            {
                throw new ArgumentNullException(nameof(namespaceUri));
            }
            if (string.IsNullOrEmpty(prefix))
            {
                throw new ArgumentNullException(nameof(prefix));
            }
            // Runs after the null/empty checks, so by this point only a non-empty string that
            // fails parsing or uses an unaccepted scheme raises ArgumentException.
            if (!ValidateNamespaceUri(namespaceUri))
            {
                throw new ArgumentException("The provided namespace URI is not a valid XML namespace.", nameof(namespaceUri));
            }
            // Properties are assigned only after every check passes, so a failed construction
            // never yields a partly set schema; the label may be null.
            NamespaceURI = namespaceUri;
            Prefix = prefix;
            SchemaLabel = schemaLabel;
        }
        private static bool ValidateNamespaceUri(string uri)
        {
            // A whitespace-only namespace passes the constructor's empty check, so it is rejected
            // here instead.
            if (string.IsNullOrWhiteSpace(uri))
            {
                return false;
            }

            // Relative references such as "ns/custom" fail TryCreate with UriKind.Absolute and are
            // rejected.
            if (!Uri.TryCreate(uri, UriKind.Absolute, out Uri parsedUri))
            {
                return false;
            }

            return parsedUri.Scheme == Uri.UriSchemeHttp
                || parsedUri.Scheme == Uri.UriSchemeHttps
                || parsedUri.Scheme == Uri.UriSchemeFtp
                || parsedUri.Scheme == Uri.UriSchemeMailto
                || parsedUri.Scheme == "urn";
        }
    }
}
