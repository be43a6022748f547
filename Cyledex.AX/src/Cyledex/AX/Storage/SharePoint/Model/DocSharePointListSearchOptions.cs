/*
 * Holds list search settings and an offset-based paging window, where PageStart is the zero-based
 * first item and PageSize the step used to move between pages.
 */
namespace Cyledex.AX.Storage.SharePoint.Model
{
    public class DocSharePointListSearchOptions
    {
        public DocSharePointListSearchOptions()
        {
            ListRetrieval = DocSharePointListRetrievalOptions.DocumentLibrary | DocSharePointListRetrievalOptions.PictureLibrary;
            SearchFields = DocSharePointListSearchField.Title;
            PageStart = 0;
            PageSize = 100;
        }

        public void ConfigureForNextPage()
        {
            // There is no upper limit; the caller decides when the last page has been passed.
            // Example: PageStart 100 and PageSize 100 give 200.
            PageStart += PageSize;
        }

        public void ConfigureForPreviousPage()
        {
            // Clamps at zero. PageStart 150 with PageSize 100 gives 50; PageStart 100 falls to the
            // else branch and also gives 0; PageStart 50 gives 0 instead of -50.
            if (PageStart > PageSize)
            {
                PageStart -= PageSize;
            }
            else
            {
                PageStart = 0;
            }
        }

        public void ResetPaging()
        {
            PageStart = 0;
        }

        public DocSharePointListRetrievalOptions ListRetrieval { get; set; }
        public DocSharePointListSearchField SearchFields { get; set; }

        public string AdditionalQueryRestriction { get; set; }
        public string Query { get; set; }

        public int PageStart { get; set; }
        public int PageSize { get; set; }
    }
}
