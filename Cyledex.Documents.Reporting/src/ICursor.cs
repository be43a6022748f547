/// <summary>
/// Declares a cursor with MoveNext, Current and Reset over untyped items.
/// </summary>
interface ICursor
{
	bool MoveNext();

	object Current();

	void Reset();
}
