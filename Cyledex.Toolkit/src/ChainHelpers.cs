/// <summary>
/// Pause methods with empty bodies; the parameterless overload passes false.
/// </summary>
internal static class ChainHelpers
{
    public static void Pause()
    {
        Pause(false);
    }

    public static void Pause(bool enabled)
    {
    }
}
