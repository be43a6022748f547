using System;
using Microsoft.SharePoint.Client;
using Cyledex.AX.Licensing;

namespace Cyledex.AX.Storage.SharePoint.Credentials
{
    /// <summary>
    /// Provides token-based credentials for accessing SharePoint Online accounts.
    /// </summary>
    public class DocSharePointOnlineCredentials : DocSharePointCredentialsBase, IDocRequestHeadersUpdater, IDocSharePointFormsDigestCredentials
    {
        private readonly string m_username;
        private readonly DocSharePointOnlineAuthenticationManager m_authenticationManager;
        private readonly string m_applicationClientId;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocSharePointOnlineCredentials"/> class.
        /// </summary>
        /// <param name="username">
        /// The name of the user. It may be prefixed with the application client ID followed by '||'.
        /// </param>
        /// <param name="password">The password of the user.</param>
        /// <param name="applicationClientId">
        /// The client ID (generated during application registration) of the authentication app.
        /// </param>
        public DocSharePointOnlineCredentials(string username, string password, string applicationClientId = null)
        {
            // Checked first, so an unlicensed edition fails before any argument is parsed.
            DocFullEditionFeature.SharePointExtendedSecurity.CheckLicense();

            string rawUsername = username;
            string clientIdFromUsername = applicationClientId;

            // A null user name yields -1, so it passes through unsplit. Ordinal matching keeps the
            // separator search culture-independent.
            int separatorIndex = rawUsername?.IndexOf("||", StringComparison.Ordinal) ?? -1;
            if (separatorIndex >= 0)
            {
                // The client ID may come from one place only. Accepting both would leave it
                // ambiguous which one wins.
                if (!string.IsNullOrWhiteSpace(applicationClientId))
                {
                    throw new ArgumentException(
                        "The application Client ID parameter cannot be used together with the client ID override in the username. Please provide the client ID in one place only.",
                        nameof(applicationClientId));
                }

                clientIdFromUsername = rawUsername.Substring(0, separatorIndex);
                // Everything after the first "||" is kept as is, so a later "||" stays part of the
                // user name.
                rawUsername = rawUsername.Substring(separatorIndex + 2);

                if (string.IsNullOrWhiteSpace(clientIdFromUsername))
                {
                    throw new ArgumentException(
                        "The value before '||' in the username must not be empty.",
                        nameof(username));
                }
            }

            // Applies to both sources. A client ID passed directly must also parse as a GUID,
            // while null skips the check.
            if (clientIdFromUsername != null && !Guid.TryParse(clientIdFromUsername, out _))
            {
                throw new ArgumentException(
                    $"The value before '||' must be a valid GUID (application client ID), but was: '{clientIdFromUsername}'.",
                    nameof(username));
            }

            m_username = rawUsername;
            // Username is read after m_username is set, so the manager receives the name without
            // the prefix.
            m_authenticationManager = new DocSharePointOnlineAuthenticationManager(Username, password,
                clientIdFromUsername);
            // The stored client ID is read back from the manager rather than the parsed value, so
            // any value the manager settles on when none was given is what callers see.
            m_applicationClientId = m_authenticationManager.ApplicationClientId;
        }

        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        /// <value>The name of the user.</value>
        public string Username => m_username;

        /// <summary>
        /// Gets the application Client ID (generated during registration of the authentication app).
        /// </summary>
        public string ApplicationClientId => m_applicationClientId;

        #region Base overrides

        /// <summary>
        /// Sets the SharePoint Online credentials for the specified SharePoint context.
        /// </summary>
        /// <param name="clientContext">SharePoint context to set the credentials on.</param>
        protected override void SetCredentialsCore(ClientContext clientContext)
        {
            clientContext.ExecutingWebRequest += OnExecutingWebRequest;
        }

        #endregion

        // The REST calls the proxy sends itself (the file download) carry the same token.
        void IDocSharePointFormsDigestCredentials.SetFormsDigestCredentials(WebRequestExecutor requestExecutor) =>
            ((IDocRequestHeadersUpdater)this).UpdateRequestHeaders(requestExecutor);

        /// <summary>
        /// Resolves a bearer token for the request's own host, so one instance can serve several
        /// sites, each with its own token.
        /// </summary>
        void IDocRequestHeadersUpdater.UpdateRequestHeaders(WebRequestExecutor requestExecutor)
        {
            var serviceUri = requestExecutor.WebRequest.RequestUri;
            var domain = new Uri($"{serviceUri.Scheme}://{serviceUri.DnsSafeHost}");

            var token = m_authenticationManager.GetAccessToken(domain);
            requestExecutor.RequestHeaders["Authorization"] = $"Bearer {token}";
        }

        private void OnExecutingWebRequest(object sender, WebRequestEventArgs e)
        {
            ((IDocRequestHeadersUpdater)this).UpdateRequestHeaders(e.WebRequestExecutor);
        }
    }
}
