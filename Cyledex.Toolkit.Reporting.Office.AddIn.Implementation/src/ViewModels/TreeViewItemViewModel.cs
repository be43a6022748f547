using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Data;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    /// <summary>
    /// A node of the add-in's tree views over a model object. Children are loaded on first use (OnLoadChildren);
    /// a text filter marks each loaded node as matched, kept for a matched descendant, or hidden.
    /// </summary>
    public abstract class TreeViewItemViewModel : ViewModelBase, ITreeViewItemViewModel
    {
        private ObservableCollection<TreeViewItemViewModel> _children;
        private bool _isExpanded;
        private bool _isSelected;
        private bool _isActive;
        private bool _isInFilterMode;
        private TreeViewItemFilteringResult _filteringResult;

        protected TreeViewItemViewModel(object modelObject)
        {
            ModelObject = modelObject;
        }

        public object ModelObject { get; }

        public TreeViewItemViewModel Parent { get; private set; }

        public abstract string Text { get; }

        public IList<TreeViewItemViewModel> Children
        {
            get
            {
                EnsureChildren();
                return _children;
            }
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set => SetProperty(ref _isExpanded, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public bool IsActive
        {
            get => _isActive;
            set => SetProperty(ref _isActive, value);
        }

        public string FilterText { get; private set; }

        public bool IsInFilterMode
        {
            get => _isInFilterMode;
            private set => SetProperty(ref _isInFilterMode, value);
        }

        public TreeViewItemFilteringResult FilteringResult
        {
            get => _filteringResult;
            private set => SetProperty(ref _filteringResult, value);
        }

        /// <summary>
        /// Keeps a node in its collection view unless a filter hides it.
        /// </summary>
        public static bool CollectionViewFilterMethod(object item) =>
            !(item is TreeViewItemViewModel viewModel) || !viewModel.IsInFilterMode ||
            viewModel.FilteringResult.Type != TreeViewItemFilteringResultType.NotMatched;

        protected abstract IEnumerable<TreeViewItemViewModel> OnLoadChildren();

        /// <summary>
        /// Whether Text matches FilterText, and where.
        /// </summary>
        protected virtual (bool doesMatch, int filterMatchStart, int filterMatchLength) OnMatchFilter() => (false, -1, -1);

        public void EnsureChildren()
        {
            if (_children != null)
                return;

            _children = new ObservableCollection<TreeViewItemViewModel>();
            _children.CollectionChanged += Children_CollectionChanged;
            foreach (var child in OnLoadChildren())
                _children.Add(child);
        }

        public void ResetChildren()
        {
            _children = null;
            OnPropertyChanged(nameof(Children));
        }

        public void EnsureDescendants(int depth)
        {
            if (depth <= 0)
                return;

            foreach (var child in Children)
                child.EnsureDescendants(depth - 1);
        }

        /// <summary>
        /// Expands this node and its descendants down to the given number of levels.
        /// </summary>
        public void Expand(int depth)
        {
            if (depth <= 0)
                return;

            IsExpanded = true;
            foreach (var child in Children)
                child.Expand(depth - 1);
        }

        public T GetAncestorOrSelf<T>() where T : TreeViewItemViewModel
        {
            for (var item = this; item != null; item = item.Parent)
            {
                if (item is T result)
                    return result;
            }

            return null;
        }

        public TreeViewItemViewModel FindByModelObject(object modelObject)
        {
            if (Equals(ModelObject, modelObject))
                return this;

            return Children.Select(child => child.FindByModelObject(modelObject)).FirstOrDefault(found => found != null);
        }

        /// <summary>
        /// Filters the loaded nodes: a node whose descendant matches stays visible and is expanded.
        /// </summary>
        public void ApplyFilter(string filterText)
        {
            FilterText = filterText ?? string.Empty;
            var isDescendantMatched = false;
            if (_children != null)
            {
                foreach (var child in _children)
                {
                    child.ApplyFilter(filterText);
                    isDescendantMatched |= child.FilteringResult.Type != TreeViewItemFilteringResultType.NotMatched;
                }

                CollectionViewSource.GetDefaultView(_children).Filter = CollectionViewFilterMethod;
            }

            var (doesMatch, filterMatchStart, filterMatchLength) = OnMatchFilter();
            FilteringResult = doesMatch
                ? new TreeViewItemFilteringResult(TreeViewItemFilteringResultType.Matched, (filterMatchStart, filterMatchLength))
                : new TreeViewItemFilteringResult(isDescendantMatched ? TreeViewItemFilteringResultType.DescendantMatched : TreeViewItemFilteringResultType.NotMatched);
            IsInFilterMode = true;
            if (isDescendantMatched)
                IsExpanded = true;
        }

        public void ClearFilter()
        {
            if (_children != null)
            {
                foreach (var child in _children)
                    child.ClearFilter();

                CollectionViewSource.GetDefaultView(_children).Filter = null;
            }

            IsInFilterMode = false;
            FilteringResult = null;
        }

        private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var child in e.NewItems?.OfType<TreeViewItemViewModel>() ?? Enumerable.Empty<TreeViewItemViewModel>())
                child.Parent = this;
        }
    }
}
