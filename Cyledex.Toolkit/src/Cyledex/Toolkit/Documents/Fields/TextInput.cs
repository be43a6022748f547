using System;

namespace Cyledex.Toolkit.Documents.Fields
{
    /// <summary>
    /// Represents a text input field.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class TextInput : FormField
    {
        /// <summary>
        /// Keys for the write-only text input settings held in the element's property storage.
        /// </summary>
        internal static readonly PropertyKey<string>			FormatProperty =
            new PropertyKey<string>(@"Format");

		internal static readonly PropertyKey<int>				MaxLengthProperty =
            new PropertyKey<int>(@"MaxLength");

		internal static readonly PropertyKey<string>			TextProperty =
            new PropertyKey<string>(@"Text");

		internal static readonly PropertyKey<TextInputType>	TypeProperty =
            new PropertyKey<TextInputType>(@"Type");

        /// <summary>
        /// Held outside property storage; read and written only through GetTextValue and
        /// SetTextValue.
        /// </summary>
        private string						mValueAutoListContent;

        /// <summary>
        /// Creates a new <see cref="TextInput"/> instance.
        /// </summary>
        public TextInput()
        {
        }

        /// <summary>
        /// Sets the format for the text.
        /// </summary>
        public string Format
        {
            get { return GetValue(FormatProperty); }
            set { this.SetValue(FormatProperty, value); }
        }

        /// <summary>
        /// Sets the maximum length of the text.
        /// </summary>
        public int MaxLength
        {
            get { return GetValue(MaxLengthProperty); }
            set { this.SetValue(MaxLengthProperty, value); }
        }

        /// <summary>
        /// Sets the text.
        /// </summary>
        public string Text
        {
            get { return GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Sets the type of the text input.
        /// </summary>
        public TextInputType Type
        {
            get { return GetValue(TypeProperty); }
            set { this.SetValue(TypeProperty, value); }
        }

        internal string GetTextValue()
        {
            return this.mValueAutoListContent;
        }

        /// <summary>
        /// Stores the value as given, with no check against MaxLength or Format.
        /// </summary>
        internal void SetTextValue(string value)
        {
            this.mValueAutoListContent = value;
        }
    }
}
