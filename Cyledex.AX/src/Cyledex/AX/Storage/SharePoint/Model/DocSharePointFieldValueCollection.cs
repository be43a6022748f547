using System;
using System.Linq;
using Cyledex.AX.Framework.Collections;

namespace Cyledex.AX.Storage.SharePoint.Model
{
    /// <summary>
    /// A collection of Sharepoint columns.
    /// </summary>
    /// <remarks>
    /// This class is part of the framework-provided SharePoint API, which allows clients to
    /// work with SharePoint objects such as lists, libraries, list items, fields, files and folders.
    /// Use it to work with files in SharePoint only if you are familiar with the SharePoint object model.
    /// </remarks>
    public class DocSharePointFieldValueCollection:DocDictionary<string, DocSharePointFieldValue>
    {
        /// <summary>
        /// Gets a <see cref="DocSharePointField">SharePoint column</see> from the collection by its id.
        /// </summary>
        /// <param name="id">The Id of the field.</param>
        /// <returns>The <see cref="DocSharePointField">field</see>.</returns>
        public DocSharePointField GetById(Guid id)
        {
            // This searches the values in order and returns the first match. It returns null when
            // no field has this id.
            return Values.FirstOrDefault(f => f.Id.Equals(id));
        }

        /// <summary>
        /// Gets a <see cref="DocSharePointField">SharePoint column</see> from the collection by its internal name.
        /// </summary>
        /// <param name="internalName">The internal name of the field.</param>
        /// <returns>The <see cref="DocSharePointField">field</see>.</returns>
        public DocSharePointField GetByInternalName(string internalName)
        {
            // This comparison is ordinal and case-sensitive. It throws if a stored field has a
            // null InternalName, and returns null when nothing matches.
            return Values.FirstOrDefault(f => f.InternalName.Equals(internalName));
        }

        /// <summary>
        /// Gets a <see cref="DocSharePointField">SharePoint column</see> from the collection by its title.
        /// </summary>
        /// <param name="title">The title of the field.</param>
        /// <returns>The <see cref="DocSharePointField">field</see>.</returns>
        public DocSharePointField GetByTitle(string title)
        {
            // Titles are compared case-sensitively. When several fields share a title, the first
            // one in enumeration order is returned.
            return Values.FirstOrDefault(f => f.Title.Equals(title));
        }
    }
}
