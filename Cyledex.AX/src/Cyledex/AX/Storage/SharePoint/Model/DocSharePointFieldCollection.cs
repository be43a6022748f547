using System;
using System.Linq;
using Cyledex.AX.Framework.Collections;

namespace Cyledex.AX.Storage.SharePoint.Model
{
    /// <summary>
    /// Represents a <see cref="List{T}"/> of <see cref="DocSharePointField"/> elements.
    /// </summary>
    public class DocSharePointFieldCollection : DocList<DocSharePointField>
    {
        /// <summary>
        /// Gets the specified field or <value>null</value> if not found.
        /// </summary>
        /// <param name="id">The ID of the field to find.</param>
        /// <returns></returns>
        public DocSharePointField GetById(Guid id)
        {
            // Returns the first match in list order, or null when the collection is empty or has
            // no field with this id.
            return this.FirstOrDefault(f => f.Id.Equals(id));
        }

        /// <summary>
        /// Gets the specified field or <value>null</value> if not found.
        /// </summary>
        /// <param name="internalName">Internal name of the field to find.</param>
        /// <returns></returns>
        public DocSharePointField GetByInternalName(string internalName)
        {
            // The comparison is ordinal and case sensitive; a field with a null InternalName
            // throws here, while a null argument just matches nothing.
            return this.FirstOrDefault(f => f.InternalName.Equals(internalName));
        }

        /// <summary>
        /// Gets the specified field or <value>null</value> if not found.
        /// </summary>
        /// <param name="title">Title of the field to find.</param>
        /// <returns></returns>
        public DocSharePointField GetByTitle(string title)
        {
            // Titles are display names and may repeat, so only the first matching field is
            // returned; a field with a null Title throws.
            return this.FirstOrDefault(f => f.Title.Equals(title));
        }
    }
}
