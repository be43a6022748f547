using System;

/// <summary>
/// Segment whose value is the text between the opening and the closing tag
/// </summary>
internal sealed class ValueNode : NodeBase
{
    private string _value;

    internal ValueNode(TemplateDocument2 context)
        : base(context, NodeOrigin.Instruction)
    {
    }

    public string GetValue()
    {
        if (_value == null)
        {
            // Drops openTag from the front, and closeTag plus one more character from the end.
            // Example: for 12 characters of text with 2-character tags, 7 characters from index 2
            // are kept, so the last 3 are dropped. Text shorter than both tags plus one makes
            // Substring throw.
            _value = Text().Substring(Context.openTag.Length, Text().Length - Context.closeTag.Length - Context.openTag.Length - 1).Trim();
            // Only the first character is replaced by the line prefix, so the marker tested here
            // is treated as one character long.
            if (_value.StartsWith(StringResources.GetString(-1953223129)))
            {
                _value = Context.linePrefix + _value.Substring(1, _value.Length - 1);
            }
        }
        return _value;
    }

    /// <summary>
    /// Passing null makes the next GetValue compute the value from the text again.
    /// </summary>
    public void SetValue(string value)
    {
        _value = value;
    }
}
