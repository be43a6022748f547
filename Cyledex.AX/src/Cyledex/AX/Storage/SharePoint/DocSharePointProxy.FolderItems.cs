/*
 * Lists folder contents from SharePoint and resolves the site that owns an item. GetFolderFolders
 * opens its own short-lived client context and loads up to 2000 direct subfolders through the
 * object model. GetFolderItems instead runs a paged search query on the shared _clientContext,
 * built by GetFolderItemsInternal from the path and search options. Both listing methods turn
 * failures into error results instead of throwing, mapping server error type names to not-found,
 * throttled or unauthorized errors. GetSiteUrl throws its mapped exceptions. Each public method
 * refuses to start while its context already has a pending request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Cyledex.AX.Storage.SharePoint.Common;
using Cyledex.AX.Storage.SharePoint.Exceptions;
using Microsoft.SharePoint.Client;
using Microsoft.SharePoint.Client.Search.Query;
using Cyledex.AX.Storage.SharePoint.Model;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Framework.Extensions;

namespace Cyledex.AX.Storage.SharePoint
{
    /// <summary>
    /// A wrapper around <see cref="ClientContext" /> class that simplifies the manipulation of SharePoint documents from C# code.
    /// </summary>
    public partial class DocSharePointProxy : IDisposable
    {
        /// <summary>
        /// Returns the subfolders of a folder.
        /// </summary>
        /// <param name="relativePath">
        /// SharePoint folder relative path. Folder relative URLs must either be fully qualified or
        /// site root relative.
        /// <para>
        /// Relative path examples:
        /// </para>
        /// <list type="bullet">
        ///     <item>
        ///         <description>Site root-relative URL: "/LibraryName/FolderName"</description>
        ///     </item>
        ///     <item>
        ///         <description>Fully qualified URL:"http://mysite.sharepoint.com/LibraryName/FolderName"</description>
        ///     </item>
        /// </list>
        /// </param>
        /// <returns> A <see cref="DocSharePointFolderItemResult" /> object containing the subfolders of the specified
        /// folder. Subfolders of child folders are not included.
        /// </returns>
        public DocSharePointFolderItemResult GetFolderFolders(string relativePath)
        {
            //SharePoint documents urls must be absolute
            relativePath = DocSharePointUrlHelper.GetServerRelativePath(SiteUrl, relativePath);

            // Stays empty when the folder has no subfolders, so a successful result can carry an
            // empty collection.
            var docSharePointSubFolders = new DocSharePointListItemCollection();

            try
            {
                // Only the first 2000 subfolders in name order are returned; any beyond this count
                // are left out without an error.
                int maxItemsToReturn = 2000;

                // A dedicated context is created for this call and disposed when the block exits,
                // rather than using the shared _clientContext.
                using (ClientContext clientContext = CreateClientContext(SiteUrl))
                {
                    // The exception thrown here is caught by the general handler below and
                    // returned as a failed result, not propagated.
                    if (clientContext.HasPendingRequest)
                    {
                        throw new DocSharePointException(Messages.SharePointPendingRequestError);
                    }

                    var folder = clientContext.Web.GetFolderByServerRelativeUrl(relativePath);

                    // The retrieval expression sends the ordering and the cap to the server, so at
                    // most 2000 folders come back, already sorted by name.
                    clientContext.Load(folder.Folders, folders => folders.OrderBy(ord => ord.Name).Take(maxItemsToReturn));
                    // Nothing is fetched until the batched load request is executed here.
                    clientContext.ExecuteQueryWithRetry(3, 1);

                    // The null-conditional comparison is false when Folders is null, so a missing
                    // or unloaded collection simply adds no items.
                    if (folder.IsObjectPropertyInstantiated(nameof(Folder.Folders)) &&
                        folder.Folders?.Count() > 0)
                    {
                        for (int i = 0; i < folder.Folders.Count(); i++)
                        {
                            docSharePointSubFolders.Add(new DocSharePointListItem(folder.Folders[i], clientContext));
                        }
                    }

                    // Built from default options with a total row count of zero, the value that
                    // GetFolderItemsInternal fills with the search total.
                    var searchOptions = new DocSharePointFolderSearchOptions(new DocSharePointFolderSearchOptions(), 0);

                    return DocSharePointFolderItemResult.Create(docSharePointSubFolders, searchOptions);
                }
            }
            catch (ServerUnauthorizedAccessException uaex)
            {
                // Server-side access denials are wrapped in the module's own exception type, so
                // callers see a single unauthorized error kind.
                return DocSharePointFolderItemResult.Create(DocSharePointError.Create(DocSharePointErrorType.UnauthorizedAccess, new DocSharePointUnauthorizedAccessException(uaex)));
            }
            catch (DocSharePointUnauthorizedAccessException ex)
            {
                return DocSharePointFolderItemResult.Create(DocSharePointError.Create(DocSharePointErrorType.UnauthorizedAccess, ex));
            }
            catch (Exception ex)
            {
                // Default error for any other failure, keeping the original message and exception;
                // it is replaced below for two specific server error type names.
                var res = DocSharePointFolderItemResult.Create(DocSharePointError.Create(new DocSharePointException(string.Format(Messages.SharePointGetFolderItemsFailed, ex.Message), ex)));

                if (ex is ServerException serverException)
                {
                    // Matched on the server-reported type name string; the not-found message uses
                    // the server-relative path produced at the start of the method.
                    if (serverException.ServerErrorTypeName.Equals("System.IO.FileNotFoundException"))
                    {
                        res = DocSharePointFolderItemResult.Create(DocSharePointError.Create(new DocSharePointNotFoundException(string.Format(Messages.SharePointFolderNotFound, relativePath))));
                    }
                    else if (serverException.ServerErrorTypeName.Equals("Microsoft.SharePoint.SPQueryThrottledException"))
                    {
                        res = DocSharePointFolderItemResult.Create(DocSharePointError.Create(new DocSharePointException(string.Format(Messages.SharePointGetFolderFoldersQueryThrottledException, relativePath))));
                    }
                }

                return res;
            }
        }

        /// <summary>
        /// Builds keyword query text from the path and options, runs it through the shared
        /// _clientContext, and maps the RelevantResults rows into list items along with the total
        /// match count. Failures are thrown; GetFolderItems catches them and converts them into
        /// results.
        /// </summary>
        private DocSharePointFolderItemResult GetFolderItemsInternal(string relativePath, DocSharePointFolderSearchOptions searchOptions)
        {
            // A null options argument becomes defaults, so the query always has paging values to
            // read.
            if (searchOptions == null)
            {
                searchOptions = new DocSharePointFolderSearchOptions();
            }

            // When neither flag is set, both are switched on. This changes the caller's options
            // object, and the query then gets no IsContainer filter.
            if (!searchOptions.IncludeFolders && !searchOptions.IncludeFiles)
            {
                searchOptions.IncludeFolders = true;
                searchOptions.IncludeFiles = true;
            }

            // Spaces and trailing slashes are removed so that the "/" join below yields exactly
            // one separator.
            var siteUrl = SiteUrl.Trim(' ').TrimEnd('/', '\\');
            if (string.IsNullOrWhiteSpace(relativePath))
            {
                relativePath = string.Empty;
            }
            else
            {
                relativePath = relativePath.Trim(' ').TrimEnd('/', '\\');
            }

            string fullUrl = Uri.TryCreate(relativePath, UriKind.Absolute, out var absolutePathUri) && (absolutePathUri.Scheme == Uri.UriSchemeHttp || absolutePathUri.Scheme == Uri.UriSchemeHttps)
                ? relativePath
                : siteUrl + "/" + relativePath.TrimStart('/', '\\');

            var queryParams = new List<string>();

            // Direct children are matched by parent id. This needs an extra server call through
            // GetFolder to learn the folder's UniqueId, and the D format writes it hyphenated
            // without braces.
            if (!searchOptions.Recursive)
            {
                var folderRelativePath = DocSharePointUrlHelper.GetServerRelativePath(SiteUrl, relativePath);
                var parentFolder = GetFolder(folderRelativePath);
                queryParams.Add($@"(ParentId:{parentFolder.UniqueId:D})");
            }
            else
            {
                // The path is trimmed and then given one trailing slash, so the restriction always
                // ends in exactly one slash.
                queryParams.Add($@"(Path:""{fullUrl.TrimEnd('/')}/"")");

                //Some library item, AllItems.aspx to be exact, may block the query of the library source and its child items. Exclude the library itself to avoid such error.
                var folderName = Path.GetFileName(fullUrl);
                queryParams.Add($@"(-Filename=""{folderName}"")");
            }

            //Exclude AllItems.aspx
            queryParams.Add(@"(-Filename:""AllItems.aspx"")");

            // Name values are inserted as quoted phrases; quote characters, which SharePoint names
            // cannot contain, are removed so the phrase cannot be closed early.
            if (!string.IsNullOrEmpty(searchOptions.SearchFields?.FileOrFolderName))
            {
                var nameValue = searchOptions.SearchFields.FileOrFolderName.Replace("\"", string.Empty);
                // Equals uses an exact "=" match, while StartsWith and Contains use ":" with
                // wildcards, e.g. "rep" with StartsWith gives (Filename:"rep*"). Any other compare
                // type adds no name filter.
                switch (searchOptions.SearchFields.FileOrFolderNameCompareOption)
                {
                    case DocSharePointQueryFieldCompareType.Equals:
                        queryParams.Add($@"(Filename=""{nameValue}"")");
                        break;
                    case DocSharePointQueryFieldCompareType.StartsWith:
                        queryParams.Add($@"(Filename:""{nameValue}*"")");
                        break;
                    case DocSharePointQueryFieldCompareType.Contains:
                        queryParams.Add($@"(Filename:""*{nameValue}*"")");
                        break;
                }
            }

            // Both bounds are inclusive and written in round-trip "o" format. A null SearchFields
            // skips the range through the null-coalescing default.
            if (searchOptions.SearchFields?.IncludeCreatedDateRange ?? false)
            {
                queryParams.Add($@"(Created>={searchOptions.SearchFields.CreatedDateFrom:o})");
                queryParams.Add($@"(Created<={searchOptions.SearchFields.CreatedDateTo:o})");
            }

            if (searchOptions.SearchFields?.IncludeModifiedDateRange ?? false)
            {
                queryParams.Add($@"(LastModifiedTime>={searchOptions.SearchFields.ModifiedDateFrom:o})");
                queryParams.Add($@"(LastModifiedTime<={searchOptions.SearchFields.ModifiedDateTo:o})");
            }

            // A container filter is added only when exactly one kind is wanted. Both false cannot
            // reach here because of the normalization at the start.
            if (!searchOptions.IncludeFolders && searchOptions.IncludeFiles)
            {
                queryParams.Add("(IsContainer=false)");
            }

            if (!searchOptions.IncludeFiles && searchOptions.IncludeFolders)
            {
                queryParams.Add("(IsContainer=true)");
            }

            // All terms must match. For example, a non-recursive call with no other filters yields
            // (ParentId:guid) AND (-Filename:"AllItems.aspx").
            var keywordQuery = new KeywordQuery(_clientContext)
            {
                QueryText = string.Join(" AND ", queryParams)
            };

            keywordQuery.SortList.Add("Filename", SortDirection.Ascending);
            keywordQuery.SelectProperties.Add("UniqueId");
            keywordQuery.SelectProperties.Add("Title");
            keywordQuery.SelectProperties.Add("Filename");
            keywordQuery.SelectProperties.Add("Size");
            keywordQuery.SelectProperties.Add("Path");
            keywordQuery.SelectProperties.Add("ParentLink");
            keywordQuery.SelectProperties.Add("FileExtension");
            keywordQuery.SelectProperties.Add("Created");
            keywordQuery.SelectProperties.Add("LastModifiedTime");
            keywordQuery.SelectProperties.Add("IsContainer");
            // The offset is the page index times the page size; CurrentPage() returning 2 with
            // PageSize 50 skips 100 rows.
            keywordQuery.StartRow = searchOptions.CurrentPage() * searchOptions.PageSize;
            keywordQuery.RowLimit = searchOptions.PageSize;
            // Keeps search from collapsing results it considers duplicates, so every matching item
            // is returned.
            keywordQuery.TrimDuplicates = false;
            keywordQuery.EnableSorting = true;
            keywordQuery.EnableStemming = true;
            // Timeout is expressed in milliseconds.
            keywordQuery.Timeout = 15 * 1000; //15 seconds
            // This only queues the search, and results.Value is not filled until the request is
            // executed on the next line.
            var results = new SearchExecutor(_clientContext).ExecuteQuery(keywordQuery);

            _clientContext.ExecuteQueryWithRetry(3, 1);

            // Only the RelevantResults table is read; if it is absent, the result is an empty
            // collection with a total of zero.
            var query = results.Value.FirstOrDefault(s => s.TableType == "RelevantResults");

            var docSharePointSubFolders = new DocSharePointListItemCollection();

            int totalQueryRows = 0;
            if (query != null)
            {
                //total number of items matched the search criteria
                totalQueryRows = query.TotalRows;

                foreach (IDictionary<string, object> row in query.ResultRows)
                {
                    Guid guid;
                    // A row whose id cannot be parsed is still included, with Guid.Empty as its
                    // id.
                    if (!Guid.TryParse(GetStringValue("UniqueId", row), out guid))
                    {
                        guid = Guid.Empty;
                    }
                    var fileName = GetStringValue("Filename", row);
                    var title = GetStringValue("Title", row);
                    var path = GetStringValue("Path", row);
                    // Trailing separators are removed so that the join with the file name below
                    // has a single slash.
                    var parentPath = GetStringValue("ParentLink", row).TrimEnd('/', '\\');
                    var isContainer = GetBoolValue("IsContainer", row);
                    var size = GetIntValue("Size", row);
                    var created = GetDateTimeValue("Created", row);
                    var modified = GetDateTimeValue("LastModifiedTime", row);

                    var itemRelativePath = DocSharePointUrlHelper.GetServerRelativePath(SiteUrl, path);

                    if (itemRelativePath.IndexOf(".aspx", StringComparison.OrdinalIgnoreCase) > 0)
                    {
                        itemRelativePath = DocSharePointUrlHelper.GetServerRelativePath(SiteUrl, parentPath + "/" + fileName);
                    }
                    var parentRelativePath = DocSharePointUrlHelper.GetServerRelativePath(SiteUrl, parentPath);

                    // Folders are created with size 0. Files get the search size and the raw Path
                    // URL, and their remaining arguments are passed as null and -1.
                    docSharePointSubFolders.Add(isContainer
                        ? DocSharePointListItem.CreateFolder(guid, fileName, 0, itemRelativePath, parentRelativePath, created, modified)
                        : DocSharePointListItem.CreateFile(guid, fileName, title, size, itemRelativePath, parentRelativePath, path, created, modified, null, -1, -1, -1, null));
                }
            }

            // Carries the caller's options together with the total match count, so callers can
            // work out how many pages exist.
            var actualSearchOptions = new DocSharePointFolderSearchOptions(searchOptions, totalQueryRows);

            return DocSharePointFolderItemResult.Create(docSharePointSubFolders, actualSearchOptions);
        }

        /// <summary>
        ///     Returns the subfolders and files of a folder.
        /// </summary>
        /// <param name="relativePath">
        /// SharePoint folder relative path. Folder relative URLs must either be fully qualified or
        /// site root relative.
        /// <para>
        /// Relative path examples:
        /// </para>
        /// <list type="bullet">
        ///     <item>
        ///         <description>Site root-relative URL: "/LibraryName/FolderName"</description>
        ///     </item>
        ///     <item>
        ///         <description>Fully qualified URL:"http://mysite.sharepoint.com/LibraryName/FolderName"</description>
        ///     </item>
        /// </list>
        /// </param>
        /// <param name="searchOptions">Search options parameter.</param>
        ///  <returns> A <see cref="DocSharePointFolderItemResult" /> object containing the subfolders and files of the specified
        /// folder. Subfolders of child folders are not included.
        /// </returns>
        public DocSharePointFolderItemResult GetFolderItems(string relativePath, DocSharePointFolderSearchOptions searchOptions)
        {
            try
            {
                // The context is shared, so a queued request causes a refusal here; the exception
                // is turned into a failed result by the general handler.
                if (_clientContext.HasPendingRequest)
                {
                    throw new DocSharePointException(Messages.SharePointPendingRequestError);
                }

                return GetFolderItemsInternal(relativePath, searchOptions);
            }
            catch (ServerUnauthorizedAccessException uaex)
            {
                return DocSharePointFolderItemResult.Create(DocSharePointError.Create(DocSharePointErrorType.UnauthorizedAccess, new DocSharePointUnauthorizedAccessException(uaex)));
            }
            catch (DocSharePointUnauthorizedAccessException ex)
            {
                return DocSharePointFolderItemResult.Create(DocSharePointError.Create(DocSharePointErrorType.UnauthorizedAccess, ex));
            }
            catch (Exception ex)
            {
                // The messages use relativePath exactly as the caller passed it, because
                // GetFolderItemsInternal normalizes only its own copy of the argument.
                if (ex is ServerException serverException)
                {
                    if (serverException.ServerErrorTypeName.Equals("System.IO.FileNotFoundException"))
                    {
                        return DocSharePointFolderItemResult.Create(DocSharePointError.Create(new DocSharePointNotFoundException(string.Format(Messages.SharePointFolderNotFound, relativePath))));
                    }
                    if (serverException.ServerErrorTypeName.Equals("Microsoft.SharePoint.SPQueryThrottledException"))
                    {
                        return DocSharePointFolderItemResult.Create(DocSharePointError.Create(new DocSharePointException(string.Format(Messages.SharePointGetFolderFoldersQueryThrottledException, relativePath))));
                    }
                }
                // Fallback for every other failure, keeping the original exception as the inner
                // error.
                return DocSharePointFolderItemResult.Create(DocSharePointError.Create(new DocSharePointException(string.Format(Messages.SharePointGetFolderItemsFailed, ex.Message), ex)));
            }
        }

        /// <summary>
        ///     Gets the site URL from a relative site item path.
        /// </summary>
        /// <param name="relativeItemPathOrUrl">
        /// SharePoint item (folder or file) relative path. Item relative URLs must either be fully
        /// qualified or site root relative.
        /// <para>
        /// Relative path examples:
        /// </para>
        /// <list type="bullet">
        ///     <item>
        ///         <description>Site root-relative URL: "/LibraryName/FolderName" or "SiteCollections/LibraryName/FolderName"</description>
        ///     </item>
        ///     <item>
        ///         <description>Fully qualified URL:"http://mysite.sharepoint.com/LibraryName/FolderName"</description>
        ///     </item>
        /// </list>
        /// </param>
        /// <returns> The site URL </returns>
        public Uri GetSiteUrl(string relativeItemPathOrUrl)
        {
            // The argument is checked before any URL is built or request sent.
            relativeItemPathOrUrl.ThrowIfNullOrWhiteSpace(parameterName: nameof(relativeItemPathOrUrl), methodName: nameof(GetSiteUrl));

            string itemUrl;
            // Any absolute URI is accepted as it is; unlike GetFolderItemsInternal, there is no
            // http or https scheme check here.
            if (Uri.TryCreate(relativeItemPathOrUrl, UriKind.Absolute, out var itemUri))
            {
                itemUrl = itemUri.ToString();
            }
            else
            {
                // A relative path is combined with SiteUrl by the helper to form the item URL.
                itemUrl = DocSharePointUrlHelper.GetFullUrl(SiteUrl, relativeItemPathOrUrl);
            }

            try
            {
                if (_clientContext.HasPendingRequest)
                {
                    throw new DocSharePointException(Messages.SharePointPendingRequestError);
                }

                // Asks the server for the URL of the web that contains the item, so an item inside
                // a subsite yields that subsite's URL.
                return Web.WebUrlFromPageUrlDirect(_clientContext, new Uri(itemUrl));
            }
            catch (Exception ex)
            {
                // Unlike the listing methods, errors are thrown here. Denials are wrapped, and the
                // module's own denial is rethrown unchanged. Server not-found becomes
                // site-not-found, and anything else, including the pending-request exception,
                // becomes an invalid-site-URL error with the original as inner.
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
                    throw new DocSharePointNotFoundException(string.Format(Messages.SharePointSiteNotFound, relativeItemPathOrUrl));
                }

                throw new DocSharePointException(string.Format(Messages.SharePointInvalidSiteUrlSpecified, relativeItemPathOrUrl), ex);
            }
        }
    }
}
