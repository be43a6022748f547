using System;
using Diagnostic = Cyledex.Toolkit.Reporting.Execution.Diagnostic;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.DataObjects;
using Cyledex.Toolkit.Reporting.Execution;

namespace Cyledex.Toolkit.Reporting.Execution
{
    /// <summary>Handles a label element's request for the translation of its label.</summary>
    [ComVisible(true)]
    public delegate void LabelResolveHandler(object sender, LabelResolveEventArgs e);

    /// <summary>
    /// Evaluates the elements of a stored template against the data sources' values. The renderer
    /// walks the template and asks the execution context for each element's result in turn.
    /// </summary>
    internal abstract class ExecutionEngine
    {
        private readonly ReportTemplate _template;
        private readonly IDictionary<string, object> _dataSourceValues;
        private readonly List<Diagnostic> _dataSourceDiagnostics = new List<Diagnostic>();
        private DataSourceDefinitionCollection _dataSources;

        protected ExecutionEngine(ReportTemplate templateMDO, IDictionary<string, object> dataSourceNameToUserProvidedValueMappings)
        {
            _template = templateMDO;
            _dataSourceValues = dataSourceNameToUserProvidedValueMappings;
        }

        public event LabelResolveHandler LabelResolve;

        internal ReportTemplate GetTemplate() => _template;

        /// <summary>Starts an execution; the diagnostics of reading the data sources come first.</summary>
        public TemplateExecutionContext Execute()
        {
            DataSourceDefinitionCollection dataSources = GetScriptingEngineDataSources();
            var context = new TemplateExecutionContext(this, _template);
            foreach (Diagnostic diagnostic in _dataSourceDiagnostics)
                context.GetDiagnostics().Add(diagnostic);
            return context;
        }

        /// <summary>The template's data sources with their schemas and values, read once.</summary>
        internal DataSourceDefinitionCollection GetScriptingEngineDataSources()
        {
            if (_dataSources != null)
                return _dataSources;

            IDataSourceBinder binder = _template.GetScriptingLanguage() switch
            {
                ScriptingLanguage.PowerFx => new PowerFx.PowerFxDataSourceBinder(),
                ScriptingLanguage.XPath => new XPath.XPathDataSourceBinder(),
                _ => throw new InvalidValueException<ScriptingLanguage>(_template.GetScriptingLanguage()),
            };
            var dataSources = new DataSourceDefinitionCollection();
            foreach (DataSourceModel dataSource in _template.GetDocumentDataSources())
            {
                ScriptingEngineDataSourceSchema schema = GetScriptingEngineDataSourceSchema(dataSource.ValueType);
                if (!_dataSourceValues.TryGetValue(dataSource.GetName(), out object value))
                {
                    _dataSourceDiagnostics.Add(Diagnostic.CreateWarning($"No value is given for the data source '{dataSource.GetName()}'.", dataSource));
                    value = null;
                }
                dataSources.Add(binder.Bind(dataSource, schema, value, _dataSourceDiagnostics));
            }
            return _dataSources = dataSources;
        }

        protected abstract ScriptingEngineDataSourceSchema GetScriptingEngineDataSourceSchema(DataSourceBase dataSourceSchema);

        private protected abstract IReadOnlyCollection<DocumentObjectPropertyOverrideValue> ProcessElementDocumentObjectPropertyOverrides(ICollection<DocumentObjectPropertyOverride2> documentObjectPropertyOverrideMDOs, TemplateExecutionContext execution);

        protected abstract (object result, string printResult) ProvideElementResult_Field(FieldElementModel fieldElementMDO, TemplateExecutionContext execution);

        protected abstract IEnumerable ProvideElementResult_List(ListElementModel listElementMDO, TemplateExecutionContext execution);

        protected abstract IEnumerable ProvideElementResult_Group(GroupRepeaterElement groupElementMDO, TemplateExecutionContext execution);

        protected abstract (object result, string printResult) ProvideElementResult_SummaryField(SummaryFieldModel summaryFieldElementMDO, TemplateExecutionContext execution);

        protected abstract byte[] ProvideElementResult_Image(ImageElementModel imageElementMDO, TemplateExecutionContext execution);

        protected abstract bool ProvideElementResult_If(IfElementModel ifElementMDO, TemplateExecutionContext execution);

        protected abstract object ProvideElementResult_Var(VarDataObject varElementMDO, TemplateExecutionContext execution);

        protected abstract object ProvideElementResult_Context(ContextElementModel contextElementMDO, TemplateExecutionContext execution);

        protected abstract DataMatrix ProvideElementResult_Chart(ChartModel chartElementMDO, TemplateExecutionContext execution);

        protected abstract Uri ProvideElementResult_Hyperlink(HyperlinkElementModel hyperlinkElementMDO, TemplateExecutionContext execution);

        protected abstract byte[] ProvideElementResult_SubDocument(SubDocumentElementModel subDocumentElementMDO, TemplateExecutionContext execution);

