using System.Collections.Generic;

// Types that the part names only in signatures (of interfaces nothing implements or calls, and of
// base classes that add nothing); no member of them is used, so they carry none.

internal sealed class EntryItem { }

internal sealed class NodeEventArgs : System.EventArgs { }

internal sealed class NodeResult { }

internal sealed class DocumentSource { }

internal sealed class ElementSource { }

internal sealed class BookmarkItem { }

internal sealed class ParagraphItem { }

internal sealed class FieldRowBinding { }

internal abstract class BufferBase { }

/// <summary>
/// Where the story being laid out lives: the body, a header or footer, or a floating text box.
/// </summary>
internal enum StoryLocation
{
    Body = 0,
    HeaderFooter = 1,
    Floated = 2,
}

internal enum TokenKind
{
    Start = 0,
    End = 1,
}

/// <summary>
/// The source text being split into tokens, with the tokens made so far: all of them, and the
/// start and end tokens apart.
/// </summary>
internal sealed class ParseContext
{
    private readonly string text;
    private readonly List<LexicalToken> tokens = new List<LexicalToken>();
    private readonly List<LexicalToken> startTokens = new List<LexicalToken>();
    private readonly List<LexicalToken> endTokens = new List<LexicalToken>();

    public ParseContext(string text)
    {
        this.text = text;
    }

    public string GetText() { return text; }
    public List<LexicalToken> GetTokens() { return tokens; }
    public List<LexicalToken> GetStartTokens() { return startTokens; }
    public List<LexicalToken> GetEndTokens() { return endTokens; }
}

/// <summary>
/// A value stored under an index.
/// </summary>
internal struct IndexedHeight<TKey, TValue>
{
    private readonly TKey key;
    private readonly TValue value;

    public IndexedHeight(TKey key, TValue value)
    {
        this.key = key;
        this.value = value;
    }

    public TKey GetKey() { return key; }
    public TValue GetValue() { return value; }
}
