/*
 * Answers a binding's context queries from XML that SampleXmlGenerator builds out of DxsNode
 * schema nodes, not from processed data. Each lookup starts at the element that owns the binding.
 * Data context values come from data-context-producing ancestors, variables from the template's
 * variable table, and data sources from the template's data source list. List and group
 * collections and label translations get fixed answers.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.XPath;
using Cyledex.Toolkit.Reporting.Model.XPath.CyledexXmlSchema;
using Cyledex.Xml.XPath;

internal sealed class XPathScriptContext(IBinding owner) : IBindingContext
{
    private readonly IBinding _owner = owner;

    private IBinding Binding()
    {
        return _owner;
    }

    public string BindingId
    {
        get
        {
            return Binding().Id;
        }
    }

    public (bool hasValue, bool hasPreviousValue, IEnumerable<XmlNode> value) TryGetDataContextValue(int level)
    {
        // The binding's owner must be an element or lie inside one, or the lookup throws.
        Element? obj = Binding().Site.OwnerModelObject.GetAncestorOrSelf<Element>();
        if (obj is null)
        {
            throw new Exception(ResourceStrings2.DecodeString(1197264829));
        }

        // The level counts data-context-producing ancestors upward from the parent, with 0 for the
        // nearest. With ancestors A (producing), B (not producing) and C (producing), level 0
        // picks A, level 1 picks C, and level 2 returns (false, false, null).
        int i = -1;
        CompositeElement? obj2 = obj.ParentElement;
        while (obj2 is not null)
        {
            if (obj2 is IDataContextProducingElement)
            {
                i++;
                if (i == level)
                {
                    if (obj2.DataContextProvider.Result is not XPathResult xPathResult)
                    {
                        throw new Exception(ResourceStrings2.DecodeString(1197264864) + string.Format(ResourceStrings2.DecodeString(1197264840), obj2.DataContextProvider.Result.GetType(), ResourceStrings2.DecodeString(1197264676)));
                    }

                    if (xPathResult.Kind == XPathResultKind.NodeSet && xPathResult.AsNodeSet.OfType<DxsNode>().Any())
                    {
                        IEnumerable<DxsNode> source = xPathResult.AsNodeSet.OfType<DxsNode>();
                        IEnumerable<XmlNode> schemaAwareSiblings = new SampleXmlGenerator().Generate(source);
                        return (true, true, schemaAwareSiblings);
                    }

                    // A producing ancestor whose result holds no DxsNode node set is found but has
                    // no value.
                    return (true, false, null);
                }
            }

            obj2 = obj2.ParentElement;
        }

        return (false, false, null);
    }

    public (bool hasValue, object? value) TryGetVariableValue(string variableName)
    {
        Element element = Binding().Site.OwnerModelObject.GetAncestorOrSelf<Element>() ?? throw new Exception(ResourceStrings2.DecodeString(1197268788));

        if (!Binding().OwnerTemplate.GetVariables().TryGetVariableHavingValue(element, variableName, out VariableInfo? variable))
        {
            return (false, null);
        }

        // Variable values must be XPath results; anything else throws.
        if (variable!.Value is not XPathResult xPathResult)
        {
            throw new Exception(string.Format(ResourceStrings2.DecodeString(1197264650), variable.Value.GetType(), ResourceStrings2.DecodeString(1197264676)));
        }

        switch (xPathResult.Kind)
        {
            case XPathResultKind.Scalar:
                {
                    // A scalar is replaced by XPathValue.GetSampleValue for its data type, or by
                    // null when no type is known.
                    Type type = xPathResult.AsScalarValue.DataType;
                    if (type != null)
                    {
                        object defaultValue = XPathValue.GetSampleValue(type);
                        return (true, defaultValue);
                    }
                    return (true, null);
                }
            case XPathResultKind.NodeSet:
                {
                    if (xPathResult.AsNodeSet.OfType<DxsNode>().Any())
                    {
                        IEnumerable<DxsNode> source = xPathResult.AsNodeSet.OfType<DxsNode>();
                        IEnumerable<XmlNode> schemaAwareSiblings = new SampleXmlGenerator().Generate(source);
                        return (true, schemaAwareSiblings);
                    }
                    break;
                }
        }

        // Node sets without DxsNode items, and results of any other kind, end here and throw.
        throw new Exception(string.Format(ResourceStrings2.DecodeString(1197264759), xPathResult.Kind));
    }

    public bool TryResolveLabelTranslation(string labelTranslation, [NotNullWhen(true)] out string translatedLabel)
    {
        // Always succeeds, with an empty translation.
        translatedLabel = string.Empty;
        return true;
    }

    public (bool hasValue, bool hasPreviousValue, IEnumerable<XmlNode> value) TryGetCurrentlyProcessedListOrGroupElementResultingCollection()
    {
        // Both collection queries always report a value, together with an empty collection.
        return (true, true, []);
    }

    public (bool hasValue, bool hasPreviousValue, IEnumerable<XmlNode> value) TryGetLastProcessedListOrGroupElementResultingCollection()
    {
        return (true, true, []);
    }

    /// <summary>
    /// A data source of the template is found by name and sampled from its schema; a data source
    /// without schema nodes is found but has no value.
    /// </summary>
    public (bool hasValue, bool hasPreviousValue, XmlElement value) TryGetDataSourceValue(string dataSourceName)
    {
        if (!Binding().OwnerTemplate.DataSources.TryGet(dataSourceName, out DataSource? dataSource))
        {
            return (false, false, null);
        }

        if (dataSource!.Result is XPathResult { Kind: XPathResultKind.NodeSet } xPathResult && xPathResult.AsNodeSet.OfType<DxsNode>().Any())
        {
            // Only the first XmlElement among the generated nodes is returned; when there is none,
            // hasValue is false while hasPreviousValue stays true.
            XmlElement? sample = new SampleXmlGenerator().Generate(xPathResult.AsNodeSet.OfType<DxsNode>()).OfType<XmlElement>().FirstOrDefault();
            return (sample != null, true, sample!);
        }

        return (true, false, null!);
    }
}
