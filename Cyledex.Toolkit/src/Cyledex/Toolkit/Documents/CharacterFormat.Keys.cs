using System.Globalization;

namespace Cyledex.Toolkit.Documents
{
    public partial class CharacterFormat
    {
        internal static readonly PropertyKey<bool> AllCapsProperty = new PropertyKey<bool>("AllCaps");
        internal static readonly PropertyKey<Brush> TextBackgroundProperty = new PropertyKey<Brush>("Background");
        internal static readonly PropertyKey<bool> BoldProperty = new PropertyKey<bool>("Bold");
        internal static readonly PropertyKey<Border> BorderProperty = new PropertyKey<Border>("Border");
        internal static readonly PropertyKey<bool> DoubleStrikethroughProperty = new PropertyKey<bool>("DoubleStrikethrough");
        internal static readonly PropertyKey<Brush> ForegroundProperty = new PropertyKey<Brush>("Foreground", Brushes.Black);
        internal static readonly PropertyKey<FontIdentifier> FontIdentifierProperty = new PropertyKey<FontIdentifier>("Font", o => new FontIdentifier());
        internal static readonly PropertyKey<double> FontSizeProperty = new PropertyKey<double>("FontSize", 11);
        internal static readonly PropertyKey<bool> HiddenProperty = new PropertyKey<bool>("Hidden");
        internal static readonly PropertyKey<Brush> HighlightProperty = new PropertyKey<Brush>("Highlight");
        internal static readonly PropertyKey<bool> ItalicProperty = new PropertyKey<bool>("Italic");
        internal static readonly PropertyKey<double> KerningProperty = new PropertyKey<double>("Kerning");
        internal static readonly PropertyKey<CultureInfo> CultureProperty = new PropertyKey<CultureInfo>("Language");
        internal static readonly PropertyKey<Length> BaselineOffsetProperty = new PropertyKey<Length>("VerticalOffset");
        internal static readonly PropertyKey<bool> BidiProperty = new PropertyKey<bool>("Bidi");
        internal static readonly PropertyKey<double> FormatTextScaleProperty = new PropertyKey<double>("Scaling", 100);
        internal static readonly PropertyKey<bool> SmallCapsProperty = new PropertyKey<bool>("SmallCaps");
        internal static readonly PropertyKey<Length> CharacterSpacingProperty = new PropertyKey<Length>("Spacing");
        internal static readonly PropertyKey<bool> StrikethroughProperty = new PropertyKey<bool>("Strikethrough");
        internal static readonly PropertyKey<Brush> UnderlineBrushProperty = new PropertyKey<Brush>("UnderlineBrush");
        internal static readonly PropertyKey<UnderlineType> UnderlineTypeProperty = new PropertyKey<UnderlineType>("UnderlineType");
        internal static readonly PropertyKey<CharacterVerticalPosition> CharacterVerticalPositionProperty = new PropertyKey<CharacterVerticalPosition>("VerticalPosition");
    }
}
