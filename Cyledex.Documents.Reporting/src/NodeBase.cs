/// <summary>
/// Segment of the source text of a template document
/// </summary>
internal abstract class NodeBase
{
    internal TemplateDocument2 Context;
    private string _content;
    internal int Start;
    internal int Length;
    private int _depth;
    internal int index;
    internal NodeOrigin origin;

    /// <summary>
    /// Constructing a segment registers it with its context. Text segments go into scratch,
    /// instruction segments into pending, and every segment goes into segments, so creating a
    /// segment that is never used still changes the owner.
    /// </summary>
    internal NodeBase(TemplateDocument2 context, NodeOrigin origin)
    {
        Context = context;
        this.origin = origin;
        switch (origin)
        {
            case NodeOrigin.Text:
                Context.scratch.Add(this);
                break;
            case NodeOrigin.Instruction:
                Context.pending.Add(this);
                break;
        }
        Context.segments.Add(this);
    }

    #region Properties

    /// <summary>
    /// Gets the text of the segment, taken from the document source when not set.
    /// </summary>
    public string Text()
    {
        // The text is cached on the first read. Start and Length must be set before then, and
        // later changes to them are not reflected. Substring throws if Start plus Length runs past
        // the source.
        if (_content == null)
        {
            _content = Context.source.Substring(Start, Length);
        }
        return _content;
    }

    /// <summary>
    /// Passing null makes the next Text call read from the source again.
    /// </summary>
    internal void SetText(string val)
    {
        _content = val;
    }

    public NodeOrigin GetOrigin()
    {
        return origin;
    }

    public int GetDepth()
    {
        return _depth;
    }

    internal void SetDepth(int depth)
    {
        _depth = depth;
    }

    public int GetIndex()
    {
        return index;
    }

    public int GetStart()
    {
        return Start;
    }

    #endregion
}
