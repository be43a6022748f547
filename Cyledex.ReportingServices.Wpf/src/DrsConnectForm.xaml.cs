/*
 * A modal dialog that collects a host name, an authentication type and credentials, and tries to
 * connect with them before it closes. OnStarted restores the last host and authentication type
 * from Settings. Each change of the authentication selection runs RefreshUI, which fills the user
 * name and password fields for that mode. OnOkExecute checks the input and attempts the
 * connection. Only after a successful connection does it save the choices back to Settings,
 * storing the password encrypted through DpapiTools.
 */
using System.ComponentModel;
using System.Linq;
using System.Security.Principal;
using Cyledex.ReportingServices.Client;
using Cyledex.ReportingServices.Wpf.Properties;
using Cyledex.ReportingServices.Wpf.ViewModels;
using Cyledex.Utilities;

namespace Cyledex.ReportingServices.Wpf
{
    /// <summary>
    /// Interaction logic for DrsConnectForm.xaml.
    /// </summary>
    public partial class DrsConnectForm : ConfirmationBaseForm
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DrsConnectForm"/> class.
        /// </summary>
        public DrsConnectForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The combo box is read on every access. When nothing is selected, or the item is not a
        /// DrsAuthenticationTypeViewModel, the value falls back to Windows.
        /// </summary>
        private DrsAuthenticationType DrsAuthenticationType
        {
            get
            {
                var selectedAuthType = cmb_AuthenticationType.SelectedItem as DrsAuthenticationTypeViewModel;
                return selectedAuthType == null ? DrsAuthenticationType.Windows : selectedAuthType.Model;
            }
        }

        /// <summary>
        /// Shows the form and performs OK/Cancel action depending on user input.
        /// </summary>
        /// <returns><see cref="FormResult"/> depending on whether OK button was pressed or Cancel/Close - otherwise.</returns>
        public static FormResult Show()
        {
            DrsConnectForm form = new DrsConnectForm();
            // ShowDialog blocks until the form closes, so Result is read only after the user has
            // finished with the dialog.
            form.ShowDialog();

            return form.Result;
        }

        /// <summary>
        /// Occurs when form is created (constructor is called) and
        /// all data-bindings are established.
        /// </summary>
        protected override void OnStarted()
        {
            base.OnStarted();

            // Windows is selected first, so there is a valid selection even when the saved type
            // matches neither item.
            var windowsAuthVm = new DrsAuthenticationTypeViewModel(DrsAuthenticationType.Windows);
            var allAuths = new[] {windowsAuthVm, new DrsAuthenticationTypeViewModel(DrsAuthenticationType.UsernamePassword)};

            cmb_AuthenticationType.ItemsSource = allAuths;
            cmb_AuthenticationType.SelectedItem = windowsAuthVm;

            txt_HostName.Text = Settings.Default.LastHost;

            // The stored setting is an int, so each enum value is cast before comparing. For
            // example, a stored value equal to (int)UsernamePassword selects the second item. Any
            // other value leaves Windows selected.
            var lastAuthTypeVm = allAuths.SingleOrDefault(vm => (int) vm.Model == Settings.Default.LastAuthenticationType);
            if (lastAuthTypeVm != null)
            {
                cmb_AuthenticationType.SelectedItem = lastAuthTypeVm;
            }
        }

        private void RefreshUI()
        {
            // Credential fields are editable only in UsernamePassword mode.
            grid_UsernamePassword.IsEnabled = DrsAuthenticationType == DrsAuthenticationType.UsernamePassword;

            if (DrsAuthenticationType == DrsAuthenticationType.Windows)
            {
                // In Windows mode the field shows the current account name, and the password is
                // cleared so a remembered password is not shown.
                txt_Username.Text = WindowsIdentity.GetCurrent().Name;
                txt_Password.Password = null;
            }
            else
            {
                txt_Username.Text = Settings.Default.LastDrsUserName;
                chk_RememberPassword.IsChecked = Settings.Default.LastRememberDrsPassword;

                // The stored password is decrypted only when one was saved. Otherwise the password
                // box is left as it is.
                if (!string.IsNullOrEmpty(Settings.Default.LastDrsPassword))
                {
                    txt_Password.Password = DpapiTools.ToInsecureString(
                        DpapiTools.DecryptString(Settings.Default.LastDrsPassword));
                }
            }
        }

        /// <summary>
        /// Occurs when user presses OK button.
        /// </summary>
        /// <param name="e"><see cref="CancelEventArgs"/> object which cancels the form close operation,
        /// if <code>e.Cancel</code> is set to <code>true</code>.</param>
        protected override void OnOkExecute(CancelEventArgs e)
        {
            // Each failed check cancels the close and focuses the offending field, so the dialog
            // stays open.
            if (string.IsNullOrEmpty(txt_HostName.Text))
            {
                MessageDialog.Alert("Host name is missing.");
                txt_HostName.Focus();
                e.Cancel = true;
                return;
            }

            // A user name is only required for UsernamePassword, because Windows mode fills it
            // from the current identity.
            if (DrsAuthenticationType == DrsAuthenticationType.UsernamePassword &&
                string.IsNullOrEmpty(txt_Username.Text))
            {
                MessageDialog.Alert("User name is missing.");
                txt_Username.Focus();
                e.Cancel = true;
                return;
            }

            var info = new DrsConnectionInfo
            {
                AuthenticationType = DrsAuthenticationType,
                HostName = txt_HostName.Text,
                Username = txt_Username.Text,
                Password = txt_Password.Password
            };

            string error;
            // The connection is attempted before anything is saved, so a failed attempt keeps the
            // dialog open and leaves Settings unchanged.
            if (!info.ConnectToDrs(out error))
            {
                MessageDialog.Alert(error);
                e.Cancel = true;
                return;
            }

            Settings.Default.LastHost = txt_HostName.Text;
            Settings.Default.LastAuthenticationType = (int) DrsAuthenticationType;

            // In Windows mode the previously saved user name, password and remember flag are left
            // untouched.
            if (DrsAuthenticationType == DrsAuthenticationType.UsernamePassword)
            {
                Settings.Default.LastDrsUserName = txt_Username.Text;
                Settings.Default.LastRememberDrsPassword = chk_RememberPassword.IsChecked.Value;
                if (chk_RememberPassword.IsChecked == true)
                {
                    // An empty password, or an unchecked box, sets the stored password to null, so
                    // RefreshUI later has nothing to decrypt.
                    if (!string.IsNullOrEmpty(txt_Password.Password))
                    {
                        Settings.Default.LastDrsPassword = DpapiTools.EncryptString(DpapiTools.ToSecureString(txt_Password.Password));
                    }
                    else
                    {
                        Settings.Default.LastDrsPassword = null;
                    }
                }
                else
                {
                    Settings.Default.LastDrsPassword = null;
                }
            }

            Settings.Default.Save();
        }

        /// <summary>
        /// This also runs for the selections made in OnStarted, so the fields are filled as soon as
        /// the form starts.
        /// </summary>
        private void cmb_AuthenticationType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            RefreshUI();
        }
    }
}
