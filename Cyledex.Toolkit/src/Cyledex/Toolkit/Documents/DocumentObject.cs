/*
 * Base for every node in a document tree. It stores property values in slots numbered per runtime
 * type, links nodes as parent and child or as non-owning references, and raises change
 * notifications through the tree. Slots are numbered lazily: the first write, or the first request
 * for a type's key list, runs the static constructors up the inheritance chain, so each level's
 * keys take slots after its base type's slots. Writes go from SetValue into SetValueCore, which
 * attaches or references DocumentObject values depending on the key kind and then notifies the
 * object, its subtree and its ancestors. Cloning and deep comparison walk the same merged key list
 * and touch only values that were explicitly set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Base class for all document objects.
    /// </summary>
    [ComVisible(true)]
    public abstract class DocumentObject : ICloneable
    {
        /// <summary>
        /// Set through SetOwnerDocument. Attach copies the parent's document onto an object that
        /// has none, and cloning assigns it before any property is copied.
        /// </summary>
        private Document _ownerDocument;
        /// <summary>
        /// The collection this object sits in. AttachTo sets it and Detach clears it, and
        /// InsertBefore and InsertAfter require it.
        /// </summary>
        private IDocumentObjectCollection _collection;
        /// <summary>
        /// Children in attach order. It is created on the first Attach, so code reading it must
        /// allow null.
        /// </summary>
        private List<DocumentObject> _childObjects;
        /// <summary>
        /// Outgoing non-owning links. The next field holds the mirror set of objects that point
        /// here, and AddReference and RemoveReference keep both sides in step.
        /// </summary>
        private HashSet<DocumentObject> _references;
        private HashSet<DocumentObject> _referencedBy;
        /// <summary>
        /// Parallel arrays indexed by key position, allocated together on the first write and sized
        /// to the property count of the runtime type. A true flag means the value was set
        /// explicitly, even to null. A false flag makes reads fall back to the key's getter or its
        /// default.
        /// </summary>
        private object[] _propValues;
        private bool[] _propValuesBitArray;
        /// <summary>
        /// These handler chains are changed only by the compare-and-swap loops below.
        /// </summary>
        private EventHandler _ancestorChanged;
        private EventHandler _descendantChanged;
        private DocumentObject _parentObject;

        /// <summary>
        /// Guards the one-time static-constructor run per type and the building of merged key
        /// lists.
        /// </summary>
        private static readonly object Lock = new object();
        /// <summary>
        /// One cache shared by the three constructor lookups used in cloning, keyed only by type.
        /// </summary>
        private static readonly Dictionary<Type, ConstructorInfo> CachedConstructors = new Dictionary<Type, ConstructorInfo>();

        /// <summary>
        /// Types whose static constructors GetPropertyCount has already forced.
        /// </summary>
        private static readonly HashSet<Type> RuntimeInitializedTypes = new HashSet<Type>();
        /// <summary>
        /// For each type, the next free slot, which equals its slot count including all base types.
        /// For a base with 3 keys and a subtype declaring 2, the entries read 3 and 5.
        /// </summary>
        private static readonly Dictionary<Type, int> CachedPropertyMaxIndex = new Dictionary<Type, int>();
        /// <summary>
        /// Keys declared by each type alone, without those of its base types.
        /// </summary>
        private static readonly Dictionary<Type, HashSet<FormatOverride>> AddedEntries = new Dictionary<Type, HashSet<FormatOverride>>();
        /// <summary>
        /// Merged key lists per type, holding its own and inherited keys, built lazily by
        /// InitializeAccessors. RegisterProperty drops a type's entry so that it gets rebuilt.
        /// </summary>
        private static readonly Dictionary<Type, ReadOnlyCollection<FormatOverride>> Accessors = new Dictionary<Type, ReadOnlyCollection<FormatOverride>>();
        private static readonly Dictionary<Type, HashSet<FormatOverride>> AccessorDictionary = new Dictionary<Type, HashSet<FormatOverride>>();

        /// <summary>Initializes a new instance of the DocumentObject class.</summary>
        protected DocumentObject()
        {
        }

        #region Events

        /// <summary>
        /// Adds the handler without a lock. It combines the handler into the current chain and
        /// publishes the result only if no other thread replaced the field in the meantime. After a
        /// race, the loop retries with the fresh chain. The three methods below use the same
        /// pattern.
        /// </summary>
        internal void AddAncestorChangedHandler(EventHandler handler)
        {
            EventHandler current = _ancestorChanged;
            EventHandler previous;
            do
            {
                previous = current;
                EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
                current = Interlocked.CompareExchange(ref _ancestorChanged, combined, previous);
            } while (current != previous);
        }

        internal void RemoveAncestorChangedHandler(EventHandler handler)
        {
            EventHandler current = _ancestorChanged;
            EventHandler previous;
            do
            {
                previous = current;
                // Delegate.Remove returns the chain unchanged when the handler is not in it, so
                // removing an unknown handler leaves the field as it was.
                EventHandler remaining = (EventHandler)Delegate.Remove(previous, handler);
                current = Interlocked.CompareExchange(ref _ancestorChanged, remaining, previous);
            } while (current != previous);
        }

        internal void AddDescendantChangedHandler(EventHandler handler)
        {
            EventHandler current = _descendantChanged;
            EventHandler previous;
            do
            {
                previous = current;
                EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
                current = Interlocked.CompareExchange(ref _descendantChanged, combined, previous);
            } while (current != previous);
        }

        internal void RemoveDescendantChangedHandler(EventHandler handler)
        {
            EventHandler current = _descendantChanged;
            EventHandler previous;
            do
            {
                previous = current;
                EventHandler remaining = (EventHandler)Delegate.Remove(previous, handler);
                current = Interlocked.CompareExchange(ref _descendantChanged, remaining, previous);
            } while (current != previous);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the document that owns this instance.
        /// </summary>
        public Document OwnerDocument => _ownerDocument;

        /// <summary>
        /// Null when the object is not held in a collection.
        /// </summary>
        internal IDocumentObjectCollection GetParentList()
        {
            return _collection;
        }

        /// <summary>
        /// Inserting at this object's own index puts the new object in front of it and moves this
        /// one back by one.
        /// </summary>
        internal void InsertBefore(DocumentObject obj)
        {
            // The object must sit in a collection. An object that is free-standing or held by a
            // property has no siblings to insert among.
            if (_collection == null)
                throw new Exception(StringTable.DecodeString(1197358379));

            int index = _collection.IndexOf(this);
            _collection.Insert(index, obj);
        }

        internal void InsertAfter(DocumentObject obj)
        {
            if (_collection == null)
                throw new Exception(StringTable.DecodeString(1197358379));

            // Index plus one places the new object right after this one: with this object at 2,
            // the new one lands at 3.
            int index = _collection.IndexOf(this) + 1;
            _collection.Insert(index, obj);
        }

        /// <summary>
        /// Moves this object and its whole subtree to another document.
        /// </summary>
        internal void SetOwnerDocument(Document owner)
        {
            // This check runs before anything changes, so a failure leaves the owner untouched.
            // Every referenced object must already belong to the new owner, otherwise an exception
            // is thrown.
            if (_references != null)
            {
                foreach (DocumentObject reference in _references)
                {
                    if (reference.OwnerDocument != owner)
                        throw new Exception(string.Format(StringTable.DecodeString(1197358423), GetType().Name,
                            reference.GetType().Name));
                }
            }

            // With the same owner, the hook is not raised and the children are not revisited.
            if (_ownerDocument == owner)
                return;

            // The hook runs before the field changes, so overrides still see the old owner through
            // OwnerDocument.
            OnOwnerDocumentChanged(_ownerDocument, owner);

            _ownerDocument = owner;

            if (_childObjects == null)
                return;

            // Each child receives the new owner recursively and checks its own references in turn.
            foreach (var child in _childObjects)
                child.SetOwnerDocument(_ownerDocument);
        }

        internal virtual void OnOwnerDocumentChanged(Document oldOwner, Document newOwner)
        {
        }

        /// <summary>
        /// May return null when the object never had a child.
        /// </summary>
        internal IEnumerable<DocumentObject> GetChildObjects()
        {
            return _childObjects;
        }

        internal DocumentObject GetParentObject()
        {
            return _parentObject;
        }

        private void SetParentObject(DocumentObject value)
        {
            _parentObject = value;
        }

        internal void AttachTo(DocumentObject parent, IDocumentObjectCollection ownerCollection)
        {
            // The collection is recorded first, so it is known by the time Attach raises
            // notifications.
            _collection = ownerCollection;
            Attach(parent);
        }

        /// <summary>
        /// Returns true when the object is free to be attached. Objects from two different
        /// documents cannot be joined, but either side having no document is accepted. An object
        /// that already has a parent either throws or returns false, depending on throwIfHasParent.
        /// </summary>
        private bool EnsureParenthood(DocumentObject parent, bool throwIfHasParent)
        {
            if (OwnerDocument != null && OwnerDocument != parent.OwnerDocument && parent.OwnerDocument != null)
                throw new Exception(string.Format(StringTable.DecodeString(1197351456), GetType().Name, parent.GetType().Name));

            if (GetParentObject() == null)
                return true;

            if (throwIfHasParent)
                throw new Exception(string.Format(StringTable.DecodeString(1197351886), GetType().Name, parent.GetType().Name));

            return false;
        }

        /// <summary>
        /// Makes this object a child of parent, in a set order. The parent's document is adopted
        /// first so hooks see it, then the structure, ancestor and descendant notifications run.
        /// The object joins the parent's child list last, so the ancestor walk started here reaches
        /// only this object's own subtree.
        /// </summary>
        internal void Attach(DocumentObject parent)
        {
            EnsureParenthood(parent, true);

            // A document already set on this object is kept, since EnsureParenthood has ruled out
            // a conflicting one.
            if (_ownerDocument == null && parent._ownerDocument != null)
                SetOwnerDocument(parent._ownerDocument);

            SetParentObject(parent);

            OnStructureChanged();
            NotifyAncestorChanged(this);
            NotifyDescendantChanged(this, parent);

            // The parent's child list is created on its first child.
            if (parent._childObjects == null)
                parent._childObjects = new List<DocumentObject>();

            parent._childObjects.Add(this);
        }

        /// <summary>
        /// Reverses Attach. Parent must be the current parent, otherwise an exception is thrown.
        /// The detached object keeps its owner document.
        /// </summary>
        internal void Detach(DocumentObject parent)
        {
            if (GetParentObject() == null)
                throw new Exception(string.Format(StringTable.DecodeString(1197351782), GetType().Name));

            if (GetParentObject() != parent)
                throw new Exception(string.Format(StringTable.DecodeString(1197351048), GetType().Name));

            SetParentObject(null);
            _collection = null;

            // The object leaves the list before the notifications run, so the parent's hooks
            // already see the new structure.
            parent._childObjects.Remove(this);

            OnStructureChanged();
            NotifyAncestorChanged(this);
            NotifyDescendantChanged(this, parent);
        }

        /// <summary>
        /// Records a non-owning link from this object to reference, in both directions. A duplicate
        /// link throws, and the target must already belong to a document; a Style target gets its
        /// own message built from its name. If this object has a document, it must match the
        /// target's. An object without a document may still reference one that has one.
        /// </summary>
        internal void AddReference(DocumentObject reference)
        {
            if (_references != null && _references.Contains(reference))
                throw new Exception(string.Format(StringTable.DecodeString(1197350953), GetType().Name, reference.GetType().Name));

            if (reference._ownerDocument == null)
            {
                if (reference is Style)
                    throw new Exception(string.Format(StringTable.DecodeString(1197351038), ((Style)reference).Name, GetType().Name));
                throw new Exception(string.Format(StringTable.DecodeString(1197351223), GetType().Name, reference.GetType().Name));
            }

            if (OwnerDocument != null && OwnerDocument != reference.OwnerDocument)
                throw new Exception(string.Format(StringTable.DecodeString(1197352623), GetType().Name, reference.GetType().Name));
            if (_references == null)
                _references = new HashSet<DocumentObject>();
            _references.Add(reference);

            if (reference._referencedBy == null)
                reference._referencedBy = new HashSet<DocumentObject>();
            reference._referencedBy.Add(this);
        }

        internal void RemoveReference(DocumentObject reference)
        {
            // The message is built up front because both failure cases throw it.
            string msg = string.Format(StringTable.DecodeString(1197352665), GetType().Name, reference.GetType().Name);

            if (_references == null)
                throw new Exception(msg);
            if (!_references.Contains(reference))
                throw new Exception(msg);

            // Both directions are undone, so the target no longer lists this object among those
            // referencing it.
            _references.Remove(reference);
            reference._referencedBy.Remove(this);
        }

        /// <summary>
        /// Runs this object's hook first, then notifies down the subtree, then up the ancestor
        /// chain.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName, object oldValue)
        {
            OnPropertyChanged(propertyName, oldValue);
            NotifyAncestorChanged(this);

            NotifyDescendantChanged(this, GetParentObject());
        }

        /// <summary>
        /// Called after a property has changed.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <param name="oldValue">The value of the changed property before the change.</param>
        protected virtual void OnPropertyChanged(string propertyName, object oldValue)
        {
        }

        /// <summary>
        /// Depth-first walk of the subtree below this object. Each child's handler receives its
        /// direct parent as sender, while every OnAncestorChanged call receives the object where
        /// the change began.
        /// </summary>
        private void NotifyAncestorChanged(DocumentObject changedAncestor)
        {
            OnAncestorChanged(changedAncestor);

            if (_childObjects == null)
                return;

            foreach (DocumentObject o in _childObjects)
            {
                if (o._ancestorChanged != null)
                    o._ancestorChanged(this, null);

                o.NotifyAncestorChanged(changedAncestor);
            }
        }

        internal virtual void OnStructureChanged()
        {
        }

        /// <summary>
        /// Provides a generic way for descendants to handle change notifications of their ancestors.
        /// </summary>
        /// <param name="changedAncestor">The ancestor that has changed.</param>
        protected virtual void OnAncestorChanged(DocumentObject changedAncestor)
        {
        }

        /// <summary>
        /// Calls the hook on the changed object, then walks up the chain from startingAncestor,
        /// raising ancestor handlers with this object as sender and calling their
        /// OnDescendantChanged. With a null startingAncestor, only the changed object's own hook
        /// runs.
        /// </summary>
        private void NotifyDescendantChanged(DocumentObject changedDescendant, DocumentObject startingAncestor)
        {
            OnDescendantChanged(changedDescendant);

            DocumentObject parent = startingAncestor;
            while (parent != null)
            {
                if (parent._descendantChanged != null)
                    parent._descendantChanged(this, null);

                parent.OnDescendantChanged(changedDescendant);

                parent = startingAncestor;
                if (startingAncestor != null)
                    startingAncestor = startingAncestor.GetParentObject();
            }
        }

        /// <summary>
        /// Provides a generic way for ancestors to handle change notifications of their descendants.
        /// </summary>
        /// <param name="changedDescendant">The descendant that has changed.</param>
        protected virtual void OnDescendantChanged(DocumentObject changedDescendant)
        {
        }

        internal List<DocumentObject> GetAncestors()
        {
            var hierarchy = new List<DocumentObject>();

            // Nearest parent first, root last. The list is empty for an unattached object.
            for (DocumentObject owner = GetParentObject(); owner != null; owner = owner.GetParentObject())
                hierarchy.Add(owner);

            return hierarchy;
        }

        /// <summary>
        /// Gets a value of type <typeparamref name="T"/> representing the ownership chain of the document object.
        /// </summary>
        /// <typeparam name="T">The type of the ancestor to find in the ownership chain.</typeparam>
        /// <returns>The value or <c>null</c> if ancestor of type T is not present in the ownership chain.</returns>
        public T GetAncestorOrSelf<T>() where T : DocumentObject
        {
            if (this is T ownerT)
                return ownerT;

            return GetAncestor<T>();
        }

        /// <summary>
        /// Gets a value of type <typeparamref name="T"/> representing the ownership chain of the document object.
        /// </summary>
        /// <typeparam name="T">The type of the ancestor to find in the ownership chain.</typeparam>
        /// <returns>The value or <c>null</c> if ancestor of type T is not present in the ownership chain.</returns>
        public T GetAncestor<T>() where T : DocumentObject
        {
            // Returns the nearest match. A T found further up is not reached once a closer one
            // matches.
            for (DocumentObject owner = GetParentObject(); owner != null; owner = owner.GetParentObject())
            {
                if (owner is T ownerT)
                    return ownerT;
            }

            return default(T);
        }

        /// <summary>
        /// Finds the first ancestor of type T and returns the node on the path just below it. For a
        /// chain this → p → s with s of type T, it returns p, and called on p it returns p itself.
        /// Returns null when no ancestor is of type T. The result is cast to Element, so any other
        /// type in that position throws InvalidCastException.
        /// </summary>
        internal Element GetChildBelowAncestor<T>()
            where T : DocumentObject
        {
            DocumentObject previousObject = this;

            for (DocumentObject owner = GetParentObject(); owner != null; owner = owner.GetParentObject())
            {
                if (owner is T)
                    return (Element)previousObject;

                previousObject = owner;
            }

            return null;
        }

        /// <summary>
        /// IsAncestorOf walks da's parent chain, so it is false for da itself; this method adds the
        /// self case.
        /// </summary>
        internal bool IsAncestorOrSelfOf(DocumentObject da)
        {
            return this == da || IsAncestorOf(da);
        }

        internal bool IsAncestorOf(DocumentObject da)
        {
            for (DocumentObject owner = da.GetParentObject(); owner != null; owner = owner.GetParentObject())
            {
                if (owner == this)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Pre-order: each node comes before its children, siblings follow attach order, and this
        /// object comes first when it matches T.
        /// </summary>
        internal List<T> GetDescendantsOrSelf<T>()
            where T : DocumentObject
        {
            var elements = new List<T>();

            if (this is T t)
                elements.Add(t);

            if (_childObjects != null && _childObjects.Count > 0)
                CollectDescendants(elements);

            return elements;
        }

        internal List<T> GetDescendants<T>()
            where T : DocumentObject
        {
            var elements = new List<T>();

            if (_childObjects != null && _childObjects.Count > 0)
                CollectDescendants(elements);

            return elements;
        }

        /// <summary>
        /// Every node is searched below, whether or not it matches T. Recursion enters only nodes
        /// that have children.
        /// </summary>
        private void CollectDescendants<T>(List<T> elements)
            where T : DocumentObject
        {
            for (int i = 0; i < _childObjects.Count; i++)
            {
                DocumentObject docObj = _childObjects[i];

                if (docObj is T doBuff)
                    elements.Add(doBuff);

                if (docObj._childObjects != null && docObj._childObjects.Count > 0)
                    docObj.CollectDescendants(elements);
            }
        }

        /// <summary>
        /// Registers a key for type O together with its default, coercion, validation, kind and
        /// options. The key takes O's next free slot, after all slots of O's base types, and joins
        /// O's own key set. If O's merged key list was already built, it is dropped so the next
        /// GetProperties call rebuilds it with the new key.
        /// </summary>
        private static PropertyKey<P> RegisterProperty<O, P>(
            string propertyName,
            P defaultValue,
            Func<O, P> coerce,
            Func<O, P, P> validate,
            PropertyKind valueType,
            PropertyOptions options)
            where O : DocumentObject
        {
            if (!AddedEntries.TryGetValue(typeof(O), out HashSet<FormatOverride> accessors))
            {
                accessors = new HashSet<FormatOverride>();
                AddedEntries.Add(typeof(O), accessors);
            }

            PropertyKey<P> propertyAccessor = new PropertyKey<P>(AllocatePropertyIndex(typeof(O)), propertyName, valueType, options, typeof(O), defaultValue, coerce, validate);
            accessors.Add(propertyAccessor);

            if (Accessors.ContainsKey(typeof(O)))
            {
                Accessors.Remove(typeof(O));
                AccessorDictionary.Remove(typeof(O));
            }

            return propertyAccessor;
        }

        /// <summary>
        /// Hands out the type's next free slot and advances the counter by one: next free 4 returns
        /// 4 and stores 5.
        /// </summary>
        private static int AllocatePropertyIndex(Type tDocumentObjectModel)
        {
            int index = GetFirstPropertyIndex(tDocumentObjectModel);
            CachedPropertyMaxIndex[tDocumentObjectModel] = index + 1;
            return index;
        }

        /// <summary>
        /// Returns a type's next free slot and initializes the type on the first request. The base
        /// type's static constructors run first so the base count is final, and the type starts
        /// numbering where its base ends. The count is cached before RegisterDeclaredKeys runs, so
        /// the allocations it makes come back here and find the entry instead of recursing.
        /// </summary>
        private static int GetFirstPropertyIndex(Type tDocumentObjectModel)
        {
            if (!CachedPropertyMaxIndex.TryGetValue(tDocumentObjectModel, out int index))
            {
                if (tDocumentObjectModel != typeof(DocumentObject))
                {
                    RunClassConstructors(tDocumentObjectModel.BaseType);
                    if (!CachedPropertyMaxIndex.TryGetValue(tDocumentObjectModel.BaseType, out index))
                        index = 0;
                }
                else
                    index = 0;
                CachedPropertyMaxIndex[tDocumentObjectModel] = index;
                RegisterDeclaredKeys(tDocumentObjectModel);
            }
            return index;
        }

        /// <summary>
        /// Keys made by field initializers know no owner; each takes the next slot of the type that
        /// declares it.
        /// </summary>
        private static void RegisterDeclaredKeys(Type type)
        {
            // Looks only at static fields declared on this very type, so a base type's keys are
            // not renumbered under a subtype. Fields holding other values, and keys whose position
            // is already non-negative, are skipped. Each remaining key receives the type, a new
            // slot and the field's name.
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!(field.GetValue(null) is FormatOverride key) || key.GetPosition() >= 0)
                    continue;
                ((IRegistrableKey)key).Register(type, AllocatePropertyIndex(type), field.Name);
                if (!AddedEntries.TryGetValue(type, out HashSet<FormatOverride> accessors))
                    AddedEntries.Add(type, accessors = new HashSet<FormatOverride>());
                accessors.Add(key);
            }
        }

        /// <summary>
        /// Returns a type's slot count including its base types. The first call per type forces its
        /// static constructors under the lock, and the second check inside lets only one of two
        /// racing threads do it.
        /// </summary>
        private static int GetPropertyCount(Type tDocumentObjectModel)
        {
            if (!RuntimeInitializedTypes.Contains(tDocumentObjectModel))
            {
                lock (Lock)
                {
                    if (!RuntimeInitializedTypes.Contains(tDocumentObjectModel))
                    {
                        RunClassConstructors(tDocumentObjectModel);
                        RuntimeInitializedTypes.Add(tDocumentObjectModel);
                    }
                }
            }
            return CachedPropertyMaxIndex[tDocumentObjectModel];
        }

        /// <summary>
        /// Recurses to the highest DocumentObject base first, so static constructors and slot
        /// numbering run from base to derived. RunClassConstructor runs a static constructor at
        /// most once. GetFirstPropertyIndex then numbers any keys the constructor left without a
        /// slot.
        /// </summary>
        private static void RunClassConstructors(Type tDocumentObjectModel)
        {
            // Runs any type constructor on the DocumentObject subtype hierarchy.
            if (typeof(DocumentObject).IsAssignableFrom(tDocumentObjectModel.BaseType))
                RunClassConstructors(tDocumentObjectModel.BaseType);

            RuntimeHelpers.RunClassConstructor(tDocumentObjectModel.TypeHandle);

            GetFirstPropertyIndex(tDocumentObjectModel);
        }

        /// <summary>
        /// Accepts only a lambda whose body is a property access: x =&gt; x.Name yields "Name". A
        /// field, a method call or a boxed or converted body throws ArgumentException.
        /// </summary>
        private static string GetPropertyName<O, P>(Expression<Func<O, P>> expression)
            where O : DocumentObject
        {
            if (!(expression.Body is MemberExpression memberExpression))
                throw new ArgumentException(StringTable.DecodeString(1197352559));

            PropertyInfo memberProperty = memberExpression.Member as PropertyInfo;
            if (memberProperty == null)
                throw new ArgumentException(StringTable.DecodeString(1197352868));
            return memberProperty.Name;
        }

        internal bool IsValueSet(FormatOverride accessor)
        {
            // False for an object that has never been written to.
            return _propValuesBitArray != null && _propValuesBitArray[accessor.GetPosition()];
        }

        /// <summary>
        /// Tries three sources in order. An explicitly set value wins. Otherwise, a key with a
        /// getter has its value computed and stored through SetValue, which applies the key's
        /// setter and raises change notifications, so the stored result is returned. Otherwise the
        /// key's default is returned without being stored.
        /// </summary>
        internal P GetValue<P>(PropertyKey<P> accessor)
        {
            if (_propValuesBitArray != null && _propValuesBitArray[accessor.GetPosition()])
                return (P)_propValues[accessor.GetPosition()];
            
            if (accessor.GetGetter() != null)
            {
                P value = (P)accessor.GetGetter().DynamicInvoke(this);
                SetValue(accessor, value);
                return (P)_propValues[accessor.GetPosition()];
            }

            return accessor.GetValue();
        }

        /// <summary>
        /// Reads an owned format; an unset one is created and stored on first read, so settings made
        /// through the returned object stick.
        /// </summary>
        internal P GetOrCreate<P>(PropertyKey<P> accessor) where P : DocumentObject, new()
        {
            P value = GetValue(accessor);
            // A null that was explicitly stored is replaced as well, not only an unset slot.
            if (value == null)
                SetValue(accessor, value = new P());
            return value;
        }

        /// <summary>
        /// Untyped form of the generic read. A computed value is stored through SetValueCore with
        /// no old value, which skips the equality check in SetValue.
        /// </summary>
        internal object GetValue(FormatOverride accessor)
        {
            if (_propValuesBitArray != null && _propValuesBitArray[accessor.GetPosition()])
                return _propValues[accessor.GetPosition()];

            if (accessor.GetGetter() != null)
            {
                object value = accessor.GetGetter().DynamicInvoke(this);
                this.SetValueCore(accessor, null, value);
                return _propValues[accessor.GetPosition()];
            }

            return accessor.GetDefaultValue();
        }

        /// <summary>
        /// Reports whether the value was set explicitly. When it was not, value still receives the
        /// key's default, never a getter result.
        /// </summary>
        internal bool TryGetValue3<P>(PropertyKey<P> accessor, out P value)
        {
            if (TryGetValue2(accessor, out object ovalue))
            {
                value = (P)ovalue;
                return true;
            }

            value = accessor.GetValue();
            return false;
        }

        /// <summary>
        /// Never consults getters or defaults. An explicitly set null returns true with a null
        /// value.
        /// </summary>
        internal bool TryGetValue2(FormatOverride accessor, out object value)
        {
            if (_propValuesBitArray == null || !_propValuesBitArray[accessor.GetPosition()])
            {
                value = null;
                return false;
            }

            value = _propValues[accessor.GetPosition()];
            return true;
        }

        /// <summary>
        /// Unlike GetValue, an unset value with a getter is neither computed nor stored.
        /// </summary>
        internal P GetValueOrDefault<P>(PropertyKey<P> accessor)
        {
            if (TryGetValue2(accessor, out object value))
                return (P)value;

            return accessor.GetValue();
        }

        internal static P GetDefaultValue<P>(PropertyKey<P> accessor)
        {
            return accessor.GetValue();
        }

        internal static object GetDefaultValue(FormatOverride accessor)
        {
            return accessor.GetDefaultValue();
        }

        /// <summary>
        /// Writing a value equal to the explicitly set one does nothing and raises no notification.
        /// Equality is object.Equals, so two byte arrays with the same contents count as different.
        /// A write over an unset slot proceeds with the default as the old value.
        /// </summary>
        internal void SetValue(FormatOverride accessor, object value)
        {
            object oldVal;
            if (_propValuesBitArray != null && _propValuesBitArray[accessor.GetPosition()])
            {
                oldVal = GetValue(accessor);
                if (Equals(oldVal, value))
                    return;
            }
            else
            {
                oldVal = accessor.GetDefaultValue();
            }

            SetValueCore(accessor, oldVal, value);
        }
        
        /// <summary>
        /// Stores the value, keeps tree and reference links in step, and raises notifications. The
        /// arrays are sized from the runtime type, so they cover the keys of every base type.
        /// </summary>
        private void SetValueCore(FormatOverride accessor, object oldVal, object value)
        {
            if (_propValues == null)
            {
                int size = GetPropertyCount(GetType());
                _propValuesBitArray = new bool[size];
                _propValues = new object[size];
            }

            // A key's setter may replace the value, and the replacement is what gets stored,
            // attached or referenced.
            if (accessor.GetSetter() != null)
                value = accessor.GetSetter().DynamicInvoke(this, value);
            
            // For owned values, the old value is detached from this object before the new one is
            // attached, so a child has at most one parent.
            if (accessor.GetKind() == PropertyKind.TreeNode || accessor.GetKind() == PropertyKind.CompositeFormatProperty)
            {
                if (oldVal != null)
                    ((DocumentObject)oldVal).Detach(this);

                _propValues[accessor.GetPosition()] = value;
                _propValuesBitArray[accessor.GetPosition()] = true;

                if (value != null)
                    ((DocumentObject)value).Attach(this);
            }
            else if (accessor.GetKind() == PropertyKind.Reference)
            {
                if (oldVal != null)
                    RemoveReference((DocumentObject)oldVal);

                _propValues[accessor.GetPosition()] = value;
                _propValuesBitArray[accessor.GetPosition()] = true;

                if (value != null)
                    AddReference((DocumentObject)value);
            }
            else if (accessor.GetKind() == PropertyKind.Normal)
            {
                _propValues[accessor.GetPosition()] = value;
                _propValuesBitArray[accessor.GetPosition()] = true;
            }
            else
            {
                throw new Exception(string.Format(StringTable.DecodeString(1197352957), accessor.GetKind()));
            }

            // The notification carries the old value, which for an unset slot is the key's
            // default.
            NotifyPropertyChanged(accessor.GetLabel(), oldVal);
        }

        /// <summary>
        /// Clears (resets to the default value) the value of the property identified by the given expression.
        /// </summary>
        /// <typeparam name="O">Object type for clearing the property. The CLR property must be a member of this type.</typeparam>
        /// <typeparam name="P">Type of the property.</typeparam>
        /// <param name="propertySelector">Expression pointing to a <see cref="DocumentObject"/> CLR property.</param>
        public void ClearValue<O, P>(Expression<Func<O, P>> propertySelector)
            where O : DocumentObject
        {
            // Called as ClearValue<X, string>(x => x.Name), it looks the key up by the property
            // name and unsets it.
            FormatOverride accessor = FindProperty(propertySelector);
            ResetValue(accessor);
        }

        /// <summary>
        /// Only the flag is cleared. The slot keeps its object, its attachment or reference links
        /// stay, and no change is notified. Later reads fall back to the getter or the default.
        /// </summary>
        internal void ResetValue(FormatOverride accessor)
        {
            if (_propValuesBitArray == null)
                return;
            _propValuesBitArray[accessor.GetPosition()] = false;
        }

        private FormatOverride FindProperty<O, P>(Expression<Func<O, P>> propertyExpression)
            where O : DocumentObject
        {
            string propertyName = GetPropertyName(propertyExpression);

            // Searches the merged list of O and its base types and takes the first key whose label
            // matches.
            FormatOverride accessor = GetProperties(typeof(O)).FirstOrDefault(a => a.GetLabel().Equals(propertyName));

            if (accessor == null)
                throw new Exception(StringTable.DecodeString(1197352738) + typeof(O).Name + StringTable.DecodeString(1197406604) + propertyName + StringTable.DecodeString(1197352755));

            return accessor;
        }

        internal static ReadOnlyCollection<FormatOverride> GetProperties<O>()
        {
            return GetProperties(typeof(O));
        }

        /// <summary>
        /// Double-checked cache: the read without a lock serves lists that are already built.
        /// </summary>
        internal static ReadOnlyCollection<FormatOverride> GetProperties(Type tDocumentObjectModel)
        {
            ReadOnlyCollection<FormatOverride> value;
            if (!Accessors.TryGetValue(tDocumentObjectModel, out value))
            {
                lock (Lock)
                {
                    if (!Accessors.TryGetValue(tDocumentObjectModel, out value))
                    {
                        lock (Lock)
                        {
                            InitializeAccessors(tDocumentObjectModel);
                            return Accessors[tDocumentObjectModel];
                        }
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// GetPropertyCount first forces the static constructors up the chain, so every key is
        /// registered before the lists are gathered. Keys of type0 come first, then those of each
        /// base type in turn. Order within one type follows HashSet enumeration.
        /// </summary>
        private static void InitializeAccessors(Type type0)
        {
            GetPropertyCount(type0);

            List<FormatOverride> accessors = new List<FormatOverride>();

            for (Type i = type0; i != typeof(object); i = i.BaseType)
            {
                if (AddedEntries.TryGetValue(i, out HashSet<FormatOverride> i0))
                    accessors.AddRange(i0);
            }

            Accessors.Add(type0, new ReadOnlyCollection<FormatOverride>(accessors));
            AccessorDictionary.Add(type0, new HashSet<FormatOverride>(accessors));
        }
        #endregion

        #region Virtual Methods

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Clones this DocumentObject and all its descendants.
        /// </summary>
        /// <returns>A cloned document object that is a copy of this object.</returns>
        public virtual DocumentObject Clone()
        {
            return CloneInternal(null);
        }

        /// <summary>
        /// Creates an empty instance of the same runtime type, gives it a document, records the
        /// mapping, lets the type react through OnCloned, then copies the set properties. A
        /// Document clone gets no owner. With document cloning or importing, the clone belongs to
        /// the target document; otherwise it shares the source's document.
        /// </summary>
        internal DocumentObject CloneInternal(CloneContext cloneContext)
        {
            Type type = GetType();

            DocumentObject clone = (DocumentObject)GetParameterlessConstructorForType(type).Invoke(null);
            if (!(clone is Document))
            {
                if (cloneContext != null && (cloneContext.GetCloneMode() == CloneMode.DocumentCloning || cloneContext.GetCloneMode() == CloneMode.Importing))
                    clone.SetOwnerDocument(cloneContext.GetTargetDocument());
                else
                    clone.SetOwnerDocument(_ownerDocument);
            }
            if (cloneContext != null)
            {
                // Maps source to clone and clone back to source, so the context can resolve links
                // later.
                cloneContext.GetObjectMap().Add(this, clone);
                cloneContext.GetReferenceMap().Add(clone, this);
            }

            // OnCloned runs before any property is copied, so overrides see a clone with no values
            // set.
            OnCloned(clone, cloneContext);
            CloneAllProperties(clone, cloneContext);

            return clone;
        }

        /// <summary>
        /// Copies only explicitly set slots, so unset values on the clone still resolve to getters
        /// and defaults.
        /// </summary>
        private void CloneAllProperties(DocumentObject clone, CloneContext cloneContext)
        {
            var accessors = GetProperties(GetType());

            for (int i = 0; i < accessors.Count; i++)
            {
                var accessor = accessors[i];

                if (!TryGetValue2(accessor, out object oldValue))
                    continue;

                // Handle the null once for all the remaining cases.
                if (oldValue == null)
                {
                    // A null that was set stays set on the clone instead of becoming unset.
                    clone.SetValue(accessor, null);
                    continue;
                }

                // Plain and sub-tree cloning share the same referenced object. Document cloning
                // queues a pending item that holds the original target. Importing stores the
                // target document's copy of the referenced object.
                if (accessor.GetKind() == PropertyKind.Reference)
                {
                    if (cloneContext == null || cloneContext.GetCloneMode() == CloneMode.SubTreeCloning)
                        clone.SetValue(accessor, oldValue);
                    else if (cloneContext.GetCloneMode() == CloneMode.DocumentCloning)
                        cloneContext.GetPendingItems().Add(new CloneReference(clone, accessor, (DocumentObject)oldValue));
                    else if (cloneContext.GetCloneMode() == CloneMode.Importing)
                    {
                        DocumentObject objToSet = cloneContext.GetTargetDocument().CloneObject((DocumentObject)oldValue, cloneContext);
                        clone.SetValue(accessor, objToSet);
                    }
                    else
                        throw new Exception(string.Format(StringTable.DecodeString(1197352726), cloneContext.GetCloneMode()));
                }
                else if (accessor.GetKind() == PropertyKind.TreeNode || accessor.GetKind() == PropertyKind.CompositeFormatProperty)
                {
                    // Owned values are cloned recursively with the same context, which copies the
                    // whole subtree.
                    clone.SetValue(accessor, ((DocumentObject)oldValue).CloneInternal(cloneContext));
                }
                else if (oldValue is ICloneable cloneable)
                {
                    // Any other ICloneable value, such as an array, gets its own Clone. An array
                    // clone is shallow, so a byte array is copied byte for byte.
                    clone.SetValue(accessor, cloneable.Clone());
                }
                else if (oldValue is IDocumentObjectCollection col)
                {
                    // Builds a new collection owned by the clone through its constructor that
                    // takes a DocumentObject, then deep-clones each item in order.
                    IDocumentObjectCollection col0 = col;
                    ConstructorInfo cInfo = GetDocumentObjectConstructorForType(col0.GetType());
                    IDocumentObjectCollection collection = (IDocumentObjectCollection)cInfo.Invoke(new object[] { clone });
                    for (int j = 0; j < col0.Count; j++)
                        collection.Add(((DocumentObject)col0[j]).CloneInternal(cloneContext));

                    clone.SetValue(accessor, collection);
                }
                else if (oldValue is IValueCollection bufferedCollection)
                {
                    // Value collections get a new empty instance, and their items are copied as
                    // they are, not cloned.
                    IValueCollection bcol = bufferedCollection;
                    IValueCollection collection = (IValueCollection)GetBufferedCollectionConstructorForType(bcol.GetType()).Invoke(null);
                    for (int j = 0; j < bcol.Count; j++)
                        collection.Add(bcol[j]);

                    clone.SetValue(accessor, collection);
                }
                else
                    clone.SetValue(accessor, oldValue);
            }
        }

        internal virtual void OnCloned(DocumentObject clone, CloneContext cloneContext)
        {
        }

        /// <summary>
        /// Finds a public or non-public constructor with no parameters and caches it per type. The
        /// dictionary itself serves as the lock, with a second check inside.
        /// </summary>
        private ConstructorInfo GetParameterlessConstructorForType(Type type)
        {
            if (!CachedConstructors.TryGetValue(type, out ConstructorInfo constructor))
            {
                lock (CachedConstructors)
                {
                    if (!CachedConstructors.TryGetValue(type, out constructor))
                    {
                        constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[0], null);
                        if (constructor == null)
                            throw new Exception(string.Format(StringTable.DecodeString(1197352771), type));
                        CachedConstructors.Add(type, constructor);
                    }
                }
            }

            return constructor;
        }

        /// <summary>
        /// Looks up the constructor taking the owning DocumentObject, which cloning uses for
        /// collections.
        /// </summary>
        private ConstructorInfo GetDocumentObjectConstructorForType(Type type)
        {
            if (!CachedConstructors.TryGetValue(type, out ConstructorInfo constructor))
            {
                lock (CachedConstructors)
                {
                    if (!CachedConstructors.TryGetValue(type, out constructor))
                    {
                        constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(DocumentObject) }, null);
                        if (constructor == null)
                            throw new Exception(string.Format(
                                StringTable.DecodeString(1197352088), type));
                        CachedConstructors.Add(type, constructor);
                    }
                }
            }

            return constructor;
        }

        /// <summary>
        /// Looks up a parameterless constructor for value collections.
        /// </summary>
        private ConstructorInfo GetBufferedCollectionConstructorForType(Type type)
        {
            if (!CachedConstructors.TryGetValue(type, out ConstructorInfo constructor))
            {
                lock (CachedConstructors)
                {
                    if (!CachedConstructors.TryGetValue(type, out constructor))
                    {
                        constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { }, null);
                        if (constructor == null)
                            throw new Exception(string.Format(
                                StringTable.DecodeString(1197351990), type));
                        CachedConstructors.Add(type, constructor);
                    }
                }
            }

            return constructor;
        }

        /// <summary>
        /// Structural equality: the runtime types must match, and for every key the set flags must
        /// match and the set values must be equal. DocumentObject values are compared recursively,
        /// others with object.Equals, so arrays compare by reference. Two unset values count as
        /// equal whatever their getters or defaults would give.
        /// </summary>
        internal virtual bool DeepEquals(DocumentObject value)
        {
            if (value == null)
                return false;

            if (value.GetType() != GetType())
                return false;

            var accessors = GetProperties(GetType());

            for (int i = 0; i < accessors.Count; i++)
            {
                var accessor = accessors[i];

                bool thiSet = TryGetValue2(accessor, out object thisValue);
                bool valueSet = value.TryGetValue2(accessor, out object valueValue);

                if (thiSet || valueSet)
                {
                    if (thiSet != valueSet)
                        return false;

                    if (thisValue is DocumentObject me)
                    {
                        if (!DeepEquals(me, valueValue as DocumentObject))
                            return false;
                    }
                    else if (!Equals(thisValue, valueValue))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The same reference, including two nulls, is equal. A null first argument with a non-null
        /// second is not. Otherwise the instance method decides, and it returns false for a null
        /// second argument.
        /// </summary>
        internal static bool DeepEquals(DocumentObject docObj1, DocumentObject docObj2)
        {
            if (ReferenceEquals(docObj1, docObj2))
                return true;

            if (docObj1 == null)
                return false;

            return docObj1.DeepEquals(docObj2);
        }

        /// <summary>
        /// Bit i is set when slot i was set explicitly: with slots 0 and 2 set, the result is 5.
        /// The result is 0 for an object never written to.
        /// </summary>
        internal int GetValueSetMask()
        {
            if (_propValuesBitArray == null)
                return 0;

            int flags = 0;

            for (int i = 0; i < _propValuesBitArray.Length; i++)
            {
                if (_propValuesBitArray[i])
                    flags |= 1 << i;
            }
            return flags;
        }

        #endregion
    }
}
