using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.PowerFx.Types;
using Cyledex;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.PowerFx;
using Cyledex.Toolkit.Reporting.Model.PowerFx.ScriptingEngineData;
using Cyledex.Toolkit.Reporting.Model.XPath;
using Cyledex.Toolkit.Reporting.Model.XPath.CyledexXmlSchema;
using Cyledex.Toolkit.Reporting.Model.XPath.ScriptingEngineData;

// Design time: while a template is edited, every binding's result (the Power Fx type or the XPath
// schema node it gives) is computed from the data sources' schemas. The result providers below
// compute the results; the dependency nodes (ModelBindingBase) record what each result was
// computed from, so TemplateContext can drop the results that a change makes stale.

#region Dependency nodes

/// <summary>The data-context node of a composite element (list, group, if, hyperlink, context).</summary>
internal abstract class ElementWrapper2 : ModelBindingBase, IDependencySource, IBindingSiteOwner
{
    protected ElementWrapper2(CompositeElement element) : base(element)
    {
    }

    public CompositeElement GetElement() => (CompositeElement)GetOwner();

    public override BindingTarget CreateBindingReference() => BindingTarget.ForDataContext(GetElement());

    public override BindingSiteKind GetSiteKind() => BindingSiteKind.DataContextProvider;

    public ModelObject GetModelObject() => GetElement();

    public ResultProvider GetResultProvider() => GetElement().IsAttachedToTemplate ? GetElement().DataContextProvider : null;
}

/// <summary>The node of the items a list, group or chart iterates over.</summary>
internal sealed class CollectionItemProvider : ModelBindingBase, IDependencySource, IBindingSiteOwner
{
    public CollectionItemProvider(CollectionInputElement element) : base(element)
    {
    }

    public CollectionInputElement GetElement() => (CollectionInputElement)GetOwner();

    public override BindingTarget CreateBindingReference() => BindingTarget.ForCollectionItem(GetElement());

    public override BindingSiteKind GetSiteKind() => BindingSiteKind.CollectionInputElementCollectionItemProvider;

    /// <summary>The items are what the element's value binding selects.</summary>
    public override IEnumerable<BindingTarget> GetDependencyTargets()
    {
        if (GetElement() is BindableElement bindable)
            yield return BindingTarget.ForBindingSite(bindable.ValueBindingSite);
    }

    public ModelObject GetModelObject() => GetElement() as ModelObject;

    public ResultProvider GetResultProvider() => GetElement().InputCollectionItemProvider;
}

/// <summary>The node of a data source's schema result.</summary>
internal sealed class DataSourceResultProvider : ModelBindingBase, IDependencySource
{
    public DataSourceResultProvider(DataSource dataSource) : base(dataSource)
    {
    }

    public DataSource GetDataSource() => (DataSource)GetOwner();

    public override BindingTarget CreateBindingReference() => BindingTarget.ForDataSource(GetDataSource());

    public override BindingSiteKind GetSiteKind() => BindingSiteKind.DataSourceResultProvider;

    public override IEnumerable<BindingTarget> GetDependencyTargets()
    {
        yield return BindingTarget.ForStructural(GetDataSource());
    }

    public ModelObject GetModelObject() => GetDataSource();
}

/// <summary>
/// The node of a data source name used by bindings: it follows whichever data source has the
/// name, so adding, renaming or removing data sources reaches the bindings.
/// </summary>
internal sealed class DataSourceNameProvider : ModelBindingBase
{
    private readonly Template _template;

    public DataSourceNameProvider(string dataSourceName, Template template) : base(dataSourceName)
    {
        _template = template;
    }

    public string GetDataSourceName() => (string)GetOwner();

    public override BindingTarget CreateBindingReference() => BindingTarget.ForDataSourceName(GetDataSourceName());

    public override BindingSiteKind GetSiteKind() => BindingSiteKind.DataSourceName;

    public override IEnumerable<BindingTarget> GetDependencyTargets()
    {
        if (_template.DataSources.TryGet(GetDataSourceName(), out DataSource dataSource))
            yield return BindingTarget.ForDataSource(dataSource);
    }
}

