/// <summary>
/// Empty marker type with no fields, state or behaviour of its own.
/// </summary>
internal sealed class NoOpMarker
{
	public NoOpMarker()
	{
	}
}
