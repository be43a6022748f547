using System;
using System.Net.Mail;
using System.Text;
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Email;
using Cyledex.AX.Services.Contracts.Email;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.Stubs.Smtp;
using Xunit;

namespace Cyledex.AX.Tests.Storage;

/// <summary>
/// E-mail against the SMTP replacement on loopback. Mono's System.Net.Mail has no MailWriter, so
/// MailHelper cannot write a MailMessage as EML here: the message goes to the same client as the EML
/// DocSmtpClient.SendMessage would hand over.
/// </summary>
public class EmailTests : LoopbackTest
{
    private readonly SmtpServer _server = new SmtpServer("mailer", "mail-pass");

    public override void Dispose()
    {
        _server.Dispose();
        base.Dispose();
    }

    private DocSmtpClientSettings Settings(string password) =>
        new DocSmtpClientSettings("127.0.0.1", _server.Port, false, DocSmtpAuthentication.UsernameAndPassword, "mailer", password);

    [Fact]
    public void A_message_is_sent_and_read_back_from_the_server()
    {
        using (DocSmtpClient client = DocSmtpClient.CreateOrGetCachedSmtpClient(Settings("mail-pass")))
        {
            client.Open();
            client.Authenticate();
            Assert.Contains("Authentication", client.GetServerCapabilities());

            string eml = "From: ax@example.test\r\nTo: customer@example.test\r\nSubject: Invoice 42\r\n\r\nPlease find the invoice.\r\n";
            Bootstrapper.GetService<ISmtpService>().SendMessage(client.SmtpClientId, BinaryPayload.FromBytes(Encoding.UTF8.GetBytes(eml)),
                DeliveryNotificationOptions.None, client.DefaultMessageFormatOptions.ToDsiMessageFormatOptions());
        }

        ReceivedMessage received = Assert.Single(_server.Messages);
        Assert.Equal("ax@example.test", received.From);
        Assert.Equal(new[] { "customer@example.test" }, received.To);
        Assert.Contains("Subject: Invoice 42", received.Data);
        Assert.Contains("Please find the invoice.", received.Data);
    }

    [Fact]
    public void A_wrong_password_is_refused_by_the_server()
    {
        using (DocSmtpClient client = DocSmtpClient.CreateOrGetCachedSmtpClient(Settings("wrong")))
        {
            client.Open();
            var refused = Assert.Throws<IsolatedServiceInvocationException>(() => client.Authenticate());
            Assert.Equal("MailKit.Security.AuthenticationException", refused.OriginalExceptionTypeFullName);
        }
    }

    [Fact]
    public void A_cached_client_is_shared_and_opening_it_twice_is_refused()
    {
        using (DocSmtpClient first = DocSmtpClient.CreateOrGetCachedSmtpClient(Settings("mail-pass")))
        using (DocSmtpClient second = DocSmtpClient.CreateOrGetCachedSmtpClient(Settings("mail-pass")))
        {
            Assert.Equal(first.SmtpClientId, second.SmtpClientId);
            first.SendMessageRetryCount = 3;
            Assert.Equal(3, second.SendMessageRetryCount);
            first.Open();
            Assert.Throws<IsolatedServiceInvocationException>(() => second.Open());
        }
    }
}
