/*
 * Provides the behaviour shared by list elements: a value binding that should yield a collection,
 * a render mode, and sort descriptors whose bindings resolve against the current list item. The
 * list item's schema is derived from the value binding's result according to data kind: the .NET
 * collection item type, the XML nodes, or the element type of a list type. That schema is exposed
 * both as the element's providing data context and through the nested ListItemBindingSource. Sort
 * descriptors are rebound whenever the value binding changes and cleared when it is removed, and
 * any change to the collection or to one descriptor is reported as a change of SortDescriptors.
 * Serialization, deserialization and copying carry the descriptors and the render mode.
 */
using Cyledex.Word.AddIn.Model.Data;
using Cyledex.Word.AddIn.Model.Data.Xml;
using Cyledex.Word.AddIn.View.ElementViews;
using Cyledex.Word.AddIn.ViewModel;
using Cyledex.Xml;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;
using Cyledex.ClrTypeSystem.Metadata;
using Cyledex.CyledexTypeSystem.Metadata;

namespace Cyledex.Word.AddIn.Model
{
    internal class ListElementBase<T> : BindableElement<T>, IListElement 
        where T : ListElementBase<T>
    {
        public ListElementBase()
        {
            // The list is created and its change handler attached in the constructor, so
            // descriptors added later during deserialization or copying are already hooked up.
            _sortDescriptors = new SortDescriptorList(this);
            _sortDescriptors.CollectionChanged += SortDescriptors_CollectionChanged;
        }

        public override ElementType Type
        {
            get { return ElementType.List; }
        }

        private ListRenderMode _renderMode;
        public ListRenderMode RenderMode
        {
            get { return _renderMode; }
            set
            {
                if (_renderMode == value)
                    return;
                _renderMode = value;
                OnPropertyChanged("RenderMode");
            }
        }

        private SortDescriptorList _sortDescriptors;
        public SortDescriptorList SortDescriptors
        {
            get { return _sortDescriptors; }
        }

        protected override void OnValueBindingChanged()
        {
            base.OnValueBindingChanged();

            if (ValueBinding != null)
            {
                // Each descriptor keeps its binding path but gets a fresh binding against a new
                // ListItemBindingSource; a descriptor with no binding gets one with an empty path.
                foreach (SortDescriptor item in SortDescriptors)
                {
                    string sourcePath = (item.Binding != null) ? item.Binding.Path : "";
                    item.Binding = BindingManager.GetBinding(this, new ListItemBindingSource(this), sourcePath);
                }
            }
            else
            {
                // Without a value binding there is no list item to sort by, so all descriptors are
                // removed.
                SortDescriptors.Clear();
            }
        }

        protected override void OnSerialize(XElement xElement)
        {
            base.OnSerialize(xElement);

            // The SortDescriptors container element is written even when the list is empty.
            XElement sortDescriptorsElement = xElement.AddElement("SortDescriptors");
            foreach (SortDescriptor item in _sortDescriptors)
            {
                XElement sortDescriptorElement = sortDescriptorsElement.AddElement("SortDescriptor");
                sortDescriptorElement.AddAttribute("SortDirection", (int)item.SortDirection);
                // A descriptor without a binding is written with only its direction.
                if (item.Binding != null)
                    BindingManager.SerializeBinding(sortDescriptorElement, item.Binding, "Binding");
            }

            // Unknown is the default and is omitted; OnDeserialize falls back to Unknown when the
            // attribute is missing.
            if (_renderMode != ListRenderMode.Unknown)
                xElement.AddAttribute("RenderMode", (int)RenderMode);
        }

        protected override void OnDeserialize(XElement xElement)
        {
            base.OnDeserialize(xElement);

            foreach (XElement itemElement in xElement.XPathSelectElements("SortDescriptors/SortDescriptor"))
            {
                SortDescriptor sortDescriptor = new SortDescriptor();
                // The descriptor is added before its properties are set, so the collection handler
                // has already subscribed to its PropertyChanged.
                _sortDescriptors.Add(sortDescriptor);
                // The nullable result is unwrapped with Value, so each stored descriptor is
                // expected to carry a SortDirection attribute, which OnSerialize always writes.
                sortDescriptor.SortDirection = itemElement.GetAttributeEnum<SortDirection>("SortDirection").Value;
                IBinding binding = BindingManager.DeserializeBinding(this, itemElement, "Binding");
                if (binding != null)
                {
                    // The deserialized binding's source is replaced with a list item source for
                    // this element.
                    binding.Source = new ListItemBindingSource(this);
                    sortDescriptor.Binding = binding;
                }
            }

            // This assigns the field directly, bypassing the RenderMode setter and its change
            // notification.
            _renderMode = xElement.GetAttributeEnum<ListRenderMode>("RenderMode") ?? ListRenderMode.Unknown;
        }

        protected override void OnCopyFrom(T sourceElement)
        {
            base.OnCopyFrom(sourceElement);

            // Copies are appended to any descriptors already present. Each binding is copied for
            // this element so it does not refer to the source element, and a null binding stays
            // null.
            foreach (SortDescriptor sd in sourceElement.SortDescriptors)
            {
                _sortDescriptors.Add(new SortDescriptor
                {
                    SortDirection = sd.SortDirection,
                    Binding = (sd.Binding != null) ? sd.Binding.CopyForElement(this) : null
                });
            }
        }

        public SchemaObject GetListItemBindingSourceSchemaObject()
        {
            // Checks run in a fixed order. No binding or no source gives Null. An erroneous source
            // schema gives Erroneous, even before the origin is checked. No origin gives Null. An
            // empty schema gives Valid with only the origin. Otherwise the item schema is computed
            // according to data kind.
            if (ValueBinding == null || ValueBinding.Source == null)
                return SchemaObject.Null;

            if (ValueBinding.Source.SchemaObject.IsErroneous)
                return SchemaObject.Erroneous(ValueBinding.Source.SchemaObject.OriginDataSource, "Binding source is erroneous.");

            if (ValueBinding.Source.SchemaObject.OriginDataSource == null)
                return SchemaObject.Null;

            if (ValueBinding.Source.SchemaObject.IsEmpty)
                return SchemaObject.Valid(ValueBinding.Source.SchemaObject.OriginDataSource);

            switch (ValueBinding.Source.SchemaObject.DataKind)
            {
                case DataKind.DotNetObject:
                    return SchemaObject.Valid(ValueBinding.Source.SchemaObject.OriginDataSource, GetProvidingDataContext_DotNetType());
                case DataKind.Xml:
                    return SchemaObject.Valid(ValueBinding.Source.SchemaObject.OriginDataSource, GetProvidingDataContext_DXS());
                case DataKind.DtsObject:
                    return SchemaObject.Valid(ValueBinding.Source.SchemaObject.OriginDataSource, GetProvidingDataContext_Dts());
                default:
                    // Any data kind other than the three handled above throws.
                    throw new Exception(string.Format("Unsupported data source kind '{0}'", ValueBinding.Source.SchemaObject.DataKind.ToString()));
            }
        }

        public override SchemaObject GetProvidingDataContext()
        {
            return GetListItemBindingSourceSchemaObject();
        }

        private TypeInfo GetProvidingDataContext_DotNetType()
        {
            // Returns the item type for a collection result, and null for an empty or
            // non-collection result.
            SchemaObject result = ValueBinding.GetResult();

            if (result.IsEmpty)
                return null;

            if (result.AsDotNetType().IsCollection)
                return result.AsDotNetType().CollectionItemType;

            return null;
        }

        private IEnumerable<DxsObject> GetProvidingDataContext_DXS()
        {
            SchemaObject result = ValueBinding.GetResult();

            if (result.IsEmpty)
                return null;

            // For XML, the binding result itself, the selected nodes, serves as the item context;
            // no item type is extracted.
            return result.AsDXS();
        }

        private TypeBase GetProvidingDataContext_Dts()
        {
            SchemaObject result = ValueBinding.GetResult();

            if (result.IsEmpty)
                return null;

            // Only list types yield an item type, namely their ElementType; any other type gives
            // null.
            if (result.AsDtsType() is ListTypeBase)
                return ((ListTypeBase)result.AsDtsType()).ElementType;

            return null;
        }

        private void SortDescriptors_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Handlers are removed from descriptors that leave the list and added to those that
            // join it, so only current descriptors report changes.
            if (e.OldItems != null)
            {
                foreach (SortDescriptor sortDescriptor in e.OldItems)
                    sortDescriptor.PropertyChanged -= SortDescriptor_PropertyChanged;
            }

            if (e.NewItems != null)
            {
                foreach (SortDescriptor sortDescriptor in e.NewItems)
                    sortDescriptor.PropertyChanged += SortDescriptor_PropertyChanged;
            }

            OnPropertyChanged("SortDescriptors");
        }

