// Replacement for the SharePoint client object model (CSOM): the site's objects. An object is its
// server-relative URL; its properties are read from the local site, and changes are queued and made
// by ExecuteQuery, as CSOM makes them on the server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.SharePoint.Client
{
    public class Web : ClientObject
    {
        internal Web(ClientRuntimeContext context)
            : base(context)
        {
        }

        private LocalSite Site => Context.Site;

        public string Title => Path.GetFileName(Site.Folder);

        public string Url => Site.Url.AbsoluteUri.TrimEnd('/');

        public string ServerRelativeUrl => Site.ServerRelativeUrl.Length == 0 ? "/" : Site.ServerRelativeUrl;

        public ListCollection Lists => new ListCollection(Context);

        /// <summary>Adds the person to the site (once) and gives them an id.</summary>
        public User EnsureUser(string logonName)
        {
            var user = new User(Context) { LoginName = logonName, Title = logonName };
            Context.Enqueue(() => user.Id = Site.Update(s =>
            {
                string key = logonName.ToLowerInvariant();
                if (!s.Users.TryGetValue(key, out int id))
                    s.Users[key] = id = s.Users.Count + 10;
                return id;
            }));
            return user;
        }

        public Folder GetFolderByServerRelativeUrl(string serverRelativeUrl) => new Folder(Context, Site.Normalize(serverRelativeUrl));

        public Folder GetFolderByServerRelativePath(ResourcePath serverRelativePath) => GetFolderByServerRelativeUrl(serverRelativePath.DecodedUrl);

        public File GetFileByServerRelativeUrl(string serverRelativeUrl) => new File(Context, Site.Normalize(serverRelativeUrl));

        public File GetFileByUrl(string absoluteUrl) => GetFileByServerRelativeUrl(absoluteUrl);

        public List GetList(string serverRelativeUrl) => new List(Context, Site.LibraryOf(serverRelativeUrl));

        /// <summary>The URL of the site an item's URL lies in.</summary>
        public static Uri WebUrlFromPageUrlDirect(ClientRuntimeContext context, Uri pageFullUrl)
        {
            if (!pageFullUrl.AbsoluteUri.StartsWith(context.Url, StringComparison.OrdinalIgnoreCase))
                throw ServerException.NotFound(pageFullUrl.AbsoluteUri);
            return new Uri(context.Url);
        }

        /// <summary>
        /// A link anyone may open until the expiry: the item's URL with a share token.
        /// </summary>
        public static ClientResult<string> CreateAnonymousLinkWithExpiration(ClientRuntimeContext context, string url, bool isEditLink, string expirationString)
        {
            var result = new ClientResult<string>();
            context.Enqueue(() =>
            {
                LocalSite site = context.Site;
                string local = site.LocalPath(url);
                if (!System.IO.File.Exists(local) && !Directory.Exists(local))
                    throw ServerException.NotFound(url);
                DateTimeOffset expires = DateTimeOffset.Parse(expirationString);
                result.Value = $"{site.Url.GetLeftPart(UriPartial.Authority)}{site.Normalize(url)}?share={(isEditLink ? "edit" : "view")}&expires={Uri.EscapeDataString(expires.ToString("o"))}";
            });
            return result;
        }
    }

    public class User : ClientObject
    {
        internal User(ClientRuntimeContext context)
            : base(context)
        {
        }

        public int Id { get; internal set; }

        public string LoginName { get; internal set; }

        public string Title { get; internal set; }
    }

    public class ListCollection : ClientObjectCollection<List>
    {
        internal ListCollection(ClientRuntimeContext context)
            : base(context)
        {
        }

        protected override IEnumerable<List> Items() =>
            Directory.GetDirectories(Context.Site.Folder)
                .Where(d => !LocalSite.IsHidden(Path.GetFileName(d)))
                .Select(d => new List(Context, Context.Site.ServerRelative(d)));

        public List GetById(Guid id) => new List(Context, () => Items().FirstOrDefault(l => l.Id == id)?.Url, id.ToString());

        public List GetByTitle(string title) => new List(Context, () => Items().FirstOrDefault(l => l.Title.Equals(title, StringComparison.OrdinalIgnoreCase))?.Url, title);
    }

    /// <summary>A document library: a folder directly in the site.</summary>
    public class List : ClientObject
    {
        private readonly Func<string> _url;
        private readonly string _name;

        internal List(ClientRuntimeContext context, string url)
            : this(context, () => url, url)
        {
        }

        internal List(ClientRuntimeContext context, Func<string> url, string name)
            : base(context)
        {
            _url = url;
            _name = name;
        }

        internal string Url => _url() ?? throw new ServerException($"List '{_name}' does not exist at site with URL '{Context.Url}'.", "System.IO.FileNotFoundException");

        public Guid Id => LocalSite.NameId(Url);

        public string Title => Url.Substring(Url.LastIndexOf('/') + 1);

        public string Description => "";

        public int BaseTemplate => (int)ListTemplateType.DocumentLibrary;

        public Folder RootFolder => new Folder(Context, Url);

        public FieldCollection Fields => new FieldCollection(Context, () => Url);

        internal override void EnsureExists()
        {
            if (!Directory.Exists(Context.Site.LocalPath(Url)))
                throw ServerException.NotFound(Url);
        }
    }

    public class Folder : ClientObject
    {
        internal Folder(ClientRuntimeContext context, string serverRelativeUrl)
            : base(context)
        {
            ServerRelativeUrl = serverRelativeUrl;
        }

        private string Local => Context.Site.LocalPath(ServerRelativeUrl);

        public string ServerRelativeUrl { get; private set; }

        public string Name => ServerRelativeUrl.Substring(ServerRelativeUrl.LastIndexOf('/') + 1);

        public bool Exists => Directory.Exists(Local);

        public Guid UniqueId => Context.Site.Item(ServerRelativeUrl).UniqueId;

        public int ItemCount => Directory.GetFileSystemEntries(Local).Count(e => !LocalSite.IsHidden(Path.GetFileName(e)));

        public DateTime TimeCreated => Directory.GetCreationTimeUtc(Local);

        public DateTime TimeLastModified => Directory.GetLastWriteTimeUtc(Local);

        public FolderCollection Folders => new FolderCollection(Context, this);

        public FileCollection Files => new FileCollection(Context, this);

        public ListItem ListItemAllFields => new ListItem(Context, ServerRelativeUrl, true);

        public void DeleteObject() => Context.Enqueue(() =>
        {
            EnsureExists();
            Directory.Delete(Local, true);
        });

        public void MoveTo(string newUrl) => Context.Enqueue(() =>
        {
            EnsureExists();
            string target = Context.Site.Normalize(newUrl);
            Directory.Move(Local, Context.Site.LocalPath(target));
            ServerRelativeUrl = target;
        });

        internal override void EnsureExists()
        {
            if (!Exists)
                throw ServerException.NotFound(ServerRelativeUrl);
        }
    }

    public class FolderCollection : ClientObjectCollection<Folder>
    {
        private readonly Folder _parent;

        internal FolderCollection(ClientRuntimeContext context, Folder parent)
            : base(context)
        {
            _parent = parent;
        }

        protected override IEnumerable<Folder> Items()
        {
            _parent.EnsureExists();
            return Directory.GetDirectories(Context.Site.LocalPath(_parent.ServerRelativeUrl))
                .Where(d => !LocalSite.IsHidden(Path.GetFileName(d)))
                .Select(d => new Folder(Context, Context.Site.ServerRelative(d)));
        }

        public Folder Add(string url)
        {
            var folder = new Folder(Context, _parent.ServerRelativeUrl + "/" + url.Trim('/'));
            Context.Enqueue(() =>
            {
                _parent.EnsureExists();
                Directory.CreateDirectory(Context.Site.LocalPath(folder.ServerRelativeUrl));
            });
            return folder;
        }
    }

    public class FileCreationInformation
    {
        public Stream ContentStream { get; set; }

        public byte[] Content { get; set; }

        public string Url { get; set; }

        public bool Overwrite { get; set; }
    }

    public class FileCollection : ClientObjectCollection<File>
    {
        private readonly Folder _folder;

        internal FileCollection(ClientRuntimeContext context, Folder folder)
            : base(context)
        {
            _folder = folder;
        }

        protected override IEnumerable<File> Items() =>
            Directory.GetFiles(Context.Site.LocalPath(_folder.ServerRelativeUrl))
                .Where(f => !LocalSite.IsHidden(Path.GetFileName(f)))
                .Select(f => new File(Context, Context.Site.ServerRelative(f)));

        /// <summary>
        /// Adds the file, or with Overwrite a new major version of it (the former one goes to history).
        /// </summary>
        public File Add(FileCreationInformation parameters)
        {
            var file = new File(Context, _folder.ServerRelativeUrl + "/" + parameters.Url.Trim('/'));
            byte[] content = parameters.Content ?? ReadAll(parameters.ContentStream);
            Context.Enqueue(() =>
            {
                _folder.EnsureExists();
                if (file.Exists && !parameters.Overwrite)
                    throw new ServerException($"A file with the name {file.ServerRelativeUrl} already exists.", "Microsoft.SharePoint.SPFileExistsException");
                file.Write(content, true);
            });
            return file;
        }

        internal static byte[] ReadAll(Stream stream)
        {
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }
    }
}
