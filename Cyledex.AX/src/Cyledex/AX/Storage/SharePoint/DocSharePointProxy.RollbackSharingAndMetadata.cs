namespace Cyledex.AX.Storage.SharePoint
{
    using System;
    using Microsoft.SharePoint.Client;
    using Microsoft.SharePoint.Client.Search.Query;
    using Common;
    using Exceptions;
    using Framework.Extensions;
    using Licensing;
    using Model;
    using ResourceFiles.Localization;
    using File = Microsoft.SharePoint.Client.File;
    using System.Net.Security;
    using System.Net.Http;
    using System.Globalization;
    using System.Security.Authentication;
    using System.Security.Cryptography.X509Certificates;

    /// <summary>Provides methods for accessing and manipulating files and folders in SharePoint.</summary>
    public partial class DocSharePointProxy : IDisposable
    {
        /// <summary>
        /// Restores a document to its previous version.
        /// </summary>
        /// <exception cref="ArgumentNullException">The relativeOrFullFilePath parameter is null or empty.</exception>
        /// <param name="relativeOrFullFilePath">The server or relative path of the document to be restored.</param>
        /// <param name="checkInComment">A comment to be associated with the check in of the document.</param>
        /// <param name="deleteFile">Specifies whether to delete the document if there is no previous version found.</param>
        /// <returns>A <see cref="DocSharePointFile"/> instance that contains the file that was restored, or null if there is no previous version and deleteFile is set to <c>true</c>.</returns>
        /// <exception cref="DocSharePointUnauthorizedAccessException">Current user has no access to the specified item.</exception>
        /// <exception cref="DocSharePointNotFoundException">No document with the specified path was found.</exception>
        /// <exception cref="DocSharePointException">An error occurred while restoring the document or there is no previous version found and the <paramref name="deleteFile"/> parameter is set to <c>false</c>.</exception>
        public DocSharePointFile RestoreFileToPreviousVersion(string relativeOrFullFilePath,
                                                              string checkInComment = null,
                                                              bool deleteFile = true)
        {
            relativeOrFullFilePath.ThrowIfNullOrWhiteSpace(nameof(relativeOrFullFilePath),
                                                           nameof(RestoreFileToPreviousVersion));

            // CSOM batches queued operations on the shared context, so a leftover request would be
            // sent together with this one; refusing here keeps another caller's work out of this
            // batch.
            if (_clientContext.HasPendingRequest)
            {
                throw new DocSharePointException(Messages.SharePointPendingRequestError);
            }

            File file = null;
            DocSharePointFile result = null;

            try
            {
                // The file is fetched with its version history, because the version count and
                // labels are read right after without another query.
                file = GetFileInternal(relativeOrFullFilePath, false, true);

                // Versions holds only earlier versions, never the current one, so zero means there
                // is nothing to roll back to.
                if (file.Versions.Count == 0)
                {
                    if (deleteFile)
                    {
                        // Deleting is sent on its own round trip, and null is returned so callers
                        // can tell the file is gone rather than restored.
                        file.DeleteObject();
                        _clientContext.ExecuteQueryWithRetry(3, 1);

                        return null;
                    }

                    throw new DocSharePointException(string.Format(
                        Messages.SharePointRestoreFileToPreviousVersionFailedNoPreviousVersionFound,
                        relativeOrFullFilePath));
                }

                // The last entry in Versions is taken as the most recent earlier version; with
                // versions 1.0, 2.0 and 3.0 stored behind a current 4.0, the file goes back to
                // 3.0.
                FileVersion previousVersion = file.Versions[file.Versions.Count - 1];

                // The restore and check-in need the file checked out; a file that is already
                // checked out is left as it is so no second checkout is requested.
                if (file.CheckOutType == CheckOutType.None)
                {
                    file.CheckOut();
                }

                file.Versions.RestoreByLabel(previousVersion.VersionLabel);
                // OverwriteCheckIn keeps the version number as it is, so the restore does not add
                // another major or minor version.
                file.CheckIn(checkInComment, CheckinType.OverwriteCheckIn);

                // Checkout, restore and check-in go out together in one batch, so either they all
                // reach the server or the catch block handles the failure.
                _clientContext.ExecuteQueryWithRetry(3, 1);
                // The file is loaded again after the restore, so the returned object shows the
                // restored content and properties rather than the state held before.
                file = GetFileInternal(relativeOrFullFilePath, false, true);

                _clientContext.ExecuteQueryWithRetry(3, 1);
                result = new DocSharePointFile(file, _clientContext);
            }
            catch (Exception exception)
            {
                if (exception is ServerUnauthorizedAccessException)
                {
                    throw new DocSharePointUnauthorizedAccessException(exception);
                }

                // The exception types are tested in a fixed order so already translated proxy
                // exceptions are thrown again unchanged and not wrapped a second time.
                if (exception is DocSharePointUnauthorizedAccessException)
                {
                    throw;
                }

                if (exception is ServerException serverException)
                {
                    // The server reports a missing path only through the error type name, so this
                    // string comparison is what turns it into a not-found exception.
                    if (serverException.ServerErrorTypeName.Equals("System.IO.FileNotFoundException"))
                    {
                        throw new DocSharePointNotFoundException(string.Format(Messages.SharePointFileNotFound,
                            relativeOrFullFilePath));
                    }
                }
                else if (exception is DocSharePointException)
                {
                    throw;
                }

                // A ServerException with any other type name falls through to here and is wrapped
                // in the general restore error.
                throw new DocSharePointException(
                    string.Format(Messages.SharePointRestoreFileToPreviousVersionFailed, relativeOrFullFilePath),
                    exception);
            }

            return result;
        }

        /// <summary>
        /// Creates a shareable anonymous link for the specified file or folder.
        /// </summary>
        /// <param name="relativeOrFullListItemPath">The server, relative, or full path to the file or folder.</param>
        /// <param name="sharingOptions">Specifies the permission level and the expiration date for the link.</param>
        /// <returns>The URL for the anonymous link.</returns>
        /// <exception cref="DocSharePointUnauthorizedAccessException">Current user has no access to the specified file or folder.</exception>
        /// <exception cref="DocSharePointNotFoundException">No file or folder with the specified path was found.</exception>
        /// <exception cref="DocSharePointException">An error occurred while sharing the item.</exception>
        public string CreateAnonymousLinkWithExpiration(string relativeOrFullListItemPath,
            DocSharePointAnonymousShareOptions sharingOptions)
        {
            relativeOrFullListItemPath.ThrowIfNullOrWhiteSpace(nameof(relativeOrFullListItemPath),
                nameof(CreateAnonymousLinkWithExpiration));
            sharingOptions.ThrowIfNull(nameof(sharingOptions), nameof(CreateAnonymousLinkWithExpiration));

            // The licence is checked before any network call, so an unlicensed caller fails fast
            // and never contacts SharePoint.
            DocFullEditionFeature.SharePointShareFolderItems.CheckLicense();

            // An absolute URL is passed on as given; a relative path is first normalised to a
            // server-relative path, and that form is reused in later error messages.
            var fullUrl = Uri.TryCreate(relativeOrFullListItemPath, UriKind.Absolute, out Uri result)
                ? result.ToString()
                : DocSharePointUrlHelper.GetFullUrl(SiteUrl,
                    relativeOrFullListItemPath = DocSharePointUrlHelper.GetServerRelativePath(SiteUrl, relativeOrFullListItemPath));

            if (_clientContext.HasPendingRequest)
            {
                throw new DocSharePointException(Messages.SharePointPendingRequestError);
            }

            try
            {
                // The expiry is sent as ISO 8601 with the local offset, for example
                // 2024-05-01T14:30:00+02:00; only the Edit role gives an edit link, every other
                // role gives view only.
                var res = Web.CreateAnonymousLinkWithExpiration(_clientContext, fullUrl,
                    sharingOptions.Role == DocSharePointSharingRole.Edit,
                    sharingOptions.ExpiresOn.ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture));

                _clientContext.ExecuteQueryWithRetry(3, 1);

                // res is a client result that gets its value only after ExecuteQuery, so it is
                // read after the query.
                return res?.Value;
            }
            catch (Exception exception)
            {
                if (exception is ServerUnauthorizedAccessException)
                {
                    throw new DocSharePointUnauthorizedAccessException(exception);
                }

                if (exception is DocSharePointUnauthorizedAccessException)
                {
                    throw;
                }

                if (exception is ServerException serverException)
                {
                    if (serverException.ServerErrorTypeName.Equals("System.IO.FileNotFoundException"))
                    {
                        throw new DocSharePointNotFoundException(string.Format(
                            Messages.SharePointFileOrFolderNotFound, relativeOrFullListItemPath));
                    }
                }

                throw new DocSharePointException(
                    string.Format(Messages.SharePointShareFolderItemFailed, relativeOrFullListItemPath,
                        exception.Message),
                    exception);
            }
        }

        /// <summary>
        /// Updates the metadata of the specified SharePoint file.
        /// </summary>
        /// <param name="relativeFilePathOrUrl">The server or relative path to the file.</param>
        /// <param name="columns">The columns with metadata to update.</param>
        /// <returns><see cref="DocSharePointFile"/> instance that contains the file with the updated metadata.</returns>
        /// <exception cref="ArgumentNullException">The <paramref name="relativeFilePathOrUrl"/> parameter is null or empty or the <paramref name="columns"/> parameter is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The <paramref name="columns" /> collection doesn't contain any items.</exception>
        /// <exception cref="DocSharePointColumnValidationException">Validation failed for a metadata field.</exception>
        /// <exception cref="DocSharePointUpdateMetadataException">An error occurred while updating the file metadata.</exception>
        /// <exception cref="DocSharePointUnauthorizedAccessException">The credentials used to create the proxy are not enough to access this file.</exception>
        /// <exception cref="DocSharePointNotFoundException">The file is not found.</exception>
        public DocSharePointFile UpdateFileMetadata(string relativeFilePathOrUrl, DocSharePointColumnCollection columns)
        {
            relativeFilePathOrUrl.ThrowIfNullOrWhiteSpace(nameof(relativeFilePathOrUrl),
                nameof(UpdateFileMetadata));
            columns.ThrowIfNull(nameof(columns), nameof(UpdateFileMetadata));

            // A collection with no columns is rejected before the licence check, so a call with no
            // work to do never counts against the licence.
            if (columns.Count == 0)
            {
                throw new ArgumentOutOfRangeException(
                    string.Format(Messages.SharePointUpdateFileMetadataFailedNoColumnsSpecified,
                        relativeFilePathOrUrl));
            }

            DocFullEditionFeature.SharePointSaveMetadataFields.CheckLicense();

            // Columns are validated on the client before any server call, so invalid values fail
            // without checking out the file.
            columns.ThrowErrorIfColumnsAreInvalid();

            if (_clientContext.HasPendingRequest)
            {
                throw new DocSharePointException(Messages.SharePointPendingRequestError);
            }

            File file;
            DocSharePointFile result;

            try
            {
                file = Uri.TryCreate(relativeFilePathOrUrl, UriKind.Absolute, out Uri fileUri)
                    ? _clientContext.Web.GetFileByUrl(fileUri.ToString())
                    : _clientContext.Web.GetFileByServerRelativeUrl(relativeFilePathOrUrl);
                var item = file.ListItemAllFields;

                _clientContext.Load(file);
                _clientContext.Load(item);

                // This first round trip is needed to read CheckOutType and to get a loaded list
                // item before any field is set.
                _clientContext.ExecuteQueryWithRetry(3, 1);

                if (file.CheckOutType == CheckOutType.None)
                {
                    file.CheckOut();
                }

                // Values are set by internal column name, not display name; if a name appears
                // twice, the last value wins.
                foreach (DocSharePointColumn column in columns)
                {
                    item[column.InternalName] = column.GetValue();
                }

                item.Update();

                // Check-in takes an empty comment, and OverwriteCheckIn stops the metadata change
                // from creating a new version.
                file.CheckIn(string.Empty, CheckinType.OverwriteCheckIn);

                // The field updates and the check-in are sent in one batch, after the earlier
                // load.
                _clientContext.ExecuteQueryWithRetry(3, 1);

                result = new DocSharePointFile(file, _clientContext);
            }
            catch (Exception exception)
            {
                if (exception is ServerUnauthorizedAccessException)
                {
                    throw new DocSharePointUnauthorizedAccessException(exception);
                }

                if (exception is DocSharePointUnauthorizedAccessException)
                {
                    throw;
                }

                if (exception is ServerException serverException)
                {
                    if (serverException.ServerErrorTypeName.Equals("System.IO.FileNotFoundException"))
                    {
                        throw new DocSharePointNotFoundException(string.Format(Messages.SharePointFileNotFound,
                            relativeFilePathOrUrl));
                    }
                }

                throw new DocSharePointUpdateMetadataException(
                    string.Format(Messages.SharePointUpdateFileMetadataFailed, relativeFilePathOrUrl, exception.Message),
                    exception);
            }

            return result;
        }

        /// <summary>
        /// Tries to update the metadata of a SharePoint file.
        /// </summary>
        /// <param name="relativeFilePathOrUrl">The server or relative path to the file.</param>
        /// <param name="columns">The columns with metadata to update.</param>
        /// <returns><see cref="DocSharePointFileResult"/> instance that contains the file with the updated metadata.</returns>
        public DocSharePointFileResult TryUpdateFileMetadata(string relativeFilePathOrUrl,
            DocSharePointColumnCollection columns)
        {
            // Every exception, argument and licence errors included, is stored in the result
            // instead of being thrown.
            DocSharePointFileResult result = new DocSharePointFileResult();

            try
            {
                result.SetFile(UpdateFileMetadata(relativeFilePathOrUrl, columns));
            }
            catch (Exception exception)
            {
                result.SetException(exception);
            }

            return result;
        }

        /// <summary>
        /// Releases the resources used by the proxy.
        /// </summary>
        /// <param name="disposing">Specifies whether managed resources should be released.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes Dispose safe to call more than once; the context is released only on
            // the first call.
            if (!_disposed)
            {
                // The managed client context is touched only when called from Dispose(), not from
                // a finalizer.
                if (disposing)
                {
                    _clientContext.Dispose();
                }

                _disposed = true;
            }
        }

        /// <summary>
        /// Releases the resources used by the proxy.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void ClientContextExecutingWebRequest(object sender, WebRequestEventArgs e)
        {
            OnClientContextExecutingWebRequest(sender, e);
        }

        private void AppClientContextExecutingWebRequest(object sender, WebRequestEventArgs e)
        {
            OnClientContextExecutingWebRequest(sender, e);
        }
    }
}
