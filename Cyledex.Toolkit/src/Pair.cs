/// <summary>
/// Represents a tuple of two elements of the type <typeparamref name="T0"/>.
/// </summary>
internal struct Pair<T0>
{
	/// <summary>
	/// Both values have the same type.
	/// </summary>
	public readonly T0 First;
	public readonly T0 Second;

	public Pair(T0 f, T0 s)
	{
		First = f;
		Second = s;
	}

	public T0 GetFirst()
	{
		return First;
	}

	public T0 GetSecond()
	{
		return Second;
	}
}
