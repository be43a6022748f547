using System;
using System.Linq;
using System.Linq.Expressions;
using Cyledex.AX.Framework.Extensions;
using Microsoft.SharePoint.Client;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Storage.SharePoint.Common;
using Cyledex.AX.Storage.SharePoint.Exceptions;
using Cyledex.AX.Storage.SharePoint.Model;

namespace Cyledex.AX.Storage.SharePoint
{
   /// <summary>
   /// Provides methods for manipulating SharePoint documents.
   /// </summary>
   public partial class DocSharePointProxy : IDisposable
   {
      /// <summary>
      /// Creates the folder at the specified path relative to the SharePoint site URL
      /// and creates all the missing intermediate SharePoint folders along the way.
      /// </summary>
      /// <param name="relativeFolderPath">The relative folder path (relative to the SharePoint site URL) of the folder to create.</param>
      /// <returns>An instance of the <see cref="DocSharePointCreateFolderResult"/> class that contains
      /// the created folder and all the missing intermediate folders.</returns>
      public DocSharePointCreateFolderResult CreateFolder(string relativeFolderPath)
      {
         // The path must hold at least one non-blank character before anything else runs, so the
         // pending-request check and the server lookups below never see an empty path.
         relativeFolderPath.ThrowIfNullOrWhiteSpace(nameof(relativeFolderPath), "CreateFolder");

         try
         {
            // ExecuteQuery sends every operation queued on the shared client context. Refusing to
            // start while a request is pending keeps unrelated queued work from being sent, and
            // possibly failing, together with this call.
            if (_clientContext.HasPendingRequest)
            {
               throw new DocSharePointException(Messages.SharePointPendingRequestError);
            }

            // Normalizing to a server-relative path first lets the lookups below join segments
            // with "/" and pass them straight to GetFolderByServerRelativeUrl.
            relativeFolderPath = DocSharePointUrlHelper.GetServerRelativePath(this.SiteUrl, relativeFolderPath);
            // Leading and trailing slashes are trimmed and empty entries dropped, so
            // "/sites/x//Docs/a/" splits into the segments sites, x, Docs and a.
            var folders = relativeFolderPath.Trim('/', '\\').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

            // find out which intermediate folders exist
            Folder existingFolder = null;
            Exception exception = null;
            // i is the number of leading segments that make up the path being probed. Once the
            // loop ends, it equals the number of segments that already exist.
            var i = folders.Length;
            // The probe walks from the full path upward and stops at the deepest folder that
            // exists. For segments a/b/c it tries a/b/c, then a/b, then a. If a/b is found, i is 2
            // and only c remains to be created.
            while (i >= 1)
            {
               var path = string.Join("/", folders, 0, i);
               try
               {
                  existingFolder = GetFolderInternal(path);
                  break;
               }
               catch (Exception ex)
               {
                  // Only the last failure is kept. When every probe fails, this is the error from
                  // the shortest path, the first segment alone.
                  exception = ex;
                  i--;
               }
            }

            // No prefix of the path could be resolved, so nothing can be created under it. The
            // last lookup error is rethrown and is then wrapped by the handler below.
            if(existingFolder == null)
            {
               throw exception;
            }

            var result = new DocSharePointCreateFolderResult(new DocSharePointFolder(existingFolder));

            // The whole path already exists. The result holds only that folder, and nothing is
            // created.
            if (i == folders.Length)
            {
               return result;
            }

            // Create the remaining (missing) folders 
            var remainingFoldersPath = String.Join("/", folders, i, folders.Length - i);
            // The remaining segments are created one level at a time, each under the folder
            // created just before it.
            result = CreateFolder(result, remainingFoldersPath);
            return result;
         }
         catch (Exception ex)
         {
            // Server permission failures are turned into the add-on's unauthorized exception so
            // callers can tell access problems apart from other failures.
            if (ex is ServerUnauthorizedAccessException)
            {
               throw new DocSharePointUnauthorizedAccessException(
                  String.Format(Messages.SharePointCreateFolderFailed, relativeFolderPath), ex);
            }

            // This rethrow keeps an unauthorized exception raised deeper in the call from being
            // wrapped a second time as a generic failure.
            if (ex is DocSharePointUnauthorizedAccessException)
            {
               throw;
            }

            throw new DocSharePointException(
               String.Format(Messages.SharePointCreateFolderFailed, relativeFolderPath, ex.Message), ex);
         }
      }

