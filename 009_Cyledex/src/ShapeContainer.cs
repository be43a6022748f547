using Cyledex.Toolkit.Documents.Shapes;
using Cyledex.Toolkit.Documents.Shapes.Charts;

/// <summary>
/// A chart: its data, series, title and type, stored under property keys.
/// </summary>
internal sealed class ShapeContainer : ShapeBase
{
    internal static readonly PropertyKey<ShapeStyle2> StyleKey = new PropertyKey<ShapeStyle2>();

    internal static readonly PropertyKey<DefaultPlaceholder> LayoutKey = new PropertyKey<DefaultPlaceholder>();

    internal static readonly PropertyKey<ShapeFormat2> FormatKey = new PropertyKey<ShapeFormat2>();

    internal static readonly PropertyKey<SeriesCollection> SeriesKey = new PropertyKey<SeriesCollection>(o => new SeriesCollection(o));

    internal static readonly PropertyKey<ShapeCollection> ChildrenKey = new PropertyKey<ShapeCollection>(o => new ShapeCollection(o));

    internal static readonly PropertyKey<ChartTextElement> AnchorKey = new PropertyKey<ChartTextElement>();

    internal static readonly PropertyKey<ShapeFill> FillKey = new PropertyKey<ShapeFill>();

    internal ShapeStyle2 Style
    {
        get => GetOrCreate(StyleKey);
        set
        {
            SetValue(StyleKey, value);
        }
    }

    public DefaultPlaceholder Layout
    {
        get => GetValue(LayoutKey);
        set
        {
            SetValue(LayoutKey, value);
        }
    }

    public ShapeFormat2 Format
    {
        get => GetValue(FormatKey);
        set
        {
            SetValue(FormatKey, value);
        }
    }

    internal SeriesCollection Series
    {
        get => GetValue(SeriesKey);
        set
        {
            SetValue(SeriesKey, value);
        }
    }

    internal ShapeCollection Children
    {
        get => GetValue(ChildrenKey);
        set
        {
            SetValue(ChildrenKey, value);
        }
    }

    public ChartTextElement Anchor
    {
        get => GetValue(AnchorKey);
        set
        {
            SetValue(AnchorKey, value);
        }
    }

    public ShapeFill Fill2
    {
        get => GetValue(FillKey);
        set
        {
            SetValue(FillKey, value);
        }
    }
}
