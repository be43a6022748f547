// Replacement for the SharePoint client object model (CSOM): the site store. A site
// https://host/sites/x is the folder {root}/host/sites/x, root being the setting CYLEDEX_SHAREPOINT_ROOT
// (a folder under the temporary folder when unset). Each folder directly in the site is a document
// library; files and folders are real ones. What SharePoint keeps beside them (ids, check-out, versions,
// column values, the libraries' columns) is kept in _sharepoint.state in the site folder; earlier
// versions' contents under _vti_history/{version id}/, as SharePoint's own version URLs name them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;

namespace Microsoft.SharePoint.Client
{
    internal sealed class LocalSite
    {
        private const string StateFile = "_sharepoint.state";
        private const string History = "_vti_history";
        private static readonly object Lock = new object();

        private LocalSite(Uri url, string folder)
        {
            Url = url;
            Folder = folder;
            Directory.CreateDirectory(folder);
        }

        public Uri Url { get; }

        /// <summary>The site's server-relative URL, without a trailing slash ("" for the root site).</summary>
        public string ServerRelativeUrl => Url.AbsolutePath.TrimEnd('/');

        public string Folder { get; }

        public static LocalSite Open(Uri url)
        {
            string root = Environment.GetEnvironmentVariable("CYLEDEX_SHAREPOINT_ROOT") ?? Path.Combine(Path.GetTempPath(), "cyledex-sharepoint");
            return new LocalSite(url, Path.Combine(root, url.Host, Uri.UnescapeDataString(url.AbsolutePath.Trim('/'))));
        }

        public void Authorize(string authorization)
        {
            string token = Environment.GetEnvironmentVariable("CYLEDEX_SHAREPOINT_TOKEN");
            if (!string.IsNullOrEmpty(token) && authorization != "Bearer " + token)
                throw new ServerUnauthorizedAccessException("Access denied. You do not have permission to perform this action or access this resource.");
        }

        /// <summary>The server-relative URL of a path given server-relative, site-relative or absolute.</summary>
        public string Normalize(string url)
        {
            // Mono reads a path from the root ("/sites/x/...") as an absolute file URI.
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri absolute))
                url = absolute.AbsolutePath;
            url = Uri.UnescapeDataString(url).Replace('\\', '/').TrimEnd('/');
            if (!url.StartsWith("/"))
                url = ServerRelativeUrl + "/" + url;
            return url;
        }

        public string LocalPath(string serverRelativeUrl)
        {
            string url = Normalize(serverRelativeUrl);
            if (!url.StartsWith(ServerRelativeUrl, StringComparison.OrdinalIgnoreCase))
                throw ServerException.NotFound(url);
            return Path.Combine(Folder, url.Substring(ServerRelativeUrl.Length).TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
        }

        public string ServerRelative(string localPath) =>
            ServerRelativeUrl + "/" + localPath.Substring(Folder.Length).TrimStart(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/');

        public static bool IsHidden(string name) => name == StateFile || name == History;

        /// <summary>The library a server-relative URL lies in (its first folder below the site).</summary>
        public string LibraryOf(string serverRelativeUrl)
        {
            string rest = Normalize(serverRelativeUrl).Substring(ServerRelativeUrl.Length).TrimStart('/');
            int slash = rest.IndexOf('/');
            return ServerRelativeUrl + "/" + (slash < 0 ? rest : rest.Substring(0, slash));
        }

        public string HistoryPath(string serverRelativeUrl, int versionId) =>
            Path.Combine(Folder, History, versionId.ToString(), Normalize(serverRelativeUrl).Substring(ServerRelativeUrl.Length).TrimStart('/'));

        /// <summary>Reads the site's state, lets the change run on it and writes it back.</summary>
        public T Update<T>(Func<SiteState, T> change)
        {
            lock (Lock)
            {
                string path = Path.Combine(Folder, StateFile);
                var serializer = new DataContractSerializer(typeof(SiteState));
                SiteState state;
                if (System.IO.File.Exists(path))
                {
                    using (Stream stream = System.IO.File.OpenRead(path))
                        state = (SiteState)serializer.ReadObject(stream);
                }
                else
                {
                    state = new SiteState();
                }

                T result = change(state);
                using (Stream stream = System.IO.File.Create(path))
                    serializer.WriteObject(stream, state);
                return result;
            }
        }

        public ItemState Item(string serverRelativeUrl) => Update(s => s.Item(Normalize(serverRelativeUrl).ToLowerInvariant()));

        public void SetItem(string serverRelativeUrl, Action<ItemState> change) =>
            Update(s =>
            {
                change(s.Item(Normalize(serverRelativeUrl).ToLowerInvariant()));
                return true;
            });

        /// <summary>Guids that stay the same for a name, for lists and fields.</summary>
        public static Guid NameId(string name)
        {
            using (MD5 md5 = MD5.Create())
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(name.ToLowerInvariant())));
        }
    }

    [DataContract]
    internal sealed class SiteState
    {
        [DataMember]
        public Dictionary<string, ItemState> Items { get; set; } = new Dictionary<string, ItemState>();

        /// <summary>The columns added to each library (keyed by its server-relative URL).</summary>
        [DataMember]
        public Dictionary<string, List<FieldState>> Fields { get; set; } = new Dictionary<string, List<FieldState>>();

        /// <summary>The people the site has met (EnsureUser), by login name, with their ids.</summary>
        [DataMember]
        public Dictionary<string, int> Users { get; set; } = new Dictionary<string, int>();

        public ItemState Item(string key)
        {
            if (!Items.TryGetValue(key, out ItemState item))
                Items[key] = item = new ItemState { UniqueId = Guid.NewGuid(), Created = DateTime.UtcNow, Major = 1 };
            return item;
        }
    }

    [DataContract]
    [KnownType(typeof(FieldUrlValue))]
    [KnownType(typeof(FieldUserValue))]
    [KnownType(typeof(FieldUserValue[]))]
    [KnownType(typeof(FieldLookupValue[]))]
    [KnownType(typeof(string[]))]
    internal sealed class ItemState
    {
        [DataMember] public Guid UniqueId { get; set; }
        [DataMember] public DateTime Created { get; set; }
        [DataMember] public int Major { get; set; }
        [DataMember] public int Minor { get; set; }
        [DataMember] public bool CheckedOut { get; set; }
        [DataMember] public string CheckInComment { get; set; } = "";
        [DataMember] public List<VersionState> Versions { get; set; } = new List<VersionState>();
        [DataMember] public Dictionary<string, object> Values { get; set; } = new Dictionary<string, object>();

        public int UIVersion => Major * 512 + Minor;

        public string Label => Major + "." + Minor;
    }

    [DataContract]
    internal sealed class VersionState
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public string Label { get; set; }
        [DataMember] public string Comment { get; set; }
        [DataMember] public DateTime Created { get; set; }
        [DataMember] public long Size { get; set; }
    }

    [DataContract]
    internal sealed class FieldState
    {
        [DataMember] public string InternalName { get; set; }
        [DataMember] public string Title { get; set; }
        [DataMember] public FieldType Type { get; set; }
        [DataMember] public bool Required { get; set; }
        [DataMember] public string[] Choices { get; set; }
    }
}
