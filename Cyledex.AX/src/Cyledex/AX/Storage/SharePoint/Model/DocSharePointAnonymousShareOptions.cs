namespace Cyledex.AX.Storage.SharePoint.Model
{
    using System;
    /// <summary>
    /// Describes the role and expiration date of an anonymous link.
    /// </summary>
    public class DocSharePointAnonymousShareOptions
    {
        private DocSharePointSharingRole _role;
        private DateTime _expiresOn;

        /// <summary>
        /// Creates a new instance of <see cref="DocSharePointAnonymousShareOptions"/>.
        /// </summary>
        public DocSharePointAnonymousShareOptions()
        {
            // By default a link is view-only and expires seven days after the object is created,
            // measured in local time.
            Role = DocSharePointSharingRole.View;
            // DateTime.Now is local time, and the offset sent with the expiry comes from the local
            // time zone of this machine.
            ExpiresOn = DateTime.Now.AddDays(7);
        }

        /// <summary>
        /// Gets or sets the role of the link (view or edit).
        /// </summary>
        public DocSharePointSharingRole Role { get => _role; set => _role = value; }

        /// <summary>
        /// Gets or sets the expiration date of the link.
        /// </summary>
        public DateTime ExpiresOn { get => _expiresOn; set => _expiresOn = value; }
    }
}
