using System;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using PelvoNo.DialogModel;

namespace PelvoNo.UserInterface
{
    /// <summary>
    /// What InstallerWindow shows: the current page, the state of its buttons and the bundle's data.
    /// The buttons move through the wizard pages; the engine's detect, plan and apply move on from there.
    /// </summary>
    public class InstallerViewModel : NotifyPropertyChangedObject
    {
        private static readonly Dialog[] WizardPages = { Dialog.Welcome, Dialog.Eula, Dialog.InstallDir, Dialog.ReadyToInstall };

        private readonly CustomBootstrapperApplication _bootstrapperApplication;
        private readonly Action _close;
        private Dialog _currentDialog;
        private bool _olderVersionInstalled;

        public InstallerViewModel(CustomBootstrapperApplication bootstrapperApplication, IntPtr windowHandle, Action close)
        {
            _bootstrapperApplication = bootstrapperApplication;
            _close = close;
            Data = new InstallerData(bootstrapperApplication);
            Data.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "TermsAccepted")
                    ShowDialog(_currentDialog);
            };

            bootstrapperApplication.DetectRelatedBundle += (sender, e) => _olderVersionInstalled |= e.Operation == RelatedOperation.MajorUpgrade;
            bootstrapperApplication.DetectComplete += (sender, e) =>
            {
                if (e.Status >= 0 && bootstrapperApplication.Command.Action == LaunchAction.Uninstall)
                    Plan(LaunchAction.Uninstall);
                else
                    ShowDialog(e.Status < 0 ? Dialog.Error : _olderVersionInstalled ? Dialog.UninstallOlderVersionFirst : Dialog.Welcome);
            };
            bootstrapperApplication.PlanComplete += (sender, e) =>
            {
                if (e.Status < 0)
                    ShowDialog(Dialog.Error);
                else
                    bootstrapperApplication.Engine.Apply(windowHandle);
            };
            bootstrapperApplication.ExecutePackageBegin += (sender, e) => Data.ProgressMessage = e.PackageId;
            bootstrapperApplication.Progress += (sender, e) => Data.Progress = e.OverallPercentage;
            bootstrapperApplication.ApplyComplete += (sender, e) => ShowDialog(e.Status < 0 ? Dialog.Error : Dialog.Exit);
        }

        public InstallerData Data { get; private set; }
        public DialogAction Back { get; } = new DialogAction("Back");
        public DialogAction Next { get; } = new DialogAction("Next");
        public DialogAction Cancel { get; } = new DialogAction("Cancel");
        public DialogAction Finish { get; } = new DialogAction("Finish");

        public Dialog CurrentDialog
        {
            get { return _currentDialog; }
        }

        public void Start()
        {
            _bootstrapperApplication.Engine.Detect();
        }

        public void GoBack()
        {
            ShowDialog(WizardPages[Array.IndexOf(WizardPages, _currentDialog) - 1]);
        }

        /// <summary>
        /// The last wizard page (ready to install) goes on to the installation itself.
        /// </summary>
        public void GoNext()
        {
            int index = Array.IndexOf(WizardPages, _currentDialog);
            if (index == WizardPages.Length - 1)
                Plan(LaunchAction.Install);
            else
                ShowDialog(WizardPages[index + 1]);
        }

        /// <summary>
        /// Cancel and Finish both end the installer; finishing an installation opens the example
        /// browser's page when asked for.
        /// </summary>
        public void Close()
        {
            if (_currentDialog == Dialog.Exit && Data.LaunchExampleBrowser)
                BrowserHelper.OpenUrl(Data.InstallationCompleteUrl);
            _close();
        }

        private void Plan(LaunchAction action)
        {
            ShowDialog(Dialog.Progress);
            _bootstrapperApplication.Engine.Plan(action);
        }

        private void ShowDialog(Dialog dialog)
        {
            int index = Array.IndexOf(WizardPages, dialog);
            bool isWizardPage = index >= 0;
            Back.SetState(index > 0, true);
            Next.SetState(isWizardPage, dialog != Dialog.Eula || Data.TermsAccepted);
            Cancel.SetState(isWizardPage, true);
            Finish.SetState(!isWizardPage && dialog != Dialog.Progress, true);
            foreach (var action in new[] { Back, Next, Cancel, Finish })
                action.RaisePropertyChanged();

            _currentDialog = dialog;
            OnPropertyChanged("CurrentDialog");
        }
    }
}
