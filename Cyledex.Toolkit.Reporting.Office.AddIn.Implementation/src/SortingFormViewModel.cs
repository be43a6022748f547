using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;

using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;

using CommunityToolkit.Mvvm.Input;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// View model for <see cref="SortingForm"/>.
    /// </summary>
    internal class SortingFormViewModel(UIServices uiServices, RepeaterElement element) : WindowFormViewModel(uiServices)
    {
        /// <summary>
        /// Pairs a sort direction with the label shown for it in the direction picker.
        /// </summary>
        public record SortDirectionViewModel(SortDirection SortDirection, string Name);

        /// <summary>
        /// Wraps one sort rule of the repeater. Edits go straight to the wrapped descriptor, so
        /// they are live in the template before OK is pressed.
        /// </summary>
        public class SortDescriptorViewModel : SelectableItemViewModel
        {
            public SortDescriptorViewModel(SortDescriptor sortDescriptor) : base()
            {
                SortDescriptor = sortDescriptor;
            }
            public SortDescriptor SortDescriptor { get; }
            public SortDirection SelectedSortDirection
            {
                get { return SortDescriptor.SortDirection; }
                // Writes through to the descriptor and raises change notification only when the
                // direction actually differs.
                set { base.SetProperty(SortDescriptor.SortDirection, value, SortDescriptor, (o, v) => o.SortDirection = v); }
            }

            /// <summary>
            /// Builds a new list on every read, so a binding gets fresh instances each time it
            /// asks.
            /// </summary>
            public ReadOnlyCollection<SortDirectionViewModel> SortDirectionViewModels =>
                new([
                    new SortDirectionViewModel(SortDirection.Ascending, "Ascending"),
                    new SortDirectionViewModel(SortDirection.Descending, "Descending"),
                ]);

            public BindingSite BindingSite { get => SortDescriptor.BindingSite; }
        }

        public RepeaterElement Element { get => element; }
        /// <summary>
        /// Built once from the element's rules in their current order. Every later add, delete and
        /// move must change both lists together so their indexes stay aligned.
        /// </summary>
        public ObservableCollection<SortDescriptorViewModel> SortDescriptorViewModels { get; private set; } =
            new(element.SortDescriptors.Select(sd => new SortDescriptorViewModel(sd)));

        private SortDescriptorViewModel? _selectedSortDescriptorViewModel = null;
        public SortDescriptorViewModel? SelectedSortDescriptorViewModel
        {
            get { return _selectedSortDescriptorViewModel; } 
            set { SetProperty(ref _selectedSortDescriptorViewModel, value); }
        }

        void OnOk()
        {
            DialogResult = DialogResult.OK;
            WindowAction = WindowAction.Close;
        }

        void OnAddItem()
        {
            SortDescriptor item = new SortDescriptor();
            // The descriptor is added to the element first, so it is attached before its view
            // model exists and the move checks can read its index.
            Element.SortDescriptors.Add(item);
            var vm = new SortDescriptorViewModel(item);
            SortDescriptorViewModels.Add(vm);
            // Selecting the new rule lets the user set its direction right away.
            SelectedSortDescriptorViewModel = vm;
        }

        private bool OnCanDeleteItem()
        {
            return SelectedSortDescriptorViewModel != null;
        }
        void OnDeleteItem()
        {
            if (SelectedSortDescriptorViewModel == null)
                throw new Exception("SelectedSortDescriptorViewModel is null.");
            // Removes from both lists. The selection is not cleared here and still points at the
            // removed item.
            Element.SortDescriptors.Remove(SelectedSortDescriptorViewModel.SortDescriptor);
            SortDescriptorViewModels.Remove(SelectedSortDescriptorViewModel);
        }

        /// <summary>
        /// Moving up needs the rule to be attached, because its index is read from the owning
        /// collection, and it must not already be first.
        /// </summary>
        private bool OnCanMoveItemUp()
        {
            return SelectedSortDescriptorViewModel != null &&
                   SelectedSortDescriptorViewModel.SortDescriptor.IsAttachedToTemplate &&
                   SelectedSortDescriptorViewModel.SortDescriptor.OwnerCollectionIndex > 0;
        }
        void OnMoveItemUp()
        {
            if (SelectedSortDescriptorViewModel == null)
                throw new Exception("SelectedSortDescriptorViewModel is null.");
            // The descriptor's index in its owner collection is used for both lists, which holds
            // only while the two lists stay aligned.
            var oldIndex = SelectedSortDescriptorViewModel.SortDescriptor.OwnerCollectionIndex;
            var newIndex = oldIndex - 1;
            SortDescriptorViewModels.Move(oldIndex, newIndex);
            Element.SortDescriptors.Move(oldIndex, newIndex);
        }
        
        /// <summary>
        /// Index at most Count - 2 means there is a next rule to swap with. With three rules,
        /// indexes 0 and 1 can move down and 2 cannot.
        /// </summary>
        private bool OnCanMoveItemDown()
        {
            return SelectedSortDescriptorViewModel != null &&
                   SelectedSortDescriptorViewModel.SortDescriptor.IsAttachedToTemplate &&
                   SelectedSortDescriptorViewModel.SortDescriptor.OwnerCollectionIndex <=
                   SelectedSortDescriptorViewModel.SortDescriptor.OwnerCollection.Count - 2;
        }
        void OnMoveItemDown()
        {
            if (SelectedSortDescriptorViewModel == null)
                throw new Exception("SelectedSortDescriptorViewModel is null.");
            var oldIndex = SelectedSortDescriptorViewModel.SortDescriptor.OwnerCollectionIndex;
            var newIndex = oldIndex + 1;
            SortDescriptorViewModels.Move(oldIndex, newIndex);
            Element.SortDescriptors.Move(oldIndex, newIndex);
        }

        #region Commands
        private ICommand? _addItemCommand;
        /// <summary>
        /// Commands are created lazily and cached so the bindings always see the same instance.
        /// </summary>
        public ICommand AddItemCommand => _addItemCommand ??= new RelayCommand(OnAddItem);

        private ICommand? _deleteItemCommand;
        public ICommand DeleteItemCommand => _deleteItemCommand ??= new RelayCommand(OnDeleteItem, OnCanDeleteItem);

        private ICommand? _moveUpItemCommand;
        public ICommand MoveUpItemCommand => _moveUpItemCommand ??= new RelayCommand(OnMoveItemUp, OnCanMoveItemUp);

        private ICommand? _moveDownItemCommand;
        public ICommand MoveDownItemCommand => _moveDownItemCommand ??= new RelayCommand(OnMoveItemDown, OnCanMoveItemDown);

        private ICommand? _okCommand;
        public ICommand OkCommand => _okCommand ??= new RelayCommand(OnOk);
        #endregion
    }
}
