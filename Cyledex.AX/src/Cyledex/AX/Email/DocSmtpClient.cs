using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Mail;

using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.Services.Contracts.Email;

namespace Cyledex.AX.Email
{
   /// <summary>
   /// Defines a Simple Mail Transfer Protocol (SMTP) client for sending e-mail messages.
   /// </summary>
   /// <remarks>
   /// <para>Instances of this class can be created via a
   /// call to <see cref="CreateOrGetCachedSmtpClient" />.
   /// Checking the return value of <see cref="DocSmtpClient.SmtpClientId" /> reveals if an SMTP client
   /// has actually been created on the remote client. If any messages are sent by the specified SMTP client
   /// instance on the remote client, subsequent calls to create same SMTP clients with the same settings
   /// won't actually create a new connection but return the handle to the client that has already been created.
   /// </para>
   /// <para>If <see cref="SmtpClientId" /> returns <b>null</b>, the SMTP client instance will be created on
   /// the remote client at the moment of sending the first email, otherwise the underlying client already exists.
   /// </para>
   /// </remarks>
   [SuppressMessage("Ensures compatibility SonarQube's PowerShell plugin", "S3881:\"IDisposable\" should be implemented correctly", Justification = "No non-managed resources to dispose")]
   public class DocSmtpClient : IDisposable
   {
      /// <summary>
      /// Records that Dispose has already run, so that a second call does not release the remote
      /// client again.
      /// </summary>
      private bool mDisposedValue;
      private DocSmtpClientSettings mClientSettings;
      /// <summary>
      /// The handle is fixed for the lifetime of this instance. Every remote call below identifies
      /// the client by it.
      /// </summary>
      private readonly SmtpClientHandle mSmtpClientId;

      private readonly DocSmtpMessageFormatOptions mDefaultMessageFormatOptions =
         DocSmtpMessageFormatOptions.Default;

      /// <summary>
      /// The settings are checked and stored before the remote client is created, because the
      /// create call reads its connection settings through the Settings property.
      /// </summary>
      private DocSmtpClient(DocSmtpClientSettings clientSettings, bool keepClient)
      {
         clientSettings.ThrowIfNull(nameof(clientSettings));

         mClientSettings = clientSettings;

         // keepClient is passed on to the remote service. The factory always passes true, so a
         // client with the same connection settings may be reused rather than created again.
         mSmtpClientId = GetCyledexSmtp().Create(Settings.ToDsiSmtpClientSettings(), keepClient);
      }

      /// <summary>
      /// The service is resolved from the container on every call rather than cached in a field.
      /// </summary>
      private static ISmtpService GetCyledexSmtp()
      {
         return Bootstrapper.GetService<ISmtpService>();
      }

      /// <summary>
      /// Gets the specified settings of the current <see cref="DocSmtpClient" /> object.
      /// </summary>
      /// <value>The settings of the current <see cref="DocSmtpClient" /> object.</value>
      public DocSmtpClientSettings Settings
      {
         get => mClientSettings;
         private set => mClientSettings = value;
      }

      /// <summary>
      /// Gets the specified default options applied when sending a mail message.
      /// </summary>
      /// <value>The default message formatting options.</value>
      public DocSmtpMessageFormatOptions DefaultMessageFormatOptions => mDefaultMessageFormatOptions;

      /// <summary>
      /// Gets the SMTP client identifier managed by <see cref="Cyledex.AX" />.
      /// </summary>
      /// <value>The SMTP client identifier.</value>
      /// <remarks>Checking the the value reveals if a client with specified SMTP connection settings has been
      /// already created on the remote client, managed by <see cref="Cyledex.AX" />. If any messages are already
      /// sent using this client, subsequent calls to <see cref="CreateOrGetCachedSmtpClient" /> with different
      /// instance of <see cref="DocSmtpClientSettings" />, but with the same SMTP server connection settings will
      /// not actually create a new client, but return the value from the factory method. </remarks>
      /// <remarks>If the method return <b>null</b>, the associated SMTP client will be created on
      /// the remote client, managed by <see cref="Cyledex.AX" />, when the send method is called.</remarks>
      /// <seealso cref="Cyledex.AX.Email.DocSmtpClient.CreateOrGetCachedSmtpClient">DocSmtpClient.CreateOrGetCachedSmtpClient Method</seealso>
      internal SmtpClientHandle SmtpClientId => mSmtpClientId;

