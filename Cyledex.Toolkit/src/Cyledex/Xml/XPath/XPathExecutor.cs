/*
 * Evaluates XPath expressions against XmlDocument nodes for a binding, resolving prefixes through
 * a namespace table that AddNamespaces fills. XPathEvaluate compiles the expression, or takes it
 * from a per-binding-id cache outside design time. It binds the expression to a per-call
 * BindingXmlNamespaceManager built from this executor and the binding context, evaluates it from
 * the given node and reshapes the raw result. An XPathException becomes a single error with a null
 * result, and node sets come back as a list of XmlNode.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace Cyledex.Xml.XPath
{
  internal class XPathExecutionError
  {
    public XPathExecutionError(string message)
    {
      Message = message;
    }

    public string Message { get; }
  }

  internal class XPathExecutor
  {
    /// <summary>
    /// Prefix table shared by every evaluation of this executor; AddNamespaces adds to it.
    /// </summary>
    internal XmlNamespaceManager XmlNamespaceManager { get; } = new XmlNamespaceManager(new System.Xml.NameTable());
    private ConcurrentDictionary<string, XPathExpression> BindingIdToXPathExpressionMappings { get; } = new ConcurrentDictionary<string, XPathExpression>();

    public XPathExecutor(bool isInDesignTime)
    {
      IsInDesignTime = isInDesignTime;
    }

    internal bool IsInDesignTime { get; }

    public void AddNamespaces(XmlNamespaceManager xmlNamespaceManager)
    {
      // Enumerating a namespace manager yields its prefixes. The default empty prefix and the
      // built-in xml and xmlns prefixes are skipped, and a prefix already present keeps its first
      // URI.
      foreach (string prefix in xmlNamespaceManager)
      {
        if (prefix == string.Empty ||
            prefix.Equals("xml") ||
            prefix.Equals("xmlns"))
          continue;

        if (!XmlNamespaceManager.HasNamespace(prefix))
        {
          XmlNamespaceManager.AddNamespace(prefix, xmlNamespaceManager.LookupNamespace(prefix));
        }
      }
    }

    public object? XPathEvaluate(IBindingContext bindingContext, System.Xml.XmlNode thisXmlNode,
      string xPath, out IReadOnlyCollection<XPathExecutionError> errors)
    {
      BindingXmlNamespaceManager? localNamespaceManager = null;
      XPathNavigator xPathNavigator = thisXmlNode.CreateNavigator()!;
      object? result;
      try
      {
        XPathExpression xPathExpression = GetOrCreateCompiledXPathExpression(bindingContext.BindingId, xPath);
        localNamespaceManager = new BindingXmlNamespaceManager(this, bindingContext);
        xPathExpression.SetContext(localNamespaceManager);
        result = xPathNavigator.Evaluate(xPathExpression);
      }
      catch (XPathException xPathException)
      {
        errors = new SingleItemList<XPathExecutionError>(new XPathExecutionError(xPathException.Message));
        return null;
      }

      // On success the errors come from the namespace manager built for this call.
      errors = localNamespaceManager?.Errors!;
      return ShapeXPathExecutionResult(result);
    }

    private object? ShapeXPathExecutionResult(object? result)
    {
      if (result == null)
        return null;

      if (result is XPathNodeIterator xPathNodeIterator)
      {
        List<XmlNode> resultAsXmlNodeList = new();

        while (xPathNodeIterator.MoveNext())
        {
          XPathNavigator currentNode = xPathNodeIterator.Current!;
          // Only navigators that expose an underlying XmlNode, as XmlDocument navigators do, are
          // kept in the list.
          if (currentNode is IHasXmlNode hasXmlNode)
            resultAsXmlNodeList.Add(hasXmlNode.GetNode());
        }

        return resultAsXmlNodeList;
      }

      // Scalar XPath results pass through unchanged; any other result type throws.
      if (result is bool or double or string)
        return result;

      throw new Exception($"The result '{result.GetType()}' is not supported.");
    }

    private XPathExpression GetOrCreateCompiledXPathExpression(string bindingId, string xPathScript)
    {
      if (IsInDesignTime)
        return XPathExpression.Compile(xPathScript);

      // Outside design time, the first expression compiled for a binding id is reused for every
      // later call with that id, whatever xPath text that call passes.
      return BindingIdToXPathExpressionMappings.GetOrAdd(bindingId,
        _ => XPathExpression.Compile(xPathScript));
    }
  }
}
