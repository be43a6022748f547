using System.Collections.Generic;
using System.Runtime.InteropServices;
using Cyledex.Toolkit.Reporting.Data;
using Cyledex.Toolkit.Reporting.Model.DataObjects;

namespace Cyledex.Toolkit.Reporting.Model
{
    /// <summary>
    /// Represents the hyperlink len - a container that must be wrapped around an <see cref="ITextElement"/>.
    /// The processor wraps the produced hyperlink around the contents added to the compound element by the contained text element.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class HyperlinkElement : CompositeElement
    {
        private BindableResultProvider _dataContextProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="HyperlinkElement"/> class.
        /// </summary>
        /// <param name="id">Element local id.</param>
        public HyperlinkElement(string id)
            : base(id)
        {
        }

        internal HyperlinkElement(HyperlinkElementModel hyperlinkMDO)
            : base(hyperlinkMDO)
        {
        }

        internal override ElementType Type => ElementType.Hyperlink;
        /// <summary>
        /// Cached until OnLoadCompleted or OnCompilationDone clears it.
        /// </summary>
        internal override ResultProvider DataContextProvider
        {
            get
            {
                return _dataContextProvider ??= OwnerTemplate.GetResultProviderFactory().CreateElementBinding(this);
            }
        }

        /// <summary>
        /// Gets the element display information.
        /// </summary>
        /// <value>The element display information.</value>
        public override ElementDisplayInfo DisplayInfo
        {
            get
            {
                string name = Resources.HyperlinkElementDisplayName;
                string description = name + Resources.DisplayInfoArrow +
                           (ValueBinding?.ToDisplayString() ?? Resources.NoBinding) + Resources.DisplayInfoFinishQuote;
                return new ElementDisplayInfo(name, description);
            }
        }

        private protected override void OnLoadCompleted()
        {
            _dataContextProvider = null;
            base.OnLoadCompleted();
        }
        private protected override void OnCompilationDone()
        {
            _dataContextProvider = null;
            base.OnCompilationDone();
        }

        /// <summary>
        /// No validators beyond those of the base class.
        /// </summary>
        private protected override IEnumerable<IValidator> GetValidators()
        {
            return base.GetValidators();
        }

        /// <inheritdoc />
        protected override void OnCopyPropertiesFrom(Element sourceElement)
        {
            // Nothing is copied beyond the base properties, because this element has no fields of
            // its own to copy.
            base.OnCopyPropertiesFrom(sourceElement);
        }
    }
}
