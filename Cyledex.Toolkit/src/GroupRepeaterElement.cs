/*
 * Models a group's repeater element and the group-by bindings it owns, which GetDataObjects
 * returns as-is.
 */
using System.Linq;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.DataObjects;

internal sealed class GroupRepeaterElement : RepeaterElementModel
{
    private readonly ModelDataObjectCollection<GroupByBindingModel> dataObjects;

    internal GroupRepeaterElement(string name)
        : base(name)
    {
        dataObjects = new ModelDataObjectCollection<GroupByBindingModel>(this);
    }

    public GroupRepeaterElement(GroupElement element)
        : base(element)
    {
        // Holds one GroupByBindingModel per GroupByKey of the source element, in key order; the
        // name-only constructor starts with an empty collection.
        dataObjects = new ModelDataObjectCollection<GroupByBindingModel>(this, element.GroupByKeys.Select((GroupByKey key) => new GroupByBindingModel(key)));
    }

    public ModelDataObjectCollection<GroupByBindingModel> GetDataObjects()
    {
        return dataObjects;
    }

    public override ElementDisplayInfo DisplayInfo
    {
        get
        {
            string text = ResourceStrings2.DecodeString(1197410721);
            // The binding script sits between decoded fragments; when there is no value binding or
            // its script is null, a decoded fallback takes its place.
            string detailsText = text + ResourceStrings2.DecodeString(1197269331) + (GetValueBinding()?.BindingScript ?? ResourceStrings2.DecodeString(1197392399)) + ResourceStrings2.DecodeString(1197406660);
            return new ElementDisplayInfo(text, detailsText);
        }
    }
}
