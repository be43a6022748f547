/// <summary>
/// Config store base that sets one default option on construction and shares one MetaInfo, created
/// by MetaFactory.Create on the first read of Meta.
/// </summary>
internal abstract class MetaBase : ConfigStore
{
	internal MetaBase(ColorProfileHolder holder)
		: base(holder)
	{
		GetOptions().SetDefault(ResourceStrings2.GetString(1197374040), ResourceStrings2.GetString(1197375482));
	}

	internal override MetaInfo Meta
	{
		get
		{
			return MetaHolder.GetMeta();
		}
	}

	public class MetaHolder : MetaFactory
	{
		private static MetaInfo meta;

		internal static MetaInfo GetMeta()
		{
			return meta ?? (meta = MetaFactory.Create(typeof(MetaHolder)));
		}
	}
}
