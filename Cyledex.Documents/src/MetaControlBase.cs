/// <summary>
/// Sets up a PdfAction whose constructors both call gvz().gxg with "text/plain" and "text", and
/// whose Meta is built by MetaInfoFactory.pnb on first request and then served from a static field.
/// </summary>
internal sealed class MetaControlBase : PdfAction
{
	public MetaControlBase() : base()
	{
		Initialize();
	}

	public MetaControlBase(PdfDocument document) : base(document)
	{
		Initialize();
	}

	private void Initialize()
	{
		gvz().gxg("text/plain", "text");
	}

	internal override MetaInfo Meta
	{
		get
		{
			return MetaCache.GetMeta();
		}
	}

	internal sealed class MetaCache : PdfAction.azr
	{
		private static MetaInfo meta;

		public MetaCache()
		{
		}

		public static MetaInfo GetMeta()
		{
			return meta ?? (meta = MetaInfoFactory.pnb(typeof(MetaControlBase.MetaCache)));
		}
	}
}
