/*
 * Base for the tokens of a FieldData: each token registers itself with its owner when constructed
 * and reads its text lazily from the owner's source.
 */
using Cyledex.Toolkit.Reporting.Model;

internal abstract class Token
{
    internal FieldData Owner;
    private string text;
    internal int Start;
    internal int Length;
    private int index;
    internal int Level;
    internal FieldFlags Kind;

    internal Token(FieldData parser, FieldFlags type)
    {
        this.Owner = parser;
        this.Kind = type;
        switch (type)
        {
            case FieldFlags.Default:
                this.Owner.DefaultTokens.Add(this);
                break;
            case FieldFlags.Nested:
                this.Owner.NestedTokens.Add(this);
                break;
        }
        // Every token joins AllTokens; only the Default and Nested kinds also join their own list.
        this.Owner.AllTokens.Add(this);
    }

    public string GetText()
    {
        // Start and Length must be set before the first call, because the substring is cached;
        // SetText replaces it.
        if (this.text == null)
            this.text = this.Owner.Source.Substring(this.Start, this.Length);
        return this.text;
    }

    internal void SetText(string value) => this.text = value;

    public FieldFlags GetKind() => this.Kind;

    public int GetIndex() => this.index;

    internal void SetIndex(int value) => this.index = value;

    public int GetLevel() => this.Level;

    public int GetStart() => this.Start;
}
