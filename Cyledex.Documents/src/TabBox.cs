/*
 * Zero-width character box for a tab, carrying the background brush it was given and a leader that
 * stays at its default until SetLeader is called.
 */
using System;
using Cyledex.Documents.ObjectModel;
using Brush = Cyledex.Documents.ObjectModel.Brush;
using Font = Cyledex.Drawing.Font;

internal sealed class TabBox : CharacterBox
{
    #region fields

    private Brush fillBrush;

    private TabStopLeader leader;

    #endregion fields

    #region constructors
    public TabBox(
        Element element, ILineParent parentLayout,
        CharacterFormat format, Font normalFont, Font fallbackFont, Brush background)
        : base(element, parentLayout, 0, 0, 0, format, normalFont, fallbackFont)
    {
        SetFillBrush(background);
    }
    #endregion constructors

    #region methods

    /// <summary>
    /// Any element other than an AbsolutePositionTab is reported as a normal tab.
    /// </summary>
    public FragmentKind GetTabKind()
    {
        if (!(GetElement() is AbsolutePositionTab))
            return FragmentKind.NormalTab;

        return FragmentKind.AbsolutePositionTab;
    }

    public Brush GetFillBrush()
    {
        return fillBrush;
    }

    private void SetFillBrush(Brush value)
    {
        fillBrush = value;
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
    /// Throws unless the element is an AbsolutePositionTab, so GetTabKind returns
    /// AbsolutePositionTab exactly when this call succeeds.
    /// </summary>
    public AbsolutePositionTab GetAbsolutePositionTab()
    {
        if (!(GetElement() is AbsolutePositionTab))
            throw new Exception("Tab is not an instance of AbsolutePositionTab.");
        return (AbsolutePositionTab)GetElement();
    }

    #endregion methods
}
