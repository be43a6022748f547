// Small working replacement of the DRS reporting services server (the product's own server, not to be had here). It
// listens on loopback at http://127.0.0.1:<free port>/DrsService/ and answers the one operation the connect dialog
// calls, Connect: Basic credentials are checked against the users it is given; a request without them (Windows
// sign-in, which needs Negotiate) is refused. Answers are the XML the client reads (ResultBase).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace Stubs
{
    public sealed class DrsServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly IDictionary<string, string> _passwordsByUser;

        public DrsServer(IDictionary<string, string> passwordsByUser)
        {
            _passwordsByUser = passwordsByUser;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            HostName = "127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            _listener.Prefixes.Add("http://" + HostName + "/DrsService/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The host name and port a client connects to.
        /// </summary>
        public string HostName { get; private set; }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }

                using (var response = context.Response)
                {
                    if (context.Request.Url.AbsolutePath != "/DrsService/Connect")
                    {
                        response.StatusCode = 404;
                        continue;
                    }

                    var error = Authenticate(context.Request.Headers["Authorization"]);
                    var result = new XElement("ResultBase",
                        new XElement("Successful", error == null ? "true" : "false"),
                        error == null ? null : new XElement("Error", new XElement("Message", error)));
                    var body = Encoding.UTF8.GetBytes(result.ToString());
                    response.ContentType = "text/xml; charset=utf-8";
                    response.OutputStream.Write(body, 0, body.Length);
                }
            }
        }

        private string Authenticate(string authorization)
        {
            if (authorization == null || !authorization.StartsWith("Basic "))
                return "Windows authentication is not available on this server.";

            var userAndPassword = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6))).Split(new[] { ':' }, 2);
            string password;
            return _passwordsByUser.TryGetValue(userAndPassword[0], out password) && password == userAndPassword[1]
                ? null
                : "Invalid user name or password.";
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
