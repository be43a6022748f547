/// <summary>
/// A definition whose constructor seeds two property entries: one is set from a decoded string
/// pair, and the other to an IntBox holding 1. Its Meta is built on first use and cached in a
/// static field for every later call.
/// </summary>
internal sealed class ComponentDefinition : DefinitionBase
{
    public ComponentDefinition(ColorProfileHolder colorProfileHolder) : base(colorProfileHolder)
    {
        GetProperties().SetValue(ResourceStrings2.DecodeString(1197374040), ResourceStrings2.DecodeString(1197368264));
        GetProperties()[ResourceStrings2.DecodeString(1197367334)] = new IntBox(1);
    }

    internal override MetaInfo Meta
    {
        get { return MetaCache.GetMeta(); }
    }

    internal sealed class MetaCache : DefinitionBase.MetaCacheBase
    {
        private static MetaInfo _meta;

        internal static MetaInfo GetMeta()
        {
            return _meta ?? (_meta = MetaFactory.CreateMeta(typeof(MetaCache)));
        }
    }
}
