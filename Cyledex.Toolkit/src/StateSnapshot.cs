/// <summary>
/// Immutable record of an enabled flag and two counts, all set once by the constructor through
/// private setters. The mapIndex argument becomes the primary count and wordCount the secondary
/// count. ToString formats the three values in that order into a format string decoded from
/// ResourceStrings2.
/// </summary>
internal sealed class StateSnapshot
{
    private bool enabled;
    private int primaryCount;
    private int secondaryCount;

    public StateSnapshot(bool enabled, int mapIndex, int wordCount)
    {
        SetEnabled(enabled);
        SetPrimaryCount(mapIndex);
        SetSecondaryCount(wordCount);
    }

    public bool GetEnabled()
    {
        return enabled;
    }

    private void SetEnabled(bool value)
    {
        enabled = value;
    }

    public int GetPrimaryCount()
    {
        return primaryCount;
    }

    private void SetPrimaryCount(int value)
    {
        primaryCount = value;
    }

    public int GetSecondaryCount()
    {
        return secondaryCount;
    }

    private void SetSecondaryCount(int value)
    {
        secondaryCount = value;
    }

    public override string ToString()
    {
        return string.Format(ResourceStrings2.DecodeString(1197405690), GetEnabled(), GetPrimaryCount(), GetSecondaryCount());
    }
}
