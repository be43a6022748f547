namespace Cyledex.AX.Storage.SharePoint.Model
{
    using System.Linq;
    using Cyledex.AX.Framework.Collections;
    using Microsoft.SharePoint.Client;

    /// <summary>
    /// Represents the collection of SharePoint file versions.
    /// </summary>
    public class DocSharePointFileVersionCollection : DocList<DocSharePointFileVersion>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocSharePointFileVersionCollection"/> class.
        /// </summary>
        /// <param name="sharePointFile">The SharePoint file to which the versions belong.</param>
        /// <param name="clientContext">The client context.</param>
        internal DocSharePointFileVersionCollection(File sharePointFile, ClientContext clientContext)
        {
            // Starts as false so that an early return leaves the collection marked as not loaded,
            // which is different from being loaded and empty.
            this.AreItemsAvailable = false;

            // When the client context never loaded the Versions property, reading it would throw,
            // so the collection stays empty with AreItemsAvailable false.
            if (!sharePointFile.IsObjectPropertyInstantiated("Versions"))
            {
                return;
            }

            // A loaded version list with zero entries adds nothing but still counts as available.
            if (sharePointFile?.Versions?.Count > 0)
            {
                foreach (var item in sharePointFile.Versions)
                {
                    this.Add(new DocSharePointFileVersion(item, clientContext));
                }
            }

            // Reached only when Versions was loaded, even if it held no versions.
            this.AreItemsAvailable = true;
        }

        /// <summary>
        /// Gets or sets value that indicates whether the collection is instantiated.
        /// </summary>
        public bool AreItemsAvailable { get; set; }

        /// <summary>
        /// Gets the version with the specified identifier.
        /// </summary>
        /// <param name="id">The version identifier.</param>
        /// <returns>The requested version, or <c>null</c> if there is no version with such identifier.</returns>
        public DocSharePointFileVersion GetById(int id)
        {
            // Returns the first match only, so any duplicate IDs after it are never returned.
            return this.FirstOrDefault(fv => fv.ID.Equals(id)); // assumes that there is no more than 1 version with a given ID
        }

        /// <summary>
        /// Gets the version with the specified label.
        /// </summary>
        /// <param name="versionLabel">The label of the file version.</param>
        /// <returns>The requested file version, or <c>null</c> if there is no version with such label.</returns>
        public DocSharePointFileVersion GetByVersionLabel(string versionLabel)
        {
            // Label comparison is ordinal and case-sensitive, so "1.0" does not match " 1.0" or a
            // differently cased label.
            return this.FirstOrDefault(fv => fv.VersionLabel.Equals(versionLabel)); // assumes that there is no more than 1 version with a given label
        }
    }
}
