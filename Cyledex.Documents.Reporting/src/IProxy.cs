/// <summary>
/// ISequence returns a cursor; ITypedSequence narrows it to ITypedCursor&lt;T0&gt;.
/// </summary>
interface ISequence
{
	ICursor GetCursor();
}

interface ITypedSequence<T0> : ISequence
{
	new ITypedCursor<T0> GetCursor();
}
