/*
 * Wraps one page of document-library search results together with the total count and page start
 * from DocSharePointSearchResult. Create rejects a null collection through ThrowIfNull and clamps
 * negative totals and page starts to zero, so a totalCount of -1 becomes 0.
 */
using Cyledex.AX.Framework.Extensions;

using System;

namespace Cyledex.AX.Storage.SharePoint.Model
{
    public class DocSharePointDocumentLibraryResult : DocSharePointSearchResult
    {
        private DocSharePointDocumentLibraryCollection libraries;

        public DocSharePointDocumentLibraryCollection Libraries
        {
            get
            {
                return libraries;
            }
            // Protected so that only Create or subclasses assign the collection.
            protected set
            {
                libraries = value;
            }
        }

        public static DocSharePointDocumentLibraryResult Create(DocSharePointDocumentLibraryCollection libraries, int totalCount, int pageStart)
        {
            libraries.ThrowIfNull("libraries");

            return new DocSharePointDocumentLibraryResult
            {
                Libraries = libraries,
                TotalItemCount = Math.Max(totalCount, 0),
                PageStart = Math.Max(pageStart, 0)
            };
        }
    }
}
