using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using Cyledex.AX.Framework;
using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Storage.SharePoint.Common;
using Cyledex.AX.Storage.SharePoint.Credentials;
using Cyledex.AX.Storage.SharePoint.Exceptions;
using Cyledex.AX.Storage.SharePoint.Model;
using Microsoft.SharePoint.Client;
using Microsoft.SharePoint.Client.Search.Query;

namespace Cyledex.AX.Storage.SharePoint
{
    /// <summary>
    /// Defines a proxy to a SharePoint site for CRUD operations in SharePoint.
    /// </summary>
    public partial class DocSharePointProxy : IDisposable
    {
        #region Private Fields

        internal readonly ClientContext _clientContext;

        private bool _disposed;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DocSharePointProxy"/> class.
        /// </summary>
        /// <param name="hostName">The name of the <strong>SharePoint</strong> web application / host.<br></br>
        /// This is used <strong>only</strong> to log diagnostic messages.</param>
        /// <param name="siteName">The relative path to the <strong>SharePoint</strong> site (i.e. site inside the web application).</param>
        /// <param name="credentials">The credentials to use for connecting to the <strong>SharePoint</strong> site.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="hostName"/> cannot be empty or consist only of whitespace - or -
        /// <paramref name="credentials"/> cannot be <see langword="null"/>.
        /// </exception>
        public DocSharePointProxy(string hostName, string siteName, IDocSharePointCredentials credentials)
        {
            hostName.ThrowIfNullOrWhiteSpace(nameof(hostName), ".ctor");
            credentials.ThrowIfNull(nameof(credentials), ".ctor");

            hostName = hostName.Trim(' ').TrimEnd('/', '\\');
            siteName = siteName.Trim('/', '\\');

            var siteUrl = DocSharePointUrlHelper.GetSiteUrl(hostName, siteName);

            IsPersonalSite = DocSharePointUrlHelper.IsPersonalSite(siteUrl);
            AllowUntrustedConnectionToSites = false;

            HostName = hostName;
            SiteName = siteName;
            Credentials = credentials;
            SiteUrl = siteUrl;

            // Set up context
            _clientContext = CreateClientContext(siteUrl);
        }

        #endregion Public Constructors

        #region Public Properties

        private  static readonly AssemblyInfo _ai = new AssemblyInfo(typeof(DocSharePointProxy).Assembly);

        private static readonly string ApplicationName = "ISV|" + _ai.Company.Replace(" d.o.o.", "") + "|" + _ai.Product +
                                                      "/" + _ai.Version;

        /// <summary>
        /// Gets the <see cref="HostName"/> on which the SharePoint site is located.
        /// </summary>
        /// <value>
        /// The name of the <see cref="HostName"/>.
        /// </value>
        public string HostName { get; private set; }

        /// <summary>
        /// Gets the fully qualified URL to the <strong>SharePoint</strong> site.
        /// </summary>
        /// <value>
        /// The fully qualified URL to the <strong>SharePoint</strong> site.
        /// </value>
        public string SiteUrl { get; private set; }

        /// <summary>
        /// Gets the name of the <strong>SharePoint</strong> site.
        /// </summary>
        /// <value>
        /// The name of the <strong>SharePoint</strong> site.
        /// </value>
        public string SiteName { get; private set; }

        /// <summary>
        /// Gets whether the underlying site is a personal OneDrive site for business.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if the underlying site is a personal OneDrive site for business; otherwise <see langword="false"/>.
        /// </value>
        public bool IsPersonalSite { get; private set; }

        /// <summary>
        /// Gets or sets whether any untrusted connection to SharePoint sites (through SSL) should be accepted by the proxy.
        /// </summary>
        /// <value>
        /// <see langword="true" /> to allow any untrusted connection; otherwise <see langword="false" />.
        /// This setting applies to SharePoint v2016 and newer.
        /// </value>
        public bool AllowUntrustedConnectionToSites { get; set; }

        /// <summary>
        /// Gets the SharePoint <see cref="Credentials"/> used by the proxy.
        /// </summary>
        /// <value>
        /// The SharePoint <see cref="Credentials"/> used by the proxy.
        /// </value>
        public IDocSharePointCredentials Credentials { get; private set; }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Creates the <see cref="ClientContext"/> of the SharePoint site represented by this instance.
        /// </summary>
        /// <param name="relativeOrFullPath">The relative path to a subsite, or a complete URL to a subsite within the current one.</param>
        /// <returns>Returns the <see cref="ClientContext"/> of the SharePoint sub-site represented by the SharePoint URL.</returns>
        private ClientContext CreateClientContext(string relativeOrFullPath)
        {
            return CreateClientContext(new Uri(relativeOrFullPath));
        }

