using Cyledex.Toolkit.Documents.Shapes;
using Cyledex.Toolkit.Documents.Shapes.Charts;

/// <summary>
/// Chart shape parts kept through bound value keys; every property is write-only and stores its
/// value under its matching key.
/// </summary>
internal sealed class ShapeContainer : ShapeBase
{
    /// <summary>
    /// The keys are static and never assigned in this type, so SetValue receives whatever they hold
    /// at run time.
    /// </summary>
    internal static readonly BoundValue<ShapeStyle2> StyleKey;

    internal static readonly BoundValue<DefaultPlaceholder> LayoutKey;

    internal static readonly BoundValue<ShapeFormat2> FormatKey;

    internal static readonly BoundValue<SeriesCollection> SeriesKey;

    internal static readonly BoundValue<ShapeCollection> ChildrenKey;

    internal static readonly BoundValue<ChartTextElement> AnchorKey;

    internal static readonly BoundValue<ShapeFill> FillKey;

    private ShapeStyle2 Style
    {
        set
        {
            SetValue(StyleKey, value);
        }
    }

    public DefaultPlaceholder Layout
    {
        set
        {
            SetValue(LayoutKey, value);
        }
    }

    public ShapeFormat2 Format
    {
        set
        {
            SetValue(FormatKey, value);
        }
    }

    private SeriesCollection Series
    {
        set
        {
            SetValue(SeriesKey, value);
        }
    }

    private ShapeCollection Children
    {
        set
        {
            SetValue(ChildrenKey, value);
        }
    }

    public ChartTextElement Anchor
    {
        set
        {
            SetValue(AnchorKey, value);
        }
    }

    public ShapeFill Fill2
    {
        set
        {
            SetValue(FillKey, value);
        }
    }
}
