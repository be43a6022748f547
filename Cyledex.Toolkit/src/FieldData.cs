/*
 * Splits a loaded text into alternating plain and marked sections and renders them back as a
 * listing. Every Load overload funnels into Load(TextReader), which clears headings and
 * annotations, remembers the reader's encoding when it is a StreamReader, reads the whole text
 * into content and runs Parse. Parse walks the text one character at a time, switching state at
 * StartMarker and EndMarker and starting a new token at each switch, with line and column kept by
 * Advance. ToText walks Sections, writing each text item's target or a numbered placeholder for
 * each BLOB item.
 */
using System;
using System.IO;
using System.Text;

internal sealed partial class FieldData
{
    /// <summary>
    /// Character consumed by the latest step of Parse; Advance reads it to decide between moving to
    /// a new line and moving to the next column.
    /// </summary>
    private int currentChar;
    internal ElementCollection2 Headings;
    /// <summary>
    /// Token that Parse is currently growing; its Length is fixed when the next marker or the end
    /// of content is reached.
    /// </summary>
    private Token currentToken;
    internal ElementCollection2 Sections;
    /// <summary>
    /// During Parse this is one past the character being examined, because Advance moves it before
    /// the state checks run.
    /// </summary>
    private int position;
    /// <summary>
    /// Line and column counters stamped on each token by StartItem.
    /// </summary>
    private int line;
    private int column;
    private ParseState state;
    /// <summary>
    /// Set only when Load receives a StreamReader; other readers leave the previous value in place.
    /// </summary>
    private System.Text.Encoding encoding;
    /// <summary>
    /// Whole text from the last Load, which Parse slices by index.
    /// </summary>
    internal string content;
    internal ElementCollection2 Annotations;
    /// <summary>
    /// Markers and prefixes come from the resource table; they are public, so changing them before
    /// Load changes how Parse splits the text and how ToText labels BLOB items.
    /// </summary>
    public string EndMarker = ResourceStrings2.GetString(1197459506);
    public string StartMarker = ResourceStrings2.GetString(1197459467);
    public string Terminator = ResourceStrings2.GetString(1197406451);
    public string ItemPrefix = ResourceStrings2.GetString(1197459456);
    /// <summary>
    /// Format string that ToText fills with the running BLOB number.
    /// </summary>
    private string indexFormat = ResourceStrings2.GetString(1197459562);

    public FieldData()
    {
        Headings = new ElementCollection2(this);
        Annotations = new ElementCollection2(this);
        Sections = new ElementCollection2(this);
    }

    public string ToText()
    {
        // Sections are joined in order; n counts only BLOB items, so text items do not shift the
        // numbering. For example, text, BLOB, BLOB gives the placeholders 0 and 1.
        string v = string.Empty;
        int n = 0;
        ElementCollection2.ElementEnumerator tr = Sections.CreateEnumerator();
        try
        {
            while (tr.MoveNext())
            {
                Token stream = tr.GetCurrent();
                switch (stream.Kind)
                {
                    case FieldFlags.Text:
                        v += ((HyperlinkField) stream).GetTarget() + ResourceStrings2.GetString(1197406395);
                        break;
                    case FieldFlags.BLOB:
                        v += ItemPrefix + string.Format(indexFormat, n) + ResourceStrings2.GetString(1197406395);
                        n++;
                        break;
                }
            }
        }
        finally
        {
            // The enumerator is disposed only if it implements IDisposable, as foreach would do.
            var d = tr as IDisposable;
            if (d != null)
            {
                d.Dispose();
            }
        }
        return v;
    }
    public ElementCollection2 GetHeadings()
    {
        return Headings;
    }

    public ElementCollection2 GetSections()
    {
        return Sections;
    }

    public System.Text.Encoding GetEncoding()
    {
        return encoding;
    }

    public ElementCollection2 GetAnnotations()
    {
        return Annotations;
    }

    public HyperlinkField CreateTextItem()
    {
        return CreateItem(FieldFlags.Text) as HyperlinkField;
    }

    public TextValue2 CreateSectionItem()
    {
        return CreateItem(FieldFlags.BLOB) as TextValue2;
    }

    /// <summary>
    /// Stream and path overloads only build a StreamReader with the given options; Load(TextReader)
    /// does the work and closes the reader, which also closes the underlying stream or file.
    /// </summary>
    public void Load(Stream stream)
    {
        Load(new StreamReader(stream));
    }

    public void Load(Stream stream, bool detectEncodingFromByteOrderMarks)
    {
        Load(new StreamReader(stream, detectEncodingFromByteOrderMarks));
    }

    public void Load(Stream stream, System.Text.Encoding encoding)
    {
        Load(new StreamReader(stream, encoding));
    }

    public void Load(Stream stream, System.Text.Encoding encoding, bool detectEncodingFromByteOrderMarks)
    {
        Load(new StreamReader(stream, encoding, detectEncodingFromByteOrderMarks));
    }

    public void Load(Stream stream, System.Text.Encoding encoding, bool detectEncodingFromByteOrderMarks, int bufferSize)
    {
        Load(new StreamReader(stream, encoding, detectEncodingFromByteOrderMarks, bufferSize));
    }

    public void Load(string path)
    {
        Load(new StreamReader(path));
    }

    public void Load(string path, bool detectEncodingFromByteOrderMarks)
    {
        Load(new StreamReader(path, detectEncodingFromByteOrderMarks));
    }

