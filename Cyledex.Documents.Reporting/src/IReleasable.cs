/// <summary>
/// Declares a single parameterless Release method for implementing types.
/// </summary>
interface IReleasable
{
	void Release();
}
