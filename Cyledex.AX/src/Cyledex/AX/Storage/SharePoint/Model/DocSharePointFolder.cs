namespace Cyledex.AX.Storage.SharePoint.Model
{
    using System;
    using System.IO;
    using System.Linq;
    using Cyledex.AX.Framework.Collections;
    using Microsoft.SharePoint.Client;

    /// <summary>
    /// Represents a SharePoint folder.
    /// </summary>
    public class DocSharePointFolder
    {
        /// <summary>
        /// Gets the unique folder id.
        /// </summary>
        public Guid UniqueId => uniqueId;

        /// <summary>
        /// Gets the folder name.
        /// </summary>
        public string Name => name;

        /// <summary>
        /// Gets the number of files and folders in this folder.
        /// </summary>
        public int ItemCount => itemCount;

        /// <summary>
        /// Gets the server-relative URL of this folder.
        /// </summary>
        public string ServerRelativeUrl => serverRelativeUrl;

        /// <summary>
        /// Gets the server-relative URL of the parent folder.
        /// </summary>
        public string ParentFolderServerRelativeUrl => parentFolderServerRelativeUrl;

        /// <summary>
        /// Gets date and time when this folder has been created.
        /// </summary>
        public DateTime? TimeCreated => timeCreated;

        /// <summary>
        /// Gets date and time when this folder has been last modified.
        /// </summary>
        public DateTime? TimeLastModified => timeLastModified;

        /// <summary>
        /// Builds a folder from plain values with no client-side folder behind it, so
        /// ClientSideFolder() returns null for such instances.
        /// </summary>
        internal DocSharePointFolder(Guid uniqueId, string name, int itemCount, string serverRelativeUrl, string parentFolderServerRelativeUrl, DateTime? timeCreated, DateTime? timeLastModified)
        {
            this.uniqueId = uniqueId;
            this.name = name;
            this.itemCount = itemCount;
            this.serverRelativeUrl = serverRelativeUrl;
            this.parentFolderServerRelativeUrl = parentFolderServerRelativeUrl;
            this.timeCreated = timeCreated;
            this.timeLastModified = timeLastModified;
        }

        /// <summary>
        /// Copies each property only when the client context loaded it. Unloaded properties fall
        /// back to null, zero or a null date instead of throwing.
        /// </summary>
        internal DocSharePointFolder(Folder clientSideFolder)
        {
            this.clientSideFolder = clientSideFolder;

            // UniqueId is read without an availability check, so the caller must have loaded it or
            // this line throws.
            this.uniqueId = ClientSideFolder().UniqueId;
            this.name = this.IsPropertyAvailable(nameof(Folder.Name)) ? ClientSideFolder().Name : null;
            // An unloaded ItemCount reads as 0, which looks the same as a truly empty folder.
            this.itemCount = this.IsPropertyAvailable(nameof(Folder.ItemCount)) ? ClientSideFolder().ItemCount : 0;
            this.serverRelativeUrl = this.IsPropertyAvailable(nameof(Folder.ServerRelativeUrl)) ? ClientSideFolder().ServerRelativeUrl : null;
            // The parent is derived from the URL with file-system path rules and converted back to
            // forward slashes, e.g. "/sites/a/Docs/Sub" gives "/sites/a/Docs". This must run after
            // serverRelativeUrl is assigned, because it reads the ServerRelativeUrl property.
            this.parentFolderServerRelativeUrl = string.IsNullOrEmpty(this.ServerRelativeUrl) ? null : Path.GetDirectoryName(this.ServerRelativeUrl)?.Replace('\\', '/');
            this.timeCreated = this.IsPropertyAvailable(nameof(Folder.TimeCreated)) ? ClientSideFolder().TimeCreated : (DateTime?)null;
            this.timeLastModified = this.IsPropertyAvailable(nameof(Folder.TimeLastModified)) ? ClientSideFolder().TimeLastModified : (DateTime?)null;
        }

        private readonly Guid uniqueId;

        private readonly string name;

        private readonly int itemCount;

        private readonly string serverRelativeUrl;

        private readonly string parentFolderServerRelativeUrl;

        private readonly DateTime? timeCreated;

        private readonly DateTime? timeLastModified;

        private readonly Folder clientSideFolder;

        internal Folder ClientSideFolder()
        {
            return this.clientSideFolder;
        }

        /// <summary>
        /// Returns false when there is no client-side folder, so the value-based constructor's
        /// instances never report a loaded property.
        /// </summary>
        private bool IsPropertyAvailable(string propName)
        {
            if (this.ClientSideFolder() == null)
            {
                return false;
            }

            return this.ClientSideFolder().IsPropertyAvailable(propName);
        }
    }

    /// <summary>
    /// Represents a collection of SharePoint folders.
    /// </summary>
    public class DocSharePointFolderCollection : DocList<DocSharePointFolder>
    {
        /// <summary>
        /// Gets the first folder with the specified name.
        /// </summary>
        /// <param name="name">The name of the folder to retrieve.</param>
        /// <returns>The first occurrence of the folder with the specified name.</returns>
        public DocSharePointFolder GetByName(string name)
        {
            // Throws if any folder checked before a match has a null Name, which happens when Name
            // was not loaded.
            return this.FirstOrDefault(folder => folder.Name.Equals(name));
        }

        /// <summary>
        /// Gets all folders with the specified name.
        /// </summary>
        /// <param name="name">The name of the folder to retrieve.</param>
        /// <returns>All the occurrence of the folder with the specified name.</returns>
        public DocSharePointFolderCollection GetAllByName(string name)
        {
            var result = new DocSharePointFolderCollection();
            // Copies the matches into a new collection, so changing the result does not change
            // this collection.
            result.AddRange(this.Where(folder => folder.Name.Equals(name)).ToList());

            return result;
        }
    }
}
