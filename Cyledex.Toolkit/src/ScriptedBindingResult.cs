/*
 * Works out the result type of a binding by running its script against generated sample XML.
 * GenerateResult takes the binding source's node set, has SampleXmlGenerator build sample nodes
 * from it, removes doc('name') calls from the script and evaluates what remains on each sample. A
 * scalar answer becomes a DxsValue carrying its runtime type; returned nodes are traced back to
 * schema nodes through their owner document and element path. Names found in doc('name') calls are
 * registered as provider dependencies before evaluation. For a binding on a named VarElement, the
 * result's data type is then checked against the variable's value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.XPath;
using Cyledex.Toolkit.Reporting.Model.XPath.CyledexXmlSchema;
using Cyledex.Xml.XPath;

/// <summary>
/// Each member reads the binding through Binding() from the base provider and works from its owning
/// template.
/// </summary>
internal sealed class ScriptedBindingResult : BindingResultProvider
{
    /// <summary>
    /// Matches only the exact doc('name') form with no spaces; the name group may be empty.
    /// </summary>
    private static readonly Regex DOC_EQUAL_NAME_PATTERN = new Regex(@"doc\(\'(?<name>[^\']*?)\'\)", RegexOptions.Compiled);
    /// <summary>
    /// Finds any remaining "doc(" so that StripScriptDirectives can reject calls the exact-form
    /// pattern did not remove.
    /// </summary>
    private static readonly Regex DOC_OPEN_PATTERN = new Regex(@"(?<open>doc\()", RegexOptions.Compiled);
    /// <summary>
    /// Lists, for each numeric source type, the target types a value may widen to. For example, int
    /// reaches long, float, double and decimal, but long does not reach int.
    /// </summary>
    private static readonly Dictionary<Type, Type[]> NUMERIC_DATA_TYPE_COERCED = new Dictionary<Type, Type[]>
    {
        { typeof(short), new[] { typeof(int), typeof(long), typeof(float), typeof(double), typeof(decimal) } },
        { typeof(int), new[] { typeof(long), typeof(float), typeof(double), typeof(decimal) } },
        { typeof(long), new[] { typeof(float), typeof(double), typeof(decimal) } },
        { typeof(float), new[] { typeof(double), typeof(decimal) } },
        { typeof(double), new[] { typeof(decimal) } },
        { typeof(decimal), new[] { typeof(double) } }
    };

    public ScriptedBindingResult(IBinding binding)
        : base(binding)
    {
    }

    /// <summary>
    /// Order matters: dependencies are recorded before the script is evaluated, and type validation
    /// runs last, on whichever result was chosen.
    /// </summary>
    protected override Result GenerateResult()
    {
        // A Binding not attached to a template gets a string scalar without any evaluation.
        if (Binding() is Binding binding && !binding.IsAttachedToTemplate)
        {
            return XPathResult.CreateCorrect(new DxsValue { DataType = typeof(string) });
        }

        TemplateContext schema = Binding().OwnerTemplate.GetResultProviderDependenciesGraphValidator();

        // Binding and VirtualBinding each get their own provider from the dependency graph; any
        // other binding type throws.
        ModelBindingBase vSite = Binding() is Binding _
            ? schema.GetBindingSiteProvider(Binding().Site)
            : Binding() is VirtualBinding virtualBinding
                ? schema.CreateVirtualBindingProvider(virtualBinding)
                : throw new Exception($"Unexpected type: {Binding().GetType().Name}");

        Element bindingElement = Binding().Site.OwnerModelObject.GetAncestorOrSelf<Element>();

        if (bindingElement == null)
        {
            throw new Exception("'bindingElement' == null");
        }

        // The source result is the node set the script runs against; its failure stops everything
        // below.
        XPathResult originalResult = Binding().GetBindingSourceResult().AsXPath();

        if (originalResult.IsErroneous)
        {
            return XPathResult.CreateErroneous(Diagnostic.Error("failed to generate binding source XE schema"));
        }

        XPathResult result;
        // An empty or whitespace script passes the source result through unchanged and registers
        // no doc() dependencies.
        if (string.IsNullOrWhiteSpace(Binding().Script))
        {
            result = originalResult;
        }
        else
        {
            // Registered before the checks below, so the dependencies exist even if evaluation
            // later fails.
            ApplyScriptXdsReferences(vSite, bindingElement);

            if (originalResult.Kind != XPathResultKind.NodeSet)
            {
                return XPathResult.CreateErroneous(Diagnostic.Error("incorrect binding source result"));
            }

            // Only element nodes can serve as script contexts; attributes in the source set are
            // dropped here.
            DxsElement[] contextNodes = originalResult.AsNodeSet.OfType<DxsElement>().ToArray();
            if (contextNodes.Length == 0)
            {
                return XPathResult.CreateErroneous(Diagnostic.Error("no context XDS nodes found"));
            }

            XmlNode[] sampleNodes = new SampleXmlGenerator().Generate(contextNodes);

            // Null means a doc( call remained that could not be removed, so the script cannot run
            // as plain XPath.
            string script = StripScriptDirectives(Binding().Script);
            if (script == null)
            {
                return XPathResult.CreateErroneous(Diagnostic.Error("failed to parse binding script"));
            }

            result = ResolveSampleData(contextNodes, sampleNodes, script);
            if (result.IsErroneous)
            {
                return result;
            }
        }

        // Applies only when the binding sits on a VarElement with a name and a variable with a
        // value exists; a type mismatch turns the whole result into an error.
        if (Binding().Site.OwnerModelObject is VarElement && !string.IsNullOrWhiteSpace(bindingElement.Name) && 
            Binding().OwnerTemplate.GetVariables().TryGetVariableHavingValue(bindingElement, bindingElement.Name, out VariableInfo var) &&
            !ValidateDataTypes(var.Identifier, result, var.Value.AsXPath(), out string error))
        {
            return XPathResult.CreateErroneous(Diagnostic.Error(error));
        }

        return result;
    }

    /// <summary>
    /// Adds a provider dependency for each name used in doc('name'), so those providers rank ahead
    /// of this binding in the dependency graph.
    /// </summary>
    private void ApplyScriptXdsReferences(ModelBindingBase vSite, Element bindingElement)
    {
        string[] docEqualNames = ExtractScriptDocNames(Binding().Script);

        if (docEqualNames != null)
        {
            for (int i = 0; i < docEqualNames.Length; i++)
            {
                string s = docEqualNames[i];
                // A variable naming itself in doc() is skipped so it never depends on its own
                // provider.
                if (bindingElement is VarElement && s.Equals(bindingElement.Name))
                {
                    continue;
                }

                if (!string.IsNullOrWhiteSpace(s))
                {
                    ModelBindingBase referencedSite = Binding().OwnerTemplate.GetResultProviderDependenciesGraphValidator().GetVariableProvider(s);
                    // The check keeps a name used several times from being added more than once.
                    if (!vSite.UsesProvider(referencedSite))
                    {
                        vSite.AddProviderUsed(referencedSite);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Evaluates the script once per sample. Node results from all samples are pooled, but the
    /// first scalar result replaces everything gathered so far and stops the loop. Results that are
    /// neither scalar nor a node list are ignored. An evaluator error, a null result or an empty
    /// pool ends in an erroneous result.
    /// </summary>
    private XPathResult ResolveSampleData(DxsElement[] contextNodes, XmlNode[] sampleNodes, string script)
    {
        var sampleValues = new List<object>();
        bool isScalar = false;

        foreach (XmlNode sample in sampleNodes)
        {
            object result = ((XPathScriptingEngineArtifacts)Binding().OwnerTemplate.ScriptingEngineArtifacts).GetXPathEvaluator().XPathEvaluate(new XPathScriptContext(Binding()), sample, script,
                out IReadOnlyCollection<XPathExecutionError> errors);

            if (errors != null && errors.Count > 0)
            {
                return XPathResult.CreateErroneous(Diagnostic.Error(errors.First().Message));
            }

            if (result == null)
            {
                return XPathResult.CreateErroneous(Diagnostic.Error("failed to evaluate binding script"));
            }

            // Example: a script returning count(...) yields a double, so the result is a DxsValue
            // of type double.
            if (TryGetScalarResult(result, out object scalar))
            {
                sampleValues.Clear();
                sampleValues.Add(scalar);
                isScalar = true;
                break;
            }

            if (result is IList<XmlNode> sampleNodeSet)
            {
                sampleValues.AddRange(sampleNodeSet);
            }
        }

        if (sampleValues.Count == 0)
        {
            return XPathResult.CreateErroneous(Diagnostic.Error("failed to evaluate binding script"));
        }

        if (isScalar)
        {
            // The data type is the runtime type of the sample value, such as bool, double, string
            // or DateTime.
            return XPathResult.CreateCorrect(new DxsValue { DataType = sampleValues[0].GetType() });
        }

        // Only node lists were added when no scalar was found, so this list holds every pooled
        // value and is not empty.
        IList<XmlNode> sampleNodeList = sampleValues.OfType<XmlNode>().ToList();

        // A document node has no element path to follow, so it cannot be matched to a schema node.
        if (sampleNodeList[0] is XmlDocument)
        {
            return XPathResult.CreateErroneous(Diagnostic.Error("incorrect borrowed sample node"));
        }

        if (!TryGetXdsNode(sampleNodeList, contextNodes, out IList<DxsNode> xpathResultNodes))
        {
            return XPathResult.CreateErroneous(Diagnostic.Error("cannot map the sample node to the context node"));
        }

        return XPathResult.CreateCorrect(xpathResultNodes);
    }

    /// <summary>
    /// Turns sample nodes back into schema nodes. Elements in the Xds namespace are copied into new
    /// DxsElements. Other nodes are first tied to a context root by owner document, then located by
    /// path; a node that ties to a root but is not found by path is skipped. One node with no root
    /// makes the whole call fail, and so does a list where nothing resolved.
    /// </summary>
    private bool TryGetXdsNode(IList<XmlNode> sampleNodes, DxsNode[] contextNodes, [NotNullWhen(true)] out IList<DxsNode> xpathResultNodes)
    {
        xpathResultNodes = null;

        foreach (XmlNode sample in sampleNodes)
        {
            if (sample is XmlElement sampleElement && sampleElement.NamespaceURI.Equals(Cyledex.Toolkit.Xml.XmlNamespaces.Xds))
            {
                DxsNode xdsNode = CreateDxsElement(sampleElement);
                if (xpathResultNodes == null)
                {
                    xpathResultNodes = new List<DxsNode>();
                }

                xpathResultNodes.Add(xdsNode);
            }
            else if (MapToDxsNode(sample, contextNodes, out DxsElement mappedDxsNode))
            {
                if (FindXdsNode(sample, mappedDxsNode, out DxsNode xdsNode))
                {
                    if (xpathResultNodes == null)
                    {
                        xpathResultNodes = new List<DxsNode>();
                    }

                    xpathResultNodes.Add(xdsNode);
                }
            }
            else
            {
                // A single node outside all known sample documents makes the whole mapping fail,
                // even if others resolved.
                return false;
            }
        }

        if (xpathResultNodes != null)
        {
            // Several samples can resolve to the same schema instance, for example two line
            // elements under one order, and Distinct leaves one entry for it.
            xpathResultNodes = xpathResultNodes.Distinct().ToList();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Looks for the root element whose backing node shares the sample's owner document, trying in
    /// turn the script's context nodes, the node sets of every non-erroneous data source, and the
    /// node-set data contexts of all groups in the template. Groups are searched only when the
    /// binding element's story has a parent story. The first match wins.
    /// </summary>
    private bool MapToDxsNode(XmlNode node, DxsNode[] dxsContextNodes, [NotNullWhen(true)] out DxsElement xdsContextNode)
    {
        foreach (DxsNode dxsContextNode in dxsContextNodes)
        {
            DxsElement candidate = dxsContextNode.GetRootElement();
            if (candidate.GetNode().OwnerDocument == node.OwnerDocument)
            {
                xdsContextNode = candidate;
                return true;
            }
        }

        foreach (DataSource dataSource in Binding().OwnerTemplate.DataSources)
        {
            if (dataSource.Result.IsErroneous)
            {
                continue;
            }

            foreach (DxsNode dxsContextNode in dataSource.Result.AsXPath().AsNodeSet)
            {
                DxsElement candidate = dxsContextNode.GetRootElement();
                if (candidate.GetNode().OwnerDocument == node.OwnerDocument)
                {
                    xdsContextNode = candidate;
                    return true;
                }
            }
        }

        // Throws rather than returning false, since a binding without an element ancestor cannot
        // be placed in a story.
        Element bindingElement = Binding().Site.OwnerModelObject.GetAncestorOrSelf<Element>();
        if (bindingElement == null)
        {
            throw new Exception("'bindingElement' == null");
        }

        if (bindingElement.Story.ParentStory != null)
        {
            GroupElement[] groups = Binding().OwnerTemplate.GetElements().OfType<GroupElement>().ToArray();
            foreach (GroupElement group in groups)
            {
                if (group.DataContextProvider.Result.IsErroneous || group.DataContextProvider.Result.AsXPath().Kind != XPathResultKind.NodeSet)
                {
                    continue;
                }

                foreach (DxsNode dxsContextNode in group.DataContextProvider.Result.AsXPath().AsNodeSet)
                {
                    DxsElement candidate = dxsContextNode.GetRootElement();
                    if (candidate.GetNode().OwnerDocument == node.OwnerDocument)
                    {
                        xdsContextNode = candidate;
                        return true;
                    }
                }
            }
        }

        xdsContextNode = null;
        return false;
    }

    /// <summary>
    /// Only attributes and elements can be resolved; text and other node kinds give false.
    /// </summary>
    private bool FindXdsNode(XmlNode xmlContextNode, DxsElement xdsContextNode, [NotNullWhen(true)] out DxsNode xdsNode)
    {
        switch (xmlContextNode)
        {
            case XmlAttribute attribute:
                xdsNode = FindDxsAttribute(xdsContextNode, attribute);
                break;
            case XmlElement element:
                xdsNode = FindDxsElement(xdsContextNode, element);
                break;
            default:
                xdsNode = null;
                break;
        }
        return xdsNode != null;
    }

    /// <summary>
    /// Reports whether a script result is a scalar. A node list whose first node is an element in
    /// the simple-type namespace counts as a scalar only when it is a str or dateTime element
    /// without the isListItem attribute. Plain bool, double and string results count as scalars as
    /// they are.
    /// </summary>
    private bool TryGetScalarResult(object res, out object scalarResult)
    {
        if (res is IList<XmlNode> nodes && nodes.Count > 0 && nodes[0] is XmlElement element &&
                      element.NamespaceURI.Equals(XPathNames.SimpleTypeElementNames.dateTime.NamespaceName))
        {
            if (element.LocalName.Equals(XPathNames.SimpleTypeElementNames.str.LocalName) &&
                element.Attributes[XPathNames.SimpleTypeElementNames._isListItem.LocalName, XPathNames.SimpleTypeElementNames._isListItem.NamespaceName] == null)
            {
                // Only the type matters for the result, so an empty string stands for the string
                // element.
                scalarResult = string.Empty;
                return true;
            }
            if (element.LocalName.Equals(XPathNames.SimpleTypeElementNames.dateTime.LocalName) &&
                element.Attributes[XPathNames.SimpleTypeElementNames._isListItem.LocalName, XPathNames.SimpleTypeElementNames._isListItem.NamespaceName] == null)
            {
                // The current time carries the DateTime type; its value is not used.
                scalarResult = DateTime.Now;
                return true;
            }

            // Other simple-type elements, or list items, fall through and are treated as a node
            // list by the caller.
            scalarResult = null;
            return false;
        }
        if (res is bool || res is double || res is string)
        {
            scalarResult = res;
            return true;
        }

        scalarResult = null;
        return false;
    }

    /// <summary>
    /// Finds the schema element owning the attribute by path, then matches the attribute by local
    /// name and namespace URI; either step missing gives null.
    /// </summary>
    private DxsAttribute FindDxsAttribute(DxsElement root, XmlAttribute attribute)
    {
        DxsElement element = FindDxsElement(root, attribute.OwnerElement);
        if (element == null)
        {
            return null;
        }

        for (int i = 0; i < element.Attributes.Count; i++)
        {
            DxsAttribute candidate = element.Attributes[i];
            if (candidate.Name.Equals(attribute.LocalName) && candidate.Namespace.Equals(attribute.NamespaceURI))
            {
                return candidate;
            }
        }
        return null;
    }

    /// <summary>
    /// Resolves an XML element to a schema element by its path from the document element. Example:
    /// for line under order, the chain is [order, line]; root must be order, and the first child
    /// named line in the same namespace is returned. The first matching child is taken at each
    /// level, so repeated sibling names all resolve to the same schema node.
    /// </summary>
    private DxsElement FindDxsElement(DxsElement root, XmlElement element)
    {
        List<XName> chain = new List<XName>();
        XmlElement e = element;
        do
        {
            chain.Add(XName.Get(e.LocalName, e.NamespaceURI));
            // The document element's parent is the XmlDocument, not an XmlElement, so the walk
            // stops there.
            e = e.ParentNode as XmlElement;
        } while (e != null);
        // Reversing puts the document element first so that it can be compared with the root.
        chain.Reverse();
        DxsElement node = root;
        if (node == null ||
            !node.Name.Equals(chain[0].LocalName) || !node.Namespace.Equals(chain[0].NamespaceName))
        {
            return null;
        }

        for (int index = 1; index < chain.Count; index++)
        {
            bool found = false;
            for (int k = 0; k < node.Children.Count; k++)
            {
                DxsElement candidate = node.Children[k];

                if (candidate.Name.Equals(chain[index].LocalName) &&
                    candidate.Namespace.Equals(chain[index].NamespaceName))
                {
                    node = candidate;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                return null;
            }
        }

        return node;
    }

    /// <summary>
    /// Recursively copies an Xds-namespace element into a detached DxsElement tree, keeping names,
    /// namespaces and prefixes of elements and attributes but not attribute values or text.
    /// </summary>
    private DxsElement CreateDxsElement(XmlElement xdsNode)
    {
        var node = new DxsElement(null)
        {
            Name = xdsNode.LocalName,
            Namespace = xdsNode.NamespaceURI,
            NamespacePrefix = xdsNode.GetPrefixOfNamespace(xdsNode.NamespaceURI),
            ElementContentType = DxsElementContentType.ElementOnly
        };
        foreach (XmlAttribute xmlAttribute in xdsNode.Attributes)
        {
            var attr = new DxsAttribute
            {
                Name = xmlAttribute.LocalName,
                Namespace = xmlAttribute.NamespaceURI,
                NamespacePrefix = xmlAttribute.GetPrefixOfNamespace(xmlAttribute.NamespaceURI)
            };
            node.Attributes.Add(attr);
            // Parent links are set after adding so each copy points back to its owner.
            attr.Parent = node;
        }

        foreach (XmlElement child in xdsNode.ChildNodes.OfType<XmlElement>())
        {
            DxsElement newChild = CreateDxsElement(child);
            node.Children.Add(newChild);
            newChild.Parent = node;
        }

        return node;
    }

    /// <summary>
    /// Removes doc('name') calls so the rest can run as plain XPath. Returns null when a doc(
    /// call that is not in the plain doc('name') form remains.
    /// </summary>
    public static string StripScriptDirectives(string script)
    {
        // Example: "doc('vars')/item" becomes "/item", while "doc($x)/a" keeps its "doc(" and
        // gives null.
        string xpath = DOC_EQUAL_NAME_PATTERN.Replace(script, string.Empty);
        if (DOC_OPEN_PATTERN.IsMatch(xpath))
        {
            xpath = null;
        }
        return xpath;
    }

    private string[] ExtractScriptDocNames(string script)
    {
        // Unlike the stripping pattern, this one allows spaces around the parenthesis and quotes,
        // so "doc( 'vars' )" yields the name vars.
        Regex regex = new Regex(@"d?(?<abc>[^\s])?doc\s*\(\s*'(?<name>[^\)]*)'\s*\)", RegexOptions.Compiled);
        MatchCollection matches = regex.Matches(script);
        if (matches.Count == 0)
        {
            // Null, not an empty array, is the signal that the script contains no doc() calls.
            return null;
        }

        return matches.Cast<Match>().Select(m => m.Groups["name"].Value).ToArray();
    }

    /// <summary>
    /// Passes when either result is erroneous, when both types are known and assignable, or when
    /// the full type names are equal. Example: two Empty results both give "" and pass, while an
    /// empty node set ("null") against an Empty result ("") fails with both reasons shown as empty.
    /// </summary>
    private bool ValidateDataTypes(string variablePath, XPathResult bindingResult, XPathResult varResult, [NotNullWhen(false)] out string error)
    {
        if (bindingResult.IsErroneous || varResult.IsErroneous)
        {
            error = null;
            return true;
        }

        (Type SourceDataType, string SourceDataTypeFullName, string SourceReason) = GetResultDataType(bindingResult);
        (Type TargetDataType, string TargetDataTypeFullName, string TargetReason) = GetResultDataType(varResult);
        if (SourceDataType != null && TargetDataType != null && IsTypeAssignable(SourceDataType, TargetDataType))
        {
            error = null;
            return true;
        }

        if (!string.Equals(SourceDataTypeFullName, TargetDataTypeFullName))
        {
            error = $"Binding result [{SourceReason}] is not assignable to variable \"{variablePath}\" [{TargetReason}].";
            return false;
        }

        error = null;
        return true;
    }

    /// <summary>
    /// Tries, in order, the numeric widening table, ordinary assignability, and a public static
    /// op_Implicit on the source type returning exactly the target. Conversions declared on the
    /// target type are not searched.
    /// </summary>
    private bool IsTypeAssignable(Type source, Type target)
    {
        if (NUMERIC_DATA_TYPE_COERCED.TryGetValue(source, out Type[] types) && types.Contains(target))
        {
            return true;
        }
        if (target.IsAssignableFrom(source))
        {
            return true;
        }
        foreach (var method in source.GetMethods(BindingFlags.Public | BindingFlags.Static))
        {
            if (method.ReturnType == target && method.Name == "op_Implicit")
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the data type, its full name and a short description for messages, taken from the
    /// scalar value or from the first node of a node set.
    /// </summary>
    private (Type, string, string) GetResultDataType(XPathResult result)
    {
        switch (result.Kind)
        {
            case XPathResultKind.ScalarValue:
                {
                    DxsValue value = result.AsScalarValue;
                    return (value.DataType, value.DataTypeFullName, $"scalar type=\"{value.DataTypeName}\"");
                }
            case XPathResultKind.NodeSet:
                {
                    DxsNode node = result.AsNodeSet.FirstOrDefault();
                    if (node == null)
                    {
                        // The "null" name keeps an empty node set distinct from an Empty result,
                        // whose name is "".
                        return (null, "null", "empty");
                    }

                    switch (node)
                    {
                        case DxsElement _:
                            {
                                return (node.DataType, node.DataTypeFullName, $"element type=\"{node.DataTypeName}\"");
                            }
                        case DxsAttribute _:
                            {
                                return (node.DataType, node.DataTypeFullName, $"scalar type=\"{node.DataTypeName}\"");
                            }
                        default:
                            {
                                // Only elements and attributes are expected in a node set; any
                                // other node kind throws.
                                throw new Exception(string.Empty);
                            }
                    }
                }
            case XPathResultKind.Empty:
                {
                    return (null, string.Empty, "empty");
                }
            default:
                {
                    throw new Exception($"Unexpected '{typeof(XPathResultKind)}' = '{result.Kind}'!");
                }
        }
    }
}
