/*
 * Holds a code and its text. Both are set once by the constructor and are only exposed through
 * read-only properties.
 */
namespace Cyledex.DynamicsAx
{
    class Label
    {
        string _code;
        string _text;

        public Label(string code, string text)
        {
            _code = code;
            _text = text;
        }
        
        public string Code
        {
            get
            {
                return _code;
            }
        }

        public string Text
        {
            get
            {
                return _text;
            }
        }
    }
}
