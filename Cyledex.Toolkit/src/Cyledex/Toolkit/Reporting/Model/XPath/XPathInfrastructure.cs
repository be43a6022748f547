using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Xml.Xsl;
using Cyledex.Toolkit.Reporting.Execution;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.XPath;
using Cyledex.Toolkit.Reporting.Model.XPath.CyledexXmlSchema;
using Cyledex.Toolkit.Reporting.Model.XPath.ScriptingEngineData;
using Cyledex.Xml.XPath;

namespace Cyledex.Toolkit.Reporting.Model.XPath
{
    /// <summary>Outcome of converting an XPath result to a .NET type.</summary>
    internal enum XmlValueConversionResult
    {
        Success,
        StringConversionError,
        ScalarValueConversionError,
        MultipleXmlNodesSelectionError,
        InvalidBase64Format,
        InvalidUriFormat,
    }

    /// <summary>What a design-time XPath result holds.</summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum XPathResultKind
    {
        Empty,
        ScalarValue,
        NodeSet,
        Scalar = ScalarValue,
    }

    /// <summary>The XPath services of a template: schemas of the data sources and the design-time evaluator.</summary>
    internal sealed class XPathScriptingEngineArtifacts : ScriptingArtifacts
    {
        public XPathScriptingEngineArtifacts(Template ownerTemplate) : base(ownerTemplate)
        {
        }

        public override DataValueMarshaller DataMarshaller => XPathSchemaProvider.GetInstance();

        public override Result CreateErroneousResult(params Diagnostic[] diagnostics) => XPathResult.CreateErroneous(diagnostics);

        /// <summary>An evaluator knowing the namespace prefixes of all data sources' schemas.</summary>
        public XPathExecutor GetXPathEvaluator()
        {
            var executor = new XPathExecutor(true);
            foreach (DataSource dataSource in GetTemplate().DataSources.Where(d => d.Schema != null))
                executor.AddNamespaces(((XPathEngineDataSourceSchema)GetScriptingSchema(dataSource)).XmlNamespaceManager);
            return executor;
        }
    }
}

namespace Cyledex.Toolkit.Reporting.Model.XPath.ScriptingEngineData
{
    /// <summary>An XML data source schema as the XPath engine uses it.</summary>
    internal sealed class XPathEngineDataSourceSchema : ScriptingEngineDataSourceSchema
    {
        public XPathEngineDataSourceSchema(DataSourceSchema originDataSourceSchema, XmlSchemaSet xmlSchemaSet, IList<DxsElement> rootDxsElements, XmlNamespaceManager xmlNamespaceManager)
            : base(originDataSourceSchema)
        {
            XmlSchemaSet = xmlSchemaSet;
            RootDxsElements = rootDxsElements;
            XmlNamespaceManager = xmlNamespaceManager;
        }

        public XmlSchemaSet XmlSchemaSet { get; }

        public IList<DxsElement> RootDxsElements { get; }

        public XmlNamespaceManager XmlNamespaceManager { get; }
    }
}

/// <summary>Turns a data source schema into the schema a scripting engine works with.</summary>
internal abstract class DataValueMarshaller
{
    public abstract ScriptingEngineDataSourceSchema CreateSchema(DataSourceSchema schema);
}
/// <summary>
/// The value an extension function returns after it reported an error: an empty node set, so
/// the expression can still be evaluated to its end.
/// </summary>
internal sealed class ErrorValues : XPathNodeIterator
{
    public static ErrorValues Instance => new ErrorValues();

    public override XPathNavigator Current => null;

    public override int CurrentPosition => 0;

    public override XPathNodeIterator Clone() => new ErrorValues();

    public override bool MoveNext() => false;
}

/// <summary>
/// The context of one evaluation of a binding's XPath: the namespace prefixes, the toolkit's
/// extension functions, the binding's data and the errors the functions report.
/// </summary>
internal sealed class BindingXmlNamespaceManager : XsltContext
{
    private readonly XPathExecutor _executor;
    private readonly IBindingContext _bindingContext;
    private readonly List<XPathExecutionError> _errors = new List<XPathExecutionError>();

    public BindingXmlNamespaceManager(XPathExecutor executor, IBindingContext bindingContext) : base(new NameTable())
    {
        _executor = executor;
        _bindingContext = bindingContext;
        foreach (string prefix in executor.XmlNamespaceManager.OfType<string>().Where(p => p.Length > 0 && p != "xml" && p != "xmlns"))
            AddNamespace(prefix, executor.XmlNamespaceManager.LookupNamespace(prefix));
        if (!HasNamespace(XPathNames.MethodNames.Cfx.PFX))
            AddNamespace(XPathNames.MethodNames.Cfx.PFX, XPathNames.MethodNames.Cfx.NS);
    }

    public IReadOnlyCollection<XPathExecutionError> Errors => _errors;

    public IBindingContext GetBindingContext() => _bindingContext;

    public void SetErrorState(string message) => _errors.Add(new XPathExecutionError(message));

    /// <summary>Design-time evaluation works on sample data, not on a report's data.</summary>
    public bool MatchesRootContractContext() => _executor.IsInDesignTime;