      /// <summary>
      /// Each call creates exactly one folder, the first segment of remainingPath, under
      /// result.CreatedFolder. It then recurses on the rest, so the number of server round trips
      /// equals the number of segments to create. remainingPath must contain at least one segment.
      /// </summary>
      internal DocSharePointCreateFolderResult CreateFolder(DocSharePointCreateFolderResult result, string remainingPath)
      {
         if (_clientContext.HasPendingRequest)
         {
            throw new DocSharePointException(Messages.SharePointPendingRequestError);
         }

         // Empty entries are dropped, so a doubled slash never produces a folder with an empty
         // name.
         var folders = remainingPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
         var folder = folders[0];
         var newFolder = result.CreatedFolder.ClientSideFolder().Folders.Add(folder);
         // The new folder is loaded in the same round trip so that its TimeCreated is available
         // for the age check on the next level or at the end.
         _clientContext.Load(newFolder);
         _clientContext.ExecuteQueryWithRetry(3, 1);

         // mitigate_eventual_consistency
         if ((DateTime.UtcNow - result.CreatedFolder.TimeCreated.Value).TotalSeconds <= 10)
         {
            // A parent counts as newly created, and is recorded in MissingFolders, when its
            // creation time is at most 10 seconds old. This also applies to the existing starting
            // folder when it was created within that window, for example by a concurrent call.
            result.MissingFolders.Add(result.CreatedFolder);
         }

         // The folder just created becomes the parent for the next segment and is the folder
         // finally returned.
         result.CreatedFolder = new DocSharePointFolder(newFolder);

         if (folders.Length > 1)
         {
            // This drops the segment just created. For "b/c", the next call gets "c".
            var path = string.Join("/", folders, 1, folders.Length - 1);
            result = CreateFolder(result, path);
         }
         else
         {
            // mitigate_eventual_consistency
            if ((DateTime.UtcNow - result.CreatedFolder.TimeCreated.Value).TotalSeconds <= 10)
            {
               // The deepest folder has no further call that would record it as a parent, so it is
               // checked and recorded here.
               result.MissingFolders.Add(result.CreatedFolder);
            }
         }

         return result;
      }

      /// <summary>
      /// Deletes the specified SharePoint <see cref="DocSharePointFile"/>.
      /// </summary>
      /// <param name="file">The <see cref="DocSharePointFile"/> to be deleted.</param>
      /// <exception cref="DocSharePointUnauthorizedAccessException">
      /// Thrown when the user has no permissions to view and/or manipulate the file.
      /// </exception>
      /// <exception cref="ObjectDisposedException">The <see cref="DocSharePointProxy"/> instance has been disposed.</exception>
      /// <exception cref="DocSharePointException">An error has occured while deleting the file.</exception>
      public void DeleteFile(DocSharePointFile file)
      {
         // Both the file object and its server-relative URL are validated before the string
         // overload runs, so a file object without a URL fails with an argument error rather than
         // a server error.
         file.ThrowIfNull(nameof(file), nameof(DeleteFile));
         file.ServerRelativeUrl.ThrowIfNullOrWhiteSpace("file.ServerRelativeUrl", nameof(DeleteFile));

         DeleteFile(file.ServerRelativeUrl);
      }

      /// <summary>
      /// Deletes the specified SharePoint file.
      /// </summary>
      /// <param name="relativeOrFullFilePath">The relative (to library or the SharePoint site url) or full path to the file to be deleted.</param>
      /// <exception cref="DocSharePointUnauthorizedAccessException">
      /// Thrown when the user has no permissions to view and/or manipulate the file.
      /// </exception>
      /// <exception cref="ObjectDisposedException">The <see cref="DocSharePointProxy"/> instance has been disposed.</exception>
      /// <exception cref="DocSharePointException">An error has occured while deleting the file.</exception>
      public void DeleteFile(string relativeOrFullFilePath)
      {
         relativeOrFullFilePath.ThrowIfNullOrWhiteSpace(nameof(relativeOrFullFilePath), nameof(DeleteFile));

         try
         {
            if (_clientContext.HasPendingRequest)
            {
               throw new DocSharePointException(Messages.SharePointPendingRequestError);
            }

            // The file is only resolved here. The delete is queued and sent to the server in a
            // single ExecuteQuery.
            var file = GetFileInternal(relativeOrFullFilePath, false, false);
            file.DeleteObject();
            this._clientContext.ExecuteQueryWithRetry(3, 1);
         }
         catch (Exception ex)
         {
            if (ex is ServerUnauthorizedAccessException)
            {
               throw new DocSharePointUnauthorizedAccessException(ex);
            }

            if (ex is DocSharePointUnauthorizedAccessException)
            {
               throw;
            }

            // The server reports a missing file by the .NET type name of its exception. Matching
            // that name turns it into the add-on's not-found exception instead of a generic delete
            // failure.
            if (ex is ServerException serverException && serverException.ServerErrorTypeName.Equals("System.IO.FileNotFoundException"))
            {
               throw new DocSharePointNotFoundException(
                  String.Format(Messages.SharePointFileNotFound, relativeOrFullFilePath));
            }

            throw new DocSharePointException(
               String.Format(Messages.SharePointDeleteFileFailed, relativeOrFullFilePath, ex.Message), ex);
         }
      }
      