/// <summary>The node of a group key: its value comes from the key's binding.</summary>
internal sealed class GroupKeyProvider : ModelBindingBase, IDependencySource
{
    public GroupKeyProvider(GroupByKey groupByKey) : base(groupByKey)
    {
    }

    public GroupByKey GetGroupByKey() => (GroupByKey)GetOwner();

    public override BindingTarget CreateBindingReference() => BindingTarget.ForGroupByKey(GetGroupByKey());

    public override BindingSiteKind GetSiteKind() => BindingSiteKind.GroupByKey;

    public override IEnumerable<BindingTarget> GetDependencyTargets()
    {
        yield return BindingTarget.ForStructural(GetGroupByKey());
        yield return BindingTarget.ForBindingSite(GetGroupByKey().BindingSite);
    }

    public ModelObject GetModelObject() => GetGroupByKey();
}

/// <summary>
/// The node of a variable name used by scripts: it depends on the value bindings of the variable
/// elements of that name, so changing one reaches the scripts using the variable.
/// </summary>
internal sealed class VariableProvider : ModelBindingBase
{
    private readonly Template _template;

    public VariableProvider(string variableName, Template template) : base(variableName)
    {
        _template = template;
    }

    public string GetVariableName() => (string)GetOwner();

    public override BindingTarget CreateBindingReference() => BindingTarget.ForVariable(GetVariableName());

    public override BindingSiteKind GetSiteKind() => BindingSiteKind.Variable;

    public override IEnumerable<BindingTarget> GetDependencyTargets()
    {
        foreach (VarElement varElement in _template.GetElements().OfType<VarElement>().Where(v => v.Name == GetVariableName()))
            yield return BindingTarget.ForBindingSite(varElement.ValueBindingSite);
    }
}

/// <summary>
/// The node of a virtual binding (a binding being edited, not yet in the template). It is never
/// registered, so nothing finds it by key; it only records what the binding depends on.
/// </summary>
internal sealed class VirtualBindingValueProvider : ModelBindingBase
{
    public VirtualBindingValueProvider(VirtualBinding binding) : base(binding)
    {
    }

    public VirtualBinding GetBinding() => (VirtualBinding)GetOwner();

    public override BindingTarget CreateBindingReference() => BindingTarget.ForVirtualBinding(GetBinding());

    public override BindingSiteKind GetSiteKind() => BindingSiteKind.VirtualBindingResultProvider;

    /// <summary>The same dependencies as a binding in the site the virtual binding is edited for.</summary>
    public override IEnumerable<BindingTarget> GetDependencyTargets()
    {
        yield return BindingTarget.ForBindingSite(GetBinding().Site);
        if (GetBinding().Source is DataSourceBindingSource dataSource)
            yield return BindingTarget.ForDataSourceName(dataSource.DataSourceName);
    }
}

#endregion

#region Result providers shared by the scripting languages

/// <summary>The data-context result of a bindable composite element.</summary>
internal abstract class BindableResultProvider : ResultProvider
{
    private readonly BindableElement _element;

    protected BindableResultProvider(BindableElement element)
    {
        _element = element;
    }

    internal BindableElement GetBindableElement() => _element;

    public override string ToString() => "Data context of " + _element;
}

/// <summary>The data-context result of a list: the item its children are bound to.</summary>
internal abstract class ListResultProvider : ResultProvider
{
    private readonly ListElement _element;

    protected ListResultProvider(ListElement element)
    {
        _element = element;
    }

    internal ListElement GetListElement() => _element;

    public override string ToString() => "Data context of " + _element;
}

/// <summary>The data-context result of a group: one group with its keys and items.</summary>
internal abstract class GroupResultProvider : ResultProvider
{
    private readonly GroupElement _element;

    protected GroupResultProvider(GroupElement element)
    {
        _element = element;
    }

    internal GroupElement GetGroupElement() => _element;

    public override string ToString() => "Data context of " + _element;
}

/// <summary>
/// The data context of a list is the item of its collection, in either scripting language.
/// </summary>
internal sealed class ListElementAdapter : ListResultProvider
{
    public ListElementAdapter(ListElement element) : base(element)
    {
    }

