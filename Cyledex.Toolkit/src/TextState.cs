/// <summary>
/// Holds two process-wide string values in static fields; the public Assign methods only forward to
/// the internal setters, and each getter returns the last value set, or null before any assignment.
/// </summary>
internal static class TextState
{
    private static string firstValue;

    private static string secondValue;

    public static void AssignFirstValue(string value)
    {
        SetFirstValue(value);
    }

    public static void AssignSecondValue(string value)
    {
        SetSecondValue(value);
    }

    internal static string GetFirstValue()
    {
        return firstValue;
    }

    internal static void SetFirstValue(string value)
    {
        firstValue = value;
    }

    internal static string GetSecondValue()
    {
        return secondValue;
    }

    internal static void SetSecondValue(string value)
    {
        secondValue = value;
    }
}
