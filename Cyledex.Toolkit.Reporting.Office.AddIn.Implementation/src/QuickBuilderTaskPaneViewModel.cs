using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Cyledex;
using Cyledex.Toolkit.PowerFx;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.PowerFx;
using Cyledex.Toolkit.Reporting.Model.XPath;
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using Microsoft.PowerFx.Types;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Input;
using Diagnostic = Cyledex.Toolkit.Reporting.Model.Diagnostic;

namespace Cyledex.Toolkit.Reporting.Office.AddIn;

///////////////////////////////////////////////////////////////////////////////////

internal class QuickBuilderTaskPaneViewModel : FormViewModel,
    IRecipient<SelectedElementChangedMessage>,
    IRecipient<DataSourcesChangedMessage>,
    IRecipient<TemplateChangedMessage>
{
    ///////////////////////////////////////////////////////////////////////////

    public QuickBuilderTaskPaneViewModel(UIServices uiServices)
        : base(uiServices)
    {
        // The field is assigned directly rather than through CurrentSelection, so construction
        // raises no property-changed notification. The binding-source list is then built
        // explicitly by the call below.
        _currentSelection = GetSelectionViewModelFromCurrentlySelectedElement(uiServices.TemplateController.SelectedElement);
        OnCurrentSelectionChanged();
    }

    ///////////////////////////////////////////////////////////////////////////

    public QuickBuilderSelectionViewModel CurrentSelection
    {
        get => _currentSelection;
        set
        {
            if (!SetProperty(ref _currentSelection, value))
                return;

            OnCurrentSelectionChanged();
        }
    }
    private QuickBuilderSelectionViewModel _currentSelection;

    public ReadOnlyCollection<BindingSourceViewModel> ApplicableBindingSourceViewModels
    {
        get => _applicableBindingSourceViewModels;
        set => SetProperty(ref _applicableBindingSourceViewModels, value);
    }
    private ReadOnlyCollection<BindingSourceViewModel> _applicableBindingSourceViewModels;

    public IBindingSource SelectedBindingSource
    {
        get => _selectedBindingSource;
        set
        {
            if (!SetProperty(ref _selectedBindingSource, value))
                return;

            OnSelectedBindingSourceChanged();
        }
    }
    private IBindingSource _selectedBindingSource;

    public IEnumerable<object> BindingSourceResultTypeViewModels
    {
        get => _bindingSourceResultTypeViewModels;
        set => SetProperty(ref _bindingSourceResultTypeViewModels, value);
    }
    private IEnumerable<object> _bindingSourceResultTypeViewModels;

    private void OnCurrentSelectionChanged()
    {
        var applicableBindingSources = GetApplicableValueBindingSources();
        ApplicableBindingSourceViewModels = BindingSourceViewModel.CreateCollectionForQuickBuilder(UIServices.TemplateController.Template,
            CurrentSelection.SelectedElement, applicableBindingSources).
            ToReadOnlyCollection();

        // first look for the implicit data source - in essence it's a data source with no name
        // that maps to the current data context
        var orgBindingSourceViewModel = ApplicableBindingSourceViewModels.FirstOrDefault(
            bsvm => bsvm.BindingSource is DataContextBindingSource);
        if (orgBindingSourceViewModel != null)
        {
            SelectBindingSource(orgBindingSourceViewModel.BindingSource);
            return;
        }

        // The selection is cast with "as CompositeElement", so a null or non-composite selection
        // looks up the shared root-document cache slot.
        if (_selectionArtifactsCache.TryGetLastUsedBindingSource(CurrentSelection.SelectedElement as CompositeElement, out var lastUsedBindingSource))
        {
            SelectBindingSource(lastUsedBindingSource);
            return;
        }

        // ok, so we have no implicit data source. Look for the primary data source
        var primaryDataSource = UIServices.TemplateController.Template.DataSources.SingleOrDefault(ds => ds.GetAttachedPropertyValue(AttachedProperties.IsPrimary));

        // just in case...
        primaryDataSource ??= UIServices.TemplateController.Template.DataSources.FirstOrDefault();

        if (primaryDataSource != null)
        {
            SelectBindingSource(ApplicableBindingSourceViewModels.SingleOrDefault(
                bsvm => bsvm.BindingSource is DataSourceBindingSource dsbs &&
                        dsbs.DataSourceName.Equals(primaryDataSource.Name)).BindingSource);
        }
    }

    private void SelectBindingSource(IBindingSource bindingSource)
    {
        // The same source for another selection still rebuilds the result tree for that selection.
        if (Equals(SelectedBindingSource, bindingSource))
            OnSelectedBindingSourceChanged();
        else
            SelectedBindingSource = bindingSource;
    }

    private IEnumerable<IBindingSource> GetApplicableValueBindingSources()
    {
        // The data context is only offered for composite elements that have an
        // IDataContextProducingElement ancestor or are one themselves. Every data source is always
        // offered after it.
        if (CurrentSelection.SelectedElement is CompositeElement)
        {
            // the data context can be offered only if the current element or one of its ancestors
            // provides a context for data-binding
            if (CurrentSelection.SelectedElement.GetAncestorOrSelf<IDataContextProducingElement>() != null)
                yield return DataContextBindingSource.Get();
        }

        foreach (var dataSource in UIServices.TemplateController.Template.DataSources)
            yield return DataSourceBindingSource.Get(dataSource.Name);
    }

    private void OnSelectedBindingSourceChanged()
    {
        // No result tree is shown while nothing can be added at the selection or no source is
        // chosen. This also keeps null from reaching GetBindingSourceResult, which throws on a
        // null source.
        if (!CurrentSelection.CanAddElement || SelectedBindingSource == null)
        {
            BindingSourceResultTypeViewModels = null;
            return;
        }

        // The result is computed before the cache lookup, so its exceptions surface even when the
        // cache would hit. An example is a data-context source on a non-composite selection.
        var bindingSourceResult = GetBindingSourceResult(
            CurrentSelection.SelectedElement, // Can be null, the root of the document
            SelectedBindingSource,
            UIServices.TemplateController.Template
            );

        // A null or non-composite selection becomes a null key, which the cache maps to the
        // root-document slot.
        var selectionElement = CurrentSelection.SelectedElement as ICompositeElement;
        // A hit requires the cached source to be the same instance as SelectedBindingSource,
        // because == on an interface type compares references. Any other source rebuilds the tree.
        if (_selectionArtifactsCache.TryGetLastUsedBindingSourceResultViewModel(selectionElement, SelectedBindingSource, out var bindingSourceResultViewModels))
        {
            BindingSourceResultTypeViewModels = bindingSourceResultViewModels;
            return;
        }

        BindingSourceResultTypeViewModels = CreateViewModelsFromBindingSourceResult(bindingSourceResult);

        // This overwrites the element's single slot. Switching sources and back rebuilds the tree
        // for the earlier source.
        _selectionArtifactsCache.CacheSelectionArtifacts(selectionElement,
            SelectedBindingSource, BindingSourceResultTypeViewModels);
    }

    private IEnumerable<object> CreateViewModelsFromBindingSourceResult(Result bindingSourceResult)
    {
        // Only XPath and PowerFx are handled. Any other scripting language throws rather than
        // showing an empty tree.
        return UIServices.TemplateController.Template.ScriptingLanguage switch
        {
            ScriptingLanguage.XPath => CreateViewModelsFromBindingSourceResult_XPath(bindingSourceResult.AsXPath()),
            ScriptingLanguage.PowerFx => CreateViewModelsFromBindingSourceResult_PowerFx(bindingSourceResult.AsPowerFx()),
            _ => throw new Exception($"Unsupported {nameof(ScriptingLanguage)} '{UIServices.TemplateController.Template.ScriptingLanguage}'.")
        };
    }


    private IEnumerable<object> CreateViewModelsFromBindingSourceResult_PowerFx(PowerFxResult bindingSourceResult)
    {
        // PowerFx yields a single root type node, with its descendants loaded up front.
        var typeViewModel = PowerFxTypeViewModel.CreateFromResult(TemplateController,
            bindingSourceResult.AsPowerFx(), false).WithLoadedDescendants();

        // this is a root 'primitive' type, we have to expand it to get the list of the fields as the first step
        typeViewModel.IsExpanded = true;

        return [typeViewModel];
    }

    private IEnumerable<object> CreateViewModelsFromBindingSourceResult_XPath(XPathResult bindingSourceResult)
    {
        // XPath can yield several root objects, and each is expanded below.
        var bindableViewModelTree = DxsObjectViewModel.CreateCollectionFromResult(TemplateController,
                bindingSourceResult.AsXPath(), false,
                UIServices.TemplateController.UserExperienceMode)
            .WithLoadedDescendants();

        foreach (var viewModel in bindableViewModelTree)
            viewModel.IsExpanded = true;

        // ToArray materialises the sequence, so the cached enumerable is not re-evaluated and
        // keeps the same view-model instances and their expansion state.
        return bindableViewModelTree.ToArray();
    }

    // WARNING: do not remove this method, there is an external caller
    internal static Result GetBindingSourceResult(Element selectedElement, IBindingSource bindingSource,
        OfficeTemplate template)
    {
        switch (bindingSource)
        {
            case DataSourceBindingSource dataSourceBindingSource:
                // this does not necessarily have to be DataSource with (x.ParentModelObject == template)
                // but it should be a template member
                if (!template.DataSources.TryGet(dataSourceBindingSource.DataSourceName, out var dataSource))
                {
                    // A missing data source is reported as an erroneous result in the template's
                    // language instead of throwing. This lets callers display the diagnostic.
                    var diagnostic = Diagnostic.Error("Data source '" + dataSourceBindingSource.DataSourceName +
                                                      "' does not exist.");
                    return template.ScriptingLanguage switch
                    {
                        ScriptingLanguage.XPath => XPathResult.CreateErroneous(diagnostic),
                        ScriptingLanguage.PowerFx => PowerFxResult.CreateErroneous(diagnostic),
                        _ => throw new InvalidValueException<ScriptingLanguage>(template.ScriptingLanguage)
                    };
                }

                return dataSource.Result;

            case DataContextBindingSource:
                {
                    // A data-context source requires a composite selection. A null or
                    // non-composite element throws here.
                    var producer = selectedElement as CompositeElement;
                    if (selectedElement is not CompositeElement)
                        throw new Exception($"A {typeof(CompositeElement)} was expected.");

                    return producer.DataContextProvider.Result;
                }


            // A null source and any unknown source type both throw, so callers must pass one of
            // the two known kinds.
            case null:
                throw new Exception("SelectedBindingSource is null.");
            default:
                throw new Exception("Unexpected binding source of type " + bindingSource.GetType() + ".");
        }
    }

    ///////////////////////////////////////////////////////////////////////////

    private QuickBuilderSelectionViewModel GetSelectionViewModelFromCurrentlySelectedElement(Element currentlySelectedElement)
    {
        return new QuickBuilderSelectionViewModel(this, currentlySelectedElement);
    }

    ///////////////////////////////////////////////////////////////////////////

    private bool OnCanAddElement(object bindingSourceResultTypeViewModel, ElementType elementType)
    {
        // The elementType argument is not consulted. Any schema node is accepted whenever the
        // selection allows adding elements.
        if (!(bindingSourceResultTypeViewModel is IDataSchemaNodeViewModel dxsObjectViewModel))
            return false;

        return CurrentSelection.CanAddElement;
    }

    private void OnAddElement(object bindingSourceResultTypeViewModel, ElementType elementType)
    {
        var dxsObjectViewModel = (bindingSourceResultTypeViewModel as IDataSchemaNodeViewModel);
        if (dxsObjectViewModel == null)
            return;

        // Nodes that cannot form a binding path are rejected with a warning before anything is
        // inserted into the document.
        if (!dxsObjectViewModel.CanSelectForBindingPath)
        {
            NotificationBox.ShowWarning("A " + Element.GetElementTypeName(elementType) +
                                        " tagging element could not be created because it cannot be directly data-bound to " +
                                        "the selected data member.");
            return;
        }

        var newElement = (IBindableElement)TemplateController.AddElementToCurrentRange(elementType);
        // A null element means the document refused an element at the current range. The user is
        // warned and nothing else changes.
        if (newElement == null)
        {
            NotificationBox.ShowWarning("A " + Element.GetElementTypeName(elementType) +
                                        " tagging element could not be created at the current location.");
            return;
        }

        // this is where the schema node's script is composed into the element
        newElement.ValueBinding = new Binding
        {
            Source = SelectedBindingSource,
            Script = dxsObjectViewModel.GetScriptForCurrentSchemaPath()
        };

        // ValueBinding is assigned above before formatting, because the formatter reads
        // ValueBinding.Result. Only field elements get automatic formatting.
        if (newElement is FieldElement fieldElement)
            AutomaticallySetFieldElementFormatString(fieldElement, dxsObjectViewModel);

        TemplateController.OnElementAddedViaQuickBuilder((Element)newElement);
    }

    [SuppressMessage("Naming", "CA1720:Identifier contains type name", Justification = "powerFxTypeFieldViewModel refers to the type that is presented in PowerFX, not a C# Type instance")]
    private void AutomaticallySetFieldElementFormatString(FieldElement element,
        IDataSchemaNodeViewModel dataSchemaNodeViewModel)
    {
        if (element == null || element.ValueBinding == null)
            return;

        // An erroneous result returns early. No formatting is applied and the element keeps its
        // default.
        var result = element.ValueBinding.Result;

        // Post-Implementation Notes: do not remove the result.IsErroneous check - many other parts of the logic below depend on this condition
        if (result.IsErroneous)
            return;

        // PowerFx results additionally need the schema node's field metadata. XPath formatting
        // uses only the result flags.
        switch (result)
        {
            case PowerFxResult powerFXResult:
                var powerFxTypeFieldViewModel = dataSchemaNodeViewModel as PowerFxTypeFieldViewModel;

                // Post-Implementation Notes: this should NEVER happen - we can create a valid 'PowerFxResult' ONLY starting
                // from a field in the data schema; therefore, 'dataSchemaNodeViewModel' which is the model of the UI tree node
                // corresponding to the selected data schema entry, was expected to be an instance of 'PowerFxTypeFieldViewModel'
                if (powerFxTypeFieldViewModel == null)
                    throw new ValueOfUnexpectedTypeException<PowerFxTypeFieldViewModel>(dataSchemaNodeViewModel);

                AutomaticallySetFieldElementFormatString_PowerFx(element, powerFXResult, powerFxTypeFieldViewModel);
                break;
            case XPathResult xpathResult:
                AutomaticallySetFieldElementFormatString_XPath(element, xpathResult);
                break;
            default:
                // Post-Implementation Notes: to support a new native scripting language, we need to implement a corresponding derived class of 'Result'. Currently we have 2 ('XPathResult' and 'PowerFxResult'),
                // but we can have more in the future. Let's keep this logic, so we can be instantly warned when we support a new result type, but we forget to implement the corresponding logic related to expression evaluation
                throw new ValueOfUnsupportedTypeException(result);
        }
    }

    private void AutomaticallySetFieldElementFormatString_PowerFx(FieldElement element, PowerFxResult powerFXResult, PowerFxTypeFieldViewModel powerFxTypeFieldViewModel)
    {
        // The guarded cases must stay above the plain DecimalType, NumberType and DateTimeType
        // cases. Otherwise metadata-driven precision and date components would never be used.
        switch (powerFXResult.Type)
        {
            // Post-Implementation Notes: 'NumberType' is deprecated and has been replaced by 'DecimalType' by the version of 'Microsoft.PowerFx' currently used
            // We support both here, so we can be ready and work the same way when we update the version of Microsoft.PowerFx that we use
            case DecimalType when (powerFxTypeFieldViewModel.FieldMetadata as DecimalFieldMetadata)?.Precision != null:
            case NumberType when (powerFxTypeFieldViewModel.FieldMetadata as DecimalFieldMetadata)?.Precision != null:
                {
                    // Post-Implementation Notes: in general, 'powerFxTypeFieldViewModel.FieldMetadata' is instance of 'DecimalFieldMetadata'
                    // But we keep the 'as' logic to be agnostic how the logic is implemented. Plus, we don't have anything in the additional field metadata description
                    // for 'NumberType', which makes sense - in PowerFX 'NumberType' is deprecated and by default PowerFX engine maps any number to 'DecimalType'
                    // So, if we have 'NumberType', is will be equivalent to 'FieldMetadata as DecimalFieldMetadata == null'
                    var decimalFieldMetadata = powerFxTypeFieldViewModel.FieldMetadata as DecimalFieldMetadata;

                    // The Precision guard above ensures Value is non-null here.
                    element.FormattingInfo = FieldElementPropertyGridViewModel.GetNumberFormattingInfo(decimalFieldMetadata.Precision!.Value);
                    break;
                }
            case DecimalType:
            case NumberType:
                // This is the fallback for numbers without precision metadata. For example, 1234.5
                // is shown as "1,234.50".
                element.FormattingInfo = new NumberFormattingInfo("#,##0.00");
                break;
            case DateTimeType when (powerFxTypeFieldViewModel.FieldMetadata as DateTimeFieldMetadata) is DateTimeFieldMetadata metaData:
                {
                    element.FormattingInfo = FieldElementPropertyGridViewModel.GetDateTimeFormattingInfo(metaData.DateTimeComponents);
                    break;
                }
            case DateTimeType:
                // The fallback for dates without DateTimeFieldMetadata is a short date.
                element.FormattingInfo = new DateTimeFormattingInfo("ShortDate");
                break;
        }
    }

    private void AutomaticallySetFieldElementFormatString_XPath(FieldElement element, XPathResult xpathResult)
    {
        // The date check comes first, so a result flagged as both date and numeric is formatted as
        // a date. "d" is a short date and "n2" is a grouped number with two decimals, for example
        // 1234.5 as "1,234.50".
        if (xpathResult.IsResultDateTimeValue)
        {
            element.FormattingInfo = new GenericFormatString("d");
        }
        else if (xpathResult.IsResultNumericValue)
        {
            element.FormattingInfo = new GenericFormatString("n2");
        }
    }

    private bool OnCanAddLabelElement(object bindingSourceResultTypeViewModel)
    {
        if (!(bindingSourceResultTypeViewModel is IDataSchemaNodeViewModel dxsObjectViewModel))
            return false;

        return CurrentSelection.CanAddElement;
    }

    private void OnAddLabelElement(object bindingSourceResultTypeViewModel)
    {
        var dataSchemaNodeViewModel = (bindingSourceResultTypeViewModel as IDataSchemaNodeViewModel);
        if (dataSchemaNodeViewModel == null)
            return;

        // A label needs a label code. A null, empty or whitespace code is refused with a warning.
        if (string.IsNullOrWhiteSpace(dataSchemaNodeViewModel.LabelCode))
        {
            NotificationBox.ShowWarning("A " + Element.GetElementTypeName(ElementType.Label) +
                                        " tagging element could not be created because" +
                                        " the selected data member doesn't have " +
                                        "a label associated with it.");
            return;
        }

        // Labels are only built from a named data source, because the origin script embeds the
        // data source name. The implicit data context is refused.
        if (SelectedBindingSource is not DataSourceBindingSource dsbs)
        {
            NotificationBox.ShowWarning("A " + Element.GetElementTypeName(ElementType.Label) +
                                        " tagging element could not be created because" +
                                        " the selected binding source is not a data source. " +
                                        "A label can only be added for a data source data member.");
            return;
        }

        var newElement = (LabelElement)TemplateController.AddElementToCurrentRange(ElementType.Label);
        if (newElement == null)
        {
            NotificationBox.ShowWarning("A " + Element.GetElementTypeName(ElementType.Label) +
                                        " tagging element could not be created at the current location.");
            return;
        }

        var dataSourcePath = dataSchemaNodeViewModel.GetSchemaPath();
        // The origin combines the data source name with the node's schema path, which identifies
        // where the label came from.
        var originScript = LabelValueHelper.ComposeLabelValueOriginFromLegacySerializationParts(false, dsbs.DataSourceName, dataSourcePath);
        newElement.Value = new LabelValue(dataSchemaNodeViewModel.LabelCode, dataSchemaNodeViewModel.LabelDisplayName, originScript);

        TemplateController.OnElementAddedViaQuickBuilder(newElement);
    }

    public void Receive(SelectedElementChangedMessage message)
    {
        // A new selection view model is created for every message. The setter then refreshes the
        // sources only if it differs from the current one.
        CurrentSelection = GetSelectionViewModelFromCurrentlySelectedElement(message.Value);
    }

    public void Receive(DataSourcesChangedMessage message)
    {
        // Changes to the data source list rerun the full source selection, because the applicable
        // sources themselves may have changed.
        OnCurrentSelectionChanged();
    }

    public void Receive(TemplateChangedMessage message)
    {
        // Post-Implementation Notes: If we receive a 'TemplateChangedMessage' with;
        // - 'SourceObject' being the template itself;
        // - 'SourceObject' matching a change in the list of data sources.
        // Both of these conditions suggest that we will have to recalculate the context for all Elements in the document. In this case, we would like to clear the internal
        // cache and ignore future cache hits
        if (message.SourceObject is Template or DataSource)
        {
            _selectionArtifactsCache.InvalidateAllSelectionArtifacts();
            OnSelectedBindingSourceChanged();
        }
        // Post-Implementation Notes: if we receive a 'TemplateChangedMessage' ONLY for a specific Element, we would like to clear only the cache for this Element, because this change
        // will have no effect over the remaining parts of the document
        else if (message.SourceObject is ICompositeElement rootElement)
        {
            // An element-level change drops only that element's entry, because other elements'
            // trees are unaffected.
            _selectionArtifactsCache.InvalidateSelectionArtifacts(rootElement);
            OnSelectedBindingSourceChanged();
        }
    }

    /// <summary>
    /// Each command is created once and cached, so bindings keep the same instance. The add
    /// commands differ only in the element type they pass.
    /// </summary>
    public ICommand AddFieldElementCommand => _addFieldElementCommand ??= new RelayCommand<object>(o => OnAddElement(o, ElementType.Field), o => OnCanAddElement(o, ElementType.Field));
    private ICommand _addFieldElementCommand;

    public ICommand AddListElementCommand => _addListElementCommand ??= new RelayCommand<object>(o => OnAddElement(o, ElementType.List), o => OnCanAddElement(o, ElementType.List));
    private ICommand _addListElementCommand;

    public ICommand AddGroupElementCommand => _addGroupElementCommand ??= new RelayCommand<object>(o => OnAddElement(o, ElementType.Group), o => OnCanAddElement(o, ElementType.Group));
    private ICommand _addGroupElementCommand;

    public ICommand AddSummaryFieldElementCommand => _addSummaryFieldElementCommand ??= new RelayCommand<object>(o => OnAddElement(o, ElementType.SummaryField), o => OnCanAddElement(o, ElementType.SummaryField));
    private ICommand _addSummaryFieldElementCommand;

    public ICommand AddImageElementCommand => _addImageElementCommand ??= new RelayCommand<object>(o => OnAddElement(o, ElementType.Image), o => OnCanAddElement(o, ElementType.Image));
    private ICommand _addImageElementCommand;

    public ICommand AddIfElementCommand => _addIfElementCommand ??= new RelayCommand<object>(o => OnAddElement(o, ElementType.If), o => OnCanAddElement(o, ElementType.If));
    private ICommand _addIfElementCommand;

    public ICommand AddVarElementCommand => _addVarElementCommand ??= new RelayCommand<object>(o => OnAddElement(o, ElementType.Var), o => OnCanAddElement(o, ElementType.Var));
    private ICommand _addVarElementCommand;

    public ICommand AddContextElementCommand => _addContextElementCommand ??= new RelayCommand<object>(o => OnAddElement(o, ElementType.Context), o => OnCanAddElement(o, ElementType.Context));
    private ICommand _addContextElementCommand;

    public ICommand AddChartElementCommand => _addChartElementCommand ??= new RelayCommand<object>(o => OnAddElement(o, ElementType.Chart), o => OnCanAddElement(o, ElementType.Chart));
    private ICommand _addChartElementCommand;

    public ICommand AddHyperlinkElementCommand => _addHyperlinkElementCommand ??= new RelayCommand<object>(o => OnAddElement(o, ElementType.Hyperlink), o => OnCanAddElement(o, ElementType.Hyperlink));
    private ICommand _addHyperlinkElementCommand;

    public ICommand AddSubDocumentElementCommand => _addSubDocumentElementCommand ??= new RelayCommand<object>(o => OnAddElement(o, ElementType.SubDocument), o => OnCanAddElement(o, ElementType.SubDocument));
    private ICommand _addSubDocumentElementCommand;

    public ICommand AddBarcodeElementCommand => _addBarcodeElementCommand ??= new RelayCommand<object>(o => OnAddElement(o, ElementType.Barcode), o => OnCanAddElement(o, ElementType.Barcode));
    private ICommand _addBarcodeElementCommand;

    /// <summary>
    /// Labels use their own handlers, because they bind a label value rather than a value binding.
    /// </summary>
    public ICommand AddLabelElementCommand => _addLabelElementCommand ??= new RelayCommand<object>(o => OnAddLabelElement(o), o => OnCanAddLabelElement(o));
    private ICommand _addLabelElementCommand;

    ///////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// This caching mechanism is used to handle cases with big templates.
    /// </summary>
    private readonly SelectionArtifactsCache _selectionArtifactsCache = new();

    /// <summary>
    /// This class holds one entry per composite element plus one slot for the root document, which
    /// is keyed by a null element. Each entry pairs the last source with the view models built for
    /// it.
    /// </summary>
    private class SelectionArtifactsCache
    {
        private record SelectionArtifacts(IBindingSource BindingSource, IEnumerable<object> BindingSourceResultViewModels);

        /// <summary>
        /// FRESH SOURCE: <see cref="TryGetLastUsedBindingSource"/>
        /// </summary>
        private readonly Dictionary<ICompositeElement, SelectionArtifacts> _selectionElementToCachedSelectionArtifactsMappings = new();

        /// <summary>
        /// The binding source selected when 'null' is the current 'SelectedElement' from 'QuickBuilderSelectionViewModel'
        /// </summary>
        private SelectionArtifacts _rootDocumentCachedSelectionArtifacts;

        /// <summary>
        /// Returns the last used 'IBindingSource' for the specified 'selectionElement'
        /// </summary>
        public bool TryGetLastUsedBindingSource(ICompositeElement selectionElement, [NotNullWhen(true)] out IBindingSource bindingSource)
        {
            if (!TryGetCachedSelectionInfo(selectionElement, out var selectionArtifacts))
            {
                bindingSource = null;
                return false;
            }

            bindingSource = selectionArtifacts.BindingSource;
            return true;
        }

        /// <summary>
        /// FRESH SOURCE: <see cref="CacheSelectionArtifacts(ICompositeElement, IBindingSource, IEnumerable{object})"/>
        /// </summary>
        public bool TryGetLastUsedBindingSourceResultViewModel(ICompositeElement selectionElement, IBindingSource bindingSource, [NotNullWhen(true)] out IEnumerable<object> bindingSourceResultViewModels)
        {
            if (!TryGetCachedSelectionInfo(selectionElement, out var selectionArtifacts))
            {
                bindingSourceResultViewModels = null;
                return false;
            }

            if (selectionArtifacts.BindingSource == bindingSource)
            {
                bindingSourceResultViewModels = selectionArtifacts.BindingSourceResultViewModels;
                return true;
            }

            bindingSourceResultViewModels = null;
            return false;
        }

        /// <summary>
        /// FRESH SOURCES: <see cref="TryGetLastUsedBindingSourceResultViewModel(ICompositeElement, IBindingSource, out IEnumerable{object})"/>, <see cref="TryGetLastUsedBindingSource(ICompositeElement, out IBindingSource)"/>
        /// INVALIDATOR: <see cref="InvalidateSelectionArtifacts(ICompositeElement)"/>
        /// </summary>
        public void CacheSelectionArtifacts(ICompositeElement selectionElement, IBindingSource bindingSource,
            IEnumerable<object> bindingSourceResultViewModels)
        {
            var selectionArtifacts = new SelectionArtifacts(bindingSource, bindingSourceResultViewModels);

            // A null element stores into the root slot, because Dictionary keys cannot be null.
            if (selectionElement == null)
                _rootDocumentCachedSelectionArtifacts = selectionArtifacts;
            else
                _selectionElementToCachedSelectionArtifactsMappings[selectionElement] = selectionArtifacts;
        }

        /// <summary>
        /// SAME SELECTOR: <see cref="CacheSelectionArtifacts(ICompositeElement, IBindingSource, IEnumerable{object})"/>
        /// </summary>
        public bool InvalidateSelectionArtifacts(ICompositeElement selectionElement)
        {
            // Clearing the root slot always reports success, even if it was already empty.
            if (selectionElement == null)
            {
                _rootDocumentCachedSelectionArtifacts = null;
                return true;
            }

            return _selectionElementToCachedSelectionArtifactsMappings.Remove(selectionElement);
        }

        public void InvalidateAllSelectionArtifacts()
        {
            _rootDocumentCachedSelectionArtifacts = null;
            _selectionElementToCachedSelectionArtifactsMappings.Clear();
        }

        // Post-Implementation Notes: 
        // This method has the safe mode to properly handle 'selectionElement == null'
        // If this happens, we should treat the call of the method as referring the root element and return when it's not null
        private bool TryGetCachedSelectionInfo(ICompositeElement selectionElement, [NotNullWhen(true)] out SelectionArtifacts selectionArtifacts)
        {
            // A null element reads the root slot and reports a hit only when that slot is set.
            if (selectionElement == null)
            {
                selectionArtifacts = _rootDocumentCachedSelectionArtifacts;
                return _rootDocumentCachedSelectionArtifacts != null;
            }

            return _selectionElementToCachedSelectionArtifactsMappings.TryGetValue(
                    selectionElement, out selectionArtifacts);
        }
    }
}
