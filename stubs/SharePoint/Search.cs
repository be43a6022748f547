// Replacement for the SharePoint client object model (CSOM): search. A KeywordQuery's KQL text (property
// restrictions with : = <> >= <=, AND, OR, - and parentheses) is evaluated over the site itself and the
// files and folders in its libraries; rows carry the managed properties SharePoint search returns.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.SharePoint.Client.Search.Query
{
    public enum SortDirection
    {
        Ascending,
        Descending,
        FQLFormula
    }

    public class SortCollection : List<KeyValuePair<string, SortDirection>>
    {
        public void Add(string strProperty, SortDirection direction) => Add(new KeyValuePair<string, SortDirection>(strProperty, direction));
    }

    public class KeywordQuery : Query
    {
        public KeywordQuery(ClientRuntimeContext context)
            : base(context)
        {
        }

        public string QueryText { get; set; }
        public int StartRow { get; set; }
        public int RowLimit { get; set; } = 10;
        public int RowsPerPage { get; set; }
        public bool EnableStemming { get; set; }
        public bool TrimDuplicates { get; set; }
        public bool EnableSorting { get; set; }
        public int Timeout { get; set; }
        public SortCollection SortList { get; } = new SortCollection();
        public List<string> SelectProperties { get; } = new List<string>();
    }

    public class ResultTable
    {
        public string TableType { get; internal set; }
        public int TotalRows { get; internal set; }
        public IEnumerable<IDictionary<string, object>> ResultRows { get; internal set; }
        public IDictionary<string, object> Properties { get; internal set; }
    }

    public class ResultTableCollection : List<ResultTable>
    {
    }

    public class SearchExecutor : ClientObject
    {
        public SearchExecutor(ClientRuntimeContext context)
            : base(context)
        {
        }

        public ClientResult<ResultTableCollection> ExecuteQuery(Query query)
        {
            var result = new ClientResult<ResultTableCollection>();
            Context.Enqueue(() =>
            {
                var keyword = (KeywordQuery)query;
                var matching = Rows().Where(new Kql(keyword.QueryText).Matches).ToList();
                foreach (var sort in keyword.SortList.AsEnumerable().Reverse())
                {
                    matching = (sort.Value == SortDirection.Descending
                        ? matching.OrderByDescending(r => Convert.ToString(Value(r, sort.Key), CultureInfo.InvariantCulture), StringComparer.OrdinalIgnoreCase)
                        : matching.OrderBy(r => Convert.ToString(Value(r, sort.Key), CultureInfo.InvariantCulture), StringComparer.OrdinalIgnoreCase)).ToList();
                }

                result.Value = new ResultTableCollection
                {
                    new ResultTable
                    {
                        TableType = "RelevantResults",
                        TotalRows = matching.Count,
                        ResultRows = matching.Skip(keyword.StartRow).Take(keyword.RowLimit).ToList(),
                        Properties = new Dictionary<string, object> { ["StartRecord"] = keyword.StartRow }
                    }
                };
            });
            return result;
        }

        private IEnumerable<IDictionary<string, object>> Rows()
        {
            LocalSite site = Context.Site;
            string host = site.Url.GetLeftPart(UriPartial.Authority);
            yield return new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
            {
                ["contentClass"] = "STS_Site", ["WebTemplate"] = "STS", ["Title"] = Path.GetFileName(site.Folder), ["Description"] = "",
                ["Path"] = site.Url.AbsoluteUri.TrimEnd('/'), ["SiteId"] = LocalSite.NameId(site.ServerRelativeUrl).ToString(),
                ["WebId"] = LocalSite.NameId(site.ServerRelativeUrl).ToString(), ["IsContainer"] = true
            };
            foreach (string entry in Directory.GetFileSystemEntries(site.Folder, "*", SearchOption.AllDirectories))
            {
                string url = site.ServerRelative(entry);
                if (url.Split('/').Any(LocalSite.IsHidden) || site.LibraryOf(url) == url)
                    continue;
                bool folder = Directory.Exists(entry);
                string parent = url.Substring(0, url.LastIndexOf('/'));
                yield return new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
                {
                    ["contentClass"] = "STS_ListItem_DocumentLibrary", ["UniqueId"] = site.Item(url).UniqueId.ToString(), ["ParentId"] = site.Item(parent).UniqueId.ToString(),
                    ["Title"] = Path.GetFileNameWithoutExtension(entry), ["Filename"] = Path.GetFileName(entry), ["FileExtension"] = folder ? "" : Path.GetExtension(entry).TrimStart('.'),
                    ["Size"] = folder ? 0L : new FileInfo(entry).Length, ["Path"] = host + url, ["ParentLink"] = host + parent, ["IsContainer"] = folder,
                    ["Created"] = site.Item(url).Created, ["LastModifiedTime"] = folder ? Directory.GetLastWriteTimeUtc(entry) : System.IO.File.GetLastWriteTimeUtc(entry)
                };
            }
        }

        internal static object Value(IDictionary<string, object> row, string property) => row.TryGetValue(property, out object value) ? value : null;

        /// <summary>A KQL expression over one row.</summary>
        private sealed class Kql
        {
            private readonly List<string> _tokens;
            private int _next;
            private IDictionary<string, object> _row;

            public Kql(string text)
            {
                _tokens = Regex.Matches(text ?? "", @"\(|\)|-(?=\w)|[\w.]+(?:<>|>=|<=|[:=<>])(?:""[^""]*""|[^\s()]+)|\S+").Cast<Match>().Select(m => m.Value).ToList();
            }

            public bool Matches(IDictionary<string, object> row)
            {
                _row = row;
                _next = 0;
                return _tokens.Count == 0 || Or();
            }

            private bool Or()
            {
                bool result = And();
                while (Peek("OR"))
                {
                    _next++;
                    result |= And();
                }

                return result;
            }

            private bool And()
            {
                bool result = Term();
                while (Peek("AND"))
                {
                    _next++;
                    result &= Term();
                }

                return result;
            }

            private bool Term()
            {
                string token = _tokens[_next++];
                if (token == "-")
                    return !Term();
                if (token == "(")
                {
                    bool inner = Or();
                    _next++;
                    return inner;
                }

                Match restriction = Regex.Match(token, @"^([\w.]+)(<>|>=|<=|[:=<>])""?(.*?)""?$");
                return restriction.Success && Compare(Value(_row, restriction.Groups[1].Value), restriction.Groups[2].Value, restriction.Groups[3].Value);
            }

            private bool Peek(string word) => _next < _tokens.Count && _tokens[_next] == word;

            private static bool Compare(object value, string op, string wanted)
            {
                if (value == null)
                    return op == "<>";
                string text = value is DateTime date ? date.ToString("o") : Convert.ToString(value, CultureInfo.InvariantCulture);
                if (op == ":")
                    return Regex.IsMatch(text, "^" + Regex.Escape(wanted).Replace(@"\*", ".*") + (wanted.EndsWith("/") ? "" : "(\\b|$)"), RegexOptions.IgnoreCase);
                if (op == "=")
                    return string.Equals(text, wanted, StringComparison.OrdinalIgnoreCase);
                if (op == "<>")
                    return !string.Equals(text, wanted, StringComparison.OrdinalIgnoreCase);
                int order = value is DateTime at && DateTime.TryParse(wanted, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out DateTime bound)
                    ? at.CompareTo(bound)
                    : string.Compare(text, wanted, StringComparison.OrdinalIgnoreCase);
                return op == ">=" ? order >= 0 : op == "<=" ? order <= 0 : op == ">" ? order > 0 : order < 0;
            }
        }
    }

    public abstract class Query : ClientObject
    {
        protected Query(ClientRuntimeContext context)
            : base(context)
        {
        }
    }
}
