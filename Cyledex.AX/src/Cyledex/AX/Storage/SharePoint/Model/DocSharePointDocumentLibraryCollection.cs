/*
 * Looks up document libraries by list id or by exact, case-sensitive title, returning the first
 * match in list order or null.
 */
using Cyledex.AX.Framework.Collections;

using System;
using System.Linq;

namespace Cyledex.AX.Storage.SharePoint.Model
{
    public class DocSharePointDocumentLibraryCollection : DocList<DocSharePointDocumentLibrary>
    {
        public DocSharePointDocumentLibrary GetById(Guid id)
        {
            return this.FirstOrDefault(dl => dl.Id.Equals(id));
        }

        public DocSharePointDocumentLibrary GetByTitle(string title)
        {
            return this.FirstOrDefault(dl => dl.Title.Equals(title));
        }
    }
}
