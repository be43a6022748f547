/*
 * Reads SharePoint document libraries and folders through the proxy's shared client context. Every
 * method calls GuardForPendingRequest before queuing work, then queues loads on _clientContext and
 * runs ExecuteQueryWithRetry(3, 1) before any loaded property is read. Paths supplied by callers
 * are first converted with DocSharePointUrlHelper.GetServerRelativePath against SiteUrl. Failures
 * are translated the same way throughout: a ServerUnauthorizedAccessException becomes
 * DocSharePointUnauthorizedAccessException, an already translated one is rethrown, a server-side
 * System.IO.FileNotFoundException means "missing", and anything else is wrapped in
 * DocSharePointException with a localized message.
 */
using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Storage.SharePoint.Common;
using Cyledex.AX.Storage.SharePoint.Exceptions;
using Cyledex.AX.Storage.SharePoint.Model;
using Microsoft.SharePoint.Client;
using System;
using System.Linq;

namespace Cyledex.AX.Storage.SharePoint
{
    /// <summary>
    /// Provides API for interaction with SharePoint.
    /// </summary>
    public partial class DocSharePointProxy : IDisposable
    {
        /// <summary>
        /// Returns the raw client Folder with its default properties loaded and does no exception
        /// translation, so CSOM exceptions reach the caller unchanged; GetFolder relies on this to
        /// classify them.
        /// </summary>
        internal Folder GetFolderInternal(string relativeFolderPath)
        {
            GuardForPendingRequest();
            relativeFolderPath = DocSharePointUrlHelper.GetServerRelativePath(SiteUrl, relativeFolderPath);

            var folder = _clientContext.Web.GetFolderByServerRelativeUrl(relativeFolderPath);
            _clientContext.Load(folder);
            // The folder's properties are only readable after this round trip; returning before it
            // would hand back an unpopulated object.
            _clientContext.ExecuteQueryWithRetry(3, 1);
            return folder;
        }

        /// <summary>
        /// Gets the collection of document libraries in the SharePoint site.
        /// </summary>
        /// <param name="maximumRecords">The maximum number of the records to retrieve.</param>
        /// <returns>The collection of document libraries in the SharePoint site.</returns>
        public DocSharePointDocumentLibraryCollection GetDocumentLibraries(int maximumRecords = 2000)
        {
            var results = new DocSharePointDocumentLibraryCollection();

            // Clamps the limit into 1..2000 before it is sent to the server, e.g. 5000 becomes
            // 2000, 0 or -3 become 1, and 50 stays 50.
            maximumRecords = Math.Max(Math.Min(maximumRecords, 2000), 1);

            GuardForPendingRequest();

            try
            {
                // Include limits the fetched list fields to these four, and the Where, OrderBy and
                // Take are part of the query sent to the server, so only the four library template
                // types come back, sorted by title and capped at maximumRecords. LoadQuery's
                // result is empty until the query executes.
                var lists = _clientContext.LoadQuery(_clientContext.Web.Lists.Include
                    (l => l.Id,
                     l => l.Title,
                     l => l.Description,
                     l => l.RootFolder.ServerRelativeUrl)
                    .Where(l =>
                        l.BaseTemplate == (int)ListTemplateType.DocumentLibrary ||
                        l.BaseTemplate == (int)ListTemplateType.MySiteDocumentLibrary ||
                        l.BaseTemplate == (int)ListTemplateType.PictureLibrary ||
                        l.BaseTemplate == (int)ListTemplateType.AssetLibrary)
                    .OrderBy(l => l.Title)
                    .Take(maximumRecords));

                _clientContext.ExecuteQueryWithRetry(3, 1);

                // A second round trip sends any requests still pending on the shared context once
                // the library objects are built; it is skipped when the query matched no lists.
                if (lists.Any())
                {
                    foreach (var list in lists)
                    {
                        results.Add(new DocSharePointDocumentLibrary(list, _clientContext));
                    }
                    _clientContext.ExecuteQueryWithRetry(3, 1);
                }
            }
            catch (ServerUnauthorizedAccessException e)
            {
                throw new DocSharePointUnauthorizedAccessException(e);
            }
            catch (DocSharePointUnauthorizedAccessException) { throw; }
            catch (Exception e)
            {
                throw new DocSharePointException(string.Format(Messages.SharePointSearchDocumentLibraryError,
                    e.Message), e);
            }

            return results;
        }