      /// <summary>
      /// Specifies the maximum number of sending an attempts should be made.
      /// </summary>
      /// <value>The number of attempts in total.</value>
      /// <remarks>Throws <see cref="Cyledex.AX.Email.DocSmtpClientException">DocSmtpClientException</see> if
      /// the associated with the current <see cref="DocSmtpClient" /> instance does not exist on the remote client.
      /// </remarks>
      public int SendMessageRetryCount
      {
         // Retry settings live on the remote client, not in this object. Reading or writing them
         // needs the remote client to exist for this handle.
         get => GetCyledexSmtp().GetSendMessageRetryCount(SmtpClientId);
         set => GetCyledexSmtp().SetSendMessageRetryCount(SmtpClientId, value);
      }

      /// <summary>
      /// Specifies the delay in milliseconds to wait between attempts to retry sending email message.
      /// </summary>
      /// <value>The number of milliseconds.</value>
      /// <remarks>Throws <see cref="Cyledex.AX.Email.DocSmtpClientException">DocSmtpClientException</see> if
      /// the associated with the current <see cref="DocSmtpClient" /> instance does not exist on the remote client.
      /// </remarks>
      public int SendMessageRetryTimeout
      {
         // The timeout is in milliseconds and is the pause between send attempts.
         get => GetCyledexSmtp().GetSendMessageRetryTimeout(SmtpClientId);
         set => GetCyledexSmtp().SetSendMessageRetryTimeout(SmtpClientId, value);
      }

      /// <summary>
      /// Specifies the maximum number of messages to send using the same SMTP connection.
      /// </summary>
      /// <value>Number of messages.</value>
      /// <remarks><para>Setting this property exhibits the following exceptional behavior:
      /// <list type="bullet">
      /// <item>Throws <see cref="Cyledex.AX.Email.DocSmtpClientException">DocSmtpClientException</see> if
      /// the associated with the current <see cref="DocSmtpClient" /> instance does not exist on the remote client.</item>
      /// </list>
      /// </para>
      /// </remarks>
      public int MaximumSentMessagesPerSameConnection
      {
         // This value is also held remotely, and it fails the same way as the retry settings when
         // the remote client does not exist.
         get => GetCyledexSmtp().GetMaximumSentMessagesPerSameConnection(SmtpClientId);
         set => GetCyledexSmtp().SetMaximumSentMessagesPerSameConnection(SmtpClientId, value);
      }

      #region Instance Methods

      /// <summary>
      /// Factory method to create a new instance of the <see cref="DocSmtpClient" /> class, or
      /// return an existing one.
      /// </summary>
      /// <param name="clientSettings">The client settings.</param>
      /// <returns>The newly created instance of the <see cref="DocSmtpClient" /> class.</returns>
      /// <remarks>If the specified by the provided <see cref="DocSmtpClientSettings" /> instance SMTP connection settings
      /// exist for another instance of this class on the remote client, the associated <see cref="DocSmtpClient.SmtpClientId" /> will
      /// return its value and not by <b>null</b>.
      ///</remarks>
      /// <seealso cref="DocSmtpClient.SmtpClientId" />
      public static DocSmtpClient CreateOrGetCachedSmtpClient(DocSmtpClientSettings clientSettings)
      {
         // This always builds a new wrapper. Any reuse of an existing client for the same
         // connection settings happens in the remote service.
         return new DocSmtpClient(clientSettings, true);
      }

