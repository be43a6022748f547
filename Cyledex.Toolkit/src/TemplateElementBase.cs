using Cyledex.Toolkit.Reporting.Model;
/// <summary>
/// Base type for template elements that are model nodes of conditional elements.
/// </summary>
internal abstract class TemplateElementBase : ModelNode<IConditionalElement>
{
    protected TemplateElementBase()
    {
    }
}
