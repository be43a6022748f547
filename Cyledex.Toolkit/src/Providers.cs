/// <summary>
/// Holds a fixed table of Color2 values and a small settings class that reads and writes one
/// integer. NamedColors builds each colour once, from a long literal, when the class is first used.
/// IntSettingsStore reads and writes its integer under a single decoded key, through the object
/// that qok() returns. It converts with ehm on read and ehn on write, and its nested MetaHolder
/// builds one MetaInfo for the Meta property.
/// </summary>
internal static class NamedColors
{
    /// <summary>
    /// Each entry wraps one long literal in a Color2 constructor call. Because the fields are
    /// static readonly, they are set once during type initialization in declaration order and
    /// cannot be reassigned afterwards.
    /// </summary>
    public static readonly Color2 Palette001 = new Color2(4293982463L);
    public static readonly Color2 Palette002 = new Color2(4294634455L);
    public static readonly Color2 Palette003 = new Color2(4278255615L);
    public static readonly Color2 Palette004 = new Color2(4286578644L);
    public static readonly Color2 Palette005 = new Color2(4293984255L);
    public static readonly Color2 Palette006 = new Color2(4294309340L);
    public static readonly Color2 Palette007 = new Color2(4294960324L);
    public static readonly Color2 Palette008 = new Color2(4278190080L);
    public static readonly Color2 Palette009 = new Color2(4294962125L);
    public static readonly Color2 Palette010 = new Color2(4278190335L);
    public static readonly Color2 Palette011 = new Color2(4287245282L);
    public static readonly Color2 Palette012 = new Color2(4289014314L);
    public static readonly Color2 Palette013 = new Color2(4292786311L);
    public static readonly Color2 Palette014 = new Color2(4284456608L);
    public static readonly Color2 Palette015 = new Color2(4286578432L);
    public static readonly Color2 Palette016 = new Color2(4291979550L);
    public static readonly Color2 Palette017 = new Color2(4294934352L);
    public static readonly Color2 Palette018 = new Color2(4284782061L);
    public static readonly Color2 Palette019 = new Color2(4294965468L);
    public static readonly Color2 Palette020 = new Color2(4292613180L);
    /// <summary>
    /// Built from the same literal as Palette003; the two fields still come from separate
    /// constructor calls.
    /// </summary>
    public static readonly Color2 Palette021 = new Color2(4278255615L);
    public static readonly Color2 Palette022 = new Color2(4278190219L);
    public static readonly Color2 Palette023 = new Color2(4278225803L);
    public static readonly Color2 Palette024 = new Color2(4290283019L);
    public static readonly Color2 Palette025 = new Color2(4289309097L);
    public static readonly Color2 Palette026 = new Color2(4278215680L);
    public static readonly Color2 Palette027 = new Color2(4290623339L);
    public static readonly Color2 Palette028 = new Color2(4287299723L);
    public static readonly Color2 Palette029 = new Color2(4283788079L);
    public static readonly Color2 Palette030 = new Color2(4294937600L);
    public static readonly Color2 Palette031 = new Color2(4288230092L);
    public static readonly Color2 Palette032 = new Color2(4287299584L);
    public static readonly Color2 Palette033 = new Color2(4293498490L);
    public static readonly Color2 Palette034 = new Color2(4287609995L);
    public static readonly Color2 Palette035 = new Color2(4282924427L);
    public static readonly Color2 Palette036 = new Color2(4281290575L);
    public static readonly Color2 Palette037 = new Color2(4278243025L);
    public static readonly Color2 Palette038 = new Color2(4287889619L);
    public static readonly Color2 Palette039 = new Color2(4294907027L);
    public static readonly Color2 Palette040 = new Color2(4278239231L);
    public static readonly Color2 Palette041 = new Color2(4285098345L);
    public static readonly Color2 Palette042 = new Color2(4280193279L);
    public static readonly Color2 Palette043 = new Color2(4289864226L);
    public static readonly Color2 Palette044 = new Color2(4294966000L);
    public static readonly Color2 Palette045 = new Color2(4280453922L);
    public static readonly Color2 Palette046 = new Color2(4294902015L);
    public static readonly Color2 Palette047 = new Color2(4292664540L);
    public static readonly Color2 Palette048 = new Color2(4294506751L);
    public static readonly Color2 Palette049 = new Color2(4294956800L);
    public static readonly Color2 Palette050 = new Color2(4292519200L);
    public static readonly Color2 Palette051 = new Color2(4286611584L);
    public static readonly Color2 Palette052 = new Color2(4278222848L);
    public static readonly Color2 Palette053 = new Color2(4289593135L);
    public static readonly Color2 Palette054 = new Color2(4293984240L);
    public static readonly Color2 Palette055 = new Color2(4294928820L);
    public static readonly Color2 Palette056 = new Color2(4291648604L);
    public static readonly Color2 Palette057 = new Color2(4283105410L);
    public static readonly Color2 Palette058 = new Color2(4294967280L);
    public static readonly Color2 Palette059 = new Color2(4293977740L);
    public static readonly Color2 Palette060 = new Color2(4293322490L);
    public static readonly Color2 Palette061 = new Color2(4294963445L);
    public static readonly Color2 Palette062 = new Color2(4286381056L);
    public static readonly Color2 Palette063 = new Color2(4294965965L);
    public static readonly Color2 Palette064 = new Color2(4289583334L);
    public static readonly Color2 Palette065 = new Color2(4293951616L);
    public static readonly Color2 Palette066 = new Color2(4292935679L);
    public static readonly Color2 Palette067 = new Color2(4294638290L);
    public static readonly Color2 Palette068 = new Color2(4292072403L);
    public static readonly Color2 Palette069 = new Color2(4287688336L);
    public static readonly Color2 Palette070 = new Color2(4294948545L);
    public static readonly Color2 Palette071 = new Color2(4294942842L);
    public static readonly Color2 Palette072 = new Color2(4280332970L);
    public static readonly Color2 Palette073 = new Color2(4287090426L);
    public static readonly Color2 Palette074 = new Color2(4286023833L);
    public static readonly Color2 Palette075 = new Color2(4289774814L);
    public static readonly Color2 Palette076 = new Color2(4294967264L);
    public static readonly Color2 Palette077 = new Color2(4278255360L);
    public static readonly Color2 Palette078 = new Color2(4281519410L);
    public static readonly Color2 Palette079 = new Color2(4294635750L);
    /// <summary>
    /// Built from the same literal as Palette046; the two fields still come from separate
    /// constructor calls.
    /// </summary>
    public static readonly Color2 Palette080 = new Color2(4294902015L);
    public static readonly Color2 Palette081 = new Color2(4286578688L);
    public static readonly Color2 Palette082 = new Color2(4284927402L);
    public static readonly Color2 Palette083 = new Color2(4278190285L);
    public static readonly Color2 Palette084 = new Color2(4290401747L);
    public static readonly Color2 Palette085 = new Color2(4287852763L);
    public static readonly Color2 Palette086 = new Color2(4282168177L);
    public static readonly Color2 Palette087 = new Color2(4286277870L);
    public static readonly Color2 Palette088 = new Color2(4278254234L);
    public static readonly Color2 Palette089 = new Color2(4282962380L);
    public static readonly Color2 Palette090 = new Color2(4291237253L);
    public static readonly Color2 Palette091 = new Color2(4279834992L);
    public static readonly Color2 Palette092 = new Color2(4294311930L);
    public static readonly Color2 Palette093 = new Color2(4294960353L);
    public static readonly Color2 Palette094 = new Color2(4294960309L);
    public static readonly Color2 Palette095 = new Color2(4294958765L);
    public static readonly Color2 Palette096 = new Color2(4278190208L);
    public static readonly Color2 Palette097 = new Color2(4294833638L);
    public static readonly Color2 Palette098 = new Color2(4286611456L);
    public static readonly Color2 Palette099 = new Color2(4285238819L);
    public static readonly Color2 Palette100 = new Color2(4294944000L);
    public static readonly Color2 Palette101 = new Color2(4294919424L);
    public static readonly Color2 Palette102 = new Color2(4292505814L);
    public static readonly Color2 Palette103 = new Color2(4293847210L);
    public static readonly Color2 Palette104 = new Color2(4288215960L);
    public static readonly Color2 Palette105 = new Color2(4289720046L);
    public static readonly Color2 Palette106 = new Color2(4292571283L);
    public static readonly Color2 Palette107 = new Color2(4294963157L);
    public static readonly Color2 Palette108 = new Color2(4294957753L);
    public static readonly Color2 Palette109 = new Color2(4291659071L);
    public static readonly Color2 Palette110 = new Color2(4294951115L);
    public static readonly Color2 Palette111 = new Color2(4292714717L);
    public static readonly Color2 Palette112 = new Color2(4289781990L);
    public static readonly Color2 Palette113 = new Color2(4286578816L);
    public static readonly Color2 Palette114 = new Color2(4294901760L);
    public static readonly Color2 Palette115 = new Color2(4290547599L);
    public static readonly Color2 Palette116 = new Color2(4282477025L);
    public static readonly Color2 Palette117 = new Color2(4287317267L);
    public static readonly Color2 Palette118 = new Color2(4294606962L);
    public static readonly Color2 Palette119 = new Color2(4294222944L);
    public static readonly Color2 Palette120 = new Color2(4281240407L);
    public static readonly Color2 Palette121 = new Color2(4294964718L);
    public static readonly Color2 Palette122 = new Color2(4288696877L);
    public static readonly Color2 Palette123 = new Color2(4290822336L);
    public static readonly Color2 Palette124 = new Color2(4287090411L);
    public static readonly Color2 Palette125 = new Color2(4285160141L);
    public static readonly Color2 Palette126 = new Color2(4285563024L);
    public static readonly Color2 Palette127 = new Color2(4294966010L);
    public static readonly Color2 Palette128 = new Color2(4278255487L);
    public static readonly Color2 Palette129 = new Color2(4282811060L);
    public static readonly Color2 Palette130 = new Color2(4291998860L);
    public static readonly Color2 Palette131 = new Color2(4278222976L);
    public static readonly Color2 Palette132 = new Color2(4292394968L);
    public static readonly Color2 Palette133 = new Color2(4294927175L);
    /// <summary>
    /// This literal is far smaller than every other entry, all of which are at or above 4278190080;
    /// it is still passed to Color2 unchanged, like the rest.
    /// </summary>
    public static readonly Color2 Palette134 = new Color2(16777215L);
    public static readonly Color2 Palette135 = new Color2(4282441936L);
    public static readonly Color2 Palette136 = new Color2(4293821166L);
    public static readonly Color2 Palette137 = new Color2(4294303411L);
    public static readonly Color2 Palette138 = new Color2(4294967295L);
    public static readonly Color2 Palette139 = new Color2(4294309365L);
    public static readonly Color2 Palette140 = new Color2(4294967040L);
    public static readonly Color2 Palette141 = new Color2(4288335154L);
}

