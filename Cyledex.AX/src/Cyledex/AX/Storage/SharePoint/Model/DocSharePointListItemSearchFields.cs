/*
 * Holds the filter criteria for a list item search: a name with a compare mode, plus created and
 * modified date ranges, each with its own include flag. The constructor sets open bounds and
 * cleared flags, and IsEmpty reports whether every one of those defaults is still in place. The
 * flags are kept apart from the bounds, so bounds can be set while the range stays switched off.
 */
using System;

namespace Cyledex.AX.Storage.SharePoint.Model
{
    public class DocSharePointListItemSearchFields
    {
        private DateTime _createdDateFrom;
        private DateTime _createdDateTo;
        private bool _includeCreatedDateRange;
        private DateTime _modifiedDateFrom;
        private DateTime _modifiedDateTo;
        private bool _includeModifiedDateRange;

        private string _fileOrFolderName;

        /// <summary>
        /// DateTime.MinValue and DateTime.MaxValue act as open bounds; IsEmpty compares against
        /// exactly these values, so they must stay in step with it.
        /// </summary>
        public DocSharePointListItemSearchFields()
        {
            FileOrFolderNameCompareOption = DocSharePointQueryFieldCompareType.StartsWith;

            CreatedDateFrom = DateTime.MinValue;
            CreatedDateTo = DateTime.MaxValue;
            IncludeCreatedDateRange = false;

            ModifiedDateFrom = DateTime.MinValue;
            ModifiedDateTo = DateTime.MaxValue;
            IncludeModifiedDateRange = false;
        }

        public string FileOrFolderName
        {
            get => _fileOrFolderName;
            set => _fileOrFolderName = value;
        }

        public DocSharePointQueryFieldCompareType FileOrFolderNameCompareOption { get; set; }

        // --

        public DateTime CreatedDateFrom
        {
            get => _createdDateFrom;
            set => _createdDateFrom = value;
        }

        public DateTime CreatedDateTo
        {
            get => _createdDateTo;
            set => _createdDateTo = value;
        }

        public bool IncludeCreatedDateRange
        {
            get => _includeCreatedDateRange;
            set => _includeCreatedDateRange = value;
        }

        // --

        public DateTime ModifiedDateFrom
        {
            get => _modifiedDateFrom;
            set => _modifiedDateFrom = value;
        }

        public DateTime ModifiedDateTo
        {
            get => _modifiedDateTo;
            set => _modifiedDateTo = value;
        }

        public bool IncludeModifiedDateRange
        {
            get => _includeModifiedDateRange;
            set => _includeModifiedDateRange = value;
        }

        // --

        public bool IsEmpty()
        {
            // FileOrFolderNameCompareOption is not checked, so changing only the compare mode
            // keeps this true. Setting a bound without its flag makes it false: CreatedDateFrom
            // set to any day other than MinValue, with IncludeCreatedDateRange still false,
            // returns false.
            return string.IsNullOrEmpty(FileOrFolderName) &&
                   CreatedDateFrom == DateTime.MinValue &&
                   CreatedDateTo == DateTime.MaxValue &&
                   !IncludeCreatedDateRange &&
                   ModifiedDateFrom == DateTime.MinValue &&
                   ModifiedDateTo == DateTime.MaxValue &&
                   !IncludeModifiedDateRange;
        }
    }
}
