namespace Cyledex.Documents.ObjectModel.Fields
{
    /// <summary>
    /// Represents a <see cref="FormField"/> used to enter text or date or time.
    /// </summary>
    public class TextInput : FormField
    {
        string _text;

        /// <summary>
        /// Format has no explicit default here, unlike MaxLength and Type. For Date and Time inputs
        /// it controls both how the value is shown and how it is parsed.
        /// </summary>
        internal static readonly PropertyKey<string> FormatKey = CreateProperty((TextInput o) => o.Format);
        /// <summary>
        /// The default of -1 applies while no value has been set. Any code that enforces the limit
        /// has to treat -1 as its own case.
        /// </summary>
        internal static readonly PropertyKey<int> MaxLengthKey = CreateProperty((TextInput o) => o.MaxLength, -1);
        internal static readonly PropertyKey<string> TextKey = CreateProperty((TextInput o) => o.Text);
        /// <summary>
        /// The default is Text. Format only matters once Type is changed to Date or Time.
        /// </summary>
        internal static readonly PropertyKey<TextInputType> TypeKey = CreateProperty((TextInput o) => o.Type, TextInputType.Text);

        /// <summary>
        /// Initializes a new <see cref="TextInput"/> instance.
        /// </summary>
        public TextInput()
        {
        }

        /// <summary>
        /// Gets the format of the <see cref="TextInput"/> field.
        /// </summary>
        /// <remarks>
        /// For a <see cref="TextInput"/> with a <see cref="Type"/> property value equal to <see cref="TextInputType.Date"/> or <see cref="TextInputType.Time"/>, the
        /// <see cref="Format"/> property determines how the input value will be formatted and how will be parsed. For example, by default a date input with text "<strong>3/31/2014</strong>" will be formatted as
        /// "<strong>Monday, March 31, 2014</strong>" according to the <see cref="CultureInfo.InvariantCulture"/> format. Custom date formatting is available by specifying the desired format. Format
        /// patterns are the same as those supported by the <see cref="DateTime.ToString(string)"/> method. To quote data as is, enclose the string in single quotes, e. g. "<strong>MMM 'data to quote
        /// 'dd'-'HH'+'mmm</strong>".
        /// </remarks>
        public string Format
        {
            get
            {
                return GetValue(FormatKey);
            }
            set
            {
                SetValue(FormatKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the maximum character length of the value of the <see cref="TextInput"/> field.
        /// </summary>
        public int MaxLength
        {
            get
            {
                return GetValue(MaxLengthKey);
            }
            set
            {
                SetValue(MaxLengthKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the text in the <see cref="TextInput"/> field.
        /// </summary>
        /// <remarks>
        /// This property provides a value for the <see cref="TextInput"/> field, that is used when rendering the document. <br />
        /// As contrast, the <see cref="InputBase.DefaultValue"/> property determines the input value of the <see cref="InputBase"/> when it is first shown.
        /// </remarks>
        public string Text
        {
            get
            {
                return GetValue(TextKey);
            }
            set
            {
                SetValue(TextKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the type of input that is accepted by the <see cref="TextInput"/> field.
        /// </summary>
        public TextInputType Type
        {
            get
            {
                return GetValue(TypeKey);
            }
            set
            {
                SetValue(TypeKey, value);
            }
        }

        /// <summary>
        /// The custom tag is kept in a plain field instead of the property store. So it is not
        /// reached by GetValue, SetValue or anything that walks the registered properties.
        /// </summary>
        internal string GetCustomTag()
        {
            return _text;
        }

        /// <summary>
        /// Null is accepted and stored as is. The tag stays independent of Text: setting one never
        /// changes the other.
        /// </summary>
        internal void SetCustomTag(string text)
        {
            _text = text;
        }
    }
}
