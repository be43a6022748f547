/*
 * Keeps each chart part in the ShapeBase property storage under its own static PropertyKey, and
 * every accessor reads and writes through that key instead of a field. Style reads through
 * GetOrCreate while the rest use GetValue, and the series and child-shape keys carry factories
 * that build a collection from the object they receive.
 */
using Cyledex.Toolkit.Documents.Shapes;
using Cyledex.Toolkit.Documents.Shapes.Charts;

/// <summary>
/// A chart: its data, series, title and type, stored under property keys.
/// </summary>
internal sealed class ShapeContainer : ShapeBase
{
    internal static readonly PropertyKey<ChartStyle> StyleKey = new PropertyKey<ChartStyle>();

    internal static readonly PropertyKey<DefaultPlaceholder> LayoutKey = new PropertyKey<DefaultPlaceholder>();

    internal static readonly PropertyKey<PlotAreaFormat> FormatKey = new PropertyKey<PlotAreaFormat>();

    /// <summary>
    /// The factory passes the object it receives to the SeriesCollection constructor; the children
    /// key below does the same for ShapeCollection.
    /// </summary>
    internal static readonly PropertyKey<SeriesCollection> SeriesKey = new PropertyKey<SeriesCollection>(o => new SeriesCollection(o));

    internal static readonly PropertyKey<ShapeCollection> ChildrenKey = new PropertyKey<ShapeCollection>(o => new ShapeCollection(o));

    internal static readonly PropertyKey<ChartTextElement> AnchorKey = new PropertyKey<ChartTextElement>();

    internal static readonly PropertyKey<ShapeFill> FillKey = new PropertyKey<ShapeFill>();

    internal ChartStyle Style
    {
        get => GetOrCreate(StyleKey);
        set
        {
            SetValue(StyleKey, value);
        }
    }

    /// <summary>
    /// Layout, Format, Anchor and Fill2 are public, while Style, Series and Children are internal,
    /// so only this assembly can replace the chart style and the collections.
    /// </summary>
    public DefaultPlaceholder Layout
    {
        get => GetValue(LayoutKey);
        set
        {
            SetValue(LayoutKey, value);
        }
    }

    public PlotAreaFormat Format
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
