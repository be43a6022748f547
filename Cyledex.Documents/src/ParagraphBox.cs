/*
 * Layout box for one laid-out paragraph, holding its line boxes, tab-stop positions, layout
 * context and paragraph format, all fixed at construction because their setters are private. Its
 * size comes from the caller, not from the lines.
 */
using System.Collections.Generic;
using System.Linq;
using Cyledex.Documents.ObjectModel;

internal sealed class ParagraphBox : ParentableLayout, IChildLayoutProvider
{
    #region fields

    private List<LineBox> items;

    private LayoutContext layout;

    private double[] tabStops;

    private ParagraphFormat paragraphFormat;

    #endregion fields

    #region constructors
    /// <summary>
    /// Stores the list and the array as passed, without copying, so later changes by the caller
    /// show through GetItems and GetTabStops.
    /// </summary>
    public ParagraphBox(Paragraph paragraph, ILineParent parent, double x, double y, double width, double height,
        List<LineBox> items, double[] tabStops, LayoutContext layout, ParagraphFormat paragraphFormat)
        : base(paragraph, parent, x, y, width, height)
    {
        SetItems(items);
        SetLayout(layout);
        SetTabStops(tabStops);
        SetParagraphFormat(paragraphFormat);
    }
    #endregion constructors

    #region methods

    public List<LineBox> GetItems()
    {
        return items;
    }

    private void SetItems(List<LineBox> value)
    {
        items = value;
    }

    public LayoutContext GetLayout()
    {
        return layout;
    }

    private void SetLayout(LayoutContext value)
    {
        layout = value;
    }

    public double[] GetTabStops()
    {
        return tabStops;
    }

    private void SetTabStops(double[] value)
    {
        tabStops = value;
    }

    public ParagraphFormat GetParagraphFormat()
    {
        return paragraphFormat;
    }

    private void SetParagraphFormat(ParagraphFormat value)
    {
        paragraphFormat = value;
    }

    /// <summary>
    /// Builds a new list, so adding or removing entries in it leaves the stored line list
    /// unchanged, while the line boxes themselves are shared.
    /// </summary>
    public IList<ParentableLayout> GetChildLayouts()
    {
        return GetItems().Cast<ParentableLayout>().ToList();
    }

    #endregion methods
}
