/*
 * Wraps an Element through ElementBase and holds the CanvasShape passed at construction, which
 * GetOwner returns and nothing else can change.
 */
using Cyledex.Toolkit.Documents;

internal sealed class ElementWrapper : ElementBase
{
	private CanvasShape _owner;

	public ElementWrapper(Element element, CanvasShape owner)
		: base(element)
	{
		SetOwner(owner);
	}

	public CanvasShape GetOwner()
	{
		return _owner;
	}

	private void SetOwner(CanvasShape owner)
	{
		_owner = owner;
	}
}
