using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Text;
using Cyledex.Toolkit.PowerFx;

/// <summary>
/// Each call wraps the given model element in a new adapter instance.
/// </summary>
internal sealed class ModelElementFactory : IBindingFactory
{
    /// <summary>The binding factory of Power Fx templates (see ScriptingEngineFactory).</summary>
    public static ModelElementFactory Instance { get; } = new ModelElementFactory();

    private ModelElementFactory()
    {
    }

    public DataSourceProvider2 CreateDataSourceBinding(Cyledex.Toolkit.Reporting.Model.DataSource a)
    {
        return new DataSourceAdapter(a);
    }

    public BindingResultProvider CreateBindingTarget(Cyledex.Toolkit.Reporting.Model.IBinding a)
    {
        return new PowerFxBindingValidator(a);
    }

    public IInputItemProvider CreateInputItemProvider(CollectionInputElement a)
    {
        return new PowerFxResultGenerator(a);
    }

    public ListResultProvider CreateListBinding(Cyledex.Toolkit.Reporting.Model.ListElement a)
    {
        return new ListElementAdapter(a);
    }

    public GroupResultProvider CreateGroupBinding(Cyledex.Toolkit.Reporting.Model.GroupElement a)
    {
        return new GroupResultProvider2(a);
    }

    public SummaryFieldResultProvider CreateSummaryFieldBinding(Cyledex.Toolkit.Reporting.Model.SummaryFieldElement a)
    {
        return new SummaryFieldAdapter(a);
    }

    public BindableResultProvider CreateElementBinding(Cyledex.Toolkit.Reporting.Model.BindableElement a)
    {
        return new BindableResultProvider2(a);
    }

    public ContextResultProvider CreateContextBinding(Cyledex.Toolkit.Reporting.Model.ContextElement a)
    {
        return new ContextElementResultGenerator(a);
    }
}

internal sealed class FieldTypeValidator : IEvaluator
{
    public FieldTypeValidator()
    {
    }

    public override IEnumerable<(string, RuleCheck<Cyledex.Toolkit.Reporting.Model.FieldElement>)> GetRules()
    {
        yield return (ResourceStrings2.GetString(1197270689), new RuleCheck<Cyledex.Toolkit.Reporting.Model.FieldElement>(ValidateValueType));
    }

    bool ValidateValueType(Cyledex.Toolkit.Reporting.Model.FieldElement a, RuleArgs b)
    {
        // A field with no value binding has nothing to check and counts as valid.
        if (a.ValueBinding == null)
        {
            return true;
        }
        var c = Cyledex.Toolkit.Reporting.Model.PowerFx.ResultExtensions.AsPowerFx(a.ValueBinding.Result).Type;
        switch (c)
        {
            case Microsoft.PowerFx.Types.StringType _:
            case Microsoft.PowerFx.Types.DecimalType _:
            case Microsoft.PowerFx.Types.NumberType _:
            case Microsoft.PowerFx.Types.BooleanType _:
            case Microsoft.PowerFx.Types.DateTimeType _:
            case Microsoft.PowerFx.Types.DateTimeNoTimeZoneType _:
            case Microsoft.PowerFx.Types.DateType _:
            case Microsoft.PowerFx.Types.TimeType _:
            case Microsoft.PowerFx.Types.OptionSetValueType _:
            case Microsoft.PowerFx.Types.ColorType _:
            case Microsoft.PowerFx.Types.HyperlinkType _:
            case Microsoft.PowerFx.Types.GuidType _:
                return true;
            case FormulaRecordType _:
                return true;
            // A table passes only when its row record type equals the one
            // FormulaRecordType.Create() returns; any other table falls through to the error.
            case Microsoft.PowerFx.Types.TableType t when FormulaRecordType.Create().Equals(t.ToRecord()):
                return true;
        }
        // The message wraps the offending type's name between two resource fragments; the error
        // severity makes this a blocking failure.
        b.Message = ResourceStrings2.GetString(1197261758) + c.GetName() + ResourceStrings2.GetString(1197260889);
        b.SetSeverity(Cyledex.Toolkit.Reporting.Model.BrokenRuleSeverity.Error);
        return false;
    }
}

/// <summary>
/// A node of the design-time dependency graph: it stands for one thing a binding result can
/// depend on (a binding site, a data source, an element's data context, a variable, ...). A node
/// knows the nodes it uses (its dependencies) and the nodes using it, so a change can invalidate
/// everything that depends on it (see TemplateContext).
/// </summary>
internal abstract class ModelBindingBase
{
    private readonly HashSet<ModelBindingBase> _providersUsed = new HashSet<ModelBindingBase>();
    private readonly HashSet<ModelBindingBase> _providersUsing = new HashSet<ModelBindingBase>();
    private readonly object _owner;

    /// <summary>
    /// The owner must be non-null because Equals, GetHashCode and ToString all call through it.
    /// </summary>
    protected ModelBindingBase(object owner)
    {
        _owner = owner ?? throw new ArgumentNullException(nameof(owner));
    }

    /// <summary>The object the node stands for (a model object, a data source name, ...).</summary>
    public object GetOwner() => _owner;

    /// <summary>The key the node is registered under in the TemplateContext.</summary>
    public abstract BindingTarget CreateBindingReference();

    public abstract BindingSiteKind GetSiteKind();

    /// <summary>The keys of the nodes this node depends on.</summary>
    public abstract IEnumerable<BindingTarget> GetDependencyTargets();

    /// <summary>The nodes this node depends on (a live view).</summary>
    public IEnumerable<ModelBindingBase> GetProvidersUsed() => _providersUsed;

    /// <summary>The nodes that depend on this node (a live view).</summary>
    public IEnumerable<ModelBindingBase> GetProvidersUsing() => _providersUsing;

    public bool UsesProvider(ModelBindingBase provider) => _providersUsed.Contains(provider);

    /// <summary>
    /// Records that this node depends on <paramref name="provider"/>; both directions are kept in
    /// step. Adding a dependency twice throws.
    /// </summary>
    public void AddProviderUsed(ModelBindingBase provider)
    {
        if (!_providersUsed.Add(provider))
            throw new Exception(string.Format("The node {0} already uses {1}.", this, provider));
        if (!provider._providersUsing.Add(this))
            throw new Exception(string.Format("The node {0} is already used by {1}.", provider, this));
    }

    /// <summary>Undoes <see cref="AddProviderUsed"/>; throws if either side was not recorded.</summary>
    public void RemoveProviderUsed(ModelBindingBase provider)
    {
        if (!_providersUsed.Remove(provider))
            throw new Exception(string.Format("The node {0} does not use {1}.", this, provider));
        if (!provider._providersUsing.Remove(this))
            throw new Exception(string.Format("The node {0} is not used by {1}.", provider, this));
    }

    /// <summary>
    /// Two nodes are equal when their owners are equal and they are of the same kind; the sets
    /// rely on this.
    /// </summary>
    public override bool Equals(object obj)
    {
        return obj is ModelBindingBase other && other.GetType() == GetType() && GetOwner().Equals(other.GetOwner());
    }

    public override int GetHashCode()
    {
        return GetOwner().GetHashCode() * GetType().GetHashCode();
    }

    public override string ToString()
    {
        return string.Format("{0}: {1}", GetSiteKind(), GetOwner());
    }
}
