/// <summary>
/// What LogDispatcher does with a message about unsupported content.
/// </summary>
internal enum UnsupportedContentMode
{
    Ignore,
    Log,
    Throw,
}

/// <summary>
/// The mode LogDispatcher applies: messages are logged.
/// </summary>
internal static class ActiveContextHolder
{
    private static readonly UnsupportedContentMode current = UnsupportedContentMode.Log;

    internal static UnsupportedContentMode GetCurrent()
    {
        return current;
    }
}

/// <summary>
/// Writes messages about unsupported content to the trace listeners as warnings.
/// </summary>
internal static class UnsupportedContentLog
{
    internal static void Write(string format, object[] args)
    {
        System.Diagnostics.Trace.TraceWarning(format, args);
    }
}
