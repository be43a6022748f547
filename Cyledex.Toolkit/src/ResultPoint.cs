/// <summary>
/// Holds two integers fixed at construction, since both setters are private; equality compares both
/// parts.
/// </summary>
internal class ResultPoint
{
    private int _first;
    private int _second;

    public ResultPoint(int first, int second)
    {
        SetFirst(first);
        SetSecond(second);
    }

    public int GetFirst()
    {
        return _first;
    }

    private void SetFirst(int value)
    {
        _first = value;
    }

    public int GetSecond()
    {
        return _second;
    }

    private void SetSecond(int value)
    {
        _second = value;
    }

    public override string ToString()
    {
        return GetFirst().ToString() + ResourceStrings2.GetString(1197405404) + GetSecond().ToString() + ResourceStrings2.GetString(1197405396);
    }

    public override bool Equals(object obj)
    {
        // Anything that isn't a ResultPoint, null included, is unequal; a subclass instance still
        // compares by its two parts.
        if (!(obj is ResultPoint))
        {
            return false;
        }
        ResultPoint other = (ResultPoint)obj;
        return GetFirst() == other.GetFirst() && GetSecond() == other.GetSecond();
    }

    public override int GetHashCode()
    {
        // XOR lets (1, 2) and (2, 1) share a hash, as do (3, 3) and (0, 0); Equals still tells
        // them apart.
        return GetFirst() ^ GetSecond();
    }
}
