using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Model
{
    public delegate void ModelObjectChangedEventHandler(ModelObject sender, ModelObjectChangedEventArgs e);

    /// <summary>Tells which model object changed and which of its properties.</summary>
    [ComVisible(true)]
    public class ModelObjectChangedEventArgs : EventArgs
    {
        internal ModelObjectChangedEventArgs(ModelObject changedObject, string propertyName)
        {
            ChangedObject = changedObject;
            PropertyName = propertyName;
        }

        public ModelObject ChangedObject { get; }

        public string PropertyName { get; }
    }

    /// <summary>
    /// Base of every object of the template model: it knows its parent and its template, carries
    /// attached properties and validates itself.
    /// </summary>
    [ComVisible(true)]
    public abstract class ModelObject : INotifyPropertyChanged, ICopyableElement, IAttachedPropertyHost
    {
        private ModelObject _parent;
        private IList _ownerCollection;
        private AttachedPropertyBag _attachedPropertyBag;
        private readonly List<IModelObjectList> _childLists = new List<IModelObjectList>();

        private protected ModelObject()
        {
        }

        private protected ModelObject(DataObjects.ModelDataObject mdo)
        {
            AttachedPropertyBag.CopyAllValues(mdo, this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raised on an object when one of its descendants changed.</summary>
        public event ModelObjectChangedEventHandler DescendantChanged;

        /// <summary>Raised on an object when one of its ancestors changed.</summary>
        public event ModelObjectChangedEventHandler AncestorChanged;

        public ModelObject ParentModelObject => _parent;

        public Template OwnerTemplate => this as Template ?? _parent?.OwnerTemplate;

        public bool IsAttachedToTemplate => OwnerTemplate != null;

        /// <summary>The collection this object is in (null when it is in none).</summary>
        public IList OwnerCollection => _ownerCollection;

        /// <summary>The position of this object in <see cref="OwnerCollection"/>, or -1.</summary>
        public int OwnerCollectionIndex => _ownerCollection?.IndexOf(this) ?? -1;

        internal void SetOwnerCollection(IList collection) => _ownerCollection = collection;

        internal void SetParent(ModelObject parent)
        {
            // Told before the parent goes, so the object can still reach the template it leaves.
            if (parent == null && IsAttachedToTemplate)
                NotifyDetached();
            _parent = parent;
            if (parent != null)
            {
                parent.OnChildAdded(this);
                if (IsAttachedToTemplate)
                    NotifyAttached();
            }
        }

        private void NotifyAttached()
        {
            OnAttach();
            foreach (ModelObject child in GetChildren())
                child.NotifyAttached();
        }

        private void NotifyDetached()
        {
            OnDetachedFromTemplate();
            foreach (ModelObject child in GetChildren())
                child.NotifyDetached();
        }

        internal void RegisterChildList(IModelObjectList list) => _childLists.Add(list);

        /// <summary>The model objects this object holds directly.</summary>
        internal IEnumerable<ModelObject> GetChildren() => _childLists.SelectMany(list => list.Cast<ModelObject>());

        internal IEnumerable<ModelObject> GetDescendants()
        {
            foreach (ModelObject child in GetChildren())
            {
                yield return child;
                foreach (ModelObject descendant in child.GetDescendants())
                    yield return descendant;
            }
        }

        internal IEnumerable<ModelObject> GetDescendantsAndSelf() => new[] { this }.Concat(GetDescendants());

        internal IEnumerable<ModelObject> GetAncestors()
        {
            for (ModelObject ancestor = _parent; ancestor != null; ancestor = ancestor._parent)
                yield return ancestor;
        }

        internal T GetAncestor<T>() where T : class => GetAncestors().OfType<T>().FirstOrDefault();

        internal T GetAncestorOrSelf<T>() where T : class => this as T ?? GetAncestor<T>();

        private protected virtual void OnAttach()
        {
            OnAttachedToTemplate();
        }

        private protected virtual void OnAttachedToTemplate()
        {
        }

        private protected virtual void OnDetachedFromTemplate()
        {
        }

        private protected virtual void OnChildAdded(ModelObject child)
        {
        }

        private protected virtual void OnModelObjectRemoved(ModelObject modelObject)
        {
        }

        internal void NotifyRemoved(ModelObject child) => OnModelObjectRemoved(child);

        protected internal void OnPropertyChanged(string propertyName)
        {
            OnPropertyHasChanged(propertyName);
        }

        /// <summary>
        /// Raises PropertyChanged, tells the ancestors and descendants, and marks the template
        /// changed.
        /// </summary>
        protected virtual void OnPropertyHasChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            var args = new ModelObjectChangedEventArgs(this, propertyName);
            foreach (ModelObject ancestor in GetAncestors())
                ancestor.DescendantChanged?.Invoke(ancestor, args);
            foreach (ModelObject descendant in GetDescendants())
                descendant.AncestorChanged?.Invoke(descendant, args);
            OwnerTemplate?.OnTemplateChanged();
        }

        private protected virtual IEnumerable<IValidator> GetValidators()
        {
            return Enumerable.Empty<IValidator>();
        }

        public IEnumerable<BrokenValidationRule> GetBrokenValidationRules()
        {
            return GetBrokenValidationRulesFor(null);
        }

        /// <summary>
        /// Runs the validators for one property (every property when the name is empty) and returns
        /// the rules they find broken.
        /// </summary>
        internal IEnumerable<BrokenValidationRule> GetBrokenValidationRulesFor(string propertyName)
        {
            return GetValidators().SelectMany(v => v.Validate(this, propertyName)).ToList();
        }

        internal T GetAttachedPropertyValue<MO, T>(AttachedProperty<MO, T> attachedProperty) where MO : IAttachedPropertyHost
        {
            return ((IAttachedPropertyHost)this).GetPropertyBag().GetValue(attachedProperty);
        }

        internal void SetAttachedPropertyValue<MO, T>(AttachedProperty<MO, T> attachedProperty, T value) where MO : IAttachedPropertyHost
        {
            ((IAttachedPropertyHost)this).GetPropertyBag().SetValue(attachedProperty, value);
            OnPropertyChanged(attachedProperty.Name);
        }

        AttachedPropertyBag IAttachedPropertyHost.GetPropertyBag() => _attachedPropertyBag ??= new AttachedPropertyBag(this);

        AttachedPropertyBag IAttachedPropertyHost.GetLocalPropertyBag() => _attachedPropertyBag;
    }

    /// <summary>A list of model objects owned by one model object; adding sets the item's parent.</summary>
    [ComVisible(true)]
    public class ModelObjectCollection<T> : ObservableCollection<T>, IModelObjectList where T : ModelObject
    {
        internal ModelObjectCollection(ModelObject owner)
        {
            Owner = owner;
            owner.RegisterChildList(this);
        }

        public ModelObject Owner { get; }

        protected override void InsertItem(int index, T item)
        {
            if (item.ParentModelObject != null)
                throw new Exception($"The {item.GetType().Name} already belongs to another model object.");
            base.InsertItem(index, item);
            item.SetOwnerCollection(this);
            item.SetParent(Owner);
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            item.SetOwnerCollection(null);
            item.SetParent(null);
            Owner.NotifyRemoved(item);
        }

        protected override void SetItem(int index, T item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }

        protected override void ClearItems()
        {
            while (Count > 0)
                RemoveItem(Count - 1);
        }
    }

    [Flags]
    internal enum AttachedPropertyFlags
    {
        None = 0,
        PropagateThroughChildElements = 1,
        All = PropagateThroughChildElements,
    }

    /// <summary>
    /// A property that a module adds to model objects of type <typeparamref name="MO"/> without the
    /// type declaring it; the values live in each object's attached property bag.
    /// </summary>
    internal class AttachedProperty<MO, T> where MO : IAttachedPropertyHost
    {
        private readonly Func<T> _defaultValueFactory;

        internal AttachedProperty(string name, AttachedPropertyFlags flags = AttachedPropertyFlags.None, Func<T> defaultValueFactory = null)
        {
            Name = name;
            Flags = flags;
            _defaultValueFactory = defaultValueFactory;
        }

        public string Name { get; }

        public AttachedPropertyFlags Flags { get; }

        internal T GetDefaultValue() => _defaultValueFactory != null ? _defaultValueFactory() : default;

        public override string ToString() => Name;
    }

    /// <summary>The attached property values of one object.</summary>
    internal sealed class AttachedPropertyBag
    {
        private readonly Dictionary<object, object> _values = new Dictionary<object, object>();

        public AttachedPropertyBag(IAttachedPropertyHost owner)
        {
            Owner = owner;
        }

        public IAttachedPropertyHost Owner { get; }

        public T GetValue<MO, T>(AttachedProperty<MO, T> attachedProperty) where MO : IAttachedPropertyHost
        {
            return _values.TryGetValue(attachedProperty, out object value) ? (T)value : attachedProperty.GetDefaultValue();
        }

        public void SetValue<MO, T>(AttachedProperty<MO, T> attachedProperty, T value) where MO : IAttachedPropertyHost
        {
            _values[attachedProperty] = value;
        }

        /// <summary>Copies every value set on <paramref name="source"/> to <paramref name="target"/>.</summary>
        public static void CopyAllValues(IAttachedPropertyHost source, IAttachedPropertyHost target)
        {
            AttachedPropertyBag sourceBag = source.GetLocalPropertyBag();
            if (sourceBag == null)
                return;
            AttachedPropertyBag targetBag = target.GetPropertyBag();
            foreach (KeyValuePair<object, object> entry in sourceBag._values)
                targetBag._values[entry.Key] = entry.Value;
        }
    }
}
