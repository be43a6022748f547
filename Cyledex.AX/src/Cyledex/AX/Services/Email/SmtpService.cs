using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Threading;
using Cyledex.AX.Services.Contracts.Email;
using Cyledex.IsolatedServices.Buffers;
using MailKit;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using MimeKit.Text;
using SmtpClient = MailKit.Net.Smtp.SmtpClient;

namespace Cyledex.AX.Services.Email
{
    /// <summary>
    /// SMTP on MailKit; runs in the Services domain. Each handle is one connection with its own
    /// retry settings; a cached handle is shared by all callers with the same settings.
    /// </summary>
    internal sealed class SmtpService : ISmtpService
    {
        private readonly ConcurrentDictionary<Guid, Client> _clients = new ConcurrentDictionary<Guid, Client>();
        private readonly ConcurrentDictionary<string, Guid> _cached = new ConcurrentDictionary<string, Guid>();

        public SmtpClientHandle Create(SmtpClientSettings settings, bool cached)
        {
            Guid id = cached ? _cached.GetOrAdd(settings.GetCacheKey(), _ => Guid.NewGuid()) : Guid.NewGuid();
            _clients.GetOrAdd(id, _ => new Client(settings));
            return new SmtpClientHandle(id);
        }

        public int GetSendMessageRetryCount(SmtpClientHandle client) => Get(client).RetryCount;

        public void SetSendMessageRetryCount(SmtpClientHandle client, int value) => Get(client).RetryCount = value;

        public int GetSendMessageRetryTimeout(SmtpClientHandle client) => Get(client).RetryTimeout;

        public void SetSendMessageRetryTimeout(SmtpClientHandle client, int value) => Get(client).RetryTimeout = value;

        public int GetMaximumSentMessagesPerSameConnection(SmtpClientHandle client) => Get(client).MaximumSentMessages;

        public void SetMaximumSentMessagesPerSameConnection(SmtpClientHandle client, int value) => Get(client).MaximumSentMessages = value;

        public void Open(SmtpClientHandle client)
        {
            Client c = Get(client);
            lock (c)
            {
                if (c.Smtp.IsConnected)
                    throw new InvalidOperationException("The SMTP connection is already open.");
                c.Connect();
            }
        }

        public void Authenticate(SmtpClientHandle client)
        {
            Client c = Get(client);
            lock (c)
            {
                if (!c.Smtp.IsConnected)
                    throw new InvalidOperationException("The SMTP connection is not open.");
                c.Authenticate();
            }
        }

        public string GetServerCapabilities(SmtpClientHandle client)
        {
            Client c = Get(client);
            lock (c)
            {
                if (!c.Smtp.IsConnected)
                    c.Connect();
                return c.Smtp.Capabilities.ToString();
            }
        }

        public void SendMessage(SmtpClientHandle client, BinaryPayload eml, DeliveryNotificationOptions deliveryNotificationOptions, SmtpMessageFormatOptions formatOptions)
        {
            MimeMessage message;
            using (Stream stream = eml.OpenRead())
                message = MimeMessage.Load(stream);
            message.Prepare(formatOptions.EncodingConstraint == SmtpMessageEncodingConstraint.SevenBit ? EncodingConstraint.SevenBit
                : formatOptions.EncodingConstraint == SmtpMessageEncodingConstraint.EightBit ? EncodingConstraint.EightBit : EncodingConstraint.None, formatOptions.MaxLineLength);
            var format = FormatOptions.Default.Clone();
            format.International = formatOptions.International;
            format.MaxLineLength = formatOptions.MaxLineLength;
            format.AllowMixedHeaderCharsets = formatOptions.AllowMixedHeaderCharsets;
            format.ParameterEncodingMethod = (ParameterEncodingMethod)formatOptions.ParameterEncodingMethod;
            format.AlwaysQuoteParameterValues = formatOptions.AlwaysQuoteParameterValues;
            format.NewLineFormat = (NewLineFormat)formatOptions.NewLineFormat;

            Client c = Get(client);
            lock (c)
            {
                c.Smtp.Notifications = deliveryNotificationOptions;
                for (int attempt = 0; ; attempt++)
                {
                    try
                    {
                        if (c.Sent >= c.MaximumSentMessages && c.MaximumSentMessages > 0)
                            c.Smtp.Disconnect(true);
                        if (!c.Smtp.IsConnected)
                        {
                            c.Connect();
                            c.Authenticate();
                        }

                        c.Smtp.Send(format, message);
                        c.Sent++;
                        return;
                    }
                    catch (Exception e) when (attempt < c.RetryCount && (e is IOException || e is SmtpProtocolException || e is SmtpCommandException command && (int)command.StatusCode >= 400 && (int)command.StatusCode < 500))
                    {
                        Thread.Sleep(c.RetryTimeout);
                    }
                }
            }
        }

