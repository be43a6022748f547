/*
 * Fetches SharePoint files through the proxy's shared client context and copies their content,
 * either the current file or a named version, into a caller's stream. GetFile and
 * DownloadFileVersion find the file through GetFileInternal, which accepts an absolute URL or a
 * path relative to SiteUrl and runs one CSOM query. DownloadFile instead goes through
 * DownloadFileInternalRest, which sends a raw REST GET for the file's $value. Each public method
 * refuses to start while the shared context has a queued request, and each turns SharePoint
 * failures into the proxy's own exceptions: unauthorized access, not found when the server reports
 * FileNotFoundException, and a general wrapper otherwise.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Storage.SharePoint.Common;
using Cyledex.AX.Storage.SharePoint.Credentials;
using Cyledex.AX.Storage.SharePoint.Exceptions;
using Cyledex.AX.Storage.SharePoint.Model;
using Microsoft.SharePoint.Client;
using File = Microsoft.SharePoint.Client.File;

namespace Cyledex.AX.Storage.SharePoint
{
    public partial class DocSharePointProxy : IDisposable
    {
        /// <summary>
        /// Without readMetadata this returns the file with its default properties only. With it,
        /// the list is also loaded and Fields is filled with the item's values for the list's own
        /// visible fields.
        /// </summary>
        public DocSharePointFile GetFile(string relativeOrFullFilePath, bool readMetadata = false, bool readVersionHistory = false)
        {
            relativeOrFullFilePath.ThrowIfNullOrWhiteSpace(nameof(relativeOrFullFilePath), nameof(GetFile));
            try
            {
                // The shared context is reused by every method here, so a request already queued
                // on it would otherwise be sent along with this method's own query.
                if (_clientContext.HasPendingRequest)
                {
                    throw new DocSharePointException(Messages.SharePointPendingRequestError);
                }

                // In metadata mode GetFileInternal has already loaded ListItemAllFields, and the
                // field values read below come from that item.
                var sharePointFile = GetFileInternal(relativeOrFullFilePath, readMetadata, readVersionHistory);
                if (!readMetadata)
                    return new DocSharePointFile(sharePointFile, _clientContext);

                // The list is loaded on a separate context built for the file's site URL, which is
                // disposed once its single query has run.
                var uri = GetSiteUrl(relativeOrFullFilePath);
                var listItem = sharePointFile.ListItemAllFields;
                List list;
                ClientContext clientContext;
                using (clientContext = CreateClientContext(uri))
                {
                    // Before its query runs, the new context is given the same request hook and
                    // credentials.
                    clientContext.ExecutingWebRequest += OnClientContextExecutingWebRequest;
                    Credentials.SetCredentials(clientContext);
                    var listUrl = DocSharePointUrlHelper.GetServerRelativePath(uri.OriginalString, sharePointFile.ServerRelativeUrl);
                    list = clientContext.Web.GetList(listUrl);

                    clientContext.Load(list);
                    clientContext.Load(list.RootFolder);
                    clientContext.Load(list.Fields);
                    clientContext.ExecuteQueryWithRetry(3, 1);
                }
                
                var file = new DocSharePointFile(sharePointFile, list, _clientContext); 
                // A field is skipped if the wrapper's library cannot find it by internal name, or
                // if it comes from the base type, is hidden, or has an Invalid type. Only custom,
                // visible, valid fields remain, keyed by internal name.
                foreach (var field in list.Fields)
                {
                    if (file.DocumentLibrary.Fields.GetByInternalName(field.InternalName) == null
                        || field.FromBaseType
                        || field.Hidden
                        || field.FieldTypeKind == FieldType.Invalid)
                        continue;

                    var value = listItem[field.InternalName];

                    file.Fields.Add(field.InternalName, new DocSharePointFieldValue(list.Id, field, value, _clientContext));
                }
                return file;
            }
            catch (Exception ex)
            {
                // The order matters. An unauthorized exception the proxy already raised is
                // rethrown as is rather than wrapped again. Anything else, including the
                // pending-request error above, ends up wrapped as a get-file failure.
                if (ex is ServerUnauthorizedAccessException)
                    throw new DocSharePointUnauthorizedAccessException(ex);
                if (ex is DocSharePointUnauthorizedAccessException)
                    throw;
                if (ex is ServerException sharePointException
                         && sharePointException.ServerErrorTypeName.Equals("System.IO.FileNotFoundException"))
                    throw new DocSharePointNotFoundException(string.Format(Messages.SharePointFileNotFound,
                        relativeOrFullFilePath));
                throw new DocSharePointException(string.Format(Messages.SharePointGetFileFailed,
                    relativeOrFullFilePath, ex.Message), ex);
            }
        }

        /// <summary>
        /// An absolute URL is resolved with GetFileByUrl as given. Any other string is made
        /// server-relative against SiteUrl first.
        /// </summary>
        [ExcludeFromCodeCoverage]
        internal Microsoft.SharePoint.Client.File GetFileInternal(string fileUrl, bool loadProperties, bool loadVersions)
        {
            if (_clientContext.HasPendingRequest)
            {
                throw new DocSharePointException(Messages.SharePointPendingRequestError);
            }

            Microsoft.SharePoint.Client.File file;
            if (Uri.TryCreate(fileUrl, UriKind.Absolute, out var uri))
            {
                file = _clientContext.Web.GetFileByUrl(uri.ToString());
            }
            else
            {
                fileUrl = DocSharePointUrlHelper.GetServerRelativePath(SiteUrl, fileUrl);
                file = _clientContext.Web.GetFileByServerRelativeUrl(fileUrl);
            }

            // Metadata mode loads only the item fields, the list and web ids, and the URL and id
            // that GetFile reads. Otherwise the file's default properties are loaded.
            if (loadProperties)
            {
                // Metadata mode loads only the item fields, the list and web ids, and the URL and
                // id that GetFile reads. Otherwise the file's default properties are loaded.
                _clientContext.Load(file, f => f.ListItemAllFields, f => f.ListId, f => f.WebId, f => f.ServerRelativeUrl, f => f.UniqueId);
            }
            else
            {
                _clientContext.Load(file);
            }

            // Versions are loaded in the same round trip. DownloadFileVersion depends on this to
            // search the version list.
            if (loadVersions)
            {
                _clientContext.Load(file, f => f.CheckInComment, f => f.Versions);
            }

            _clientContext.ExecuteQueryWithRetry(3, 1);
            return file;
        }

        /// <summary>
        /// The bytes are written into destinationFile from its current position, and the stream is
        /// neither rewound nor closed here.
        /// </summary>
        public void DownloadFile(string relativeOrFullFilePath, Stream destinationFile)
        {
            relativeOrFullFilePath.ThrowIfNullOrWhiteSpace(nameof(relativeOrFullFilePath), nameof(DownloadFile));
            destinationFile.ThrowIfNull(nameof(destinationFile), nameof(DownloadFile));

            Uri fileUri;

            try
            {
                if (_clientContext.HasPendingRequest)
                {
                    throw new DocSharePointException(Messages.SharePointPendingRequestError);
                }

                // Both branches yield a full URI, but only its AbsolutePath is passed on. The
                // request itself is always built on the context's URL, so an absolute URL
                // contributes only its path.
                if (Uri.TryCreate(relativeOrFullFilePath, UriKind.Absolute, out var absoluteUri))
                {
                    fileUri = absoluteUri;
                }
                else 
                {
                    var absolutePath = DocSharePointUrlHelper.GetServerRelativePath(SiteUrl, relativeOrFullFilePath);
                    fileUri = new Uri(DocSharePointUrlHelper.GetFullUrl(SiteUrl, absolutePath));
                }

                // The HTTP response is owned here and is disposed after the copy.
                using (var stream = DownloadFileInternalRest(fileUri.AbsolutePath))
                using (var responseStream = stream.GetResponseStream())
                {
                    responseStream.CopyTo(destinationFile);
                }
            }
            catch (Exception ex)
            {
                if (ex is ServerUnauthorizedAccessException)
                    throw new DocSharePointUnauthorizedAccessException(ex);
                if (ex is DocSharePointUnauthorizedAccessException)
                    throw;
                if (ex is ServerException sharePointException
                    && sharePointException.ServerErrorTypeName.Equals("System.IO.FileNotFoundException"))
                    throw new DocSharePointNotFoundException(string.Format(Messages.SharePointFileNotFound,
                        relativeOrFullFilePath));
                throw new DocSharePointException(string.Format(Messages.SharePointDownloadFileFailed,
                    relativeOrFullFilePath, ex.Message), ex);
            }
        }

        [ExcludeFromCodeCoverage]
        internal HttpWebResponse DownloadFileInternalRest(string fileUrl)
        {
            _clientContext.ThrowIfNull(nameof(_clientContext), nameof(DownloadFileInternalRest));

            if (_clientContext.HasPendingRequest)
            {
                throw new DocSharePointException(Messages.SharePointPendingRequestError);
            }

            var url = new Uri(_clientContext.Url).AbsoluteUri + "/_api/Web/GetFileByServerRelativeUrl" + "('" + new Uri(new Uri(_clientContext.Url), fileUrl).LocalPath.Replace("'", "''") + "')/$value";
            var wer = _clientContext.WebRequestExecutorFactory.CreateWebRequestExecutor(_clientContext, url);
            // "Translate: f" asks the server to return the file as stored rather than processed.
            wer.RequestHeaders[HttpRequestHeader.Translate] = "f";
            ApplyWebRequestModifications(wer);
            wer.RequestMethod = "GET";
            wer.WebRequest.Method = "GET";
            // Forms-digest credentials set their own headers on the executor. Any other credential
            // type falls back to the context's standard request credential setup.
            var dfc = Credentials as IDocSharePointFormsDigestCredentials;
            if (dfc != null)
            {
                wer.WebRequest.Headers[HttpRequestHeader.AcceptLanguage] = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
                wer.WebRequest.Headers["X-FORMS_BASED_AUTH_ACCEPTED"] = "f";
                dfc.SetFormsDigestCredentials(wer);
            }
            else
            {
                ClientRuntimeContext.SetupRequestCredential(_clientContext, wer.WebRequest);
            }

            // GetResponse throws a WebException for error statuses. The check below also rejects
            // success codes other than 200. The caller must dispose the returned response.
            var response = (HttpWebResponse) wer.WebRequest.GetResponse();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new ClientRequestException(string.Format(Messages.SharePointUnexpectedServerReponse, response.ContentType, response.StatusCode));
            }
            return response;
        }

        /// <summary>
        /// The version is chosen by an exact, case-sensitive label match, so "2.0" does not match
        /// "2.00". Its content is then copied into destinationFile from that stream's current
        /// position.
        /// </summary>
        public void DownloadFileVersion(string relativeOrFullFilePath, string versionLabel, Stream destinationFile)
        {
            relativeOrFullFilePath.ThrowIfNullOrWhiteSpace(nameof(relativeOrFullFilePath), nameof(DownloadFileVersion));
            versionLabel.ThrowIfNullOrWhiteSpace(nameof(versionLabel), nameof(DownloadFileVersion));
            destinationFile.ThrowIfNull(nameof(destinationFile), nameof(DownloadFileVersion));

            try
            {
                if (_clientContext.HasPendingRequest)
                {
                    throw new DocSharePointException(Messages.SharePointPendingRequestError);
                }

                Uri fileUri;
                if (Uri.TryCreate(relativeOrFullFilePath, UriKind.Absolute, out var absoluteUri))
                {
                    fileUri = absoluteUri;
                }
                else 
                {
                    var absolutePath = DocSharePointUrlHelper.GetServerRelativePath(SiteUrl, relativeOrFullFilePath);
                    fileUri = new Uri(DocSharePointUrlHelper.GetFullUrl(SiteUrl, absolutePath));
                }

                // Properties are skipped and versions loaded, so Versions is filled after this
                // single query.
                var fileVersions = GetFileInternal(fileUri.AbsolutePath, false, true).Versions;
                var fileVersionItem = fileVersions.FirstOrDefault(fileVersion => fileVersion.VersionLabel.Equals(versionLabel)) 
                                      ?? throw new DocSharePointNotFoundException(string.Format(Messages.SharePointFileVersionWithLabelNotFound, versionLabel, relativeOrFullFilePath));

                // The returned result holds no stream until the next query runs, which is why the
                // query follows immediately.
                var response = fileVersionItem.OpenBinaryStream();
                _clientContext.ExecuteQueryWithRetry(3, 1);

                if (response?.Value != null)
                {
                    using (var stream = response.Value)
                    {
                        stream.CopyTo(destinationFile);
                        return;
                    }
                }

                // This content-missing error is not a not-found error, so the handler below wraps
                // it again as a version download failure and keeps it as the inner exception.
                throw new DocSharePointException(string.Format(Messages
                    .SharePointDownloadFileVersionFailedContentMissing,
                    relativeOrFullFilePath, versionLabel));
            }
            catch (Exception ex)
            {
                if (ex is ServerUnauthorizedAccessException)
                    throw new DocSharePointUnauthorizedAccessException(ex);
                if (ex is DocSharePointUnauthorizedAccessException)
                    throw;
                if (ex is ServerException sharePointException
                    && sharePointException.ServerErrorTypeName.Equals("System.IO.FileNotFoundException"))
                    throw new DocSharePointNotFoundException(string.Format(Messages.SharePointFileNotFound,
                        relativeOrFullFilePath));
                // This check comes after the server-error mapping. It lets the missing-label error
                // thrown above reach the caller unchanged instead of being wrapped.
                if (ex is DocSharePointNotFoundException)
                    throw;
                throw new DocSharePointException(string.Format(Messages.SharePointDownloadFileVersionFailed,
                    relativeOrFullFilePath, versionLabel), ex);
            }
        }
    }
}
