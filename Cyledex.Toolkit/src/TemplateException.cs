/// <summary>
/// Exception whose message is the given text inserted into a decoded format string.
/// </summary>
internal sealed class TemplateException : System.Exception
{
    public TemplateException(string message) : base(string.Format(ResourceStrings2.DecodeString(1197329007), message))
    {
    }
}
