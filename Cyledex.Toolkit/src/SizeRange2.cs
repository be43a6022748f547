/// <summary>
/// Immutable pair of non-negative start and length with value equality. The constructor rejects
/// either value below zero with ArgumentException.
/// </summary>
internal sealed class SizeRange2 {
    private readonly int start;

    private readonly int length;

    public SizeRange2(int start, int length) {
        if (start < 0 || length < 0)
        {
            throw new System.ArgumentException();
        }
        this.start = start;
        this.length = length;
    }

    public int GetStart() {
        return this.start;
    }

    public int GetLength() {
        return this.length;
    }

    public override bool Equals(object other) {
        return other is SizeRange2 && this.start == ((SizeRange2)other).start && this.length == ((SizeRange2)other).length;
    }

    public override int GetHashCode() {
        // For example, start 1 and length 2 hash to 32715.
        return this.start * 32713 + this.length;
    }

    public override string ToString() {
        return this.start.ToString() + ResourceStrings2.GetString(1197406985) + this.length.ToString();
    }
}
