using System.Collections.Generic;
using System.Globalization;

namespace Cyledex.Word.AddIn.Model.Data
{
    /// <summary>
    /// A wrapper class for an AutomationExtensions.Label model object
    /// </summary>
    public class AxLabel
    {
        /// <summary>
        /// Keyed by culture, so a label holds at most one text per language.
        /// </summary>
        private Dictionary<CultureInfo, AxLabelText> _languageToTexts = new Dictionary<CultureInfo, AxLabelText>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="code">Label code</param>
        /// <param name="name">Label name</param>
        /// <param name="section">Section name (if any, otherwise null)</param>
        /// <param name="texts">List of all label texts</param>
        public AxLabel(string code, string name, string section, List<AxLabelText> texts)
        {
            Code = code;
            Name = name;
            Section = section;

            // Only the first text for each language is kept; later texts with a language already
            // present are skipped, so duplicates never throw. A null texts list throws here.
            for (int i = 0; i < texts.Count; i++)
            {
                if (!_languageToTexts.ContainsKey(texts[i].Language))
                {
                    _languageToTexts.Add(texts[i].Language, texts[i]);
                }
            }
        }

        /// <summary>
        /// Label code. Unique within the current <see cref="Model.AddIn.Document"/>
        /// </summary>
        public string Code { get; private set; }

        /// <summary>
        /// Label name
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Label section if any. Otherwise - null
        /// </summary>
        public string Section { get; private set; }

		/// <summary>
        /// List of texts for for this label for various languages.
        /// </summary>
        public Dictionary<CultureInfo, AxLabelText> LanguageToTexts
        {
            get { return _languageToTexts; }
        }
    }


    /// <summary>
    /// A wrapper class for a label text for a certain language
    /// </summary>
    public class AxLabelText
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="language">Language identifier for this text value</param>
        /// <param name="value">Text value</param>
        public AxLabelText(CultureInfo language, string value)
        {
            // Both values are fixed after construction; the setters are private.
            Language = language;
            Value = value;
        }

        /// <summary>
        /// Language identifier for this text value
        /// </summary>
        public CultureInfo Language { get; private set; }

        /// <summary>
        /// Text value
        /// </summary>
        public string Value { get; private set; }
    }
}