        private ClientContext CreateClientContext(Uri absoluteUri)
        {
            ClientContext clientContext;
            clientContext = new ClientContext(absoluteUri) { RequestTimeout = 600000, DisableReturnValueCache = true };

            clientContext.ExecutingWebRequest += OnClientContextExecutingWebRequest;
            Credentials.SetCredentials(clientContext);

            return clientContext;
        }

        private void OnClientContextExecutingWebRequest(object sender, WebRequestEventArgs e)
        {
            ApplyWebRequestModifications(e.WebRequestExecutor);

            if (Credentials is DocSharePointOnPremiseCredentials)
            {
                if (AllowUntrustedConnectionToSites)
                {
                    e.WebRequestExecutor.WebRequest.ServerCertificateValidationCallback += (sender_, certificate_, chain_, sslPolicyErrors_) => true;
                }
            }
        }

        private void ApplyWebRequestModifications(WebRequestExecutor executor)
        {
            var culture = CultureInfo.CurrentCulture;
            if (!string.IsNullOrEmpty(culture?.TwoLetterISOLanguageName))
            {
                executor.RequestHeaders[HttpRequestHeader.AcceptLanguage] = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            }

            executor.WebRequest.UserAgent = ApplicationName;
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Tests whether the underlying SharePoint site is accessible using the active credentials. If the <paramref name="relativeOrFullPath"/> is not
        /// specified, the test is performed on the site represented by this instance. Otherwise it is performed on the resource at the specified path
        /// (either full URL or path relative to the current site URL).
        /// </summary>
        /// <param name="relativeOrFullPath">The rekative or full path to the site/document/folder to test the connection for. If not specified, the site itself is tested.</param>
        /// <exception cref="DocSharePointUnauthorizedAccessException">
        /// The <strong>SharePoint</strong> resource cannot be accessed due to lack of enough permissions.
        /// </exception>
        /// <exception cref="DocSharePointException">
        /// The <strong>SharePoint</strong> site could not be tested.
        /// </exception>
        public void TestConnection(string relativeOrFullPath = null)
        {
            Web web = null;

            try
            {
                if (!string.IsNullOrWhiteSpace(relativeOrFullPath))
                {
                    if (!Uri.TryCreate(relativeOrFullPath, UriKind.Absolute, out _))
                        relativeOrFullPath = DocSharePointUrlHelper.GetFullUrl(SiteUrl, relativeOrFullPath);
                    relativeOrFullPath = relativeOrFullPath.Trim('/', '\\');
                }
                if (_clientContext.HasPendingRequest)
                    throw new DocSharePointException(Messages.SharePointPendingRequestError, null);

                web = _clientContext.Web;
                _clientContext.Load(web);
                _clientContext.ExecuteQueryWithRetry(3, 1);

                if (!string.IsNullOrWhiteSpace(relativeOrFullPath))
                {
                    if (!relativeOrFullPath.Equals(SiteUrl, StringComparison.InvariantCultureIgnoreCase))
                    {
                        var ext = Path.GetExtension(relativeOrFullPath);
                        object target = null;
                        if (string.IsNullOrEmpty(ext))
                        {
                            target = GetFolder(relativeOrFullPath);
                        }
                        else
                        {
                            target = GetFile(relativeOrFullPath, false, false);
                        }
                        if (target == null)
                            throw new Exception($"The URL {relativeOrFullPath} did not return any result.");
                    }
                }
            }
            catch (ServerUnauthorizedAccessException ex) 
            {
                throw new DocSharePointUnauthorizedAccessException(ex);
            }
            catch(DocSharePointUnauthorizedAccessException) {
                throw;
            }
            catch (Exception ex)
            {
                throw new DocSharePointException(Messages.SharePointTestConnectionFailed, ex);
            }
        }

        /// <summary>
        /// Tries to test whether the underlying SharePoint site is accessible using the active credentials.
        /// </summary>
        /// <param name="siteTitle">The site title, if test was successful.</param>
        /// <param name="error">The error, if test was unsuccessful.</param>
        /// <returns><see langword="true"/> if test was successful; otherwise <see langword="false" />.</returns>
        /// <exception cref="DocSharePointUnauthorizedAccessException">
        /// The <strong>SharePoint</strong> resource cannot be accessed due to lack of enough permissions.
        /// </exception>
        public bool TryTestConnection(out string siteTitle, out Exception error)
        {
            Web web = null;
            siteTitle = null;
            error = null;
            var success = false;
            try
            {
                if (_clientContext.HasPendingRequest)
                    throw new DocSharePointException(Messages.SharePointPendingRequestError, null);

                web = _clientContext.Web;
                _clientContext.Load(web);
                _clientContext.ExecuteQueryWithRetry(3, 1);

                siteTitle = web.Title;
                success = true;
            }
            catch (ServerUnauthorizedAccessException ex)
            {
                throw new DocSharePointUnauthorizedAccessException(ex);
            }
            catch (DocSharePointUnauthorizedAccessException)
            {
                throw;
            }
            catch (Exception ex)
            {
                error = ex;
            }
            return success;
        }

        /// <summary>
        /// Searches for a site with the specified URL using the current credentials.
        /// </summary>
        /// <param name="url">The URL of the site to find.</param>
        /// <returns>Returns a object containing the metadata of the site retrieved if the operation was successful.</returns>
        /// <exception cref="ArgumentException"><paramref name="url"/> is null or invalid.</exception>
        /// <exception cref="DocSharePointUnauthorizedAccessException">
        /// The <strong>SharePoint</strong> resource cannot be accessed due to lack of enough permissions.
        /// </exception>
        /// <exception cref="DocSharePointNotFoundException">
        /// The site with the specified URL was not found.
        /// </exception>
        /// <exception cref="DocSharePointException">
        /// Failed to search for the site with the specified URL.
        /// </exception>
        public DocSharePointSite GetSiteByUrl(string url)
        {
            //FROM MSDN:
            //"You cannot use the KQL path property to query for an exact path. You can use the KQL path property only with
            //  `path:adsfsdf.aspx`, which means you want anything that remotely starts with the adsfsdf.aspx. For example,
            //  `path:http://intranetsite/pages/example.aspx` would return all the following documents:
            //  http://intranetsite/pages/example.aspx; http://intranetsite/pages/example.aspx#test; http://intranetsite/pages/example.aspx.html;
            //  http://intranetsite/pages/example.aspx/items")
            //ALSO: https://msdn.microsoft.com/en-us/library/office/ee558911.aspx

            url.ThrowIfNullOrWhiteSpace(nameof(url), nameof(GetSiteByUrl));
            if (!Uri.TryCreate(url, UriKind.Absolute, out _))
                throw new ArgumentException(string.Format(Messages.SharePointInvalidSiteUrlSpecified, url), nameof(url));

            if (_clientContext.HasPendingRequest)
                throw new DocSharePointException(Messages.SharePointPendingRequestError, null);

            var query = new DocSharePointSiteSearchOptions 
            { 
                AdditionalQueryRestriction = "Path=\"" + url.TrimEnd('/', '\\') + "\"",
                IncludeWebs = true, 
                OneDriveRetrieval = DocSharePointSiteRetrievalOptions.IncludeOneDriveSites, 
                PageSize = 1 
            };

            DocSharePointSite result;
            var response = FindSites(query);
            if (response.IsSuccess)
            {
                if (response.Sites.Count > 0)
                {
                    result = response.Sites[0];
                }
                else
                {
                    throw new DocSharePointNotFoundException(String.Format(Messages.SharePointSiteNotFound, url), null);
                }
            }
            else
            {
                throw new DocSharePointException(String.Format(Messages.SharePointGetDocumentLibraryByUrlFailed, url, response.Error.Exception.Message), response.Error.Exception);
            }

            return result;
        }

        /// <summary>
        /// Finds the SharePoint sites that match the specified search options.
        /// </summary>
        /// <param name="searchOptions">The search options to use when searching for sites.<br></br>
        /// May not be <see langword="null"/>.</param>
        /// <returns>A result containing the found sites, or the error containing details if the operation was unsuccessful.</returns>
        public DocSharePointSiteResult FindSites(DocSharePointSiteSearchOptions searchOptions)
        {
            return FindSitesInternalCSOM(searchOptions);
        }

        internal DocSharePointSiteResult FindSitesInternalCSOM(DocSharePointSiteSearchOptions searchOptions)
        {
            searchOptions.ThrowIfNull(nameof(searchOptions), nameof(FindSitesInternalCSOM));

            var resultCollection = new DocSharePointSiteCollection();
            var result = DocSharePointSiteResult.Create(resultCollection, 0, 0);
            if (_clientContext.HasPendingRequest)
                throw new DocSharePointException(Messages.SharePointPendingRequestError, null);

            try
            {
                KeywordQuery searchQuery = new KeywordQuery(_clientContext);

                var kqlStr = searchOptions.IncludeWebs ? "(contentClass:\"STS_Site\" OR contentClass:\"STS_Web\")" : "contentClass:\"STS_Site\"";
                switch (searchOptions.OneDriveRetrieval)
                {
                    case DocSharePointSiteRetrievalOptions.NoOneDriveSites:
                        kqlStr = $"({kqlStr} AND WebTemplate<>\"SPSPERS\")";
                        break;
                    case DocSharePointSiteRetrievalOptions.OneDriveSitesOnly:
                        kqlStr = "(contentClass:\"STS_Site\" AND WebTemplate:\"SPSPERS\")";
                        break;
                }

                if (!string.IsNullOrWhiteSpace(searchOptions.AdditionalQueryRestriction))
                    kqlStr = $"({kqlStr} AND ({searchOptions.AdditionalQueryRestriction}))";

                if (!string.IsNullOrWhiteSpace(searchOptions.Query))
                {
                    var escapedSearchQuery = searchOptions.Query.Replace("\"", " ");
                    switch (searchOptions.SearchFields)
                    {
                        case DocSharePointSiteSearchField.Title:
                            kqlStr = $"{kqlStr} AND (title:\"{escapedSearchQuery}\")";
                            break;
                        case DocSharePointSiteSearchField.TitleOrDescription:
                            kqlStr = $"{kqlStr} AND (title:\"{escapedSearchQuery}\" OR description:\"{escapedSearchQuery}\")";
                            break;
                    }
                }
                searchQuery.QueryText = kqlStr;
                searchQuery.StartRow = searchOptions.PageStart;
                searchQuery.RowsPerPage = searchOptions.PageSize;
                searchQuery.RowLimit = searchOptions.PageSize;
                searchQuery.EnableStemming = true;
                searchQuery.TrimDuplicates = false;

                var request = new SearchExecutor(_clientContext).ExecuteQuery(searchQuery);

                _clientContext.ExecuteQueryWithRetry(3, 1);

                if (request?.Value != null)
                {
                    var items = request?.Value;

                    if (items?.Count > 0)
                    {
                        var firstTable = items[0];
                        if (firstTable?.ResultRows?.Count() > 0)
                        {
                            foreach (var siteResult in items[0].ResultRows)
                            {
                                resultCollection.Add(DocSharePointSite.Deserialize(siteResult));
                            }
                            var startRecord = searchOptions.PageStart;
                            if (items[0].Properties != null && items[0].Properties.ContainsKey(@"StartRecord"))
                                startRecord = (int)items[0].Properties[@"StartRecord"];

                            result = DocSharePointSiteResult.Create(resultCollection, firstTable.TotalRows, searchOptions.PageStart);
                        }
                        else
                        {
                            result = DocSharePointSiteResult.Create(resultCollection, items[0].TotalRows, 0);
                        }

                    }
                }
            }
            catch (ServerUnauthorizedAccessException ex)
            {
                result = DocSharePointSiteResult.Create(DocSharePointError.Create(DocSharePointErrorType.UnauthorizedAccess, new DocSharePointUnauthorizedAccessException(ex)));
            }
            catch (DocSharePointUnauthorizedAccessException unauthorized)
            {
                result = DocSharePointSiteResult.Create(DocSharePointError.Create(DocSharePointErrorType.UnauthorizedAccess, unauthorized));
            }
            catch (Exception ex)
            {
                result = DocSharePointSiteResult.Create(DocSharePointError.Create(new DocSharePointException(string.Format(Messages.SharePointSearchSiteError, ex.Message), ex)));
            }
            return result;
        }

        #endregion Public Methods
    }
}
