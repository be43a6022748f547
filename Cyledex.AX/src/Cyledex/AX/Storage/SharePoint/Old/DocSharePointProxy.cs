using Microsoft.Dynamics.Platform.Integration.SharePoint;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using System.Text;

using System.Xml;
using Cyledex.AX.Framework.Utilities;

namespace Cyledex.AX.Storage.SharePoint.Old
{
    /// <summary>
    /// Implements ISharePointProxy to provide remote access to Microsoft SharePoint Online.
    /// </summary>
    [Obsolete("The SharePoint implementation is obsolete. Please use Cyledex.AX.Storage.SharePoint.DocSharePointProxy and related object model.")]
    public class DocSharePointProxy : ISharePointProxy, ISharePointProxyOverwritable
    {
        private readonly ISharePointProxy proxy;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocSharePointProxy"/> class.
        /// </summary>
        /// <param name="proxy">Original proxy wrapped by the Doc SharePoint Proxy.</param>
        public DocSharePointProxy(ISharePointProxy proxy)
        {
            this.proxy = proxy;

            // The check reads the property, which returns the field just assigned, so it rejects a
            // null wrapped proxy.
            if (Proxy == null)
                throw new ArgumentNullException("Parameter Proxy should be defined.");
        }

        /// <summary>
        /// Gets the proxy
        /// </summary>
        public ISharePointProxy Proxy => proxy;

        /// <summary>
        /// Creates a new instance of the <see cref="DocSharePointProxy"/> class.
        /// </summary>
        public static DocSharePointProxy CreateProxy(ISharePointProxy proxy)
        {
            return new DocSharePointProxy(proxy);
        }

        /// <summary>
        /// Custom method for sending a web request with a response.
        /// </summary>
        /// <param name="request">Request.</param>
        /// <param name="result">Result.</param>
        public void HttpSend(HttpWebRequest request, HttpExecutorResult result)
        {
            // The call goes by name through reflection because the wrapped proxy does not expose
            // HttpSend on the interface. A rename in the wrapped type breaks this only at run
            // time.
            ReflectionHelper.InvokeInstanceMethod(Proxy, "HttpSend", new object[] { request, result });
        }

        /// <summary>
        /// Custom method for sending a web request with a response.
        /// </summary>
        /// <param name="request">Request.</param>
        /// <param name="result">Result.</param>
        /// <returns>A task that represents the asynchronous HttpSend operation.</returns>
        public System.Threading.Tasks.Task HttpSendAsync(HttpWebRequest request, HttpExecutorResult result)
        {
            // The reflected return value is cast to Task, so the target method must keep returning
            // a Task.
            return (System.Threading.Tasks.Task)ReflectionHelper.InvokeInstanceMethod(Proxy, "HttpSendAsync", new object[] { request, result });
        }

        /// <summary>
        /// Override to add authentication to request.
        /// </summary>
        /// <param name="request">Request.</param>
        public void AddAuthentication(HttpWebRequest request)
        {
            object[] args = null;
            args = new HttpWebRequest[] { request };
            ReflectionHelper.InvokeInstanceMethod(Proxy, "AddAuthentication", args);
        }

        #region HTTP server functions

        /// <summary>
        /// Prepares an empty web request.
        /// </summary>
        /// <param name="url">URL.</param>
        /// <returns>An empty web request.</returns>
        protected HttpWebRequest PrepareEmptyWebRequest(Uri url)
        {
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);

            // Redirects are not followed, so a redirect such as a sign-in page comes back as a
            // status to handle rather than being silently followed.
            request.AllowAutoRedirect = false;
            request.KeepAlive = true;

            if (!string.IsNullOrEmpty(System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName))
                request.Headers.Add(HttpRequestHeader.AcceptLanguage, System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName);

            // Authentication is added before the proxy settings and before any body is written.
            // Headers cannot be changed once the request stream is opened.
            AddAuthentication(request);

            // Only when no proxy is set does it fall back to the system proxy with the current
            // Windows credentials.
            if (request.Proxy == null)
            {
                request.Proxy = HttpWebRequest.GetSystemWebProxy();
                if (request.Proxy != null)
                    request.Proxy.Credentials = CredentialCache.DefaultNetworkCredentials;
            }

            return request;
        }

