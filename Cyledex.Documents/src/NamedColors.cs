/// <summary>
/// Holds a fixed table of 141 ArgbColor values, one per static readonly field, each built from a
/// long literal. The class is static and internal, so it has no instances and only code in the same
/// assembly can read its fields. No method here maps a number or name to a color; callers name a
/// field directly. The runtime runs all field initializers once, in declaration order, before the
/// first access to the class. No initializer reads another field, so reordering fields does not
/// change any value.
/// </summary>
internal static class NamedColors
{
	/// <summary>
	/// The three-digit suffix runs from 001 to 141 in declaration order, with no gaps. Because
	/// readonly stops the field from being reassigned after the type initializer runs, every caller
	/// sees the value built here. The L suffix makes each literal a long; without it, values this
	/// large exceed int range and C# would type them as uint instead.
	/// </summary>
	public static readonly ArgbColor PaletteColor001 = new ArgbColor(4293982463L);

	public static readonly ArgbColor PaletteColor002 = new ArgbColor(4294634455L);

	/// <summary>
	/// This literal is repeated by PaletteColor021. Each field has its own constructor call, so
	/// editing the number here leaves PaletteColor021 as it is.
	/// </summary>
	public static readonly ArgbColor PaletteColor003 = new ArgbColor(4278255615L);

	public static readonly ArgbColor PaletteColor004 = new ArgbColor(4286578644L);

	public static readonly ArgbColor PaletteColor005 = new ArgbColor(4293984255L);

	public static readonly ArgbColor PaletteColor006 = new ArgbColor(4294309340L);

	public static readonly ArgbColor PaletteColor007 = new ArgbColor(4294960324L);

	/// <summary>
	/// Apart from PaletteColor134, this field's literal, 4278190080L, is the smallest in the class.
	/// </summary>
	public static readonly ArgbColor PaletteColor008 = new ArgbColor(4278190080L);

	public static readonly ArgbColor PaletteColor009 = new ArgbColor(4294962125L);

	/// <summary>
	/// Like every entry, this is a separate field with its own constructor call, so changing it
	/// affects no other entry.
	/// </summary>
	public static readonly ArgbColor PaletteColor010 = new ArgbColor(4278190335L);

	public static readonly ArgbColor PaletteColor011 = new ArgbColor(4287245282L);

	public static readonly ArgbColor PaletteColor012 = new ArgbColor(4289014314L);

	public static readonly ArgbColor PaletteColor013 = new ArgbColor(4292786311L);

	public static readonly ArgbColor PaletteColor014 = new ArgbColor(4284456608L);

	public static readonly ArgbColor PaletteColor015 = new ArgbColor(4286578432L);

	public static readonly ArgbColor PaletteColor016 = new ArgbColor(4291979550L);

	public static readonly ArgbColor PaletteColor017 = new ArgbColor(4294934352L);

	public static readonly ArgbColor PaletteColor018 = new ArgbColor(4284782061L);

	public static readonly ArgbColor PaletteColor019 = new ArgbColor(4294965468L);

	public static readonly ArgbColor PaletteColor020 = new ArgbColor(4292613180L);

	/// <summary>
	/// Built from the same literal as PaletteColor003, so the two fields start from an identical
	/// number. Whether they compare equal depends on how ArgbColor defines equality.
	/// </summary>
	public static readonly ArgbColor PaletteColor021 = new ArgbColor(4278255615L);

	public static readonly ArgbColor PaletteColor022 = new ArgbColor(4278190219L);

	public static readonly ArgbColor PaletteColor023 = new ArgbColor(4278225803L);

	public static readonly ArgbColor PaletteColor024 = new ArgbColor(4290283019L);

	public static readonly ArgbColor PaletteColor025 = new ArgbColor(4289309097L);

	public static readonly ArgbColor PaletteColor026 = new ArgbColor(4278215680L);

	public static readonly ArgbColor PaletteColor027 = new ArgbColor(4290623339L);

	public static readonly ArgbColor PaletteColor028 = new ArgbColor(4287299723L);

