/// <summary>
/// Holds an owning FontResource2 with an index, count, flags, label and description; the internal
/// constructor sets all six once, and the getters return them with no checks or derived values.
/// </summary>
internal sealed class FontEntry
{
	private FontResource2 owner;
	private int index;
	private int count;
	private int flags;
	private string label;
	private string description;

	internal FontEntry(FontResource2 owner, int index, int count, int flags, string label, string description)
	{
		this.owner = owner;
		this.index = index;
		this.count = count;
		this.flags = flags;
		this.label = label;
		this.description = description;
	}

	public FontResource2 GetOwner()
	{
		return owner;
	}

	public int GetIndex()
	{
		return index;
	}

	public int GetCount()
	{
		return count;
	}

	public string GetDescription()
	{
		return description;
	}

	public string GetLabel()
	{
		return label;
	}

	public int GetFlags()
	{
		return flags;
	}
}
