// Replacement for SharePoint's REST API, for the requests the code sends itself through a request
// executor: a file's content (GET {site}/_api/Web/GetFileByServerRelativeUrl('{url}')/$value), 200 with
// its bytes or 404. The request goes to a loopback HTTP server of this replacement (its URI names
// 127.0.0.1, the site's host being the first part of its path), which serves the site from its local
// folder (see LocalSite) and refuses a request without the accepted bearer token as ExecuteQuery does
// (401).
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Microsoft.SharePoint.Client
{
    internal static class LocalRestServer
    {
        private static readonly Lazy<string> Address = new Lazy<string>(Start);

        /// <summary>
        /// The request for a REST URL, addressed to the loopback server: http://127.0.0.1:{port}/{host}{path}.
        /// </summary>
        public static HttpWebRequest Create(Uri url)
        {
            var request = (HttpWebRequest)WebRequest.Create(Address.Value + url.Host + url.PathAndQuery);
            request.Proxy = null;
            return request;
        }

        private static string Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string address = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(address);
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    HttpListenerContext context = await listener.GetContextAsync();
                    _ = Task.Run(() => Serve(context));
                }
            });
            return address;
        }

        private static void Serve(HttpListenerContext context)
        {
            using (HttpListenerResponse response = context.Response)
            {
                (int status, byte[] body) = Answer(context.Request);
                response.StatusCode = status;
                response.ContentType = status == 200 ? "application/octet-stream" : "application/json;odata=verbose;charset=utf-8";
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
        }

        private static (int, byte[]) Answer(HttpListenerRequest request)
        {
            // /{host}{site}/_api/{call}
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            int api = path.IndexOf("/_api/", StringComparison.OrdinalIgnoreCase);
            if (api < 0)
                return (404, Error("System.IO.FileNotFoundException", "Not found."));
            LocalSite site = LocalSite.Open(new Uri("https://" + path.Substring(1, api - 1)));
            try
            {
                site.Authorize(request.Headers["Authorization"]);
            }
            catch (ServerUnauthorizedAccessException e)
            {
                return (401, Error("System.UnauthorizedAccessException", e.Message));
            }

            Match file = Regex.Match(path.Substring(api + 6), @"^Web/GetFileByServerRelativeUrl\('(.*)'\)/\$value$", RegexOptions.IgnoreCase);
            if (request.HttpMethod != "GET" || !file.Success)
                return (400, Error("Microsoft.SharePoint.Client.InvalidClientQueryException", $"{request.HttpMethod} {path} is not supported."));

            string url = file.Groups[1].Value.Replace("''", "'");
            try
            {
                string local = site.LocalPath(url);
                if (System.IO.File.Exists(local))
                    return (200, System.IO.File.ReadAllBytes(local));
            }
            catch (ServerException)
            {
                // Outside the site.
            }

            return (404, Error("System.IO.FileNotFoundException", $"File Not Found: {url}"));
        }

        private static byte[] Error(string type, string message) =>
            Encoding.UTF8.GetBytes($"{{\"error\":{{\"code\":\"-1, {type}\",\"message\":{{\"lang\":\"en-US\",\"value\":\"{message.Replace("\\", "\\\\").Replace("\"", "\\\"")}\"}}}}}}");
    }
}