    protected override Result GenerateResult()
    {
        GetListElement().OwnerTemplate.GetResultProviderDependenciesGraphValidator().GetDataContextProvider(GetListElement());
        return GetListElement().BuildInputCollectionItemProvider().Result;
    }
}

#endregion

#region Power Fx

/// <summary>The Power Fx result of a data source: the type of its value.</summary>
internal sealed class DataSourceAdapter : DataSourceProvider2
{
    public DataSourceAdapter(DataSource dataSource) : base(dataSource)
    {
    }

    protected override Result GenerateResult()
    {
        DataSource dataSource = DataSource();
        dataSource.OwnerTemplate.GetResultProviderDependenciesGraphValidator().GetDataSourceProvider(dataSource);
        if (dataSource.Schema == null)
            return PowerFxResult.CreateErroneous(Diagnostic.Error(string.Format("The data source '{0}' has no schema.", dataSource.Name)));
        var schema = (PowerFxEngineDataSourceSchema)dataSource.OwnerTemplate.ScriptingEngineArtifacts.GetScriptingSchema(dataSource);
        return PowerFxResult.CreateCorrect(schema.RootValueType);
    }
}

/// <summary>The Power Fx result of a summary field: the type of the aggregated value.</summary>
internal sealed class SummaryFieldAdapter : SummaryFieldResultProvider
{
    public SummaryFieldAdapter(SummaryFieldElement element) : base(element)
    {
    }

    protected override Result GenerateResult()
    {
        SummaryFieldElement summaryField = GetSummaryField();
        summaryField.OwnerTemplate.GetResultProviderDependenciesGraphValidator().GetSummaryResultProvider(summaryField);
        if (summaryField.ValueBinding == null)
            return PowerFxResult.CreateErroneous(Diagnostic.Error("The summary field has no binding of the values to aggregate."));
        if (summaryField.ValueBinding.Result.IsErroneous)
            return PowerFxResult.CreateErroneous(Diagnostic.Error("The binding of the values to aggregate has errors."));
        if (summaryField.AggregateFunction == AggregateFunction.Count)
            return PowerFxResult.CreateCorrect(FormulaType.Number);
        if (summaryField.AggregateByBinding == null)
            return PowerFxResult.CreateErroneous(Diagnostic.Error("The summary field has no binding of the value to aggregate by."));
        Result aggregateBy = summaryField.AggregateByBinding.Result;
        if (aggregateBy.IsErroneous)
            return PowerFxResult.CreateErroneous(Diagnostic.Error("The binding of the value to aggregate by has errors."));
        FormulaType type = aggregateBy.AsPowerFx().Type;
        switch (summaryField.AggregateFunction)
        {
            case AggregateFunction.Sum:
            case AggregateFunction.Average:
            case AggregateFunction.StdDev:
                return PowerFxResult.CreateCorrect(type == FormulaType.Decimal ? FormulaType.Decimal : FormulaType.Number);
            case AggregateFunction.Min:
            case AggregateFunction.Max:
            case AggregateFunction.First:
            case AggregateFunction.Last:
                return PowerFxResult.CreateCorrect(type);
            default:
                throw new InvalidValueException<AggregateFunction>(summaryField.AggregateFunction);
        }
    }
}

#endregion

#region XPath

/// <summary>The XPath result of a data source: the root elements of its XML schema.</summary>
internal sealed class XPathDataSourceAdapter : DataSourceProvider2
{
    public XPathDataSourceAdapter(DataSource dataSource) : base(dataSource)
    {
    }

    protected override Result GenerateResult()
    {
        DataSource dataSource = DataSource();
        dataSource.OwnerTemplate.GetResultProviderDependenciesGraphValidator().GetDataSourceProvider(dataSource);
        if (dataSource.Schema == null)
            return XPathResult.CreateErroneous(Diagnostic.Error(string.Format("The data source '{0}' has no schema.", dataSource.Name)));
        var schema = (XPathEngineDataSourceSchema)dataSource.OwnerTemplate.ScriptingEngineArtifacts.GetScriptingSchema(dataSource);
        return XPathResult.CreateCorrect(schema.RootDxsElements.Cast<DxsNode>().ToList());
    }
}

