using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using Cyledex.Toolkit.Reporting.Model;

using CommunityToolkit.Mvvm.Input;
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// View model for <see cref="StringFormattingInfoForm"/>.
    /// </summary>
    internal class StringFormattingInfoFormViewModel : WindowFormViewModel
    {
        /// <summary>
        /// Common shape of each choice in the formatting list: a name for the list and a
        /// description of its effect.
        /// </summary>
        public interface IFormattingInfoViewModel : ISelectableItemViewModel
        {
            string DisplayName { get; }
            string Description { get; }
        }

        /// <summary>
        /// Stands for "no formatting". It maps to a null format, not to an object of its own.
        /// </summary>
        public class NullFormattingInfoViewModel : SelectableItemViewModel, IFormattingInfoViewModel
        {
            public string DisplayName => "-- No Formatting --";
            public string Description => "No formatting will be used. The string value will be displayed as is.";
        }
        public class HtmlFormattingInfoViewModel : SelectableItemViewModel, IFormattingInfoViewModel
        {
            public HtmlFormattingInfoViewModel() : base()
            {
            }
            public string DisplayName => "Html";
            public string Description => "Renders the string containing an HTML fragment as a rich text. " +
                                            "The string value must contain a valid HTML fragment or document.";
            public override string ToString() => DisplayName;
        }

        /// <summary>
        /// Selects the entry that matches the incoming format. Null, or any format that is not
        /// HTML, falls back to "No Formatting".
        /// </summary>
        public StringFormattingInfoFormViewModel(UIServices uiServices, IFormattingInfo? currentValueFormat) : base(uiServices)
        {
            var formattingInfoViewModels = GetFormattingInfos();
            if (currentValueFormat is HtmlFormattingInfo)
                SelectedFormattingInfoViewModel = formattingInfoViewModels.FirstOrDefault(fs => fs is HtmlFormattingInfoViewModel);
            else
                SelectedFormattingInfoViewModel = formattingInfoViewModels.FirstOrDefault(fs => fs is NullFormattingInfoViewModel);
            // The selection is taken from the same instances that are exposed here, so the list
            // control can match the selected item by reference.
            FormattingInfoViewModels = formattingInfoViewModels.ToReadOnlyCollection();
        }

        public ReadOnlyCollection<IFormattingInfoViewModel> FormattingInfoViewModels { get; }

        private IFormattingInfoViewModel? _selectedFormattingInfoViewModel = null;
        public IFormattingInfoViewModel? SelectedFormattingInfoViewModel
        {
            get { return _selectedFormattingInfoViewModel; }
            set { SetProperty(ref _selectedFormattingInfoViewModel, value); }
        }

        /// <summary>
        /// Builds a new format object on each read. The no-formatting choice, an empty selection
        /// and any unknown choice all give null, which means plain text.
        /// </summary>
        public IFormattingInfo? SelectedFormat => SelectedFormattingInfoViewModel switch
        {
            null or NullFormattingInfoViewModel => null,
            HtmlFormattingInfoViewModel => new HtmlFormattingInfo(),
            _ => null
        };

        /// <summary>
        /// The order here is the order shown in the list, with "No Formatting" first.
        /// </summary>
        private List<IFormattingInfoViewModel> GetFormattingInfos()
        {
            return new List<IFormattingInfoViewModel>(2)
            { 
                new NullFormattingInfoViewModel(),
                new HtmlFormattingInfoViewModel()
            };
        }

        private void OnOk()
        {
            DialogResult = DialogResult.OK;
            WindowAction = WindowAction.Close;
        }
        /// <summary>
        /// Closes with Cancel so the caller can ignore the selection. No formatting has been
        /// applied to the template at that point.
        /// </summary>
        private void OnCancel()
        {
            DialogResult = DialogResult.Cancel;
            WindowAction = WindowAction.Close;
        }

        #region Commands
        private ICommand? _okCommand;
        public ICommand OkCommand => _okCommand ??= new RelayCommand(OnOk);

        private ICommand? _cancelCommand;
        public ICommand CancelCommand => _cancelCommand ??= new RelayCommand(OnCancel);
        #endregion
    }
}
