/// <summary>
/// A singleton with no state: the private constructor leaves Instance as its only object.
/// </summary>
internal sealed class DefaultValues
{
    private DefaultValues()
    {
    }

    public static readonly DefaultValues Instance = new DefaultValues();
}
