using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.PowerFx.PowerFxRecords;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    using Model = Cyledex.Toolkit.Reporting.Model;
    /// <summary>
    /// Dialog view model for editing a group element's keys; every edit is applied to
    /// Element.GroupByKeys immediately, and OK only closes the window.
    /// </summary>
    internal class GroupByKeyListFormViewModel : WindowFormViewModel
    {
        private GroupByKeyViewModel _selectedGroupByKeyViewModel;
        
        private ICommand _addItemCommand;
        private ICommand _deleteItemCommand;
        private ICommand _moveUpItemCommand;
        private ICommand _moveDownItemCommand;
        private ICommand _okCommand;

        /// <summary>
        /// Existing keys are wrapped with auto-naming off so names already stored are never
        /// overwritten when their binding changes.
        /// </summary>
        public GroupByKeyListFormViewModel(UIServices uiServices, GroupElement element)
            : base(uiServices)
        {
            Element = element;

            var vms = new ObservableCollection<GroupByKeyViewModel>();
            foreach (var gbkVm in element.GroupByKeys.Select(gbk => new GroupByKeyViewModel(gbk, false)))
            {
                vms.Add(gbkVm);
            }

            GroupByKeyViewModels = vms;
        }

        public GroupElement Element { get; }

        public ObservableCollection<GroupByKeyViewModel> GroupByKeyViewModels { get; private set; }

        public GroupByKeyViewModel SelectedGroupByKeyViewModel
        {
            get { return _selectedGroupByKeyViewModel; }
            set { SetProperty(ref _selectedGroupByKeyViewModel, value); }
        }

        private void OnOk()
        {
            DialogResult = DialogResult.OK;
            WindowAction = WindowAction.Close;
        }

        private void OnAddItem()
        {
            // The key is added to the element before its view model is created, so it is attached
            // when auto-naming first runs.
            var gbk = new GroupByKey();

            Element.GroupByKeys.Add(gbk);

            var vm = new GroupByKeyViewModel(gbk, true);

            GroupByKeyViewModels.Add(vm);
            // Selecting the new item makes it the target of the delete and move commands.
            SelectedGroupByKeyViewModel = vm;
        }

        /// <summary>
        /// Requires an attached key, which the move commands also check before using its owner
        /// collection index.
        /// </summary>
        private bool OnCanDeleteItem()
        {
            return SelectedGroupByKeyViewModel != null &&
                   SelectedGroupByKeyViewModel.GroupByKey.IsAttachedToTemplate;
        }

        private void OnDeleteItem()
        {
            if (SelectedGroupByKeyViewModel == null)
            {
                throw new Exception($"{nameof(SelectedGroupByKeyViewModel)} is null.");
            }

            // Model and view-model lists are edited together so their indexes stay aligned; the
            // move methods rely on this.
            Element.GroupByKeys.Remove(SelectedGroupByKeyViewModel.GroupByKey);

            GroupByKeyViewModels.Remove(SelectedGroupByKeyViewModel);
        }

        private bool OnCanMoveItemUp()
        {
            return SelectedGroupByKeyViewModel != null &&
                   SelectedGroupByKeyViewModel.GroupByKey.IsAttachedToTemplate &&
                   SelectedGroupByKeyViewModel.GroupByKey.OwnerCollectionIndex > 0;
        }

        private void OnMoveItemUp()
        {
            if (SelectedGroupByKeyViewModel == null)
            {
                throw new Exception($"{nameof(SelectedGroupByKeyViewModel)} is null.");
            }

            // The model index is used for both lists, which is only valid while both hold the same
            // items in the same order.
            var oldIndex = SelectedGroupByKeyViewModel.GroupByKey.OwnerCollectionIndex;
            var newIndex = oldIndex - 1;

            GroupByKeyViewModels.Move(oldIndex, newIndex);
            Element.GroupByKeys.Move(oldIndex, newIndex);

            // Every row is notified because a move shifts two order numbers, and OrderNumberText
            // is computed, not stored.
            foreach (var gbkViewModel in GroupByKeyViewModels)
            {
                gbkViewModel.NotifyOrderNumberChanged();
            }
        }

        private bool OnCanMoveItemDown()
        {
            // Prevents moving past the end; for a list of 3 keys only indexes 0 and 1 can move
            // down.
            return SelectedGroupByKeyViewModel != null &&
                   SelectedGroupByKeyViewModel.GroupByKey.IsAttachedToTemplate &&
                   SelectedGroupByKeyViewModel.GroupByKey.OwnerCollectionIndex <
                   SelectedGroupByKeyViewModel.GroupByKey.OwnerCollection.Count - 1;
        }

        private void OnMoveItemDown()
        {
            if (SelectedGroupByKeyViewModel == null)
            {
                throw new Exception($"{nameof(SelectedGroupByKeyViewModel)} is null.");
            }

            var oldIndex = SelectedGroupByKeyViewModel.GroupByKey.OwnerCollectionIndex;
            var newIndex = oldIndex + 1;

            GroupByKeyViewModels.Move(oldIndex, newIndex);
            Element.GroupByKeys.Move(oldIndex, newIndex);

            foreach (var gbkViewModel in GroupByKeyViewModels)
            {
                gbkViewModel.NotifyOrderNumberChanged();
            }
        }

        protected override void OnWindowClosed()
        {
            // Unsubscribes each row from its key's PropertyChanged so the keys, which outlive the
            // dialog, hold no reference to the rows.
            foreach (var vm in GroupByKeyViewModels)
            {
                vm.Dispose();
            }

            base.OnWindowClosed();
        }

        public ICommand AddItemCommand =>
            _addItemCommand ?? (_addItemCommand = new RelayCommand(OnAddItem));

        public ICommand DeleteItemCommand =>
            _deleteItemCommand ??
            (_deleteItemCommand = new RelayCommand(OnDeleteItem, OnCanDeleteItem));

        public ICommand MoveUpItemCommand =>
            _moveUpItemCommand ??
            (_moveUpItemCommand = new RelayCommand(OnMoveItemUp, OnCanMoveItemUp));

        public ICommand MoveDownItemCommand =>
            _moveDownItemCommand ??
            (_moveDownItemCommand = new RelayCommand(OnMoveItemDown, OnCanMoveItemDown));

        public ICommand OkCommand => _okCommand ?? (_okCommand = new RelayCommand(OnOk));

        /// <summary>
        /// Row view model for one key; while IsNameAutoGenerated is set, the name is regenerated
        /// each time the binding changes.
        /// </summary>
        public class GroupByKeyViewModel : Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels.SelectableItemViewModel, IDisposable
        {
            private bool _mIsNameAutoGenerated;
            private ICommand _nameEditedByUserCommand;

            public GroupByKeyViewModel(GroupByKey groupByKey, bool isNewlyCreated)
            {
                GroupByKey = groupByKey;
                GroupByKey.PropertyChanged += OnGroupByKeyPropertyChanged;

                IsNameAutoGenerated = isNewlyCreated;
            }

            public GroupByKey GroupByKey { get; }
            
            /// <summary>
            /// One-based display number: index 0 shows "1".
            /// </summary>
            public string OrderNumberText => $"{GroupByKey.OwnerCollectionIndex + 1}";

            public BindingSite BindingSite => GroupByKey.BindingSite;

            public bool IsNameAutoGenerated
            {
                get => _mIsNameAutoGenerated;
                set { SetProperty(ref _mIsNameAutoGenerated, value); }
            }
            
            
            /// <summary>
            /// Only changes to Binding trigger renaming, so regenerating Name does not trigger
            /// itself.
            /// </summary>
            private void OnGroupByKeyPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == nameof(GroupByKey.Binding))
                {
                    if (IsNameAutoGenerated)
                    {
                        AutoGenerateName();
                    }
                }
            }

            public void NotifyOrderNumberChanged()
            {
                OnPropertyChanged(nameof(OrderNumberText));
            }

            /// <summary>
            /// A blank edit leaves auto-naming on, so clearing the name lets it be generated again.
            /// </summary>
            private void OnNameEditedByUser()
            {
                if (!string.IsNullOrWhiteSpace(GroupByKey.Name))
                {
                    IsNameAutoGenerated = false;
                }
            }

            private void AutoGenerateName()
            {
                if (!GroupByKey.IsAttachedToTemplate)
                {
                    throw new Exception($"{nameof(GroupByKey)} is not attached to a {nameof(Template)}.");
                }

                // The position is passed to the generators so keys without a usable binding still
                // get distinct default names.
                var index = GroupByKey.OwnerCollection.IndexOf(GroupByKey);

                string name;

                switch (GroupByKey.OwnerTemplate.ScriptingLanguage)
                {
                    case ScriptingLanguage.XPath:
                        name = Model.XPath.GroupByKeyNameGenerator.Generate(index, GroupByKey.Binding?.Script);
                        break;
                    case ScriptingLanguage.PowerFx:
                        // Each cast may yield null when the binding has no result or the template
                        // has no Power Fx engine; the generator then receives null.
                        var powerFxResult = GroupByKey.Binding?.Result as Model.PowerFx.PowerFxResult;
                        var powerFxRecordType = powerFxResult?.Type as Microsoft.PowerFx.Types.RecordType;
                        var powerFxEngine = (GroupByKey.OwnerTemplate.ScriptingEngineArtifacts as Model.PowerFx.PowerFxScriptingEngineArtifacts)?.PowerFxEngine;
                        name = GroupRecordType.GetDefaultGroupByKeyFieldName(index, powerFxRecordType, GroupByKey.Binding?.Script, powerFxEngine);
                        break;
                    default:
                        // Any other scripting language is treated as invalid rather than left
                        // unnamed.
                        throw new InvalidValueException<ScriptingLanguage>(GroupByKey.OwnerTemplate.ScriptingLanguage);
                }

                GroupByKey.Name = name;
            }

            /// <summary>
            /// Must be called when the row is discarded, or the key keeps it alive through the
            /// event handler.
            /// </summary>
            public void Dispose()
            {
                GroupByKey.PropertyChanged -= OnGroupByKeyPropertyChanged;
            }

            public ICommand NameEditedByUserCommand => _nameEditedByUserCommand ??
                                                       (_nameEditedByUserCommand =
                                                           new RelayCommand(OnNameEditedByUser));
        }
    }
}
