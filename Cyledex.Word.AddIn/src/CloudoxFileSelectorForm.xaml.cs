/*
 * Lets the user pick a file from the server's storage tree. The constructor fetches the whole tree
 * through a new service client and shows its root as the single top node. OK is enabled only while
 * the selected node carries a file; running it fetches the full file by identifier, stores it in
 * File, sets Result and closes the host window. A double-click runs OK only when it is enabled,
 * and Cancel closes the window with Result left false. The Parent is expected to be a Window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cloudox.Server.Csom;
using Cloudox.Server.Csom.CloudoxServiceReference;
using Cyledex.Word.AddIn.ViewModels;

namespace Cyledex.Word.AddIn
{
    /// <summary>
    /// Interaction logic for CloudoxFileSelectorForm.xaml
    /// </summary>
    public partial class CloudoxFileSelectorForm : UserControl
    {
        FolderInfo _rootFolderInfo;
        public CloudoxFileSelectorForm()
        {
            InitializeComponent();
            ServiceClient client = CloudoxWebServiceProxy.Create();
            FolderInfoResult fires = client.GetStorageTree();

            _rootFolderInfo = fires.Entity;

            // The root is wrapped in a one-element array because ItemsSource needs a collection of
            // top-level nodes.
            trv_Files.ItemsSource = new object[] { new WelmebexStorageItemViewModel(_rootFolderInfo) };
        }

        public File File { get; private set; }
        public bool Result { get; private set; }

        #region Event Handlers
        private void trv_Files_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (FormCommands.Ok.CanExecute(null, this))
                FormCommands.Ok.Execute(null, this);
        }

        #endregion

        #region Form Commands

        private void cb_Ok_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            WelmebexStorageItemViewModel item = trv_Files.SelectedItem as WelmebexStorageItemViewModel;
            e.CanExecute = item != null && item.File != null;
        }

        private void cb_Ok_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            WelmebexStorageItemViewModel item = trv_Files.SelectedItem as WelmebexStorageItemViewModel;
            FileInfo fileInfo = item.File;

            ServiceClient client = CloudoxWebServiceProxy.Create();
            // The tree node only holds file info, so the full file is requested by its Id.
            FileResult fires = client.GetFile(new StorageIdentifier { Id = fileInfo.Identifier.Id });
            File = fires.Entity;

            Result = true;
            ((Window)Parent).Close();
        }

        private void cb_Cancel_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void cb_Cancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ((Window)Parent).Close();
        }
        #endregion
    }
}