        /// <summary>
        /// Gets a document library by its URL.
        /// </summary>
        /// <param name="serverRelativeUrl">The server relative URL (e.g. "/Shared Documents") of the document library to retrieve.</param>
        /// <returns>The document library with the specified URL.</returns>
        public DocSharePointDocumentLibrary GetDocumentLibraryByUrl(string serverRelativeUrl)
        {
            // Validation runs on the caller's value before normalization, so a null or blank URL
            // fails with an argument error instead of reaching SharePoint.
            serverRelativeUrl.ThrowIfNullOrWhiteSpace(nameof(serverRelativeUrl), nameof(this.GetDocumentLibraryByUrl));
            serverRelativeUrl = DocSharePointUrlHelper.GetServerRelativePath(SiteUrl, serverRelativeUrl);

            try
            {
                GuardForPendingRequest();

                // The list, its root folder and its field collection are queued together, so one
                // round trip fills everything the DocSharePointDocumentLibrary is constructed
                // from.
                var list = _clientContext.Web.GetList(serverRelativeUrl);
                _clientContext.Load(list);
                _clientContext.Load(list.RootFolder);
                _clientContext.Load(list.Fields);
                _clientContext.ExecuteQueryWithRetry(3, 1);

                return new DocSharePointDocumentLibrary(list, _clientContext);
            }
            catch (Exception e)
            {
                if (e is ServerUnauthorizedAccessException)
                    throw new DocSharePointUnauthorizedAccessException(e);

                if (e is DocSharePointUnauthorizedAccessException)
                    throw;

                // The server reports a missing list as a FileNotFoundException type name; this is
                // mapped to a not-found exception whose message shows the normalized URL.
                if (e is ServerException se && se.ServerErrorTypeName.Equals("System.IO.FileNotFoundException"))
                {
                    throw new DocSharePointNotFoundException(string.Format(Messages.SharePointDocumentLibraryNotFound, serverRelativeUrl));
                }

                throw new DocSharePointException(
                    string.Format(Messages.SharePointGetDocumentLibraryFailedByUrl, serverRelativeUrl, e.Message), e);
            }
        }

        /// <summary>
        /// Gets a document library by its ID.
        /// </summary>
        /// <param name="id">The ID of the document library to retrieve.</param>
        /// <returns>The document library with the specified ID.</returns>
        public DocSharePointDocumentLibrary GetDocumentLibrary(Guid id)
        {
            try
            {
                GuardForPendingRequest();

                // Lookup by list ID; an unknown ID surfaces through the same FileNotFoundException
                // check below.
                var list = _clientContext.Web.Lists.GetById(id);
                _clientContext.Load(list);
                _clientContext.Load(list.RootFolder);
                _clientContext.Load(list.Fields);
                _clientContext.ExecuteQueryWithRetry(3, 1);

                return new DocSharePointDocumentLibrary(list, _clientContext);
            }
            catch (Exception e)
            {
                if (e is ServerUnauthorizedAccessException)
                    throw new DocSharePointUnauthorizedAccessException(e);

                if (e is DocSharePointUnauthorizedAccessException)
                    throw;

                if (e is ServerException se && se.ServerErrorTypeName.Equals("System.IO.FileNotFoundException"))
                {
                    throw new DocSharePointNotFoundException(string.Format(Messages.SharePointDocumentLibraryNotFound, id));
                }

                throw new DocSharePointException(
                    string.Format(Messages.SharePointGetDocumentLibraryFailedById, id, e.Message), e);
            }
        }