      /// <summary>
      /// Deletes the specified SharePoint file version.
      /// </summary>
      /// <param name="relativeOrFullFilePath">The relative (to library or the SharePoint site url) or full path to the file to be deleted.</param>
      /// <param name="versionId">The ID of the version to be deleted.</param>
      /// <exception cref="DocSharePointException">
      /// Thrown when an error occured while getting the file versions or when no file version could be found
      /// with the provided <paramref name="versionId"/>.
      /// </exception>
      /// <exception cref="DocSharePointUnauthorizedAccessException">
      /// Thrown when the user has no permissions to view and/or manipulate the file.
      /// </exception>
      /// <exception cref="ObjectDisposedException">The <see cref="DocSharePointProxy"/> instance has been disposed.</exception>
      public DocSharePointFile DeleteFileVersion(string relativeOrFullFilePath, int versionId)
      {
         relativeOrFullFilePath.ThrowIfNullOrWhiteSpace(nameof(relativeOrFullFilePath), nameof(DeleteFileVersion));

         try
         {
            if (_clientContext.HasPendingRequest)
            {
               throw new DocSharePointException(Messages.SharePointPendingRequestError);
            }

            var file = GetFileInternal(relativeOrFullFilePath, false, true);
            
            // A version counts as present if it is either the current UI version or an entry in
            // the version history. The file's Versions collection must therefore be available on
            // the returned file.
            if (!file.UIVersion.Equals(versionId) && !file.Versions.Any(fileVersion => fileVersion.ID.Equals(versionId)))
            {
               throw new DocSharePointNotFoundException(
                  String.Format(Messages.SharePointFileVersionNotFound,
                     relativeOrFullFilePath, versionId));
            }
            
            // DeleteByID is only queued here. Any server-side failure surfaces at ExecuteQuery and
            // goes through the same exception mapping.
            file.Versions.DeleteByID(versionId);
            _clientContext.ExecuteQueryWithRetry(3, 1);
            // The returned wrapper is built from the same client object, so it reflects whatever
            // state that object holds after the delete.
            return new DocSharePointFile(file, _clientContext);
         }
         catch (Exception ex)
         {
            if (ex is ServerUnauthorizedAccessException)
            {
               throw new DocSharePointUnauthorizedAccessException(ex);
            }

            if (ex is DocSharePointUnauthorizedAccessException)
            {
               throw;
            }

            if (ex is ServerException serverException && serverException.ServerErrorTypeName.Equals("System.IO.FileNotFoundException"))
            {
               throw new DocSharePointNotFoundException(
                  String.Format(Messages.SharePointFileNotFound, relativeOrFullFilePath));
            }

            throw new DocSharePointException(
               String.Format(Messages.SharePointDeleteFileVersionFailed, relativeOrFullFilePath, versionId), ex);
         }
      }
      
