/*
 * Repeater element model for a list; its display info is rebuilt each time it is read, for
 * ElementType.List from the current value binding.
 */
using Cyledex.Toolkit.Reporting.Model;

internal sealed class ListElementModel :
    RepeaterElementModel
{
    internal ListElementModel(string templateParameterTag)
        : base(templateParameterTag)
    { }

    public ListElementModel(ListElement element) : base(element)
    { }

    public override ElementDisplayInfo DisplayInfo
    {
        get
        {
            return DataElementDisplayInfo.Get(ElementType.List, GetValueBinding());
        }
    }
}
