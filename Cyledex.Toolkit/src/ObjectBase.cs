/// <summary>
/// Abstract DocumentPartNode base with no members; both constructors only forward to the base.
/// </summary>
internal abstract class ObjectBase : DocumentPartNode
{
	protected ObjectBase()
	{
	}

	protected ObjectBase(ColorProfileHolder owner) : base(owner)
	{
	}
}