        void SortDescriptor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A property change on any single descriptor is reported as a change of the whole
            // SortDescriptors property.
            OnPropertyChanged("SortDescriptors");
        }

        #region Validation

        protected override void SetValidationRules()
        {
            base.SetValidationRules();
            AddValidationRule("ValueBinding", ValidationRule_ValueBinding);
            AddValidationRule("SortDescriptors", ValidationRule_SortDescriptors);
        }

        /// <summary>
        /// A validation rule checking <see cref="ValueBinding"/>.
        /// </summary>
        private static bool ValidationRule_ValueBinding(T target, ValidationContext context)
        {
            // Unbound elements, and bindings with no source or an empty schema, pass without
            // further checks.
            if (target.Unbound)
                return true;

            if (target.ValueBinding == null ||
                target.ValueBinding.Source == null ||
                target.ValueBinding.Source.SchemaObject.IsEmpty)
            {
                return true;
            }

            switch (target.ValueBinding.DataKind)
            {
                case DataKind.DotNetObject:
                    return ValidationRule_ValueBinding_DotNetObject(target, context);
                case DataKind.Xml:
                    return ValidationRule_ValueBinding_Xml(target, context);
                case DataKind.DtsObject:
                    return ValidationRule_ValueBinding_CyledexObject(target, context);
                default:
                    throw new Exception(
                        string.Format("Unsupported data source kind '{0}'",
                                      target.ValueBinding.DataKind.ToString()));
            }
        }

        private static bool ValidationRule_ValueBinding_DotNetObject(T target, ValidationContext context)
        {
            SchemaObject bindingResult = target.ValueBinding.GetResult();

            // A non-collection result is only a warning; for example, a binding whose result is an
            // integer reports that type's name alongside the IEnumerable requirement.
            if (!bindingResult.AsDotNetType().IsCollection)
            {
                context.Message = string.Format("The 'Value' binding will result in a value of type '{0}'. The 'Value' can only be a collection (any type implementing '{1}').",
                    bindingResult.AsDotNetType().FullName,
                    typeof(IEnumerable));
                context.Severity = Severity.Warning;
                return false;
            }

            return true;
        }

        private static bool ValidationRule_ValueBinding_Xml(T target, ValidationContext context)
        {
            var bindingResult = target.ValueBinding.GetResult();
            // Only the first item is inspected. If it is a DxsValue, the whole result counts as a
            // simple value and fails with an error, while a null or empty result passes.
            if (bindingResult.AsDXS() != null && bindingResult.AsDXS().FirstOrDefault() is DxsValue)
            {
                context.Message = string.Format("The 'Value' binding will result in a simple value of type '{0}'. The result of the binding can only be a list of XML nodes. Simple values are returned when using XPath functions.",
                    bindingResult.AsDXS().First().DataType);
                context.Severity = Severity.Error;
                return false;
            }

            return true;
        }

        private static bool ValidationRule_ValueBinding_CyledexObject(T target, ValidationContext context)
        {
            SchemaObject bindingResult = target.ValueBinding.GetResult();

            // Any result that is not a list type, including a null type, fails with a warning
            // naming the element's type.
            if (!(bindingResult.AsDtsType() is ListTypeBase))
            {
                context.Message = string.Format("'{0}' element can only be bound to a field representing a list of objects.", target.Type);
                context.Severity = Severity.Warning;
                return false;                
            }

            return true;
        }

        /// <summary>
        /// A validation rule checking <see cref="SortDescriptors"/>.
        /// </summary>
        private static bool ValidationRule_SortDescriptors(T target, ValidationContext context)
        {
            if (target.SortDescriptors == null)
                return true;

            // A single invalid descriptor fails the rule, and the message does not say which one.
            if (target.SortDescriptors.Any(sd => !sd.IsValid))
            {
                context.Message = "One of the sort descriptors has errors or warnings";
                context.Severity = Severity.Warning;
                return false;
            }

            return true;
        }

        #endregion

        #region IListElement

        /// <summary>
        /// Binding source that stands for the current item of the owning list. It holds no data of
        /// its own and recomputes its kind and schema from the element on each access.
        /// </summary>
        public class ListItemBindingSource : IElementOwnedBindingSource
        {
            public ListItemBindingSource(IListElement element)
            {
                Element = element;
            }

            public IElement Element { get; private set; }
            public DataKind DataKind
            {
                get
                {
                    // Falls back to DotNetObject when the list has no value binding.
                    return ((IListElement)Element).ValueBinding == null
                               ? DataKind.DotNetObject
                               : ((IListElement)Element).ValueBinding.DataKind;
                }
            }

            public SchemaObject SchemaObject
            {
                get
                {
                    return ((IListElement) Element).GetListItemBindingSourceSchemaObject();
                }
            }

            public string Name
            {
                get { return "Current List Item"; }
            }

            bool IBindingSource.IsDataContext
            {
                get { return true; }
            }

            /// <summary>
            /// The given element must be an IListElement, or the cast throws.
            /// </summary>
            public IElementOwnedBindingSource CopyForElement(IElement element)
            {
                return new ListItemBindingSource((IListElement)element);
            }
        }

        #endregion
    }
}
