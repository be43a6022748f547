/*
 * Provides custom XPath functions for XSLT evaluation. GetFunction builds one descriptor per
 * recognised name, giving its argument count range, argument types and result type, and caches it
 * in a static dictionary. Invoke then chooses the behaviour by that name and evaluates the call
 * against a BindingXmlNamespaceManager and the binding context it exposes. Most failures record a
 * message through SetErrorState and return ErrorValues.Instance; the gs1 functions and decodeB64
 * throw XPathException instead. Private helpers turn arguments into strings, doubles or DateTime
 * values, and build small standalone XmlDocuments whose root elements carry string, date and GS1
 * results as navigable nodes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Xml;
using Cyledex.Toolkit.Reporting.Model.XPath;
using System.Xml.Xsl;
using System.Xml.XPath;

/// <summary>
/// One instance describes one extension function: its name, argument count range, argument types
/// and result type. The same instance also evaluates calls to that function through Invoke, so
/// GetFunction's cache holds both the signature and the behaviour for each name.
/// </summary>
internal sealed class XsltExtensionFunction : IXsltContextFunction
{
    private readonly string name;
    /// <summary>
    /// Lower bound of the argument count range exposed through Minargs; together with maxArgs it
    /// describes how many arguments the function accepts.
    /// </summary>
    private readonly int minArgs;
    /// <summary>
    /// Upper bound exposed through Maxargs; int.MaxValue marks a function that takes any number of
    /// arguments from minArgs upward, as coalesce, splitTokens, gs1 and gs1print do.
    /// </summary>
    private readonly int maxArgs;
    /// <summary>
    /// Declared XPath types of the arguments, exposed through ArgTypes; the array can be shorter
    /// than maxArgs for functions that take many arguments.
    /// </summary>
    private readonly XPathResultType[] argTypes;
    private readonly XPathResultType returnType;

    public XsltExtensionFunction(string name, int minArgs, int maxArgs, XPathResultType[] argTypes, XPathResultType returnType)
    {
        this.name = name;
        this.minArgs = minArgs;
        this.maxArgs = maxArgs;
        this.argTypes = argTypes;
        this.returnType = returnType;
    }

    /// <summary>
    /// Cache shared by every caller in the process, keyed by function name. An entry is added the
    /// first time a recognised name is looked up, and the same instance is returned on later
    /// lookups.
    /// </summary>
    private static readonly Dictionary<string, XsltExtensionFunction> functions = new Dictionary<string, XsltExtensionFunction>();

    // all function types and names

    public static XsltExtensionFunction GetFunction(string name)
    {
        XsltExtensionFunction function;
        // A cache hit returns the instance built on the first lookup, so the switch below runs at
        // most once for each recognised name.
        if (functions.TryGetValue(name, out function))
        {
            return function;
        }

        // Each recognised name maps to a fixed signature. An unrecognised name gives null and is
        // not cached, so every later lookup of that name runs the switch again.
        switch (name)
        {
            case XPathNames.MethodNames.Cfx.coalesce:
                // Declared with a minimum of two and no upper limit; the single Any entry in the
                // type array stands for every argument.
                function = new XsltExtensionFunction(name, 2, int.MaxValue, new XPathResultType[] { XPathResultType.Any }, XPathResultType.Any);
                break;
            case XPathNames.MethodNames.Cfx.current:
                // current() or current(level): the implementation takes an optional ancestor level.
                function = new XsltExtensionFunction(name, 0, 1, new XPathResultType[] { XPathResultType.Number }, XPathResultType.NodeSet);
                break;
            case XPathNames.MethodNames.Cfx.rownumber:
                function = new XsltExtensionFunction(name, 0, 0, new XPathResultType[0], XPathResultType.Number);
                break;
            case XPathNames.MethodNames.Cfx.currentItems:
                // The one-element array holds the default value of XPathResultType, because no
                // element is assigned.
                function = new XsltExtensionFunction(name, 0, 1, new XPathResultType[1], XPathResultType.NodeSet);
                break;
            case XPathNames.MethodNames.Cfx.dataSource:
                function = new XsltExtensionFunction(name, 1, 1, new XPathResultType[] { XPathResultType.String }, XPathResultType.NodeSet);
                break;
            case XPathNames.MethodNames.Cfx.none:
                function = new XsltExtensionFunction(name, 0, 0, new XPathResultType[0], XPathResultType.NodeSet);
                break;
            case XPathNames.MethodNames.Cfx.lastItems:
                function = new XsltExtensionFunction(name, 0, 0, new XPathResultType[0], XPathResultType.NodeSet);
                break;
            case XPathNames.MethodNames.Cfx.variable:
                function = new XsltExtensionFunction(name, 1, 1, new XPathResultType[] { XPathResultType.String }, XPathResultType.NodeSet);
                break;
            case XPathNames.MethodNames.Cfx.chr:
                function = new XsltExtensionFunction(name, 1, 1, new XPathResultType[] { XPathResultType.Number }, XPathResultType.String);
                break;
            case XPathNames.MethodNames.Cfx.join:
                function = new XsltExtensionFunction(name, 1, 3, new XPathResultType[] { XPathResultType.NodeSet, XPathResultType.String, XPathResultType.String }, XPathResultType.String);
                break;
            case XPathNames.MethodNames.Cfx.splitTokens:
                // Needs the text, the remove-empty flag and at least one separator, so three
                // arguments is the minimum, with no upper limit.
                function = new XsltExtensionFunction(name, 3, int.MaxValue, new XPathResultType[] { XPathResultType.NodeSet, XPathResultType.Boolean, XPathResultType.String }, XPathResultType.NodeSet);
                break;
            case XPathNames.MethodNames.Cfx.indexof:
                function = new XsltExtensionFunction(name, 2, 2, new XPathResultType[] { XPathResultType.NodeSet, XPathResultType.NodeSet }, XPathResultType.Number);
                break;
            case XPathNames.MethodNames.Cfx.encodeB64:
                function = new XsltExtensionFunction(name, 1, 1, new XPathResultType[] { XPathResultType.NodeSet }, XPathResultType.String);
                break;
            case XPathNames.MethodNames.Cfx.decodeB64:
                function = new XsltExtensionFunction(name, 1, 1, new XPathResultType[] { XPathResultType.String }, XPathResultType.String);
                break;
            case XPathNames.MethodNames.Cfx.value:
                function = new XsltExtensionFunction(name, 1, 1, new XPathResultType[] { XPathResultType.NodeSet }, XPathResultType.String);
                break;
            case XPathNames.MethodNames.Cfx.format:
                function = new XsltExtensionFunction(name, 2, 3, new XPathResultType[] { XPathResultType.NodeSet, XPathResultType.NodeSet, XPathResultType.NodeSet }, XPathResultType.String);
                break;
            case XPathNames.MethodNames.Cfx.downloadB64:
                function = new XsltExtensionFunction(name, 1, 1, new XPathResultType[] { XPathResultType.Any }, XPathResultType.String);
                break;
            case XPathNames.MethodNames.Cfx.download:
                function = new XsltExtensionFunction(name, 1, 1, new XPathResultType[] { XPathResultType.Any }, XPathResultType.String);
                break;
            case XPathNames.MethodNames.Cfx.label:
                function = new XsltExtensionFunction(name, 1, 1, new XPathResultType[] { XPathResultType.Any }, XPathResultType.String);
                break;
            case XPathNames.MethodNames.Cfx.lower:
                function = new XsltExtensionFunction(name, 1, 1, new XPathResultType[] { XPathResultType.Any }, XPathResultType.String);
                break;
            case XPathNames.MethodNames.Cfx.upper:
                function = new XsltExtensionFunction(name, 1, 1, new XPathResultType[] { XPathResultType.Any }, XPathResultType.String);
                break;
            case XPathNames.MethodNames.Cfx.ison:
                function = new XsltExtensionFunction(name, 1, 1, new XPathResultType[] { XPathResultType.Any }, XPathResultType.Boolean);
                break;
            case XPathNames.MethodNames.Cfx.dateTime:
                function = new XsltExtensionFunction(name, 1, 1, new XPathResultType[] { XPathResultType.String }, XPathResultType.String);
                break;
            case XPathNames.MethodNames.Cfx.now:
                function = new XsltExtensionFunction(name, 0, 0, new XPathResultType[] { XPathResultType.String }, XPathResultType.String);
                break;
            case XPathNames.MethodNames.Cfx.AddDays:
                function = new XsltExtensionFunction(name, 2, 2, new XPathResultType[] { XPathResultType.String }, XPathResultType.String);
                break;
            case XPathNames.MethodNames.Cfx.AddMonths:
                function = new XsltExtensionFunction(name, 2, 2, new XPathResultType[] { XPathResultType.String }, XPathResultType.String);
                break;
            case XPathNames.MethodNames.Cfx.AddYears:
                function = new XsltExtensionFunction(name, 2, 2, new XPathResultType[] { XPathResultType.String }, XPathResultType.String);
                break;
            case XPathNames.MethodNames.Cfx.year:
                function = new XsltExtensionFunction(name, 0, 1, new XPathResultType[] { XPathResultType.Any }, XPathResultType.Number);
                break;
            case XPathNames.MethodNames.Cfx.month:
                function = new XsltExtensionFunction(name, 0, 1, new XPathResultType[] { XPathResultType.Any }, XPathResultType.Number);
                break;
            case XPathNames.MethodNames.Cfx.day:
                function = new XsltExtensionFunction(name, 0, 1, new XPathResultType[] { XPathResultType.Any }, XPathResultType.Number);
                break;
            case XPathNames.MethodNames.Cfx.hour:
                function = new XsltExtensionFunction(name, 0, 1, new XPathResultType[] { XPathResultType.Any }, XPathResultType.Number);
                break;
            case XPathNames.MethodNames.Cfx.minute:
                function = new XsltExtensionFunction(name, 0, 1, new XPathResultType[] { XPathResultType.Any }, XPathResultType.Number);
                break;
            case XPathNames.MethodNames.Cfx.second:
                function = new XsltExtensionFunction(name, 0, 1, new XPathResultType[] { XPathResultType.Any }, XPathResultType.Number);
                break;
            case XPathNames.MethodNames.Cfx.millisecond:
                function = new XsltExtensionFunction(name, 0, 1, new XPathResultType[] { XPathResultType.Any }, XPathResultType.Number);
                break;
            case XPathNames.MethodNames.Cfx.replace:
                // replace(input, pattern, replacement): the implementation requires the three arguments.
                function = new XsltExtensionFunction(name, 3, 3, new XPathResultType[] { XPathResultType.Any, XPathResultType.Any, XPathResultType.Any }, XPathResultType.String);
                break;
            case XPathNames.MethodNames.Cfx.absolute:
                function = new XsltExtensionFunction(name, 1, 1, new XPathResultType[] { XPathResultType.Any }, XPathResultType.Number);
                break;
            case XPathNames.MethodNames.Cfx.round:
                function = new XsltExtensionFunction(name, 1, 2, new XPathResultType[] { XPathResultType.Any, XPathResultType.Number }, XPathResultType.Number);
                break;
            case XPathNames.MethodNames.Cfx.iif:
                function = new XsltExtensionFunction(name, 0, 3, new XPathResultType[] { XPathResultType.Any, XPathResultType.Any, XPathResultType.Any }, XPathResultType.Any);
                break;
            case XPathNames.MethodNames.Cfx.asList:
                // asList(nodes): the implementation requires one node-set argument.
                function = new XsltExtensionFunction(name, 1, 1, new XPathResultType[] { XPathResultType.NodeSet }, XPathResultType.Any);
                break;
            case XPathNames.MethodNames.Cfx.skip:
                function = new XsltExtensionFunction(name, 2, 2, new XPathResultType[] { XPathResultType.NodeSet, XPathResultType.Any }, XPathResultType.NodeSet);
                break;
            case XPathNames.MethodNames.Cfx.take:
                function = new XsltExtensionFunction(name, 2, 2, new XPathResultType[] { XPathResultType.NodeSet, XPathResultType.Any }, XPathResultType.NodeSet);
                break;
            case XPathNames.MethodNames.Cfx.nodeIndex:
                function = new XsltExtensionFunction(name, 2, 2, new XPathResultType[] { XPathResultType.NodeSet, XPathResultType.NodeSet }, XPathResultType.NodeSet);
                break;
            case XPathNames.MethodNames.Cfx.gs1:
                // Takes one or more gs1element results, so it accepts any number of arguments from
                // one upward.
                function = new XsltExtensionFunction(name, 1, int.MaxValue, new XPathResultType[] { XPathResultType.NodeSet }, XPathResultType.NodeSet);
                break;
            case XPathNames.MethodNames.Cfx.gs1element:
                function = new XsltExtensionFunction(name, 2, 3, new XPathResultType[] { XPathResultType.String, XPathResultType.String, XPathResultType.Boolean }, XPathResultType.NodeSet);
                break;
            case XPathNames.MethodNames.Cfx.gs1print:
                function = new XsltExtensionFunction(name, 1, int.MaxValue, new XPathResultType[] { XPathResultType.NodeSet }, XPathResultType.String);
                break;
            default:
                function = null;
                break;
        }

        // Only names that were recognised are cached, so the dictionary never holds null values.
        if (function != null)
        {
            functions.Add(name, function);
        }

        return function;
    }

    // basic info

    public string GetName() { return name; }
    public int Minargs { get { return minArgs; } }
    public int Maxargs { get { return maxArgs; } }
    public XPathResultType[] ArgTypes { get { return argTypes; } }
    public XPathResultType ReturnType { get { return returnType; } }

    /// <summary>
    /// Chooses the behaviour by this instance's name, not by argument types, so every branch checks
    /// its own argument count and kinds at run time. Results are plain .NET values (string, double,
    /// int, decimal, bool) or node wrappers (NodeSetResult, NavigatorResult). Errors are either
    /// recorded on the context and signalled by ErrorValues.Instance, or thrown.
    /// </summary>
    public object Invoke(XsltContext xsltContext, object[] args, XPathNavigator docContext)
    {
        // Every branch needs the binding context or the state-tracking methods of this specific
        // context class, so any other XsltContext is refused at once with an exception.
        var myContext = xsltContext as BindingXmlNamespaceManager;

        if (myContext == null)
        {
            throw new Exception($"Functions should be executed in {nameof(BindingXmlNamespaceManager)}, not in {xsltContext.GetType()}");
        }

        // Read once up front; the list, data source and variable branches query it for report
        // state.
        Cyledex.Xml.XPath.IBindingContext bindingContext = myContext.GetBindingContext();

        // Check the name of the function
        switch (GetName())
        {
            case XPathNames.MethodNames.Cfx.coalesce:
            {
                if (args.Length < 2)
                {
                    myContext.SetErrorState("coalesce() function should have at least 2 arguments.");
                    return ErrorValues.Instance;
                }

                // Returns the first argument that is neither an empty string nor an empty
                // node-set. Numbers and booleans always count as present. For example,
                // coalesce('', /missing, 'x') skips the empty string and the empty node-set and
                // returns 'x'.
                foreach (var arg in args)
                {
                    if (!(arg is string) || !arg.Equals(string.Empty))
                    {
                        var nodes = arg as XPathNodeIterator;
                        if (nodes == null || nodes.Count != 0)
                        {
                            return arg;
                        }
                    }
                }

                // When every argument is empty, the last one is returned as it is, so the caller
                // gets a value of the last argument's type rather than an error.
                return args[args.Length - 1];
            }

            case XPathNames.MethodNames.Cfx.current:
            {
                if (args.Length > 1)
                {
                    myContext.SetErrorState($"{GetName()}() function has {args.Length} arguments. Just write {GetName()}() or pass one argument to {GetName()}().");
                    return ErrorValues.Instance;
                }

                // With no argument the level is 0. A numeric argument is cut toward zero by the
                // cast, so 1.9 becomes level 1.
                int level = 0;
                if (args.Length != 0)
                {
                    if (!TryToDouble(args[0], out var levelValue, out var error))
                    {
                        myContext.SetErrorState("Function '" + GetName() + "' error during parsing of the argument: " + error);
                        return ErrorValues.Instance;
                    }

                    level = (int)levelValue;
                }

                return myContext.GetNodeIterator(level);
            }

            case XPathNames.MethodNames.Cfx.rownumber:
            {
                // In the root contract context the function answers 1 at once, before any argument
                // or list checks.
                if (myContext.MatchesRootContractContext())
                {
                    return 1;
                }

                if (args.Length != 0)
                {
                    myContext.SetErrorState("Function '" + GetName() + "' has wrong number of arguments, it should be used without them.");
                    return ErrorValues.Instance;
                }

                // The binding context reports whether a List or Grouplist element is being
                // processed, whether that element is the ordinary kind, and the collection of
                // items it produced.
                var (wasElementSet, isOrdinary, allItems) = bindingContext.TryGetCurrentlyProcessedListOrGroupElementResultingCollection();
                if (!wasElementSet)
                {
                    myContext.SetErrorState("This function can be used only with List or Grouplist elements.");
                    return ErrorValues.Instance;
                }

                if (!isOrdinary)
                {
                    myContext.SetErrorState("This function can be used only with List or Grouplist element.");
                    return ErrorValues.Instance;
                }

                // The row is found from the first node at level 0; with no such node, -1 is
                // returned.
                XPathNodeIterator iterator = myContext.GetNodeIterator(0);
                if (!iterator.MoveNext())
                {
                    return -1;
                }

                var elementSet = iterator.Current.UnderlyingObject as XmlElement;

                if (elementSet == null)
                {
                    return -1;
                }

                // IndexOf compares the XmlElement against the produced items, which finds the same
                // node object, and +1 makes the position one-based. The third item gives 3; an
                // element absent from the collection gives -1 + 1 = 0.
                return allItems.ToList().IndexOf(elementSet) + 1;
            }

            case XPathNames.MethodNames.Cfx.currentItems:
            {
                // In the root contract context the current-level iterator is returned as the item
                // set, with no argument checks.
                if (myContext.MatchesRootContractContext())
                {
                    return myContext.GetNodeIterator(0);
                }

                if (args.Length != 0)
                {
                    myContext.SetErrorState("Function '" + GetName() + "' has wrong number of arguments, it should be used without them.");
                    return ErrorValues.Instance;
                }

                var (wasElementSet, isOrdinary, allItems) = bindingContext.TryGetCurrentlyProcessedListOrGroupElementResultingCollection();
                if (!wasElementSet)
                {
                    myContext.SetErrorState("This function can be used only with List or Grouplist elements.");
                    return ErrorValues.Instance;
                }

                if (!isOrdinary)
                {
                    myContext.SetErrorState("This function can be used only with List or Grouplist element.");
                    return ErrorValues.Instance;
                }

                // Each produced item becomes a navigator in a NodeSetResult. An empty collection
                // returns the error value with no message recorded.
                if (allItems.Any())
                {
                    return new NodeSetResult(
                        allItems.Select(f => f.CreateNavigator()).ToList());
                }
                return ErrorValues.Instance;
            }

            case XPathNames.MethodNames.Cfx.dataSource:
            {
                if (args.Length > 1)
                {
                    myContext.SetErrorState($"str() function has {args.Length} arguments, it should have 1 at max.");
                    return ErrorValues.Instance;
                }

                string first = string.Empty;
                // A missing, null or empty first argument is passed on as an empty name. A
                // non-empty argument is cast straight to string.
                if (args.Length != 0 && args[0] != null && (string) args[0] != string.Empty)
                {
                    first = (string) args[0];
                }

                // Three outcomes: not found, found but from a different contract, or found with a
                // node from which a navigator is built.
                var (found, isOfSsameContract, unprocessedValue) = bindingContext.TryGetDataSourceValue(first);

                if (!found)
                {
                    myContext.SetErrorState($"The data source '{first}' not found. Check your field.");
                    return ErrorValues.Instance;
                }

                if (!isOfSsameContract)
                {
                    myContext.SetErrorState($"The data source '{first}' is of different contract exists but its nodes cannot be accessed.");
                    return ErrorValues.Instance;
                }

                return new NavigatorResult(unprocessedValue.CreateNavigator());
            }

            case XPathNames.MethodNames.Cfx.lastItems:
            {
                // In the root contract context the function returns the error value at once, with
                // no message.
                if (myContext.MatchesRootContractContext())
                {
                    return ErrorValues.Instance;
                }

                if (args.Length != 0)
                {
                    myContext.SetErrorState("Function '" + GetName() + "' has wrong number of arguments, it should be used without them.");
                    return ErrorValues.Instance;
                }

                // Same checks as currentItems, but against the list or group element processed
                // last instead of the current one.
                var (wasElementSet, isOrdinary, allItems) = bindingContext.TryGetLastProcessedListOrGroupElementResultingCollection();
                if (!wasElementSet)
                {
                    myContext.SetErrorState("The last list or group element was not set.");
                    return ErrorValues.Instance;
                }

                if (!isOrdinary)
                {
                    myContext.SetErrorState("This function can be used only with List or Grouplist element.");
                    return ErrorValues.Instance;
                }

                if (allItems.Any())
                {
                    return new NodeSetResult(allItems.Select(f => f.CreateNavigator()).ToList());
                }

                return ErrorValues.Instance;
            }

            case XPathNames.MethodNames.Cfx.variable:
            {
                if (args.Length != 1)
                {
                    myContext.SetErrorState($"variable() function has {args.Length} arguments. It should have exactly 1 argument.");
                    return ErrorValues.Instance;
                }

                // A node-set argument becomes the concatenated text of its nodes, so the variable
                // name can come from a node's value.
                var arg0 = ToStringArgument(args[0]);

                if (string.IsNullOrWhiteSpace(arg0))
                {
                    myContext.SetErrorState("Variable name cannot be null or whitespace.");
                    return ErrorValues.Instance;
                }

                var (found, result) = bindingContext.TryGetVariableValue(arg0);

                if (!found)
                {
                    myContext.SetErrorState($"Cannot resolve {arg0} variable. The variable does not exist in the specified context.");
                    return ErrorValues.Instance;
                }

                // A variable holding XmlNodes is turned into a node-set before the null check. Any
                // other non-null value, such as a string or number, is returned unchanged.
                if (result is IEnumerable<XmlNode> nodes)
                {
                    return new NodeSetResult(nodes.Select(f => f.CreateNavigator()).ToList());
                }

                if (result == null)
                {
                    myContext.SetErrorState($"The {arg0} variable has no value.");
                    return ErrorValues.Instance;
                }

                return result;
            }

            case XPathNames.MethodNames.Cfx.chr:
            {
                if (args.Length != 1)
                {
                    myContext.SetErrorState($"chr() function has {args.Length} arguments. It should have 1.");
                    return ErrorValues.Instance;
                }

                // The argument is turned into text and parsed as an unsigned 16-bit code, so only
                // whole numbers from 0 to 65535 pass. For example, 10 gives a one-character
                // string, while 6.5 (text "6.5"), -1 or 70000 record an error.
                var code = ToStringArgument(args[0]);
                if (!ushort.TryParse(code, out var charCode))
                {
                    myContext.SetErrorState("chr() function failed to parse " + code + " as a character code.");
                    return ErrorValues.Instance;
                }

                return new string((char)charCode, 1);
            }

            case XPathNames.MethodNames.Cfx.join:
            {
                if (args.Length < 1 || args.Length > 3)
                {
                    myContext.SetErrorState($"join() function has {args.Length} arguments. It should have 1 to 3.");
                    return ErrorValues.Instance;
                }

                // The first argument must already be a node-set. Its type is checked here before
                // any values are read, because the loop below casts it directly.
                if (!(args[0] is XPathNodeIterator))
                {
                    myContext.SetErrorState("join() function expects first argument of type node-set.");
                    return ErrorValues.Instance;
                }

                if (args.Length > 1 && !(args[1] is string))
                {
                    myContext.SetErrorState("join() function expects second argument of type string.");
                    return ErrorValues.Instance;
                }

                if (args.Length == 3 && !(args[2] is string))
                {
                    myContext.SetErrorState("join() function expects third argument of type string.");
                    return ErrorValues.Instance;
                }

                // The iterator is consumed, so the string value of each node is collected in
                // document order of the node-set.
                var values = new List<string>();
                var nodes = (XPathNodeIterator)args[0];
                while (nodes.MoveNext())
                {
                    XPathNavigator current = nodes.Current;
                    values.Add(current.Value);
                }

                var separator = args.Length > 1 ? (string)args[1] : string.Empty;
                // With three arguments the last pair of values is joined by the third argument;
                // otherwise every gap uses the same separator, which is empty when only the
                // node-set is given.
                var lastSeparator = args.Length < 3 ? separator : (string)args[2];

                string result = string.Empty;
                // Joining nodes a, b and c with ', ' and ' and ' gives "a, b and c"; two nodes
                // give "a and b"; one node gives "a"; no nodes give an empty string.
                for (int i = 0; i < values.Count; i++)
                {
                    if (i > 0)
                    {
                        if (i == values.Count - 1)
                        {
                            result += lastSeparator;
                        }
                        else
                        {
                            result += separator;
                        }
                    }

                    result += values[i];
                }

                return result;
            }

            case XPathNames.MethodNames.Cfx.splitTokens:
            {
                if (args.Length < 3)
                {
                    myContext.SetErrorState($"splitTokens() function has {args.Length} arguments. It should have 3 at min.");
                    return ErrorValues.Instance;
                }

                if (!(args[1] is bool)) 
                {
                    myContext.SetErrorState("splitTokens() function expects second argument of type bool.");
                    return ErrorValues.Instance;
                }

                // The text to split may be a node-set, whose node values are concatenated first.
                var arg1 = ToStringArgument(args[0]);
                var arg2 = (bool)args[1]; // remove empty entries
                var arg3 = new string[args.Length - 2]; // the separators

                // Every argument from the third on must be a string; they fill the separator array
                // in order, and any of them splits the text.
                for (int i = 2; i < args.Length; i++)
                {
                    if (!(args[i] is string))
                    {
                        myContext.SetErrorState($"splitTokens() function expects {i}-th argument of type string.");
                        return ErrorValues.Instance;
                    }

                    arg3[i - 2] = ToStringArgument(args[i]);
                }
                
                // Each token becomes its own standalone str element marked as a list item. For
                // example, 'a,,b' split on ',' with true gives tokens a and b; with false it gives
                // a, an empty token and b.
                return new NodeSetResult(arg1.Split(
                                             arg3, 
                                             arg2 ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None)
                                        .Select(t => CreateStringElement(t, true))
                                        .Select(t => t.CreateNavigator())
                                        .ToList());
            }

            case XPathNames.MethodNames.Cfx.indexof:
            {
                if (args.Length != 2)
                {
                    myContext.SetErrorState($"indexof() function has {args.Length} arguments. It should have 2.");
                    return ErrorValues.Instance;
                }

                // Both arguments are reduced to text, so node-sets are searched by their
                // concatenated values.
                var arg0 = ToStringArgument(args[0]);
                var arg1 = ToStringArgument(args[1]);

                // String.IndexOf(string) uses a culture-sensitive comparison. An empty search text
                // is found at position 0.
                var result = arg0.IndexOf(arg1);

                // Found positions are made one-based and -1 is left as it is. For example,
                // indexof('hello', 'l') gives 2 + 1 = 3, and a missing text gives -1.
                if (result > -1)
                {
                    result += 1;
                }

                return result;
            }

            case XPathNames.MethodNames.Cfx.encodeB64:
            {
                if (args.Length != 1)
                {
                    myContext.SetErrorState($"encodeB64() function has {args.Length} arguments. It should have 1.");
                    return ErrorValues.Instance;
                }

                var arg0 = ToStringArgument(args[0]);

                // The text is encoded as UTF-8 bytes and then as Base64, so characters outside
                // ASCII take more than one byte each.
                return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(arg0));
            }

            case XPathNames.MethodNames.Cfx.decodeB64:
            {
                if (args.Length != 1)
                {
                    // Unlike most branches, an argument count error here throws instead of
                    // recording an error state.
                    throw new XPathException($"decodeB64() function takes one argument, found {args.Length}.");
                }

                var arg0 = ToStringArgument(args[0]);
                
                // Invalid Base64 text makes Convert.FromBase64String throw FormatException, which
                // is not caught here. Decoded bytes are read as UTF-8.
                return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(arg0)); 
            }

            case XPathNames.MethodNames.Cfx.value:
            {
                if (args.Length < 0 || args.Length > 1)
                {
                    myContext.SetErrorState($"value() function has {args.Length} arguments. It should have 1 at max.");
                    return ErrorValues.Instance;
                }

                // With no argument the current node's text is used; otherwise the argument is
                // turned into text. Either result is trimmed, so " 12 " gives "12".
                var arg = args.Length == 0 ? myContext.GetNodeIterator(0) : (object)ToStringArgument(args[0]);

                return ToStringArgument(arg).Trim();
            }

            case XPathNames.MethodNames.Cfx.format:
            {
                if (args.Length < 0 || args.Length > 3)
                {
                    myContext.SetErrorState($"format() function has {args.Length} arguments. It should have 3 at max.");
                    return ErrorValues.Instance;
                }

                // Reducing an iterator to text consumes it, so a clone is kept. That way the parse
                // test below and the fallback branch each read the full node-set.
                var firstArgument = args[0] is XPathNodeIterator nodeIterator ? nodeIterator.Clone() : args[0];

                object dateTime;
                // A number passes straight through as a double, with no parsing.
                if (args[0] is double)
                {
                    dateTime = (double)args[0];
                }
                else if (!double.TryParse(ToStringArgument(firstArgument is XPathNodeIterator numberIterator ? numberIterator.Clone() : firstArgument), NumberStyles.Any, CultureInfo.InvariantCulture, out _)
                         && TryToDateTime(args[0], out var dateTimeCore, out var error))
                {
                    dateTime = dateTimeCore;
                }
                else
                {
                    // Fallback path: blank text yields no value and an empty result; otherwise the
                    // text is parsed as a number and then as a date, both with the invariant
                    // culture.
                    var stringDate = ToStringArgument(firstArgument);
                    
                    if (string.IsNullOrEmpty(stringDate.Trim()))
                    {
                        dateTime = null;
                    }
                    else if (double.TryParse(stringDate, NumberStyles.Any, CultureInfo.InvariantCulture, out var valDouble))
                    {
                        dateTime = valDouble;
                    }
                    else if (DateTime.TryParse(stringDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out var valDateTime))
                    {
                        dateTime = valDateTime;
                    }
                    else
                    {
                        myContext.SetErrorState($"format() function failed to parse {stringDate} as double or DateTime.");
                        return ErrorValues.Instance;
                    }
                }

                var formatString = myContext.MatchesRootContractContext() ? "TODO" : ToStringArgument(args[1]);

                // Without a third argument, culture stays null and ToString formats with the
                // thread's current culture. With a name such as 'de-DE', 12.5 and "0.00" give
                // "12,50" instead of "12.50".
                CultureInfo cultureInfo = null;
                if (args.Length == 3)
                {
                    var cultureName = myContext.MatchesRootContractContext() ? "TODO" : ToStringArgument(args[2]);
                    try
                    {
                        // GetCultureInfo throws for unknown names; the catch turns that into a
                        // recorded error.
                        cultureInfo = CultureInfo.GetCultureInfo(cultureName);
                    }
                    catch
                    {
                        myContext.SetErrorState($"format() function failed to parse {cultureName} as a valid locale identifier.");
                        return ErrorValues.Instance;
                    }
                }

                // The result depends on which kind of value was found above. A blank first
                // argument reaches the final return and gives an empty string.
                if (dateTime is double time)
                {
                    return cultureInfo == null
                        ? time.ToString(formatString)
                        : time.ToString(formatString, cultureInfo);
                }

                if (dateTime is DateTime dateTimeValue)
                {
                    return cultureInfo == null
                        ? dateTimeValue.ToString(formatString)
                        : dateTimeValue.ToString(formatString, cultureInfo);
                }

                return string.Empty;
            }

            case XPathNames.MethodNames.Cfx.downloadB64:
            {
                if (args.Length < 1 && args.Length > 2)
                {
                    myContext.SetErrorState($"downloadB64() function has {args.Length} arguments. It should have 2 at max.");
                    return ErrorValues.Instance;
                }

                var input = ToStringArgument(args[0]);
                
                // An empty location returns null without any download.
                if (string.IsNullOrEmpty(input))
                {
                    return null;
                }

                bool ignoreErrors;
                if (args.Length > 1)
                {
                    if (!(args[1] is bool))
                    {
                        myContext.SetErrorState("The function expects the second argument of type bool.");
                        return ErrorValues.Instance;
                    }

                    ignoreErrors = (bool) args[1];
                }
                else
                {
                    ignoreErrors = false;
                }

                // In the root contract context nothing is fetched; the location text itself is
                // Base64-encoded and returned.
                if (myContext.MatchesRootContractContext())
                {
                    return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(input));
                }

                // DownloadBytes throws on failure unless errors are ignored, in which case it
                // returns null and the function gives an empty string.
                var content = DownloadBytes(input, ignoreErrors);
                
                return content != null 
                    ? Convert.ToBase64String(content) 
                    : string.Empty;
            }

            case XPathNames.MethodNames.Cfx.download:
            {
                if (args.Length < 1 && args.Length > 2)
                {
                    myContext.SetErrorState($"download() function has {args.Length} arguments. It should have 2 at max.");
                    return ErrorValues.Instance;
                }

                var input = ToStringArgument(args[0]);
                
                if (string.IsNullOrEmpty(input))
                {
                    return null;
                }

                bool ignoreErrors;
                if (args.Length > 1)
                {
                    if (!(args[1] is bool))
                    {
                        myContext.SetErrorState("The function expects the second argument of type bool.");
                        return ErrorValues.Instance;
                    }

                    ignoreErrors = (bool) args[1];
                }
                else
                {
                    ignoreErrors = false;
                }

                // Returns the Base64 of the location text in the root contract context, as
                // downloadB64 does, and does not decode it.
                if (myContext.MatchesRootContractContext())
                {
                    return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(input));
                }

                var content = DownloadBytes(input, ignoreErrors);
                
                // The downloaded bytes are read as UTF-8 text.
                return content != null 
                    ? System.Text.Encoding.UTF8.GetString(content) 
                    : string.Empty;
            }

            case XPathNames.MethodNames.Cfx.label:
            {
                if (args.Length != 1)
                {
                    myContext.SetErrorState($"label() function has {args.Length} arguments. It should have 1.");
                    return ErrorValues.Instance;
                }

                var input = ToStringArgument(args[0]);
                
                // In the root contract context the fixed text is returned before any lookup,
                // whatever the argument is.
                if (myContext.MatchesRootContractContext())
                {
                    return "editor";
                }

                string result;

                // A missing label or a failed lookup gives fixed message text as the result, not
                // an error state, so the output still renders.
                if (string.IsNullOrEmpty(input))
                {
                    result = "Label not set";
                }
                else if (!myContext.GetBindingContext().TryResolveLabelTranslation(input, out var v))
                {
                    result = "Label not found";
                }
                else
                {
                    result = v;
                }

                return result;
            }

            case XPathNames.MethodNames.Cfx.lower:
            {
                if (args.Length != 1)
                {
                    myContext.SetErrorState($"lower() function has {args.Length} arguments. It should have 1.");
                    return ErrorValues.Instance;
                }

                // ToLower with no culture argument uses the thread's current culture.
                return ToStringArgument(args[0]).ToLower();
            }

            case XPathNames.MethodNames.Cfx.upper:
            {
                if (args.Length != 1)
                {
                    myContext.SetErrorState($"upper() function has {args.Length} arguments. It should have 1.");
                    return ErrorValues.Instance;
                }

                // ToUpper, like lower(), uses the thread's current culture.
                return ToStringArgument(args[0]).ToUpper();
            }

            case XPathNames.MethodNames.Cfx.ison:
            {
                if (args.Length != 1)
                {
                    myContext.SetErrorState($"ison() function has {args.Length} arguments. It should have 1.");
                    return ErrorValues.Instance;
                }

                // Text is compared after lowercasing, so "TRUE", "True" and "1" give true. A
                // boolean argument turns into "True" and also counts. Anything else, including
                // text with spaces around it, gives false.
                var arg = ToStringArgument(args[0]).ToLower();

                if (arg.Equals("true") || arg.Equals("1"))
                {
                    return true;
                }

                return false;
            }

            case XPathNames.MethodNames.Cfx.dateTime:
            {
                if (args.Length > 1)
                {
                    myContext.SetErrorState("The date function has more than 1 argument.");
                    return ErrorValues.Instance;
                }

                // No argument, or an empty value, leaves error null, so the call yields a dateTime
                // element with an empty value. Only a real parse or shape failure records an
                // error.
                string error = null;
                if (args.Length == 0 || !TryToDateTime(args[0], out var dateTimeVal, out error))
                {
                    if (error != null)
                    {
                        myContext.SetErrorState("Error during parsing of the date argument: " + error);
                        return ErrorValues.Instance;
                    }

                    return new NavigatorResult(CreateDateTimeElement(null).CreateNavigator());
                }

                return new NavigatorResult(CreateDateTimeElement(dateTimeVal).CreateNavigator());
            }

            case XPathNames.MethodNames.Cfx.now:
            {
                if (args.Length != 0)
                {
                    myContext.SetErrorState($"Function '{GetName()}' has wrong number of arguments: {args.Length}.");
                    return ErrorValues.Instance;
                }

                // DateTime.Now is local time. Its milliseconds are usually non-zero, so the value
                // normally carries the .fff part added by FormatDateTime.
                return new NavigatorResult(CreateDateTimeElement(DateTime.Now).CreateNavigator());
            }

            case XPathNames.MethodNames.Cfx.AddDays:
            {
                if (args.Length != 2)
                {
                    myContext.SetErrorState($"Function '{GetName()}' has wrong number of arguments: {args.Length}.");
                    return ErrorValues.Instance;
                }

                // Only a failure with a message stops the call. An empty node-set or empty text
                // leaves the default DateTime in place, and the days are added to that.
                if (!TryToDateTime(args[0], out var resultDateTime, out var error) && error != null)
                {
                    myContext.SetErrorState($"Function '{GetName()}' error during parsing of an argument: {error}");
                    return ErrorValues.Instance;
                }

                // The amount can be a number, numeric text or a node-set whose text parses as a
                // number; booleans give the "Wrong argument format" message.
                if (!TryToDouble(args[1], out var numDays, out error))
                {
                    if (error != null)
                    {
                        myContext.SetErrorState($"Function '{GetName()}' error during parsing of an argument: {error}");
                    }
                    else
                    {
                        myContext.SetErrorState($"Function '{GetName()}' couldn't parse the second argument");
                    }

                    return ErrorValues.Instance;
                }

                // Fractional amounts count, so 1.5 adds 36 hours. A result outside the DateTime
                // range makes AddDays throw.
                resultDateTime = resultDateTime.AddDays(numDays);

                return new NavigatorResult(CreateDateTimeElement(resultDateTime).CreateNavigator());
            }

            case XPathNames.MethodNames.Cfx.AddMonths:
            {
                if (args.Length != 2)
                {
                    myContext.SetErrorState($"Function '{GetName()}' has wrong number of arguments: {args.Length}.");
                    return ErrorValues.Instance;
                }

                if (!TryToDateTime(args[0], out var resultDateTime, out var error) && error != null)
                {
                    myContext.SetErrorState($"Error during parsing of the first argument: {error}");
                    return ErrorValues.Instance;
                }

                if (!TryToDouble(args[1], out var numMonths, out error))
                {
                    if (error != null)
                    {
                        myContext.SetErrorState($"Function '{GetName()}' error during parsing of an argument: {error}");
                    }
                    else
                    {
                        myContext.SetErrorState($"Function '{GetName()}' couldn't parse the second argument");
                    }

                    return ErrorValues.Instance;
                }

                // Months are cut toward zero, so 2.9 adds 2. AddMonths keeps the day within the
                // target month, so day 31 becomes the last day of a shorter month.
                resultDateTime = resultDateTime.AddMonths((int) numMonths);

                return new NavigatorResult(CreateDateTimeElement(resultDateTime).CreateNavigator());
            }

            case XPathNames.MethodNames.Cfx.AddYears:
            {
                if (args.Length != 2)
                {
                    myContext.SetErrorState($"Function '{GetName()}' has wrong number of arguments: {args.Length}.");
                    return ErrorValues.Instance;
                }

                if (!TryToDateTime(args[0], out var resultDateTime, out var error) && error != null)
                {
                    myContext.SetErrorState("Error during parsing of the first argument.");
                    return ErrorValues.Instance;
                }

                if (!TryToDouble(args[1], out var numYears, out error))
                {
                    if (error != null)
                    {
                        myContext.SetErrorState($"Function '{GetName()}' error during parsing of an argument: {error}");
                    }
                    else
                    {
                        myContext.SetErrorState($"Function '{GetName()}' couldn't parse the second argument");
                    }

                    return ErrorValues.Instance;
                }

                // Years are cut toward zero in the same way as months.
                resultDateTime = resultDateTime.AddYears((int)numYears);

                return new NavigatorResult(CreateDateTimeElement(resultDateTime).CreateNavigator());
            }

            case XPathNames.MethodNames.Cfx.year:
            {
                if (args.Length != 1)
                {
                    myContext.SetErrorState($"Function '{GetName()}' has wrong number of arguments: {args.Length}.");
                    return ErrorValues.Instance;
                }

                // The first argument is read by TryToDateTime, so a dateTime element from now() or
                // AddDays() is accepted. An empty input has no message and yields the default
                // DateTime's year, which is 1.
                if (!TryToDateTime(args[0], out var parsedDateTime, out var error) && error != null)
                {
                    myContext.SetErrorState($"Error during parsing of the first argument: {error}");
                    return ErrorValues.Instance;
                }
                
                return parsedDateTime.Year;
            }

            case XPathNames.MethodNames.Cfx.month:
            {
                if (args.Length != 1)
                {
                    myContext.SetErrorState($"Function '{GetName()}' has wrong number of arguments: {args.Length}.");
                    return ErrorValues.Instance;
                }

                // Same parse rule as year(): an empty input yields the default DateTime's month,
                // which is 1.
                if (!TryToDateTime(args[0], out var parsedDateTime, out var error) && error != null)
                {
                    myContext.SetErrorState($"Error during parsing of the first argument: {error}");
                    return ErrorValues.Instance;
                }

                return parsedDateTime.Month;
            }

            case XPathNames.MethodNames.Cfx.day:
            {
                if (args.Length != 1)
                {
                    myContext.SetErrorState($"Function '{GetName()}' has wrong number of arguments: {args.Length}.");
                    return ErrorValues.Instance;
                }

                // Same parse rule: an empty input yields the default DateTime's day, which is 1.
                if (!TryToDateTime(args[0], out var parsedDateTime, out var error) && error != null)
                {
                    myContext.SetErrorState($"Error during parsing of the first argument: {error}");
                    return ErrorValues.Instance;
                }

                return parsedDateTime.Day;
            }

            case XPathNames.MethodNames.Cfx.hour:
            {
                if (args.Length != 1)
                {
                    myContext.SetErrorState($"Function '{GetName()}' has wrong number of arguments: {args.Length}.");
                    return ErrorValues.Instance;
                }

                // Same parse rule: an empty input yields hour 0. Text with no time part parses as
                // midnight, which also gives 0.
                if (!TryToDateTime(args[0], out var parsedDateTime, out var error) && error != null)
                {
                    myContext.SetErrorState($"Error during parsing of the first argument: {error}");
                    return ErrorValues.Instance;
                }

                return parsedDateTime.Hour;
            }

            case XPathNames.MethodNames.Cfx.minute:
            {
                if (args.Length != 1)
                {
                    myContext.SetErrorState($"Function '{GetName()}' has wrong number of arguments: {args.Length}.");
                    return ErrorValues.Instance;
                }

                // Same parse rule as the other component functions; an empty input yields 0.
                if (!TryToDateTime(args[0], out var parsedDateTime, out var error) && error != null)
                {
                    myContext.SetErrorState($"Error during parsing of the first argument: {error}");
                    return ErrorValues.Instance;
                }

                return parsedDateTime.Minute;
            }

            case XPathNames.MethodNames.Cfx.second:
            {
                if (args.Length != 1)
                {
                    myContext.SetErrorState($"Function '{GetName()}' has wrong number of arguments: {args.Length}.");
                    return ErrorValues.Instance;
                }

                // Same parse rule; an empty input yields 0.
                if (!TryToDateTime(args[0], out var parsedDateTime, out var error) && error != null)
                {
                    myContext.SetErrorState($"Error during parsing of the first argument: {error}");
                    return ErrorValues.Instance;
                }

                return parsedDateTime.Second;
            }

            case XPathNames.MethodNames.Cfx.millisecond:
            {
                if (args.Length != 1)
                {
                    myContext.SetErrorState($"Function '{GetName()}' has wrong number of arguments: {args.Length}.");
                    return ErrorValues.Instance;
                }

                // Only values carrying fractional seconds, such as the .fff form written by
                // FormatDateTime, give a non-zero result here.
                if (!TryToDateTime(args[0], out var parsedDateTime, out var error) && error != null)
                {
                    myContext.SetErrorState($"Error during parsing of the first argument: {error}");
                    return ErrorValues.Instance;
                }

                return parsedDateTime.Millisecond;
            }

            case XPathNames.MethodNames.Cfx.replace:
            {
                if (args.Length != 3)
                {
                    myContext.SetErrorState($"replace() function has {args.Length} arguments, it should have 3 arguments.");
                    return ErrorValues.Instance;
                }

                // All three arguments are reduced to text, so node-set arguments contribute their
                // concatenated values.
                var input = ToStringArgument(args[0]);
                var pattern = ToStringArgument(args[1]);
                var replacement = ToStringArgument(args[2]);

                // The pattern uses .NET regular expression syntax, and the replacement may refer
                // to groups such as $1. For example, replace('a1b22', '[0-9]+', '#') gives "a#b#".
                // A malformed pattern throws, and this branch does not catch it.
                return System.Text.RegularExpressions.Regex.Replace(input, pattern, replacement);
            }

            case XPathNames.MethodNames.Cfx.absolute:
            {
                if (args.Length != 1)
                {
                    myContext.SetErrorState("The absolute value function should have 1 argument.");
                    return ErrorValues.Instance;
                }

                var input = ToStringArgument(args[0]);

                // NumberStyles.Any with the invariant culture accepts signs, thousands separators,
                // exponents, currency symbols and parentheses, so "(5)" parses as -5 and returns
                // 5.
                if (!decimal.TryParse(input, NumberStyles.Any, CultureInfo.InvariantCulture, out var decimalVal))
                {
                    myContext.SetErrorState("Error during parsing of the argument of value " + input + " to a number.");
                    return ErrorValues.Instance;
                }

                // The result is a decimal, not a double; "-3.5" gives 3.5.
                return Math.Abs(decimalVal);
            }

            case XPathNames.MethodNames.Cfx.round:
            {
                if (args.Length != 2)
                {
                    myContext.SetErrorState("The round function should have 2 arguments.");
                    return ErrorValues.Instance;
                }

                object number = args[0];
                
                // A double argument is kept as it is; infinities are returned at once. Other
                // arguments are parsed from their text with the invariant culture.
                if (number is double)
                {
                    if (double.IsInfinity((double)args[0]))
                    {
                        return args[0];
                    }
                }
                else
                {
                    var input = ToStringArgument(args[0]);

                    if (!double.TryParse(input, NumberStyles.Any, CultureInfo.InvariantCulture, out var doubleVal))
                    {
                        myContext.SetErrorState("Error during parsing of the first argument of value " + input + " to a number.");
                        return ErrorValues.Instance;
                    }

                    number = doubleVal;
                }

                // The precision is parsed from text, so 2 (text "2") passes but 2.5 (text "2.5")
                // fails. Math.Round accepts only 0 to 15 digits and throws for other values.
                var precision = ToStringArgument(args[1]);
                if (!int.TryParse(precision, out var precisionVal))
                {
                    myContext.SetErrorState("Error during parsing of the second argument of value " + precision + " to an integer and assigning it to precision.");
                    return ErrorValues.Instance;
                }

                // Both calls round half to even: 2.5 gives 2, 3.5 gives 4, and 0.125 to 2 digits
                // gives 0.12.
                return precisionVal == 0 
                    ? Math.Round((double)number)
                    : Math.Round((double)number, precisionVal, MidpointRounding.ToEven);
            }

            case XPathNames.MethodNames.Cfx.iif:
            {
                if (args.Length != 3)
                {
                    myContext.SetErrorState($"iif() function has {args.Length} arguments, it should have 3 arguments.");
                    return ErrorValues.Instance;
                }

                // The condition must be an XPath boolean, such as the result of a comparison; the
                // text "true" is refused.
                if (!(args[0] is bool))
                {
                    myContext.SetErrorState("iif() function expects the first argument of type bool.");
                    return ErrorValues.Instance;
                }

                var boolValue = (bool) args[0];
                object valueTrue = args[1], valueFalse = args[2];

                // Both branch values were evaluated before the call; this only chooses which one
                // to return.
                return boolValue ? valueTrue : valueFalse;
            }

            case XPathNames.MethodNames.Cfx.asList:
            {
                if (args.Length != 1)
                {
                    myContext.SetErrorState($"asList() function has {args.Length} arguments, it should have 1 argument.");
                    return ErrorValues.Instance;
                }

                if (!(args[0] is XPathNodeIterator xpathIterator))
                {
                    myContext.SetErrorState("asList error during parsing/convertion of the given argument to a list.");
                    return ErrorValues.Instance;
                }

                var outputElements = new List<XmlElement>();

                // Each node's qualified name is taken, not its value, so elements a and b give str
                // items 'a' and 'b'. Text nodes have an empty name and give empty items.
                while (xpathIterator.MoveNext())
                {
                    XPathNavigator current = xpathIterator.Current;
                    outputElements.Add(CreateStringElement(current.Name, true));
                }

                return new NodeSetResult(outputElements.Select(t => t.CreateNavigator()).ToList());
            }

            case XPathNames.MethodNames.Cfx.skip:
            {
                if (args.Length != 2)
                {
                    myContext.SetErrorState($"skip() function has {args.Length} arguments, it should have 2.");
                    return ErrorValues.Instance;
                }

                if (!(args[0] is XPathNodeIterator originalSequence))
                {
                    myContext.SetErrorState("skip error during parsing of the first argument.");
                    return ErrorValues.Instance;
                }

                if (!(args[1] is double))
                {
                    myContext.SetErrorState("skip error during parsing of the second argument as integer.");
                    return ErrorValues.Instance;
                }

                // The count is cut toward zero. In the root contract context it is set to 0, so
                // every node is kept.
                int skipCount = (int)(double)args[1];
                if (myContext.MatchesRootContractContext())
                {
                    skipCount = 0;
                }

                var outputElements = new List<XPathNavigator>();
                var cnt = 0;

                while (originalSequence.MoveNext())
                {
                    // Keeps nodes whose zero-based position is at least the count. For five nodes
                    // and count 2, nodes three to five are returned; a count of zero or below
                    // keeps all nodes.
                    if (cnt > skipCount-1)
                    {
                        // Current is reused as the iterator moves, so each kept node is cloned to
                        // keep its own position.
                        var c = originalSequence.Current.Clone();
                        outputElements.Add(c);
                    }

                    cnt++;
                }

                return new NodeSetResult(outputElements);
            }

            case XPathNames.MethodNames.Cfx.take:
            {
                if (args.Length != 2)
                {
                    myContext.SetErrorState($"take() function has {args.Length} arguments, it should have 2.");
                    return ErrorValues.Instance;
                }

                if (!(args[0] is XPathNodeIterator originalSequence))
                {
                    myContext.SetErrorState("take error during parsing of the first argument.");
                    return ErrorValues.Instance;
                }

                if (!(args[1] is double))
                {
                    myContext.SetErrorState("take error during parsing of the second argument as integer.");
                    return ErrorValues.Instance;
                }

                // In the root contract context the limit is lifted, so every node is returned.
                int takeCount = (int)(double)args[1];
                if (myContext.MatchesRootContractContext())
                {
                    takeCount = int.MaxValue;
                }

                var outputElements = new List<XPathNavigator>();
                var cnt = 0;

                while (originalSequence.MoveNext())
                {
                    // Keeps the first count nodes; for five nodes and count 2 the first two are
                    // returned. The loop still walks to the end of the sequence.
                    if (cnt < takeCount)
                    {
                        var c = originalSequence.Current.Clone();
                        outputElements.Add(c);
                    }

                    cnt++;
                }

                return new NodeSetResult(outputElements);
            }

            case XPathNames.MethodNames.Cfx.nodeIndex:
            {
                if (args.Length != 2)
                {
                    myContext.SetErrorState($"Function has {args.Length} arguments, it should have 2.");
                    return ErrorValues.Instance;
                }

                if (!(args[0] is XPathNodeIterator nodesList))
                {
                    myContext.SetErrorState("Error during parsing of the first argument.");
                    return ErrorValues.Instance;
                }

                if (!(args[1] is XPathNodeIterator searchedNode))
                {
                    myContext.SetErrorState("Error during parsing of the second argument.");
                    return ErrorValues.Instance;
                }

                // Only the first node of the second argument is searched for; an empty second
                // argument gives -1.
                if (!searchedNode.MoveNext())
                {
                    return -1;
                }

                var cnt = 1; //XPath indexing starts from 1

                while (nodesList.MoveNext())
                {
                    // Nodes are matched by comparing their underlying objects, so a node with
                    // equal content but a different identity does not match.
                    if (nodesList.Current.UnderlyingObject == searchedNode.Current.UnderlyingObject)
                    {
                        return cnt;
                    }

                    cnt++;
                }

                return -1;
            }

            case XPathNames.MethodNames.Cfx.gs1:
            {
                if (args.Length == 0)
                {
                    throw new XPathException("Function " + XPathNames.MethodNames.Cfx.gs1 + " has been called with 0 arguments");
                }
                // A fresh document holds the gs1Data element; each argument adds one gs1Element
                // child, in argument order.
                var doc = new XmlDocument();

                var el = doc.CreateElement(XPathNames.SimpleTypeElementNames.gs1Data.LocalName, XPathNames.SimpleTypeElementNames.gs1Data.NamespaceName);

                foreach (var arg in args)
                {
                    if (!(arg is XPathNodeIterator it))
                    {
                        throw new XPathException("Function has been called with unsupported argument value");
                    }

                    // Only the first node of each node-set is used, so each argument is expected
                    // to be one gs1element result.
                    it.MoveNext();

                    var nav = it.Current;

                    // Only gs1Element nodes in the expected namespace are accepted; anything else
                    // throws.
                    if( nav == null || nav.NamespaceURI != XPathNames.SimpleTypeElementNames.gs1Element.NamespaceName || nav.LocalName != XPathNames.SimpleTypeElementNames.gs1Element.LocalName )
                    {
                        throw new XPathException("Function has been called with unsupported argument value");
                    }

                    var child = doc.CreateElement(XPathNames.SimpleTypeElementNames.gs1Element.LocalName, XPathNames.SimpleTypeElementNames.gs1Element.NamespaceName);

                    // The identifier, value and control-character flag attributes are copied one
                    // by one. XPathNavigator.GetAttribute gives an empty string for an attribute
                    // that is absent.
                    var identifier = nav.GetAttribute(XPathNames.SimpleTypeElementNames._identifier.LocalName, XPathNames.SimpleTypeElementNames._identifier.NamespaceName);
                    child.SetAttribute(XPathNames.SimpleTypeElementNames._identifier.LocalName, XPathNames.SimpleTypeElementNames._identifier.NamespaceName, identifier);

                    var value = nav.GetAttribute(XPathNames.SimpleTypeElementNames._value.LocalName, XPathNames.SimpleTypeElementNames._value.NamespaceName);
                    child.SetAttribute(XPathNames.SimpleTypeElementNames._value.LocalName, XPathNames.SimpleTypeElementNames._value.NamespaceName, value);

                    var generate = nav.GetAttribute(XPathNames.SimpleTypeElementNames._generateControlCharacter.LocalName, XPathNames.SimpleTypeElementNames._generateControlCharacter.NamespaceName);
                    child.SetAttribute(XPathNames.SimpleTypeElementNames._generateControlCharacter.LocalName, XPathNames.SimpleTypeElementNames._generateControlCharacter.NamespaceName, generate);

                    el.AppendChild(child);
                }

                return new NavigatorResult(el.CreateNavigator());
            }

            case XPathNames.MethodNames.Cfx.gs1element:
            {
                if (args.Length < 2)
                {
                    throw new XPathException("Function " + XPathNames.MethodNames.Cfx.gs1element + " has been called with less that 2 arguments");
                }

                // Identifier and value must already be XPath strings; node-sets and numbers throw
                // instead of being turned into text.
                if (!(args[0] is string identifier))
                {
                    throw new XPathException("Function " + XPathNames.MethodNames.Cfx.gs1element + " has been called with unsupported first argument value");
                }

                if (!(args[1] is string value))
                {
                    throw new XPathException("Function " + XPathNames.MethodNames.Cfx.gs1element + " has been called with unsupported second argument value");
                }

                bool generateControlCharacter = false;

                if (args.Length == 3)
                {
                    if (!(args[2] is bool))
                    {
                        throw new XPathException("Function " + XPathNames.MethodNames.Cfx.gs1element + " has been called with unsupported third argument value");
                    }
                    generateControlCharacter = (bool)args[2];
                }

                var doc = new XmlDocument();

                var el = doc.CreateElement(XPathNames.SimpleTypeElementNames.gs1Element.LocalName, XPathNames.SimpleTypeElementNames.gs1Element.NamespaceName);
                el.SetAttribute(XPathNames.SimpleTypeElementNames._identifier.LocalName, XPathNames.SimpleTypeElementNames._identifier.NamespaceName, identifier);
                el.SetAttribute(XPathNames.SimpleTypeElementNames._value.LocalName, XPathNames.SimpleTypeElementNames._value.NamespaceName, value);
                // The flag is stored as bool.ToString(), which is "True" or "False". gs1print
                // reads it back with bool.TryParse, which ignores case.
                el.SetAttribute(XPathNames.SimpleTypeElementNames._generateControlCharacter.LocalName, XPathNames.SimpleTypeElementNames._generateControlCharacter.NamespaceName, generateControlCharacter.ToString());
                // Unlike in gs1, the element becomes the document root, as in the other element
                // helpers.
                doc.AppendChild(el);
                return new NavigatorResult(el.CreateNavigator());
            }

            case XPathNames.MethodNames.Cfx.gs1print:
            {
                if (args.Length == 0)
                {
                    throw new XPathException("Function " + XPathNames.MethodNames.Cfx.gs1print + " has been called with 0 arguments");
                }

                // Collects each identifier, value and flag in argument order; its ToNavigator
                // result is returned as the function value.
                var gs1 = new GroupedAttributeBuilder();

                foreach (var arg in args)
                {
                    if (!(arg is XPathNodeIterator it))
                    {
                        throw new XPathException("Function has been called with unsupported argument value");
                    }

                    // As in gs1, only the first node of each argument is read, and it must be a
                    // gs1Element in the expected namespace.
                    it.MoveNext();

                    var nav = it.Current;

                    if (nav == null || nav.NamespaceURI != XPathNames.SimpleTypeElementNames.gs1Element.NamespaceName || nav.LocalName != XPathNames.SimpleTypeElementNames.gs1Element.LocalName)
                    {
                        throw new XPathException("Function has been called with unsupported argument value");
                    }

                    var identifier = nav.GetAttribute(XPathNames.SimpleTypeElementNames._identifier.LocalName, XPathNames.SimpleTypeElementNames._identifier.NamespaceName);
                    var value = nav.GetAttribute(XPathNames.SimpleTypeElementNames._value.LocalName, XPathNames.SimpleTypeElementNames._value.NamespaceName);
                    var generateControlCharacter = nav.GetAttribute(XPathNames.SimpleTypeElementNames._generateControlCharacter.LocalName, XPathNames.SimpleTypeElementNames._generateControlCharacter.NamespaceName);

                    if( identifier == null || value == null || generateControlCharacter == null )
                    {
                        throw new XPathException("Function has been called with unsupported argument value");
                    }

                    // The flag text must parse as a boolean; "True" and "False" written by
                    // gs1element both do.
                    if( !bool.TryParse(generateControlCharacter, out bool generateControlChar) )
                    {
                        throw new XPathException("Function has been called with unsupported argument value");
                    }

                    gs1.AddElement(identifier, value, generateControlChar);
                }

                return gs1.ToNavigator();
            }

            default:
                // Reached by any registered name that has no case above; the call records an error
                // rather than throwing.
                myContext.SetErrorState(GetName() + "() function is currently unsupported.");
                return ErrorValues.Instance;
        }
    }

    /// <summary>
    /// Turns one argument into text: node-sets become their concatenated node values; doubles use
    /// the invariant culture, so 1.5 is always "1.5"; other values use ToString, so booleans become
    /// "True" or "False".
    /// </summary>
    private string ToStringArgument(object arg)
    {

        if (arg is XPathNodeIterator nodeIterator)
        {
            // The pattern variable is typed XPathNodeIterator, so this call picks the iterator
            // overload rather than calling this method again.
            return ToStringArgument(nodeIterator);
        }

        if (arg is double)
        {
            return ((double)arg).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        return arg.ToString();
    }

    /// <summary>
    /// Tries to convert passed parameter to double.
    /// </summary>
    /// <param name="arg">Argument.</param>
    /// <param name="result">The result of conversion.</param>
    /// <param name="error">Error text. Is null if there is no error and a string with non-empty text if there is an error.</param>
    /// <returns>True if the arg was successfully converted to double value, otherwise false.</returns>
    private bool TryToDouble(object arg, out double result, out string error)
    {
        // Node-set and string arguments are parsed with NumberStyles.Any and the invariant
        // culture. An empty node-set gives empty text, which fails with the "not a number"
        // message.
        error = null;
        if (arg is XPathNodeIterator iterator)
        {
            if (!double.TryParse(ToStringArgument(iterator), NumberStyles.Any, CultureInfo.InvariantCulture, out result))
            {
                error = "The node value is not a number.";
                return false;
            }
            return true;
        }
        
        if (arg is double)
        {
            result = (double)arg;
            return true;
        }

        if (arg is string)
        {
            if (!double.TryParse((string)arg, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
            {
                error = "The node value is not a number.";
                return false;
            }
            return true;
        }

        // Any other kind, such as a boolean, fails with a different message and result 0.
        error = "Wrong argument format";
        result = 0;
        return false;
    }

    /// <summary>
    /// Moves the iterator to its end, so a second call on the same iterator gives an empty string;
    /// callers that need the nodes again pass a clone. Values are joined with no separator: nodes
    /// "a" and "b" give "ab".
    /// </summary>
    private string ToStringArgument(XPathNodeIterator arg)
    {
        var result = new System.Text.StringBuilder();
        while (arg.MoveNext())
        {
            XPathNavigator current = arg.Current;
            result.Append(current.Value);
        }
        return result.ToString();
    }

    /// <summary>
    /// Tries to convert passed parameter to DateTime.
    /// </summary>
    /// <param name="arg">Argument, must be of type XPathNodeIterator or string.</param>
    /// <param name="result">The result of conversion.</param>
    /// <param name="error">Error text. Is null if there is no error and a string with non-empty text if there is an error.</param>
    /// <returns>True if the arg was successfully converted to DateTime value, otherwise false.</returns>
    private bool TryToDateTime(object arg, out DateTime result, out string error)
    {
        // Failure with a null error means "no value" (an empty node-set or empty text). Callers
        // use that to tell an absent date from an invalid one.
        result = default;
        error = null;
        string value;

        if (arg is XPathNodeIterator iterator)
        {
            if (iterator.Count == 0)
            {
                return false;
            }

            // More than one node is refused with a message. Count is read before MoveNext, so
            // exactly one node is accepted.
            if (iterator.Count > 1)
            {
                error = "Unsupported expression.";
                return false;
            }

            iterator.MoveNext();

            // The cast needs a navigator over an XmlDocument, whose navigators expose their
            // XmlNode. Nodes built by this class meet that.
            var node = ((IHasXmlNode)iterator.Current).GetNode();

            if (node is XmlAttribute attr)
            {
                value = attr.Value;
            }
            else if (node is XmlElement el)
            {
                // A dateTime element built by CreateDateTimeElement is read from its value
                // attribute. That lets date results chain, as in AddDays(now(), 1). Other elements
                // supply their inner text; attributes supply their value; any other node kind is
                // refused.
                if (el.LocalName.Equals(XPathNames.SimpleTypeElementNames.dateTime.LocalName) && el.NamespaceURI.Equals(XPathNames.SimpleTypeElementNames.dateTime.NamespaceName))
                {
                    value = el.GetAttribute(XPathNames.SimpleTypeElementNames._value.LocalName, XPathNames.SimpleTypeElementNames._value.NamespaceName);
                }
                else
                {
                    value = el.InnerText;
                }
            }
            else
            {
                error = "Unsupported expression.";
                return false;
            }
        }
        else if (arg is string)
        {
            value = (string)arg;
        }
        else
        {
            error = "Unsupported expression.";
            return false;
        }

        if (String.IsNullOrEmpty(value))
        {
            return false;
        }

        // Parsing uses the invariant culture, so the yyyy-MM-dd and yyyy-MM-ddTHH:mm:ss(.fff)
        // forms written by FormatDateTime read back unchanged.
        if (!DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var valueD))
        {
            error = $"The value \"{value}\" cannot be parsed to DateTime.";
            return false;
        }

        result = valueD;

        return true;
    } 
   
    /// <summary>
    /// Builds a standalone document whose root is the nothing element, and returns that element.
    /// </summary>
    internal static XmlElement CreateEmptyElement()
    {
        var doc = new XmlDocument();

        var el = doc.CreateElement(XPathNames.SimpleTypeElementNames.nothing.LocalName, XPathNames.SimpleTypeElementNames.nothing.NamespaceName);

        doc.AppendChild(el);

        return el;
    }

    /// <summary>
    /// Each call creates its own document with the str element as its root. The text is stored both
    /// in the value attribute and as inner text, so readers of either see the same string.
    /// </summary>
    internal static XmlElement CreateStringElement(string v, bool isListItem)
    {
        var doc = new XmlDocument();

        var el = doc.CreateElement(XPathNames.SimpleTypeElementNames.str.LocalName, XPathNames.SimpleTypeElementNames.str.NamespaceName);
        doc.AppendChild(el);

        el.SetAttribute(XPathNames.SimpleTypeElementNames._value.LocalName, XPathNames.SimpleTypeElementNames._value.NamespaceName, v);

        // List items get an extra attribute set to "true"; splitTokens and asList create their
        // items this way.
        if (isListItem)
        {
            el.SetAttribute(XPathNames.SimpleTypeElementNames._isListItem.LocalName, XPathNames.SimpleTypeElementNames._value.NamespaceName, "true");
        }

        el.InnerText = v;

        return el;
    }

    /// <summary>
    /// A null argument produces a dateTime element whose value attribute is empty; TryToDateTime
    /// then treats it as no value.
    /// </summary>
    private XmlElement CreateDateTimeElement(DateTime? v)
    {
        var doc = new XmlDocument();

        var el = doc.CreateElement(XPathNames.SimpleTypeElementNames.dateTime.LocalName, XPathNames.SimpleTypeElementNames.dateTime.NamespaceName);
        doc.AppendChild(el);

        var value = v == null ? string.Empty : FormatDateTime(v.Value);

        el.SetAttribute(XPathNames.SimpleTypeElementNames._value.LocalName, XPathNames.SimpleTypeElementNames._value.NamespaceName, value);

        return el;
    }

    /// <summary>
    /// Picks the shortest of three invariant forms. A time of 00:00:00.000 prints only the date;
    /// 13:05:00 with 0 ms adds the time; 250 ms also adds ".250".
    /// </summary>
    private string FormatDateTime(DateTime x)
    {
        if (x.Millisecond == 0)
        {
            if (x.Hour == 0 && x.Minute == 0 && x.Second == 0)
            {
                return x.ToString(@"yyyy-MM-dd", CultureInfo.InvariantCulture);
            }

            return x.ToString(@"yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        }

        return x.ToString(@"yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Fetches the bytes through Downloader. On failure it returns null when errors are ignored;
    /// otherwise it throws WebException carrying the error text.
    /// </summary>
    private byte[] DownloadBytes(string url, bool ignoreErrors)
    {
        byte[] content;
        string error;
        if (!Downloader.TryDownloadFileAsBytes(url, out content, out error))
        {
            if (ignoreErrors)
            {
                return null;
            }

            throw new WebException(error);
        }

        return content;
    }
}
