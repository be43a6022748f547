/*
 * Builds a display tree over storage folders and files, where each node wraps either a folder or a
 * file. Constructing a node builds its whole subtree at once. A folder node lists its subfolders
 * by name first, then its files by name.
 */
using System.Linq;
using Cloudox.Server.Csom.CloudoxServiceReference;

namespace Cyledex.Word.AddIn.ViewModels
{
    public class WelmebexStorageItemViewModel : TreeNodeViewModelBase<WelmebexStorageItemViewModel>
    {
        public WelmebexStorageItemViewModel(FolderInfo rootFolder)
            : this(rootFolder, null) //initializes the ModelObject as FolderInfo
        {
            // This runs only after the chained constructor's Refresh has built the tree, and only
            // the node built here carries it.
            IsRootFolder = true;
        }

        private WelmebexStorageItemViewModel(FolderInfo folder, FileInfo template)
        {
            _folder = folder;
            _template = template;
            //Templates folder is hidden by default
            IsDummyRoot = _folder!=null;
            ModelObject = _folder == null ? (object) _template : _folder;
            IsExpanded = true;
            Refresh();
        }

        public bool IsRootFolder { get; private set; }

        private readonly FileInfo _template;
        private readonly FolderInfo _folder;

      
        public bool IsFolder => _folder != null;

        public bool IsFile => !IsFolder;

        public FileInfo File => _template;

        public FolderInfo Folder => _folder;

        /// <summary>
        /// A node built from a null root folder throws here, because it then has neither a folder
        /// nor a file.
        /// </summary>
        public string Name => _folder != null ? _folder.Name : _template.Name;

        protected override void OnRefresh()
        {
            Children.Clear();

            if (IsFolder)
            {
                //add sub template folders - first
                foreach (var folder in _folder.SubFolders.OrderBy(tf => tf.Name))
                {
                    Children.Add(new WelmebexStorageItemViewModel(folder, null));
                }

                //add templates - second
                foreach (
                    var templ in 
                    _folder.Files.OrderBy(t => t.Name))
                {
                    Children.Add(new WelmebexStorageItemViewModel(null, templ));
                }
            }
        }
    }
}
