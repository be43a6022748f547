/*
 * Selection state for list and tree items; SetProperty raises PropertyChanged only when the value
 * actually changes.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    public abstract class SelectableItemViewModel : ObservableObject, ISelectableItemViewModel
    {
        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        private bool _isSelected;
    }
}
