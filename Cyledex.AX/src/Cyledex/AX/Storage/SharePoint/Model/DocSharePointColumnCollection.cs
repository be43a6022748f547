/*
 * Looks up columns by id, internal name or title and finds the columns whose IsValid is false.
 * Each lookup returns the first match in list order, or null when none matches.
 * ThrowErrorIfColumnsAreInvalid first asks CheckForInvalidColumns, then collects the invalid
 * columns and throws one aggregate exception carrying each column's ValidationException.
 */
using Cyledex.AX.Framework.Collections;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Storage.SharePoint.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyledex.AX.Storage.SharePoint.Model
{
    public class DocSharePointColumnCollection : DocList<DocSharePointColumn>
    {
        public DocSharePointField GetById(Guid id)
        {
            return this.FirstOrDefault(cl => cl.Id.Equals(id));
        }

        public DocSharePointField GetByInternalName(string internalName)
        {
            // Uses string.Equals, so matching is ordinal and case-sensitive; the same holds for
            // GetByTitle.
            return this.FirstOrDefault(cl => cl.InternalName.Equals(internalName));
        }

        public DocSharePointField GetByTitle(string title)
        {
            return this.FirstOrDefault(cl => cl.Title.Equals(title));
        }

        public bool CheckForInvalidColumns()
        {
            // An empty collection reports no invalid columns.
            if (this.Count == 0)
            {
                return false;
            }

            return this.Any(cl => cl.IsValid.Equals(false));
        }

        public IEnumerable<DocSharePointColumn> GetColumnWithError()
        {
            // The query is lazy: each enumeration walks the list again, so Count() and Select
            // below each rescan it.
            return this.Select(cl => cl).Where(cl => cl.IsValid.Equals(false));
        }

        public void ThrowErrorIfColumnsAreInvalid()
        {
            if (!this.CheckForInvalidColumns())
            {
                return;
            }

            var errorColumn = this.GetColumnWithError();
            if (errorColumn != null)
            {
                if (errorColumn.Count() > 0)
                {
                    string errorMessage = Messages.SharePointUpdateColumnValuesHaveErrors;
                    // ToArray materialises the exceptions in list order before the throw.
                    throw new DocSharePointAggregateColumnValidationException(errorMessage, errorColumn.Select(cl => cl.ValidationException).ToArray());
                }
            }
        }
    }
}
