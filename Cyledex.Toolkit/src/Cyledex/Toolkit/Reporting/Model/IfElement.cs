using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Cyledex.Toolkit.Reporting.Data;
using Cyledex.Toolkit.Reporting.Model.DataObjects;

namespace Cyledex.Toolkit.Reporting.Model
{
    /// <summary>
    /// Represents a conditional element within the template. The content hosted under <see cref="IfElement"/>
    /// controls element is processed only if the binding associated with the element parses a non-null non-empty, non-false value.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class IfElement : CompositeElement, IConditionalElement
    {
        private bool _invert;
        private BindableResultProvider _dataContextProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="IfElement"/> class.
        /// </summary>
        /// <param name="id">Element local id.</param>
        public IfElement(string id)
            : base(id)
        {
        }

        /// <summary>
        /// The flag is set through the property, so a PropertyChanged event can fire while the
        /// element is being loaded.
        /// </summary>
        internal IfElement(IfElementModel ifMDO)
            : base(ifMDO)
        {
            Invert = ifMDO.GetInvert();
        }

        internal override ElementType Type => ElementType.If;

        /// <summary>
        /// Gets or sets a value indicating whether the logic of the <see cref="IfElement"/> element must be inverted 
        /// (content is processed if the binding associated with the element parses to a null, empty or false value.
        /// </summary>
        public bool Invert
        {
            get { return _invert; }
            set
            {
                // Assigning the current value raises no PropertyChanged event.
                if (_invert == value)
                    return;
                _invert = value;

                OnPropertyChanged(nameof(Invert));
            }
        }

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
                string name = Resources.IfElementDisplayName;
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
        private protected override IEnumerable<IValidator> GetValidators()
        {
            return base.GetValidators()
                .Append(new IfElementValidator());
        }

        /// <inheritdoc />
        protected override void OnCopyPropertiesFrom(Element sourceElement)
        {
            base.OnCopyPropertiesFrom(sourceElement);

            // The field is copied directly, so copying Invert raises no PropertyChanged event. The
            // cast throws if the source is not an IfElement.
            var source = (IfElement)sourceElement;
            _invert = source._invert;
        }
    }
}
