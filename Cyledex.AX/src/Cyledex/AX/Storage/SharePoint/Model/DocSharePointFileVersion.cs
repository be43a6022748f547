/*
 * Copies one CSOM FileVersion into plain fields when the object is constructed and keeps the
 * source object for internal code to retrieve. The source's Created, ID, IsCurrentVersion, Length,
 * Size, Url, VersionLabel and CheckInComment are read without availability checks, so they must
 * already be loaded. The full URL is built from the context URL and the version's relative URL.
 */
using System;
using Cyledex.AX.Storage.SharePoint.Common;
using Microsoft.SharePoint.Client;

namespace Cyledex.AX.Storage.SharePoint.Model
{
    public class DocSharePointFileVersion
    {
        private string _checkInComment;
        private DateTime _created;
        private int _fileId;
        private bool _isCurrentVersion;
        private long _length;
        private string _serverRelativeUrl;
        private string _fullServerUrl;
        private string _versionLabel;
        private FileVersion _fileVersion;

        internal DocSharePointFileVersion(FileVersion src, ClientContext ctx)
        {
            SetFileVersion(src);
            SetCreated(src.Created);
            SetId(src.ID);
            SetIsCurrentVersion(src.IsCurrentVersion);
            SetLength(src.Length);
            // Size is used as a fallback only when Length is not positive. For example, Length 0
            // with Size 2048 stores 2048, while Length 0 with Size 0 keeps 0.
            if (Length <= 0)
            {
                if (src.Size > 0)
                {
                    SetLength(src.Size);
                }
            }
            SetServerRelativeUrl(src.Url);
            // This reads the ServerRelativeUrl property, so SetServerRelativeUrl must run first.
            SetFullServerUrl(DocSharePointUrlHelper.GetFullUrl(ctx.Url, ServerRelativeUrl));
            SetVersionLabel(src.VersionLabel);
            SetChckInComment(src.CheckInComment);
        }
        
        public string CheckInComment => _checkInComment;
        private void SetChckInComment(string value) { _checkInComment = value; }
        
        public DateTime Created => _created;
        private void SetCreated(DateTime value) { _created = value; }
        
        public int ID => _fileId;
        private void SetId(int value) { _fileId = value; }

        public bool IsCurrentVersion => _isCurrentVersion;
        private void SetIsCurrentVersion(bool value) { _isCurrentVersion = value; }

        public long Length => _length;
        private void SetLength(long value) { _length = value; }

        public string ServerRelativeUrl => _serverRelativeUrl;
        private void SetServerRelativeUrl(string value) { _serverRelativeUrl = value; }

        public string FullServerUrl => _fullServerUrl;
        private void SetFullServerUrl(string value) { _fullServerUrl = value; }

        public string VersionLabel => _versionLabel;
        private void SetVersionLabel(string value) { _versionLabel = value; }

        /// <summary>
        /// Returns the same FileVersion instance passed to the constructor, unless internal code
        /// has replaced it through SetFileVersion.
        /// </summary>
        internal FileVersion GetFileVersion()
        {
            return _fileVersion;
        }

        internal void SetFileVersion(FileVersion value) { _fileVersion = value; }
    }
}
