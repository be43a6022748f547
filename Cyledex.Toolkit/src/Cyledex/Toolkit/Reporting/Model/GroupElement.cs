/*
 * Implements a repeater element that groups its items by a set of keys held in a collection it
 * owns. Keys come either from code or, when built from a data object, from one GroupByKey per
 * stored key. Any later change to the key collection invalidates this element in the template's
 * dependency graph and raises a GroupByKeys change. The group result provider is built lazily from
 * the template's factory and dropped after load and after compilation, so the next access rebuilds
 * it.
 */
using Cyledex.Toolkit.Reporting.Data;
using Cyledex.Toolkit.Reporting.Data.Hdm;
using Cyledex.Toolkit.Reporting.Model.DataObjects;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Model
{
    /// <summary>
    /// Represents a repeater element (a table, a list, etc) which repeats its contents based on a sequence of
    /// zero or more items, grouping those based on one or more keys.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class GroupElement : RepeaterElement, IDataContextProducingElement
    {
        private readonly GroupByKeyCollection _groupByKeys;
        private GroupResultProvider _dataContextProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupElement"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        public GroupElement(string id)
            : base(id)
        {
            _groupByKeys = new GroupByKeyCollection(this);
            // Subscribed only after the collection exists, so every later add or remove reaches
            // the handler.
            GroupByKeys.CollectionChanged += GroupByKeys_Collection_Changed;
        }

        internal GroupElement(GroupRepeaterElement groupMDO)
            : base(groupMDO)
        {
            _groupByKeys = new GroupByKeyCollection(this);
            // Keys loaded here are added before the handler is subscribed below, so loading
            // triggers no graph invalidation or property-change notifications.
            foreach (var groupByKey in groupMDO.GetDataObjects().Select(value => new GroupByKey(value)))
            {
                GroupByKeys.Add(groupByKey);
            }

            GroupByKeys.CollectionChanged += GroupByKeys_Collection_Changed;
        }

        internal override ElementType Type => ElementType.Group;

        /// <summary>
        /// Gets the group by keys.
        /// </summary>
        public GroupByKeyCollection GroupByKeys => _groupByKeys;

        internal override ResultProvider DataContextProvider
        {
            get
            {
                // Built on first access and cached; this needs OwnerTemplate to be available at
                // that moment.
                return _dataContextProvider ??= OwnerTemplate.GetResultProviderFactory().CreateGroupBinding(this);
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
                string name = Resources.GroupElementDisplayName;
                string description = name + Resources.DisplayInfoArrow +
                           (ValueBinding?.ToDisplayString() ?? Resources.NoBinding) + Resources.DisplayInfoFinishQuote;
                return new ElementDisplayInfo(name, description);
            }
        }

        private protected override void OnLoadCompleted()
        {
            // Clearing the cache makes the next DataContextProvider access build a fresh provider
            // for the loaded state.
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
            // Adds a per-key rule check over GroupByKeys to the inherited validators.
            return base.GetValidators()
                .Append(ChildRuleValidator<GroupElement, GroupByKey>.Create(nameof(GroupByKeys),
                    ResourceStrings2.DecodeString(1197266861),
                    element => element.GroupByKeys));
        }
        private protected override void OnModelObjectRemoved(ModelObject modelObject)
        {
            // A removed GroupByKey is reported as a change of this element's GroupByKeys property.
            if (modelObject is GroupByKey)
                OnPropertyHasChanged(nameof(GroupByKeys));

            base.OnModelObjectRemoved(modelObject);
        }

        private void GroupByKeys_Collection_Changed(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A detached element has no template, so only the notification below is raised.
            if (IsAttachedToTemplate)
                OwnerTemplate.GetResultProviderDependenciesGraphValidator().InvalidateCompositeElement(this);

            OnPropertyHasChanged(nameof(GroupByKeys));
        }

        /// <inheritdoc />
        protected override void OnCopyPropertiesFrom(Element sourceElement)
        {
            base.OnCopyPropertiesFrom(sourceElement);

            // The cast throws InvalidCastException if the source is not a GroupElement.
            var sourceNodeElement = (GroupElement)sourceElement;
            foreach (var sourceKey in sourceNodeElement.GroupByKeys)
            {
                // Each key is cloned deeply so the copy shares no Binding with the source; each
                // Add fires the collection handler.
                var clone = sourceKey.CloneDeep();
                GroupByKeys.Add(clone);
            }
        }
    }
}
