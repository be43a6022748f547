/// <summary>
/// Dictionary object with no state of its own; Meta returns key metadata that MetaFactory builds
/// from the nested MetaInfo type on first use and caches in a static field.
/// </summary>
internal sealed class ElementObject : PdfDictionaryObject
{
	internal ElementObject(ColorProfileHolder owner) : base(owner)
	{
	}

	internal ElementObject(ConfigStore store) : base(store)
	{
	}

	internal override global::MetaInfo Meta
	{
		get
		{
			return MetaInfo.GetMeta();
		}
	}

	public sealed class MetaInfo : PdfDictionaryObject.Keys
	{
		private static global::MetaInfo meta;

		public MetaInfo()
		{
		}

		internal static global::MetaInfo GetMeta()
		{
			return meta ?? (meta = MetaFactory.Create(typeof(ElementObject.MetaInfo)));
		}
	}
}