        /// <summary>
        /// Prepares a web request for posting data.
        /// </summary>
        /// <param name="url">URL.</param>
        /// <param name="content">Request content.</param>
        /// <returns></returns>
        protected HttpWebRequest PreparePostWebRequest(Uri url, string content)
        {
            HttpWebRequest request = PrepareEmptyWebRequest(url);
            request.Method = "POST";

            if (content == null)
                content = string.Empty;

            // Opening the request stream fixes the headers. Callers must set Accept and
            // ContentType after this only on properties that the request still allows to change.
            using (TextWriter writer = new StreamWriter(request.GetRequestStream(), Encoding.UTF8))
            {
                writer.Write(content);
                writer.Flush();
            }

            return request;
        }

        /// <summary>
        /// Prepares a web request for posting data.
        /// </summary>
        /// <param name="url">URL.</param>
        /// <returns></returns>
        protected HttpWebRequest PreparePostWebRequest(Uri url)
        {
            var request = this.PrepareEmptyWebRequest(url);
            request.Method = "POST";
            return request;
        }

        /// <summary>
        /// Prepares a web request for reading data.
        /// </summary>
        /// <param name="url">URL.</param>
        /// <returns></returns>
        protected HttpWebRequest PrepareGetWebRequest(Uri url)
        {
            var request = this.PrepareEmptyWebRequest(url);
            request.Method = "GET";
            return request;
        }

        #endregion HTTP server functions

        /// <summary>
        /// Gets or sets the SharePoint access token to use for making requests.
        /// </summary>
        public string AccessToken
        {
            get { return proxy.AccessToken; }
            set { proxy.AccessToken = value; }
        }

        /// <summary>
        /// Gets the proxy configuration.
        /// </summary>
        public ProxyConfiguration Config
        {
            get { return proxy.Config; }
            set { proxy.Config = value; }
        }

        /// <summary>
        /// Gets and sets the digest.
        /// </summary>
        public string FormDigestValue
        {
            get { return proxy.FormDigestValue; }
            set { proxy.FormDigestValue = value; }
        }

        #region Raw Response Processing

        /// <summary>
        /// Processes raw HTTP response into instances of result object.
        /// </summary>
        /// <typeparam name="TResponse">Type of a result part of server response object.</typeparam>
        /// <typeparam name="TResult">Type of the result object.</typeparam>
        /// <param name="result">Result object.</param>
        /// <param name="extractResult">Delegate to extract result from the server response object.</param>
        protected static void ProcessHttpResult<TResponse, TResult>(HttpExecutorResult<TResult, SPError> result, Func<TResponse, TResult> extractResult)
            where TResponse : class
        {
            if (result == null)
                return;

            if (result.Success)
            {
                TResponse response = JsonHelper.Create<TResponse>(result.Response);
                // With a missing delegate or an unparsable body, Content stays unset even though
                // the call succeeded.
                if (response == null || extractResult == null)
                    return;

                result.Content = extractResult(response);
            }
            else
            {
                result.Error = CreateError(result.Response);
            }
        }

        /// <summary>
        /// Create error object from HTTP response.
        /// </summary>
        /// <param name="responseText">Response.</param>
        /// <returns>Value error object from HTTP response.</returns>
        protected static SPError CreateError(string responseText)
        {
            SPError error = null;
            if (!string.IsNullOrEmpty(responseText))
            {
                // A non-JSON error body, such as XML, gives null here. Callers then see a failure
                // with no Error.
                SPErrorResponse response = JsonHelper.Create<SPErrorResponse>(responseText);
                if (response != null)
                    error = response.Error;
            }
            return error;
        }