	public static readonly ArgbColor PaletteColor029 = new ArgbColor(4283788079L);

	public static readonly ArgbColor PaletteColor030 = new ArgbColor(4294937600L);

	public static readonly ArgbColor PaletteColor031 = new ArgbColor(4288230092L);

	public static readonly ArgbColor PaletteColor032 = new ArgbColor(4287299584L);

	public static readonly ArgbColor PaletteColor033 = new ArgbColor(4293498490L);

	public static readonly ArgbColor PaletteColor034 = new ArgbColor(4287609995L);

	public static readonly ArgbColor PaletteColor035 = new ArgbColor(4282924427L);

	public static readonly ArgbColor PaletteColor036 = new ArgbColor(4281290575L);

	public static readonly ArgbColor PaletteColor037 = new ArgbColor(4278243025L);

	public static readonly ArgbColor PaletteColor038 = new ArgbColor(4287889619L);

	public static readonly ArgbColor PaletteColor039 = new ArgbColor(4294907027L);

	public static readonly ArgbColor PaletteColor040 = new ArgbColor(4278239231L);

	public static readonly ArgbColor PaletteColor041 = new ArgbColor(4285098345L);

	public static readonly ArgbColor PaletteColor042 = new ArgbColor(4280193279L);

	public static readonly ArgbColor PaletteColor043 = new ArgbColor(4289864226L);

	public static readonly ArgbColor PaletteColor044 = new ArgbColor(4294966000L);

	public static readonly ArgbColor PaletteColor045 = new ArgbColor(4280453922L);

	/// <summary>
	/// PaletteColor080 uses this same literal, 4294902015L, which gives a second pair of fields
	/// built from one number. Apart from this pair and the PaletteColor003/PaletteColor021 pair,
	/// every literal in the class is distinct.
	/// </summary>
	public static readonly ArgbColor PaletteColor046 = new ArgbColor(4294902015L);

	public static readonly ArgbColor PaletteColor047 = new ArgbColor(4292664540L);

	public static readonly ArgbColor PaletteColor048 = new ArgbColor(4294506751L);

	public static readonly ArgbColor PaletteColor049 = new ArgbColor(4294956800L);

	public static readonly ArgbColor PaletteColor050 = new ArgbColor(4292519200L);

	public static readonly ArgbColor PaletteColor051 = new ArgbColor(4286611584L);

	public static readonly ArgbColor PaletteColor052 = new ArgbColor(4278222848L);

	public static readonly ArgbColor PaletteColor053 = new ArgbColor(4289593135L);

	public static readonly ArgbColor PaletteColor054 = new ArgbColor(4293984240L);

	public static readonly ArgbColor PaletteColor055 = new ArgbColor(4294928820L);

	public static readonly ArgbColor PaletteColor056 = new ArgbColor(4291648604L);

	public static readonly ArgbColor PaletteColor057 = new ArgbColor(4283105410L);

	public static readonly ArgbColor PaletteColor058 = new ArgbColor(4294967280L);

	public static readonly ArgbColor PaletteColor059 = new ArgbColor(4293977740L);

	public static readonly ArgbColor PaletteColor060 = new ArgbColor(4293322490L);

	/// <summary>
	/// This literal differs from PaletteColor073's by only 15, 4287090411L against 4287090426L, so
	/// the two are easy to confuse when editing.
	/// </summary>
	public static readonly ArgbColor PaletteColor061 = new ArgbColor(4294963445L);

	public static readonly ArgbColor PaletteColor062 = new ArgbColor(4286381056L);

	public static readonly ArgbColor PaletteColor063 = new ArgbColor(4294965965L);

	public static readonly ArgbColor PaletteColor064 = new ArgbColor(4289583334L);

	public static readonly ArgbColor PaletteColor065 = new ArgbColor(4293951616L);

	public static readonly ArgbColor PaletteColor066 = new ArgbColor(4292935679L);

	public static readonly ArgbColor PaletteColor067 = new ArgbColor(4294638290L);

	public static readonly ArgbColor PaletteColor068 = new ArgbColor(4292072403L);