/// <summary>
/// Has no fields and only a public parameterless constructor, so every instance is interchangeable
/// and carries no data.
/// </summary>
internal sealed class PlaceholderType
{
    public PlaceholderType()
    { }
}


/// <summary>
/// Adds typed access to one integer entry on top of ConfigBase. Both constructors forward their
/// single argument to the base class unchanged, and the read and write paths share one key.
/// </summary>
internal sealed class IntSettingsStore : ConfigBase
{
    /// <summary>
    /// Evaluated on every access, but GetMeta caches its result, so after the first call every
    /// IntSettingsStore gets the same MetaInfo instance.
    /// </summary>
    internal override MetaInfo Meta => MetaHolder.GetMeta();
    /// <summary>
    /// Builds the store over a ColorProfileHolder; how the holder is used is decided by the base
    /// constructor.
    /// </summary>
    internal IntSettingsStore(ColorProfileHolder holder)
        : base(holder)
    { }
    /// <summary>
    /// Second entry point, which hands an existing ConfigStore to the base instead of a holder.
    /// </summary>
    internal IntSettingsStore(ConfigStore store)
        : base(store)
    { }

    /// <summary>
    /// Gets the raw entry stored under the decoded key from the object qok() returns, then converts
    /// it to int with ehm. What happens when the entry is missing depends on qpa and ehm.
    /// </summary>
    public int ReadIntSetting()
    {
        // The key comes from the same integer id that WriteIntSetting uses, which keeps reads and
        // writes on one entry; changing the id in only one method would split them apart.
        var rawValue = qok().qpa(ResourceStrings2.DecodeString(1197372699));
        return ehm(rawValue);
    }

