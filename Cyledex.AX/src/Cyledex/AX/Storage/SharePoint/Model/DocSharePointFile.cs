/*
 * Holds a read-only snapshot of one SharePoint document's metadata, built either from explicit
 * values or from a CSOM File object that has already been loaded through a ClientContext. Every
 * value is fixed in a constructor, and the public properties only return the stored fields.
 * Extension is the one exception: it is computed from Name on each read. The explicit-values
 * constructor leaves Fields, Versions and DocumentLibrary null. The File-based constructor fills
 * Fields and Versions, and only its list-taking variant also fills DocumentLibrary.
 */
using System;
using System.IO;
using Cyledex.AX.Storage.SharePoint.Common;
using Microsoft.SharePoint.Client;

namespace Cyledex.AX.Storage.SharePoint.Model
{
    public class DocSharePointFile
    {
        private readonly Guid _documentId;
        private readonly string _name;
        private readonly string _title;
        private readonly long _length;
        private readonly string _serverRelativeUrl;
        private readonly string _parentFolderServerRelativeUrl;
        private readonly DateTime? _created;
        private readonly DateTime? _lastModified;
        private readonly string _checkInComment;
        private readonly int _majorVersion;
        private readonly int _minorVersion;
        private readonly int _versionId;
        private readonly string _versionLabel;
        private readonly DocSharePointFieldValueCollection _fields;
        private readonly DocSharePointFileVersionCollection _versions;
        private readonly DocSharePointDocumentLibrary _documentLibrary;

        /// <summary>
        /// FullServerUrl is taken as given here rather than derived from serverRelativeUrl, and the
        /// field, version and library collections stay null.
        /// </summary>
        internal DocSharePointFile(Guid documentId, string name, string title, long length, string serverRelativeUrl,
            string parentFolderServerRelativeUrl, string fullServerUrl, DateTime? created, DateTime? lastModified, string checkInComment,
            int majorVersion, int minorVersion, int versionId, string versionLabel)
        {
            _documentId = documentId;
            _name = name;
            _title = title;
            _length = length;
            _serverRelativeUrl = serverRelativeUrl;
            _parentFolderServerRelativeUrl = parentFolderServerRelativeUrl;
            FullServerUrl = fullServerUrl;
            _created = created;
            _lastModified = lastModified;
            _checkInComment = checkInComment;
            _majorVersion = majorVersion;
            _minorVersion = minorVersion;
            _versionId = versionId;
            _versionLabel = versionLabel;
        }

        /// <summary>
        /// Each File property is read only when IsPropertyAvailable reports it loaded, because
        /// touching an unloaded CSOM property throws. Otherwise a default is stored: null for
        /// strings and dates, 0 for Length, "" for CheckInComment and -1 for the version numbers.
        /// </summary>
        internal DocSharePointFile(Microsoft.SharePoint.Client.File file, ClientContext ctx)
        {
            _documentId = file.UniqueId;
            // nameof yields this class's property names, such as "Name", which must stay identical
            // to the CSOM property names they are checked against.
            _name = file.IsPropertyAvailable(nameof(Name)) ? file.Name : null;
            _title = file.IsPropertyAvailable(nameof(Title)) ? file.Title : null;
            _length = file.IsPropertyAvailable(nameof(Length)) ? file.Length : 0;
            _serverRelativeUrl = file.IsPropertyAvailable(nameof(ServerRelativeUrl)) ? file.ServerRelativeUrl : null;
            // For example, "/sites/a/Docs/x.docx" gives "\sites\a\Docs" on Windows, and the
            // Replace turns it back into "/sites/a/Docs".
            _parentFolderServerRelativeUrl = string.IsNullOrEmpty(_serverRelativeUrl) ? null : Path.GetDirectoryName(_serverRelativeUrl).Replace('\\', '/');
            _created = !file.IsPropertyAvailable(nameof(TimeCreated)) ? (DateTime?)null : file.TimeCreated;
            _lastModified = !file.IsPropertyAvailable(nameof(TimeLastModified)) ? (DateTime?)null : file.TimeLastModified;
            _checkInComment = file.IsPropertyAvailable(nameof(CheckInComment)) ? file.CheckInComment : "";
            _majorVersion = file.IsPropertyAvailable(nameof(MajorVersion)) ? file.MajorVersion : -1;
            _minorVersion = file.IsPropertyAvailable(nameof(MinorVersion)) ? file.MinorVersion : -1;
            // Literal names are used here because no property of this class is called UIVersion or
            // UIVersionLabel.
            _versionId = file.IsPropertyAvailable("UIVersion") ? file.UIVersion : -1;
            _versionLabel = file.IsPropertyAvailable("UIVersionLabel") ? file.UIVersionLabel : null;
            _fields = new DocSharePointFieldValueCollection();
            _versions = new DocSharePointFileVersionCollection(file, ctx);
            // This reads the ServerRelativeUrl property, so it must stay after the assignment of
            // _serverRelativeUrl above.
            FullServerUrl = DocSharePointUrlHelper.GetFullUrl(ctx.Url, ServerRelativeUrl);
        }

        /// <summary>
        /// Chaining to the two-argument constructor means all metadata and versions are set before
        /// the list is wrapped as the document library.
        /// </summary>
        internal DocSharePointFile(Microsoft.SharePoint.Client.File file, List list, ClientContext ctx) : this(file, ctx)
        {
            _documentLibrary = new DocSharePointDocumentLibrary(list, ctx);
        }

        public Guid UniqueId => _documentId;
        public string Name => _name;
        public string Extension => GetFileExtension();
        public string Title => _title;
        public long Length => _length;
        public string ServerRelativeUrl => _serverRelativeUrl;
        public string ParentFolderServerRelativeUrl => _parentFolderServerRelativeUrl;
        public string FullServerUrl { get; }
        public DateTime? TimeCreated => _created;
        public DateTime? TimeLastModified => _lastModified;
        public string CheckInComment => _checkInComment;
        public int MajorVersion => _majorVersion;
        public int MinorVersion => _minorVersion;
        public int VersionId => _versionId;
        public string Version => _versionLabel;
        public DocSharePointFieldValueCollection Fields => _fields;
        public DocSharePointFileVersionCollection Versions => _versions;
        public DocSharePointDocumentLibrary DocumentLibrary => _documentLibrary;

        /// <summary>
        /// For example, "report.v2.docx" gives ".docx", while a name without a dot gives "". A null
        /// or empty Name returns "" without calling Path.
        /// </summary>
        private string GetFileExtension()
        {
            string filename = Name;
            return string.IsNullOrEmpty(filename) ? "" : Path.GetExtension(filename);
        }
    }
}
