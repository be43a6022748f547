namespace PelvoNo.UserInterface
{
    /// <summary>
    /// A page of the installer. InstallerWindow draws each page with the DataTemplate for its type.
    /// </summary>
    public abstract class DialogView
    {
    }

    public class WelcomeDialogView : DialogView { }
    public class EulaDialogView : DialogView { }
    public class InstallDirDialogView : DialogView { }
    public class ReadyToInstallDialogView : DialogView { }
    public class ProgressDialogView : DialogView { }
    public class ExitDialogView : DialogView { }
    public class ErrorDialogView : DialogView { }
    public class UninstallOlderVersionFirstDialogView : DialogView { }
}
