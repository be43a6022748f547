using System.Runtime.InteropServices;
using System.Xml;
using Cyledex.Xml;

namespace Cyledex.Documents.Reporting.Model.Definitions
{
    /// <summary>
    /// Represents an bound element definition, part of a background template.
    /// </summary>
    [ComVisible(true)]
    public abstract class BindableElementDefinition : ElementDefinitionBase
    {
        private BindingDefinition _valueBinding;
        private bool _unbound;

        internal BindableElementDefinition(DocumentGenerator ownerDocumentGenerator)
            : base(ownerDocumentGenerator)
        {
        }

        /// <summary>
        /// Gets the value binding definition.
        /// </summary>
        /// <value>The value binding definition.</value>
        public BindingDefinition ValueBinding
        {
            get { return _valueBinding; }
        }

        private void SetValueBinding(BindingDefinition valueBinding)
        {
            _valueBinding = valueBinding;
        }

        /// <summary>
        /// Gets the unbound flag - bindings are either defined with expressions or the binding path is broken.
        /// </summary>
        /// <value>The bound flag.</value>
        public bool Unbound
        {
            get { return _unbound; }
        }

        private void SetUnbound(bool unbound)
        {
            _unbound = unbound;
        }

        protected override void OnDeserialize(XmlElement elementXElement)
        {
            base.OnDeserialize(elementXElement);
            // An absent attribute yields an empty string, which is treated as bound, so a value
            // binding is loaded by default.
            var unbound = elementXElement.GetAttribute("unbound");
            SetUnbound(XmlValueReader.BooleanAttribute(unbound)); // by default value bindings are bound
            if (!Unbound)
            {
                // ValueBinding stays null when the element is unbound or when the binding node is
                // not found.
                SetValueBinding(BindingDefinition.LoadFromXml(GetGenerator(), elementXElement, ResourceStrings.GetString(1626279031)));
            }
        }
    }
}
