using Cyledex.AX.Framework.Extensions;

namespace Cyledex.AX.Documents.Pdf.Properties
{
    /// <summary>
    /// Used to define custom PDF (document) document info property.
    /// </summary>
    public class DocPdfCustomProperty : System.IEquatable<DocPdfCustomProperty>
    {
        private string _name;
        private string _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocPdfCustomProperty"/> class.
        /// </summary>
        /// <param name="name">Property name.</param>
        /// <param name="value">Property value.</param>
        /// <exception cref="System.ArgumentNullException">Thrown when <paramref name="name"/> is <c>null</c> or <see cref="string.Empty"/>, or when <paramref name="value"/> is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentException">Thrown if <paramref name="name"/> or <paramref name="value"/> contains null characters, or if <paramref name="name"/> contains control characters or is not well-formed.</exception>
        public DocPdfCustomProperty(string name, string value)
        {
            // The name is checked here and again in the Name setter. The Value setter rejects
            // null, so a null value throws ArgumentNullException.
            name.ThrowIfNullOrWhiteSpace(nameof(name), ".ctor");
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Gets or sets the property name.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Thrown when <paramref name="value"/> is <c>null</c> or <see cref="string.Empty"/>.</exception>
        /// <exception cref="System.ArgumentException">Thrown if <paramref name="value"/> contains null or control characters (other than tab), or is not well-formed.</exception>
        public string Name
        {
            get { return _name; }
            set
            {
                // Whitespace-only names are rejected as well, and they raise ArgumentNullException
                // rather than ArgumentException.
                if (string.IsNullOrWhiteSpace(value))
                {
                    throw new System.ArgumentNullException(nameof(Name), "Custom PDF property name cannot be null or empty.");
                }

                if (value.IndexOf('\0') >= 0)
                {
                    throw new System.ArgumentException(
                        "Custom PDF property name cannot contain null (e.g. '\0') characters.",
                        nameof(Name)
                    );
                }

                foreach (char c in value)
                {
                    if (char.IsControl(c))
                    {
                        // Tab is the only control character allowed; for example "a\tb" is
                        // accepted and "a\nb" is rejected.
                        if (c != '\t') // Tab is allowed
                        {
                            throw new System.ArgumentException("Custom PDF property name contains invalid control characters.", nameof(Name));
                        }
                    }

                    // char.IsControl already treats DEL (127) as a control character, so the check
                    // above rejects it first and this branch is not reached.
                    if (c == 127) // DEL character
                    {
                        throw new System.ArgumentException("Custom PDF property name contains invalid control characters (e.g., DEL character is not allowed in PDF property name).", nameof(Name));
                    }
                }

                // Validate for Unicode (well-formness)
                try
                {
                    // Attempt to encode the name as UTF-8
                    new System.Text.UTF8Encoding(false, throwOnInvalidBytes: true).GetBytes(value);
                }
                catch (System.Exception x)
                {
                    throw new System.ArgumentException("Custom PDF property name is not well-formed.", nameof(Name), x);
                }

                _name = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the property.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Thrown when <paramref name="value"/> is <c>null</c>.</exception>
        public string Value
        {
            get { return _value; }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException(nameof(Value));
                }

                if (value.IndexOf('\0') >= 0)
                {
                    throw new System.ArgumentException(
                        "Custom PDF property value cannot contain null (e.g. '\0') characters.",
                        nameof(Value)
                    );
                }
                _value = value;
            }
        }

        internal static DocPdfCustomProperty FromXml(string key, string value)
        {
            // Accepts keys with or without the leading slash, so "/Author" and "Author" give the
            // same name. Only one slash is removed.
            return new DocPdfCustomProperty(key.StartsWith("/") ? key.Substring(1) : key, value);
        }

        internal string ToXml()
        {
            // Produces the slash-prefixed key form that FromXml strips again, so a name survives
            // the round trip.
            return "/" + _name;
        }

        /// <inheritdoc />
        public bool Equals(DocPdfCustomProperty other)
        {
            if (other is null)
            {
                return false;
            }

            // Equality uses only the name and ignores case and value, so "Client" and "CLIENT" are
            // duplicates even when their values differ.
            return string.Equals(Name, other.Name, System.StringComparison.OrdinalIgnoreCase);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return Equals(obj as DocPdfCustomProperty);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The hash uses the same case-insensitive comparer as Equals so hashed collections
            // agree with it; the null branch is a guard, since the setter rejects null names.
            return Name is null
                ? 0
                : System.StringComparer.OrdinalIgnoreCase.GetHashCode(Name);
        }
    }
}
