namespace Cyledex.AX.Documents
{
    /// <summary>
    /// Class that defines additional options for saving a document to Html format.
    /// </summary>
    public class DocHtmlSaveOptions : DocSaveOptions
    {
        private DocHtmlSaveOptions() : base(DocSaveFormat.Html)
        {
        }

        /// <summary>
        /// Gets the default options for saving a document to Html format.
        /// </summary>
        /// <returns>An instance of <see cref="DocHtmlSaveOptions">DocHtmlSaveOptions</see> class with the default options for saving a document to Html format.</returns>
        public static DocHtmlSaveOptions SaveAsHtml()
        {
            // HTML has no extra settings; the options carry only what DocSaveOptions defines.
            return new DocHtmlSaveOptions();
        }
    }
}
