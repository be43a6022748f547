using System.Windows.Input;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// Dialog view model for entering a password; the caller reads Password and DialogResult once
    /// the window closes.
    /// </summary>
    internal class InputPasswordFormViewModel : WindowFormViewModel
    {
        private string _password;

        private ICommand _okCommand;
        private ICommand _cancelCommand;

        public InputPasswordFormViewModel(UIServices uiServices)
            : base(uiServices)
        {
        }

        public string Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value); }
        }

        private void OnOk()
        {
            DialogResult = DialogResult.OK;
            WindowAction = WindowAction.Close;
        }
        
        /// <summary>
        /// Cancel sets DialogResult explicitly so the caller can tell it apart from OK.
        /// </summary>
        private void OnCancel()
        {
            DialogResult = DialogResult.Cancel;
            WindowAction = WindowAction.Close;
        }

        public ICommand OkCommand =>
            _okCommand ?? (_okCommand = new RelayCommand(OnOk));

        public ICommand CancelCommand =>
            _cancelCommand ?? (_cancelCommand = new RelayCommand(OnCancel));
    }
}
