using Cyledex.Toolkit.Reporting.Data.Hdm;
using Cyledex.Toolkit.Reporting.Model.DataObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Model
{
    /// <summary>
    /// Represents a key that is used to group elements of a repeater element.
    /// See: <see cref="GroupElement"/>
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class GroupByKey : ModelObject
    {
        /// <summary>The GroupByKeyCollection this object is in (null when it is in none).</summary>
        public new GroupByKeyCollection OwnerCollection => (GroupByKeyCollection)base.OwnerCollection;

        private string _name;
        private Binding _binding;
        private BindingSite _bindingSite;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupByKey"/> class.
        /// </summary>
        public GroupByKey()
        {
        }

        internal GroupByKey(GroupByBindingModel groupByKeyMDO)
            : base(groupByKeyMDO)
        {
            Name = groupByKeyMDO.Name;
            if (groupByKeyMDO.Binding != null)
                Binding = new Binding(groupByKeyMDO.Binding);
        }

        /// <summary>
        /// The parent is cast to GroupElement, so a key attached under any other parent type fails
        /// the cast; a key with no parent throws the orphan exception instead.
        /// </summary>
        internal GroupElement OwnerElement => (GroupElement)ParentModelObject 
            ?? throw new Exception(Resources.TheGroupByKeyIsOrphan);

        /// <summary>
        /// Gets or sets the <see cref="Binding">binding</see> underlying the key.
        /// </summary>
        public Binding Binding
        {
            get { return _binding; }
            set
            {
                // SetBinding receives the old and new binding together with the change
                // handler, so that a nested change on the binding is raised as a change of this
                // key's Binding property.
                Binding.SetBinding(BindingSite,
                    nameof(Binding),
                    ref _binding,
                    value,
                    Binding_PropertyChanged);
            }
        }

        /// <summary>
        /// Gets or sets key name. This name is used to declare the key in a template's language (.e.g. _.TEAM).
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                    return;
                _name = value;

                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// Created lazily on first use and reused afterwards, so every binding assigned to this key
        /// shares one site.
        /// </summary>
        internal BindingSite BindingSite => _bindingSite ??= new BindingSite(this, BindingSiteKind2.GroupByKeyBinding);

        /// <summary>
        /// The owning element, not the key, is registered with the name router, because the key's
        /// name is declared through the element it groups. Registration happens only once the key
        /// belongs to a template.
        /// </summary>
        private protected override void OnAttach()
        {
            if(IsAttachedToTemplate)
                OwnerTemplate.GetResultProviderDependenciesGraphValidator().InvalidateCompositeElement(OwnerElement);
            
            base.OnAttach();
        }

        private protected override IEnumerable<IValidator> GetValidators()
        {
            return base.GetValidators()
                .Append(new GroupByKeyValidator());
        }

        /// <inheritdoc />
        protected override void OnPropertyHasChanged(string propertyName)
        {
            // A renamed key must be re-registered, or template expressions would keep resolving
            // the old name. Keys that are not attached to a template have no router to update.
            if (propertyName == nameof(Name) && IsAttachedToTemplate)
                OwnerTemplate.GetResultProviderDependenciesGraphValidator().InvalidateGroupByKey(this);

            base.OnPropertyHasChanged(propertyName);
        }

        internal GroupByKey CloneDeep()
        {
            // The binding is deep-copied so that edits to the copy never reach the source key's
            // binding. A null binding stays null.
            return new GroupByKey
            {
                Name = Name,
                Binding = Binding?.CloneDeep()
            };
        }

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // An unbound key, or a binding without a source, shows the "not bound" text. A bound
            // key with a null script shows an empty string.
            string keyBinding = Binding != null && Binding.Source != null
                ? Binding.Script ?? string.Empty
                : Resources.NotBound;

            return keyBinding;
        }

        /// <summary>
        /// Re-raised under the Binding property name so that listeners on the key see changes made
        /// inside its binding.
        /// </summary>
        private void Binding_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(Binding));
        }
    }
}
