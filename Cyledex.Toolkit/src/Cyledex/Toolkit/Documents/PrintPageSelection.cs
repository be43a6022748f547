using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// A range of pages, numbered from 1, to print or save.
    /// </summary>
    [ComVisible(true)]
    public sealed class PrintPageSelection
    {
        private readonly int _fromPage;
        private readonly int _toPage;

        public PrintPageSelection(int fromPage, int toPage)
        {
            _fromPage = fromPage;
            _toPage = toPage;
        }

        /// <summary>
        /// One flag per laid-out page of the document: true for the pages in the range.
        /// </summary>
        internal bool[] GetSelectedPages(Document document, int pageCount)
        {
            bool[] selected = new bool[pageCount];
            for (int i = 0; i < pageCount; i++)
                selected[i] = i + 1 >= _fromPage && i + 1 <= _toPage;
            return selected;
        }
    }
}
