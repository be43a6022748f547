using System.Windows;
using System.Windows.Input;

namespace Cyledex.Word.AddIn
{
    /// <summary>
    /// The form used to request the password to open a password-protected .docx file.
    /// </summary>
    internal partial class InputPasswordForm
    {
        /// <summary>
        /// Initializes a new instance of <see cref="InputPasswordForm"/>.
        /// </summary>
        public InputPasswordForm()
        {
            // InitializeComponent creates pwd_Password, so it must run before anything touches the
            // box.
            InitializeComponent();

            Loaded += InputPasswordForm_Loaded;
        }

        /// <summary>
        /// Gets the dialog result from the form.
        /// </summary>
        public NotificationResult Result { get; private set; }

        /// <summary>
        /// Insures that the password box will have a focus as soon as the form is loaded.
        /// </summary>
        void InputPasswordForm_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Focus only takes effect once the control is in a live visual tree, which is why this
            // runs on Loaded and not in the constructor.
            pwd_Password.Focus();
        }

        /// <summary>
        /// Gets the entered password
        /// </summary>
        public string Password
        {
            // The PasswordBox is still readable after the window closes, so callers read this
            // after checking Result is Ok.
            get { return pwd_Password.Password; }
        }

        #region Command Handlers

        private void cb_Ok_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// The form must be the direct Content of a Window, or this cast fails. Result is set
        /// before Close so it is already in place when ShowDialog returns.
        /// </summary>
        private void cb_Ok_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            //Remember the result
            Result = NotificationResult.Ok;
            ((Window)this.Parent).Close();
        }

        private void cb_Cancel_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void cb_Cancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            //Remember the result
            Result = NotificationResult.Cancel;
            ((Window)this.Parent).Close();
        }

        #endregion
    }
}
