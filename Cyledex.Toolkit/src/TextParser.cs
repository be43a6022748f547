/// <summary>
/// Parses text into a ParseTree in two stages: Preprocess rewrites the input with regular
/// expressions, then the result is encoded as ASCII into a memory stream that a GrammarParser reads
/// through an InputScanner. The tree is stored only after the parser runs, so GetDocument returns
/// the last parsed tree and null before any Parse.
/// </summary>
internal sealed class TextParser
{
    private ParseTree document;
    private System.Collections.Generic.List<string> messages = new System.Collections.Generic.List<string>();
    public TextParser()
    {
    }
    private static readonly System.Text.RegularExpressions.Regex CleanupRegex = new System.Text.RegularExpressions.Regex(ResourceStrings2.DecodeString(1197323166), System.Text.RegularExpressions.RegexOptions.Compiled);
    private static readonly System.Text.RegularExpressions.Regex BlockRegex = new System.Text.RegularExpressions.Regex(ResourceStrings2.DecodeString(1197323259), System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
    public ParseTree Parse(string text)
    {
        text = Preprocess(text);
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        // ASCII encoding turns each character above U+007F into '?', so "é" reaches the scanner as
        // a single 0x3F byte.
        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(text);
        stream.Write(bytes, 0, bytes.Length);
        try
        {
            return ParseStream(stream);
        }
        catch (ParseException e)
        {
            // Appends the preprocessed text to the message, so the error shows the input as the
            // grammar saw it after rewriting, not what the caller passed.
            throw new ParseException(e.Message + ResourceStrings2.DecodeString(1197323231) + text);
        }
    }
    public string Preprocess(string text)
    {
        text = CleanupRegex.Replace(text, ResourceStrings2.DecodeString(1197323052));
        text = text.Replace(ResourceStrings2.DecodeString(1197323068), string.Empty);
        // Each match is rebuilt from its first group plus the trimmed second group, wrapped in two
        // decoded delimiters; content holding the decoded marker is kept as is, otherwise its
        // slashes become spaces before one more regex replace.
        text = BlockRegex.Replace(text, new System.Text.RegularExpressions.MatchEvaluator((System.Text.RegularExpressions.Match match) =>
        {
            string prefix = match.Groups[1].Value;
            string content = match.Groups[2].Value.Trim();
            if (!content.Contains(ResourceStrings2.DecodeString(1197406652)))
            {
                content = content.Replace('/', ' ');
                content = System.Text.RegularExpressions.Regex.Replace(content, ResourceStrings2.DecodeString(1197323136), ResourceStrings2.DecodeString(1197406310));
            }
            return prefix + ResourceStrings2.DecodeString(1197405404) + content + ResourceStrings2.DecodeString(1197405396);
        }
        ));
        return text;
    }
    private ParseTree ParseStream(System.IO.Stream input)
    {
        GrammarParser parser = new GrammarParser(new InputScanner(input));
        parser.Run();
        document = parser.Result;
        return document;
    }
    public ParseTree GetDocument()
    {
        return document;
    }
    public System.Collections.Generic.List<string> GetMessages()
    {
        return messages;
    }
}
