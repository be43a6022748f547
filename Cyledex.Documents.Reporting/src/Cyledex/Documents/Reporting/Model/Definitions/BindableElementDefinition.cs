/*
 * Adds a value binding to an element definition: deserialization reads the unbound attribute and
 * loads the binding from the binding/valueBinding child only when the element is bound.
 */
using System.Xml;

namespace Cyledex.Documents.Reporting.Model.Definitions
{
    public abstract class BindableElementDefinition : ElementDefinitionBase
    {
        private BindingDefinition mValueBinding;

        private void SetValueBinding(BindingDefinition value)
        {
            this.mValueBinding = value;
        }

        private bool mUnbound;

        private void SetUnbound(bool value)
        {
            this.mUnbound = value;
        }

        internal BindableElementDefinition(DocumentGenerator ownerDocumentGenerator) : base(ownerDocumentGenerator)
        { }

        public BindingDefinition ValueBinding
        {
            get { return this.mValueBinding; }
        }

        public bool Unbound
        {
            get { return this.mUnbound; }
        }


        protected override void OnDeserialize(System.Xml.XmlElement elementXElement)
        {
            base.OnDeserialize(elementXElement);


            // XmlElement.GetAttribute gives an empty string for a missing attribute, and that text
            // still goes through ParseBool.
            string unbound = elementXElement.GetAttribute(@"unbound");
            this.SetUnbound(XmlAttributes.ParseBool(unbound));

            // ValueBinding stays null for unbound elements and for bound ones without that child,
            // so users of it must check for null.
            if (!this.Unbound)
            {
                this.SetValueBinding(BindingDefinition.LoadFromElement(this.getOwnerDocumentGenerator(), elementXElement, "binding/valueBinding"));
            }
        }
    }
}
