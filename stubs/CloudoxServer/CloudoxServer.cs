// Small working replacement of the Cloudox storage service (the product's own server, not to be had here; the Word
// add-in's Cloudox.Server.Csom client talks to it). It serves a local folder on loopback at
// http://127.0.0.1:<free port>/CloudoxService/: GetStorageTree answers the folder tree (folders and files, numbered
// in a stable path order, the root being 1), GetFile?id=N the file with its content. Answers are the XML the client reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace Stubs
{
    public sealed class CloudoxServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _rootFolder;

        public CloudoxServer(string rootFolder)
        {
            _rootFolder = Path.GetFullPath(rootFolder);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            ServiceUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/CloudoxService/";
            probe.Stop();
            _listener.Prefixes.Add(ServiceUrl);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>The URL the client's CloudoxServiceUrl setting is pointed at.</summary>
        public string ServiceUrl { get; private set; }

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
                    XElement result;
                    var ids = Number();
                    switch (context.Request.Url.AbsolutePath)
                    {
                        case "/CloudoxService/GetStorageTree":
                            result = new XElement("FolderInfoResult", new XElement("Successful", "true"), Folder(_rootFolder, ids, "Entity"));
                            break;
                        case "/CloudoxService/GetFile":
                            int id;
                            int.TryParse(context.Request.QueryString["id"], out id);
                            var path = ids.FirstOrDefault(p => p.Value == id && File.Exists(p.Key)).Key;
                            result = path == null
                                ? new XElement("FileResult", new XElement("Successful", "false"), new XElement("ErrorMessage", "File " + id + " does not exist."))
                                : new XElement("FileResult", new XElement("Successful", "true"), new XElement("Entity", Identifier("Identifier", id),
                                    new XElement("Name", Path.GetFileName(path)), new XElement("Content", Convert.ToBase64String(File.ReadAllBytes(path)))));
                            break;
                        default:
                            response.StatusCode = 404;
                            continue;
                    }
                    var body = Encoding.UTF8.GetBytes(result.ToString());
                    response.ContentType = "text/xml; charset=utf-8";
                    response.OutputStream.Write(body, 0, body.Length);
                }
            }
        }

        /// <summary>Folders and files numbered in path order, the root folder first.</summary>
        private Dictionary<string, int> Number()
        {
            var paths = new[] { _rootFolder }.Concat(Directory.GetFileSystemEntries(_rootFolder, "*", SearchOption.AllDirectories).OrderBy(p => p, StringComparer.Ordinal));
            return paths.Select((p, i) => new { p, i }).ToDictionary(x => x.p, x => x.i + 1);
        }

        private static XElement Identifier(string name, int id) => new XElement(name, new XElement("Id", id));

        private static XElement Folder(string path, Dictionary<string, int> ids, string elementName)
        {
            var parent = Path.GetDirectoryName(path);
            return new XElement(elementName,
                Identifier("Identifier", ids[path]),
                parent != null && ids.ContainsKey(parent) ? Identifier("ParentFolderIdentifier", ids[parent]) : null,
                new XElement("Name", Path.GetFileName(path)),
                new XElement("SubFolders", Directory.GetDirectories(path).OrderBy(p => p, StringComparer.Ordinal).Select(d => Folder(d, ids, "FolderInfo"))),
                new XElement("Files", Directory.GetFiles(path).OrderBy(p => p, StringComparer.Ordinal).Select(f => new XElement("FileInfo", Identifier("Identifier", ids[f]), new XElement("Name", Path.GetFileName(f))))));
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
