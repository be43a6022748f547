/// <summary>
/// Formula node keeping its own reference to the context passed to the base; Refresh invalidates
/// the cell that GetCell returns.
/// </summary>
internal sealed class LinkedElement : FormulaNode
{
	private readonly FormulaContext context;

	public LinkedElement(CellAddress2 address, FormulaContext context, FormulaNode parent, CellAddress2 target)
		: base(address, context, parent, target)
	{
		this.context = context;
	}

	public FormulaContext GetContainer()
	{
		return context;
	}

	public void Refresh()
	{
		GetCell().Invalidate();
	}

	public override string ToString()
	{
		return string.Format(ResourceStrings2.GetString(1197416929), GetAddress());
	}
}
