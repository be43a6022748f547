/// <summary>
/// Declares two boolean checks: whether a state is set and whether it is valid.
/// </summary>
interface IBooleanState
{
	bool IsSet();

	bool IsValid();
}