      /// <summary>
      /// Deletes the specified SharePoint file version.
      /// </summary>
      /// <param name="relativeOrFullFilePath">The relative (to library or the SharePoint site url) or full path to the file to be deleted.</param>
      /// <param name="versionLabel">The version label of the version to be deleted.</param>
      /// <exception cref="DocSharePointException">
      /// Thrown when an error occured while getting the file versions or when no file version could be found
      /// with the provided <paramref name="versionLabel"/>.
      /// </exception>
      /// <exception cref="DocSharePointUnauthorizedAccessException">
      /// Thrown when the user has no permissions to view and/or manipulate the file.
      /// </exception>
      /// <exception cref="ObjectDisposedException">The <see cref="DocSharePointProxy"/> instance has been disposed.</exception>
      public DocSharePointFile DeleteFileVersion(string relativeOrFullFilePath, string versionLabel)
      {
         relativeOrFullFilePath.ThrowIfNullOrWhiteSpace(nameof(relativeOrFullFilePath), nameof(DeleteFileVersion));

         try
         {
            if (_clientContext.HasPendingRequest)
            {
               throw new DocSharePointException(Messages.SharePointPendingRequestError);
            }

            var file = GetFileInternal(relativeOrFullFilePath, false, true);

            // The label comparison is an exact string match, so a label must be given exactly as
            // the server reports it.
            if (!file.UIVersionLabel.Equals(versionLabel) && !file.Versions.Any(fileVersion => fileVersion.VersionLabel.Equals(versionLabel)))
            {
               throw new DocSharePointNotFoundException(
                  String.Format(Messages.SharePointFileVersionNotFound,
                     relativeOrFullFilePath, versionLabel));
            }

            file.Versions.DeleteByLabel(versionLabel);
            _clientContext.ExecuteQueryWithRetry(3, 1);
            return new DocSharePointFile(file, _clientContext);
         }
         catch (Exception ex)
         {
            if (ex is ServerUnauthorizedAccessException)
            {
               throw new DocSharePointUnauthorizedAccessException(ex);
            }

            if (ex is DocSharePointUnauthorizedAccessException)
            {
               throw;
            }

            if (ex is ServerException serverException && serverException.ServerErrorTypeName.Equals("System.IO.FileNotFoundException"))
            {
               throw new DocSharePointNotFoundException(
                  String.Format(Messages.SharePointFileNotFound, relativeOrFullFilePath));
            }

            throw new DocSharePointException(
               String.Format(Messages.SharePointDeleteFileVersionFailed, relativeOrFullFilePath, versionLabel), ex);
         }
      }

      /// <summary>
      /// Deletes the version history of the specified SharePoint file.
      /// </summary>
      /// <param name="relativeOrFullFilePath">The relative (to library or the SharePoint site url) or full path to the file whos version history to delete.</param>
      /// <exception cref="DocSharePointException">
      /// Thrown when an error occured while getting the file.
      /// </exception>
      /// <exception cref="DocSharePointUnauthorizedAccessException">
      /// Thrown when the user has no permissions to view and/or manipulate the file.
      /// </exception>
      /// <exception cref="ObjectDisposedException">The <see cref="DocSharePointProxy"/> instance has been disposed.</exception>
      public DocSharePointFile DeleteFileVersionHistory(string relativeOrFullFilePath)
      {
         relativeOrFullFilePath.ThrowIfNullOrWhiteSpace(nameof(relativeOrFullFilePath), nameof(DeleteFileVersionHistory));

         try
         {
            if (_clientContext.HasPendingRequest)
            {
               throw new DocSharePointException(Messages.SharePointPendingRequestError);
            }

            var file = GetFileInternal(relativeOrFullFilePath, false, true);

            // When there is no history, no server round trip is made, and the file is returned
            // unchanged.
            if (file.Versions.Count > 0)
            {
               file.Versions.DeleteAll();
               _clientContext.ExecuteQueryWithRetry(3, 1);
            }

            return new DocSharePointFile(file, _clientContext);
         }
         catch (Exception ex)
         {
            if (ex is ServerUnauthorizedAccessException)
            {
               throw new DocSharePointUnauthorizedAccessException(ex);
            }

            if (ex is DocSharePointUnauthorizedAccessException)
            {
               throw;
            }

            if (ex is ServerException serverException && serverException.ServerErrorTypeName.Equals("System.IO.FileNotFoundException"))
            {
               throw new DocSharePointNotFoundException(
                  String.Format(Messages.SharePointFileNotFound, relativeOrFullFilePath));
            }

            throw new DocSharePointException(
               String.Format(Messages.SharePointDeleteFileVersionHistoryFailed, relativeOrFullFilePath), ex);
         }
      }
      
      /// <summary>
      /// Deletes the specified SharePoint <see cref="DocSharePointFolder"/>.
      /// </summary>
      /// <param name="folder">The <see cref="DocSharePointFolder"/> to be deleted.</param>
      /// <exception cref="DocSharePointUnauthorizedAccessException">
      /// Thrown when the user has no permissions to view and/or manipulate the folder.
      /// </exception>
      /// <exception cref="ObjectDisposedException">The <see cref="DocSharePointProxy"/> instance has been disposed.</exception>
      /// <exception cref="DocSharePointException">An error has occured while deleting the folder.</exception>
      public void DeleteFolder(DocSharePointFolder folder)
      {
         folder.ThrowIfNull(nameof(folder), nameof(DeleteFolder));
         folder.ServerRelativeUrl.ThrowIfNullOrWhiteSpace("folder.ServerRelativeUrl", nameof(DeleteFolder));

         // The folder's server-relative URL is passed to the string overload, so both overloads
         // share one error mapping.
         DeleteFolder(folder.ServerRelativeUrl);
      }