	public static readonly ArgbColor PaletteColor069 = new ArgbColor(4287688336L);

	public static readonly ArgbColor PaletteColor070 = new ArgbColor(4294948545L);

	public static readonly ArgbColor PaletteColor071 = new ArgbColor(4294942842L);

	public static readonly ArgbColor PaletteColor072 = new ArgbColor(4280332970L);

	public static readonly ArgbColor PaletteColor073 = new ArgbColor(4287090426L);

	public static readonly ArgbColor PaletteColor074 = new ArgbColor(4286023833L);

	public static readonly ArgbColor PaletteColor075 = new ArgbColor(4289774814L);

	public static readonly ArgbColor PaletteColor076 = new ArgbColor(4294967264L);

	public static readonly ArgbColor PaletteColor077 = new ArgbColor(4278255360L);

	public static readonly ArgbColor PaletteColor078 = new ArgbColor(4281519410L);

	public static readonly ArgbColor PaletteColor079 = new ArgbColor(4294635750L);

	/// <summary>
	/// Repeats PaletteColor046's literal, so a change meant for both fields has to be made in both
	/// places.
	/// </summary>
	public static readonly ArgbColor PaletteColor080 = new ArgbColor(4294902015L);

	public static readonly ArgbColor PaletteColor081 = new ArgbColor(4286578688L);

	public static readonly ArgbColor PaletteColor082 = new ArgbColor(4284927402L);

	public static readonly ArgbColor PaletteColor083 = new ArgbColor(4278190285L);

	public static readonly ArgbColor PaletteColor084 = new ArgbColor(4290401747L);

	public static readonly ArgbColor PaletteColor085 = new ArgbColor(4287852763L);

	public static readonly ArgbColor PaletteColor086 = new ArgbColor(4282168177L);

	public static readonly ArgbColor PaletteColor087 = new ArgbColor(4286277870L);

	public static readonly ArgbColor PaletteColor088 = new ArgbColor(4278254234L);

	public static readonly ArgbColor PaletteColor089 = new ArgbColor(4282962380L);

	public static readonly ArgbColor PaletteColor090 = new ArgbColor(4291237253L);

	public static readonly ArgbColor PaletteColor091 = new ArgbColor(4279834992L);

	public static readonly ArgbColor PaletteColor092 = new ArgbColor(4294311930L);

	public static readonly ArgbColor PaletteColor093 = new ArgbColor(4294960353L);

	public static readonly ArgbColor PaletteColor094 = new ArgbColor(4294960309L);

	public static readonly ArgbColor PaletteColor095 = new ArgbColor(4294958765L);

	public static readonly ArgbColor PaletteColor096 = new ArgbColor(4278190208L);

	public static readonly ArgbColor PaletteColor097 = new ArgbColor(4294833638L);

	/// <summary>
	/// Nearly matches PaletteColor051, 4286611456L against 4286611584L, and differs from it by 128.
	/// </summary>
	public static readonly ArgbColor PaletteColor098 = new ArgbColor(4286611456L);

	public static readonly ArgbColor PaletteColor099 = new ArgbColor(4285238819L);

	public static readonly ArgbColor PaletteColor100 = new ArgbColor(4294944000L);

	public static readonly ArgbColor PaletteColor101 = new ArgbColor(4294919424L);

	public static readonly ArgbColor PaletteColor102 = new ArgbColor(4292505814L);

	public static readonly ArgbColor PaletteColor103 = new ArgbColor(4293847210L);

	public static readonly ArgbColor PaletteColor104 = new ArgbColor(4288215960L);

	public static readonly ArgbColor PaletteColor105 = new ArgbColor(4289720046L);

	public static readonly ArgbColor PaletteColor106 = new ArgbColor(4292571283L);

	public static readonly ArgbColor PaletteColor107 = new ArgbColor(4294963157L);

	public static readonly ArgbColor PaletteColor108 = new ArgbColor(4294957753L);

	public static readonly ArgbColor PaletteColor109 = new ArgbColor(4291659071L);

	public static readonly ArgbColor PaletteColor110 = new ArgbColor(4294951115L);

