using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Csla;
using Cyledex.ReportingServices.Wpf.ViewModels;

namespace Cyledex.Wpf.ViewModels
{
    /// <summary>
    /// Represents the base class for objects displayed as trees with expandable nodes.
    /// </summary>
    /// <typeparam name="T">The type of the nodes which will be displayed in the tree.</typeparam>
    public abstract class TreeNodeViewModelBase<T> : ViewModelBase, ITreeNodeModelView 
        where T : TreeNodeViewModelBase<T>
    {
        /// <summary>
        /// The field backing Text holds the node's label; Text raises a change only when the
        /// label changes.
        /// </summary>
        private string _text;
        private bool _isExpanded;
        private bool _isSelected;
        private bool _canEdit;
        private bool _isInEditMode;
        private int _expandedLevel;

        private ObservableCollection<T> _children;

        #region Abstract and Virtual methods and properties

        /// <summary>
        /// Updates all children to reflect the latest state of the object in the model.
        /// </summary>
        protected abstract void OnRefresh();
        #endregion
        
        #region Ctor
        /// <summary>
        /// Initializes a new instance. 
        /// </summary>
        protected TreeNodeViewModelBase()
        {
            // Every node owns its own collection; the handler below sets Parent on each item
            // added, so nodes must be added through this collection to get a parent link.
            _children = new ObservableCollection<T>();
            _children.CollectionChanged += Children_CollectionChanged;
            _expandedLevel = 0;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating if this node is shown in the tree.
        /// 
        /// <para>The property returns <b>false</b> if this node is the first node of a tree.</para>
        /// 
        /// <para>If a node model object is going to be displayed in the tree, the virtual model object
        /// on top of it will be created with <b>IsDummyRoot</b> set to <b>false</b>, and because this node is positioned
        /// on the first level, the returned value will also be <b>false</b>. Set the flag to <b>true</b> to make this node
        /// appear as second level.</para>
        /// 
        /// <para>Used to skip an unnecessary root node in a tree</para>
        /// </summary>
        public bool IsDummyRoot { get; protected set; }

        /// <summary>
        /// Gets the parent of this node.
        /// </summary>
        public T Parent { get; private set; }

        public string Text
        {
            get { return _text; }
            set
            {
                if (_text == value)
                    return;

                _text = value;
                OnPropertyChanged("Text");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if this node is currently expanded.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded == value)
                    return;

                _isExpanded = value;
                // Expanding a node also expands every ancestor, one level per recursive setter
                // call, so a node shown as expanded is never hidden under a collapsed parent.
                if (_isExpanded && Parent != null)
                    Parent.IsExpanded = true;

                OnPropertyChanged("IsExpanded");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if this node is currently selected by the user.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                    return;

                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating if this node can be renamed using in-place editing.
        /// </summary>
        public bool CanEdit
        {
            get { return _canEdit; }
            set
            {
                if (_canEdit == value) 
                    return;

                _canEdit = value;
                OnPropertyChanged("CanEdit");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if this node is currently being renamed using in-place editing.
        /// </summary>
        public bool IsInEditMode
        {
            get { return _isInEditMode; }
            set
            {
                // When CanEdit is false, both entering and leaving edit mode are ignored, so
                // clearing CanEdit while editing leaves IsInEditMode stuck at true.
                if (!CanEdit)
                    return;

                // Selection is forced before the equality check, so even setting the current value
                // selects the node.
                IsSelected = true;

                if (_isInEditMode == value)
                    return;

                _isInEditMode = value;
                OnPropertyChanged("IsInEditMode");
            }
        }
        
        /// <summary>
        /// Gets the collection of child nodes.
        /// </summary>
        public virtual ObservableCollection<T> Children
        {
            get
            {
                return _children;
            }
        }

        /// <summary>
        /// Gets the maximum depths of the tree.
        /// </summary>
        public int MaxLevel
        {
            // This is the depth below this node, not counting this node: a leaf gives 0, a node
            // with only leaf children gives 1. It walks the whole subtree on every read.
            get
            {
                int result = 0;
                foreach (T child in Children)
                {
                    int childLevel = child.MaxLevel + 1;
                    if (childLevel > result)
                        result = childLevel;
                }
                return result;
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Toggles levels of node expansion until the last level is expanded.
        /// </summary>
        public void Expand()
        {
            // Each call goes one level deeper, up to MaxLevel - 1. With MaxLevel 3 and a counter
            // at 0, calls expand 1, then 2 levels, then stay at 2.
            if (_expandedLevel < MaxLevel - 1)
                _expandedLevel++;

            Expand(_expandedLevel);
        }

        /// <summary>
        /// Expands up to the specified number of levels.
        /// </summary>
        /// <param name="levels"></param>
        public void Expand(int levels)
        {
            // The counter is overwritten with the requested depth, so a later Expand() or
            // Collapse() steps from this value.
            _expandedLevel = levels;
            IsExpanded = true;
            // Ancestors are opened directly, even though the IsExpanded setter already does this
            // when the value changes; the loop also covers the case where this node was already
            // expanded.
            T node = Parent;
            while (node != null)
            {
                node.IsExpanded = true;
                node = node.Parent;
            }

            // A levels value of 0 expands only this node. Children then get levels - 1, so levels
            // = 2 opens this node, its children and its grandchildren.
            if (levels > 0)
            {
                foreach (T child in Children)
                    child.Expand(levels - 1);
            }
        }

        /// <summary>
        /// Expands all child nodes.
        /// </summary>
        public void ExpandAll()
        {
            IsExpanded = true;
            // The counter is set so the next Collapse() starts from the deepest level. On a leaf
            // MaxLevel is 0, which gives -1.
            _expandedLevel = MaxLevel - 1;
            foreach (T child in Children)
                child.ExpandAll();
        }

        /// <summary>
        /// Toggles levels of node collapsing until the first level is collapsed.
        /// </summary>
        public void Collapse()
        {
            // This collapses the nodes that sit _expandedLevel levels down, then steps the counter
            // one level up. The counter can go down to -1, and after that Collapse(-1) collapses
            // this node itself.
            Collapse(_expandedLevel);
            if (_expandedLevel >= 0)
                _expandedLevel--;
        }

        /// <summary>
        /// Collapses the specified number levels.
        /// </summary>
        /// <param name="levels"></param>
        public void Collapse(int levels)
        {
            // Only nodes exactly `levels` below this one get collapsed; the nodes above them keep
            // their state. Collapse(0) collapses just this node.
            if (levels > 0)
            {
                foreach (T child in Children)
                    child.Collapse(levels - 1);
            }
            else
            {
                IsExpanded = false;
            }
        }

        /// <summary>
        /// Collapses all child node.
        /// </summary>
        public void CollapseAll()
        {
            IsExpanded = false;
            // -1 marks this node as fully collapsed, so a following Expand() raises the counter
            // back to 0 and opens only this node.
            _expandedLevel = -1;
            foreach (T child in Children)
                child.CollapseAll();
        }

        /// <summary>
        /// Updates all children to reflect the latest state of the object in the model.
        /// </summary>
        public void Refresh()
        {
            // Children are cleared before OnRefresh, so the override has to rebuild the whole
            // list. Every re-added node gets its Parent set again.
            Children.Clear();
            OnRefresh();
        }

        /// <summary>
        /// Creates a collection containing this node as the only element.
        /// </summary>
        public IList<T> WrapInCollection()
        {
            return new ObservableCollection<T>(new[] { (T)this });
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns the child node which references the specified model's data
        /// 
        /// <para>If there is no node in the tree which references the specified model's data
        /// null will be returned.</para>
        /// 
        /// </summary>
        /// <param name="obj">The model's object whose node should be found</param>
        public T FindByModelObject(object obj)
        {
            // This compares references (object ==), so an equal but separate model instance does
            // not match. The search is depth-first in child order and returns the first hit.
            if (Model == obj)
                return (T)this;

            foreach (var child in Children)
            {
                T node = child.FindByModelObject(obj);
                if (node != null)
                    return node;
            }

            return null;
        }

        /// <summary>
        /// Returns an enumerable collection of this and all child nodes. 
        /// </summary>
        public IEnumerable<T> GetDescendentsAndSelf()
        {
            return GetDescendentsAndSelf(null);
        }

        /// <summary>
        /// Returns an enumerable collection of this and all child nodes which satisfy the specified predicate condition. 
        /// </summary>
        public IEnumerable<T> GetDescendentsAndSelf(Func<T, bool> predicate)
        {
            // A null predicate takes every node. A node that fails the predicate is still walked,
            // so its matching descendants are still returned.
            if (predicate == null || predicate(this as T))
            {
                yield return this as T;
            }
            // Enumeration is lazy and reads the backing field rather than the virtual Children.
            // Changing a child collection while a caller is still iterating throws.
            foreach (var child in _children)
            {
                foreach (var node in child.GetDescendentsAndSelf(predicate))
                {
                    yield return node;
                }
            }
        }

        private void Children_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only added items get a parent. Removed or cleared items keep their old Parent, and
            // Reset events carry no NewItems.
            if (e.NewItems != null)
            {
                foreach (T newItem in e.NewItems)
                {
                    newItem.Parent = (T) this;
                }
            }
        }
        #endregion
    }
}
