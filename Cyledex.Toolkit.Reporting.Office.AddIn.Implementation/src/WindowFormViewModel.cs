namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// Represents a view model for a form (window or modal dialog) shown with UIServices.ShowWindowForm method.
    /// </summary>
    /// <remarks>
    /// WPF templates that apply to modal dialog windows shown with <see cref="UIServices.ShowWindowForm"/> need to
    /// derive their <b>ViewModel</b> classes from <see cref="WindowFormViewModel"/>.
    /// </remarks>
    public abstract class WindowFormViewModel : FormViewModel
    {
        /// <summary>
        /// Default WindowAction value until a command asks the window to act.
        /// </summary>
        private WindowAction _windowAction;
        private DialogResult _dialogResult;

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowFormViewModel" /> class.
        /// </summary>
        /// <param name="uiServices">The <see cref="UIServices" /> instance for the form.</param>
        public WindowFormViewModel(UIServices uiServices) : base(uiServices)
        {
            // Defaults to Cancel, so closing the window by any route other than OK reads as a
            // cancel.
            _dialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowFormViewModel" /> class.
        /// </summary>
        public WindowFormViewModel()
        {
            _dialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Gets or sets the action to perform on the window bound to this model.
        /// </summary>
        public WindowAction WindowAction
        {
            get => _windowAction;
            // The true argument broadcasts a PropertyChangedMessage on the messenger, so listeners
            // other than bindings see close requests.
            set => SetProperty(ref _windowAction, value, true);
        }

        /// <summary>
        /// Gets or sets the dialog result; default is <see cref="DialogResult.Cancel"/>.
        /// </summary>
        /// <value>
        /// One of <see cref="DialogResult.OK"/> or <see cref="DialogResult.Cancel"/>.
        /// </value>
        public DialogResult DialogResult
        {
            get => _dialogResult;
            // Also broadcast on the messenger, like WindowAction.
            set => SetProperty(ref _dialogResult, value, true);
        }

        /// <summary>
        /// Called by the window host after the window closes; the work is done in the
        /// OnWindowClosed override.
        /// </summary>
        public void NotifyWindowClosed()
        {
            OnWindowClosed();
        }

        /// <summary>
        /// A notification method that is called once the window or the modal dialog is closed.
        /// </summary>
        protected virtual void OnWindowClosed()
        {
        }
    }
}
