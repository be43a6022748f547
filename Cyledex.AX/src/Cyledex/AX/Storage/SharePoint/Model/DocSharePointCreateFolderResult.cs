/*
 * Holds the outcome of creating a folder: the folder that was created, if any, and a collection of
 * missing folders. The parameterless constructor starts with no folder and an empty collection.
 * The folder constructor chains to it, so MissingFolders is non-null until a caller assigns it.
 */
namespace Cyledex.AX.Storage.SharePoint.Model
{
    public class DocSharePointCreateFolderResult
    {
        private DocSharePointFolder createdFolder;
        private DocSharePointFolderCollection missingFolders;

        public DocSharePointCreateFolderResult()
        {
            createdFolder = null;
            missingFolders = new DocSharePointFolderCollection();
        }

        public DocSharePointCreateFolderResult(DocSharePointFolder folder) : this()
        {
            createdFolder = folder;
        }

        public DocSharePointFolder CreatedFolder
        {
            get
            {
                return createdFolder;
            }
            set
            {
                createdFolder = value;
            }
        }

        public DocSharePointFolderCollection MissingFolders
        {
            get
            {
                return missingFolders;
            }
            set
            {
                missingFolders = value;
            }
        }
    }
}
