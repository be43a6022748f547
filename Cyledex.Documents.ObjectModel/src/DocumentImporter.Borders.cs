// The older reader's method moved into the built importer: ReadBorderWithSpacing, moved out of DocumentConverter.ParagraphAndTableFormats.cs
// (the older reader in Cyledex.Documents.ObjectModel, not in the build) under the name and form the importer's callers use.
using DocumentFormat.OpenXml.Wordprocessing;

using Cyledex.Documents.ObjectModel;

internal sealed partial class DocumentImporter
{
    private Cyledex.Documents.ObjectModel.Border ReadBorder(BorderType border, out Length distance, bool ignoreColor)
    {
        // Border colour falls back to black when no colour or theme colour is given (or ignoreColor is
        // set). Shading uses transparent instead.
        Cyledex.Documents.ObjectModel.Color color = ignoreColor ? Colors.Black : ResolveColor(border.Color, border.ThemeColor, border.ThemeShade, border.ThemeTint, Colors.Black, Colors.Black);

        if (border.Space != null && border.Space.HasValue)
        {
            // The space attribute is in points, while the border size below is in eighths of a
            // point. For example, sz 4 gives a half-point line and space 4 gives a 4-point gap.
            distance = Length.FromPoints(border.Space.Value);
        }
        else
        {
            distance = Length.Zero;
        }

        BorderValues borderValues = border.Val != null && border.Val.HasValue ? border.Val.Value : BorderValues.None;
        BorderStyle borderStyle;
        switch (borderValues)
        {
            case var _ when borderValues == BorderValues.Dashed:
                borderStyle = BorderStyle.Dashed;
                break;
            case var _ when borderValues == BorderValues.DotDash:
                borderStyle = BorderStyle.DotDash;
                break;
            case var _ when borderValues == BorderValues.DotDotDash:
                borderStyle = BorderStyle.DotDotDash;
                break;
            case var _ when borderValues == BorderValues.Dotted:
                borderStyle = BorderStyle.Dotted;
                break;
            case var _ when borderValues == BorderValues.Double:
                borderStyle = BorderStyle.Double;
                break;
            case var _ when borderValues == BorderValues.DoubleWave:
                borderStyle = BorderStyle.DoubleWave;
                break;
            case var _ when borderValues == BorderValues.Single:
                borderStyle = BorderStyle.Single;
                break;
            case var _ when borderValues == BorderValues.Triple:
                borderStyle = BorderStyle.Triple;
                break;
            case var _ when borderValues == BorderValues.Wave:
                borderStyle = BorderStyle.Wave;
                break;
            default:
                // Any style not listed here, including none, nil and decorative art borders,
                // results in no border at all.
                return Cyledex.Documents.ObjectModel.Border.None; // other border valus are not supported, so use no border
        }

        Length width;
        if (border.Size != null && border.Size.HasValue)
        {
            width = Length.FromEighthPoints(border.Size.Value);
        }
        else
        {
            // A border without a size is dropped even when its style is valid.
            return Cyledex.Documents.ObjectModel.Border.None; // Border size is required
        }

        return new Cyledex.Documents.ObjectModel.Border(borderStyle, color, width);
    }
}
