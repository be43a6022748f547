/*
 * Models a SharePoint list as a document library, built either from a loaded client-object-model
 * List or from a search result's property bag. The List constructor copies id, title and
 * description, reads the root folder path, and derives the full and resource-absolute paths from
 * the context URL. It also wraps every field and keeps an updatable subset. The search factory
 * fills only the properties present and strips view-page suffixes from Path before deriving the
 * other paths. Values are set through private setters and exposed read-only.
 */
using Microsoft.SharePoint.Client;
using Cyledex.AX.Storage.SharePoint.Common;
using System;
using System.Collections.Generic;

namespace Cyledex.AX.Storage.SharePoint.Model
{
    public class DocSharePointDocumentLibrary
    {
        /// <summary>
        /// SharePoint search contentclass values for plain lists, document libraries and picture
        /// libraries.
        /// </summary>
        public const string ListContentClass = "STS_List";
        public const string DocumentLibraryContentClass = "STS_List_DocumentLibrary";
        public const string PictureLibraryContentClass = "STS_List_PictureLibrary";

        private Guid id;
        private string title;
        private string description;
        private string fullServerPath;
        private string serverRelativePath;
        private string resourceAbsolutePath;

        private List list;

        /// <summary>
        /// Kept for building URLs from its Url and passed on to every wrapped field.
        /// </summary>
        private ClientContext clientContext;

        internal DocSharePointDocumentLibrary()
        {
            this.Fields = new DocSharePointFieldCollection();
            this.UpdatableFields = new DocSharePointFieldCollection();
        }

        internal DocSharePointDocumentLibrary(List list, ClientContext ctx) : this()
        {
            // Stored before the null check, because the steps below read it back through
            // GetClientContext.
            this.clientContext = ctx;
            if (list == null)
            {
                throw new Exception("SharePoint list of type document library must be specified.");
            }

            this.SetList(list);

            this.SetId(list.Id);
            this.SetTitle(list.Title);
            this.SetDescription(list.Description);
            // ServerRelativeUrl is used only when it was loaded with the list; otherwise the
            // relative path stays null.
            this.SetServerRelativePath((list.RootFolder?.IsPropertyAvailable("ServerRelativeUrl")).Value ? list.RootFolder.ServerRelativeUrl : null);
            // Without a relative path, FullServerPath and ResourceAbsolutePath stay null.
            if (!string.IsNullOrEmpty(this.ServerRelativePath))
            {
                this.SetFullServerPath(DocSharePointUrlHelper.GetFullUrl(this.GetClientContext().Url, this.ServerRelativePath));
                this.SetResourceAbsolutePath(DocSharePointUrlHelper.GetResourceAbsolutePath(this.GetClientContext().Url, this.ServerRelativePath));
            }

            // Fields are read only when the collection exists and the server confirms it is not
            // null; an unknown ServerObjectIsNull counts as null, so no fields are added.
            if (list.Fields != null && (list.Fields.ServerObjectIsNull ?? true) == false)
            {
                foreach (Field f in list.Fields)
                {
                    DocSharePointField field = new DocSharePointField(list.Id, f, this.GetClientContext());
                    this.Fields.Add(field);
                    // A field is updatable only when it is not inherited from the base type, not
                    // hidden, not read-only and of a type supported for update. For example, a
                    // hidden custom field goes into Fields but not UpdatableFields.
                    if ((f.FromBaseType ||
                         f.Hidden ||
                         f.ReadOnlyField ||
                         !field.FieldType.IsSupportedForUpdate())
                        == false)
                    {
                        UpdatableFields.Add(field);
                    }
                }
            }
        }

        public Guid Id { get { return id; } }

        private void SetId(Guid value)
        {
            id = value;
        }

        public string Title { get { return title; } }

        private void SetTitle(string value)
        {
            title = value;
        }

        public string Description { get { return description; } }

        private void SetDescription(string value)
        {
            description = value;
        }

        public string FullServerPath { get { return fullServerPath; } }

        private void SetFullServerPath(string value)
        {
            fullServerPath = value;
        }

        public string ServerRelativePath { get { return serverRelativePath; } }

        private void SetServerRelativePath(string value)
        {
            serverRelativePath = value;
        }

        public string ResourceAbsolutePath { get { return resourceAbsolutePath; } }

        private void SetResourceAbsolutePath(string value)
        {
            resourceAbsolutePath = value;
        }

        /// <summary>
        /// Fields holds every wrapped field, and UpdatableFields holds a subset of the same
        /// instances.
        /// </summary>
        public DocSharePointFieldCollection Fields { get; }

        public DocSharePointFieldCollection UpdatableFields { get; }


        internal List GetList() { return list; }

        internal void SetList(List value)
        {
            list = value;
        }

        internal ClientContext GetClientContext() { return clientContext; }

        private void SetClientContext(ClientContext value)
        {
            clientContext = value;
        }

        /// <summary>
        /// Missing keys leave defaults: Guid.Empty for Id and null for the strings. A ListId that
        /// is not a Guid-formatted string makes the Guid constructor throw.
        /// </summary>
        internal static DocSharePointDocumentLibrary FromSearchResult(IDictionary<string, object> properties, ClientContext ctx)
        {
            DocSharePointDocumentLibrary library = new DocSharePointDocumentLibrary();
            library.SetClientContext(ctx);

            if (properties.ContainsKey("ListId"))
            {
                library.SetId(new Guid(properties["ListId"] as string));
            }

            if (properties.ContainsKey("Title"))
            {
                library.SetTitle(properties["Title"] as string);
            }

            if (properties.ContainsKey("Description"))
            {
                library.SetDescription(properties["Description"] as string);
            }

            if (properties.ContainsKey("Path"))
            {
                library.SetFullServerPath(properties["Path"] as string);
                if (!string.IsNullOrEmpty(library.FullServerPath))
                {
                    // Removes view-page suffixes. For example, ".../Shared
                    // Documents/Forms/AllItems.aspx" becomes ".../Shared Documents", while
                    // ".../Docs/Forms/All Forms.aspx" becomes ".../Docs/" because that pattern has
                    // no leading slash.
                    library.SetFullServerPath(library.FullServerPath.Replace("/Forms/AllItems.aspx", "").Replace("Forms/All Forms.aspx", ""));

                    Uri url = new Uri(library.FullServerPath);
                    library.SetServerRelativePath(DocSharePointUrlHelper.GetServerRelativePath(ctx.Url, url.LocalPath));
                    library.SetResourceAbsolutePath(DocSharePointUrlHelper.GetResourceAbsolutePath(ctx.Url, url.LocalPath));
                }
            }
            return library;
        }
    }
}
