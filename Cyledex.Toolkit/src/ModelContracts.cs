/*
 * Declares the contracts of the report template model. Displayable and collection-input elements
 * expose a parent, story, id and display info. IBindingFactory creates one kind of result provider
 * for each element or binding kind, and IResultOwner lists, clears and invalidates result
 * providers. Other types describe properties, data source definitions, validation, formulas and
 * type catalogs, and the delegates at the end type rule checks and change notifications.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Cyledex.Toolkit.Reporting.Model;

internal interface IFlagged
{
    bool IsEnabled();
    bool IsActive();
}

internal interface IDataSourceBinder
{
    /// <summary>
    /// The caller supplies the diagnostics list, and the method's only return value is the
    /// DataSourceDefinition.
    /// </summary>
    DataSourceDefinition Bind(DataSourceModel model, ScriptingEngineDataSourceSchema schema, object data, List<Cyledex.Toolkit.Reporting.Execution.Diagnostic> diagnostics);
}

internal interface IAttachedPropertyHost
{
    AttachedPropertyBag GetPropertyBag();
    AttachedPropertyBag GetLocalPropertyBag();
}

internal interface IDisplayableElement : ICopyableElement, INotifyPropertyChanged
{
    CompositeElement ParentElement { get; }
    Story Story { get; }
    string Id { get; }
    ElementDisplayInfo DisplayInfo { get; }
}

/// <summary>
/// ICopyableElement and INotifyPropertyChanged are already inherited through IDisplayableElement.
/// Listing them again here has no effect in C#.
/// </summary>
internal interface CollectionInputElement : IBindableElement, IDisplayableElement, ICopyableElement, INotifyPropertyChanged
{
    IInputItemProvider InputCollectionItemProvider { get; }
}

internal interface IBindingFactory
{
    DataSourceProvider2 CreateDataSourceBinding(DataSource dataSource);
    BindingResultProvider CreateBindingTarget(IBinding binding);
    IInputItemProvider CreateInputItemProvider(CollectionInputElement element);
    ListResultProvider CreateListBinding(ListElement element);
    GroupResultProvider CreateGroupBinding(GroupElement element);
    SummaryFieldResultProvider CreateSummaryFieldBinding(SummaryFieldElement element);
    BindableResultProvider CreateElementBinding(BindableElement element);
    ContextResultProvider CreateContextBinding(ContextElement element);
}

internal interface IResultOwner : ICopyableElement, INotifyPropertyChanged
{
    IEnumerable<ResultProvider> GetResultProviders();
    void ClearResultProviders();
    void InvalidateResults();
}

internal interface IDependencySource
{
    ModelObject GetModelObject();
}

/// <summary>
/// Describes one property through its position, label, property and declaring types, PropertyKind
/// and merge mode, where PropertyOptions chooses between taking the first occurrence and merging
/// value collections. It also gives a default value and a getter and setter. The getter and setter
/// are typed only as Delegate, so a caller must cast them to a concrete delegate type or use
/// DynamicInvoke.
/// </summary>
internal interface FormatOverride
{
    int GetPosition();
    string GetLabel();
    Type GetPropertyType();
    Type GetDeclaringType();
    PropertyKind GetKind();
    PropertyOptions GetMergeMode();
    object GetDefaultValue();
    Delegate GetGetter();
    Delegate GetSetter();
}

internal interface DataSourceDefinition
{
    DataSourceModel GetSource();
    ScriptingEngineDataSourceSchema GetSchema();
    object Data { get; }
}

internal interface IValidator
{
    IEnumerable<BrokenValidationRule> Validate(ICopyableElement element, string propertyName);
}

/// <summary>
/// This is a non-generic IList, so items come back as object. It is tied to the ModelObject given
/// by Owner.
/// </summary>
internal interface IModelObjectList : IList, ICollection, IEnumerable
{
    ModelObject Owner { get; }
}

internal interface IBindingSiteOwner
{
    ResultProvider GetResultProvider();
}

/// <summary>The rule nodes of each kind of template object (see Validation.cs).</summary>
internal interface ElementContainer
{
    IBlock GetPropertyOverrideRules();
    TextPlaceholderBase GetTextPlaceholderRules();
    ICursor GetBarcodeRules();
    TemplateElementBase GetConditionalRules();
    IBinder GetImageRules();
    IValueFormatter GetSummaryFieldRules();
    IEvaluator GetFieldRules();
    IContextSnapshot GetCollectionRules();
    IScope GetGroupByKeyRules();
}

/// <summary>
/// A built-in variable is looked up by name and its value is always returned as a double.
/// </summary>
internal interface FormulaBase
{
    double GetBuiltInVariableValue(string name);
}

internal interface CatalogBase
{
    DataTypeDescriptor GetTypeById(int id);
}

/// <summary>
/// The constraint matches the ICopyableElement parameter of IValidator.Validate, so a rule can be
/// written for any element type that Validate accepts. Returning bool gives one pass or fail result
/// for each element.
/// </summary>
internal delegate bool RuleCheck<T>(T element, RuleArgs args) where T : ICopyableElement;

internal delegate void ValueChangedHandler(object sender, ValueChangedEventArgs e);

internal delegate void ReportElementHandler(ReportElementInfo element);

internal delegate void TemplateChangedHandler(object sender, TemplateChangedEventArgs e);
