/*
 * Adds lookups to a list of items, by Id or by a case-insensitive Name.
 */
using System;
using System.Linq;
using Cyledex.AX.Framework.Collections;

namespace Cyledex.AX.Storage.SharePoint.Model
{
    public class DocSharePointListItemCollection : DocList<DocSharePointListItem>
    {
        public DocSharePointListItem GetById(Guid id)
        {
            return this.FirstOrDefault(x => x.Id.Equals(id));
        }

        public DocSharePointListItem GetByName(string name)
        {
            // Returns the first match when several names differ only by case; an item with a null
            // Name throws here.
            return this.FirstOrDefault(x => x.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
