using System.Linq;

namespace Cyledex.AX.Dynamics.Metadata.Model
{
    /// <summary>
    /// Defines the find option for the <see cref="DocLabel"/>.
    /// </summary>
    public enum DocLabelFindOptions
    {
        /// <summary>
        /// In this mode, if the label <see cref="Model.DocLabel.LabelText"/> or <see cref="Model.DocLabel.LabelId"/> starts with a search term specified by <see cref="Model.DocLabelSearchOptions.SearchText"/>, a match is returned.<br/>
        /// This is similar to the behavior of the X++ `strStartsWith()` string function and SQL's `LIKE 'SearchText*'` statement.
        /// </summary>
        StartsWith,

        /// <summary>
        /// In this mode, if the label <see cref="Model.DocLabel.LabelText"/> or <see cref="Model.DocLabel.LabelId"/> contains a search term specified by <see cref="Model.DocLabelSearchOptions.SearchText"/>, a match is returned.<br/>
        /// This is similar to the behavior of the X++ `strfind()` string function and SQL's `LIKE '%SearchText%'` statement.
        /// </summary>
        Contains,

        /// <summary>
        /// In this mode, if the label <see cref="Model.DocLabel.LabelText"/>, <see cref="Model.DocLabel.LabelId"/> contains all of the words specified by <see cref="Model.DocLabelSearchOptions.SearchText"/>, a match is returned.<br/>
        /// Example: With <see cref="Model.DocLabelSearchOptions.SearchText"/> equal to <c>"man"</c> and <see cref="DocLabelFindOptions.ContainsAllWords"/>,
        /// the search engine will also find labels containing compound words or hyphenated words like:<br/>
        /// <c>"FirstMan"</c> (compound word; compound words are words that can be merged with other words to form a new word), or<br/> 
        /// <c>"first-man"</c> (hyphenated word).
        /// </summary>
        ContainsAllWords,

        /// <summary>
        /// In this mode, if the label <see cref="Model.DocLabel.LabelText"/> or <see cref="Model.DocLabel.LabelId"/> exactly matches the search term specified by <see cref="Model.DocLabelSearchOptions.SearchText"/>, a match is returned.<br/>
        /// This is similar to SQL's `LIKE 'SEARCHTEXT'` statement.
        /// </summary>
        ExactMatch
    }

    /// <summary>
    /// Provides extension methods for <see cref="DocLabelFindOptions"/>.
    /// </summary>
    public static class DocLabelFindOptionExtensions
    {
        /// <summary>
        /// Determines whether the provided text matches the search text based on the specified find option.
        /// </summary>
        /// <param name="findOption">The find option to apply.</param>
        /// <param name="inputText">The text to search within.</param>
        /// <param name="searchText">The text to search for.</param>
        /// <returns><c>true</c> if the input text matches the search text according to the find option; otherwise, <c>false</c>.</returns>
        public static bool IsMatch(this DocLabelFindOptions findOption, string inputText, string searchText)
        {
            // A null input or search text is treated as no match in every mode, so callers need
            // not filter null label fields first.
            if (inputText == null)
            {
                return false;
            }

            if (searchText == null)
            {
                return false;
            }

            // All modes compare ordinally and ignore case, so no culture rules apply and "INVOICE"
            // matches "invoice".
            return findOption switch
            {
                DocLabelFindOptions.StartsWith         => inputText.StartsWith(searchText, System.StringComparison.OrdinalIgnoreCase),
                DocLabelFindOptions.Contains           => inputText.IndexOf(searchText, System.StringComparison.OrdinalIgnoreCase) >= 0,
                DocLabelFindOptions.ContainsAllWords   => searchText.Split(separator: [' '], System.StringSplitOptions.RemoveEmptyEntries)
                                                                    .All(word => inputText.IndexOf(word, System.StringComparison.OrdinalIgnoreCase) >= 0),
                DocLabelFindOptions.ExactMatch         => inputText.Equals(searchText, System.StringComparison.OrdinalIgnoreCase),

                _ => false
            };
        }
    }
}
