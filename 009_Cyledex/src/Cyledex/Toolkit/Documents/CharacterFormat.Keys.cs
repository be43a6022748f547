using System.Globalization;

namespace Cyledex.Toolkit.Documents
{
    public partial class CharacterFormat
    {
        internal static readonly PropertyKey<bool> aftx = new PropertyKey<bool>("AllCaps");
        internal static readonly PropertyKey<Brush> afty = new PropertyKey<Brush>("Background");
        internal static readonly PropertyKey<bool> aftz = new PropertyKey<bool>("Bold");
        internal static readonly PropertyKey<Border> afua = new PropertyKey<Border>("Border");
        internal static readonly PropertyKey<bool> afub = new PropertyKey<bool>("DoubleStrikethrough");
        internal static readonly PropertyKey<Brush> afuc = new PropertyKey<Brush>("Foreground", Brushes.Black);
        internal static readonly PropertyKey<FontIdentifier> afud = new PropertyKey<FontIdentifier>("Font", o => new FontIdentifier());
        internal static readonly PropertyKey<double> afue = new PropertyKey<double>("FontSize", 11);
        internal static readonly PropertyKey<bool> afuf = new PropertyKey<bool>("Hidden");
        internal static readonly PropertyKey<Brush> afug = new PropertyKey<Brush>("Highlight");
        internal static readonly PropertyKey<bool> afuh = new PropertyKey<bool>("Italic");
        internal static readonly PropertyKey<double> afui = new PropertyKey<double>("Kerning");
        internal static readonly PropertyKey<CultureInfo> afuj = new PropertyKey<CultureInfo>("Language");
        internal static readonly PropertyKey<Length> afuk = new PropertyKey<Length>("VerticalOffset");
        internal static readonly PropertyKey<bool> aful = new PropertyKey<bool>("Bidi");
        internal static readonly PropertyKey<double> afum = new PropertyKey<double>("Scaling", 100);
        internal static readonly PropertyKey<bool> afun = new PropertyKey<bool>("SmallCaps");
        internal static readonly PropertyKey<Length> afuo = new PropertyKey<Length>("Spacing");
        internal static readonly PropertyKey<bool> afup = new PropertyKey<bool>("Strikethrough");
        internal static readonly PropertyKey<Brush> afuq = new PropertyKey<Brush>("UnderlineBrush");
        internal static readonly PropertyKey<UnderlineType> afur = new PropertyKey<UnderlineType>("UnderlineType");
        internal static readonly PropertyKey<CharacterVerticalPosition> afus = new PropertyKey<CharacterVerticalPosition>("VerticalPosition");

        // The same keys under the names the DOCX writer uses.
        internal static readonly PropertyKey<bool> AllCapsProperty = aftx;
        internal static readonly PropertyKey<Brush> TextBackgroundProperty = afty;
        internal static readonly PropertyKey<bool> BoldProperty = aftz;
        internal static readonly PropertyKey<bool> DoubleStrikethroughProperty = afub;
        internal static readonly PropertyKey<Brush> ForegroundProperty = afuc;
        internal static readonly PropertyKey<FontIdentifier> FontIdentifierProperty = afud;
        internal static readonly PropertyKey<double> FontSizeProperty = afue;
        internal static readonly PropertyKey<bool> HiddenProperty = afuf;
        internal static readonly PropertyKey<bool> ItalicProperty = afuh;
        internal static readonly PropertyKey<double> KerningProperty = afui;
        internal static readonly PropertyKey<CultureInfo> CultureProperty = afuj;
        internal static readonly PropertyKey<Length> BaselineOffsetProperty = afuk;
        internal static readonly PropertyKey<bool> BidiProperty = aful;
        internal static readonly PropertyKey<double> FormatTextScaleProperty = afum;
        internal static readonly PropertyKey<bool> SmallCapsProperty = afun;
        internal static readonly PropertyKey<Length> CharacterSpacingProperty = afuo;
        internal static readonly PropertyKey<bool> StrikethroughProperty = afup;
        internal static readonly PropertyKey<Brush> UnderlineBrushProperty = afuq;
        internal static readonly PropertyKey<UnderlineType> UnderlineTypeProperty = afur;
        internal static readonly PropertyKey<CharacterVerticalPosition> CharacterVerticalPositionProperty = afus;
    }
}
