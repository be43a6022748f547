/*
 * Describes a context element that reads nothing beyond what BindableElementDefinition reads: the
 * unbound flag and, when bound, the value binding.
 */
using System.Runtime.InteropServices;
using System.Xml;

namespace Cyledex.Documents.Reporting.Model.Definitions
{
    /// <summary>
    /// Represents an context element definition, part of a background template.
    /// </summary>
    [ComVisible(true)]
    public class ContextElementDefinition : BindableElementDefinition
    {
        internal ContextElementDefinition(DocumentGenerator ownerDocumentGenerator) : base(ownerDocumentGenerator) { }

        internal override ElementType GetElementType()
        {
            return ElementType.Context;
        }

        /// <summary>
        /// Only forwards to the base deserialization; no extra attributes are read.
        /// </summary>
        protected override void OnDeserialize(XmlElement elementXElement)
        {
            base.OnDeserialize(elementXElement);
        }
    }
}
