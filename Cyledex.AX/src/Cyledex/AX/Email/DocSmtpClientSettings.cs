namespace Cyledex.AX.Email
{
    using System;
    using Cyledex.AX.ResourceFiles.Localization;

    #region smtp client settings

    /// <summary>
    /// SMTP client settings used for email dispatching.
    /// </summary>
    public class DocSmtpClientSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocSmtpClientSettings"/> class.
        /// </summary>
        /// <param name="host">Name or IP address of SMTP service.</param>
        /// <param name="port">Port number used for SMTP communciation.</param>
        /// <param name="useSecureConnection">A value whether to use secure/SSL connection.</param>
        public DocSmtpClientSettings(string host, int port, bool useSecureConnection = false)
        {
            // Blank or whitespace-only host names are rejected along with null, so Host is never
            // empty once constructed.
            if (string.IsNullOrWhiteSpace(host))
            {
                throw new ArgumentNullException(nameof(host), Messages.SmtpClientSettingsHostMissing);
            }

            // Valid TCP ports are 1 to 65535, so 0, negative values and 65536 all throw.
            if (port <= 0 || port > 65535)
            {
                throw new ArgumentOutOfRangeException(nameof(port), string.Format(Messages.SmtpClientSettingsHostPortOutOfRange, port));
            }

            // Without authentication the credentials are empty strings rather than null, so
            // consumers of this constructor never see null for Username or Password.
            Host = host;
            Port = port;
            UseSecureConnection = useSecureConnection;
            Authentication = DocSmtpAuthentication.None;
            Username = "";
            Password = "";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocSmtpClientSettings"/> class.
        /// </summary>
        /// <param name="host">Name or IP address of SMTP service.</param>
        /// <param name="port">Port number used for SMTP communciation.</param>
        /// <param name="useSecureConnection">A value whether to use secure/SSL connection.</param>
        /// <param name="authentication">Authentication used for connecting against SMTP service.</param>
        /// <param name="username">Account username for SMTP service.</param>
        /// <param name="password">Account password for SMTP service.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="authentication"/> is <see cref="DocSmtpAuthentication.UsernameAndPassword"/> and <paramref name="username"/> is missing.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="authentication"/> is <see cref="DocSmtpAuthentication.UsernameAndPassword"/> and <paramref name="password"/> is missing.</exception>
        public DocSmtpClientSettings(string host, int port, bool useSecureConnection, DocSmtpAuthentication authentication, string username = null, string password = null)
            : this(host, port, useSecureConnection)
        {
            if (authentication == DocSmtpAuthentication.UsernameAndPassword)
            {
                if (string.IsNullOrWhiteSpace(username))
                {
                    throw new ArgumentNullException(nameof(username), Messages.SmtpClientSettingsUsernameMissing);
                }

                if (string.IsNullOrWhiteSpace(password))
                {
                    throw new ArgumentNullException(nameof(password), Messages.SmtpClientSettingsPasswordMissing);
                }
            }

            if (authentication == DocSmtpAuthentication.Ntlm)
            {
                if (!string.IsNullOrEmpty(username) || !string.IsNullOrEmpty(password))
                {
                    if (string.IsNullOrWhiteSpace(username))
                    {
                        throw new ArgumentNullException(nameof(username), Messages.SmtpClientSettingsUsernameMissing);
                    }

                    if (string.IsNullOrWhiteSpace(password))
                    {
                        throw new ArgumentNullException(nameof(password), Messages.SmtpClientSettingsPasswordMissing);
                    }
                }
            }

            Authentication = authentication;
            Username = username;
            Password = password;
        }

        /// <summary>
        /// Name or IP address of SMTP service.
        /// </summary>
        public string Host { get; private set; }

        /// <summary>
        /// Port number used for SMTP communciation.
        /// </summary>
        public int Port { get; private set; }

        /// <summary>
        /// A value whether to use secure/SSL connection.
        /// </summary>
        public bool UseSecureConnection { get; private set; }

        /// <summary>
        /// Indicates if the user wants to use custom authentication over the SMTP client.
        /// </summary>
        public DocSmtpAuthentication Authentication { get; private set; }

        /// <summary>
        /// Account username for SMTP service.
        /// </summary>
        public string Username { get; private set; }

        /// <summary>
        /// Account password for SMTP service.
        /// </summary>
        public string Password { get; private set; }

        /// <summary>
        /// Gets or sets the maximum time in milliseconds to wait for completing the email sending operation. By default is 60 seconds.
        /// </summary>
        public int ConnectionTimeout { get; set; } = 60000;

        /// <summary>
        /// Converts to the service contract type. The enum is cast by numeric value, so
        /// DocSmtpAuthentication members must keep the same underlying values as
        /// SmtpAuthentication.
        /// </summary>
        internal Services.Contracts.Email.SmtpClientSettings ToDsiSmtpClientSettings() => new Services.Contracts.Email.SmtpClientSettings(Host, Port, UseSecureConnection,
            (Services.Contracts.Email.SmtpAuthentication)Authentication, Username, Password, ConnectionTimeout);
    }
    #endregion
}
