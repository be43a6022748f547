// Small working replacement of the DRS reporting services server (the product's own server, not to be had here). It
// listens on loopback at http://127.0.0.1:<free port>/DrsService/ and answers Connect and the catalog calls of the Word
// add-in (GetRootTemplateFolder, GetTemplateFullInfo, GetRootQueryFolder, GetQueryMetadata): Basic credentials are
// checked against the users it is given on every call; a request without them (Windows sign-in, which needs
// Negotiate) is refused. The catalog (template and query folders, each query's metadata) is what its host puts in.
// Answers are the XML the client reads (ResultBase and the Result<T> classes).
using System;
using System.Collections.Generic;
using System.Linq;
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

        /// <summary>The root template folder as the client reads it (TemplateFolderInfo: Id, Name, SubTemplateFolders, Templates).</summary>
        public XElement RootTemplateFolder { get; set; }

        /// <summary>The root query folder as the client reads it (QueryFolderInfo: Name, SubQueryFolders, Queries).</summary>
        public XElement RootQueryFolder { get; set; }

        /// <summary>Each query's metadata (QueryMetadata) by query id.</summary>
        public IDictionary<int, XElement> QueryMetadata { get; } = new Dictionary<int, XElement>();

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
                    var error = Authenticate(context.Request.Headers["Authorization"]);
                    var result = Answer(context.Request, error);
                    if (result == null)
                    {
                        response.StatusCode = 404;
                        continue;
                    }
                    var body = Encoding.UTF8.GetBytes(result.ToString());
                    response.ContentType = "text/xml; charset=utf-8";
                    response.OutputStream.Write(body, 0, body.Length);
                }
            }
        }

        /// <summary>The answer of a catalog operation; a template or query that is not there is an unsuccessful result.</summary>
        private XElement Answer(HttpListenerRequest request, string authenticationError)
        {
            if (authenticationError != null)
            {
                string name = request.Url.AbsolutePath.Replace("/DrsService/", "");
                name = name == "Connect" ? "ResultBase" : name == "GetTemplateFullInfo" ? "TemplateFullInfoResult" : name == "GetQueryMetadata" ? "QueryMetadataResult"
                    : name == "GetRootTemplateFolder" ? "TemplateFolderInfoResult" : name == "GetRootQueryFolder" ? "QueryFolderInfoResult" : null;
                return name == null ? null : Result(name, authenticationError, null);
            }
            int id;
            int.TryParse(request.QueryString["templateId"] ?? request.QueryString["queryId"], out id);
            switch (request.Url.AbsolutePath)
            {
                case "/DrsService/Connect":
                    return Result("ResultBase", null, null);
                case "/DrsService/GetRootTemplateFolder":
                    return Result("TemplateFolderInfoResult", null, RootTemplateFolder);
                case "/DrsService/GetRootQueryFolder":
                    return Result("QueryFolderInfoResult", null, RootQueryFolder);
                case "/DrsService/GetTemplateFullInfo":
                    var template = RootTemplateFolder?.Descendants("TemplateInfo").FirstOrDefault(t => (int)t.Element("Id") == id);
                    return Result("TemplateFullInfoResult", template == null ? "Template " + id + " does not exist." : null, template == null ? null : new XElement("TemplateFullInfo"));
                case "/DrsService/GetQueryMetadata":
                    XElement metadata;
                    QueryMetadata.TryGetValue(id, out metadata);
                    return Result("QueryMetadataResult", metadata == null ? "Query " + id + " does not exist." : null, metadata);
                default:
                    return null;
            }
        }

        private static XElement Result(string name, string error, XElement entity)
        {
            return new XElement(name,
                new XElement("Successful", error == null ? "true" : "false"),
                error == null ? null : new XElement("Error", new XElement("Message", error)),
                entity == null ? null : new XElement("Entity", entity.Elements()));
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