        protected abstract string ProvideElementResult_Barcode(BarcodeElementModel barcodeElementMDO, TemplateExecutionContext execution);

        /// <summary>Computes the result of a new element instance in the context's current data context.</summary>
        internal void ProvideElementResult(ElementInstance instance, TemplateExecutionContext execution)
        {
            instance.DocumentObjectPropertyOverrideValues = ProcessElementDocumentObjectPropertyOverrides(instance.GetElement().DocumentObjectPropertyOverrides, execution);
            switch (instance)
            {
                case FieldElementInstance field:
                    (field.ResultValue, field.ResultFormattedValue) = ProvideElementResult_Field(field.GetFieldNode(), execution);
                    break;
                case ListElementInstance list:
                    list.ResultCollection = ProvideElementResult_List(list.GetListNode(), execution);
                    break;
                case GroupElementInstance group:
                    group.ResultCollection = ProvideElementResult_Group(group.GetGroupNode(), execution);
                    break;
                case SummaryFieldElementInstance summaryField:
                    (summaryField.ResultValue, summaryField.ResultFormattedValue) = ProvideElementResult_SummaryField(summaryField.GetSummaryWrapper(), execution);
                    break;
                case ImageElementInstance image:
                    image.ResultBinaryData = ProvideElementResult_Image(image.ImageNode, execution);
                    break;
                case IfElementInstance ifInstance:
                    ifInstance.ResultValue = ProvideElementResult_If(ifInstance.GetIfNode(), execution);
                    break;
                case VarElementInstance var:
                    var.ResultValue = ProvideElementResult_Var(var.VarHandle, execution);
                    break;
                case ContextElementInstance contextInstance:
                    contextInstance.ResultValue = ProvideElementResult_Context(contextInstance.ContextNode, execution);
                    break;
                case ChartElementInstance chart:
                    chart.ResultValue = ProvideElementResult_Chart(chart.ChartNode, execution);
                    break;
                case HyperlinkElementInstance hyperlink:
                    hyperlink.Uri = ProvideElementResult_Hyperlink(hyperlink.HyperlinkNode, execution);
                    break;
                case SubDocumentElementInstance subDocument:
                    subDocument.ResultBinaryData = ProvideElementResult_SubDocument(subDocument.SubDocumentHandle, execution);
                    break;
                case BarcodeElementInstance barcode:
                    barcode.ResultText = ProvideElementResult_Barcode(barcode.BarcodeNode, execution);
                    break;
                case LabelElementInstance label:
                    string labelCode = label.LabelNode.GetLabelValue()?.Code;
                    if (labelCode == null || !TryGetLocalizedStringCore(labelCode, out string translation))
                    {
                        execution.LogWarning($"Label element '{label.LabelNode.Id}' has no translation of the label '{labelCode}'.", label.LabelNode);
                        translation = null;
                    }
                    label.ResultText = translation;
                    break;
                default:
                    throw new Exception("Internal error: Encountered unhandled element instance: '" + instance.GetType().Name + "'");
            }
        }

        /// <summary>Asks the handlers of <see cref="LabelResolve"/> for the translation of a label code.</summary>
        protected internal bool TryGetLocalizedStringCore(string labelCode, out string translation)
        {
            var args = new LabelResolveEventArgs(labelCode, CultureInfo.CurrentCulture);
            LabelResolve?.Invoke(this, args);
            translation = args.LabelTranslation;
            return translation != null;
        }

        /// <summary>The format string of a formatting info; HTML and no formatting give null.</summary>
        protected static string GetFormatString(IFormattingInfo formattingInfo)
        {
            return formattingInfo switch
            {
                NumberFormattingInfo number => number.FormatString,
                DateTimeFormattingInfo dateTime => dateTime.FormatString,
                GenericFormatString generic => generic.FormatString,
                _ => null,
            };
        }
    }

    /// <summary>An element instance whose element has a value binding.</summary>
    [ComVisible(true)]
    public abstract class BindableElementInstance : ElementInstance
    {
        internal BindableElementInstance(TemplateExecutionContext executionContext, ValueBoundElement element) : base(executionContext, element)
        {
        }

        internal ValueBoundElement GetBoundElement() => (ValueBoundElement)GetElement();
    }

    [ComVisible(true)]
    public class BarcodeElementInstance : BindableElementInstance
    {
        internal BarcodeElementInstance(TemplateExecutionContext context, BarcodeElementModel element) : base(context, element)
        {
        }

        internal BarcodeElementModel BarcodeNode => (BarcodeElementModel)GetBoundElement();

        /// <summary>The text the barcode encodes; null when there is nothing to draw.</summary>
        public string ResultText { get; set; }
    }

    [ComVisible(true)]
    public class ChartElementInstance : BindableElementInstance
    {
        internal ChartElementInstance(TemplateExecutionContext context, ChartModel element) : base(context, element)
        {
        }

