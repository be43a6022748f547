namespace Cyledex.AX.Storage.SharePoint.Model
{
    using System;

    /// <summary>
    /// The options used for a SharePoint search operation.
    /// </summary>
    public class DocSharePointFolderSearchOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocSharePointFolderSearchOptions"/> class.
        /// </summary>
        public DocSharePointFolderSearchOptions()
        {
            this.SearchFields = new DocSharePointListItemSearchFields();
            // The default page size, which must stay within the 500 cap applied by the PageSize
            // setter.
            this.PageSize = 100;
            this.IncludeFolders = true;
            this.IncludeFiles = true;
            this.Recursive = false;
            
            this.currentPage = 0;
            this.listItemRunningCount = 0;
        }

        /// <summary>
        /// Builds the options for the next page: it copies the caller's settings, moves one page
        /// forward and records how many items have been seen so far.
        /// </summary>
        internal DocSharePointFolderSearchOptions(DocSharePointFolderSearchOptions options, int listItemRunningCount)
        {
            // SearchFields is shared with the source options, not copied, so a change made through
            // either set of options affects both.
            this.SearchFields = options.SearchFields;
            this.PageSize = options.PageSize;
            this.IncludeFolders = options.IncludeFolders;
            this.IncludeFiles = options.IncludeFiles;
            this.Recursive = options.Recursive;
            // The page number comes from the source options, so each page is numbered one past the
            // page before it.
            this.currentPage = options.CurrentPage() + 1;

            this.listItemRunningCount = listItemRunningCount;
        }

        /// <summary>
        /// Gets or sets the search filters.
        /// </summary>
        public DocSharePointListItemSearchFields SearchFields { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates whether to include folders in the search result. Default is <c>true</c>.
        /// </summary>
        public bool IncludeFolders { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates whether to include files in the search result. Default is <c>true</c>.
        /// </summary>
        public bool IncludeFiles { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates whether to search recursively within current folder and all of its subfolders. Default is <c>false</c>.
        /// </summary>
        public bool Recursive { get; set; }

        /// <summary>
        /// Gets or sets the number of items per page. Default is <c>100</c>.
        /// </summary>
        public int PageSize
        {
            get => pageSize;
            // Values above 500 are capped at 500. Zero and negative values are stored unchanged.
            set => this.pageSize = Math.Min(value, 500);
        }

        /// <summary>
        /// Gets a value that indicates whether there is a next page of items available.
        /// </summary>
        public bool HasNextPage => CurrentPage() * PageSize <= ListItemRunningCount();

        internal int CurrentPage()
        {
            return this.currentPage;
        }

        internal void SetCurrentPage(int page)
        {
            this.currentPage = page;
        }

        internal int ListItemRunningCount()
        {
            return this.listItemRunningCount;
        }

        internal void SetListItemRunningCount(int itemCount)
        {
            this.listItemRunningCount = itemCount;
        }

        private int pageSize;

        private int currentPage;

        private int listItemRunningCount;
    }
}
