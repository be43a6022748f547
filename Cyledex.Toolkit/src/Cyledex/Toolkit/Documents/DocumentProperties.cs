using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
	/// Represents the Document Properties.
	/// </summary>
	[ComVisible(true)]
    public class DocumentProperties : DocumentObject
    {
        /// <summary>
        /// The key for the built-in properties value stored through SetValue.
        /// </summary>
        internal static readonly PropertyKey<BuiltInDocumentProperties> BuiltInKey = new PropertyKey<BuiltInDocumentProperties>();

        /// <summary>
        /// Creates a new <see cref="DocumentProperties"/> instance.
        /// </summary>
        public DocumentProperties()
        {
        }

        /// <summary>
        /// Gets the built-in properties.
        /// </summary>
        public BuiltInDocumentProperties BuiltIn
        {
            // The setter is private, so callers cannot swap the built-in properties object.
            get { return GetValue(BuiltInKey); }
            private set { SetValue(BuiltInKey, value); }
        }
    }
}