      /// <summary>
      /// Explicitly opens an SMTP connection to the SMTP server if not already opened.
      /// </summary>
      /// <exception cref="Cyledex.AX.Email.DocSmtpClientException">
      /// Method <see cref="Open" /> is called on an SMTP connection that has been opened
      /// before by a successful call to <see cref="DocSmtpClient.SendMessage" /> or <see cref="DocSmtpClient.Open" />.
      /// <para>
      /// -or-
      /// </para>
      /// SMTP protocol or Internet connection error.
      /// </exception>
      public void Open()
      {
         // The remote service throws if the connection was already opened by an earlier Open or a
         // successful send.
         GetCyledexSmtp().Open(SmtpClientId);
      }

      /// <summary>
      /// Explicitly authenticates the user's account with specified SMTP settings.
      /// </summary>
      /// <exception cref="Cyledex.AX.Email.DocSmtpClientException">
      /// Method <see cref="Authenticate" /> is called on an SMTP connection that has been opened
      /// but not <see cref="Open" /> explicitly and no mail message has been sent.
      /// <para>
      /// -or-
      /// </para>
      /// SMTP protocol or Internet connection error.
      /// </exception>
      public void Authenticate()
      {
         // The remote service throws if the connection is open but was neither opened explicitly
         // nor used to send a message.
         GetCyledexSmtp().Authenticate(SmtpClientId);
      }

      /// <summary>
      /// The SMTP service extensions supported by the server.
      /// </summary>
      /// <returns>The list with SMTP service extensions.</returns>
      /// <exception cref="Cyledex.AX.Email.DocSmtpClientException"><b>Exception</b>.</exception>
      public string GetServerCapabilities()
      {
         return GetCyledexSmtp().GetServerCapabilities(SmtpClientId);
      }

      /// <summary>
      /// Sends the specified message to an SMTP server for delivery.
      /// </summary>
      /// <param name="mailMessage">
      /// A <see cref="System.Net.Mail.MailMessage" /> that contains the message to send.
      /// </param>
      /// <param name="formatOptions">
      /// A <see cref="DocSmtpMessageFormatOptions" /> object that specifies the formatting
      /// options to be applied to the message, or <b>null</b> to apply
      /// the options defined by the current instance
      /// of this class.
      /// </param>
      /// <exception cref="Cyledex.AX.Email.DocSmtpClientException">
      /// The SMTP server requires a secure connection or a certificate check returned an error.
      /// <para>
      /// -or-
      /// </para>
      /// The <paramref name="mailMessage" /> parameter could not be sent.
      /// <para>
      /// -or-
      /// </para>
      /// SMTP protocol error.
      /// </exception>
      [SuppressMessage("Ensures compatibility SonarQube's PowerShell plugin", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Clear method no needs to be splitted")]
      public void SendMessage(MailMessage mailMessage, DocSmtpMessageFormatOptions
         formatOptions = null)
      {
         // The message is turned into EML bytes before it is handed over. Both streams are
         // disposed once the send returns or throws.
         using (System.IO.MemoryStream emlStream = MailHelper.ConvertMailMessageToEml(mailMessage))
         using (var mailStream = Cyledex.IsolatedServices.Buffers.BinaryPayload.FromStream(emlStream))
         {
            // Options given by the caller replace the instance defaults entirely; the two sets are
            // not merged. The delivery notification options come from the message itself.
            GetCyledexSmtp().SendMessage(SmtpClientId,
               mailStream,
               mailMessage.DeliveryNotificationOptions,
               (formatOptions ?? DefaultMessageFormatOptions).ToDsiMessageFormatOptions());
         }
      }

      #endregion

      #region IDisposable Support

      /// <summary>
      /// Releases the associated SMTP client on the remote client.
      /// </summary>
      [SuppressMessage("Ensures compatibility SonarQube's PowerShell plugin", "S3881:\"IDisposable\" should be implemented correctly", Justification = "No non-managed resources to dispose")]
      public void Dispose()
      {
         if (!mDisposedValue)
         {
            // The flag is set before the remote call, so if releasing the client throws, a later
            // Dispose does not try again.
            mDisposedValue = true;
            GetCyledexSmtp().Dispose(SmtpClientId);

            // Finalization is suppressed only on the first call, together with the release of the
            // remote client.
            GC.SuppressFinalize(this);
         }
      }

      #endregion
   }
}
