// Replacement for an SMTP server (RFC 5321 subset: EHLO/HELO, AUTH PLAIN/LOGIN, MAIL, RCPT, DATA, RSET,
// NOOP, QUIT). It listens on a loopback port and keeps each message it accepts, with its envelope.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Cyledex.Stubs.Smtp
{
    public sealed class ReceivedMessage
    {
        public string From { get; set; }
        public List<string> To { get; } = new List<string>();
        public string Data { get; set; }
    }

    public sealed class SmtpServer : IDisposable
    {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly string _username;
        private readonly string _password;
        private readonly List<ReceivedMessage> _messages = new List<ReceivedMessage>();

        /// <summary>
        /// Starts listening; mail is accepted only after AUTH with these credentials.
        /// </summary>
        public SmtpServer(string username, string password)
        {
            _username = username;
            _password = password;
            _listener.Start();
            Accept();
        }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public IReadOnlyList<ReceivedMessage> Messages
        {
            get { lock (_messages) return _messages.ToArray(); }
        }

        public void Dispose() => _listener.Stop();

        private async void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }

                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.UTF8);
                var writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };
                writer.WriteLine("220 localhost SMTP replacement ready");
                bool authenticated = false;
                ReceivedMessage message = null;
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string verb = (line.Length >= 4 ? line.Substring(0, 4) : line).ToUpperInvariant();
                    string argument = line.Length > 5 ? line.Substring(5) : "";
                    switch (verb)
                    {
                        case "EHLO":
                            writer.WriteLine("250-localhost");
                            writer.WriteLine("250-8BITMIME");
                            writer.WriteLine("250 AUTH PLAIN LOGIN");
                            break;
                        case "HELO":
                            writer.WriteLine("250 localhost");
                            break;
                        case "AUTH":
                            authenticated = Authenticate(argument, reader, writer);
                            writer.WriteLine(authenticated ? "235 2.7.0 Authentication successful" : "535 5.7.8 Authentication credentials invalid");
                            break;
                        case "MAIL":
                            if (!authenticated)
                            {
                                writer.WriteLine("530 5.7.0 Authentication required");
                                break;
                            }
                            message = new ReceivedMessage { From = Address(argument) };
                            writer.WriteLine("250 2.1.0 OK");
                            break;
                        case "RCPT":
                            if (message == null)
                            {
                                writer.WriteLine("503 5.5.1 MAIL first");
                                break;
                            }
                            message.To.Add(Address(argument));
                            writer.WriteLine("250 2.1.5 OK");
                            break;
                        case "DATA":
                            if (message == null || message.To.Count == 0)
                            {
                                writer.WriteLine("503 5.5.1 RCPT first");
                                break;
                            }
                            writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                            message.Data = ReadData(reader);
                            lock (_messages)
                                _messages.Add(message);
                            message = null;
                            writer.WriteLine("250 2.0.0 Queued");
                            break;
                        case "RSET":
                            message = null;
                            writer.WriteLine("250 2.0.0 OK");
                            break;
                        case "NOOP":
                            writer.WriteLine("250 2.0.0 OK");
                            break;
                        case "QUIT":
                            writer.WriteLine("221 2.0.0 Bye");
                            return;
                        default:
                            writer.WriteLine("502 5.5.2 Command not implemented");
                            break;
                    }
                }
            }
        }

        private bool Authenticate(string argument, StreamReader reader, StreamWriter writer)
        {
            string[] parts = argument.Split(' ');
            string user, password;
            if (parts[0].Equals("PLAIN", StringComparison.OrdinalIgnoreCase))
            {
                string initial = parts.Length > 1 ? parts[1] : Prompt(reader, writer, "");
                string[] fields = Decode(initial).Split('\0');
                if (fields.Length != 3)
                    return false;
                user = fields[1];
                password = fields[2];
            }
            else if (parts[0].Equals("LOGIN", StringComparison.OrdinalIgnoreCase))
            {
                user = Decode(parts.Length > 1 ? parts[1] : Prompt(reader, writer, "Username:"));
                password = Decode(Prompt(reader, writer, "Password:"));
            }
            else
            {
                return false;
            }

            return user == _username && password == _password;
        }

        private static string Prompt(StreamReader reader, StreamWriter writer, string prompt)
        {
            writer.WriteLine("334 " + Convert.ToBase64String(Encoding.UTF8.GetBytes(prompt)));
            return reader.ReadLine() ?? "";
        }

        private static string Decode(string base64)
        {
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(base64.Trim()));
            }
            catch (FormatException)
            {
                return "";
            }
        }

        private static string Address(string argument)
        {
            int start = argument.IndexOf('<'), end = argument.IndexOf('>');
            return start >= 0 && end > start ? argument.Substring(start + 1, end - start - 1) : argument.Substring(argument.IndexOf(':') + 1).Trim();
        }

        private static string ReadData(StreamReader reader)
        {
            var data = new StringBuilder();
            string line;
            while ((line = reader.ReadLine()) != null && line != ".")
                data.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
            return data.ToString();
        }
    }
}
