// Replacement for the Azure Files REST API (subset: shares created, read, deleted; directories created
// and read; files created, written by ranges, read, deleted). It listens on a loopback port, path-style
// (/{account}/{share}/{path}), and keeps each share as a folder under a local folder. Requests are not
// signature-checked.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Cyledex.Stubs.AzureFiles
{
    public sealed class AzureFilesServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _folder;

        public AzureFilesServer(string folder)
        {
            _folder = folder;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
            _listener.Start();
            Accept();
        }

        public int Port { get; }

        public void Dispose() => _listener.Close();

        private async void Accept()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;
            response.Headers["x-ms-request-id"] = Guid.NewGuid().ToString();
            response.Headers["x-ms-version"] = request.Headers["x-ms-version"] ?? "2025-01-05";
            try
            {
                // /{account}/{share}/{path...}
                string[] segments = Uri.UnescapeDataString(request.Url.AbsolutePath).Trim('/').Split('/').Skip(1).ToArray();
                string restype = request.QueryString["restype"];
                string path = Path.Combine(new[] { _folder }.Concat(segments).ToArray());
                if (restype == "share")
                    Share(request, response, path);
                else if (restype == "directory")
                    Directory(request, response, path, segments);
                else
                    File(request, response, path, segments);
            }
            catch (StorageError error)
            {
                response.StatusCode = error.Status;
                response.Headers["x-ms-error-code"] = error.Code;
                if (request.HttpMethod != "HEAD")
                {
                    byte[] body = System.Text.Encoding.UTF8.GetBytes($"<?xml version=\"1.0\" encoding=\"utf-8\"?><Error><Code>{error.Code}</Code><Message>{error.Code}</Message></Error>");
                    response.ContentType = "application/xml";
                    response.OutputStream.Write(body, 0, body.Length);
                }
            }

            response.Close();
        }

        private static void Share(HttpListenerRequest request, HttpListenerResponse response, string path)
        {
            bool exists = System.IO.Directory.Exists(path);
            switch (request.HttpMethod)
            {
                case "PUT":
                    if (exists)
                        throw new StorageError(409, "ShareAlreadyExists");
                    System.IO.Directory.CreateDirectory(path);
                    Created(response, path, 201);
                    return;
                case "DELETE":
                    Need(exists, "ShareNotFound");
                    System.IO.Directory.Delete(path, true);
                    response.StatusCode = 202;
                    return;
                default:
                    Need(exists, "ShareNotFound");
                    response.Headers["x-ms-share-quota"] = "5120";
                    Created(response, path, 200);
                    return;
            }
        }

        private static void Directory(HttpListenerRequest request, HttpListenerResponse response, string path, string[] segments)
        {
            ParentMustExist(path, segments);
            bool exists = System.IO.Directory.Exists(path);
            switch (request.HttpMethod)
            {
                case "PUT":
                    if (exists)
                        throw new StorageError(409, "ResourceAlreadyExists");
                    System.IO.Directory.CreateDirectory(path);
                    Created(response, path, 201);
                    return;
                case "DELETE":
                    Need(exists, "ResourceNotFound");
                    System.IO.Directory.Delete(path);
                    response.StatusCode = 202;
                    return;
                default:
                    Need(exists, "ResourceNotFound");
                    Created(response, path, 200);
                    return;
            }
        }

        private static void File(HttpListenerRequest request, HttpListenerResponse response, string path, string[] segments)
        {
            ParentMustExist(path, segments);
            bool exists = System.IO.File.Exists(path);
            switch (request.HttpMethod)
            {
                case "PUT" when request.QueryString["comp"] == "range":
                    Need(exists, "ResourceNotFound");
                    Match range = Regex.Match(request.Headers["x-ms-range"] ?? request.Headers["Range"] ?? "", @"bytes=(\d+)-(\d+)");
                    using (var file = new FileStream(path, FileMode.Open, FileAccess.Write))
                    {
                        file.Position = long.Parse(range.Groups[1].Value, CultureInfo.InvariantCulture);
                        if (request.Headers["x-ms-write"] == "clear")
                            file.Write(new byte[long.Parse(range.Groups[2].Value) - file.Position + 1], 0, (int)(long.Parse(range.Groups[2].Value) - file.Position + 1));
                        else
                            request.InputStream.CopyTo(file);
                    }

                    Created(response, path, 201);
                    return;
                case "PUT":
                    using (var file = new FileStream(path, FileMode.Create))
                        file.SetLength(long.Parse(request.Headers["x-ms-content-length"] ?? "0", CultureInfo.InvariantCulture));
                    System.IO.File.WriteAllText(path + ".content-type", request.Headers["x-ms-content-type"] ?? "application/octet-stream");
                    Created(response, path, 201);
                    return;
                case "DELETE":
                    Need(exists, "ResourceNotFound");
                    System.IO.File.Delete(path);
                    System.IO.File.Delete(path + ".content-type");
                    response.StatusCode = 202;
                    return;
                default:
                    Need(exists, "ResourceNotFound");
                    byte[] content = System.IO.File.ReadAllBytes(path);
                    response.Headers["x-ms-type"] = "File";
                    response.ContentType = System.IO.File.Exists(path + ".content-type") ? System.IO.File.ReadAllText(path + ".content-type") : "application/octet-stream";
                    Created(response, path, 200);
                    response.ContentLength64 = content.Length;
                    if (request.HttpMethod == "GET")
                        response.OutputStream.Write(content, 0, content.Length);
                    return;
            }
        }

        private static void ParentMustExist(string path, string[] segments)
        {
            if (segments.Length > 1 && !System.IO.Directory.Exists(Path.GetDirectoryName(path)))
                throw new StorageError(404, segments.Length == 2 ? "ShareNotFound" : "ParentNotFound");
        }

        private static void Need(bool exists, string code)
        {
            if (!exists)
                throw new StorageError(404, code);
        }

        private static void Created(HttpListenerResponse response, string path, int status)
        {
            DateTime modified = System.IO.File.Exists(path) ? System.IO.File.GetLastWriteTimeUtc(path) : System.IO.Directory.GetLastWriteTimeUtc(path);
            response.StatusCode = status;
            response.Headers["ETag"] = "\"0x" + modified.Ticks.ToString("X") + "\"";
            response.Headers["Last-Modified"] = modified.ToString("R");
        }

        private sealed class StorageError : Exception
        {
            public StorageError(int status, string code)
            {
                Status = status;
                Code = code;
            }

            public int Status { get; }

            public string Code { get; }
        }
    }
}
