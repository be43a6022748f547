using Microsoft.SharePoint.Client;

namespace Cyledex.AX.Storage.SharePoint.Model
{
    /// <summary>
    /// The class represents a "url" type of field.
    /// </summary>
    /// <remarks>
    /// This class is part of the framework-provided SharePoint API, which allows clients to
    /// work with SharePoint objects such as lists, libraries, list items, fields, files and folders.
    /// Use it to work with files in SharePoint only if you are familiar with the SharePoint object model.
    /// </remarks>
    public class DocSharePointFieldUrlValue
    {
        /// <summary>
        /// The values are copied once, so later edits to this object do not reach the FieldUrlValue
        /// it was built from.
        /// </summary>
        internal DocSharePointFieldUrlValue(FieldUrlValue fieldValue)
        {
            Url = fieldValue.Url;
            Description = fieldValue.Description;
        }

        /// <summary>
        /// Gets or sets the url of the field. 
        /// </summary>
        /// <value>The url.</value>
        public string Url { get; set; }

        /// <summary>
        /// Gets or sets the description of the field.
        /// </summary>
        /// <value>The desription.</value>
        public string Description { get; set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance in the format <see cref="Url" />|<see cref="Description" />.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
		public override string ToString()
        {
            if (!string.IsNullOrWhiteSpace(Url) && !string.IsNullOrWhiteSpace(Description))
                return Url + "|" + Description;
            if (!string.IsNullOrWhiteSpace(Url))
                return Url + "|" + Description;
            // An empty or whitespace url gives an empty string even when a description is set, so
            // the description alone is never written back.
            return string.Empty;
        }     
    }
}
