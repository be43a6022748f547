namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Options for loading a document: the type picks the reader.
    /// </summary>
    public abstract class LoadOptions
    {
        public static WordLoadOptions Word { get { return new WordLoadOptions(); } }

        public static HtmlLoadOptions Html { get { return new HtmlLoadOptions(); } }
    }

    public class WordLoadOptions : LoadOptions
    {
    }

    public class HtmlLoadOptions : LoadOptions
    {
    }
}
