/*
 * Wraps a SharePoint client folder or file as one item with a shared Id, Name and ItemType, plus
 * the matching Folder or File wrapper. Three constructors read live client objects: a generic
 * ListItem is routed by its FileSystemObjectType, while a Folder or File goes straight to its
 * branch. The static factories build the same shape from plain stored values without a client
 * object, using the private parameterless constructor. Only one of Folder or File is set per item,
 * and ServerRelativeUrl picks between them by ItemType.
 */
using System;
using Microsoft.SharePoint.Client;

namespace Cyledex.AX.Storage.SharePoint.Model
{
    public class DocSharePointListItem
    {
        private Guid _id;
        private string _name;
        private DocSharePointListItemType _itemType;
        private DocSharePointFolder _folder;
        private DocSharePointFile _file;

        private DocSharePointListItem()
        {
        }

        /// <summary>
        /// The branch is chosen by FileSystemObjectType; for any other type only Name is set, so Id
        /// stays Guid.Empty and neither Folder nor File is filled. The client properties read here
        /// must already be loaded by the client context, since reading an unloaded property throws.
        /// </summary>
        internal DocSharePointListItem(ListItem item, ClientContext context)
        {
            // Set before the branch so that folders, and items of any other type, keep the display
            // name; the file branch overwrites it with File.Name.
            SetName(item.DisplayName);

            if (item.FileSystemObjectType == FileSystemObjectType.Folder)
            {
                SetId(item.Folder.UniqueId);
                ItemType = DocSharePointListItemType.Folder;
                SetFolder(new DocSharePointFolder(item.Folder));
            }
            else if (item.FileSystemObjectType == FileSystemObjectType.File)
            {
                SetId(item.File.UniqueId);
                SetName(item.File.Name);
                ItemType = DocSharePointListItemType.File;
                SetFile(new DocSharePointFile(item.File, context));
            }
        }

        /// <summary>
        /// The Id and Name come from the folder itself, so they match what the wrapped
        /// DocSharePointFolder holds.
        /// </summary>
        internal DocSharePointListItem(Folder folder, ClientContext context)
        {
            SetId(folder.UniqueId);
            SetName(folder.Name);
            ItemType = DocSharePointListItemType.Folder;
            SetFolder(new DocSharePointFolder(folder));
        }

        /// <summary>
        /// Fully qualified because this class has its own File property, which would otherwise hide
        /// the client File type here.
        /// </summary>
        internal DocSharePointListItem(Microsoft.SharePoint.Client.File file, ClientContext context)
        {
            SetId(file.UniqueId);
            SetName(file.Name);
            ItemType = DocSharePointListItemType.File;
            SetFile(new DocSharePointFile(file, context));
        }

        // Unified
        public Guid Id => _id;
        private void SetId(Guid value) => _id = value;
        public string Name => _name;
        private void SetName(string value) => _name = value;
        /// <summary>
        /// Publicly settable, so it can be changed to disagree with which of Folder or File was
        /// filled; ServerRelativeUrl follows this value, not the filled member.
        /// </summary>
        public DocSharePointListItemType ItemType
        {
            get => _itemType;
            set => _itemType = value;
        }

        // Folder
        public DocSharePointFolder Folder => _folder;
        private void SetFolder(DocSharePointFolder value) => _folder = value;

        // File
        public DocSharePointFile File => _file;
        private void SetFile(DocSharePointFile value) => _file = value;

        /// <summary>
        /// Returns null when ItemType is neither File nor Folder, or when the member for that type
        /// is null, for example after ItemType is switched from Folder to File.
        /// </summary>
        public string ServerRelativeUrl
        {
            get
            {
                string result = null;

                switch (ItemType)
                {
                    case (DocSharePointListItemType.File):
                        result = File?.ServerRelativeUrl;
                        break;
                    case (DocSharePointListItemType.Folder):
                        result = Folder?.ServerRelativeUrl;
                        break;
                }

                return result;
            }
        }
        
        // Create Folder
        internal static DocSharePointListItem CreateFolder(
            Guid id, 
            string name, 
            int itemCount, 
            string serverRelativeUrl, 
            string spWebServiceUrl, 
            DateTime? timeCreated, 
            DateTime? timeModified)
        {
            // The same id and name go to both the outer item and the inner folder, so Id and
            // Folder agree without a client round trip.
            var item = new DocSharePointListItem();
            item.SetId(id);
            item.SetName(name);
            item.ItemType = DocSharePointListItemType.Folder;
            item.SetFolder(
                new DocSharePointFolder(
                    id, 
                    name, 
                    itemCount, 
                    serverRelativeUrl, 
                    spWebServiceUrl, 
                    timeCreated, 
                    timeModified));
            return item;
        }

        // Create File
        internal static DocSharePointListItem CreateFile(
            Guid id,
            string name,
            string serverRelativeUrl,
            long length,
            string spWebServiceUrl,
            string versionLabel,
            string checkOutType,
            DateTime? timeCreated,
            DateTime? timeModified,
            string checkInComment,
            int majorVersion,
            int minorVersion,
            int uiVersion,
            string eTag)
        {
            // Mirrors CreateFolder for files; all the version and check-out values are passed
            // straight through to DocSharePointFile.
            var item = new DocSharePointListItem();
            item.SetId(id);
            item.SetName(name);
            item.ItemType = DocSharePointListItemType.File;
            item.SetFile(new DocSharePointFile(id, name, serverRelativeUrl, length, spWebServiceUrl,
                versionLabel, checkOutType, timeCreated, timeModified, checkInComment, majorVersion,
                minorVersion, uiVersion, eTag));
            return item;
        }
    }
}
