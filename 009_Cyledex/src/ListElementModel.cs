using Cyledex.Toolkit.Reporting.Model;

internal sealed class ListElementModel :
    RepeaterElementModel
{
    /// <summary>
    /// Builds the model from a template parameter tag alone, without a ListElement.
    /// </summary>
    internal ListElementModel(string templateParameterTag)
        : base(templateParameterTag)
    { }

    public ListElementModel(ListElement element) : base(element)
    { }

    public override ElementDisplayInfo DisplayInfo
    {
        get
        {
            string text = "ListElement";
            // Falls back to the literal EmptyString when drj() or its akal is null.
            string description = text + "KingObjectModelTypeName" + (this.drj()?.akal ?? "EmptyString") + "ModelObjectDisplayInfoToolTip2";
            return new ElementDisplayInfo(text, description);
        }
    }
}
