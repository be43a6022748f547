using System.Windows;
using System.Windows.Interop;
using System.Windows.Navigation;

namespace PelvoNo.UserInterface
{
    public partial class InstallerWindow : Window
    {
        private InstallerViewModel _model;

        public InstallerWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called once the window is shown: the engine's events arrive on its own thread, so the
        /// window is closed through its dispatcher.
        /// </summary>
        public void Start(CustomBootstrapperApplication bootstrapperApplication)
        {
            _model = new InstallerViewModel(bootstrapperApplication, new WindowInteropHelper(this).Handle, () => Dispatcher.Invoke(Close));
            DataContext = _model;
            _model.Start();
        }

        private void OnBack(object sender, RoutedEventArgs e)
        {
            _model.GoBack();
        }

        private void OnNext(object sender, RoutedEventArgs e)
        {
            _model.GoNext();
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            _model.Close();
        }

        private void OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            BrowserHelper.OpenUrl(e.Uri.AbsoluteUri);
        }
    }
}
