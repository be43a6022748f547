/*
 * Chainable helpers for a sequence of tree items: finding the item that wraps a model object,
 * loading one level of descendants, expanding items, and applying or clearing a text filter.
 * Filtering works in two layers. Each item first computes its own match. Then the WPF default
 * collection view of the same sequence gets a filter delegate that hides the items that do not
 * match.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    internal static class TreeViewItemViewModelExtensions
    {
        /// <summary>
        /// Searches each item's subtree through FindByModelObject and takes the first hit in
        /// sequence order; the out value is null when nothing matches.
        /// </summary>
        public static bool TryGetByModelObject<T>(this IEnumerable<T> treeViewItemViewModels, object modelObject, out TreeViewItemViewModel treeViewItemViewModel) where T: ITreeViewItemViewModel
        {
            var viewModel = treeViewItemViewModels.Select(vm => vm.FindByModelObject(modelObject)).FirstOrDefault(vm => vm != null);
            if (viewModel != null)
            {
                treeViewItemViewModel = viewModel;
                return true;
            }

            treeViewItemViewModel = null;
            return false;
        }

        /// <summary>
        /// Returns the same sequence, not a copy, so calls can be chained; the sequence is
        /// enumerated here once.
        /// </summary>
        public static IEnumerable<T> WithLoadedDescendants<T>(this IEnumerable<T> treeViewItemViewModels) where T : ITreeViewItemViewModel
        {
            foreach (var treeViewItemViewModel in treeViewItemViewModels)
            {
                treeViewItemViewModel.EnsureDescendants(1);
            }

            return treeViewItemViewModels;
        }

        public static T WithLoadedDescendants<T>(this T treeViewItemViewModel) where T : ITreeViewItemViewModel
        {
            treeViewItemViewModel.EnsureDescendants(1);
            return treeViewItemViewModel;
        }

        public static IEnumerable<T> Expand<T>(this IEnumerable<T> treeViewItemViewModels) where T: ITreeViewItemViewModel
        {
            foreach (var treeViewItemViewModel in treeViewItemViewModels)
            {
                treeViewItemViewModel.IsExpanded = true;
            }

            return treeViewItemViewModels;
        }

        /// <summary>
        /// Item filters are applied before the view's Filter is set, because assigning Filter
        /// refreshes the view and runs CollectionViewFilterMethod on each item. The default view is
        /// looked up by the sequence instance, so this must be the same collection the control is
        /// bound to.
        /// </summary>
        public static void ApplyFilter<T>(this IEnumerable<T> treeViewItemViewModels, string filterText) where T:ITreeViewItemViewModel
        {
            foreach (var treeViewItemViewModel in treeViewItemViewModels)
            {
                ((ITreeViewItemViewModel)treeViewItemViewModel).ApplyFilter(filterText);
            }

            var collectionView = CollectionViewSource.GetDefaultView(treeViewItemViewModels);
            collectionView.Filter = TreeViewItemViewModel.CollectionViewFilterMethod;
        }

        /// <summary>
        /// Each item's own filter state is reset first; setting the view's Filter to null then
        /// shows every item again.
        /// </summary>
        public static void ClearFilter<T>(this IEnumerable<T> treeNodeViewModels) where T: ITreeViewItemViewModel
        {
            foreach (var treeViewItemViewModel in treeNodeViewModels)
            {
                ((ITreeViewItemViewModel)treeViewItemViewModel).ClearFilter();
            }

            var collectionView = CollectionViewSource.GetDefaultView(treeNodeViewModels);
            collectionView.Filter = null;
        }
    }
}