	public static readonly ArgbColor PaletteColor111 = new ArgbColor(4292714717L);

	public static readonly ArgbColor PaletteColor112 = new ArgbColor(4289781990L);

	/// <summary>
	/// Sits close to PaletteColor004, PaletteColor015 and PaletteColor081, all of which start with
	/// 4286578. Check every digit before editing any of them.
	/// </summary>
	public static readonly ArgbColor PaletteColor113 = new ArgbColor(4286578816L);

	public static readonly ArgbColor PaletteColor114 = new ArgbColor(4294901760L);

	public static readonly ArgbColor PaletteColor115 = new ArgbColor(4290547599L);

	public static readonly ArgbColor PaletteColor116 = new ArgbColor(4282477025L);

	public static readonly ArgbColor PaletteColor117 = new ArgbColor(4287317267L);

	public static readonly ArgbColor PaletteColor118 = new ArgbColor(4294606962L);

	public static readonly ArgbColor PaletteColor119 = new ArgbColor(4294222944L);

	public static readonly ArgbColor PaletteColor120 = new ArgbColor(4281240407L);

	public static readonly ArgbColor PaletteColor121 = new ArgbColor(4294964718L);

	public static readonly ArgbColor PaletteColor122 = new ArgbColor(4288696877L);

	public static readonly ArgbColor PaletteColor123 = new ArgbColor(4290822336L);

	public static readonly ArgbColor PaletteColor124 = new ArgbColor(4287090411L);

	public static readonly ArgbColor PaletteColor125 = new ArgbColor(4285160141L);

	/// <summary>
	/// Each value is stored as a long, so none of these literals overflows, even the largest at
	/// PaletteColor138.
	/// </summary>
	public static readonly ArgbColor PaletteColor126 = new ArgbColor(4285563024L);

	public static readonly ArgbColor PaletteColor127 = new ArgbColor(4294966010L);

	public static readonly ArgbColor PaletteColor128 = new ArgbColor(4278255487L);

	public static readonly ArgbColor PaletteColor129 = new ArgbColor(4282811060L);

	public static readonly ArgbColor PaletteColor130 = new ArgbColor(4291998860L);

	public static readonly ArgbColor PaletteColor131 = new ArgbColor(4278222976L);

	public static readonly ArgbColor PaletteColor132 = new ArgbColor(4292394968L);

	public static readonly ArgbColor PaletteColor133 = new ArgbColor(4294927175L);

	/// <summary>
	/// 16777215L is the only literal in the class below 4278190080L, the next smallest, at
	/// PaletteColor008. It is far smaller than every other entry, so a search over the upper range
	/// of these numbers would skip this field.
	/// </summary>
	public static readonly ArgbColor PaletteColor134 = new ArgbColor(16777215L);

	public static readonly ArgbColor PaletteColor135 = new ArgbColor(4282441936L);

	public static readonly ArgbColor PaletteColor136 = new ArgbColor(4293821166L);

	public static readonly ArgbColor PaletteColor137 = new ArgbColor(4294303411L);

	/// <summary>
	/// 4294967295L is the largest literal in the class. No other field is built from a greater
	/// number, and PaletteColor058 at 4294967280L is the next below it.
	/// </summary>
	public static readonly ArgbColor PaletteColor138 = new ArgbColor(4294967295L);

	/// <summary>
	/// Differs by 25 from PaletteColor006's literal, 4294309365L against 4294309340L, so the two
	/// fields are distinct.
	/// </summary>
	public static readonly ArgbColor PaletteColor139 = new ArgbColor(4294309365L);

	/// <summary>
	/// 4294967040L is the fourth largest literal here, after PaletteColor138, PaletteColor058 and
	/// PaletteColor076.
	/// </summary>
	public static readonly ArgbColor PaletteColor140 = new ArgbColor(4294967040L);

	/// <summary>
	/// Last field, and the last one initialized. A field added after it would be initialized after
	/// it, which changes nothing while no initializer reads another field.
	/// </summary>
	public static readonly ArgbColor PaletteColor141 = new ArgbColor(4288335154L);
}
