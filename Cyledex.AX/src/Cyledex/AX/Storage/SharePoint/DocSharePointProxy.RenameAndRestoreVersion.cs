/*
 * Renames SharePoint files and folders by moving them to a new name inside their current parent
 * folder, and restores a file to an earlier version, all through the shared client context. Each
 * method first rejects blank arguments and refuses to start while the context still has a queued
 * request, which the next execute would otherwise send along with its own. The work runs in
 * rounds: load the needed properties, execute with retry, queue the move or restore, execute
 * again, then wrap the refreshed item or file for return. Server errors are turned into the
 * proxy's own exceptions for unauthorized access, not found, or a general failure.
 */
using System;
using System.Linq;
using Cyledex.AX.Framework.Extensions;
using Microsoft.SharePoint.Client;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Storage.SharePoint.Common;
using Cyledex.AX.Storage.SharePoint.Exceptions;
using Cyledex.AX.Storage.SharePoint.Model;

namespace Cyledex.AX.Storage.SharePoint
{
    /// <summary>
    /// Represents an instance of a SharePoint proxy that provides methods for
    /// interacting with files and folders on SharePoint.
    /// </summary>
    public partial class DocSharePointProxy : IDisposable
    {
        /// <summary>
        /// Accepts either an absolute URL or a site-relative path, and returns the list item as it
        /// stands after the rename.
        /// </summary>
        public DocSharePointListItem RenameFile(string relativeFilePathOrUrl, string newFileName, bool overwriteIfDestinationExists = true)
        {
            relativeFilePathOrUrl.ThrowIfNullOrWhiteSpace(nameof(relativeFilePathOrUrl), nameof(RenameFile));
            newFileName.ThrowIfNullOrWhiteSpace(nameof(newFileName), nameof(RenameFile));

            if (_clientContext.HasPendingRequest)
                throw new DocSharePointException(Messages.SharePointPendingRequestError);

            try
            {
                Microsoft.SharePoint.Client.File file;
                if (Uri.TryCreate(relativeFilePathOrUrl, UriKind.Absolute, out Uri uri))
                {
                    file = _clientContext.Web.GetFileByUrl(uri.ToString());
                }
                else
                {
                    string relativeFileServerPath = DocSharePointUrlHelper.GetServerRelativePath(SiteUrl, relativeFilePathOrUrl);
                    file = _clientContext.Web.GetFileByServerRelativeUrl(relativeFileServerPath);
                }

                // FileDirRef, the parent folder path, is loaded explicitly because the destination
                // is built from it; none of these values can be read until the execute that
                // follows.
                _clientContext.Load(
                    file, p => p.ServerRelativeUrl, p => p.ListItemAllFields, p => p.ListItemAllFields["FileDirRef"]);
                _clientContext.ExecuteQueryWithRetry(3, 1);

                var folderPath = (string)file.ListItemAllFields["FileDirRef"];
                // Joining the parent folder with the new name means only the name changes and the
                // file stays in the same folder.
                var destinationPath = DocSharePointUrlHelper.GetServerRelativePath(SiteUrl, DocSharePointUrlHelper.CombineUrlPath(folderPath, newFileName));

                // Editor and modified values are kept on the move; Overwrite is added only when
                // the caller allows an existing file at the destination to be replaced.
                var options = MoveOperations.RetainEditorAndModifiedOnMove;
                if (overwriteIfDestinationExists)
                {
                    options |= MoveOperations.Overwrite;
                }

                // The move is only queued here; it is sent to the server together with the load
                // below in the next execute.
                file.MoveTo(destinationPath, options);

                // Reloading the item after the move makes the returned item carry its new name and
                // file or folder data.
                _clientContext.Load(
                    file.ListItemAllFields,
                    l => l.DisplayName,
                    l => l.FileSystemObjectType,
                    l => l.Folder,
                    l => l.File);
                _clientContext.ExecuteQueryWithRetry(3, 1);

                return new DocSharePointListItem(file.ListItemAllFields, _clientContext);
            }
            catch (Exception e)
            {
                // ServerUnauthorizedAccessException is wrapped, an already wrapped unauthorized
                // exception passes through, a server-side FileNotFoundException becomes not found,
                // and anything else becomes a rename failure that keeps the inner exception.
                if (e is ServerUnauthorizedAccessException)
                {
                    throw new DocSharePointUnauthorizedAccessException(e);
                }
                else if (e is DocSharePointUnauthorizedAccessException)
                {
                    throw;
                }
                else if (e is ServerException serverException && serverException.ServerErrorTypeName.Equals("System.IO.FileNotFoundException"))
                {
                    throw new DocSharePointNotFoundException(string.Format(Messages.SharePointFileNotFound, relativeFilePathOrUrl));
                }
                else
                {
                    throw new DocSharePointException(string.Format(Messages.SharePointRenameFileFailed, relativeFilePathOrUrl, e.Message), e);
                }
            }
        }
        /// <summary>
        /// Same flow as RenameFile, but only for site-relative paths, and the folder move is queued
        /// without any move options.
        /// </summary>
        public DocSharePointListItem RenameFolder(string relativeFolderPath, string newFolderName)
        {
            relativeFolderPath.ThrowIfNullOrWhiteSpace(nameof(relativeFolderPath), nameof(RenameFolder));
            newFolderName.ThrowIfNullOrWhiteSpace(nameof(newFolderName), nameof(RenameFolder));

            if (_clientContext.HasPendingRequest)
                throw new DocSharePointException(Messages.SharePointPendingRequestError);

            // The path is normalized before the try, so the not-found and failure messages report
            // the server-relative path rather than the caller's input.
            relativeFolderPath = DocSharePointUrlHelper.GetServerRelativePath(SiteUrl, relativeFolderPath);

            try
            {
                var folder = _clientContext.Web.GetFolderByServerRelativeUrl(relativeFolderPath);

                _clientContext.Load(folder, p => p.ServerRelativeUrl, p => p.ListItemAllFields, p => p.ListItemAllFields["FileDirRef"]);
                _clientContext.ExecuteQueryWithRetry(3, 1);

                string folderPath = (string)folder.ListItemAllFields["FileDirRef"];
                string destinationPath = DocSharePointUrlHelper.GetServerRelativePath(SiteUrl, DocSharePointUrlHelper.CombineUrlPath(folderPath, newFolderName));

                // Queued only; it is sent by the execute after the reload below.
                folder.MoveTo(destinationPath);

                _clientContext.Load(
                    folder.ListItemAllFields,
                    l => l.DisplayName,
                    l => l.FileSystemObjectType,
                    l => l.Folder,
                    l => l.File
                    );

                _clientContext.ExecuteQueryWithRetry(3, 1);

                return new DocSharePointListItem(folder.ListItemAllFields, _clientContext);
            }
            catch (Exception e)
            {
                if (e is ServerUnauthorizedAccessException)
                {
                    throw new DocSharePointUnauthorizedAccessException(e);
                }
                else if (e is DocSharePointUnauthorizedAccessException)
                {
                    throw;
                }
                else if (e is ServerException serverException && serverException.ServerErrorTypeName.Equals("System.IO.FileNotFoundException"))
                {
                    throw new DocSharePointNotFoundException(string.Format(Messages.SharePointFolderNotFound, relativeFolderPath));
                }
                else
                {
                    throw new DocSharePointException(string.Format(Messages.SharePointRenameFolderFailed, relativeFolderPath, e.Message), e);
                }
            }
        }
        /// <summary>
        /// Restores the file to the version whose label matches, checking it out if needed and
        /// checking it in as an overwrite, and returns the file as reloaded afterwards.
        /// </summary>
        public DocSharePointFile RestoreVersion(string relativeOrFullFilePath, string versionLabel, string checkInComment = null)
        {
            relativeOrFullFilePath.ThrowIfNullOrWhiteSpace(nameof(relativeOrFullFilePath), nameof(RestoreVersion));
            versionLabel.ThrowIfNullOrWhiteSpace(nameof(versionLabel), nameof(RestoreVersion));

            if (_clientContext.HasPendingRequest)
                throw new DocSharePointException(Messages.SharePointPendingRequestError);

            try
            {
                var file = GetFileInternal(relativeOrFullFilePath, false, true);

                // Only the argument is trimmed, and the comparison is exact, so " 2.0 " matches a
                // version labelled "2.0".
                var fileVersion = file.Versions.FirstOrDefault(v => v.VersionLabel.Equals(versionLabel.Trim()));

                if (fileVersion == null)
                    throw new DocSharePointNotFoundException(string.Format(Messages.SharePointFileVersionWithLabelNotFound, versionLabel, relativeOrFullFilePath));

                // Skip if the file already has the given version
                if (fileVersion.VersionLabel.Equals(file.UIVersionLabel))
                {
                    // When the requested version is already the current one, nothing is changed on
                    // the server.
                    return new DocSharePointFile(file, _clientContext);
                }

                // A check-out is queued only when the file is not checked out, because the restore
                // and check-in below need the file to be checked out.
                if (file.CheckOutType == CheckOutType.None)
                {
                    file.CheckOut();
                }

                // The restore and the check-in are queued and then sent together in one execute.
                file.Versions.RestoreByLabel(versionLabel.Trim());
                file.CheckIn(checkInComment, CheckinType.OverwriteCheckIn);
                _clientContext.ExecuteQueryWithRetry(3, 1);

                // The file is fetched again so that the returned object reflects the version state
                // after the restore.
                file = GetFileInternal(relativeOrFullFilePath, false, true);
                _clientContext.ExecuteQueryWithRetry(3, 1);

                return new DocSharePointFile(file, _clientContext);
            }
            catch (Exception ex)
            {
                if (ex is ServerUnauthorizedAccessException)
                {
                    throw new DocSharePointUnauthorizedAccessException(ex);
                }
                else if (ex is DocSharePointUnauthorizedAccessException)
                {
                    throw;
                }
                else if (ex is ServerException serverException && serverException.ServerErrorTypeName.Equals("System.IO.FileNotFoundException"))
                {
                    throw new DocSharePointNotFoundException(string.Format(Messages.SharePointFileNotFound, relativeOrFullFilePath));
                }
                else if (ex is DocSharePointException)
                {
                    throw;
                }
                else
                {
                    throw new DocSharePointException(string.Format(Messages.SharePointRestoreVersionFailed, relativeOrFullFilePath, versionLabel), ex);
                }
            }
        }
    }
}