        internal ChartModel ChartNode => (ChartModel)GetBoundElement();

        public DataMatrix ResultValue { get; set; }
    }
}

/// <summary>
/// The state of one execution: the diagnostics, the data context scopes, the element
/// instances being rendered and the values of the variable elements.
/// </summary>
internal sealed class TemplateExecutionContext
{
    private readonly ExecutionEngine _engine;
    private readonly ReportTemplate _template;
    private readonly List<Diagnostic> _diagnostics = new List<Diagnostic>();
    private readonly List<ExecutionScope> _scopes = new List<ExecutionScope>();
    private readonly List<ElementInstance> _parents = new List<ElementInstance>();

    internal TemplateExecutionContext(ExecutionEngine engine, ReportTemplate template)
    {
        _engine = engine;
        _template = template;
        _scopes.Add(new ExecutionScope(null));
        CurrentScope = _scopes[0];
        Stack = new ExecutionStack(_scopes);
    }

    public ExecutionEngine GetEngine() => _engine;

    public ReportTemplate GetTemplate() => _template;

    public IList<Diagnostic> GetDiagnostics() => _diagnostics;

    /// <summary>The data context scopes, the innermost first; the bottom one is the template's, with no data.</summary>
    public ExecutionStack Stack { get; }

    public ExecutionScope CurrentScope { get; set; }

    public ExecutionStack GetChildScopes() => Stack;

    /// <summary>The values of the variable elements met so far (Power Fx), by name.</summary>
    public Dictionary<string, object> VariablesMappingRaw { get; } = new Dictionary<string, object>();

    /// <summary>The values of the variable elements met so far (XPath), by name.</summary>
    public Dictionary<string, object> VarValuesBag { get; } = new Dictionary<string, object>();

    public bool TryGetVariable(string name, out object value) => VariablesMappingRaw.TryGetValue(name, out value);

    public void LogInfo(string message, ModelDataObject relatedObject = null) => _diagnostics.Add(Diagnostic.CreateInfo(message, relatedObject));

    public void LogWarning(string message, ModelDataObject relatedObject = null) => _diagnostics.Add(Diagnostic.CreateWarning(message, relatedObject));

    public void AddProcessingGeneralError(string message, ModelDataObject relatedObject = null) => _diagnostics.Add(Diagnostic.CreateError(message, relatedObject));

    public int GetParentCount() => _parents.Count;

    /// <summary>The instance being rendered <paramref name="depth"/> levels up; 0 is the innermost.</summary>
    public ElementInstance GetParent(int depth) => _parents[_parents.Count - 1 - depth];

    public TemplateExecutionContext GetParentStack() => this;

    /// <summary>The list or group instance whose rendering ended last.</summary>
    public RepeaterElementInstance LastProcessedRepeater { get; private set; }

    /// <summary>Creates the instance of <paramref name="element"/> and computes its result here.</summary>
    public ElementInstance GetElementInstance(Cyledex.Toolkit.Reporting.Model.DataObjects.Element element)
    {
        ElementInstance instance = ElementInstance.Create(this, element);
        _engine.ProvideElementResult(instance, this);
        return instance;
    }

    /// <summary>
    /// Makes <paramref name="instance"/> the parent of the instances created until the returned
    /// scope is disposed, and gives it a data context scope that starts as its parent's.
    /// </summary>
    public IDisposable EnterElementInstance(ElementInstance instance)
    {
        _parents.Add(instance);
        _scopes.Insert(0, new ExecutionScope(_scopes[0].GetData()));
        ExecutionScope previousScope = CurrentScope;
        return new ExitAction(() =>
        {
            _scopes.RemoveAt(0);
            _parents.RemoveAt(_parents.Count - 1);
            CurrentScope = previousScope;
            if (instance is RepeaterElementInstance repeater)
                LastProcessedRepeater = repeater;
        });
    }

    private sealed class ExitAction : IDisposable
    {
        private Action _action;

        public ExitAction(Action action)
        {
            _action = action;
        }

        public void Dispose()
        {
            _action?.Invoke();
            _action = null;
        }
    }
}

/// <summary>A data context: the value the data-context bindings inside it work on.</summary>
internal sealed class ExecutionScope
{
    public ExecutionScope(object data)
    {
        ExecutionContextObject = data;
    }

    public object ExecutionContextObject { get; private set; }

    public object GetData() => ExecutionContextObject;

    public void SetData(object data) => ExecutionContextObject = data;
}

/// <summary>The data context scopes of an execution, the innermost first.</summary>
internal sealed class ExecutionStack
{
    private readonly List<ExecutionScope> _scopes;

    public ExecutionStack(List<ExecutionScope> scopes)
    {
        _scopes = scopes;
    }

    public int Count => _scopes.Count;

    public int GetCount() => _scopes.Count;

    public ExecutionScope Peek(int depth) => _scopes[depth];

    public ExecutionScope GetAt(int depth) => _scopes[depth];
}
