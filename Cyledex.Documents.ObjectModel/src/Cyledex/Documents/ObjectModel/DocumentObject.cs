/*
 * Keeps a tree of document objects, together with a per-type registry of property keys whose
 * values each object stores in its own dictionary. Objects join the tree through AddToParent,
 * either directly or from a collection's change handler; it takes over the parent's owner
 * document, records the parent link and child list, notifies the subtree downward and the parent
 * chain upward. SetValue routes each write by the key's kind, so tree-node values become children
 * and reference values are tracked in both directions. Property keys live in static dictionaries
 * guarded by one lock, and each type's flattened key list, base keys included, is built lazily and
 * cached. Cloning creates an instance through a cached parameterless constructor and copies every
 * stored value, deep-cloning children and resolving references by the clone context's mode.
 */
namespace Cyledex.Documents.ObjectModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Threading;

    /// <summary>
    /// Represents a base class for all document objects that form a document object model.
    /// </summary>
    public abstract class DocumentObject : ICloneable
    {
        /// <summary>
        /// Document set on this object and pushed to every descendant by SetOwnerDocument; null
        /// while the object belongs to no document.
        /// </summary>
        private Document _owner;
        /// <summary>
        /// The collection this object was added through, set by AddToCollection and cleared by
        /// RemoveFromParent; it stays null when the object is attached directly, as SetValue does
        /// for tree-node properties.
        /// </summary>
        private IList _in;
        /// <summary>
        /// Children in attach order; created by the first AddToParent call that names this object
        /// as parent, so it is null for an object that never had a child.
        /// </summary>
        private List<DocumentObject> _children;
        /// <summary>
        /// Objects this one points to through reference properties; the same object may appear more
        /// than once, one entry per referencing property.
        /// </summary>
        private List<DocumentObject> _referenced;
        /// <summary>
        /// Reverse side of _referenced, kept on the target: every object that currently holds at
        /// least one reference to this one.
        /// </summary>
        private HashSet<DocumentObject> _referencers;
        /// <summary>
        /// Stored property values by key; created lazily together with _isDirtyProperty in the
        /// private SetValue overload, so both are null or both exist.
        /// </summary>
        private Dictionary<FormatContext, object> _propertyValues;
        /// <summary>
        /// True after a key is written by SetValue, false after ResetValue; the public SetValue
        /// skips a write of an equal value only while the key is marked true.
        /// </summary>
        private Dictionary<FormatContext, bool> _isDirtyProperty;
        /// <summary>
        /// Handlers raised when an ancestor of this object changes, with this object's direct
        /// parent as sender; changed only through AddAncestorChanged and RemoveAncestorChanged.
        /// </summary>
        private EventHandler _ancestorChanged;
        /// <summary>
        /// Handlers raised when a descendant of this object changes, with that descendant as
        /// sender; changed only through AddDescendantChanged and RemoveDescendantChanged.
        /// </summary>
        private EventHandler _descendantChanged;
        /// <summary>
        /// Direct parent; null for a root and after RemoveFromParent.
        /// </summary>
        private DocumentObject _parent;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentObject"/> class.
        /// </summary>
        protected DocumentObject()
        {
        }

        /// <summary>
        /// Gets the document that owns this object.
        /// </summary>
        /// <value>
        /// The document that owns this object.
        /// </value>
        public Document OwnerDocument
        {
            get { return _owner; }
        }

        /// <summary>
        /// Null unless the object was attached through AddToCollection.
        /// </summary>
        internal IList GetContainingList()
        {
            return _in;
        }

        /// <summary>
        /// Every object this one references must already belong to value, otherwise it throws
        /// before anything changes. When the owner really changes, OnOwnerDocumentChanged runs
        /// while _owner still holds the old document; then the new owner is stored and pushed down
        /// the subtree, and each child repeats the reference check against the same document.
        /// Passing the current owner does nothing beyond the check.
        /// </summary>
        internal void SetOwnerDocument(Document value)
        {
            if (_referenced != null)
            {
                foreach (DocumentObject refObj in _referenced)
                {
                    if (refObj.OwnerDocument != value)
                        throw new Exception(string.Format("The object of type '{0}' can not be cloned because it " +
                            "references an object of type '{1}' that does not belong to the parent document tree.",
                            GetType().Name, refObj.GetType().Name));
                }
            }

            if (_owner != value)
            {
                OnOwnerDocumentChanged(_owner, value);

                _owner = value;
                if (_children != null)
                {
                    foreach (DocumentObject child in _children)
                    {
                        child.SetOwnerDocument(_owner);
                    }
                }
            }
        }

        /// <summary>
        /// Subclass hook, called once for each object whose owner changes, before its field is
        /// updated.
        /// </summary>
        internal virtual void OnOwnerDocumentChanged(Document from, Document to)
        {
        }

        /// <summary>
        /// May return null, since the list exists only once a first child was attached.
        /// </summary>
        internal IEnumerable<DocumentObject> GetChildren()
        {
            return _children;
        }

        internal DocumentObject GetParent()
        {
            return _parent;
        }

        private void SetParent(DocumentObject value)
        {
            _parent = value;
        }

        /// <summary>
        /// Called from DocumentObjectCollection when items are added: the collection link is stored
        /// first, then the same checks and notifications as a direct attach run.
        /// </summary>
        internal void AddToCollection(DocumentObject parent, IList collection)
        {
            _in = collection;
            AddToParent(parent);
        }

        /// <summary>
        /// The document check throws whatever throwIfNotOk says; only the already-has-parent case
        /// can return false instead. An object without an owner, or a parent without one, passes
        /// the document check, so a fresh object can go under any parent.
        /// </summary>
        private bool OkToSetParent(DocumentObject parent, bool throwIfNotOk)
        {
            if (OwnerDocument != null && OwnerDocument != parent.OwnerDocument && parent.OwnerDocument != null)
                throw new Exception(string.Format("The object of type '{0}' can not be set as child of the object of " +
                    "type '{1}' because the parent element does not belong to the same document tree.",
                    GetType().Name, parent.GetType().Name));

            if (GetParent() != null)
            {
                if (throwIfNotOk)
                    throw new Exception(string.Format("The object of type '{0}' can not be set as child of the object " +
                        "of type '{1}' because it already has a parent in the tree.", GetType().Name, parent.GetType().Name));

                return false;
            }

            return true;
        }

        /// <summary>
        /// Order: validate, adopt the parent's document when this object has none, link the parent,
        /// then notify. NotifyAncestorChanged walks this object's subtree and
        /// NotifyDescendantChanged climbs through the new parent, so the link must be set first.
        /// The object is appended to the parent's child list only after the notifications, so
        /// handlers running during them do not yet see it among the parent's children.
        /// </summary>
        internal void AddToParent(DocumentObject parent)
        {
            // With throwIfNotOk set it either throws or returns true, so the result needs no
            // check.
            OkToSetParent(parent, true);

            // An object that already has an owner keeps it; the check above ensured it matches the
            // parent's owner when the parent has one. Adopting also checks this object's
            // references and spreads the owner to its subtree.
            if (OwnerDocument == null && parent.OwnerDocument != null)
                SetOwnerDocument(parent.OwnerDocument);

            SetParent(parent);

            OnTreeChanged();
            NotifyAncestorChanged(this);
            NotifyDescendantChanged(this);

            if (parent._children == null)
                parent._children = new List<DocumentObject>();

            parent._children.Add(this);
        }

        /// <summary>
        /// Only the direct parent may detach the object. The link and collection are cleared and
        /// the object leaves the parent's child list before any notification, and only its own
        /// subtree is notified, with null as the changed ancestor. The owner document is left as it
        /// was.
        /// </summary>
        internal void RemoveFromParent(DocumentObject parent)
        {
            if (GetParent() == null)
                throw new Exception(string.Format("The object of type '{0}' can not be removed from the parent element " +
                    "because it has no parent.", GetType().Name));

            if (GetParent() != parent)
                throw new Exception(string.Format("The object of type '{0}' can not be removed from the parent element " +
                   "with different ID.", GetType().Name));

            SetParent(null);
            _in = null;

            parent._children.Remove(this);

            OnTreeChanged();
            NotifyAncestorChanged(null);
        }

        /// <summary>
        /// The target must already be in a document; a referencing object with no owner yet may
        /// point into any document, and SetOwnerDocument later throws if it joins a different one.
        /// Called from SetValue for reference-kind keys.
        /// </summary>
        internal void AddReference(DocumentObject refObj)
        {
            if (refObj.OwnerDocument == null)
            {
                // Styles get a message that names the style.
                if (refObj is Style)
                    throw new Exception(string.Format("The style '{0}' can not be set to the '{1}' element because it " +
                        "does not belong to a document.", ((Style)refObj).Name, GetType().Name));

                throw new Exception(string.Format("The object of type '{0}' can not reference an object of type '{1}' " +
                "because it does not belong to a document.", GetType().Name, refObj.GetType().Name));
            }

            if (OwnerDocument != null && OwnerDocument != refObj.OwnerDocument)
                throw new Exception(string.Format("The object of type '{0}' can not reference an object of type '{1}' " +
                    "because it does not belong to the same document tree.", GetType().Name, refObj.GetType().Name));

            if (_referenced == null)
                _referenced = new List<DocumentObject>();

            // One entry per referencing property, so two properties set to the same object hold
            // two entries and clearing one keeps the other.
            _referenced.Add(refObj);

            // The target's reverse set is a HashSet, so a second property pointing at the same
            // target adds no second entry there.
            if (refObj._referencers == null)
                refObj._referencers = new HashSet<DocumentObject>();

            refObj._referencers.Add(this);
        }

        /// <summary>
        /// Throws when refObj is not referenced at all; otherwise removes a single entry, matching
        /// one property letting go of it.
        /// </summary>
        internal void RemoveReference(DocumentObject refObj)
        {
            if (_referenced == null || !_referenced.Contains(refObj))
                throw new Exception(string.Format("The object of type '{0}' can not stop referencing of object of type " +
                    "'{1}' because it is not currently reference it.", GetType().Name, refObj.GetType().Name));

            _referenced.Remove(refObj);
            // The reverse link set in AddReference is removed once no property references refObj.
            if (!_referenced.Contains(refObj))
                refObj._referencers.Remove(this);
        }

        /// <summary>
        /// Runs the subclass hook first, then notifies this object's subtree and its ancestors,
        /// with this object as the changed one in both directions.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);

            NotifyAncestorChanged(this);
            NotifyDescendantChanged(this);
        }

        /// <summary>
        /// Called when a value of a property has been changed.
        /// </summary>
        /// <param name="propertyName">The name of the property whose value has been changed.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
        }

        /// <summary>
        /// Depth-first over the subtree: this object's hook gets ancestor, then for each child its
        /// _ancestorChanged handlers fire with this object as sender before the recursion into that
        /// child. Example: for A with child B with child C, a call on A runs A's hook, B's handlers
        /// (sender A), B's hook, C's handlers (sender B), then C's hook.
        /// </summary>
        private void NotifyAncestorChanged(DocumentObject ancestor)
        {
            OnAncestorChanged(ancestor);

            if (_children == null)
                return;

            foreach (DocumentObject child in _children)
            {
                if (child._ancestorChanged != null)
                    child._ancestorChanged(this, null);

                child.NotifyAncestorChanged(ancestor);
            }
        }

        /// <summary>
        /// Hook on the attached or detached object itself, called after its parent link changed and
        /// before the change notifications.
        /// </summary>
        internal virtual void OnTreeChanged()
        {
        }

        /// <summary>
        /// Called when the ancestor of this document object has been changed.
        /// </summary>
        /// <param name="changedAncestor">The changed ancestor.</param>
        protected virtual void OnAncestorChanged(DocumentObject changedAncestor)
        {
        }

        /// <summary>
        /// Runs this object's own hook, then climbs the parent chain, nearest parent first: each
        /// ancestor's _descendantChanged handlers fire with this object as sender, followed by that
        /// ancestor's hook, up to the root.
        /// </summary>
        private void NotifyDescendantChanged(DocumentObject descendant)
        {
            OnDescendantChanged(descendant);

            for (DocumentObject current = GetParent(); current != null; current = current.GetParent())
            {
                if (current._descendantChanged != null)
                    current._descendantChanged(this, null);

                current.OnDescendantChanged(descendant);
            }
        }

        /// <summary>
        /// Called when a descendant document object has been changed.
        /// </summary>
        /// <param name="changedDescendant">The changed descendant.</param>
        protected virtual void OnDescendantChanged(DocumentObject changedDescendant)
        {
        }

        /// <summary>
        /// Nearest parent first and root last; empty for a root.
        /// </summary>
        internal List<DocumentObject> GetAncestors()
        {
            var parents = new List<DocumentObject>();

            for (DocumentObject current = GetParent(); current != null; current = current.GetParent())
            {
                parents.Add(current);
            }

            return parents;
        }

        internal T FindAncestorOrSelf<T>() where T : DocumentObject
        {
            if (this is T)
                return (T)this;

            return FindAncestor<T>();
        }

        /// <summary>
        /// Nearest ancestor of type T, this object excluded, or null.
        /// </summary>
        internal T FindAncestor<T>() where T : DocumentObject
        {
            for (DocumentObject current = GetParent(); current != null; current = current.GetParent())
            {
                if (current is T)
                    return (T)current;
            }

            return null;
        }

        /// <summary>
        /// Returns the node on the path from this object that sits directly below the nearest
        /// ancestor of type T; that is this object itself when its parent is a T. Example: for
        /// this, then P, then Q where Q is the first T, the result is P. Null when no ancestor is a
        /// T; the result is cast to Element.
        /// </summary>
        internal Element GetChildBeforeAncestor<T>() where T : DocumentObject
        {
            var child = this;
            for (DocumentObject current = GetParent(); current != null; current = current.GetParent())
            {
                if (current is T)
                    return (Element)child;
                child = current;
            }

            return null;
        }

        internal bool IsSameOrAncestorOf(DocumentObject instance)
        {
            if (this == instance)
                return true;

            return IsAncestorOf(instance);
        }

        /// <summary>
        /// Strict test: the walk starts at instance's parent, so an object is not its own ancestor;
        /// the cost grows with instance's depth.
        /// </summary>
        internal bool IsAncestorOf(DocumentObject instance)
        {
            for (DocumentObject current = instance.GetParent(); current != null; current = current.GetParent())
            {
                if (current == this)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Pre-order depth-first over the whole subtree, this object excluded; a T is collected
        /// even under a parent that is not a T, and the list is empty when there are no children.
        /// </summary>
        internal List<T> GetDescendants<T>() where T : DocumentObject
        {
            var descendants = new List<T>();
            if (_children != null && _children.Count > 0)
                GetDescendants(descendants);

            return descendants;
        }

        /// <summary>
        /// Requires _children to be non-null; both callers check that before calling.
        /// </summary>
        private void GetDescendants<T>(List<T> descendants) where T : DocumentObject
        {
            for (int i = 0; i < _children.Count; i++)
            {
                DocumentObject child = _children[i];

                if (child is T)
                    descendants.Add((T)child);

                if (child._children != null && child._children.Count > 0)
                    child.GetDescendants(descendants);
            }
        }

        /// <summary>
        /// Registers a key with default(P) as its default; the kind is derived as in the next
        /// overload.
        /// </summary>
        internal static PropertyKey<P> CreateProperty<O, P>(Expression<Func<O, P>> propertyLambda) where O : DocumentObject
        {
            return CreateProperty(propertyLambda, default(P));
        }

        internal static PropertyKey<P> CreateProperty<O, P>(Expression<Func<O, P>> propertyLambda,
            P defaultValue) where O : DocumentObject
        {
            // Keys whose value type derives from DocumentObject become tree nodes, attached as
            // children when set; every other type becomes Normal, a plain stored value. Reference,
            // Format and composite kinds have to be named explicitly.
            var propertyKind = typeof(DocumentObject).IsAssignableFrom(typeof(P)) ? PropertyKind.TreeNode : PropertyKind.Normal;

            return CreateProperty(propertyLambda, defaultValue, propertyKind);
        }

        internal static PropertyKey<P> CreateProperty<O, P>(Expression<Func<O, P>> propertyLambda,
            PropertyKind kind) where O : DocumentObject
        {
            return CreateProperty(propertyLambda, default(P), kind);
        }

        internal static PropertyKey<P> CreateProperty<O, P>(Expression<Func<O, P>> propertyLambda,
            P defaultValue, PropertyKind kind) where O : DocumentObject
        {
            return RegisterProperty(propertyLambda, defaultValue, null, kind);
        }

        /// <summary>
        /// The factory gives an unset property a value per object on first read;
        /// DocumentSettings.LayoutOptions, for example, gets a new LayoutOptions that is then
        /// stored and attached as a child.
        /// </summary>
        internal static PropertyKey<P> CreateProperty<O, P>(Expression<Func<O, P>> propertyLambda,
            Func<O, P> defaultValueGetterFunc, PropertyKind kind) where O : DocumentObject
        {
            return RegisterProperty(propertyLambda, default(P), defaultValueGetterFunc, kind);
        }

        /// <summary>
        /// The setter receives the owning object and the proposed value and returns the value
        /// actually stored; the private SetValue runs it on every write.
        /// </summary>
        internal static PropertyKey<P> CreateProperty2<O, P>(Expression<Func<O, P>> propertyLambda,
            Func<O, P, P> valueSetter, PropertyKind kind) where O : DocumentObject
        {
            return RegisterProperty(GetPropertyName(propertyLambda), default(P), null, valueSetter, kind);
        }

        private static PropertyKey<P> RegisterProperty<O, P>(Expression<Func<O, P>> propertyLambda,
            P defaultValue, Func<O, P> defaultValueGetterFunc, PropertyKind kind) where O : DocumentObject
        {
            return RegisterProperty(GetPropertyName(propertyLambda), defaultValue, defaultValueGetterFunc, null, kind);
        }

        /// <summary>
        /// The key joins the set for the declaring type O, and any cached flattened list for O is
        /// dropped so the next GetProperties call rebuilds it.
        /// </summary>
        private static PropertyKey<P> RegisterProperty<O, P>(string propertyName, P defaultValue,
            Func<O, P> defaultValueGetterFunc, Func<O, P, P> valueSetter, PropertyKind kind) where O : DocumentObject
        {
            var prop = new PropertyKey<P>(propertyName, kind, typeof(O), defaultValue, defaultValueGetterFunc, valueSetter);

            // The registries are shared by all documents; the lock keeps documents laid out on
            // different threads at once from corrupting them (two threads filling the same type's
            // list threw "An item with the same key has already been added").
            lock (_sPropertiesLock)
            {
                HashSet<FormatContext> propsForType;
                if (!_sPropertiesByType.TryGetValue(typeof(O), out propsForType))
                {
                    propsForType = new HashSet<FormatContext>();
                    _sPropertiesByType.Add(typeof(O), propsForType);
                }
                propsForType.Add(prop);

                // Both caches for O are removed together so they stay in step.
                if (_sAllPropertiesByType.ContainsKey(typeof(O)))
                {
                    _sAllPropertiesByType.Remove(typeof(O));
                    _sAllPropertyNamesByType.Remove(typeof(O));
                }
            }
            return prop;
        }

        /// <summary>
        /// The lambda body must be a direct property access: (DocumentSettings x) =&gt;
        /// x.DefaultTabWidth yields "DefaultTabWidth", while a field access or a method call throws
        /// ArgumentException.
        /// </summary>
        private static string GetPropertyName<O, P>(Expression<Func<O, P>> propertyLambda)
            where O : DocumentObject
        {
            if (propertyLambda.Body as MemberExpression == null)
                throw new ArgumentException("Invalid expression for Register Property");

            var propInfo = (propertyLambda.Body as MemberExpression).Member as PropertyInfo;
            if (propInfo == null)
                throw new ArgumentException("RegisterProperty: Lambda should point to registered properties only!");

            return propInfo.Name;
        }

        /// <summary>
        /// True once a value is stored on this object, including a factory default that a read has
        /// stored; a default that is only registered never counts.
        /// </summary>
        internal bool HasValue(FormatContext property)
        {
            return _propertyValues != null && _propertyValues.ContainsKey(property);
        }

        /// <summary>
        /// Gets the value of a property.
        /// </summary>
        /// <typeparam name="P">The type of the property.</typeparam>
        /// <param name="prop">The property to get the value of.</param>
        /// <returns>The value of the property.</returns>
        internal P GetValue<P>(PropertyKey<P> prop)
        {
            // With a default factory, the first read stores the factory result through SetValue,
            // so it marks the key dirty, raises the change notifications and, for tree-node keys,
            // attaches the value as a child; later reads return the stored value.
            if (_propertyValues == null || !_propertyValues.ContainsKey(prop))
            {
                if (prop.GetDefaultValueFactory() != null)
                {
                    var defaultValue = (P)prop.GetDefaultValueFactory().DynamicInvoke(this);
                    SetValue(prop, defaultValue);
                }
                else
                {
                    // An unset property reads as the default given when it was registered (for
                    // example DocumentSettings.DefaultTabWidth, 1.27 cm), as the properties'
                    // documentation says; default(P) here made every unset default tab width 0,
                    // so tabs had no width. Keys registered without a default still give default(P).
                    return prop.GetDefaultValue();
                }
            }
            return (P)_propertyValues[prop];
        }

        /// <summary>
        /// Untyped read that stores factory defaults like GetValue, but it passes them straight to
        /// the private SetValue with no old value to detach. A key with neither a stored value nor
        /// a factory reads as null; the registered default comes from GetPropertyDefaultBoxed.
        /// </summary>
        internal object GetObjectValue(FormatContext prop)
        {
            if (_propertyValues == null || !_propertyValues.ContainsKey(prop))
            {
                if (prop.GetDefaultValueFactory() != null)
                {
                    var defaultValue = prop.GetDefaultValueFactory().DynamicInvoke(this);
                    SetValue(prop, null, defaultValue);
                }
                else
                {
                    return null;
                }
            }
            return _propertyValues[prop];
        }

        /// <summary>
        /// Reports false when nothing is stored and no factory applies; otherwise the stored value
        /// is cast to P.
        /// </summary>
        internal bool TryGetValue<P>(PropertyKey<P> prop, out P value)
        {
            object obj;
            if (TryGetObjectValue(prop, out obj))
            {
                value = (P)obj;
                return true;
            }

            value = default(P);
            return false;
        }

        internal bool TryGetObjectValue(FormatContext prop, out object value)
        {
            // A key stored with null counts as set and returns true with a null value.
            if (_propertyValues == null || !_propertyValues.TryGetValue(prop, out value))
            {
                // A composite format group (font, borders, padding) that was never set counts as
                // not set: creating an empty group here would make the writer emit empty elements
                // such as <w:rFonts/> and would change the document while it is being saved.
                if (prop.GetDefaultValueFactory() != null && prop.GetKind() != PropertyKind.CompositeFormatProperty)
                {
                    // Any other factory default is stored here, so this read can change the object
                    // and raise notifications.
                    value = prop.GetDefaultValueFactory().DynamicInvoke(this);
                    SetValue(prop, null, value);
                    return true;
                }
                else
                {
                    value = null;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The default registered for the key, the same for every object.
        /// </summary>
        internal static P GetPropertyDefault<P>(PropertyKey<P> prop)
        {
            return prop.GetDefaultValue();
        }

        internal static object GetPropertyDefaultBoxed(FormatContext prop)
        {
            return prop.GetDefaultValue();
        }

        /// <summary>
        /// Reading the old value first may itself store a factory default. The write is skipped
        /// only when the key is marked dirty and object.Equals finds old and new equal; after
        /// ResetValue, or for a key never written, an equal value is written again and the
        /// notifications fire.
        /// </summary>
        internal void SetValue(FormatContext prop, object value)
        {
            object oldValue = GetObjectValue(prop);
            bool isDirty;
            if (_isDirtyProperty != null && _isDirtyProperty.TryGetValue(prop, out isDirty))
            {
                if (isDirty && object.Equals(oldValue, value))
                {
                    return;
                }
            }
            SetValue(prop, oldValue, value);
        }

        /// <summary>
        /// Routes the write by kind. Detach and attach, or reference bookkeeping, run around the
        /// store so the tree and the reference sets match the stored values; a kind outside those
        /// handled below throws before any notification.
        /// </summary>
        private void SetValue(FormatContext prop, object oldValue, object newValue)
        {
            if (_propertyValues == null)
            {
                _propertyValues = new Dictionary<FormatContext, object>();
                _isDirtyProperty = new Dictionary<FormatContext, bool>();
            }

            // The key's setter may replace the value; it gets this object and the proposed value,
            // not the old one.
            if (prop.GetSetter() != null)
            {
                newValue = prop.GetSetter().DynamicInvoke(this, newValue);
            }

            // Composite format groups are children just like tree nodes: the old value is detached
            // from this object before the new one is stored and attached.
            if (prop.GetKind() == PropertyKind.TreeNode || prop.GetKind() == PropertyKind.CompositeFormatProperty)
            {
                if (oldValue != null)
                    ((DocumentObject)oldValue).RemoveFromParent(this);

                _propertyValues[prop] = newValue;
                _isDirtyProperty[prop] = true;                

                if (newValue != null)
                    ((DocumentObject)newValue).AddToParent(this);
            }
            else if (prop.GetKind() == PropertyKind.Reference)
            {
                // Drops one entry for the old target, then records one for the new target; with
                // the same object as old and new, the count stays the same.
                if (oldValue != null)
                    RemoveReference((DocumentObject)oldValue);

                _propertyValues[prop] = newValue;
                _isDirtyProperty[prop] = true;

                if (newValue != null)
                    AddReference((DocumentObject)newValue);
            }
            else if (prop.GetKind() == PropertyKind.Format)
            {
                // Format and Normal values are stored as they are, with no tree or reference
                // bookkeeping.
                _propertyValues[prop] = newValue;
                _isDirtyProperty[prop] = true;
            }
            else if (prop.GetKind() == PropertyKind.Normal)
            {
                _propertyValues[prop] = newValue;
                _isDirtyProperty[prop] = true;
            }
            else
            {
                throw new Exception(string.Format("Trying to set named value with undefined Category={0}.", prop.GetKind()));
            }

            // Notifies with the name taken at registration, after the value is in place.
            NotifyPropertyChanged(prop.GetPropertyName());
        }

        /// <summary>
        /// Keeps the stored value but clears the dirty mark, so the next SetValue of an equal value
        /// is not skipped; before any value was ever stored the maps do not exist and this does
        /// nothing.
        /// </summary>
        internal void ResetValue(FormatContext prop)
        {
            if (_isDirtyProperty == null)
            {
                return;
            }
            _isDirtyProperty[prop] = false;
        }

        internal static ReadOnlyCollection<FormatContext> GetProperties<O>()
        {
            return GetProperties(typeof(O));
        }

        /// <summary>
        /// Read-through cache under the registry lock; a type's flattened list is built once and
        /// kept until a registration for that type drops it.
        /// </summary>
        internal static ReadOnlyCollection<FormatContext> GetProperties(Type type)
        {
            lock (_sPropertiesLock)
            {
                ReadOnlyCollection<FormatContext> properties;
                if (!_sAllPropertiesByType.TryGetValue(type, out properties))
                {
                    CreateProperties(type);

                    return _sAllPropertiesByType[type];
                }
                return properties;
            }
        }

        /// <summary>
        /// Runs under _sPropertiesLock, taken by GetProperties. It walks from type up its base
        /// chain to object, most derived first: DocumentSettings collects its own keys, then any
        /// registered on DocumentObject, and stops at object. Types without registrations add
        /// nothing.
        /// </summary>
        private static void CreateProperties(Type type)
        {
            var propList = new List<FormatContext>();

            for (Type t = type; t != typeof(object); t = t.BaseType)
            {
                HashSet<FormatContext> propsForType;
                if (_sPropertiesByType.TryGetValue(t, out propsForType))
                    propList.AddRange(propsForType);
            }

            _sAllPropertiesByType.Add(type, new ReadOnlyCollection<FormatContext>(propList));
            _sAllPropertyNamesByType.Add(type, new HashSet<FormatContext>(propList));
        }

        /// <summary>
        /// Forwards to the virtual Clone so subclass overrides also apply through the interface.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Returns a copy of this instance.
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public virtual DocumentObject Clone()
        {
            // With a null context, references in the copy keep pointing at the same objects as in
            // the source.
            return CloneWithContext(null);
        }

        /// <summary>
        /// The new instance enters the forward map before any copying, so references to this object
        /// met later in the same cloning, including from its own descendants, resolve to the copy.
        /// OnCreateCopy runs before the generic property copy.
        /// </summary>
        internal DocumentObject CloneWithContext(CloneContext context)
        {
            var type = GetType();
            var constrInfo = GetDocumentObjectConstructor(type);
            // Needs a parameterless constructor, public or not; GetDocumentObjectConstructor
            // throws otherwise.
            var instance = (DocumentObject)constrInfo.Invoke(null);

            if (context != null)
                context.GetForwardMap().Add(this, instance);

            OnCreateCopy(instance, context);

            CopyProperties(this, instance, context);

            return instance;
        }

        /// <summary>
        /// Keys come from this object's runtime type and values are read from this object, which is
        /// the src that CloneWithContext passes. Unset keys are skipped, so dest keeps its own
        /// defaults, and reading here can store factory defaults on the source. Because dest is new
        /// and has no owner, reference writes only require the target to be in a document.
        /// </summary>
        private void CopyProperties(DocumentObject src, DocumentObject dest, CloneContext context)
        {
            ReadOnlyCollection<FormatContext> properties = GetProperties(GetType());
            for (int i = 0; i < properties.Count; i++)
            {
                FormatContext property = properties[i];

                object val;
                if (!TryGetObjectValue(property, out val))
                    continue;

                if (property.GetKind() == PropertyKind.Reference)
                {
                    // Without a context, or when cloning a subtree, the copy points at the same
                    // referenced object as the source.
                    if (context == null || context.GetCloningMode() == CloneMode.SubTreeCloning)
                    {
                        dest.SetValue(property, val);
                    }
                    else
                    {
                        if (context.GetCloningMode() == CloneMode.DocumentCloning)
                        {
                            DocumentObject newVal;
                            // In document cloning, a referenced object cloned earlier in the same
                            // context is set at once; one not cloned yet (a style referenced before
                            // the style list is copied) is queued and set by the document once the
                            // whole tree is cloned (Document.PerformClonePendingActions).
                            if (!context.GetForwardMap().TryGetValue((DocumentObject)val, out newVal))
                                context.GetPendingReferences().Add(new PendingReference(dest, property, (DocumentObject)val));
                            else
                                dest.SetValue(property, newVal);
                        }
                        else if (context.GetCloningMode() == CloneMode.Importing)
                        {
                            // Importing clones the referenced object through the target document,
                            // passing the same context.
                            DocumentObject newVal = context.GetTargetDocument().CloneObject((DocumentObject)val, context);

                            dest.SetValue(property, newVal);
                        }
                        else
                        {
                            throw new Exception(string.Format("Setting object of unknown type '{0}' while cloning.", context.GetCloningMode()));
                        }
                    }
                }
                else if (property.GetKind() == PropertyKind.TreeNode)
                {
                    // Child nodes are deep-cloned with the same context, so their forward-map
                    // entries and pending references join this cloning.
                    dest.SetValue(property, val == null ? null : ((DocumentObject)val).CloneWithContext(context));
                }
                else if (val is ICloneable)
                {
                    dest.SetValue(property, ((ICloneable)val).Clone());
                }
                else if (val is IDocumentObjectList)
                {
                    // A new collection of the same runtime type is built with dest as owner
                    // through its constructor taking a DocumentObject. For a
                    // DocumentObjectCollection, each cloned item added to it is attached to dest
                    // by the collection's change handler; the collection is then stored on dest.
                    var src2 = (IDocumentObjectList)val;
                    var ctrInfo = GetDocumentObjectCollectionConstructor(src2.GetType());
                    IDocumentObjectList dst2 = (IDocumentObjectList)ctrInfo.Invoke(new object[] { dest });
                    for (int j = 0; j < src2.Count; j++)
                    {
                        dst2.Add(((DocumentObject)src2[j]).CloneWithContext(context));
                    }

                    dest.SetValue(property, dst2);
                }
                else if (val is IValueCollection)
                {
                    // Value collections get a fresh instance of the same type, with the items
                    // copied one by one rather than cloned.
                    var src2 = (IValueCollection)val;
                    var ctrInfo = GetDocumentValueCollectionConstructor(src2.GetType());
                    IValueCollection dst2 = (IValueCollection)ctrInfo.Invoke(null);
                    for (int j = 0; j < src2.Count; j++)
                    {
                        dst2.Add(src2[j]);
                    }

                    dest.SetValue(property, dst2);
                }                
                else
                {
                    // Any other value is stored on the copy as it is.
                    dest.SetValue(property, val);
                }
            }
        }

        /// <summary>
        /// Called on the source with the new instance after its forward-map entry exists and before
        /// properties are copied.
        /// </summary>
        internal virtual void OnCreateCopy(DocumentObject dest, CloneContext context)
        {
        }

        /// <summary>
        /// All three constructor lookups share one cache keyed by type and locked on the cache
        /// itself; a miss looks for a constructor of the required shape, public or not, and throws
        /// when there is none.
        /// </summary>
        private ConstructorInfo GetDocumentObjectConstructor(Type type)
        {
            ConstructorInfo constrInfo;
            lock (_sDocumentObjectConstructorsCache)
            {
                if (!_sDocumentObjectConstructorsCache.TryGetValue(type, out constrInfo))
                {
                    constrInfo = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[0], null);
                    if (constrInfo == null)
                        throw new Exception(string.Format("DocumentObject constructor for type '{0}' not found.", type));

                    _sDocumentObjectConstructorsCache.Add(type, constrInfo);
                }
            }

            return constrInfo;
        }

        /// <summary>
        /// Collections are built with their owner, so the constructor must take exactly one
        /// DocumentObject.
        /// </summary>
        private ConstructorInfo GetDocumentObjectCollectionConstructor(Type type)
        {
            ConstructorInfo constrInfo;
            lock (_sDocumentObjectConstructorsCache)
            {
                if (!_sDocumentObjectConstructorsCache.TryGetValue(type, out constrInfo))
                {
                    constrInfo = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(DocumentObject) }, null);
                    if (constrInfo == null)
                        throw new Exception(string.Format("DocumentObjectCollection constructor for type '{0}' not found.", type));

                    _sDocumentObjectConstructorsCache.Add(type, constrInfo);
                }
            }

            return constrInfo;
        }

        /// <summary>
        /// Value collections are built empty, so a parameterless constructor is required.
        /// </summary>
        private ConstructorInfo GetDocumentValueCollectionConstructor(Type type)
        {
            ConstructorInfo constrInfo;
            lock (_sDocumentObjectConstructorsCache)
            {
                if (!_sDocumentObjectConstructorsCache.TryGetValue(type, out constrInfo))
                {
                    constrInfo = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[0], null);
                    if (constrInfo == null)
                        throw new Exception(string.Format("DocumentValueCollection constructor for type '{0}' not found.", type));

                    _sDocumentObjectConstructorsCache.Add(type, constrInfo);
                }
            }

            return constrInfo;
        }

        /// <summary>
        /// Guards the three property registries below; the constructor cache uses its own lock.
        /// </summary>
        private static readonly object _sPropertiesLock = new object();

        private static readonly Dictionary<Type, ConstructorInfo> _sDocumentObjectConstructorsCache = new Dictionary<Type, ConstructorInfo>();

        /// <summary>
        /// Keys registered directly on each type, without base-type keys.
        /// </summary>
        private static readonly Dictionary<Type, HashSet<FormatContext>> _sPropertiesByType =
                                new Dictionary<Type, HashSet<FormatContext>>();

        /// <summary>
        /// Cached flattened key lists per type, base keys included, built by CreateProperties.
        /// </summary>
        private static readonly Dictionary<Type, ReadOnlyCollection<FormatContext>> _sAllPropertiesByType =
                                new Dictionary<Type, ReadOnlyCollection<FormatContext>>();

        /// <summary>
        /// The same keys as _sAllPropertiesByType, held as a set and built and removed together
        /// with it.
        /// </summary>
        private static readonly Dictionary<Type, HashSet<FormatContext>> _sAllPropertyNamesByType =
                                new Dictionary<Type, HashSet<FormatContext>>();

        /// <summary>
        /// Lock-free add: combines the handler into a snapshot and publishes it with
        /// CompareExchange. If another thread changed the field in the meantime, the returned value
        /// differs from the snapshot and the loop retries from it.
        /// </summary>
        internal void AddAncestorChanged(EventHandler eventHandler)
        {
            EventHandler _ancestorChanged = this._ancestorChanged;
            EventHandler _ancestorChanged2;
            do
            {
                _ancestorChanged2 = _ancestorChanged;
                EventHandler value = (EventHandler)Delegate.Combine(_ancestorChanged2, eventHandler);
                _ancestorChanged = Interlocked.CompareExchange<EventHandler>(ref this._ancestorChanged, value, _ancestorChanged2);
            }
            while (_ancestorChanged != _ancestorChanged2);
        }

        /// <summary>
        /// Same retry loop as AddAncestorChanged; removing a handler that is not subscribed leaves
        /// the delegate unchanged.
        /// </summary>
        internal void RemoveAncestorChanged(EventHandler eventHandler)
        {
            EventHandler _ancestorChanged = this._ancestorChanged;
            EventHandler _ancestorChanged2;
            do
            {
                _ancestorChanged2 = _ancestorChanged;
                EventHandler value = (EventHandler)Delegate.Remove(_ancestorChanged2, eventHandler);
                _ancestorChanged = Interlocked.CompareExchange<EventHandler>(ref this._ancestorChanged, value, _ancestorChanged2);
            }
            while (_ancestorChanged != _ancestorChanged2);
        }

        /// <summary>
        /// Same pattern for the handlers raised by NotifyDescendantChanged.
        /// </summary>
        internal void AddDescendantChanged(EventHandler eventHandler)
        {
            EventHandler _descendantChanged = this._descendantChanged;
            EventHandler _descendantChanged2;
            do
            {
                _descendantChanged2 = _descendantChanged;
                EventHandler value = (EventHandler)Delegate.Combine(_descendantChanged2, eventHandler);
                _descendantChanged = Interlocked.CompareExchange<EventHandler>(ref this._descendantChanged, value, _descendantChanged2);
            }
            while (_descendantChanged != _descendantChanged2);
        }

        /// <summary>
        /// Counterpart of AddDescendantChanged, using Delegate.Remove in the same retry loop.
        /// </summary>
        internal void RemoveDescendantChanged(EventHandler eventHandler)
        {
            EventHandler _descendantChanged = this._descendantChanged;
            EventHandler _descendantChanged2;
            do
            {
                _descendantChanged2 = _descendantChanged;
                EventHandler value = (EventHandler)Delegate.Remove(_descendantChanged2, eventHandler);
                _descendantChanged = Interlocked.CompareExchange<EventHandler>(ref this._descendantChanged, value, _descendantChanged2);
            }
            while (_descendantChanged != _descendantChanged2);
        }
    }
}
