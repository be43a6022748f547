using System.Collections.Generic;
using System.Linq;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.PowerFx;

// Validation of template elements while the template is edited: each validator (a
// ValidationRuleBase) takes the named rules for its kind of object from the rule nodes of the
// template's scripting language (the ElementContainer) and reports the rules an object breaks.

/// <summary>The named rules for one kind of object.</summary>
internal abstract class ModelNode<T> where T : ICopyableElement
{
    /// <summary>The rules, in the order they are checked; none by default.</summary>
    public virtual IEnumerable<(string, RuleCheck<T>)> GetRules() => Enumerable.Empty<(string, RuleCheck<T>)>();
}

/// <summary>What a rule check reports: its message and how severe the broken rule is.</summary>
internal sealed class RuleArgs
{
    private BrokenRuleSeverity _severity = BrokenRuleSeverity.Error;

    public RuleArgs(string ruleName)
    {
        RuleName = ruleName;
    }

    public string RuleName { get; }

    public string Message { get; set; }

    /// <summary>The message of a broken rule; null when the check set none.</summary>
    public string ErrorMessage => Message;

    public void SetSeverity(BrokenRuleSeverity severity) => _severity = severity;

    /// <summary>Marks the message set in <see cref="Message"/> as reported with <paramref name="severity"/>.</summary>
    public void PublishMessage(BrokenRuleSeverity severity) => _severity = severity;

    /// <summary>The severity the broken rule is reported with.</summary>
    public BrokenRuleSeverity GetDataContext() => _severity;
}

#region Rule node kinds

/// <summary>Rules of image elements.</summary>
internal abstract class IBinder : ModelNode<IImageElement>
{
}

/// <summary>Rules of summary fields.</summary>
internal abstract class IValueFormatter : ModelNode<SummaryFieldElement>
{
}

/// <summary>Rules of field elements.</summary>
internal abstract class IEvaluator : ModelNode<FieldElement>
{
}

/// <summary>Rules of the elements iterating over a collection (lists, groups, charts).</summary>
internal abstract class IContextSnapshot : ModelNode<CollectionInputElement>
{
}

/// <summary>Rules of group keys.</summary>
internal abstract class IScope : ModelNode<GroupByKey>
{
}

/// <summary>Rules of sort descriptors.</summary>
internal abstract class SortDescriptorRules : ModelNode<SortDescriptor>
{
}

/// <summary>Base for text placeholder nodes.</summary>
internal abstract class TextPlaceholderBase : ModelNode<ITextPlaceholderElement>
{
    protected TextPlaceholderBase()
    {
    }
}

#endregion

#region Rule nodes

/// <summary>The format-override rules (IBlock) of any scripting language.</summary>
internal sealed class PropertyOverrideRuleNode : IBlock
{
}

internal sealed class BarcodeRuleNode : ICursor
{
}

internal sealed class ConditionalRuleNode : TemplateElementBase
{
}

internal sealed class TextPlaceholderRuleNode : TextPlaceholderBase
{
}

internal sealed class ImageRuleNode : IBinder
{
}

internal sealed class SummaryFieldRuleNode : IValueFormatter
{
    public override IEnumerable<(string, RuleCheck<SummaryFieldElement>)> GetRules()
    {
        yield return ("AggregatedValuesBindingRule", (summaryField, args) =>
        {
            if (summaryField.ValueBinding != null && !summaryField.ValueBinding.Result.IsErroneous)
                return true;
            args.Message = "The binding of the values to aggregate is missing or has errors.";
            args.PublishMessage(BrokenRuleSeverity.Error);
            return false;
        });
    }
}

/// <summary>The field rules of XPath templates (Power Fx ones are in FieldTypeValidator).</summary>
internal sealed class FieldRuleNode : IEvaluator
{
}

internal sealed class CollectionRuleNode : IContextSnapshot
{
    public override IEnumerable<(string, RuleCheck<CollectionInputElement>)> GetRules()
    {
        yield return ("CollectionBindingRule", (element, args) =>
        {
            if (element.InputCollectionItemProvider.Result is Result result && !result.IsErroneous)
                return true;
            args.Message = "The binding of the collection is missing or does not give a collection.";
            args.PublishMessage(BrokenRuleSeverity.Error);
            return false;
        });
    }
}

internal sealed class GroupByKeyRuleNode : IScope
{
    public override IEnumerable<(string, RuleCheck<GroupByKey>)> GetRules()
    {
        yield return ("GroupByKeyBindingRule", (key, args) =>
        {
            if (key.Binding != null && !key.Binding.Result.IsErroneous)
                return true;
            args.Message = "The binding of the group key is missing or has errors.";
            args.PublishMessage(BrokenRuleSeverity.Error);
            return false;
        });
    }
}

