using System.Net;
using System.Security;
using Cyledex.AX.Licensing;
using Microsoft.SharePoint.Client;

namespace Cyledex.AX.Storage.SharePoint.Credentials
{
    /// <summary>
    /// Represents the credentials needed to authenticate to a SharePoint-on-premise environment.
    /// </summary>
    public class DocSharePointOnPremiseCredentials : DocSharePointCredentialsBase
    {
        private readonly string _username;
        private readonly SecureString _password;

        /// <summary>
        /// Initializes a new instance of the SharePoint on-premise <see cref="DocSharePointOnPremiseCredentials"/> class.
        /// </summary>
        /// <param name="username">Specifies the username of a user having sufficient rights to write and read from a SharePoint repository.</param>
        /// <param name="password">Specifies the password of the user.</param>
        public DocSharePointOnPremiseCredentials(string username, string password)
        {
            // The license is checked before any field is set, so an edition without this feature
            // never gets an instance.
            DocFullEditionFeatureExtensions.CheckLicense(DocFullEditionFeature.SharePointExtendedSecurity);

            _username = username;
            // The plain-text password is held only as a SecureString; a null password is passed
            // through to NetworkCredential as given.
            _password = new NetworkCredential("", password).SecurePassword;
        }

        /// <summary>
        /// Gets the username
        /// </summary>
        public string Username => _username;

        private SecureString GetPassword() => _password;

        /// <summary>
        /// Sets the CSOM <see cref="ClientContext"/> credentials
        /// </summary>
        /// <param name="clientContext">Instance of the <see cref="ClientContext"/> whose credentials to set.</param>
        protected override void SetCredentialsCore(ClientContext clientContext)
        {
            // A new NetworkCredential is made for each context, built from the stored user name
            // and SecureString.
            clientContext.Credentials = new NetworkCredential(Username, GetPassword());
        }
    }
}
