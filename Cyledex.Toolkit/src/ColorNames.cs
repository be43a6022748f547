/*
 * Maps color kinds to display names through a static table of entries. Each entry pairs a kind
 * with a color value, a packed ARGB number and two names. GetName(ColorKind) finds a kind's entry
 * by linear search and picks one of its two names from the instance's culture. The ColorValue2
 * overload either names a value by its kind or formats its components into text. ParseKind and
 * GetKinds are static helpers over the same table: one validates a raw value's kind, the other
 * lists kinds in table order. The culture is the only per-instance state; the table is shared by
 * every instance.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;

/// <summary>
/// Instances differ only in the culture they hold. The entry table and every lookup are static, so
/// one instance per culture is enough and GetName reads no other state that can change.
/// </summary>
internal sealed class ColorNames
{
    /// <summary>
    /// Set once by a constructor. Only GetName(ColorKind) reads it, and there only its two-letter
    /// ISO language code decides which of an entry's two names is returned.
    /// </summary>
    private readonly CultureInfo culture;

    /// <summary>
    /// Reads Thread.CurrentThread.CurrentUICulture once, at construction. If the thread's UI
    /// culture changes later, an instance already built keeps the old culture, so code that
    /// switches culture needs a new instance to get the other name.
    /// </summary>
    public ColorNames () : this (Thread.CurrentThread.CurrentUICulture) { }
    /// <summary>
    /// Stores the given culture without checking it. GetName(ColorKind) reads its
    /// TwoLetterISOLanguageName on every call, so a bad culture shows up there and not here.
    /// </summary>
    public ColorNames (CultureInfo culture) => this.culture = culture;

    /// <summary>
    /// The table behind every method of this class. Each row gives a kind, a color value from an
    /// AnnotationDefaults method, a packed ARGB number, DisplayName, then AlternateName. Order
    /// matters: GetKinds copies kinds in this order and skips index 0 when transparency is
    /// excluded, so the Transparent row must stay first. FindEntry returns the first row whose kind
    /// matches, so a kind listed twice only ever yields its earlier row. Some rows, such as
    /// Transparent, Beige, Khaki and Gold, pass the same string id for both names, so both names
    /// come from one decoded string.
    /// </summary>
    internal static ColorEntry[] ColorEntries =
    {
        new ColorEntry (ColorKind.Transparent, AnnotationDefaults.uev (), 0x00FFFFFF, ResourceStrings2.DecodeString (1197385210), ResourceStrings2.DecodeString (1197385210)),
        new ColorEntry (ColorKind.Black, AnnotationDefaults.tzz (), 0xFF000000, ResourceStrings2.DecodeString (1197385160), ResourceStrings2.DecodeString (1197385156)),
        new ColorEntry (ColorKind.DarkSlateGray, AnnotationDefaults.ubb (), 0xFF8FBC8F, ResourceStrings2.DecodeString (1197385174), ResourceStrings2.DecodeString (1197385018)),
        new ColorEntry (ColorKind.SlateGray, AnnotationDefaults.uen (), 0xFF708090, ResourceStrings2.DecodeString (1197384961), ResourceStrings2.DecodeString (1197384977)),
        new ColorEntry (ColorKind.LightSlateGray, AnnotationDefaults.ucn (), 0xFF778899, ResourceStrings2.DecodeString (1197385060), ResourceStrings2.DecodeString (1197385033)),
        new ColorEntry (ColorKind.LightSteelBlue, AnnotationDefaults.uco (), 0xFFB0C4DE, ResourceStrings2.DecodeString (1197385047), ResourceStrings2.DecodeString (1197386424)),
        new ColorEntry (ColorKind.DimGray, AnnotationDefaults.ubg (), 0xFF696969, ResourceStrings2.DecodeString (1197386371), ResourceStrings2.DecodeString (1197386397)),
        new ColorEntry (ColorKind.Gray, AnnotationDefaults.ubq (), 0xFF808080, ResourceStrings2.DecodeString (1197386470), ResourceStrings2.DecodeString (1197386493)),
        new ColorEntry (ColorKind.DarkGray, AnnotationDefaults.uaq (), 0xFFA9A9A9, ResourceStrings2.DecodeString (1197386440), ResourceStrings2.DecodeString (1197386459)),
        new ColorEntry (ColorKind.Silver, AnnotationDefaults.uek (), 0xFFC0C0C0, ResourceStrings2.DecodeString (1197386280), ResourceStrings2.DecodeString (1197386277)),
        new ColorEntry (ColorKind.Gainsboro, AnnotationDefaults.ubm (), 0xFFDCDCDC, ResourceStrings2.DecodeString (1197386294), ResourceStrings2.DecodeString (1197386246)),
        new ColorEntry (ColorKind.WhiteSmoke, AnnotationDefaults.ufa (), 0xFFF5F5F5, ResourceStrings2.DecodeString (1197386344), ResourceStrings2.DecodeString (1197386361)),
        new ColorEntry (ColorKind.GhostWhite, AnnotationDefaults.ubn (), 0xFFF8F8FF, ResourceStrings2.DecodeString (1197386313), ResourceStrings2.DecodeString (1197386334)),
        new ColorEntry (ColorKind.White, AnnotationDefaults.uez (), 0xFFFFFFFF, ResourceStrings2.DecodeString (1197386669), ResourceStrings2.DecodeString (1197386681)),
        new ColorEntry (ColorKind.Snow, AnnotationDefaults.ueo (), 0xFFFFFAFA, ResourceStrings2.DecodeString (1197386676), ResourceStrings2.DecodeString (1197386627)),
        new ColorEntry (ColorKind.Ivory, AnnotationDefaults.ubx (), 0xFFFFFFF0, ResourceStrings2.DecodeString (1197386640), ResourceStrings2.DecodeString (1197386732)),
        new ColorEntry (ColorKind.FloralWhite, AnnotationDefaults.ubj (), 0xFFFFFAF0, ResourceStrings2.DecodeString (1197386748), ResourceStrings2.DecodeString (1197386690)),
        new ColorEntry (ColorKind.SeaShell, AnnotationDefaults.uei (), 0xFFFFF5EE, ResourceStrings2.DecodeString (1197386707), ResourceStrings2.DecodeString (1197386530)),
        new ColorEntry (ColorKind.OldLace, AnnotationDefaults.udk (), 0xFFFDF5E6, ResourceStrings2.DecodeString (1197386556), ResourceStrings2.DecodeString (1197386510)),
        new ColorEntry (ColorKind.Linen, AnnotationDefaults.ucs (), 0xFFFAF0E6, ResourceStrings2.DecodeString (1197386520), ResourceStrings2.DecodeString (1197386516)),
        new ColorEntry (ColorKind.AntiqueWhite, AnnotationDefaults.tzt (), 0xFFFAEBD7, ResourceStrings2.DecodeString (1197386593), ResourceStrings2.DecodeString (1197386612)),
        new ColorEntry (ColorKind.BlanchedAlmond, AnnotationDefaults.uaa (), 0xFFFFEBCD, ResourceStrings2.DecodeString (1197386587), ResourceStrings2.DecodeString (1197385900)),
        new ColorEntry (ColorKind.PapayaWhip, AnnotationDefaults.udu (), 0xFFFFEFD5, ResourceStrings2.DecodeString (1197385917), ResourceStrings2.DecodeString (1197385858)),
        new ColorEntry (ColorKind.Beige, AnnotationDefaults.tzx (), 0xFFF5F5DC, ResourceStrings2.DecodeString (1197385872), ResourceStrings2.DecodeString (1197385872)),
        new ColorEntry (ColorKind.Cornsilk, AnnotationDefaults.uak (), 0xFFFFF8DC, ResourceStrings2.DecodeString (1197385964), ResourceStrings2.DecodeString (1197385983)),
        new ColorEntry (ColorKind.LightGoldenrodYellow, AnnotationDefaults.ucg (), 0xFFFAFAD2, ResourceStrings2.DecodeString (1197385930), ResourceStrings2.DecodeString (1197385937)),
        new ColorEntry (ColorKind.LightYellow, AnnotationDefaults.ucp (), 0xFFFFFFE0, ResourceStrings2.DecodeString (1197385787), ResourceStrings2.DecodeString (1197385737)),
        new ColorEntry (ColorKind.LemonChiffon, AnnotationDefaults.ucc (), 0xFFFFFACD, ResourceStrings2.DecodeString (1197385752), ResourceStrings2.DecodeString (1197385839)),
        new ColorEntry (ColorKind.PaleGoldenrod, AnnotationDefaults.udq (), 0xFFEEE8AA, ResourceStrings2.DecodeString (1197385853), ResourceStrings2.DecodeString (1197385793)),
        new ColorEntry (ColorKind.Khaki, AnnotationDefaults.uby (), 0xFFF0E68C, ResourceStrings2.DecodeString (1197386152), ResourceStrings2.DecodeString (1197386152)),
        new ColorEntry (ColorKind.Yellow, AnnotationDefaults.ufb (), 0xFFFFFF00, ResourceStrings2.DecodeString (1197386148), ResourceStrings2.DecodeString (1197386161)),
        new ColorEntry (ColorKind.Gold, AnnotationDefaults.ubo (), 0xFFFFD700, ResourceStrings2.DecodeString (1197386124), ResourceStrings2.DecodeString (1197386124)),
        new ColorEntry (ColorKind.Orange, AnnotationDefaults.udn (), 0xFFFFA500, ResourceStrings2.DecodeString (1197386139), ResourceStrings2.DecodeString (1197386139)),
        new ColorEntry (ColorKind.DarkOrange, AnnotationDefaults.uav (), 0xFFFF8C00, ResourceStrings2.DecodeString (1197386132), ResourceStrings2.DecodeString (1197386213)),
        new ColorEntry (ColorKind.Goldenrod, AnnotationDefaults.ubp (), 0xFFDAA520, ResourceStrings2.DecodeString (1197386190), ResourceStrings2.DecodeString (1197386206)),
        new ColorEntry (ColorKind.DarkGoldenrod, AnnotationDefaults.uap (), 0xFFB8860B, ResourceStrings2.DecodeString (1197386025), ResourceStrings2.DecodeString (1197386045)),
        new ColorEntry (ColorKind.Peru, AnnotationDefaults.udw (), 0xFFCD853F, ResourceStrings2.DecodeString (1197385988), ResourceStrings2.DecodeString (1197385988)),
        new ColorEntry (ColorKind.Chocolate, AnnotationDefaults.uah (), 0xFFD2691E, ResourceStrings2.DecodeString (1197386003), ResourceStrings2.DecodeString (1197386083)),
        new ColorEntry (ColorKind.SaddleBrown, AnnotationDefaults.uee (), 0xFF8B4513, ResourceStrings2.DecodeString (1197386096), ResourceStrings2.DecodeString (1197386054)),
        new ColorEntry (ColorKind.Sienna, AnnotationDefaults.uej (), 0xFFA0522D, ResourceStrings2.DecodeString (1197386068), ResourceStrings2.DecodeString (1197387425)),
        new ColorEntry (ColorKind.Brown, AnnotationDefaults.uad (), 0xFFA52A2A, ResourceStrings2.DecodeString (1197387453), ResourceStrings2.DecodeString (1197387401)),
        new ColorEntry (ColorKind.DarkRed, AnnotationDefaults.uax (), 0xFF8B0000, ResourceStrings2.DecodeString (1197387397), ResourceStrings2.DecodeString (1197387415)),
        new ColorEntry (ColorKind.Maroon, AnnotationDefaults.ucu (), 0xFF800000, ResourceStrings2.DecodeString (1197387495), ResourceStrings2.DecodeString (1197387504)),
        new ColorEntry (ColorKind.PaleTurquoise, AnnotationDefaults.uds (), 0xFFAFEEEE, ResourceStrings2.DecodeString (1197387461), ResourceStrings2.DecodeString (1197387305)),
        new ColorEntry (ColorKind.Firebrick, AnnotationDefaults.ubi (), 0xFFB22222, ResourceStrings2.DecodeString (1197387314), ResourceStrings2.DecodeString (1197387266)),
        new ColorEntry (ColorKind.IndianRed, AnnotationDefaults.ubv (), 0xFFCD5C5C, ResourceStrings2.DecodeString (1197387295), ResourceStrings2.DecodeString (1197387375)),
        new ColorEntry (ColorKind.Crimson, AnnotationDefaults.ual (), 0xFFDC143C, ResourceStrings2.DecodeString (1197387388), ResourceStrings2.DecodeString (1197387342)),
        new ColorEntry (ColorKind.Red, AnnotationDefaults.ueb (), 0xFFFF0000, ResourceStrings2.DecodeString (1197387356), ResourceStrings2.DecodeString (1197387690)),
        new ColorEntry (ColorKind.OrangeRed, AnnotationDefaults.udo (), 0xFFFF4500, ResourceStrings2.DecodeString (1197387680), ResourceStrings2.DecodeString (1197387696)),
        new ColorEntry (ColorKind.Tomato, AnnotationDefaults.ueu (), 0xFFFF6347, ResourceStrings2.DecodeString (1197387648), ResourceStrings2.DecodeString (1197387677)),
        new ColorEntry (ColorKind.Coral, AnnotationDefaults.uai (), 0xFFFF7F50, ResourceStrings2.DecodeString (1197387758), ResourceStrings2.DecodeString (1197387770)),
        new ColorEntry (ColorKind.Salmon, AnnotationDefaults.uef (), 0xFFFA8072, ResourceStrings2.DecodeString (1197387764), ResourceStrings2.DecodeString (1197387713)),
        new ColorEntry (ColorKind.LightCoral, AnnotationDefaults.uce (), 0xFFF08080, ResourceStrings2.DecodeString (1197387741), ResourceStrings2.DecodeString (1197387554)),
        new ColorEntry (ColorKind.DarkSalmon, AnnotationDefaults.uay (), 0xFFE9967A, ResourceStrings2.DecodeString (1197387531), ResourceStrings2.DecodeString (1197387544)),
        new ColorEntry (ColorKind.LightSalmon, AnnotationDefaults.uck (), 0xFFFFA07A, ResourceStrings2.DecodeString (1197387628), ResourceStrings2.DecodeString (1197387634)),
        new ColorEntry (ColorKind.SandyBrown, AnnotationDefaults.ueg (), 0xFFF4A460, ResourceStrings2.DecodeString (1197387585), ResourceStrings2.DecodeString (1197387606)),
        new ColorEntry (ColorKind.RosyBrown, AnnotationDefaults.uec (), 0xFFBC8F8F, ResourceStrings2.DecodeString (1197386918), ResourceStrings2.DecodeString (1197386934)),
        new ColorEntry (ColorKind.Tan, AnnotationDefaults.uer (), 0xFFD2B48C, ResourceStrings2.DecodeString (1197386881), ResourceStrings2.DecodeString (1197386911)),
        new ColorEntry (ColorKind.BurlyWood, AnnotationDefaults.uae (), 0xFFDEB887, ResourceStrings2.DecodeString (1197386991), ResourceStrings2.DecodeString (1197387007)),
        new ColorEntry (ColorKind.Wheat, AnnotationDefaults.uey (), 0xFFF5DEB3, ResourceStrings2.DecodeString (1197386949), ResourceStrings2.DecodeString (1197386961)),
        new ColorEntry (ColorKind.PeachPuff, AnnotationDefaults.udv (), 0xFFFFDAB9, ResourceStrings2.DecodeString (1197386786), ResourceStrings2.DecodeString (1197386802)),
        new ColorEntry (ColorKind.NavajoWhite, AnnotationDefaults.udi (), 0xFFFFDEAD, ResourceStrings2.DecodeString (1197386765), ResourceStrings2.DecodeString (1197386771)),
        new ColorEntry (ColorKind.Bisque, AnnotationDefaults.tzy (), 0xFFFFE4C4, ResourceStrings2.DecodeString (1197386848), ResourceStrings2.DecodeString (1197386877)),
        new ColorEntry (ColorKind.Moccasin, AnnotationDefaults.udh (), 0xFFFFE4B5, ResourceStrings2.DecodeString (1197386820), ResourceStrings2.DecodeString (1197386839)),
        new ColorEntry (ColorKind.LavenderBlush, AnnotationDefaults.uca (), 0xFFFFF0F5, ResourceStrings2.DecodeString (1197387174), ResourceStrings2.DecodeString (1197387146)),
        new ColorEntry (ColorKind.MistyRose, AnnotationDefaults.udg (), 0xFFFFE4E1, ResourceStrings2.DecodeString (1197387167), ResourceStrings2.DecodeString (1197387247)),
        new ColorEntry (ColorKind.Pink, AnnotationDefaults.udx (), 0xFFFFC0CB, ResourceStrings2.DecodeString (1197387257), ResourceStrings2.DecodeString (1197387252)),
        new ColorEntry (ColorKind.LightPink, AnnotationDefaults.ucj (), 0xFFFFB6C1, ResourceStrings2.DecodeString (1197387203), ResourceStrings2.DecodeString (1197387219)),
        new ColorEntry (ColorKind.HotPink, AnnotationDefaults.ubu (), 0xFFFF69B4, ResourceStrings2.DecodeString (1197387042), ResourceStrings2.DecodeString (1197387068)),
        new ColorEntry (ColorKind.Magenta, AnnotationDefaults.uct (), 0xFFFF00FF, ResourceStrings2.DecodeString (1197387015), ResourceStrings2.DecodeString (1197387025)),
        new ColorEntry (ColorKind.DeepPink, AnnotationDefaults.ube (), 0xFFFF1493, ResourceStrings2.DecodeString (1197387110), ResourceStrings2.DecodeString (1197387121)),
        new ColorEntry (ColorKind.MediumVioletRed, AnnotationDefaults.udd (), 0xFFC71585, ResourceStrings2.DecodeString (1197387072), ResourceStrings2.DecodeString (1197380266)),
        new ColorEntry (ColorKind.PaleVioletRed, AnnotationDefaults.udt (), 0xFFDB7093, ResourceStrings2.DecodeString (1197380273), ResourceStrings2.DecodeString (1197380229)),
        new ColorEntry (ColorKind.Plum, AnnotationDefaults.udy (), 0xFFDDA0DD, ResourceStrings2.DecodeString (1197380322), ResourceStrings2.DecodeString (1197380345)),
        new ColorEntry (ColorKind.Thistle, AnnotationDefaults.uet (), 0xFFD8BFD8, ResourceStrings2.DecodeString (1197380299), ResourceStrings2.DecodeString (1197380293)),
        new ColorEntry (ColorKind.Lavender, AnnotationDefaults.ubz (), 0xFFE6E6FA, ResourceStrings2.DecodeString (1197380310), ResourceStrings2.DecodeString (1197380129)),
        new ColorEntry (ColorKind.Violet, AnnotationDefaults.uex (), 0xFFEE82EE, ResourceStrings2.DecodeString (1197380144), ResourceStrings2.DecodeString (1197380109)),
        new ColorEntry (ColorKind.Orchid, AnnotationDefaults.udp (), 0xFFDA70D6, ResourceStrings2.DecodeString (1197380127), ResourceStrings2.DecodeString (1197380200)),
        new ColorEntry (ColorKind.DarkMagenta, AnnotationDefaults.uat (), 0xFF8B008B, ResourceStrings2.DecodeString (1197380219), ResourceStrings2.DecodeString (1197380169)),
        new ColorEntry (ColorKind.Purple, AnnotationDefaults.uea (), 0xFF800080, ResourceStrings2.DecodeString (1197380182), ResourceStrings2.DecodeString (1197380109)),
        new ColorEntry (ColorKind.Indigo, AnnotationDefaults.ubw (), 0xFF4B0082, ResourceStrings2.DecodeString (1197380515), ResourceStrings2.DecodeString (1197380515)),
        new ColorEntry (ColorKind.BlueViolet, AnnotationDefaults.uac (), 0xFF8A2BE2, ResourceStrings2.DecodeString (1197380540), ResourceStrings2.DecodeString (1197380493)),
        new ColorEntry (ColorKind.DarkViolet, AnnotationDefaults.ubd (), 0xFF9400D3, ResourceStrings2.DecodeString (1197380499), ResourceStrings2.DecodeString (1197380576)),
        new ColorEntry (ColorKind.DarkOrchid, AnnotationDefaults.uaw (), 0xFF9932CC, ResourceStrings2.DecodeString (1197380554), ResourceStrings2.DecodeString (1197380571)),
        new ColorEntry (ColorKind.MediumPurple, AnnotationDefaults.ucy (), 0xFF9370DB, ResourceStrings2.DecodeString (1197380397), ResourceStrings2.DecodeString (1197380400)),
        new ColorEntry (ColorKind.MediumOrchid, AnnotationDefaults.ucx (), 0xFFBA55D3, ResourceStrings2.DecodeString (1197380376), ResourceStrings2.DecodeString (1197380463)),
        new ColorEntry (ColorKind.MediumSlateBlue, AnnotationDefaults.uda (), 0xFF7B68EE, ResourceStrings2.DecodeString (1197380471), ResourceStrings2.DecodeString (1197380441)),
        new ColorEntry (ColorKind.SlateBlue, AnnotationDefaults.uem (), 0xFF6A5ACD, ResourceStrings2.DecodeString (1197379770), ResourceStrings2.DecodeString (1197379722)),
        new ColorEntry (ColorKind.DarkSlateBlue, AnnotationDefaults.uba (), 0xFF483D8B, ResourceStrings2.DecodeString (1197379737), ResourceStrings2.DecodeString (1197385018)),
        new ColorEntry (ColorKind.MidnightBlue, AnnotationDefaults.ude (), 0xFF191970, ResourceStrings2.DecodeString (1197379821), ResourceStrings2.DecodeString (1197379824)),
        new ColorEntry (ColorKind.Navy, AnnotationDefaults.udj (), 0xFF000080, ResourceStrings2.DecodeString (1197379803), ResourceStrings2.DecodeString (1197379798)),
        new ColorEntry (ColorKind.DarkBlue, AnnotationDefaults.uan (), 0xFF00008B, ResourceStrings2.DecodeString (1197379623), ResourceStrings2.DecodeString (1197379638)),
        new ColorEntry (ColorKind.LightGray, AnnotationDefaults.uch (), 0xFFD3D3D3, ResourceStrings2.DecodeString (1197379591), ResourceStrings2.DecodeString (1197379607)),
        new ColorEntry (ColorKind.MediumBlue, AnnotationDefaults.ucw (), 0xFF0000CD, ResourceStrings2.DecodeString (1197379686), ResourceStrings2.DecodeString (1197379703)),
        new ColorEntry (ColorKind.Blue, AnnotationDefaults.uab (), 0xFF0000FF, ResourceStrings2.DecodeString (1197379652), ResourceStrings2.DecodeString (1197379667)),
        new ColorEntry (ColorKind.RoyalBlue, AnnotationDefaults.ued (), 0xFF4169E1, ResourceStrings2.DecodeString (1197380014), ResourceStrings2.DecodeString (1197380030)),
        new ColorEntry (ColorKind.SteelBlue, AnnotationDefaults.ueq (), 0xFF4682B4, ResourceStrings2.DecodeString (1197379983), ResourceStrings2.DecodeString (1197379999)),
        new ColorEntry (ColorKind.CornflowerBlue, AnnotationDefaults.uaj (), 0xFF6495ED, ResourceStrings2.DecodeString (1197380079), ResourceStrings2.DecodeString (1197380080)),
        new ColorEntry (ColorKind.DodgerBlue, AnnotationDefaults.ubh (), 0xFF1E90FF, ResourceStrings2.DecodeString (1197380037), ResourceStrings2.DecodeString (1197379882)),
        new ColorEntry (ColorKind.DeepSkyBlue, AnnotationDefaults.ubf (), 0xFF00BFFF, ResourceStrings2.DecodeString (1197379896), ResourceStrings2.DecodeString (1197379854)),
        new ColorEntry (ColorKind.LightSkyBlue, AnnotationDefaults.ucm (), 0xFF87CEFA, ResourceStrings2.DecodeString (1197379862), ResourceStrings2.DecodeString (1197379941)),
        new ColorEntry (ColorKind.SkyBlue, AnnotationDefaults.uel (), 0xFF87CEEB, ResourceStrings2.DecodeString (1197379917), ResourceStrings2.DecodeString (1197379935)),
        new ColorEntry (ColorKind.LightBlue, AnnotationDefaults.ucd (), 0xFFADD8E6, ResourceStrings2.DecodeString (1197381292), ResourceStrings2.DecodeString (1197381308)),
        new ColorEntry (ColorKind.Cyan, AnnotationDefaults.uam (), 0xFF00FFFF, ResourceStrings2.DecodeString (1197381263), ResourceStrings2.DecodeString (1197381274)),
        new ColorEntry (ColorKind.PowderBlue, AnnotationDefaults.udz (), 0xFFB0E0E6, ResourceStrings2.DecodeString (1197381265), ResourceStrings2.DecodeString (1197381350)),
        new ColorEntry (ColorKind.LightCyan, AnnotationDefaults.ucf (), 0xFFE0FFFF, ResourceStrings2.DecodeString (1197381367), ResourceStrings2.DecodeString (1197381319)),
        new ColorEntry (ColorKind.AliceBlue, AnnotationDefaults.tzs (), 0xFFA0CE00, ResourceStrings2.DecodeString (1197381161), ResourceStrings2.DecodeString (1197381177)),
        new ColorEntry (ColorKind.Azure, AnnotationDefaults.tzw (), 0xFFF0FFFF, ResourceStrings2.DecodeString (1197381129), ResourceStrings2.DecodeString (1197379935)),
        new ColorEntry (ColorKind.MintCream, AnnotationDefaults.udf (), 0xFFF5FFFA, ResourceStrings2.DecodeString (1197381125), ResourceStrings2.DecodeString (1197381141)),
        new ColorEntry (ColorKind.Honeydew, AnnotationDefaults.ubt (), 0xFFF0FFF0, ResourceStrings2.DecodeString (1197381238), ResourceStrings2.DecodeString (1197381185)),
        new ColorEntry (ColorKind.Aquamarine, AnnotationDefaults.tzv (), 0xFF7FFFD4, ResourceStrings2.DecodeString (1197381207), ResourceStrings2.DecodeString (1197381540)),
        new ColorEntry (ColorKind.Turquoise, AnnotationDefaults.uew (), 0xFF40E0D0, ResourceStrings2.DecodeString (1197381512), ResourceStrings2.DecodeString (1197381528)),
        new ColorEntry (ColorKind.MediumTurquoise, AnnotationDefaults.udc (), 0xFF48D1CC, ResourceStrings2.DecodeString (1197381525), ResourceStrings2.DecodeString (1197381630)),
        new ColorEntry (ColorKind.DarkTurquoise, AnnotationDefaults.ubc (), 0xFF00CED1, ResourceStrings2.DecodeString (1197381569), ResourceStrings2.DecodeString (1197381589)),
        new ColorEntry (ColorKind.MediumAquamarine, AnnotationDefaults.ucv (), 0xFF66CDAA, ResourceStrings2.DecodeString (1197381438), ResourceStrings2.DecodeString (1197381377)),
        new ColorEntry (ColorKind.LightSeaGreen, AnnotationDefaults.ucl (), 0xFF20B2AA, ResourceStrings2.DecodeString (1197381475), ResourceStrings2.DecodeString (1197381495)),
        new ColorEntry (ColorKind.DarkCyan, AnnotationDefaults.uao (), 0xFF008B8B, ResourceStrings2.DecodeString (1197381464), ResourceStrings2.DecodeString (1197380779)),
        new ColorEntry (ColorKind.Teal, AnnotationDefaults.ues (), 0xFF008080, ResourceStrings2.DecodeString (1197380786), ResourceStrings2.DecodeString (1197380745)),
        new ColorEntry (ColorKind.CadetBlue, AnnotationDefaults.uaf (), 0xFF5F9EA0, ResourceStrings2.DecodeString (1197380761), ResourceStrings2.DecodeString (1197380841)),
        new ColorEntry (ColorKind.MediumSeaGreen, AnnotationDefaults.ucz (), 0xFF3CB371, ResourceStrings2.DecodeString (1197380862), ResourceStrings2.DecodeString (1197380803)),
        new ColorEntry (ColorKind.DarkSeaGreen, AnnotationDefaults.uaz (), 0xFF8FBC8F, ResourceStrings2.DecodeString (1197380651), ResourceStrings2.DecodeString (1197380670)),
        new ColorEntry (ColorKind.LightGreen, AnnotationDefaults.uci (), 0xFF90EE90, ResourceStrings2.DecodeString (1197380608), ResourceStrings2.DecodeString (1197380625)),
        new ColorEntry (ColorKind.PaleGreen, AnnotationDefaults.udr (), 0xFF98FB98, ResourceStrings2.DecodeString (1197380704), ResourceStrings2.DecodeString (1197380720)),
        new ColorEntry (ColorKind.MediumSpringGreen, AnnotationDefaults.udb (), 0xFF00FA9A, ResourceStrings2.DecodeString (1197380672), ResourceStrings2.DecodeString (1197381032)),
        new ColorEntry (ColorKind.SpringGreen, AnnotationDefaults.uep (), 0xFF00FF7F, ResourceStrings2.DecodeString (1197381002), ResourceStrings2.DecodeString (1197381016)),
        new ColorEntry (ColorKind.Lime, AnnotationDefaults.ucq (), 0xFF00FF00, ResourceStrings2.DecodeString (1197381100), ResourceStrings2.DecodeString (1197381115)),
        new ColorEntry (ColorKind.LimeGreen, AnnotationDefaults.ucr (), 0xFF32CD32, ResourceStrings2.DecodeString (1197381070), ResourceStrings2.DecodeString (1197381086)),
        new ColorEntry (ColorKind.SeaGreen, AnnotationDefaults.ueh (), 0xFF2E8B57, ResourceStrings2.DecodeString (1197380905), ResourceStrings2.DecodeString (1197380920)),
        new ColorEntry (ColorKind.ForestGreen, AnnotationDefaults.ubk (), 0xFF228B22, ResourceStrings2.DecodeString (1197380874), ResourceStrings2.DecodeString (1197380888)),
        new ColorEntry (ColorKind.Green, AnnotationDefaults.ubr (), 0xFF008000, ResourceStrings2.DecodeString (1197380971), ResourceStrings2.DecodeString (1197380967)),
        new ColorEntry (ColorKind.LawnGreen, AnnotationDefaults.ucb (), 0xFF008000, ResourceStrings2.DecodeString (1197380978), ResourceStrings2.DecodeString (1197380930)),
        new ColorEntry (ColorKind.DarkGreen, AnnotationDefaults.uar (), 0xFF006400, ResourceStrings2.DecodeString (1197380957), ResourceStrings2.DecodeString (1197382317)),
        new ColorEntry (ColorKind.OliveDrab, AnnotationDefaults.udm (), 0xFF6B8E23, ResourceStrings2.DecodeString (1197382322), ResourceStrings2.DecodeString (1197382274)),
        new ColorEntry (ColorKind.DarkOliveGreen, AnnotationDefaults.uau (), 0xFF556B2F, ResourceStrings2.DecodeString (1197382288), ResourceStrings2.DecodeString (1197382373)),
        new ColorEntry (ColorKind.Olive, AnnotationDefaults.udl (), 0xFF808000, ResourceStrings2.DecodeString (1197382348), ResourceStrings2.DecodeString (1197382360)),
        new ColorEntry (ColorKind.DarkKhaki, AnnotationDefaults.uas (), 0xFFBDB76B, ResourceStrings2.DecodeString (1197382187), ResourceStrings2.DecodeString (1197382203)),
        new ColorEntry (ColorKind.YellowGreen, AnnotationDefaults.ufc (), 0xFF9ACD32, ResourceStrings2.DecodeString (1197382159), ResourceStrings2.DecodeString (1197381086)),
        new ColorEntry (ColorKind.Chartreuse, AnnotationDefaults.uag (), 0xFF7FFF00, ResourceStrings2.DecodeString (1197382173), ResourceStrings2.DecodeString (1197380625)),
        new ColorEntry (ColorKind.GreenYellow, AnnotationDefaults.ubs (), 0xFFADFF2F, ResourceStrings2.DecodeString (1197382242), ResourceStrings2.DecodeString (1197382256)),
    };

    /// <summary>
    /// Passes a raw unsigned value through ColorKindLookup.det and rejects only an Empty result.
    /// Any other kind is returned as is, whether or not ColorEntries has a row for it, so a later
    /// GetName on that kind can still throw from FindEntry.
    /// </summary>
    public static ColorKind ParseKind (uint value)
    {
        // The result is kept in a local so that the Empty test and the return see the same value.
        ColorKind kind = ColorKindLookup.det (value);
        // Empty is the only value turned away here. By the order of the ArgumentException(string,
        // string) constructor, the first decoded string is the message and the second is the
        // parameter name.
        if (kind == ColorKind.Empty) throw new ArgumentException (ResourceStrings2.DecodeString (1197382211), ResourceStrings2.DecodeString (1197382587));
        return kind;
    }

    /// <summary>
    /// Lists kinds in table order by copying them into a new array, so callers can change the
    /// result without touching ColorEntries.
    /// </summary>
    public static ColorKind[] GetKinds (bool includeTransparent)
    {
        // Length is read once and used both to size the result and to bound the copy loop, so the
        // two always agree.
        int count = ColorEntries.Length;
        // Excluding transparency makes the array one slot shorter. With a table of N rows the
        // result has N slots, or N - 1 slots without transparency.
        ColorKind[] kinds = new ColorKind[count - (includeTransparent ? 0 : 1)];
        // Starting the copy at index 1 is what drops Transparent, which works only while it is the
        // first row. The target starts at 0, so every later kind moves down one slot.
        int source = includeTransparent ? 0 : 1;
        int target = 0;
        // Source and target go up together, so target always equals source minus the starting
        // offset and stops exactly at the end of the array. For example, with transparency
        // excluded, row 1 (Black) goes to slot 0 and the last row goes to the last slot.
        while (source < count) { kinds[target] = ColorEntries[source].Kind; source++; target++; }
        return kinds;
    }

    /// <summary>
    /// Returns AlternateName when the held culture's two-letter language code equals a fixed
    /// decoded code, and DisplayName otherwise. Only the language part of the culture counts, so
    /// cultures that share a language and differ only by region get the same name.
    /// </summary>
    public string GetName (ColorKind kind)
    {
        // FindEntry throws InvalidEnumArgumentException for any kind that has no row in the table,
        // Empty included, so an unknown kind ends in an exception and never in a default name.
        ColorEntry entry = FindEntry (kind);
        // String == is an ordinal comparison, so the ISO code must match the decoded code exactly,
        // including case.
        if (culture.TwoLetterISOLanguageName == ResourceStrings2.DecodeString (1197382582)) return entry.AlternateName;
        return entry.DisplayName;
    }

    /// <summary>
    /// When hhc() is true, hht() goes through ColorKindLookup.det and the result is named by
    /// GetName(ColorKind), so the culture rule applies. If det gives a kind with no row in the
    /// table, FindEntry throws and there is no fallback to the formatted text. Otherwise four
    /// values fill a decoded format string. The first is 255 times hhj(), cast to int, which
    /// truncates toward zero: 0.5 gives 127 and 1.0 gives 255. The other three values are passed
    /// unchanged.
    /// </summary>
    public string GetName (ColorValue2 color) => color.hhc ()
        ? GetName (ColorKindLookup.det (color.hht ()))
        : string.Format (ResourceStrings2.DecodeString (1197382543), (int) (255d * color.hhj ()), color.hhm (), color.hho (), color.hhq ());

    /// <summary>
    /// Scans ColorEntries from the start and stops at the first row whose Kind matches. ColorEntry
    /// is a struct, so the caller gets a copy, and changing that copy does not change the table.
    /// </summary>
    private static ColorEntry FindEntry (ColorKind kind)
    {
        // If the table were empty, the loop would not run and every lookup would reach the throw.
        for (int i = 0; i < ColorEntries.Length; i++)
        {
            ColorEntry entry = ColorEntries[i];
            if (entry.Kind == kind) return entry;
        }
        // Reached only when no row matches. InvalidEnumArgumentException is defined in
        // System.ComponentModel, which is why that namespace is imported.
        throw new InvalidEnumArgumentException (ResourceStrings2.DecodeString (1197382548));
    }

    /// <summary>
    /// A mutable value type that holds one table row. Reading a row out of ColorEntries copies it,
    /// while writing a field through the array element itself changes the shared table for all
    /// instances.
    /// </summary>
    internal struct ColorEntry
    {
        /// <summary>
        /// The key that FindEntry matches on and GetKinds copies out. Because FindEntry takes the
        /// first match, each kind reaches exactly one row.
        /// </summary>
        public ColorKind Kind;
        /// <summary>
        /// Filled from the AnnotationDefaults call in each table row.
        /// </summary>
        public ColorValue2 Color;
        /// <summary>
        /// A packed 32-bit color with alpha in the top byte, then red, green and blue. Red's
        /// 0xFFFF0000 is fully opaque pure red; Transparent's 0x00FFFFFF has alpha zero with all
        /// three channels at full value.
        /// </summary>
        public uint Argb;
        /// <summary>
        /// Returned by GetName(ColorKind) for every culture whose two-letter language code differs
        /// from the fixed decoded code.
        /// </summary>
        public string DisplayName;
        /// <summary>
        /// Returned only when the culture's two-letter language code matches the fixed decoded
        /// code.
        /// </summary>
        public string AlternateName;
        /// <summary>
        /// Copies all five arguments into the fields without checking any of them, so null names
        /// are stored as given.
        /// </summary>
        public ColorEntry (ColorKind kind, ColorValue2 color, uint argb, string displayName, string alternateName)
        {
            Kind = kind; Color = color; Argb = argb;
            DisplayName = displayName; AlternateName = alternateName;
        }
    }
}
