/// <typeparam name="T0">The type of the current item.</typeparam>
interface ITypedCursor<T0> : IReleasable, ICursor
{
	/// <summary>
	/// Hides the untyped Current with one that returns T0.
	/// </summary>
	new T0 Current();
}
