/*
 * Provides a generic tree node for view models. Each node owns an observable list of children of
 * the derived type T and tracks expansion, selection and edit state with change notifications.
 * Each added child is linked back to the node through Parent. Refresh clears the children and lets
 * the derived class repopulate them in OnRefresh. Level-based expansion uses MaxLevel and a
 * per-node expanded-depth counter that Expand, Collapse and their All variants move up and down.
 * FindByModelObject and GetDescendentsAndSelf walk the subtree depth first, node before children.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;


namespace Cyledex.Word.AddIn.ViewModels
{
    /// <summary>
    /// T must be the deriving class itself, because the (T)this casts throughout fail at runtime if
    /// a class passes another node type.
    /// </summary>
    public abstract class TreeNodeViewModelBase<T> : ViewModelBase, ITreeNodeModelView where T : TreeNodeViewModelBase<T>
    {
        #region Properties
        protected TreeNodeViewModelBase()
        {            
            _children = new ObservableCollection<T>();
            // Parent is assigned only through this handler, when children are added. Removal and
            // Clear leave the Parent of the removed nodes as it was.
            _children.CollectionChanged += Children_CollectionChanged;

           _expandedLevel = 0;
        }
        private string _text;
        private int _expandedLevel;

        /// <summary>
        /// This node is dummy root. By default the root is hidden. Derived classes can change this behavior
        /// </summary>
        public bool IsDummyRoot { get; protected set; }

        public T Parent { get; private set; }
 

        public string Text
        {
            get { return _text; }
            set
            {
                if (_text == value) return;
                _text = value;
                OnPropertyChanged("Text");
            }
        }

        private bool _isExpanded;
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded == value) return;
                _isExpanded = value;

                OnPropertyChanged("IsExpanded");
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value) return;
                _isSelected = value;

                OnPropertyChanged("IsSelected");
            }
        }

        private bool _canEdit;
        public bool CanEdit
        {
            get { return _canEdit; }
            set
            {
                if (_canEdit == value) return;
                _canEdit = value;

                OnPropertyChanged("CanEdit");
            }
        }

        private bool _isInEditMode;
        public bool IsInEditMode
        {
            get { return _isInEditMode; }
            set
            {
                // Without CanEdit the call does nothing. With it, the node is selected even when
                // the edit mode value is unchanged.
                if (!CanEdit) return;

                IsSelected = true;

                if (_isInEditMode == value) return;
                _isInEditMode = value;

                OnPropertyChanged("IsInEditMode");
            }
        }

        public object ModelObject { get; protected set; }

        private ObservableCollection<T> _children;

        public virtual ObservableCollection<T> Children
        {
            get { return _children; }
        }

        /// <summary>
        /// Depth of the subtree in edges: a leaf gives 0, a node with only leaf children gives 1,
        /// and a node with grandchildren gives 2. It is recomputed recursively on every read.
        /// </summary>
        public int MaxLevel
        {
            get
            {
                int max = 0;
                foreach (T child in Children)
                {
                    int temp = child.MaxLevel + 1;
                    if (temp > max)
                    {
                        max = temp;
                    }
                }

                return max;
            }
        }
        #endregion

        #region Methods
        protected abstract void OnRefresh();


        public void Expand()
        {
            // Raises the expanded depth by one, capped at MaxLevel - 1, then expands that many
            // levels. For example, with MaxLevel 3 and a counter of 0, the first call expands 1
            // level, the next 2, and later calls stay at 2.
            if (_expandedLevel < MaxLevel - 1)
            {
                _expandedLevel++;
            }
            Expand(_expandedLevel);
        }



        /// <summary>
        /// explodes a branch of the tree to a certain depth.
        /// </summary>
        /// <param name="levels">number of levels to explode to</param>
        public void Expand(int levels)
        {
            // Expand(n) opens this node and descendants down to n - 1 levels below it; for
            // example, Expand(1) opens only this node, since each child gets Expand(0) and returns
            // at once. Every visited node also stores n as its counter. All ancestors are opened
            // so the node is visible.
            if (levels <= 0)
            {
                return;
            }

            _expandedLevel = levels;
            IsExpanded = true;
            //make all the parents of this node open.
            for (T toopen = this.Parent; toopen != null; toopen = toopen.Parent)
            {
                toopen.IsExpanded = true;
            }

            foreach (T childNode in Children)
            {
                childNode.Expand(levels - 1);
            }
        }



        public void ExpandAll()
        {
            IsExpanded = true;

            // A leaf gets -1 here, the same value CollapseAll uses.
            _expandedLevel = MaxLevel - 1;
            foreach (T childNode in Children)
            {
                childNode.ExpandAll();
            }
        }



        public void Collapse()
        {

            // Closes the nodes at the current expanded depth below this node, then lowers the
            // counter. For example, a counter of 2 closes the grandchildren and becomes 1. At 0
            // the node itself closes and the counter drops to -1, where it stays.
            Collapse(_expandedLevel);
            if (_expandedLevel >= 0)
            {
                _expandedLevel--;
            }
        }



        public void Collapse(int levels)
        {
            // Descends levels steps and closes only the nodes at that depth; nodes above it stay
            // open.
            if (levels > 0)
            {
                foreach (T childNode in Children)
                {
                    childNode.Collapse(levels - 1);
                }
            }
            else 
            {
                IsExpanded = false;
            }
        }


        public void CollapseAll()
        {
            IsExpanded = false;

            _expandedLevel = -1;
            foreach (T childNode in Children)
            {
                childNode.CollapseAll();
            }
        }


        public void Refresh()
        {
            // Clear raises a reset notification with no new items, so the handler assigns no
            // Parent until OnRefresh adds children.
            Children.Clear();
            OnRefresh();
        }

        public IList<T> WrapInCollection()
        {
            return new ObservableCollection<T> {(T) this};
        }

        public T FindByModelObject(object obj)
        {
            // Compares by reference through object ==, so an equal but distinct model object is
            // not found.
            if (ModelObject == obj)
                return (T) this;

            foreach (var child in Children)
            {
                var res = child.FindByModelObject(obj);
                if (res != null)
                    return res;
            }
            return null;
        }
        #endregion

        private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (object child in e.NewItems)
                {
                    var node = (T) child;
                    node.Parent = (T)this;
                }
            }
        }

        /// <summary>
        /// Lazy preorder enumeration: each item passes through one nested iterator per level.
        /// Changing a Children collection while enumerating throws.
        /// </summary>
        public IEnumerable<T> GetDescendentsAndSelf()
        {
            yield return (T)this;
            foreach (T child in _children)
            {
                var childDescendents = child.GetDescendentsAndSelf();
                foreach (var item in childDescendents)
                {
                    yield return item;
                }
            }
        }
    }
}