/// <summary>
/// The XPath data context of a group: a <c>cyledexdg:Group</c> element with one attribute per
/// named key and the grouped items as children (as XPathTemplateExecutionEngine builds it).
/// </summary>
internal sealed class XPathGroupResultProvider : GroupResultProvider
{
    public XPathGroupResultProvider(GroupElement element) : base(element)
    {
    }

    protected override Result GenerateResult()
    {
        GroupElement group = GetGroupElement();
        group.OwnerTemplate.GetResultProviderDependenciesGraphValidator().GetDataContextProvider(group);
        Result items = group.BuildInputCollectionItemProvider().Result;
        if (items.IsErroneous)
            return items;
        var groupElement = new DxsElement(null)
        {
            Name = XPathNames.cyledexdg.Group.LocalName,
            Namespace = XPathNames.cyledexdg.NS,
            NamespacePrefix = XPathNames.cyledexdg.PFX,
            DataType = typeof(object),
        };
        foreach (GroupByKey key in group.GroupByKeys)
        {
            if (string.IsNullOrWhiteSpace(key.Name))
                continue;
            Type keyType = key.Binding?.Result is XPathResult keyResult && !keyResult.IsErroneous ? keyResult.TypeCoercionTargetType : typeof(string);
            groupElement.Attributes.Add(new DxsAttribute
            {
                Name = key.Name,
                Namespace = XPathNames.cyledexdg.NS,
                NamespacePrefix = XPathNames.cyledexdg.PFX,
                DataType = keyType ?? typeof(string),
                Parent = groupElement,
            });
        }
        groupElement.GroupRecordInfo = new GroupRecordInfo(groupElement.Attributes.Select(a => a.Name));
        foreach (DxsElement item in items.AsXPath().AsNodeSet.OfType<DxsElement>())
            groupElement.Children.Add(item);
        return XPathResult.CreateCorrect(new List<DxsNode> { groupElement });
    }
}

/// <summary>The binding factory of XPath templates.</summary>
internal sealed class XPathBindingFactory : IBindingFactory
{
    public static XPathBindingFactory Instance { get; } = new XPathBindingFactory();

    private XPathBindingFactory()
    {
    }

    public DataSourceProvider2 CreateDataSourceBinding(DataSource dataSource) => new XPathDataSourceAdapter(dataSource);

    public BindingResultProvider CreateBindingTarget(IBinding binding) => new ScriptedBindingResult(binding);

    public IInputItemProvider CreateInputItemProvider(CollectionInputElement element) => new XPathBindingResult(element);

    public ListResultProvider CreateListBinding(ListElement element) => new ListElementAdapter(element);

    public GroupResultProvider CreateGroupBinding(GroupElement element) => new XPathGroupResultProvider(element);

    public SummaryFieldResultProvider CreateSummaryFieldBinding(SummaryFieldElement element) => new XPathAggregateResultGenerator(element);

    public BindableResultProvider CreateElementBinding(BindableElement element) => new ParentDataContextGenerator(element);

    public ContextResultProvider CreateContextBinding(ContextElement element) => new ValueBindingResolver(element);
}

#endregion

/// <summary>The arguments of <see cref="TemplateChangedHandler"/>.</summary>
internal sealed class TemplateChangedEventArgs : EventArgs
{
    public TemplateChangedEventArgs(Template template)
    {
        Template = template;
    }

    public Template Template { get; }
}

/// <summary>The arguments of <see cref="ValueChangedHandler"/>: the value before and after the change.</summary>
internal sealed class ValueChangedEventArgs : EventArgs
{
    public ValueChangedEventArgs(object oldValue, object newValue)
    {
        OldValue = oldValue;
        NewValue = newValue;
    }

    public object OldValue { get; }

    public object NewValue { get; }
}

/// <summary>The element a <see cref="ReportElementHandler"/> is told about.</summary>
internal sealed class ReportElementInfo
{
    public ReportElementInfo(Element element)
    {
        Element = element;
    }

    public Element Element { get; }
}