        /// <summary>
        /// Create error object from XML response.
        /// </summary>
        /// <param name="responseText">Response.</param>
        /// <returns>Value error object from XML response.</returns>
        protected static SPError CreateErrorFromXml(string responseText)
        {
            SPError error;
            System.Xml.XmlNode node;

            XmlNamespaceManager xmlns = new XmlNamespaceManager(new NameTable());
            xmlns.AddNamespace("m", "http://schemas.microsoft.com/ado/2007/08/dataservices/metadata");
            xmlns.AddNamespace("d", "http://schemas.microsoft.com/ado/2007/08/dataservices");
            error = new SPError();

            XmlDocument xmlDocument = new XmlDocument()
            {
                //The XmlResolver of the XmlDocument is set to a new instance of XmlSecureResolver.
                XmlResolver = new XmlSecureResolver(new XmlUrlResolver(), new PermissionSet(PermissionState.None)),
            };

            using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new System.IO.StringReader(responseText)))
            {
                xmlDocument.Load(reader);
                // This expects an OData error root. A body without m:code or m:message throws a
                // null reference here.
                node = xmlDocument.SelectSingleNode("m:error/m:code", xmlns);
                error.Code = node.InnerText;
                node = xmlDocument.SelectSingleNode("m:error/m:message", xmlns);
                error.Message = new SPMessage();

                // The first attribute is taken as the language; in an OData error message that is
                // xml:lang.
                if (node.Attributes?.Count > 0)
                    error.Message.Language = node.Attributes[0].Value;

                error.Message.Value = node.InnerText;
            }
            return error;
        }

        #endregion Raw Response Processing


        /// <summary>
        /// Creates a file asynchronously.
        /// </summary>
        /// <param name="parentFolder">Parent folder.</param>
        /// <param name="fileName">File name.</param>
        /// <param name="source">Source.</param>
        /// <returns>A task that represents the asynchronous CreateFile operation.</returns>
        public System.Threading.Tasks.Task<HttpExecutorResult<FileResult, SPError>> CreateFileAsync(string parentFolder, string fileName, Stream source)
        {
            return Proxy.CreateFileAsync(parentFolder, fileName, source);
        }

        /// <summary>
        /// Creates new file with specified contents in existing site. HTTP response available on result object.
        /// </summary>
        /// <param name="parentFolder">Parent folder name in relative url context.</param>
        /// <param name="fileName">File name.</param>
        /// <param name="source">Source stream.</param>
        /// <returns>Result object.</returns>
        public HttpExecutorResult<FileResult, SPError> CreateFile(string parentFolder, string fileName, Stream source)
        {
            return Proxy.CreateFile(parentFolder, fileName, source);
        }

        /// <summary>
        /// Creates a subsites in existing site. HTTP response available on result object.
        /// </summary>
        /// <param name="title">Title.</param>
        /// <param name="description">Description.</param>
        /// <param name="webUrl">Web URL.</param>
        /// <param name="templateName">Template name.</param>
        /// <returns>Result object. Call its ProcessResponse method to make the actual execution.</returns>
        public HttpExecutorResult<WebInformation, SPError> CreateWeb(string title, string description, string webUrl, string templateName)
        {
            return Proxy.CreateWeb(title, description, webUrl, templateName);
        }

        /// <summary>
        /// Deletes the given file. HTTP response available on result object.
        /// </summary>
        /// <param name="fileUri">Uri of file to delete.</param>
        /// <returns>Result object. Call its ProcessResponse method to make the actual execution.</returns>
        public HttpExecutorResult<SPError> DeleteFile(Uri fileUri)
        {
            return Proxy.DeleteFile(fileUri);
        }

        /// <summary>
        /// Deletes the web. HTTP response available on result object.
        /// </summary>
        /// <returns>Result object. Call its ProcessResponse method to make the actual execution.</returns>
        public HttpExecutorResult<SPError> DeleteWeb()
        {
            return Proxy.DeleteWeb();
        }

        /// <summary>
        /// Gets available web templates. HTTP response available on result object.
        /// </summary>
        /// <param name="languageId">Language id.</param>
        /// <param name="includeCrossLanguage">True to include cross language.</param>
        /// <param name="filter">Filter.</param>
        /// <returns>Result object. Call its ProcessResponse method to make the actual execution.</returns>
        public HttpExecutorResult<SPWebTemplateResponse, SPError> GetAvailableWebTemplates(int languageId, bool includeCrossLanguage, string filter)
        {
            return Proxy.GetAvailableWebTemplates(languageId, includeCrossLanguage, filter);
        }

        /// <summary>
        /// Returns file contents.
        /// </summary>
        /// <param name="fileUri">File URI.</param>
        /// <returns>A task that represents the asynchronous GetFileContents operation.</returns>
        public System.Threading.Tasks.Task<DownloadResponse> GetFileContentsAsync(Uri fileUri)
        {
            return Proxy.GetFileContentsAsync(fileUri);
        }

        /// <summary>
        /// Returns file contents.
        /// </summary>
        /// <param name="fileUri">File URI.</param>
        /// <returns>File contents.</returns>
        public DownloadResponse GetFileContents(Uri fileUri)
        {
            return Proxy.GetFileContents(fileUri);
        }

        /// <summary>
        /// Gets file info. HTTP response available on result object.
        /// </summary>
        /// <param name="fileUri">File URI.</param>
        /// <param name="expansionProperties">Expansion properties.</param>
        /// <returns>Result object. Call its ProcessResponse method to make the actual execution.</returns>
        public HttpExecutorResult<FileResult, SPError> GetFileInfo(Uri fileUri, string expansionProperties)
        {
            return Proxy.GetFileInfo(fileUri, expansionProperties);
        }

        /// <summary>
        /// Gets user profile properties for a user. HTTP response available on result object.
        /// </summary>
        /// <param name="propertySelectList">Property select list.</param>
        /// <returns>Result object. Call its ProcessResponse method to make the actual execution.</returns>
        public HttpExecutorResult<SPPersonProperties, SPError> GetPersonProperties(string propertySelectList)
        {
            return Proxy.GetPersonProperties(propertySelectList);
        }

        /// <summary>
        /// Gets the current user. HTTP response available on result object.
        /// </summary>
        /// <returns>Result object. Call its ProcessResponse method to make the actual execution.</returns>
        public HttpExecutorResult<SPUserInfo, SPError> GetCurrentUser()
        {
            return Proxy.GetCurrentUser();
        }

        /// <summary>
        /// Gets context web information. HTTP response available on result object.
        /// </summary>
        /// <returns>Result object. Call its ProcessResponse method to make the actual execution.</returns>
        public HttpExecutorResult<ContextWebInformation, SPError> GetContextWebInformation()
        {
            return Proxy.GetContextWebInformation();
        }

        /// <summary>
        /// Gets web template by name. HTTP response available on result object.
        /// </summary>
        /// <param name="languageId">Language id.</param>
        /// <param name="includeCrossLanguage">True to include cross language.</param>
        /// <param name="templateName">Template name.</param>
        /// <returns>Result object. Call its ProcessResponse method to make the actual execution.</returns>
        public HttpExecutorResult<SPWebTemplate, SPError> GetWebTemplateByName(int languageId, bool includeCrossLanguage, string templateName)
        {
            return Proxy.GetWebTemplateByName(languageId, includeCrossLanguage, templateName);
        }

        /// <summary>
        /// Finds sites by querying SharePoint search. HTTP response available on result object.
        /// </summary>
        /// <param name="options">Options.</param>
        /// <returns>Result object. Call its ProcessResponse method to make the actual execution.</returns>
        public HttpExecutorResult<SiteSearchResult, SPError> FindSites(SiteSearchOptions options)
        {
            return Proxy.FindSites(options);
        }

        /// <summary>
        /// Opens a subsite along the current context. HTTP response available on result object.
        /// </summary>
        /// <param name="relativeSiteUrl">Relative site url.</param>
        /// <param name="propertySelectList">Property select list.</param>
        /// <returns>Result object. Call its ProcessResponse method to make the actual execution.</returns>
        public HttpExecutorResult<WebInformation, SPError> OpenWeb(string relativeSiteUrl, string propertySelectList)
        {
            return Proxy.OpenWeb(relativeSiteUrl, propertySelectList);
        }

        /// <summary>
        /// Reads folder folders. HTTP response available on result object.
        /// </summary>
        /// <param name="folderPath">Folder path.</param>
        /// <param name="expandFolders">True to expand folders.</param>
        /// <returns>Result object. Call its ProcessResponse method to make the actual execution.</returns>
        public HttpExecutorResult<List<SPFolder>, SPError> ReadFolderFolders(string folderPath, bool expandFolders)
        {
            return Proxy.ReadFolderFolders(folderPath, expandFolders);
        }

        /// <summary>
        /// Reads folder files. HTTP response available on result object.
        /// </summary>
        /// <param name="folderAccessUri">Folder access uri.</param>
        /// <param name="filter">Filter.</param>
        /// <returns>Result object. Call its ProcessResponse method to make the actual execution.</returns>
        public HttpExecutorResult<FileResults, SPError> ReadFolderFiles(Uri folderAccessUri, string filter)
        {
            return Proxy.ReadFolderFiles(folderAccessUri, filter);
        }

        /// <summary>
        /// Get deferred object.
        /// </summary>
        /// <typeparam name="TResult">Type of result object.</typeparam>
        /// <param name="deferred">Deffered object containing URL to get.</param>
        /// <returns>Result object.</returns>
        public HttpExecutorResult<TResult> GetDeferred<TResult>(IDeferred deferred) where TResult : class
        {
            return Proxy.GetDeferred<TResult>(deferred);
        }

        /// <summary>
        /// Gets lists. HTTP response available on result object.
        /// </summary>
        /// <param name="query">Query.</param>
        /// <returns>Result object. Call its ProcessResponse method to make the actual execution.</returns>
        public HttpExecutorResult<SPListResult, SPError> GetLists(string query)
        {
            return Proxy.GetLists(query);
        }

        /// <summary>
        /// Verifies the authorization.
        /// </summary>
        /// <returns>Result object.</returns>
        public HttpExecutorResult VerifyAuthorization()
        {
            return Proxy.VerifyAuthorization();
        }

        #region ---- SP proxy methods ----

        /// <summary>
        /// Gets the folder.
        /// </summary>
        /// <param name="relativePath">The relative path.</param>
        /// <returns>Folder object.</returns>
        public HttpExecutorResult<SPFolder, SPError> GetFolder(string relativePath)
        {
            // The URL is plain string concatenation, so HostUri and Site must already end with
            // "/". Quotes are doubled for the OData literal.
            UriBuilder folderInfo =
                new UriBuilder(Proxy.Config.HostUri + Proxy.Config.Site +
                               "_api/web/GetFolderByServerRelativeUrl('" + relativePath?.Replace("'", "''") + "')");

            HttpWebRequest request = PrepareGetWebRequest(folderInfo.Uri);
            request.Accept = "application/json;odata=verbose";
            request.ContentType = "application/json;odata=verbose";

            // Only 200 counts as success. A missing folder comes back as a failure whose Error
            // holds the server's message.
            HttpExecutorResult<SPFolder, SPError> result = new HttpExecutorResult<SPFolder, SPError>() { ExpectedStatusCode = HttpStatusCode.OK };
            HttpSend(request, result);

            ProcessHttpResult<SPSingleFolder, SPFolder>(result, singleFolder => singleFolder.Folder);

            return result;
        }

        /// <summary>
        /// Creates the folder.
        /// </summary>
        /// <param name="relativePath">The relative path.</param>
        /// <returns>Folder object.</returns>
        public HttpExecutorResult<SPFolder, SPError> CreateFolder(string relativePath)
        {
            UriBuilder folderInfo =
                     new UriBuilder(Proxy.Config.HostUri + Proxy.Config.Site +
                                    "_api/web/folders");

            string data =
                "{ '__metadata': { 'type': 'SP.Folder' }, 'ServerRelativeUrl': '" + relativePath?.Replace("'", "''") + "'}";

            HttpWebRequest request = PreparePostWebRequest(folderInfo.Uri);
            request.Accept = "application/json;odata=verbose";
            request.ContentType = "application/json;odata=verbose";
            using (TextWriter writer = new StreamWriter(request.GetRequestStream(), Encoding.UTF8))
            {
                writer.Write(data);
                writer.Flush();
            }

            // Folder creation is expected to return 201 Created. Anything else throws with the
            // parsed error, which may be null when the body was not JSON.
            HttpExecutorResult<SPFolder, SPError> result = new HttpExecutorResult<SPFolder, SPError>() { ExpectedStatusCode = HttpStatusCode.Created };
            HttpSend(request, result);

            ProcessHttpResult<SPSingleFolder, SPFolder>(result, singleFolder => singleFolder.Folder);
            if (!result.Success)
            {
                throw new SharePointException(result.Error);
            }
            return result;
        }

        /// <summary>
        /// Ensures that specified folder path exists.
        /// </summary>
        /// <param name="relativePath">Relative folder path.</param>
        /// <returns>Result object.</returns>
        public HttpExecutorResult<FolderResults, SPError> EnsureFolder(string relativePath)
        {
            //First check if the folder exists.
            relativePath = relativePath.TrimEnd('/', '\\');
            HttpExecutorResult<SPFolder, SPError> result = GetFolder(relativePath);
            // Success with content means the folder already exists. The returned result then
            // carries the lookup status but a null Content, not a folder list.
            if (result.Success && result?.Content != null)
            {
                return new HttpExecutorResult<FolderResults, SPError>()
                {
                    Error = result.Error,
                    ExpectedStatusCode = result.ExpectedStatusCode,
                    Headers = result.Headers,
                    Response = result.Response,
                    StatusCode = result.StatusCode
                };
            }
            // This covers a failure whose body could not be parsed as an SPError. The status line
            // and raw body are turned into an exception instead of being treated as "folder
            // missing".
            if (result.Success == false && result.Error == null && !string.IsNullOrEmpty(result.Response))
            {
                // The code reads like "404 Not Found", built from the numeric status and its
                // standard description.
                throw new SharePointException(new SPError() { Code = string.Format("{0} {1}", result.StatusCode, System.Web.HttpWorkerRequest.GetStatusDescription((int)result.StatusCode)), Message = new SPMessage() { Language = "en-US", Value = result.Response } });
            }

            //Find closest parent that exists.
            string[] pathParts = relativePath.Split('/', '\\');

            int i = 0;
            SPFolder closestParent = null;
            // Walks upward from the immediate parent. It stops at i = 1, so the first segment, the
            // document library, is the shortest prefix probed; index 0 alone is never tried.
            for (i = pathParts.Length - 1; i >= 1; i--)
            {
                // With i parts, this joins the first i segments. For "Docs/A/B", i = 2 gives
                // "Docs/A" and i = 1 gives "Docs".
                string parentFolder = string.Join("/", pathParts, 0, i);
                closestParent = GetFolder(parentFolder)?.Content;
                if (closestParent != null)
                    break;
            }

            //Check if document library exists.
            if (closestParent == null)
            {
                // The first path segment is reported as the document library. Every shorter prefix
                // failed, so either it is absent or it is not readable.
                HttpExecutorResult<FolderResults, SPError> errorResult = new HttpExecutorResult<FolderResults, SPError>()
                {
                    Error = SPError.Create(SPErrorExceptionType.FileNotFoundException),
                    ExpectedStatusCode = HttpStatusCode.OK,
                    StatusCode = HttpStatusCode.NotFound
                };
                errorResult.Error.Code = HttpStatusCode.NotFound.ToString();
                errorResult.Error.Message = new SPMessage()
                {
                    Language = "en-US",
                    Value =
                               "Document library " + 
                               string.Join("/", pathParts, 0, 1) + 
                               " does not exist or you do not have permissions on the specified path (" + relativePath + ")."
                };
                throw new SharePointException(errorResult.Error);
            }

            //Create a batch of folders tree under the found parent folder.
            List<string> foldersHierarchy = new List<string>();
            string rootPath = closestParent.ServerRelativeUrl;

            // Starts at index i, the first part not covered by the closest existing parent found
            // above. If the loop above runs out, i ends at 0, but then closestParent is null and
            // the method has already thrown.
            for (int j = i; j < pathParts.Length; j++)
            {
                // Each entry extends the previous one, so the list runs from the closest existing
                // parent down to the target. Example: parent "/sites/a/Docs/X" with parts
                // "Docs","X","Y","Z" and i = 2 yields "/sites/a/Docs/X/Y" then
                // "/sites/a/Docs/X/Y/Z".
                foldersHierarchy.Add(rootPath = rootPath.TrimEnd('/', '\\') + "/" + pathParts[j].TrimStart('/', '\\'));
            }

            return CreateFolders(foldersHierarchy);
        }

        /// <summary>
        /// Creates folder recursively.
        /// </summary>
        /// <param name="relativePaths">Relative folder paths.</param>
        /// <returns>Result object.</returns>
        public HttpExecutorResult<FolderResults, SPError> CreateFolders(List<string> relativePaths)
        {
            // Sorting puts a parent path before its children, since a prefix sorts before its
            // longer extensions. The batch then creates the parents first. This sorts the caller's
            // list in place.
            relativePaths?.Sort();

            UriBuilder batchUri =
                new UriBuilder(Proxy.Config.HostUri + Proxy.Config.Site + "_api/$batch");

            UriBuilder folderCreateUri =
               new UriBuilder(Proxy.Config.HostUri + Proxy.Config.Site + "_api/web/folders");

            StringBuilder batchData = new StringBuilder();

            StringBuilder changesText = new StringBuilder();

            Guid batchGuid = Guid.NewGuid();
            Guid changeGuid = Guid.NewGuid();

            // A null list passes the sort above but throws here when enumeration starts.
            foreach (string path in relativePaths)
            {
                // Each folder gets its own changeset wrapped in its own batch part. The same
                // changeset boundary is reused because every changeset is closed before the next
                // one opens.
                changesText.AppendLine(string.Format("--changeset_{0:N}", changeGuid));
                changesText.AppendLine("Content-Type: application/http");
                changesText.AppendLine("Content-Transfer-Encoding: binary");
                changesText.AppendLine();
                changesText.AppendLine("POST " + folderCreateUri.Path + " HTTP/1.1");
                changesText.AppendLine("Content-Type: application/json; odata=verbose;");
                changesText.AppendLine("Accept: application/json; odata=verbose;");
                changesText.AppendLine();
                changesText.AppendLine("{ '__metadata': { 'type': 'SP.Folder' }, 'ServerRelativeUrl': '" + path?.Replace("'", "''") + "'}");
                changesText.AppendLine(string.Format("--changeset_{0:N}--", changeGuid));

                batchData.AppendLine(string.Format("--batch_{0:N}", batchGuid));
                batchData.AppendLine(string.Format("Content-Type: multipart/mixed; boundary=changeset_{0:N}", changeGuid));
                // The length is counted in characters of the changeset text, not in encoded bytes,
                // so it matches only while the text is single-byte in UTF-8.
                batchData.AppendLine(string.Format("Content-Length: {0}", changesText.Length));
                batchData.AppendLine("Content-Transfer-Encoding: binary");
                batchData.AppendLine();
                batchData.AppendLine(changesText.ToString());
                // The clear is needed so the next part's Content-Length and body cover only that
                // folder's changeset.
                changesText.Clear();
            }
            batchData.AppendLine(string.Format("--batch_{0:N}--", batchGuid));

            HttpWebRequest request = PreparePostWebRequest(batchUri.Uri);
            request.ContentType = string.Format("multipart/mixed; boundary=batch_{0:N}", batchGuid);
            using (TextWriter writer = new StreamWriter(request.GetRequestStream(), Encoding.UTF8))
            {
                writer.Write(batchData.ToString());
                writer.Flush();
            }

            HttpExecutorResult<FolderResults, SPError> result = new HttpExecutorResult<FolderResults, SPError>() { Content = new FolderResults() { Results = new List<SPFolder>() } };

            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                string resultHeader = response.CharacterSet;
                if (string.IsNullOrEmpty(resultHeader))
                    resultHeader = Encoding.UTF8.HeaderName;

                Encoding resultEncoding = Encoding.GetEncoding(resultHeader);

                // This assumes the response content type is "multipart/mixed; boundary=..." with
                // the boundary as the second parameter. Any other shape throws here or yields a
                // wrong boundary.
                string boundary = response.ContentType.Split(';')[1].Trim().Replace("boundary=", "");

                using (Stream responseStream = response.GetResponseStream())
                {
                    MultipartParser parser = new MultipartParser(responseStream, boundary, resultEncoding);
                    foreach (MultiPartItem item in parser.Items)
                    {
                        HttpExecutorResult<SPFolder, SPError> itemResult = new HttpExecutorResult<SPFolder, SPError>()
                        {
                            ExpectedStatusCode = HttpStatusCode.Created,
                            Headers = item.Headers,
                            Response = item.Content,
                            StatusCode = item.StatusCode
                        };

                        ProcessHttpResult<SPSingleFolder, SPFolder>(itemResult, singleFolder => singleFolder.Folder);
                        // The aggregate result takes the status and headers of the most recently
                        // parsed part. After a full run it reflects the last folder created.
                        result.ExpectedStatusCode = itemResult.ExpectedStatusCode;
                        result.Headers = itemResult.Headers;
                        result.Response = itemResult.Response;
                        result.StatusCode = itemResult.StatusCode;

                        // This stops at the first part that is not Created. Parts after it are not
                        // read, and their folders are not added to the results. Folders created
                        // earlier in the batch stay on the server.
                        if (item.StatusCode != HttpStatusCode.Created)
                        {
                            // A failed part can carry its error as OData XML rather than JSON. The
                            // XML form replaces the error set by ProcessHttpResult only when that
                            // content type matches.
                            if (item.ContentType.StartsWith("application/xml", StringComparison.InvariantCultureIgnoreCase))
                            {
                                result.Error = CreateErrorFromXml(item.Content);
                            }

                            if (result.Error != null)
                            {
                                throw new SharePointException(result.Error);
                            }

                            // This is reached when a failed part produced no error object. The
                            // result goes back to the caller with the partial list and no
                            // exception.
                            return result;
                        }

                        result.Content.Results.Add(itemResult.Content);
                    }
                }
            }

            if (result.Error != null)
            {
                throw new SharePointException(result.Error);
            }
            return result;
        }

        /// <summary>
        /// Create news file with specified contents in existing SharePoint site.
        /// </summary>
        /// <param name="parentFolder">File relative location in context web url which is SharePoint Site (ex: "Shared Documents").</param>
        /// <param name="fileName">File name.</param>
        /// <param name="source">Stream with file contents.</param>
        /// <param name="overwriteFile">True if you want to overwrite existing file in SharePoint Store. False otherwise.</param>
        /// <returns>Result object with the new file location.</returns>
        public HttpExecutorResult<FileResult, SPError> CreateFile(string parentFolder, string fileName, Stream source, bool overwriteFile)
        {
            if (string.IsNullOrWhiteSpace(parentFolder))
                throw new ArgumentOutOfRangeException("Parameter parentFolder is missing.");

            if (string.IsNullOrWhiteSpace(fileName))
                throw new ArgumentOutOfRangeException("Parameter fileName is missing.");

            if (source == null)
                throw new ArgumentNullException("Missing stream in parameter source.");

            if (!source.CanRead)
                throw new ArgumentOutOfRangeException("Source stream in parameter source can not be red.");

            if (Proxy == null)
                throw new InvalidOperationException("SharePoint proxy is not created.");

            if (Proxy.Config == null)
                throw new InvalidOperationException("SharePoint proxy has no configuration.");

            if (string.IsNullOrWhiteSpace(AccessToken))
                throw new InvalidOperationException("Missing access token.");

            UriBuilder folderInfo =
                new UriBuilder(
                    Proxy.Config.HostUri +
                    Proxy.Config.Site +
                    "_api/web/GetFolderByServerRelativeUrl('" + Proxy.Config.Site.Replace("'", "''") + parentFolder.Replace("'", "''") + "')" +
                    "/Files/add(url='" + fileName.Replace("'", "''") + "',overwrite=" + overwriteFile.ToString().ToLowerInvariant() + ")");

            HttpWebRequest request = PreparePostWebRequest(folderInfo.Uri);
            request.Accept = "application/json;odata=verbose";
            request.Headers.Add("binaryStringRequestBody", "true");
            try
            {
                // Setting the length up front avoids chunked sending. Streams that cannot report a
                // length fall back to the request's default behaviour.
                request.ContentLength = source.Length;
            }
            catch (NotSupportedException)
            {
                //Ignoring. Some stream (such as FileServerAsyncResponseStream for example) do not support Length
            }

            HttpExecutorResult<FileResult, SPError> result = new HttpExecutorResult<FileResult, SPError>() { ExpectedStatusCode = HttpStatusCode.OK };

            try
            {
                using (Stream requestStream = request.GetRequestStream())
                {
                    source.CopyTo(requestStream);
                    requestStream.Close();
                    // The caller's stream is closed here after copying, even though the caller
                    // owns it.
                    source.Close();

                    // The send happens inside the using block, after the body stream is closed;
                    // the request cannot be sent until its body is complete.
                    HttpSend(request, result);
                    ProcessHttpResult<SPCreateFileResultsResponse, FileResult>(result, response => response.Data);
                }
            }
            catch (WebException)
            {
                // Any web failure during upload or send is reported as BadRequest. The real status
                // is discarded, and the status exception below is thrown unless an error object
                // was already set.
                result.StatusCode = HttpStatusCode.BadRequest;
            }

            if (result == null)
                return null;

            if (result.Content != null)
                return result;

            if (result.Error != null)
                throw new SharePointException(result.Error);

            // This is reached when the upload succeeded with no parsable content, or when it
            // failed without an error body.
            throw new SharePointException(result.StatusCode);
        }

        #endregion ---- SP proxy methods ----
    }
}