        public void Dispose(SmtpClientHandle client)
        {
            if (_clients.TryRemove(client.Value, out Client c))
            {
                foreach (KeyValuePair<string, Guid> entry in _cached)
                {
                    if (entry.Value == client.Value)
                        _cached.TryRemove(entry.Key, out _);
                }

                lock (c)
                {
                    if (c.Smtp.IsConnected)
                        c.Smtp.Disconnect(true);
                    c.Smtp.Dispose();
                }
            }
        }

        private Client Get(SmtpClientHandle client) =>
            _clients.TryGetValue(client.Value, out Client c) ? c : throw new ObjectDisposedException(nameof(SmtpClientHandle), "The SMTP client does not exist or has been disposed.");

        private sealed class Client
        {
            private readonly SmtpClientSettings _settings;

            public Client(SmtpClientSettings settings)
            {
                _settings = settings;
                Smtp = new NotifyingSmtpClient { Timeout = settings.ConnectionTimeout };
            }

            public NotifyingSmtpClient Smtp { get; }

            public int RetryCount { get; set; }

            public int RetryTimeout { get; set; } = 1000;

            public int MaximumSentMessages { get; set; }

            public int Sent { get; set; }

            public void Connect()
            {
                Smtp.Connect(_settings.Host, _settings.Port, _settings.UseSecureConnection ? SecureSocketOptions.Auto : SecureSocketOptions.None);
                Sent = 0;
            }

            public void Authenticate()
            {
                if (_settings.Authentication == SmtpAuthentication.UsernameAndPassword)
                    Smtp.Authenticate(_settings.Username, _settings.Password);
                else if (_settings.Authentication == SmtpAuthentication.Ntlm)
                    Smtp.Authenticate(new SaslMechanismNtlm(string.IsNullOrEmpty(_settings.Username) ? CredentialCache.DefaultNetworkCredentials : new NetworkCredential(_settings.Username, _settings.Password)));
            }
        }

        /// <summary>
        /// Asks the server for the delivery notifications the message wants (when it offers DSN).
        /// </summary>
        private sealed class NotifyingSmtpClient : SmtpClient
        {
            public DeliveryNotificationOptions Notifications { get; set; }

            protected override DeliveryStatusNotification? GetDeliveryStatusNotifications(MimeMessage message, MailboxAddress mailbox)
            {
                if (Notifications == DeliveryNotificationOptions.None)
                    return null;
                if (Notifications == DeliveryNotificationOptions.Never)
                    return DeliveryStatusNotification.Never;
                DeliveryStatusNotification notify = default;
                if (Notifications.HasFlag(DeliveryNotificationOptions.OnSuccess))
                    notify |= DeliveryStatusNotification.Success;
                if (Notifications.HasFlag(DeliveryNotificationOptions.OnFailure))
                    notify |= DeliveryStatusNotification.Failure;
                if (Notifications.HasFlag(DeliveryNotificationOptions.Delay))
                    notify |= DeliveryStatusNotification.Delay;
                return notify;
            }
        }
    }
}
