/*
 * Handle-based SMTP contract: Create returns an SmtpClientHandle, optionally cached. Every other
 * method takes that handle to adjust retry and connection limits, open, authenticate, query server
 * capabilities, send a message or dispose the client.
 */
using System.Net.Mail;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;

namespace Cyledex.AX.Services.Contracts.Email;

[ServiceContract(ServiceLifetime.Singleton)]
internal interface ISmtpService
{
    SmtpClientHandle Create(SmtpClientSettings settings, bool cached);
    int GetSendMessageRetryCount(SmtpClientHandle client);
    void SetSendMessageRetryCount(SmtpClientHandle client, int value);
    int GetSendMessageRetryTimeout(SmtpClientHandle client);
    void SetSendMessageRetryTimeout(SmtpClientHandle client, int value);
    int GetMaximumSentMessagesPerSameConnection(SmtpClientHandle client);
    void SetMaximumSentMessagesPerSameConnection(SmtpClientHandle client, int value);
    void Open(SmtpClientHandle client);
    void Authenticate(SmtpClientHandle client);
    string GetServerCapabilities(SmtpClientHandle client);

    /// <summary>
    /// Delivery notifications use the System.Net.Mail enum, while formatting comes from
    /// SmtpMessageFormatOptions.
    /// </summary>
    void SendMessage(
        SmtpClientHandle client,
        // eml is binary payload to accommodate attachments
        BinaryPayload eml,
        DeliveryNotificationOptions deliveryNotificationOptions,
        SmtpMessageFormatOptions formatOptions);

    void Dispose(SmtpClientHandle client);
}
