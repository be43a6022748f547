/*
 * Resolved link target: URL, file path, page index or bookmark name.
 */
namespace Cyledex.Toolkit.Documents.Fields
{
	internal class HyperlinkInfo
	{
		public string Url { get; set; }

		public string FilePath { get; set; }

		public int? PageIndex { get; set; }

		public string BookmarkName { get; set; }
	}
}
