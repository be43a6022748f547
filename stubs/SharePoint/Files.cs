// Replacement for the SharePoint client object model (CSOM): files, their versions and list items.
// A new file is version 1.0; saving over it or a major check-in keeps the former content as a history
// version and counts the major version up, a minor check-in the minor one; an overwrite check-in keeps
// the version. Column values are written by ListItem.Update on a checked-out file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.SharePoint.Client
{
    public class File : ClientObject
    {
        private readonly Dictionary<Guid, MemoryStream> _uploads = new Dictionary<Guid, MemoryStream>();

        internal File(ClientRuntimeContext context, string serverRelativeUrl)
            : base(context)
        {
            ServerRelativeUrl = serverRelativeUrl;
        }

        private LocalSite Site => Context.Site;

        private string Local => Site.LocalPath(ServerRelativeUrl);

        private ItemState State => Site.Item(ServerRelativeUrl);

        public string ServerRelativeUrl { get; private set; }

        public string Name => Path.GetFileName(Local);

        public string Title => Path.GetFileNameWithoutExtension(Local);

        public bool Exists => System.IO.File.Exists(Local);

        public long Length => new FileInfo(Local).Length;

        public Guid UniqueId => State.UniqueId;

        public Guid ListId => LocalSite.NameId(Site.LibraryOf(ServerRelativeUrl));

        public Guid WebId => LocalSite.NameId(Site.ServerRelativeUrl);

        public DateTime TimeCreated => State.Created;

        public DateTime TimeLastModified => System.IO.File.GetLastWriteTimeUtc(Local);

        public string CheckInComment => State.CheckInComment;

        public int MajorVersion => State.Major;

        public int MinorVersion => State.Minor;

        public int UIVersion => State.UIVersion;

        public string UIVersionLabel => State.Label;

        public CheckOutType CheckOutType => State.CheckedOut ? CheckOutType.Online : CheckOutType.None;

        public FileVersionCollection Versions => new FileVersionCollection(this);

        public ListItem ListItemAllFields => new ListItem(Context, ServerRelativeUrl, false);

        public void CheckOut() => Change(s =>
        {
            if (s.CheckedOut)
                throw new ServerException($"The file \"{ServerRelativeUrl}\" is checked out for editing.", "Microsoft.SharePoint.SPFileCheckOutException");
            s.CheckedOut = true;
        });

        public void CheckIn(string comment, CheckinType checkInType) => Change(s =>
        {
            if (!s.CheckedOut)
                throw new ServerException($"The file \"{ServerRelativeUrl}\" is not checked out.", "Microsoft.SharePoint.SPException");
            if (checkInType != CheckinType.OverwriteCheckIn)
                NewVersion(s, checkInType == CheckinType.MajorCheckIn);
            s.CheckedOut = false;
            s.CheckInComment = comment ?? "";
        });

        public void UndoCheckOut() => Change(s => s.CheckedOut = false);

        public void DeleteObject() => Context.Enqueue(() =>
        {
            EnsureExists();
            System.IO.File.Delete(Local);
            Site.Update(s => s.Items.Remove(Site.Normalize(ServerRelativeUrl).ToLowerInvariant()));
        });

        public void MoveTo(string newUrl, MoveOperations flags) => Context.Enqueue(() =>
        {
            EnsureExists();
            string target = Site.Normalize(newUrl);
            string targetLocal = Site.LocalPath(target);
            if (System.IO.File.Exists(targetLocal))
            {
                if (!flags.HasFlag(MoveOperations.Overwrite))
                    throw new ServerException($"A file with the name {target} already exists.", "Microsoft.SharePoint.SPFileExistsException");
                System.IO.File.Delete(targetLocal);
            }

            System.IO.File.Move(Local, targetLocal);
            Site.Update(s =>
            {
                string from = Site.Normalize(ServerRelativeUrl).ToLowerInvariant();
                if (s.Items.TryGetValue(from, out ItemState item))
                {
                    s.Items.Remove(from);
                    s.Items[target.ToLowerInvariant()] = item;
                }

                return true;
            });
            ServerRelativeUrl = target;
        });

        /// <summary>Starts a chunked upload with the first slice; the result is the offset reached.</summary>
        public ClientResult<long> StartUpload(Guid uploadId, Stream stream)
        {
            _uploads[uploadId] = new MemoryStream();
            return ContinueUpload(uploadId, 0, stream);
        }

        public ClientResult<long> ContinueUpload(Guid uploadId, long fileOffset, Stream stream)
        {
            var result = new ClientResult<long>();
            byte[] slice = FileCollection.ReadAll(stream);
            Context.Enqueue(() =>
            {
                MemoryStream upload = Upload(uploadId, fileOffset);
                upload.Write(slice, 0, slice.Length);
                result.Value = upload.Length;
            });
            return result;
        }

        public File FinishUpload(Guid uploadId, long fileOffset, Stream stream)
        {
            byte[] slice = FileCollection.ReadAll(stream);
            Context.Enqueue(() =>
            {
                MemoryStream upload = Upload(uploadId, fileOffset);
                upload.Write(slice, 0, slice.Length);
                _uploads.Remove(uploadId);
                Write(upload.ToArray(), true);
            });
            return this;
        }

        private MemoryStream Upload(Guid uploadId, long fileOffset)
        {
            if (!_uploads.TryGetValue(uploadId, out MemoryStream upload) || upload.Length != fileOffset)
                throw new ServerException($"The upload {uploadId} is not at offset {fileOffset}.", "Microsoft.SharePoint.SPException");
            return upload;
        }

        /// <summary>Writes the content; over an existing file it is a new version, unless checked out.</summary>
        internal void Write(byte[] content, bool newVersion)
        {
            bool existed = Exists;
            Site.SetItem(ServerRelativeUrl, s =>
            {
                if (existed && newVersion && !s.CheckedOut)
                    NewVersion(s, true);
            });
            System.IO.File.WriteAllBytes(Local, content);
        }

        /// <summary>Keeps the current content as a history version and counts the version up.</summary>
        private void NewVersion(ItemState state, bool major)
        {
            string history = Site.HistoryPath(ServerRelativeUrl, state.UIVersion);
            Directory.CreateDirectory(Path.GetDirectoryName(history));
            System.IO.File.Copy(Local, history, true);
            state.Versions.Add(new VersionState { Id = state.UIVersion, Label = state.Label, Comment = state.CheckInComment, Created = System.IO.File.GetLastWriteTimeUtc(Local), Size = Length });
            if (major)
            {
                state.Major++;
                state.Minor = 0;
            }
            else
            {
                state.Minor++;
            }
        }

        internal void Change(Action<ItemState> change) => Context.Enqueue(() =>
        {
            EnsureExists();
            Site.SetItem(ServerRelativeUrl, change);
        });

        internal override void EnsureExists()
        {
            if (!Exists)
                throw ServerException.NotFound(ServerRelativeUrl);
        }
    }

    public class FileVersion : ClientObject
    {
        private readonly File _file;
        private readonly VersionState _version;

        internal FileVersion(File file, VersionState version)
            : base(file.Context)
        {
            _file = file;
            _version = version;
        }

        public int ID => _version.Id;

        public string VersionLabel => _version.Label;

        public string CheckInComment => _version.Comment;

        public DateTime Created => _version.Created;

        public long Size => _version.Size;

        public long Length => _version.Size;

        public bool IsCurrentVersion => false;

        public string Url => $"_vti_history/{_version.Id}/{_file.ServerRelativeUrl.Substring(Context.Site.ServerRelativeUrl.Length).TrimStart('/')}";

        public ClientResult<Stream> OpenBinaryStream()
        {
            var result = new ClientResult<Stream>();
            Context.Enqueue(() => result.Value = new MemoryStream(System.IO.File.ReadAllBytes(Context.Site.HistoryPath(_file.ServerRelativeUrl, ID))));
            return result;
        }
    }

    public class FileVersionCollection : ClientObjectCollection<FileVersion>
    {
        private readonly File _file;

        internal FileVersionCollection(File file)
            : base(file.Context)
        {
            _file = file;
        }

        protected override IEnumerable<FileVersion> Items() =>
            Context.Site.Item(_file.ServerRelativeUrl).Versions.Select(v => new FileVersion(_file, v)).ToList();

        public void DeleteByID(int vid) => _file.Change(s => s.Versions.RemoveAll(v => v.Id == vid));

        public void DeleteByLabel(string versionLabel) => _file.Change(s => s.Versions.RemoveAll(v => v.Label == versionLabel));

        public void DeleteAll() => _file.Change(s => s.Versions.Clear());

        /// <summary>Puts a history version's content back as the checked-out file's content.</summary>
        public void RestoreByLabel(string versionLabel) => _file.Change(s =>
        {
            VersionState version = s.Versions.FirstOrDefault(v => v.Label == versionLabel)
                ?? throw new ServerException($"Version {versionLabel} of {_file.ServerRelativeUrl} does not exist.", "System.ArgumentException");
            System.IO.File.Copy(Context.Site.HistoryPath(_file.ServerRelativeUrl, version.Id), Context.Site.LocalPath(_file.ServerRelativeUrl), true);
        });
    }

    /// <summary>
    /// The list item of a file or folder: its column values (with the system columns SharePoint
    /// computes) and its file or folder.
    /// </summary>
    public class ListItem : ClientObject
    {
        private readonly string _url;
        private readonly bool _isFolder;
        private readonly Dictionary<string, object> _changes = new Dictionary<string, object>();

        internal ListItem(ClientRuntimeContext context, string serverRelativeUrl, bool isFolder)
            : base(context)
        {
            _url = serverRelativeUrl;
            _isFolder = isFolder;
        }

        public object this[string fieldName]
        {
            get
            {
                switch (fieldName)
                {
                    case "FileDirRef":
                        return _url.Substring(0, _url.LastIndexOf('/'));
                    case "FileRef":
                        return _url;
                    case "FileLeafRef":
                        return DisplayName;
                }

                if (_changes.TryGetValue(fieldName, out object changed))
                    return changed;
                return Context.Site.Item(_url).Values.TryGetValue(fieldName, out object value) ? value : null;
            }
            set => _changes[fieldName] = value;
        }

        public string DisplayName => _url.Substring(_url.LastIndexOf('/') + 1);

        public FileSystemObjectType FileSystemObjectType => _isFolder ? FileSystemObjectType.Folder : FileSystemObjectType.File;

        public Folder Folder => new Folder(Context, _url);

        public File File => new File(Context, _url);

        /// <summary>Writes the values set; a file must be checked out, and each column must exist.</summary>
        public void Update()
        {
            var changes = new Dictionary<string, object>(_changes);
            Context.Enqueue(() =>
            {
                LocalSite site = Context.Site;
                HashSet<string> columns = new HashSet<string>(new FieldCollection(Context, () => site.LibraryOf(_url)).Select(f => f.InternalName));
                string unknown = changes.Keys.FirstOrDefault(k => !columns.Contains(k));
                if (unknown != null)
                    throw new ServerException($"Column '{unknown}' does not exist. It may have been deleted by another user.", "System.ArgumentException");
                if (!_isFolder && !site.Item(_url).CheckedOut)
                    throw new ServerException($"The file \"{_url}\" is not checked out. You must first check out this document before making changes.", "Microsoft.SharePoint.SPFileCheckOutException");
                site.SetItem(_url, s =>
                {
                    foreach (var change in changes)
                        s.Values[change.Key] = change.Value;
                });
            });
        }
    }
}