    /// <summary>The nodes of the data context <paramref name="level"/> levels up; 0 is the innermost.</summary>
    public XPathNodeIterator GetNodeIterator(int level)
    {
        var (hasValue, _, nodes) = _bindingContext.TryGetDataContextValue(level);
        if (!hasValue || nodes == null)
        {
            SetErrorState($"There is no data context at level {level}.");
            return ErrorValues.Instance;
        }
        return new NodeSetResult(nodes.Select(n => n.CreateNavigator()).ToList());
    }

    public override bool Whitespace => true;

    public override bool PreserveWhitespace(XPathNavigator node) => true;

    public override int CompareDocument(string baseUri, string nextbaseUri) => string.CompareOrdinal(baseUri, nextbaseUri);

    public override IXsltContextFunction ResolveFunction(string prefix, string name, XPathResultType[] argTypes)
    {
        return LookupNamespace(prefix) == XPathNames.MethodNames.Cfx.NS ? XsltExtensionFunction.GetFunction(name) : null;
    }

    public override IXsltContextVariable ResolveVariable(string prefix, string name) => null;
}

/// <summary>What the XPath extension functions see of a running report: its data sources, data contexts, variables and labels.</summary>
internal sealed class XPathEvaluationContext : IBindingContext
{
    private readonly BindingModel _binding;
    private readonly TemplateExecutionContext _execution;

    public XPathEvaluationContext(BindingModel binding, TemplateExecutionContext execution)
    {
        _binding = binding;
        _execution = execution;
    }

    public string BindingId => _binding.Id;

    public (bool hasValue, bool hasPreviousValue, XmlElement value) TryGetDataSourceValue(string dataSourceName)
    {
        if (!_execution.GetEngine().GetScriptingEngineDataSources().TryGetByName(dataSourceName, out DataSourceDefinition dataSource)
            || ((XPathSchemaAdapter)dataSource).GetEngineData().GetNodes().OfType<XmlElement>().FirstOrDefault() is not XmlElement element)
            return (false, false, null);
        return (true, true, element);
    }

    public (bool hasValue, bool hasPreviousValue, IEnumerable<XmlNode> value) TryGetDataContextValue(int ancestorLevel)
    {
        if (ancestorLevel >= _execution.Stack.Count - 1 || _execution.Stack.Peek(ancestorLevel).GetData() is not XPathValue value)
            return (false, false, null);
        return (true, true, value.GetNodes());
    }

    public (bool hasValue, object value) TryGetVariableValue(string variableName)
    {
        if (!_execution.VarValuesBag.TryGetValue(variableName, out object value))
            return (false, null);
        var xPathValue = (XPathValue)value;
        return xPathValue.GetKind() == XPathResultType3.NodeSet ? (true, xPathValue.GetNodes()) : (true, xPathValue.ToObject());
    }

    public bool TryResolveLabelTranslation(string labelCode, out string labelTranslation)
    {
        return _execution.GetEngine().TryGetLocalizedStringCore(labelCode, out labelTranslation);
    }

    public (bool hasValue, bool hasPreviousValue, IEnumerable<XmlNode> value) TryGetCurrentlyProcessedListOrGroupElementResultingCollection()
    {
        for (int depth = 0; depth < _execution.GetParentCount(); depth++)
        {
            if (_execution.GetParent(depth) is RepeaterElementInstance repeater)
                return GetItems(repeater);
        }
        return (false, false, null);
    }

    public (bool hasValue, bool hasPreviousValue, IEnumerable<XmlNode> value) TryGetLastProcessedListOrGroupElementResultingCollection()
    {
        return _execution.LastProcessedRepeater == null ? (false, false, null) : GetItems(_execution.LastProcessedRepeater);
    }

    private static (bool, bool, IEnumerable<XmlNode>) GetItems(RepeaterElementInstance repeater)
    {
        if (repeater.GetRawResultCollection() is not XPathValue items)
            return (true, false, null);
        return (true, true, items.SelectMany(item => item.GetNodes()).ToList());
    }
}

namespace Cyledex.Toolkit.Reporting.Model.XPath
{
    /// <summary>
    /// Default names of the group keys of an XPath template. A key whose script is a plain name
    /// step ("Country", "@Year", "Customer/Country") is named after its last step; any other key
    /// gets the generic name Key_1, Key_2, ... as the Power Fx side does (GroupRecordType).
    /// </summary>
    public static class GroupByKeyNameGenerator
    {
        private const string KeyNamePrefix = "Key_";

        public static string Generate(int index, string script)
        {
            if (!string.IsNullOrWhiteSpace(script))
            {
                string lastStep = script.Trim().Split('/').Last().TrimStart('@');
                if (lastStep.Length > 0)
                {
                    try
                    {
                        return System.Xml.XmlConvert.VerifyNCName(lastStep);
                    }
                    catch (System.Xml.XmlException)
                    {
                        // not a plain name step: fall back to the generic name
                    }
                }
            }
            return KeyNamePrefix + (index + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
