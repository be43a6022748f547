// Replacement for the SharePoint client object model (CSOM): the client runtime. Requests are queued as
// in CSOM and run by ExecuteQuery against a site kept in a local folder (see LocalSite). Each
// ExecuteQuery builds the web request CSOM would send and raises ExecutingWebRequest, so credentials
// put their token on it; when the setting CYLEDEX_SHAREPOINT_TOKEN is set, a request without that
// bearer token is refused as unauthorized. A REST request (/_api/) goes to the loopback server in Rest.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;

namespace Microsoft.SharePoint.Client
{
    public class ClientRuntimeContext : IDisposable
    {
        private readonly List<Action> _pending = new List<Action>();

        public ClientRuntimeContext(string webFullUrl)
        {
            Url = webFullUrl.TrimEnd('/');
            Site = LocalSite.Open(new Uri(Url));
        }

        public string Url { get; }

        public int RequestTimeout { get; set; }

        public ICredentials Credentials { get; set; }

        public WebRequestExecutorFactory WebRequestExecutorFactory { get; set; } = new WebRequestExecutorFactory();

        public event EventHandler<WebRequestEventArgs> ExecutingWebRequest;

        public bool HasPendingRequest => _pending.Count > 0;

        internal LocalSite Site { get; }

        /// <summary>
        /// Queues a check that the object exists (its properties are read from the site at once).
        /// </summary>
        public void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals) where T : ClientObject =>
            _pending.Add(clientObject.EnsureExists);

        public IEnumerable<T> LoadQuery<T>(IQueryable<T> query) where T : ClientObject
        {
            var result = new List<T>();
            _pending.Add(() => result.AddRange(query.ToList()));
            return result;
        }

        internal void Enqueue(Action action) => _pending.Add(action);

        public virtual void ExecuteQuery()
        {
            var executor = WebRequestExecutorFactory.CreateWebRequestExecutor(this, Url + "/_vti_bin/client.svc/ProcessQuery");
            ExecutingWebRequest?.Invoke(this, new WebRequestEventArgs(executor));
            List<Action> actions = _pending.ToList();
            _pending.Clear();
            Site.Authorize(executor.RequestHeaders["Authorization"] ?? executor.WebRequest.Headers["Authorization"]);
            foreach (Action action in actions)
                action();
        }

        /// <summary>
        /// Sends a request captured from a throttled attempt again.
        /// </summary>
        public void RetryQuery(ClientRequest request) => ExecuteQuery();

        public static void SetupRequestCredential(ClientRuntimeContext context, HttpWebRequest request) => request.Credentials = context.Credentials;

        public void Dispose()
        {
        }
    }

    public class ClientContext : ClientRuntimeContext
    {
        public ClientContext(string webFullUrl)
            : base(webFullUrl)
        {
            Web = new Web(this);
        }

        public ClientContext(Uri webFullUrl)
            : this(webFullUrl.AbsoluteUri)
        {
        }

        public Web Web { get; }

        public bool DisableReturnValueCache { get; set; }
    }

    public abstract class ClientObject
    {
        protected ClientObject(ClientRuntimeContext context)
        {
            Context = context;
        }

        public ClientRuntimeContext Context { get; }

        /// <summary>
        /// The properties are read from the site when asked, so every one is available.
        /// </summary>
        public bool? ServerObjectIsNull => false;

        public bool IsPropertyAvailable(string propertyName) => true;

        public bool IsObjectPropertyInstantiated(string propertyName) => true;

        internal virtual void EnsureExists()
        {
        }
    }

    /// <summary>
    /// A collection read from the site when it is enumerated.
    /// </summary>
    public abstract class ClientObjectCollection<T> : ClientObject, IEnumerable<T> where T : ClientObject
    {
        protected ClientObjectCollection(ClientRuntimeContext context)
            : base(context)
        {
        }

        protected abstract IEnumerable<T> Items();

        public int Count => Items().Count();

        public T this[int index] => Items().ElementAt(index);

        public IQueryable<T> Include(params Expression<Func<T, object>>[] retrievals) => Items().AsQueryable();

        public IEnumerator<T> GetEnumerator() => Items().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ClientResult<T>
    {
        public T Value { get; internal set; }
    }

    public class ClientRequest
    {
    }

    public class ClientRequestWrapper
    {
        public ClientRequest Value { get; set; }
    }

    public class ServerException : Exception
    {
        public ServerException(string message, string serverErrorTypeName)
            : base(message)
        {
            ServerErrorTypeName = serverErrorTypeName;
        }

        public string ServerErrorTypeName { get; }

        internal static ServerException NotFound(string url) =>
            new ServerException($"File Not Found: {url}", "System.IO.FileNotFoundException");
    }

    public class ServerUnauthorizedAccessException : ServerException
    {
        public ServerUnauthorizedAccessException(string message)
            : base(message, "System.UnauthorizedAccessException")
        {
        }
    }

    public class WebRequestEventArgs : EventArgs
    {
        public WebRequestEventArgs(WebRequestExecutor executor)
        {
            WebRequestExecutor = executor;
        }

        public WebRequestExecutor WebRequestExecutor { get; }
    }

    /// <summary>
    /// The HTTP request of one CSOM call; RequestHeaders are the request's own headers.
    /// </summary>
    public class WebRequestExecutor
    {
        internal WebRequestExecutor(string url)
        {
            var uri = new Uri(url);
            WebRequest = uri.AbsolutePath.IndexOf("/_api/", StringComparison.OrdinalIgnoreCase) >= 0
                ? LocalRestServer.Create(uri)
                : (HttpWebRequest)System.Net.WebRequest.Create(url);
        }

        public HttpWebRequest WebRequest { get; }

        public WebHeaderCollection RequestHeaders => WebRequest.Headers;

        public string RequestMethod
        {
            get => WebRequest.Method;
            set => WebRequest.Method = value;
        }
    }

    public class WebRequestExecutorFactory
    {
        public virtual WebRequestExecutor CreateWebRequestExecutor(ClientRuntimeContext context, string requestUrl) => new WebRequestExecutor(requestUrl);
    }

    public sealed class ResourcePath
    {
        private ResourcePath(string decodedUrl)
        {
            DecodedUrl = decodedUrl;
        }

        public string DecodedUrl { get; }

        public static ResourcePath FromDecodedUrl(string decodedUrl) => new ResourcePath(decodedUrl);
    }

    public enum CheckOutType
    {
        Online,
        Offline,
        None
    }

    public enum CheckinType
    {
        MinorCheckIn,
        MajorCheckIn,
        OverwriteCheckIn
    }

    [Flags]
    public enum MoveOperations
    {
        None = 0,
        Overwrite = 1,
        AllowBrokenThickets = 2,
        BypassApprovePermission = 4,
        RetainEditorAndModifiedOnMove = 8
    }

    public enum FileSystemObjectType
    {
        Invalid = -1,
        File = 0,
        Folder = 1,
        Web = 2
    }

    public enum ListTemplateType
    {
        DocumentLibrary = 101,
        PictureLibrary = 109,
        MySiteDocumentLibrary = 700,
        AssetLibrary = 851
    }
}

namespace Microsoft.SharePoint.Client
{
    public class ClientRequestException : Exception
    {
        public ClientRequestException(string message)
            : base(message)
        {
        }
    }
}
