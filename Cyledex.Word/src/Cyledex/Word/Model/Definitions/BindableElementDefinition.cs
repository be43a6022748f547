/*
 * Reads whether a bindable element is unbound and, for bound elements, loads its value binding
 * from the doc:ColumnBinding child. Unbound elements, and bound ones without that child, leave
 * ValueBinding null.
 */
using System.Xml;

namespace Cyledex.Word.Model.Definitions
{
    public abstract class BindableElementDefinition : ElementDefinitionBase
    {
        #region data

        private BindingDefinition _valueBinding;
        private bool _unbound;
        #endregion

        #region public and protected

        internal BindableElementDefinition(DocumentGenerator ownerDocumentGenerator) : base(ownerDocumentGenerator) { }

        /// <summary>
        /// The definition of the value data binding. 
        /// </summary>
        public BindingDefinition ValueBinding
        {
            get { return _valueBinding; }
        }

        private void setIntValueBinding(BindingDefinition value)
        {
            _valueBinding = value;
        }

        /// <summary>
        /// <c>False</c> if the element contains data, or <c>True</c> if it's content is
        /// provided by the user programmatically.
        /// </summary>
        public bool Unbound
        {
            get { return _unbound; }
        }

        private void setIntUnbound(bool value)
        {
            _unbound = value;
        }
        #endregion

        #region base overrides
        /// <summary>
        /// The base class deserializes first, then the unbound attribute is tested with the shared
        /// lookup-value helper. The binding is loaded only for bound elements, so ValueBinding is
        /// null whenever Unbound is true.
        /// </summary>
        protected override void OnDeserialize(XmlElement elementXElement)
        {
            base.OnDeserialize(elementXElement);

            string unbound = elementXElement.GetAttribute("unbound");
            this.setIntUnbound(XmlAttributeHelpers.IsEqualToLookupValue(unbound));

            if (!this.Unbound)
                this.setIntValueBinding(BindingDefinition.Load(this.GetGenerator(), elementXElement, "doc:ColumnBinding"));
        }
        #endregion
    }
}
