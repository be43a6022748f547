/// <summary>
/// Abstract ConfigStore subclass that passes both constructor forms to its base and nests an empty
/// MetaFactory entry type.
/// </summary>
internal abstract class FontTableBase : ConfigStore
{
    internal FontTableBase(ColorProfileHolder holder)
        : base(holder)
    {
    }

    internal FontTableBase(ConfigStore store)
        : base(store)
    {
    }

    internal class FontTableEntry : MetaFactory
    {
        public FontTableEntry()
        {
        }
    }
}
