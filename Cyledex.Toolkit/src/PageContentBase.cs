/// <summary>
/// Abstract ConfigStore base that passes its holder up, with an empty meta key class.
/// </summary>
internal abstract class PageContentBase : ConfigStore
{
	protected PageContentBase(ColorProfileHolder holder)
		: base(holder)
	{
	}

	public class PageContentBaseMeta : ConfigStore.ConfigStoreMeta.Keys
	{
	}
}
