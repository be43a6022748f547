/*
 * Shows the storage folder tree fetched from the server and lets the user pick a folder, exposed
 * as Folder, its slash path and Result. The tree is loaded once in the constructor. FolderPath
 * flattens it into an id lookup to walk from the chosen folder up to the root. Ok, from its button
 * or a double click, closes the hosting Window, which must be this control's Parent.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cloudox.Server.Csom;
using Cloudox.Server.Csom.CloudoxServiceReference;
using Cyledex.Word.AddIn.ViewModels;

namespace Cyledex.Word.AddIn
{
    public partial class CloudoxFolderSelectorForm : UserControl
    {
        /// <summary>
        /// Root of the loaded tree, where both the displayed tree and the flattening start.
        /// </summary>
        private FolderInfo _rootFolderInfo = null;

        public CloudoxFolderSelectorForm()
        {
            this.InitializeComponent();
            var serviceClient = CloudoxWebServiceProxy.Create();
            // Synchronous server call made while the control is being built.
            var getFolderResult = serviceClient.GetStorageTree();
            _rootFolderInfo = getFolderResult.Entity;
            trv_Files.ItemsSource = new[] { new WelmebexStorageItemViewModel(_rootFolderInfo) };
        }

        public FolderInfo Folder { get; private set; }

        public string FolderPath
        {
            get
            {
                if (Folder == null)
                {
                    return null;
                }
                // Rebuilt on every read so that parent ids can be resolved to folder objects.
                var allFolders = FlattenFolders();
                List<string> names = new List<string>();
                // Stops at the root, whose parent is null, so the root's name never enters the
                // path. Example: with root > A > B and B chosen, the loop collects B, A, and
                // reversing gives "/A/B". Choosing the root itself gives "/".
                for (var folder = this.Folder; folder != null && folder.ParentFolderIdentifier != null; folder = folder.ParentFolderIdentifier != null ? allFolders[folder.ParentFolderIdentifier.Id] : null)
                {
                    names.Add(folder.Name);
                }
                names.Reverse();
                return "/" + string.Join("/", names);
            }
        }

        public bool Result { get; private set; }

        public Dictionary<int, FolderInfo> FlattenFolders()
        {
            var result = new Dictionary<int, FolderInfo>();
            FlattenFolders_Private(result, _rootFolderInfo);
            return result;
        }

        public void FlattenFolders_Private(Dictionary<int, FolderInfo> entries, FolderInfo folder)
        {
            // Depth-first, with each parent added before its children. Dictionary.Add throws if
            // two folders share an id.
            entries.Add(folder.Identifier.Id, folder);
            foreach (var subFolder in folder.SubFolders)
            {
                FlattenFolders_Private(entries, subFolder);
            }
        }

        private void trv_Files_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (FormCommands.Ok.CanExecute(null, this))
            {
                FormCommands.Ok.Execute(null, this);
            }
        }

        private void cb_Ok_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var selectedStroageItem = trv_Files.SelectedItem as WelmebexStorageItemViewModel;
            // Ok needs a selected tree item that carries a folder. This check also gates the
            // double click.
            e.CanExecute = selectedStroageItem != null && selectedStroageItem.Folder != null;
        }

        private void cb_Ok_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var selectedStroageItem = (WelmebexStorageItemViewModel)trv_Files.SelectedItem;

            Folder = selectedStroageItem.Folder;
            Result = true;
            ((Window)this.Parent).Close();
        }

        private void cb_Cancel_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void cb_Cancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ((Window)this.Parent).Close();
        }
    }
}
