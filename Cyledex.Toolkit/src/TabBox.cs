/*
 * Character box for a tab element that carries the fill brush given at construction and a leader
 * set later. Its kind comes from the element: an AbsolutePositionTab element gives
 * TabKind.AbsolutePositionTab and any other element gives NormalTab.
 */
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Pagination;
using Cyledex.Toolkit.Fonts;

internal sealed class TabBox : CharacterBox
{
    private Brush tabBrush;
    /// <summary>
    /// Holds the enum's default value until SetLeader is called; the constructor does not set it.
    /// </summary>
    private TabStopLeader leader;

    public TabBox(Element element, Canvas canvas, CharacterFormat format, Font font, Font measureFont,
        Brush fillBrush)
        : base(element, canvas, 0, 0, 0, format, font, measureFont)
    {
        SetTabBrush(fillBrush);
    }

    public TabKind GetTabKind()
    {
        return GetElement() is AbsolutePositionTab ? TabKind.AbsolutePositionTab : TabKind.NormalTab;
    }

    public Brush GetTabBrush()
    {
        return tabBrush;
    }

    private void SetTabBrush(Brush value)
    {
        tabBrush = value;
    }

    public TabStopLeader GetLeader()
    {
        return leader;
    }

    public void SetLeader(TabStopLeader value)
    {
        leader = value;
    }

    /// <summary>
    /// Only valid when GetTabKind returns AbsolutePositionTab; for any other element it throws.
    /// </summary>
    public AbsolutePositionTab GetAbsolutePositionTab()
    {
        if (!(GetElement() is AbsolutePositionTab))
        {
            throw new System.Exception(@"Unexpected type of the Element.");
        }

        return (AbsolutePositionTab)GetElement();
    }
}
