namespace Cyledex.AX.Storage.SharePoint.Model
{
    using System.Linq;
    using Cyledex.AX.Framework;
    using Cyledex.AX.Framework.Extensions;

    /// <summary>
    /// The result of a SharePoint search operation.
    /// </summary>
    public class DocSharePointFolderItemResult : DocSharePointSearchResult
    {
        /// <summary>
        /// Indicates whether the search operation succeeded.
        /// </summary>
        public bool IsSuccess { get; private set; }

        /// <summary>
        /// Gets additional information about the error if the search operation failed.
        /// </summary>
        public DocSharePointError Error { get; private set; }

        /// <summary>
        /// Gets the items matching the search criteria.
        /// </summary>
        public DocSharePointListItemCollection Items { get; private set; }

        /// <summary>
        /// Gets search options to use to retrieve the next page of items matching the search criteria.
        /// </summary>
        public DocSharePointFolderSearchOptions NextPageSearchOptions { get; private set; }

        /// <summary>
        /// Creates an instance representing a successful search operation.
        /// </summary>
        /// <param name="items">The list items retrieved from the search operation.</param>
        /// <param name="nextPageSearchOptions">The options to use retrieve the next page of items.</param>
        /// <returns>An instance of the <see cref="DocSharePointFolderItemResult"/> class.</returns>
        public static DocSharePointFolderItemResult Create(DocSharePointListItemCollection items, DocSharePointFolderSearchOptions nextPageSearchOptions)
        {
            // A successful result always carries an item collection, even an empty one; null
            // throws.
            items.ThrowIfNull(nameof(items));

            var result = new DocSharePointFolderItemResult();
            result.IsSuccess = true;
            result.Items = items;
            // -1 marks the total count and page start as unknown, since a folder search does not
            // report them.
            result.TotalItemCount = -1;
            result.PageStart = -1;
            // May be null. Callers should pass these options back unchanged to fetch the following
            // page.
            result.NextPageSearchOptions = nextPageSearchOptions;
            return result;
        }

        /// <summary>
        /// Creates an instance representing a failed search operation.
        /// </summary>
        /// <param name="error">The error occurred during search.</param>
        /// <returns>An instance of the <see cref="DocSharePointFolderItemResult"/> class.</returns>
        public static DocSharePointFolderItemResult Create(DocSharePointError error)
        {
            // A failed result must explain the failure, so a null error throws.
            error.ThrowIfNull(nameof(error));

            var result = new DocSharePointFolderItemResult();
            // Items, NextPageSearchOptions and the paging values keep their defaults on failure,
            // so callers must check IsSuccess before using them.
            result.IsSuccess = false;
            result.Error = error;

            return result;
        }
    }
}
