/*
 * Turns a multipart HTTP response stream into one item per part, each holding that part's status
 * code, headers and body text. MultipartParser does the work in its constructor: ParseStream reads
 * the stream line by line and cuts it into chunks at each boundary line. AddItem then turns each
 * chunk into a MultiPartItem and appends it to Items, so Items is complete as soon as construction
 * returns. SPSingleFolder wraps one SPFolder for data-contract serialization under the member name
 * "d".
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Web;
using Microsoft.Dynamics.Platform.Integration.SharePoint;

namespace Cyledex.AX.Storage.SharePoint.Old
{
    /// <summary>
    /// MultiPartItem.
    /// </summary>
    [Obsolete("The SharePoint implementation is obsolete. Please use Cyledex.AX.Storage.SharePoint.DocSharePointProxy and related object model.")]
    public class MultiPartItem
    {
        private HttpStatusCode _statusCode;
        private string _contentEncoding;
        private readonly WebHeaderCollection _headers;
        private string _content;

        /// <summary>
        /// Actualizes an instance of <see cref="MultiPartItem"/>.
        /// </summary>
        public MultiPartItem()
        {
            // The collection is created once and exposed read-only, so AddItem fills headers on
            // this same instance.
            _headers = new WebHeaderCollection();
            // Defaults to 501 until AddItem reads the part's status line, so a part whose status
            // was never parsed reports NotImplemented.
            StatusCode = HttpStatusCode.NotImplemented;
        }

        /// <summary>
        /// StatusDescription.
        /// </summary>
        public string StatusDescription => HttpWorkerRequest.GetStatusDescription((int) StatusCode);

        /// <summary>
        /// StatusCode.
        /// </summary>
        public HttpStatusCode StatusCode
        {
            get { return _statusCode; }
            set { _statusCode = value; }
        }

        /// <summary>
        /// ContentType.
        /// </summary>
        public string ContentType => Headers[HttpRequestHeader.ContentType];

        /// <summary>
        /// ContentEncoding.
        /// </summary>
        public string ContentEncoding
        {
            get
            {
                // The value is cached after the first lookup; a null result is not cached, so the
                // lookup runs again on each read.
                if (!string.IsNullOrEmpty(_contentEncoding))
                {
                    return _contentEncoding;
                }
                string data = Headers[HttpRequestHeader.ContentEncoding];

                // Without a Content-Encoding header, the charset is taken from Content-Type, e.g.
                // "application/json; charset=utf-8" splits into "application/json" and
                // "charset=utf-8", giving "utf-8".
                if (string.IsNullOrEmpty(data))
                {
                    string contentType = Headers[HttpRequestHeader.ContentType];
                    data = null;

                    // A missing Content-Type yields an empty array, so the loop is skipped and
                    // null is returned.
                    foreach (string item in contentType?.Split(';') ?? new string[0])
                    {
                        string part = item.Trim();
                        if (part.StartsWith("charset", StringComparison.InvariantCultureIgnoreCase))
                        {
                            data = part.Split('=')[1].Trim();
                            break;
                        }
                    }
                }
                _contentEncoding = data;

                return data;
            }
        }

        /// <summary>
        /// Headers.
        /// </summary>
        public WebHeaderCollection Headers => _headers;

        /// <summary>
        /// ContentLength.
        /// </summary>
        public long ContentLength => !string.IsNullOrEmpty(Content) ? Content.Length : 0;

        /// <summary>
        /// Content.
        /// </summary>
        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }
    }

    /// <summary>
    /// MultipartParser.
    /// </summary>
    [Obsolete("The SharePoint implementation is obsolete. Please use Cyledex.AX.Storage.SharePoint.DocSharePointProxy and related object model.")]
    public class MultipartParser
    {
        /// <summary>
        /// Filled only during construction, in the order parts appear in the stream.
        /// </summary>
        private readonly List<MultiPartItem> _items = new List<MultiPartItem>();
        private readonly Stream _inputStream;
        private readonly string _messageBoundary;
        private readonly Encoding _encoding;

        /// <summary>
        /// Actualizes an instance of <see cref="MultipartParser"/> class.
        /// </summary>
        /// <param name="inputStream"></param>
        /// <param name="messageBoundary"></param>
        /// <param name="encoding"></param>
        public MultipartParser(Stream inputStream, string messageBoundary, Encoding encoding)
        {
            _inputStream = inputStream;
            _messageBoundary = messageBoundary;
            _encoding = encoding;
            if (inputStream == null)
            {
                throw new ArgumentNullException("Argument inputStream should not be null.");
            }
            if (string.IsNullOrWhiteSpace(messageBoundary))
            {
                throw new ArgumentException("Argument messageBoundary should not be null or empty.");
            }
            // Parsing runs eagerly here, so a malformed part throws FormatException from the
            // constructor.
            ParseStream();
        }

        /// <summary>
        /// Items.
        /// </summary>
        public List<MultiPartItem> Items => _items;

        /// <summary>
        /// InputStream.
        /// </summary>
        public Stream InputStream => _inputStream;

        /// <summary>
        /// MessageBoundary.
        /// </summary>
        public string MessageBoundary => _messageBoundary;

        /// <summary>
        /// Encoding.
        /// </summary>
        public Encoding Encoding => _encoding;

        // Parse the stream. 
        private void ParseStream()
        {
            List<string> tempLines = new List<string>();

            // Disposing the StreamReader also closes the input stream, so the caller cannot read
            // it again after construction.
            using (StreamReader reader = new StreamReader(InputStream, Encoding))
            {
                string line = "";

                while ((line = reader.ReadLine()) != null)
                {
                    // The match is case-insensitive and only needs to occur anywhere in the line,
                    // so the closing "--boundary--" line also ends the last part.
                    if (line.IndexOf("--" + MessageBoundary, StringComparison.InvariantCultureIgnoreCase) >= 0)
                    {
                        // Consecutive boundary lines produce no empty items, because nothing is
                        // collected between them.
                        if (tempLines.Count > 0)
                        {
                            AddItem(tempLines);

                            tempLines.Clear();
                        }
                    }
                    else
                    {
                        tempLines.Add(line);
                    }
                }
            }
        }

        // Adds the new item. 
        private void AddItem(List<string> lines)
        {
            MultiPartItem item = new MultiPartItem();
            StringBuilder builder = new StringBuilder();
            bool parseHeader = true;
            bool parseContents = false;

            // A null list makes the comparison false, so no lines are read and an item with empty
            // content is still added.
            for (int counter = 0; counter < lines?.Count; counter++)
            {
                if (counter <= 2)
                {
                    continue;
                }

                if (counter == 3)
                {
                    try
                    {
                        // Characters 9 to 11 of "HTTP/1.1 200 OK" are "200"; a short or
                        // non-numeric line surfaces as FormatException.
                        item.StatusCode = (HttpStatusCode) Convert.ToInt32(lines[counter].Substring(9, 3));
                    }
                    catch
                    {
                        throw new FormatException("Message is malformed. Can not read HTTP status code");
                    }
                    continue;
                }

                // The first blank line after the status line switches from header parsing to body
                // collection, and it stays switched for the rest of the chunk.
                if (string.IsNullOrWhiteSpace(lines[counter]))
                {
                    parseHeader = false;
                    parseContents = true;
                    continue;
                }

                if (parseHeader)
                {
                    string[] headerParts = lines[counter].Split(new[] {':'}, 2);

                    try
                    {
                        if (headerParts != null)
                        {
                            // A line without a colon has no second element; the resulting
                            // exception is turned into FormatException naming that line.
                            item.Headers.Add(headerParts[0], headerParts[1]);
                        }
                    }
                    catch
                    {
                        throw new FormatException("Message is malformed. Can not read header '" + lines[counter] +
                                                  "'.");
                    }
                }

                // Each body line is re-joined with AppendLine, so Content ends with a newline
                // whenever the body is not empty.
                if (parseContents)
                {
                    builder.AppendLine(lines[counter]);
                }
            }
            // ContentLength is later taken from this string, so it counts characters, not bytes.
            item.Content = builder.ToString();
            Items.Add(item);
        }
    }

    /// <summary>
    /// SPSingleFolder.
    /// </summary>
    [DataContract, Obsolete("The SharePoint implementation is obsolete. Please use Cyledex.AX.Storage.SharePoint.DocSharePointProxy and related object model.")]
    public class SPSingleFolder
    {
        /// <summary>
        /// Serialized as the "d" member, so JSON with a single "d" object maps onto this folder.
        /// </summary>
        private SPFolder _folder;

        /// <summary>
        /// Foder.
        /// </summary>
        [DataMember(Name = "d")]
        public SPFolder Folder
        {
            get { return _folder; }
            set { _folder = value; }
        }
    }
}
