using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Represents the options for loading a Word document.
    /// </summary>
    [ComVisible(true)]
    public abstract class LoadOptions
    {
        /// <summary>
        /// Returns an instance of <see cref="WordLoadOptions"/>.
        /// </summary>
        public static WordLoadOptions Word => new WordLoadOptions();

        /// <summary>
        /// Returns an instance of <see cref="HtmlLoadOptions"/>.
        /// </summary>
        public static HtmlLoadOptions Html => new HtmlLoadOptions();
    }
}

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Options for loading a Word (DOCX) document.
    /// </summary>
    [ComVisible(true)]
    public sealed class WordLoadOptions : LoadOptions
    {
    }

    /// <summary>
    /// Options for loading an HTML document.
    /// </summary>
    [ComVisible(true)]
    public sealed class HtmlLoadOptions : LoadOptions
    {
    }
}
