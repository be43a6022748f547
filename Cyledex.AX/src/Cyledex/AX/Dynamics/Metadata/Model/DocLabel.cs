using System.Linq;
using System.Text;

namespace Cyledex.AX.Dynamics.Metadata.Model
{
    /// <summary>
    /// Represents a label in an X++ label file.
    /// </summary>
    public class DocLabel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocLabel"/> class with the specified module, model, label file name, label file ID, language, label ID, label text, and optional description.
        /// </summary>
        public DocLabel(string module, string model, string labelFile, string labelFileId, string language, string labelId, string labelText, string description = null)
        {
            // Every argument is stored as given, with no null or format checks, so any member may
            // be null.
            Module        = module;
            Model         = model;
            LabelFile     = labelFile;
            LabelFileId   = labelFileId;
            Language      = language;
            LabelId       = labelId;
            LabelText     = labelText;
            Description   = description;
        }

        /// <summary>
        /// Gets or sets the module for the label.
        /// </summary>
        public string Module { get; set; }

        /// <summary>
        /// Gets or sets the model for the label.
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// Gets or sets the file containing the label.
        /// </summary>
        public string LabelFile { get; set; }

        /// <summary>
        /// Gets or sets the ID of the file containing the label.
        /// </summary>
        public string LabelFileId { get; set; }

        /// <summary>
        /// Gets or sets the language of the label.
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets the ID of the label.
        /// </summary>
        public string LabelId { get; set; }

        /// <summary>
        /// Gets or sets the text of the label.
        /// </summary>
        public string LabelText { get; set; }

        /// <summary>
        /// Gets or sets the description of the label.
        /// </summary>
        public string Description { get; set; }

        private static readonly System.Text.RegularExpressions.Regex LabelIdRegex = new(
            @"\A(?<LabelId>(?<AtSign>\@)(?<LabelFileId>[a-zA-Z][a-zA-Z][a-zA-Z])\d+)$",
            System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.CultureInvariant);

        /// <summary>
        /// Returns a LabelSearchId, which is a simpler and more reliable way to reference a label in X++ code and in the end-user application layer.
        /// </summary>
        public string ToLabelSearchID()
        {
            // The null or empty check runs first because Regex.IsMatch throws on a null input.
            if (!string.IsNullOrEmpty(LabelId) &&
                LabelIdRegex.IsMatch(LabelId))
            {
                // An identifier already in the at-sign, letters and digits form is returned
                // unchanged, since it carries its own file ID.
                return LabelId;
            }

            // Any other identifier is qualified with its file ID, so file "Fleet" and label
            // "Truck" give "@Fleet:Truck"; a null part becomes an empty string here.
            return "@" + LabelFileId + ":" + LabelId;
        }

        /// <summary>
        /// Returns a string that represents the current <see cref="DocLabel"/> instance.
        /// </summary>
        /// <returns>A string that represents the current <see cref="DocLabel"/> instance.</returns>
        public override string ToString() =>
            ToLabelSearchID() + "\t" +
            LabelId + "\t" +
            LabelText + "\t" +
            Description + "\t" +
            Language + "\t" +
            LabelFileId + "\t" +
            LabelFile + "\t" +
            Module + "\t" +
            Model;
    }

    /// <summary>
    /// Represents a collection of <see cref="DocLabel"/> objects.
    /// </summary>
    public class DocLabelCollection : System.Collections.Generic.List<DocLabel>
    {
        public DocLabelCollection()
        {
        }

        public DocLabelCollection(System.Collections.Generic.IEnumerable<DocLabel> labels) : base(labels)
        {
        }

        /// <summary>
        /// Gets the <see cref="DocLabel"/> with the specified index.
        /// </summary>
        /// <param name="index">The index of the label.</param>
        /// <returns>The label with the specified index.</returns>
        /// <exception cref="System.IndexOutOfRangeException">Thrown when the specified index is out of range.</exception>
        public DocLabel GetByIndex(int index)
        {
            // The bounds are checked here so that callers get an IndexOutOfRangeException with the
            // valid range, not the ArgumentOutOfRangeException the list indexer throws; on an
            // empty collection the message reads "between 0 and -1".
            if (index < 0 || index >= Count)
            {
                throw new System.IndexOutOfRangeException($"The specified index {index} is out of range. Valid indices are between 0 and {Count - 1}.");
            }

            return this[index];
        }

        /// <summary>
        /// Method to get <see cref="DocLabel"/> within the <see cref="DocLabelCollection"/>.
        /// </summary>
        /// <param name="labelId">The id of the label in the <see cref="DocLabelFile"/>.</param>
        /// <param name="language">The language of label in the <see cref="DocLabelFile"/>.</param>
        /// <returns><see cref="DocLabel"/> object with id equal to provided parameter value and corresponding language</returns>
        public DocLabel GetLabelById(string labelId, string language)
        {
            // Blank arguments return null rather than scanning, so a whitespace language never
            // matches.
            if (string.IsNullOrWhiteSpace(labelId) ||
                string.IsNullOrWhiteSpace(language))
            {
                return null;
            }

            // Only the first label whose ID and language both match, ignoring case, is returned,
            // so a duplicate in the same language is never reached; a label with a null ID or
            // language throws here.
            return this.FirstOrDefault(
                docLabel1 => docLabel1.LabelId.Equals(labelId, System.StringComparison.OrdinalIgnoreCase) &&
                             docLabel1.Language.Equals(language, System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns a string that represents the current <see cref="DocLabelCollection"/> instance.
        /// </summary>
        /// <returns>A string that represents the current <see cref="DocLabelCollection"/> instance.</returns>
        public override string ToString()
        {
            // The header columns follow the same order as the tab-separated fields in
            // DocLabel.ToString, so both must change together.
            var newLine = new StringBuilder("LabelSearchId\tLabelId\tLabelText\tDescription\tLanguage\tLabelFileId\tLabelFile\tModule\tModel");
            newLine.AppendLine();

            foreach (var docLabel in this)
            {
                newLine.AppendLine(docLabel.ToString());
            }

            return newLine.ToString();
        }
    }
}