        /// <summary>
        /// Gets a document library by its title.
        /// </summary>
        /// <param name="title">The title of the document library to retrieve.</param>
        /// <returns>The document library with the specified title.</returns>
        public DocSharePointDocumentLibrary GetDocumentLibrary(string title)
        {
            // Title lookup needs a non-blank title; unlike the URL overload, the value is passed
            // to GetByTitle without normalization.
            title.ThrowIfNullOrWhiteSpace(nameof(title), nameof(this.GetDocumentLibrary));

            try
            {
                GuardForPendingRequest();

                var list = _clientContext.Web.Lists.GetByTitle(title);
                _clientContext.Load(list);
                _clientContext.Load(list.RootFolder);
                _clientContext.Load(list.Fields);
                _clientContext.ExecuteQueryWithRetry(3, 1);

                return new DocSharePointDocumentLibrary(list, _clientContext);
            }
            catch (Exception e)
            {
                if (e is ServerUnauthorizedAccessException)
                    throw new DocSharePointUnauthorizedAccessException(e);

                if (e is DocSharePointUnauthorizedAccessException)
                    throw;

                if (e is ServerException se && se.ServerErrorTypeName.Equals("System.IO.FileNotFoundException"))
                {
                    throw new DocSharePointNotFoundException(string.Format(Messages.SharePointDocumentLibraryNotFound, title));
                }

                throw new DocSharePointException(
                    string.Format(Messages.SharePointGetDocumentLibraryFailedByTitle, title, e.Message), e);
            }
        }

        /// <summary>
        /// Determines if a folder exists.
        /// </summary>
        /// <param name="relativeFolderPath">Full folder path.</param>
        public bool FolderExists(string relativeFolderPath)
        {
            relativeFolderPath.ThrowIfNullOrWhiteSpace(nameof(relativeFolderPath), nameof(FolderExists));
            relativeFolderPath = DocSharePointUrlHelper.GetServerRelativePath(SiteUrl, relativeFolderPath);

            try
            {
                GuardForPendingRequest();

                // FromDecodedUrl treats the path as already decoded, so characters such as spaces
                // or percent signs are taken literally. Only Exists is loaded, which keeps the
                // request smaller than the full folder load in GetFolderInternal.
                var spFolder = _clientContext.Web.GetFolderByServerRelativePath(
                    ResourcePath.FromDecodedUrl(relativeFolderPath));
                _clientContext.Load(spFolder, f => f.Exists);
                _clientContext.ExecuteQueryWithRetry(3, 1);

                return spFolder.Exists;
            }
            catch (Exception e)
            {
                if (e is ServerUnauthorizedAccessException)
                    throw new DocSharePointUnauthorizedAccessException(e);

                if (e is DocSharePointUnauthorizedAccessException)
                    throw;

                // A missing folder can surface either as Exists being false or as this server
                // exception; both cases return false instead of throwing.
                if (e is ServerException se && se.ServerErrorTypeName.Equals("System.IO.FileNotFoundException")) {
                    return false;
                }

                throw new DocSharePointException(
                    string.Format(Messages.SharePointFolderExistsFailed, relativeFolderPath, e.Message), e);
            }
        }

        /// <summary>
        /// Gets a folder by its URL.
        /// </summary>
        /// <param name="relativeFolderPath">The server relative URL of the folder to retrieve.</param>
        /// <returns>The folder with the specified URL.</returns>
        public DocSharePointFolder GetFolder(string relativeFolderPath)
        {
            try
            {
                GuardForPendingRequest();

                // GuardForPendingRequest runs here and again inside GetFolderInternal. The CSOM
                // exceptions thrown from the inner call are classified in the catch below.
                return new DocSharePointFolder(GetFolderInternal(relativeFolderPath));

            }
            catch (Exception e)
            {
                if (e is ServerUnauthorizedAccessException)
                    throw new DocSharePointUnauthorizedAccessException(e);

                if (e is DocSharePointUnauthorizedAccessException)
                    throw;
                var se = e as ServerException;
                if (se != null && se.ServerErrorTypeName.Equals("System.IO.FileNotFoundException"))
                {
                    // relativeFolderPath still holds the caller's value here, because the
                    // normalization in GetFolderInternal changes only that method's own parameter
                    // copy.
                    throw new DocSharePointNotFoundException(string.Format(Messages.SharePointFolderNotFound, relativeFolderPath));
                }

                throw new DocSharePointException(
                    string.Format(Messages.SharePointGetFolderFailed, relativeFolderPath, e.Message), e);
            }
        }
    }
}
