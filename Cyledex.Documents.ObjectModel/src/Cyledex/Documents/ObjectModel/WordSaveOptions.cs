#pragma warning disable 1591

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Provides an access to the supported parameters (save options) of the saving operations for saving a <see cref="TextDocument"/> in an external format. These options specify the exact way of rendering, e.g. whether content controls should be rendered as content controls or just as their visual representation.
    /// </summary>
    public class WordSaveOptions : SaveOptions
    {
        /// <summary>
        /// This type adds nothing to SaveOptions. Its distinct type lets a save call tell Word
        /// options apart from XPS options.
        /// </summary>
        public WordSaveOptions()
        {
        }
    }
}
#pragma warning restore 1591