      /// <summary>
      /// Deletes the specified SharePoint folder.
      /// </summary>
      /// <param name="relativeFolderPath">The relative (to library or the SharePoint site url) path to the folder to be deleted.</param>
      /// <exception cref="DocSharePointUnauthorizedAccessException">
      /// Thrown when the user has no permissions to view and/or manipulate the folder.
      /// </exception>
      /// <exception cref="ObjectDisposedException">The <see cref="DocSharePointProxy"/> instance has been disposed.</exception>
      /// <exception cref="DocSharePointException">An error has occured while deleting the folder.</exception>
      public void DeleteFolder(string relativeFolderPath)
      {
         relativeFolderPath.ThrowIfNullOrWhiteSpace(nameof(relativeFolderPath), nameof(DeleteFolder));

         try
         {
            if (_clientContext.HasPendingRequest)
            {
               throw new DocSharePointException(Messages.SharePointPendingRequestError);
            }

            // A folder that cannot be resolved fails here or at ExecuteQuery. A server
            // file-not-found error is reported as a folder not-found error.
            var folder = GetFolderInternal(relativeFolderPath);
            folder.DeleteObject();
            this._clientContext.ExecuteQueryWithRetry(3, 1);
         }
         catch (Exception ex)
         {
            if (ex is ServerUnauthorizedAccessException)
            {
               throw new DocSharePointUnauthorizedAccessException(ex);
            }

            if (ex is DocSharePointUnauthorizedAccessException)
            {
               throw;
            }

            if (ex is ServerException serverException && serverException.ServerErrorTypeName.Equals("System.IO.FileNotFoundException"))
            {
               throw new DocSharePointNotFoundException(
                  String.Format(Messages.SharePointFolderNotFound, relativeFolderPath));
            }

            throw new DocSharePointException(
               String.Format(Messages.SharePointDeleteFolderFailed, relativeFolderPath, ex.Message), ex);
         }
      }

      /// <summary>
      /// Checks if a file exists in the SharePoint site.
      /// </summary>
      /// <param name="relativeOrFullFilePath">The relative (to library or the SharePoint site url) 
      /// or full path to the file to be checked.</param>
      /// <returns>True if the file exists, false otherwise.</returns>
      public bool FileExists(string relativeOrFullFilePath)
      {
         relativeOrFullFilePath.ThrowIfNullOrWhiteSpace(nameof(relativeOrFullFilePath), nameof(FileExists));

         try
         {
            if (_clientContext.HasPendingRequest)
            {
               throw new DocSharePointException(Messages.SharePointPendingRequestError);
            }

            Microsoft.SharePoint.Client.File file;

            // Absolute URLs are resolved with GetFileByUrl. Anything else is treated as relative
            // and normalized against the site URL first.
            if (Uri.TryCreate(relativeOrFullFilePath, UriKind.Absolute, out Uri uri))
            {
               file = _clientContext.Web.GetFileByUrl(uri.ToString());
            }
            else
            {
               var serverRelativePath = DocSharePointUrlHelper.GetServerRelativePath(SiteUrl, relativeOrFullFilePath);
               file = _clientContext.Web.GetFileByServerRelativeUrl(serverRelativePath);
            }

            // Only the Exists property is requested, which keeps the response small.
            _clientContext.Load(file, f => f.Exists);
            this._clientContext.ExecuteQueryWithRetry(3, 1);
            return file.Exists;
         }
         catch (Exception ex)
         {
            if (ex is ServerUnauthorizedAccessException)
            {
               throw new DocSharePointUnauthorizedAccessException(ex);
            }

            if (ex is DocSharePointUnauthorizedAccessException)
            {
               throw;
            }

            // A file-not-found error from the server means the answer is "does not exist", so it
            // is returned as false rather than thrown.
            if (ex is ServerException serverException && serverException.ServerErrorTypeName.Equals("System.IO.FileNotFoundException"))
            {
               return false;
            }

            throw new DocSharePointException(
               String.Format(Messages.SharePointFileExistsFailed, relativeOrFullFilePath, ex.Message), ex);
         }
      }
   }
}