internal sealed class SortDescriptorRuleNode : SortDescriptorRules
{
    public override IEnumerable<(string, RuleCheck<SortDescriptor>)> GetRules()
    {
        yield return ("SortDescriptorBindingRule", (sortDescriptor, args) =>
        {
            if (sortDescriptor.Binding != null && !sortDescriptor.Binding.Result.IsErroneous)
                return true;
            args.Message = "The binding to sort by is missing or has errors.";
            args.PublishMessage(BrokenRuleSeverity.Error);
            return false;
        });
    }
}

internal sealed class DataSourceNode : ModelNode<DataSource>
{
    public override IEnumerable<(string, RuleCheck<DataSource>)> GetRules()
    {
        yield return ("DataSourceSchemaRule", (dataSource, args) =>
        {
            if (dataSource.Schema != null)
                return true;
            args.Message = "The data source has no schema.";
            args.PublishMessage(BrokenRuleSeverity.Warning);
            return false;
        });
    }
}

internal sealed class LabelElementNode : ModelNode<LabelElement>
{
    public override IEnumerable<(string, RuleCheck<LabelElement>)> GetRules()
    {
        yield return ("LabelValueRule", (label, args) =>
        {
            if (!string.IsNullOrWhiteSpace(label.Value?.Code))
                return true;
            args.Message = "The label element has no label code.";
            args.PublishMessage(BrokenRuleSeverity.Error);
            return false;
        });
    }
}

internal sealed class ChartSeriesNode : ModelNode<ChartSeries>
{
    public override IEnumerable<(string, RuleCheck<ChartSeries>)> GetRules()
    {
        yield return ("ChartSeriesBindingRule", (series, args) =>
        {
            if (series.Binding != null && !series.Binding.Result.IsErroneous)
                return true;
            args.Message = "The binding of the series values is missing or has errors.";
            args.PublishMessage(BrokenRuleSeverity.Error);
            return false;
        });
    }
}

/// <summary>The rule nodes of a template, by its scripting language.</summary>
internal sealed class RuleSetContainer : ElementContainer
{
    private readonly ScriptingLanguage _scriptingLanguage;

    public RuleSetContainer(ScriptingLanguage scriptingLanguage)
    {
        _scriptingLanguage = scriptingLanguage;
    }

    public IBlock GetPropertyOverrideRules() => new PropertyOverrideRuleNode();

    public TextPlaceholderBase GetTextPlaceholderRules() => new TextPlaceholderRuleNode();

    public ICursor GetBarcodeRules() => new BarcodeRuleNode();

    public TemplateElementBase GetConditionalRules() => new ConditionalRuleNode();

    /// <summary>Power Fx templates also check that an image's value is a blob (BlobTypeRules).</summary>
    public IBinder GetImageRules() => _scriptingLanguage == ScriptingLanguage.PowerFx ? new BlobTypeRules() : new ImageRuleNode();

    public IValueFormatter GetSummaryFieldRules() => new SummaryFieldRuleNode();

    /// <summary>Power Fx templates also check the type of each field's value (FieldTypeValidator).</summary>
    public IEvaluator GetFieldRules() => _scriptingLanguage == ScriptingLanguage.PowerFx ? new FieldTypeValidator() : new FieldRuleNode();

    public IContextSnapshot GetCollectionRules() => new CollectionRuleNode();

    public IScope GetGroupByKeyRules() => new GroupByKeyRuleNode();
}

#endregion

#region Validators

internal sealed class ValidationEnd : ValidationRuleBase<FieldElement>
{
    protected override IEnumerable<ModelNode<FieldElement>> EnumerateElements(ElementContainer container)
    {
        yield return container.GetFieldRules();
    }
}

internal sealed class SummaryFieldValidator : ValidationRuleBase<SummaryFieldElement>
{
    protected override IEnumerable<ModelNode<SummaryFieldElement>> EnumerateElements(ElementContainer container)
    {
        yield return container.GetSummaryFieldRules();
    }
}

internal sealed class GroupByKeyValidator : ValidationRuleBase<GroupByKey>
{
    protected override IEnumerable<ModelNode<GroupByKey>> EnumerateElements(ElementContainer container)
    {
        yield return container.GetGroupByKeyRules();
    }
}

internal sealed class DataBindingValidator : ValidationRuleBase<SortDescriptor>
{
    protected override IEnumerable<ModelNode<SortDescriptor>> EnumerateElements(ElementContainer container)
    {
        yield return new SortDescriptorRuleNode();
    }
}

internal sealed class PropertyOverrideValidator : ValidationRuleBase<DocumentObjectPropertyOverride>
{
    protected override IEnumerable<ModelNode<DocumentObjectPropertyOverride>> EnumerateElements(ElementContainer container)
    {
        yield return container.GetPropertyOverrideRules();
    }
}

internal sealed class BarcodeElementValidator : ValidationRuleBase<BarcodeElement>
{
    protected override IEnumerable<ModelNode<BarcodeElement>> EnumerateElements(ElementContainer container)
    {
        yield return container.GetBarcodeRules();
    }
}

#endregion
