using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Base of the elements holding a string value.
    /// </summary>
    [ComVisible(true)]
    public abstract class TextBase : Element
    {
        private static readonly PropertyKey<string> ValueKey = new PropertyKey<string>("Value", string.Empty);

        protected TextBase(string value)
        {
            Value = value;
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string Value
        {
            get { return GetValue(ValueKey); }
            set { SetValue(ValueKey, value ?? string.Empty); }
        }

        public override string ToString()
        {
            return Value;
        }
    }

    /// <summary>
    /// A piece of text within a <see cref="Run"/>.
    /// </summary>
    [ComVisible(true)]
    public class Text : TextBase
    {
        public Text()
            : base(string.Empty)
        {
        }

        public Text(string value)
            : base(value)
        {
        }
    }
}
