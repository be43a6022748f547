/*
 * Serves as the data model the installer dialogs bind to. Product details and the install
 * directory are kept in the engine's string variables, not in fields. Their getters format a
 * bracketed variable reference through the engine, and their setters write the engine variable and
 * then notify under the variable's name, which equals the property name. The acceptance flag, the
 * browser-launch choice, the progress message and the progress value are held locally.
 * ProgressMessage and Progress skip notification when the value is unchanged.
 */
using System;
using PelvoNo.UserInterface;

namespace PelvoNo.DialogModel
{
    public class InstallerData : NotifyPropertyChangedObject
    {
        private CustomBootstrapperApplication _bootstrapperApplication;        
        private bool _termsAccepted;
        private bool _launchExampleBrowser;
        private string _progressMessage;
        private int _progress;
        private const string BVAR_ProductManufacturer = "ProductManufacturer";
        private const string BVAR_ProductName = "ProductName";
        private const string BVAR_ProductVersion = "ProductVersion";
        private const string BVAR_SurveyUrl = "SurveyUrl";
        private const string BVAR_InstallationCompleteUrl = "InstallationCompleteUrl";
        private const string BVAR_InstallDir = "InstallDir";

        public InstallerData(CustomBootstrapperApplication bootstrapperApplication)
        {
            _bootstrapperApplication = bootstrapperApplication;
            // Turns the browser-launch option on by default; this goes through the setter, so a
            // change notification is raised here as well.
            LaunchExampleBrowser = true;
        }

        public string InstallerTitle
        {
            get
            {
                // Built on each read; for example, a ProductName of "Foo" gives "Foo Setup".
                return ProductName + " Setup";
            }
        }

        public string ProductManufacturer
        {
            get { return GetBurnVariable(BVAR_ProductManufacturer); }
            set
            {
                SetBurnVariable(BVAR_ProductManufacturer, value);
                // The notified name is the variable constant, which matches the property name, so
                // bindings on ProductManufacturer update.
                OnPropertyChanged(BVAR_ProductManufacturer);
            }
        }

        public string ProductName
        {
            get { return GetBurnVariable(BVAR_ProductName); }
            set
            {
                SetBurnVariable(BVAR_ProductName, value);
                OnPropertyChanged(BVAR_ProductName);
            }
        }

        public string ProductVersion
        {
            get { return GetBurnVariable(BVAR_ProductVersion); }
            set
            {
                SetBurnVariable(BVAR_ProductVersion, value);
                OnPropertyChanged(BVAR_ProductVersion);
            }
        }

        public string SurveyUrl
        {
            // Read-only: the value comes only from the engine variable.
            get { return GetBurnVariable(BVAR_SurveyUrl); }
        }

        public string InstallationCompleteUrl
        {
            get { return GetBurnVariable(BVAR_InstallationCompleteUrl); }
        }

        public string InstallDir
        {
            get { return GetBurnVariable(BVAR_InstallDir); }
            set
            {
                SetBurnVariable(BVAR_InstallDir, value);
                OnPropertyChanged(BVAR_InstallDir);
            }
        }

        public bool TermsAccepted
        {
            get
            {
                return _termsAccepted;
            }
            set
            {
                // Notifies on every assignment, including when the value is unchanged.
                _termsAccepted = value;
                OnPropertyChanged("TermsAccepted");
            }
        }

        public bool LaunchExampleBrowser
        {
            get
            {
                return _launchExampleBrowser;
            }
            set
            {
                _launchExampleBrowser = value;
                OnPropertyChanged("LaunchExampleBrowser");
            }
        }

        public string ProgressMessage
        {
            get
            {
                return _progressMessage;
            }
            set
            {
                if (_progressMessage == value)
                    return;

                _progressMessage = value;
                OnPropertyChanged("ProgressMessage");
            }
        }

        public int Progress
        {
            get
            {
                return _progress;
            }
            set
            {
                if (_progress == value)
                    return;

                _progress = value;
                OnPropertyChanged("Progress");
            }
        }

        private string GetBurnVariable(string name)
        {
            // Builds a reference such as "[InstallDir]" and lets the engine substitute the
            // variable's value, so every read goes to the engine and nothing is cached here.
            return _bootstrapperApplication.Engine.FormatString(string.Format("[{0}]", name));
        }

        private void SetBurnVariable(string name, string value)
        {
            // Stores the value as a string variable in the engine under the given name, and that
            // name is what later reads format.
            _bootstrapperApplication.Engine.StringVariables[name] = value;
        }
    }
}
