/*
 * Maps report model elements to Power Fx binding providers, checks that a field's bound value has
 * a type a field accepts, and gives binding providers a common base that records a two-way
 * dependency graph. The factory is a singleton that gives each kind of model element its own
 * provider or adapter. The validator yields one rule, and that rule reads the Power Fx type of a
 * field's value binding result. The base class keeps two sets for each binding: the providers it
 * uses and the bindings that use it. AddProviderUsed and RemoveProviderUsed change both sides
 * together, so each link is recorded from both ends.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Text;
using Cyledex.Toolkit.PowerFx;

internal sealed class ModelElementFactory : IBindingFactory
{
    /// <summary>The binding factory of Power Fx templates (see ScriptingEngineFactory).</summary>
    public static ModelElementFactory Instance { get; } = new ModelElementFactory();

    /// <summary>
    /// Private, so that Instance is the only object of this type.
    /// </summary>
    private ModelElementFactory()
    {
    }

    /// <summary>
    /// Each Create method passes the element straight to a new provider without checking it and
    /// caches nothing, so two calls with the same element give two separate providers.
    /// </summary>
    public DataSourceProvider2 CreateDataSourceBinding(Cyledex.Toolkit.Reporting.Model.DataSource dataSource)
    {
        return new DataSourceAdapter(dataSource);
    }

    public BindingResultProvider CreateBindingTarget(Cyledex.Toolkit.Reporting.Model.IBinding binding)
    {
        return new PowerFxBindingValidator(binding);
    }

    public IInputItemProvider CreateInputItemProvider(CollectionInputElement element)
    {
        return new PowerFxResultGenerator(element);
    }

    public ListResultProvider CreateListBinding(Cyledex.Toolkit.Reporting.Model.ListElement element)
    {
        return new ListElementAdapter(element);
    }

    public GroupResultProvider CreateGroupBinding(Cyledex.Toolkit.Reporting.Model.GroupElement element)
    {
        return new PowerFxGroupResultProvider(element);
    }

    public SummaryFieldResultProvider CreateSummaryFieldBinding(Cyledex.Toolkit.Reporting.Model.SummaryFieldElement element)
    {
        return new SummaryFieldAdapter(element);
    }

    public BindableResultProvider CreateElementBinding(Cyledex.Toolkit.Reporting.Model.BindableElement element)
    {
        return new PowerFxBindableResultProvider(element);
    }

    public ContextResultProvider CreateContextBinding(Cyledex.Toolkit.Reporting.Model.ContextElement element)
    {
        return new ContextElementResultGenerator(element);
    }
}

internal sealed class FieldTypeValidator : IEvaluator
{
    public FieldTypeValidator()
    {
    }

    /// <summary>
    /// Yields a single pair: a message read from resources and the check that enforces it.
    /// </summary>
    public override IEnumerable<(string, RuleCheck<Cyledex.Toolkit.Reporting.Model.FieldElement>)> GetRules()
    {
        yield return (ResourceStrings2.GetString(1197270689), new RuleCheck<Cyledex.Toolkit.Reporting.Model.FieldElement>(ValidateValueType));
    }

    bool ValidateValueType(Cyledex.Toolkit.Reporting.Model.FieldElement field, RuleArgs args)
    {
        // A field without a value binding passes, because there is no result type to check.
        if (field.ValueBinding == null)
        {
            return true;
        }
        var type = Cyledex.Toolkit.Reporting.Model.PowerFx.ResultExtensions.AsPowerFx(field.ValueBinding.Result).Type;
        switch (type)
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
            // A table passes only when its record type equals the record type that
            // FormulaRecordType.Create() returns.
            case Microsoft.PowerFx.Types.TableType t when FormulaRecordType.Create().Equals(t.ToRecord()):
                return true;
        }
        // Any type not matched above fails. The error message puts the type's name between two
        // resource strings and has Error severity.
        args.Message = ResourceStrings2.GetString(1197261758) + type.GetName() + ResourceStrings2.GetString(1197260889);
        args.SetSeverity(Cyledex.Toolkit.Reporting.Model.BrokenRuleSeverity.Error);
        return false;
    }
}

internal abstract class ModelBindingBase
{
    #region Fields

    /// <summary>
    /// Providers this binding uses. The set works through the Equals and GetHashCode overrides
    /// below, so membership depends on the owner.
    /// </summary>
    private readonly HashSet<ModelBindingBase> children;

    /// <summary>
    /// Bindings that use this one; it is filled from the other side by AddProviderUsed.
    /// </summary>
    private readonly HashSet<ModelBindingBase> parents;

    private readonly object value;
    #endregion Fields

    #region Abstract Methods

    public abstract BindingTarget CreateBindingReference();
    #endregion Abstract Methods

    #region Abstract Methods

    public abstract BindingSiteKind GetSiteKind();
    #endregion Abstract Methods

    #region Constructors

    /// <summary>
    /// A null owner throws at once, because Equals, GetHashCode and ToString all call methods on
    /// the owner.
    /// </summary>
    public ModelBindingBase(object owner)
    {
        if (owner == null)
        {
            throw new ArgumentNullException(ResourceStrings2.GetString(1197272375));
        }
        this.value = owner;
        this.children = new HashSet<ModelBindingBase>();
        this.parents = new HashSet<ModelBindingBase>();
    }
    #endregion Constructors

    #region Methods

    public object GetOwner()
    {
        return value;
    }

    public IEnumerable<ModelBindingBase> GetProvidersUsed()
    {
        return children;
    }

    public IEnumerable<ModelBindingBase> GetProvidersUsing()
    {
        return parents;
    }

    public abstract IEnumerable<BindingTarget> GetDependencyTargets();

    public bool UsesProvider(ModelBindingBase provider)
    {
        return children.Contains(provider);
    }

    public void AddProviderUsed(ModelBindingBase provider)
    {
        // Adding a provider that is already used throws before the reverse link is touched, so a
        // duplicate add leaves both sets unchanged.
        if (!children.Add(provider))
        {
            throw new Exception(string.Format(ResourceStrings2.GetString(1197272322), provider));
        }
        if (!provider.parents.Add(this))
        {
            throw new Exception(string.Format(ResourceStrings2.GetString(1197265577), provider, this));
        }
    }

    public void RemoveProviderUsed(ModelBindingBase provider)
    {
        // Removing a provider that is not used throws before the provider's parents set changes.
        // Removal follows the same order as adding: this side first, then the reverse link.
        if (!children.Remove(provider))
        {
            throw new Exception(string.Format(ResourceStrings2.GetString(1197265618), provider));
        }
        if (!provider.parents.Remove(this))
        {
            throw new Exception(string.Format(ResourceStrings2.GetString(1197265532), this));
        }
    }

    public override bool Equals(object obj)
    {
        var other = obj as ModelBindingBase;
        // Two bindings are equal when their owners are equal, whatever subclass each one is.
        return other != null && GetOwner().Equals(other.GetOwner());
    }

    public override int GetHashCode()
    {
        // The hash is the owner's hash multiplied by the hash of the binding's runtime type.
        return GetOwner().GetHashCode()*GetType().GetHashCode();
    }

    public override string ToString()
    {
        // Formats the site kind and the owner into a resource template.
        return string.Format(ResourceStrings2.GetString(1197265897), GetSiteKind(), GetOwner());
    }
    #endregion Methods
}
