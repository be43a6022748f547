using System.Collections.Generic;

namespace Cyledex.AX.Documents.Pdf.Properties
{
    /// <summary>
    /// Represents the metadata and custom properties a portable document format (.pdf) document.
    /// </summary>
    public interface IDocPdfProperties
    {
        /// <summary>
        /// Gets or sets the author of the object that this interface represents.
        /// </summary>
        string Author { get; set; }

        /// <summary>
        /// Gets or sets the subject of the object that this interface represents.
        /// </summary>
        string Subject { get; set; }

        /// <summary>
        /// Gets or sets the title of the object that this interface represents.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Gets or sets the application that created the original of the object that this interface represents.
        /// </summary>
        string Creator { get; set; }

        /// <summary>
        /// Gets or sets the application that converted the object that this interface represents to portable document format (.pdf).
        /// </summary>
        string Producer { get; set; }

        /// <summary>
        /// Gets or sets the keywords of the object that this interface represents.
        /// </summary>
        string Keywords { get; set; }

        /// <summary>
        /// Gets the custom properties of the object that this interface represents.
        /// </summary>
        IList<DocPdfCustomProperty> CustomProperties { get; }

        /// <summary>
        /// Adds a custom property with name <paramref name="name"/> and value <paramref name="value"/>.
        /// </summary>
        void AddCustomProperty(string name, string value);

        /// <summary>
        /// Removes all custom properties of the object that this interface represents.
        /// </summary>
        void ClearCustomProperties();
    }
}
