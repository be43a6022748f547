/*
 * Holds the upload settings a caller can adjust. The constructor's defaults are: do not overwrite,
 * do not create missing folders, clean up after a failed upload, and start with an empty column
 * collection.
 */
namespace Cyledex.AX.Storage.SharePoint.Model
{
    public class DocSharePointFileUploadOptions
    {
        public DocSharePointFileUploadOptions()
        {
            OverwriteIfExists = false;
            CreateNonExistingFolders = false;
            CleanUpWhenUploadFails = true;
            Columns = new DocSharePointColumnCollection();
        }

        public bool OverwriteIfExists { get; set; }
        public bool CreateNonExistingFolders { get; set; }
        public bool CleanUpWhenUploadFails { get; set; }
        public DocSharePointColumnCollection Columns { get; set; }
    }
}