    /// <summary>
    /// Mirrors ReadIntSetting in reverse order: ehn turns the int into its raw form first, and only
    /// then does qpc write it under the shared key. A value written here is therefore what
    /// ReadIntSetting later passes to ehm.
    /// </summary>
    public void WriteIntSetting(int value)
    {
        var rawValue = ehn(value);
        qok().qpc(ResourceStrings2.DecodeString(1197372699), rawValue);
    }

    /// <summary>
    /// Supplies the metadata for IntSettingsStore. The factory receives this nested type, not
    /// IntSettingsStore itself, so anything it derives from the type comes from MetaHolder and its
    /// Keys base.
    /// </summary>
    public sealed class MetaHolder : buu.Keys
    {
        /// <summary>
        /// Null until GetMeta first runs; afterwards it holds the single cached MetaInfo shared by
        /// all stores.
        /// </summary>
        private static MetaInfo meta;

        public MetaHolder()
        { }

        /// <summary>
        /// Creates the MetaInfo lazily: the ?? operator calls MetaFactory.zqr only while meta is
        /// null, stores the result and returns it. If zqr returned null, the next call would run
        /// the factory again.
        /// </summary>
        internal static MetaInfo GetMeta()
        {
            return meta ?? (meta = MetaFactory.zqr(typeof(IntSettingsStore.MetaHolder)));
        }
    }
}