    public void Load(string path, System.Text.Encoding encoding)
    {
        Load(new StreamReader(path, encoding));
    }

    public void Load(string path, System.Text.Encoding encoding, bool detectEncodingFromByteOrderMarks)
    {
        Load(new StreamReader(path, encoding, detectEncodingFromByteOrderMarks));
    }

    public void Load(string path, System.Text.Encoding encoding, bool detectEncodingFromByteOrderMarks, int bufferSize)
    {
        Load(new StreamReader(path, encoding, detectEncodingFromByteOrderMarks, bufferSize));
    }

    public void Load(TextReader w)
    {
        // Headings and annotations from any earlier load are discarded before the new text is
        // read.
        Headings.ClearAll();
        Annotations.ClearAll();
        if (w is StreamReader r)
        {
            // The captured encoding is what the Save overloads without an explicit encoding use
            // later.
            encoding = r.CurrentEncoding;
        }
        content = w.ReadToEnd();
        // Closing the reader here means a Stream passed to Load cannot be read again by the
        // caller.
        w.Close();
        Parse();
    }

    /// <summary>
    /// A StringReader is not a StreamReader, so the encoding from any earlier load is kept.
    /// </summary>
    public void LoadFromString(string content)
    {
        Load(new StringReader(content));
    }

    public void Save(Stream stream)
    {
        // Without an explicit encoding, the loaded one is reused, or UTF-8 through
        // GetEncodingOrDefault.
        StreamWriter w = new StreamWriter(stream, GetEncodingOrDefault());
        Save(w);
    }

    public void Save(Stream stream, System.Text.Encoding encoding)
    {
        StreamWriter w = new StreamWriter(stream, encoding);
        Save(w);
    }

    public void Save(string path)
    {
        // The using block disposes the writer and so closes the file once saving ends.
        using (StreamWriter tw = new StreamWriter(path, false, GetEncodingOrDefault()))
        {
            Save(tw);
        }
    }

    public void Save(string path, System.Text.Encoding encoding)
    {
        using (StreamWriter tw = new StreamWriter(path, false, encoding))
        {
            Save(tw);
        }
    }

    public void Save(StreamWriter w)
    {
        Save(w as TextWriter);
    }

    public void Save(TextWriter p)
    {
        p.Flush();
    }

    /// <summary>
    /// Only Text and BLOB are supported; any other flag throws NotSupportedException.
    /// </summary>
    internal Token CreateItem(FieldFlags type)
    {
        switch (type)
        {
            case FieldFlags.Text:
                return new HyperlinkField(this);
            case FieldFlags.BLOB:
                return new TextValue2(this);
            default:
                throw new System.NotSupportedException();
        }
    }
    internal System.Text.Encoding GetEncodingOrDefault()
    {
        if (encoding != null)
        {
            return encoding;
        }
        return System.Text.Encoding.UTF8;
    }

    /// <summary>
    /// Moves past currentChar: a newline starts the next line at column 1, and any other character
    /// increases the column. Parse must set currentChar before calling it.
    /// </summary>
    private void Advance()
    {
        position++;
        if (currentChar == '\n')
        {
            column = 1;
            line++;
            return;
        }
        column++;
    }

    private void Parse()
    {
        // Parsing starts outside any marker, with a BLOB token for the leading text.
        state = ParseState.Text;
        position = 0;
        currentToken = CreateItem(FieldFlags.BLOB);
        while (position < content.Length)
        {
            // Advance runs before the checks, so inside the switch the current character sits at
            // position - 1.
            currentChar = content[position];
            Advance();
            switch (state)
            {
                case ParseState.Text:
                    // The test requires position + StartMarker.Length < content.Length, so a
                    // marker too close to the end stays in the current token. On a match the BLOB
                    // token ends just before the marker, and the new Text token starts at the
                    // marker itself.
                    if (position + StartMarker.Length < content.Length && content.Substring(position - 1, StartMarker.Length) == StartMarker)
                    {
                        state = ParseState.XML;
                        currentToken.Length = position - 1 - currentToken.Start;
                        currentToken = CreateItem(FieldFlags.Text);
                        StartItem();
                    }
                    break;
                case ParseState.XML:
                    // The Text token's length includes the whole end marker. Example: a token
                    // started at 10 and a 2-character marker found at index 20 (position 21) give
                    // Length = 21 - 1 + 2 - 10 = 12, covering indices 10 to 21.
                    if (position + EndMarker.Length < content.Length && content.Substring(position - 1, EndMarker.Length) == EndMarker)
                    {
                        state = ParseState.Text;
                        currentToken.Length = position - 1 + EndMarker.Length - currentToken.Start;
                        // position and column jump past the marker so that StartItem starts the
                        // next BLOB at the first index after it (22 in the example). The decrement
                        // then makes the next loop pass read that same character.
                        position += EndMarker.Length;
                        column += EndMarker.Length;
                        currentToken = CreateItem(FieldFlags.BLOB);
                        StartItem();
                        position--;
                        column--;
                    }
                    break;
            }
        }
        // The last token runs to the end of content, in whichever state the text ended.
        currentToken.Length = position - currentToken.Start;
    }

    /// <summary>
    /// Stamps the current token with the line and column counters and starts it at position - 1,
    /// the index of the character just consumed, with zero length until it is closed.
    /// </summary>
    private void StartItem()
    {
        currentToken.SetIndex(line);
        currentToken.Level = column;
        currentToken.Start = position - 1;
        currentToken.Length = 0;
    }
}
