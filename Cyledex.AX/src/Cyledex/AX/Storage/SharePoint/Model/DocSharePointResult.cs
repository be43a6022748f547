/*
 * Result wrappers in which IsSuccess is not set directly but follows whichever of Result or Error
 * was assigned last.
 */
using Cyledex.AX.Framework.Collections;

namespace Cyledex.AX.Storage.SharePoint.Model
{
    public class DocSharePointResult
    {
        public bool IsSuccess { get; set; }
    }

    public class DocSharePointResult<T> : DocSharePointResult
    {
        private T _result;

        public T Result
        {
            get => _result;
            set
            {
                _result = value;
                // For a non-nullable value type T the comparison is always true, so any assignment
                // counts as success.
                IsSuccess = value != null;
            }
        }
    }

    public class DocSharePointResult<T, TError> : DocSharePointResult<T>
    {
        private TError _error;

        public TError Error
        {
            get => _error;
            set
            {
                _error = value;
                // The last assignment wins: setting Error to a value and then Result to a non-null
                // value leaves IsSuccess true.
                IsSuccess = value == null;
            }
        }
    }

    public class DocSharePointSearchResult
    {
        public int TotalItemCount { get; protected set; }
        public int PageStart { get; protected set; }
    }
}
