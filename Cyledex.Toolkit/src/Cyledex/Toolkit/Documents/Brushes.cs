/*
 * Gives callers a fixed set of named solid brushes, one per standard color, by converting each
 * matching Colors member to a SolidColorBrush once and keeping the result. The work is split into
 * two parallel blocks: 141 private static readonly fields, each filled by an explicit cast when
 * the type is initialized, then 141 public get-only properties that return those stored fields.
 * Nothing runs after initialization, so reading a property only loads a field and never builds a
 * new brush. Both blocks follow the alphabetical order of color names, and each property reads
 * exactly one field.
 */
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Implements standard colors as properties of type <see cref="SolidColorBrush"/>.
	/// </summary>
	/// <remarks>
	/// For each property defined in this class, there is a 'reference' property with the same name 
	/// in class <see cref="Colors"/>.
	/// </remarks>
	[ComVisible(true)]
	public static class Brushes
	{
        /// <summary>
        /// The cast runs once, during type initialization, and every later read of the matching
        /// property shares its result. What the cast does depends on the conversion between the
        /// type of Colors.AliceBlue and SolidColorBrush, but in either case it runs here and not in
        /// the getter. If any initializer in this block threw, the runtime would raise a
        /// TypeInitializationException, and every member of Brushes would keep failing from then
        /// on, not only that one color.
        /// </summary>
        private static readonly SolidColorBrush m_alicBlu = (SolidColorBrush)Colors.AliceBlue;
        private static readonly SolidColorBrush m_antWhi = (SolidColorBrush)Colors.AntiqueWhite;
        private static readonly SolidColorBrush m_aquaBru = (SolidColorBrush)Colors.Aqua;
        /// <summary>
        /// m_aquaBrus holds Aquamarine, while m_aquaBru on the line above holds Aqua; the names
        /// differ by one letter.
        /// </summary>
        private static readonly SolidColorBrush m_aquaBrus = (SolidColorBrush)Colors.Aquamarine;
        private static readonly SolidColorBrush m_azurBru = (SolidColorBrush)Colors.Azure;
        private static readonly SolidColorBrush m_beigBru = (SolidColorBrush)Colors.Beige;
        private static readonly SolidColorBrush m_bisBru = (SolidColorBrush)Colors.Bisque;
        /// <summary>
        /// readonly only stops the field from being pointed at another brush after initialization.
        /// It does not stop changes made through the brush object itself. If SolidColorBrush has
        /// settable state, a change made through Brushes.Black is seen by every other caller that
        /// reads Brushes.Black.
        /// </summary>
        private static readonly SolidColorBrush m_blackBru = (SolidColorBrush)Colors.Black;
        private static readonly SolidColorBrush m_blanAlm = (SolidColorBrush)Colors.BlanchedAlmond;
        private static readonly SolidColorBrush m_bluBru = (SolidColorBrush)Colors.Blue;
        private static readonly SolidColorBrush m_blueVioBru = (SolidColorBrush)Colors.BlueViolet;
        private static readonly SolidColorBrush m_browBru = (SolidColorBrush)Colors.Brown;
        private static readonly SolidColorBrush m_burlyWoBr = (SolidColorBrush)Colors.BurlyWood;
        private static readonly SolidColorBrush m_cadetBl = (SolidColorBrush)Colors.CadetBlue;
        private static readonly SolidColorBrush m_chartrBru = (SolidColorBrush)Colors.Chartreuse;
        private static readonly SolidColorBrush m_chocBru = (SolidColorBrush)Colors.Chocolate;
        /// <summary>
        /// m_cruBru holds Coral. Field names here do not reliably show which color a field holds.
        /// When editing, identify a field by the Colors member in its initializer, and identify its
        /// property by the field it returns, not by how similar the names look.
        /// </summary>
        private static readonly SolidColorBrush m_cruBru = (SolidColorBrush)Colors.Coral;
        private static readonly SolidColorBrush m_cornFlowBr = (SolidColorBrush)Colors.CornflowerBlue;
        private static readonly SolidColorBrush m_cornsBru = (SolidColorBrush)Colors.Cornsilk;
        private static readonly SolidColorBrush m_crimsBru = (SolidColorBrush)Colors.Crimson;
        private static readonly SolidColorBrush m_cyanBru = (SolidColorBrush)Colors.Cyan;
        private static readonly SolidColorBrush m_darkBlBru = (SolidColorBrush)Colors.DarkBlue;
        private static readonly SolidColorBrush m_darkCyaBr = (SolidColorBrush)Colors.DarkCyan;
        private static readonly SolidColorBrush m_darkGoldeBr = (SolidColorBrush)Colors.DarkGoldenrod;
        private static readonly SolidColorBrush m_darkGrBru = (SolidColorBrush)Colors.DarkGray;
        private static readonly SolidColorBrush m_darkGreBru = (SolidColorBrush)Colors.DarkGreen;
        private static readonly SolidColorBrush m_darkKhBru = (SolidColorBrush)Colors.DarkKhaki;
        private static readonly SolidColorBrush m_darkMagBr = (SolidColorBrush)Colors.DarkMagenta;
        private static readonly SolidColorBrush m_darkOligeBr = (SolidColorBrush)Colors.DarkOliveGreen;
        private static readonly SolidColorBrush m_darkOrangeBr = (SolidColorBrush)Colors.DarkOrange;
        private static readonly SolidColorBrush m_darkOrchBr = (SolidColorBrush)Colors.DarkOrchid;
        private static readonly SolidColorBrush m_darkRedBr = (SolidColorBrush)Colors.DarkRed;
        private static readonly SolidColorBrush m_darkSaBri = (SolidColorBrush)Colors.DarkSalmon;
        private static readonly SolidColorBrush m_darkSeaGreBr = (SolidColorBrush)Colors.DarkSeaGreen;
        private static readonly SolidColorBrush m_darkSlateBlueBr = (SolidColorBrush)Colors.DarkSlateBlue;
        private static readonly SolidColorBrush m_darkSlateGrBri = (SolidColorBrush)Colors.DarkSlateGray;
        private static readonly SolidColorBrush m_darkTurBri = (SolidColorBrush)Colors.DarkTurquoise;
        private static readonly SolidColorBrush m_darkVioBri = (SolidColorBrush)Colors.DarkViolet;
        private static readonly SolidColorBrush m_deepPinkBr = (SolidColorBrush)Colors.DeepPink;
        /// <summary>
        /// Field suffixes vary from line to line, and the code attaches no meaning to them. Every
        /// field has the same type and role, and only the Colors member on the right decides the
        /// color.
        /// </summary>
        private static readonly SolidColorBrush m_deepSkyBlueBrush = (SolidColorBrush)Colors.DeepSkyBlue;
        private static readonly SolidColorBrush m_dimGrBru = (SolidColorBrush)Colors.DimGray;
        private static readonly SolidColorBrush m_dodgBlBru = (SolidColorBrush)Colors.DodgerBlue;
        private static readonly SolidColorBrush m_fireBriBr = (SolidColorBrush)Colors.Firebrick;
        private static readonly SolidColorBrush m_floWhiBr = (SolidColorBrush)Colors.FloralWhite;
        private static readonly SolidColorBrush m_forGreBr = (SolidColorBrush)Colors.ForestGreen;
        private static readonly SolidColorBrush m_fucBru = (SolidColorBrush)Colors.Fuchsia;
        private static readonly SolidColorBrush m_gaiBru = (SolidColorBrush)Colors.Gainsboro;
        private static readonly SolidColorBrush m_ghoWhiteBrush = (SolidColorBrush)Colors.GhostWhite;
        /// <summary>
        /// m_goldenBr holds Gold, not Goldenrod; Goldenrod is m_goldene3Br on the next line.
        /// </summary>
        private static readonly SolidColorBrush m_goldenBr = (SolidColorBrush)Colors.Gold;
        private static readonly SolidColorBrush m_goldene3Br = (SolidColorBrush)Colors.Goldenrod;
        private static readonly SolidColorBrush m_grayBrus = (SolidColorBrush)Colors.Gray;
        private static readonly SolidColorBrush m_greenBr = (SolidColorBrush)Colors.Green;
        private static readonly SolidColorBrush m_gree4Br = (SolidColorBrush)Colors.GreenYellow;
        private static readonly SolidColorBrush m_honBru = (SolidColorBrush)Colors.Honeydew;
        private static readonly SolidColorBrush m_hotPinkBrush = (SolidColorBrush)Colors.HotPink;
        private static readonly SolidColorBrush m_indRedBr = (SolidColorBrush)Colors.IndianRed;
        private static readonly SolidColorBrush m_inBru = (SolidColorBrush)Colors.Indigo;
        private static readonly SolidColorBrush m_ivBru = (SolidColorBrush)Colors.Ivory;
        private static readonly SolidColorBrush m_khakiBr = (SolidColorBrush)Colors.Khaki;
        private static readonly SolidColorBrush m_lavBru = (SolidColorBrush)Colors.Lavender;
        private static readonly SolidColorBrush m_lavenBrus = (SolidColorBrush)Colors.LavenderBlush;
        private static readonly SolidColorBrush m_lawnGrBr = (SolidColorBrush)Colors.LawnGreen;
        private static readonly SolidColorBrush m_lemChifBr = (SolidColorBrush)Colors.LemonChiffon;
        private static readonly SolidColorBrush m_lightBlueBr = (SolidColorBrush)Colors.LightBlue;
        private static readonly SolidColorBrush m_lightCBr = (SolidColorBrush)Colors.LightCoral;
        private static readonly SolidColorBrush m_lightCyaBr = (SolidColorBrush)Colors.LightCyan;
        private static readonly SolidColorBrush m_lightGolBr = (SolidColorBrush)Colors.LightGoldenrodYellow;
        /// <summary>
        /// m_lightGr44 holds LightGray, and m_lightGrBr on the next line holds LightGreen. Swapping
        /// them in the property block would still compile, because every field has the same type,
        /// but each property would then hand out the other color.
        /// </summary>
        private static readonly SolidColorBrush m_lightGr44 = (SolidColorBrush)Colors.LightGray;
        private static readonly SolidColorBrush m_lightGrBr = (SolidColorBrush)Colors.LightGreen;
        private static readonly SolidColorBrush m_lightPinkBrus = (SolidColorBrush)Colors.LightPink;
        private static readonly SolidColorBrush m_lightSaBri = (SolidColorBrush)Colors.LightSalmon;
        private static readonly SolidColorBrush m_lightSeaGreBr = (SolidColorBrush)Colors.LightSeaGreen;
        private static readonly SolidColorBrush m_lightSkyBlueBru44 = (SolidColorBrush)Colors.LightSkyBlue;
        private static readonly SolidColorBrush m_lightSlateGrBru44 = (SolidColorBrush)Colors.LightSlateGray;
        private static readonly SolidColorBrush m_lightStBlueBru44 = (SolidColorBrush)Colors.LightSteelBlue;
        private static readonly SolidColorBrush m_lightYellowBru = (SolidColorBrush)Colors.LightYellow;
        private static readonly SolidColorBrush m_limBru = (SolidColorBrush)Colors.Lime;
        /// <summary>
        /// m_linGreBru holds LimeGreen, and m_linBru on the next line holds Linen; Lime itself is
        /// m_limBru on the line above.
        /// </summary>
        private static readonly SolidColorBrush m_linGreBru = (SolidColorBrush)Colors.LimeGreen;
        private static readonly SolidColorBrush m_linBru = (SolidColorBrush)Colors.Linen;
        private static readonly SolidColorBrush m_magenBr = (SolidColorBrush)Colors.Magenta;
        private static readonly SolidColorBrush m_marBru = (SolidColorBrush)Colors.Maroon;
        private static readonly SolidColorBrush m_mAquBru = (SolidColorBrush)Colors.MediumAquamarine;
        private static readonly SolidColorBrush m_mBluBru = (SolidColorBrush)Colors.MediumBlue;
        private static readonly SolidColorBrush m_mOrchBru = (SolidColorBrush)Colors.MediumOrchid;
        private static readonly SolidColorBrush m_mPurBru = (SolidColorBrush)Colors.MediumPurple;
        private static readonly SolidColorBrush m_mSeaGrBru = (SolidColorBrush)Colors.MediumSeaGreen;
        private static readonly SolidColorBrush m_mSlatBlBr = (SolidColorBrush)Colors.MediumSlateBlue;
        private static readonly SolidColorBrush m_mSpringBr = (SolidColorBrush)Colors.MediumSpringGreen;
        private static readonly SolidColorBrush m_medTurBFB = (SolidColorBrush)Colors.MediumTurquoise;
        private static readonly SolidColorBrush m_mVioRedBr = (SolidColorBrush)Colors.MediumVioletRed;
        /// <summary>
        /// m_minBrush is the brush for MidnightBlue.
        /// </summary>
        private static readonly SolidColorBrush m_minBrush = (SolidColorBrush)Colors.MidnightBlue;
        private static readonly SolidColorBrush m_mintCreBr = (SolidColorBrush)Colors.MintCream;
        private static readonly SolidColorBrush m_mistRosBr = (SolidColorBrush)Colors.MistyRose;
        private static readonly SolidColorBrush m_mocBru = (SolidColorBrush)Colors.Moccasin;
        /// <summary>
        /// m_navBru is NavajoWhite and m_navyBru is Navy; these two neighbors also have
        /// near-identical names.
        /// </summary>
        private static readonly SolidColorBrush m_navBru = (SolidColorBrush)Colors.NavajoWhite;
        private static readonly SolidColorBrush m_navyBru = (SolidColorBrush)Colors.Navy;
        private static readonly SolidColorBrush m_oldLacBr = (SolidColorBrush)Colors.OldLace;
        private static readonly SolidColorBrush m_olivBru = (SolidColorBrush)Colors.Olive;
        private static readonly SolidColorBrush m_olivDrBru = (SolidColorBrush)Colors.OliveDrab;
        /// <summary>
        /// m_orangeBrush holds Orange, and m_oraBrus on the next line holds OrangeRed.
        /// </summary>
        private static readonly SolidColorBrush m_orangeBrush = (SolidColorBrush)Colors.Orange;
        private static readonly SolidColorBrush m_oraBrus = (SolidColorBrush)Colors.OrangeRed;
        private static readonly SolidColorBrush m_orchBru = (SolidColorBrush)Colors.Orchid;
        private static readonly SolidColorBrush m_paleGoBr = (SolidColorBrush)Colors.PaleGoldenrod;
        private static readonly SolidColorBrush m_paleGreBr = (SolidColorBrush)Colors.PaleGreen;
        private static readonly SolidColorBrush m_paleTBr = (SolidColorBrush)Colors.PaleTurquoise;
        private static readonly SolidColorBrush m_paleViBr = (SolidColorBrush)Colors.PaleVioletRed;
        private static readonly SolidColorBrush m_paBrus = (SolidColorBrush)Colors.PapayaWhip;
        private static readonly SolidColorBrush m_peaBrus = (SolidColorBrush)Colors.PeachPuff;
        private static readonly SolidColorBrush m_perBru = (SolidColorBrush)Colors.Peru;
        private static readonly SolidColorBrush m_pinkBri = (SolidColorBrush)Colors.Pink;
        private static readonly SolidColorBrush m_plumBru = (SolidColorBrush)Colors.Plum;
        private static readonly SolidColorBrush m_powBlBru = (SolidColorBrush)Colors.PowderBlue;
        private static readonly SolidColorBrush m_purpBri = (SolidColorBrush)Colors.Purple;
        private static readonly SolidColorBrush m_redBru = (SolidColorBrush)Colors.Red;
        private static readonly SolidColorBrush m_rosyBrBr = (SolidColorBrush)Colors.RosyBrown;
        private static readonly SolidColorBrush m_royBBru = (SolidColorBrush)Colors.RoyalBlue;
        private static readonly SolidColorBrush m_sadBroBrs = (SolidColorBrush)Colors.SaddleBrown;
        private static readonly SolidColorBrush m_salmBru = (SolidColorBrush)Colors.Salmon;
        private static readonly SolidColorBrush m_sanyBrBr = (SolidColorBrush)Colors.SandyBrown;
        private static readonly SolidColorBrush m_seaBru = (SolidColorBrush)Colors.SeaGreen;
        private static readonly SolidColorBrush m_sheBru = (SolidColorBrush)Colors.SeaShell;
        private static readonly SolidColorBrush m_siennBr = (SolidColorBrush)Colors.Sienna;
        private static readonly SolidColorBrush m_silvBru = (SolidColorBrush)Colors.Silver;
        private static readonly SolidColorBrush m_skyBlBr = (SolidColorBrush)Colors.SkyBlue;
        private static readonly SolidColorBrush m_slateBlBr = (SolidColorBrush)Colors.SlateBlue;
        private static readonly SolidColorBrush m_slateGrBr = (SolidColorBrush)Colors.SlateGray;
        private static readonly SolidColorBrush m_snowBru = (SolidColorBrush)Colors.Snow;
        private static readonly SolidColorBrush m_sprinGBr = (SolidColorBrush)Colors.SpringGreen;
        private static readonly SolidColorBrush m_steelBlBr = (SolidColorBrush)Colors.SteelBlue;
        private static readonly SolidColorBrush m_tanBri = (SolidColorBrush)Colors.Tan;
        private static readonly SolidColorBrush m_teaBru = (SolidColorBrush)Colors.Teal;
        private static readonly SolidColorBrush m_thisBru = (SolidColorBrush)Colors.Thistle;
        private static readonly SolidColorBrush m_tomaBru = (SolidColorBrush)Colors.Tomato;
        /// <summary>
        /// Transparent goes through the same cast as the other colors, and this class handles it no
        /// differently. Any difference in how it draws comes from the value that Colors.Transparent
        /// carries.
        /// </summary>
        private static readonly SolidColorBrush m_tranBru = (SolidColorBrush)Colors.Transparent;
        private static readonly SolidColorBrush m_turBrus = (SolidColorBrush)Colors.Turquoise;
        private static readonly SolidColorBrush m_violetBrush = (SolidColorBrush)Colors.Violet;
        private static readonly SolidColorBrush m_wBru = (SolidColorBrush)Colors.Wheat;
        private static readonly SolidColorBrush m_whiBru = (SolidColorBrush)Colors.White;
        private static readonly SolidColorBrush m_whiteSmoBr = (SolidColorBrush)Colors.WhiteSmoke;
        private static readonly SolidColorBrush m_yellowBrus = (SolidColorBrush)Colors.Yellow;
        /// <summary>
        /// Static field initializers run top to bottom in the order written. None of them reads
        /// another field of this class, so reordering them has no effect. The class declares no
        /// static constructor, so the runtime may run this whole block at any point before the
        /// first field is read, not necessarily on the first property call. A new color needs a
        /// field here and a property below, both placed alphabetically so the two blocks stay
        /// aligned.
        /// </summary>
        private static readonly SolidColorBrush m_yelGreenBrush = (SolidColorBrush)Colors.YellowGreen;
        /// <summary>
        /// Each getter returns its stored field, so repeated reads give the same object,
        /// ReferenceEquals(Brushes.AliceBlue, Brushes.AliceBlue) is true, and no brush is created
        /// or converted when a property is read. There is no setter, so callers cannot replace the
        /// brush that a name refers to.
        /// </summary>
        public static SolidColorBrush AliceBlue => m_alicBlu;
        public static SolidColorBrush AntiqueWhite => m_antWhi;
        public static SolidColorBrush Aqua => m_aquaBru;
        public static SolidColorBrush Aquamarine => m_aquaBrus;
        public static SolidColorBrush Azure => m_azurBru;
        public static SolidColorBrush Beige => m_beigBru;
        public static SolidColorBrush Bisque => m_bisBru;
        /// <summary>
        /// The runtime runs type initialization once, even when several threads touch the class at
        /// the same time. A thread that reads a property first waits for the field block to finish,
        /// so a getter does not return a field that is still unassigned.
        /// </summary>
        public static SolidColorBrush Black => m_blackBru;
        public static SolidColorBrush BlanchedAlmond => m_blanAlm;
        public static SolidColorBrush Blue => m_bluBru;
        public static SolidColorBrush BlueViolet => m_blueVioBru;
        public static SolidColorBrush Brown => m_browBru;
        public static SolidColorBrush BurlyWood => m_burlyWoBr;
        public static SolidColorBrush CadetBlue => m_cadetBl;
        public static SolidColorBrush Chartreuse => m_chartrBru;
        public static SolidColorBrush Chocolate => m_chocBru;
        /// <summary>
        /// Coral returns m_cruBru, whose name shares nothing with the color, so this pairing is
        /// only visible through that field's initializer.
        /// </summary>
        public static SolidColorBrush Coral => m_cruBru;
        public static SolidColorBrush CornflowerBlue => m_cornFlowBr;
        public static SolidColorBrush Cornsilk => m_cornsBru;
        public static SolidColorBrush Crimson => m_crimsBru;
        public static SolidColorBrush Cyan => m_cyanBru;
        public static SolidColorBrush DarkBlue => m_darkBlBru;
        public static SolidColorBrush DarkCyan => m_darkCyaBr;
        public static SolidColorBrush DarkGoldenrod => m_darkGoldeBr;
        public static SolidColorBrush DarkGray => m_darkGrBru;
        public static SolidColorBrush DarkGreen => m_darkGreBru;
        public static SolidColorBrush DarkKhaki => m_darkKhBru;
        public static SolidColorBrush DarkMagenta => m_darkMagBr;
        public static SolidColorBrush DarkOliveGreen => m_darkOligeBr;
        public static SolidColorBrush DarkOrange => m_darkOrangeBr;
        public static SolidColorBrush DarkOrchid => m_darkOrchBr;
        public static SolidColorBrush DarkRed => m_darkRedBr;
        public static SolidColorBrush DarkSalmon => m_darkSaBri;
        public static SolidColorBrush DarkSeaGreen => m_darkSeaGreBr;
        public static SolidColorBrush DarkSlateBlue => m_darkSlateBlueBr;
        public static SolidColorBrush DarkSlateGray => m_darkSlateGrBri;
        public static SolidColorBrush DarkTurquoise => m_darkTurBri;
        public static SolidColorBrush DarkViolet => m_darkVioBri;
        public static SolidColorBrush DeepPink => m_deepPinkBr;
        /// <summary>
        /// The property name is the public contract. The field behind it is private and read only
        /// by this getter, so it can be renamed without affecting callers.
        /// </summary>
        public static SolidColorBrush DeepSkyBlue => m_deepSkyBlueBrush;
        public static SolidColorBrush DimGray => m_dimGrBru;
        public static SolidColorBrush DodgerBlue => m_dodgBlBru;
        public static SolidColorBrush Firebrick => m_fireBriBr;
        public static SolidColorBrush FloralWhite => m_floWhiBr;
        public static SolidColorBrush ForestGreen => m_forGreBr;
        public static SolidColorBrush Fuchsia => m_fucBru;
        public static SolidColorBrush Gainsboro => m_gaiBru;
        public static SolidColorBrush GhostWhite => m_ghoWhiteBrush;
        /// <summary>
        /// Gold returns m_goldenBr and Goldenrod returns m_goldene3Br, matching the field block.
        /// </summary>
        public static SolidColorBrush Gold => m_goldenBr;
        public static SolidColorBrush Goldenrod => m_goldene3Br;
        public static SolidColorBrush Gray => m_grayBrus;
        public static SolidColorBrush Green => m_greenBr;
        public static SolidColorBrush GreenYellow => m_gree4Br;
        public static SolidColorBrush Honeydew => m_honBru;
        public static SolidColorBrush HotPink => m_hotPinkBrush;
        public static SolidColorBrush IndianRed => m_indRedBr;
        public static SolidColorBrush Indigo => m_inBru;
        public static SolidColorBrush Ivory => m_ivBru;
        public static SolidColorBrush Khaki => m_khakiBr;
        public static SolidColorBrush Lavender => m_lavBru;
        public static SolidColorBrush LavenderBlush => m_lavenBrus;
        public static SolidColorBrush LawnGreen => m_lawnGrBr;
        public static SolidColorBrush LemonChiffon => m_lemChifBr;
        public static SolidColorBrush LightBlue => m_lightBlueBr;
        public static SolidColorBrush LightCoral => m_lightCBr;
        public static SolidColorBrush LightCyan => m_lightCyaBr;
        public static SolidColorBrush LightGoldenrodYellow => m_lightGolBr;
        /// <summary>
        /// LightGray returns m_lightGr44, and LightGreen on the next line returns m_lightGrBr, in
        /// the same order as the fields above.
        /// </summary>
        public static SolidColorBrush LightGray => m_lightGr44;
        public static SolidColorBrush LightGreen => m_lightGrBr;
        public static SolidColorBrush LightPink => m_lightPinkBrus;
        public static SolidColorBrush LightSalmon => m_lightSaBri;
        public static SolidColorBrush LightSeaGreen => m_lightSeaGreBr;
        /// <summary>
        /// LightSkyBlue, LightSlateGray and LightSteelBlue each read a different field ending in
        /// 44, and each of those fields is filled from its own Colors member.
        /// </summary>
        public static SolidColorBrush LightSkyBlue => m_lightSkyBlueBru44;
        public static SolidColorBrush LightSlateGray => m_lightSlateGrBru44;
        public static SolidColorBrush LightSteelBlue => m_lightStBlueBru44;
        public static SolidColorBrush LightYellow => m_lightYellowBru;
        public static SolidColorBrush Lime => m_limBru;
        /// <summary>
        /// LimeGreen returns m_linGreBru; Linen on the next line returns m_linBru.
        /// </summary>
        public static SolidColorBrush LimeGreen => m_linGreBru;
        public static SolidColorBrush Linen => m_linBru;
        public static SolidColorBrush Magenta => m_magenBr;
        public static SolidColorBrush Maroon => m_marBru;
        public static SolidColorBrush MediumAquamarine => m_mAquBru;
        public static SolidColorBrush MediumBlue => m_mBluBru;
        public static SolidColorBrush MediumOrchid => m_mOrchBru;
        public static SolidColorBrush MediumPurple => m_mPurBru;
        public static SolidColorBrush MediumSeaGreen => m_mSeaGrBru;
        public static SolidColorBrush MediumSlateBlue => m_mSlatBlBr;
        public static SolidColorBrush MediumSpringGreen => m_mSpringBr;
        public static SolidColorBrush MediumTurquoise => m_medTurBFB;
        public static SolidColorBrush MediumVioletRed => m_mVioRedBr;
        /// <summary>
        /// MidnightBlue returns m_minBrush.
        /// </summary>
        public static SolidColorBrush MidnightBlue => m_minBrush;
        public static SolidColorBrush MintCream => m_mintCreBr;
        public static SolidColorBrush MistyRose => m_mistRosBr;
        public static SolidColorBrush Moccasin => m_mocBru;
        /// <summary>
        /// NavajoWhite returns m_navBru and Navy returns m_navyBru. Because the field names are so
        /// close, the shared alphabetical order is the quickest way to confirm the pairing.
        /// </summary>
        public static SolidColorBrush NavajoWhite => m_navBru;
        public static SolidColorBrush Navy => m_navyBru;
        public static SolidColorBrush OldLace => m_oldLacBr;
        public static SolidColorBrush Olive => m_olivBru;
        public static SolidColorBrush OliveDrab => m_olivDrBru;
        /// <summary>
        /// Orange returns m_orangeBrush and OrangeRed returns m_oraBrus.
        /// </summary>
        public static SolidColorBrush Orange => m_orangeBrush;
        public static SolidColorBrush OrangeRed => m_oraBrus;
        public static SolidColorBrush Orchid => m_orchBru;
        public static SolidColorBrush PaleGoldenrod => m_paleGoBr;
        public static SolidColorBrush PaleGreen => m_paleGreBr;
        public static SolidColorBrush PaleTurquoise => m_paleTBr;
        public static SolidColorBrush PaleVioletRed => m_paleViBr;
        public static SolidColorBrush PapayaWhip => m_paBrus;
        public static SolidColorBrush PeachPuff => m_peaBrus;
        public static SolidColorBrush Peru => m_perBru;
        public static SolidColorBrush Pink => m_pinkBri;
        public static SolidColorBrush Plum => m_plumBru;
        public static SolidColorBrush PowderBlue => m_powBlBru;
        public static SolidColorBrush Purple => m_purpBri;
        public static SolidColorBrush Red => m_redBru;
        public static SolidColorBrush RosyBrown => m_rosyBrBr;
        public static SolidColorBrush RoyalBlue => m_royBBru;
        public static SolidColorBrush SaddleBrown => m_sadBroBrs;
        public static SolidColorBrush Salmon => m_salmBru;
        public static SolidColorBrush SandyBrown => m_sanyBrBr;
        public static SolidColorBrush SeaGreen => m_seaBru;
        public static SolidColorBrush SeaShell => m_sheBru;
        public static SolidColorBrush Sienna => m_siennBr;
        public static SolidColorBrush Silver => m_silvBru;
        public static SolidColorBrush SkyBlue => m_skyBlBr;
        public static SolidColorBrush SlateBlue => m_slateBlBr;
        public static SolidColorBrush SlateGray => m_slateGrBr;
        public static SolidColorBrush Snow => m_snowBru;
        public static SolidColorBrush SpringGreen => m_sprinGBr;
        public static SolidColorBrush SteelBlue => m_steelBlBr;
        public static SolidColorBrush Tan => m_tanBri;
        public static SolidColorBrush Teal => m_teaBru;
        public static SolidColorBrush Thistle => m_thisBru;
        public static SolidColorBrush Tomato => m_tomaBru;
        /// <summary>
        /// Transparent is an ordinary member of the set. Callers that test for it by reference can
        /// compare against this property, because it always returns m_tranBru.
        /// </summary>
        public static SolidColorBrush Transparent => m_tranBru;
        public static SolidColorBrush Turquoise => m_turBrus;
        public static SolidColorBrush Violet => m_violetBrush;
        public static SolidColorBrush Wheat => m_wBru;
        public static SolidColorBrush White => m_whiBru;
        public static SolidColorBrush WhiteSmoke => m_whiteSmoBr;
        public static SolidColorBrush Yellow => m_yellowBrus;
        /// <summary>
        /// This is the last getter, and the Nth getter in this block returns the Nth field above,
        /// so the two blocks match entry for entry. The compiler cannot catch a getter that returns
        /// the wrong field, because every field has the same type. A new or moved entry should
        /// therefore be checked against the Colors member in its field's initializer.
        /// </summary>
        public static SolidColorBrush YellowGreen => m_yelGreenBrush;
    }
}
