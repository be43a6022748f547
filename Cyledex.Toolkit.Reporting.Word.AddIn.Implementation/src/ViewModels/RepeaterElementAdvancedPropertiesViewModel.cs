/*
 * Dialog view model for the section repeat mode of a repeater element. The selected mode reads and
 * writes the element's SectionRepeatMode attached property directly. Two choices are offered,
 * entry section and exit section.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn;
using Cyledex.Toolkit.Reporting.Word.Model;
using DialogResult = Cyledex.Toolkit.Reporting.Office.AddIn.DialogResult;

namespace Cyledex.Toolkit.Reporting.Word.AddIn.ViewModels
{
    public class RepeaterElementAdvancedPropertiesViewModel : WindowFormViewModel
    {
        /// <summary>
        /// Created on first access to OkCommand and reused afterward.
        /// </summary>
        private ICommand? _okCommand;

        public RepeaterElementAdvancedPropertiesViewModel(RepeaterElement element)
        {
            Element = element;
        }

        public RepeaterElement Element { get; }

        /// <summary>
        /// No local copy is kept; every set from the binding changes the element immediately.
        /// </summary>
        public SectionRepeatMode SelectedSectionRepeatMode
        {
            get => Element.GetAttachedPropertyValue<RepeaterElement, SectionRepeatMode>(AttachedProperties.SectionRepeatMode);
            set => Element.SetAttachedPropertyValue<RepeaterElement, SectionRepeatMode>(AttachedProperties.SectionRepeatMode, value);
        }

        /// <summary>
        /// A new list, with new option view models, is built on each access of this property.
        /// </summary>
        public ReadOnlyCollection<SectionRepeatModeViewModel> SectionRepeatModeViewModels =>
            new(new List<SectionRepeatModeViewModel>
            {
                new(SectionRepeatMode.EntrySection, "Entry Section",
                    "Each data item produced by a List or Group tagging element will start with the entry section of the tagging element when containing one or more section breaks."),
                new(SectionRepeatMode.ExitSection, "Exit Section",
                    "Each data item produced by a List or Group tagging element will start with the exit section of the tagging element when containing one or more section breaks.")
            });

        /// <summary>
        /// OK only marks the result as OK and asks the window to close; the selection was already
        /// stored by the setter.
        /// </summary>
        private void OnOk()
        {
            // The OK result is set before the close request so that it is in place when the window
            // closes.
            DialogResult = DialogResult.OK;
            WindowAction = WindowAction.Close;
        }

        public ICommand OkCommand => _okCommand ??= new RelayCommand(OnOk);
    }
}
