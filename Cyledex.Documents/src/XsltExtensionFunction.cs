/*
 * Implements custom XPath extension functions for XSLT. Each instance is bound to one function
 * name, argument-count bounds and XPath types, and Invoke picks a branch by comparing that name
 * against resource strings. Branches convert their arguments through the shared helpers
 * ArgumentTypeToString, TryParseDouble and TryParseDateTime. They return a string, number or
 * boolean, or a node set built from elements that each live in a fresh XmlDocument
 * (CreateStringElement, newDateTimeElement). Several branches first check _owner.cki() and, when
 * it is true, return a fixed placeholder instead of doing the real work. Reading a node-set
 * argument moves its iterator to the end, so a second read of the same iterator sees no nodes.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Net;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

using Cyledex.Xml.XPath;
using Cyledex.Xml;

using System.Linq;

/// <summary>
/// IXsltContextFunction needs the four properties below plus Invoke. The properties only report
/// what the constructor was given, and Invoke checks argument counts again in each branch on its
/// own.
/// </summary>
internal sealed class XsltExtensionFunction : IXsltContextFunction
{
    /// <summary>
    /// Processing context this function was created for. Branches use it for the cki() placeholder
    /// checks and, in the label branch, for ckh(). Most other branches instead cast the xsltContext
    /// passed to Invoke.
    /// </summary>
    ProcessingContext _owner;
    /// <summary>
    /// Holds the caller's array reference as is; ArgTypes hands back that same array.
    /// </summary>
    XPathResultType[] _argTypes;
    XPathResultType _returnType;
    string _functionName;
    /// <summary>
    /// Stored without validation; nothing here checks that _minargs is at most _maxargs.
    /// </summary>
    int _minargs, _maxargs;


    /// <summary>
    /// Only stores its parameters. Which branch Invoke runs is fixed by functionName at this point.
    /// </summary>
    public XsltExtensionFunction(ProcessingContext owner, string functionName, int minargs, int maxargs, XPathResultType[] argTypes, XPathResultType returnType)
    {
        _owner = owner;
        _functionName = functionName;
        _minargs = minargs;
        _maxargs = maxargs;
        _argTypes = argTypes;
        _returnType = returnType;
    }


    public int Minargs
    {
        get { return _minargs; }
    }

    public int Maxargs
    {
        get { return _maxargs; }
    }

    public XPathResultType[] ArgTypes
    {
        get { return _argTypes; }
    }

    public XPathResultType ReturnType
    {
        get { return _returnType; }
    }

    /// <summary>
    /// The case guards are tested from top to bottom, and each one calls ResourceStrings.hwa on
    /// every call. The first guard equal to _functionName wins. If no guard matches, control
    /// reaches the throw after the switch. Branches that cast xsltContext to ProcessingContext
    /// throw InvalidCastException when it is any other XsltContext.
    /// </summary>
    public object Invoke(XsltContext xsltContext, object[] args, XPathNavigator docContext)
    {
        switch (_functionName)
        {
            // Returns the first argument that has content, or the last argument when none does.
            case string name when name == ResourceStrings.hwa(1626100954):
                {
                    // returns the first argument that is neither an empty string nor an empty node set
                    if (args.Length < 2)
                    {
                        // At least two arguments are required, even though the loop below would
                        // work with one.
                        throw new XPathExecutionException(string.Format(ResourceStrings.hwa(1626099809)));
                    }
                    // Only an empty string or an empty node set is skipped. A number or boolean
                    // always counts as present, so ("", 0) returns the double 0. The value is
                    // returned unchanged: a node set comes back as the same iterator, not a copy.
                    for (int i = 0; i < args.Length; i++)
                    {
                        var arg = args[i];
                        if ((arg is string && arg.Equals(String.Empty)) ||
                             (arg is XPathNodeIterator && ((XPathNodeIterator)arg).Count == 0))
                        {
                            continue;
                        }
                        else
                        {
                            return arg;
                        }
                    }
                    // Reached only when every argument was empty. For ("", empty node set) this
                    // returns that empty node set.
                    return args[args.Length - 1];
                }
            // Takes an optional level. Level 0 means the current context; any other level is
            // looked up in the template processing context.
            case string name when name == ResourceStrings.hwa(1626100924):
                {
                    // returns the current context, or the data context at the specified level
                    if (args.Length > 1)
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626099753), _functionName, args.Length, _functionName));
                    }
                    // With no argument the level stays 0, so the branch returns the current
                    // context below.
                    int level = 0;
                    if (args.Length != 0)
                    {
                        double levelValue;
                        string parseError;
                        // TryParseDouble also succeeds for empty or whitespace text, with a result
                        // of 0. An empty node set or "" therefore means level 0, not an error.
                        if (!TryParseDouble(args[0], out levelValue, out parseError))
                        {
                            throw new XPathExecutionException(
                                ResourceStrings.hwa(1626099887) + _functionName + ResourceStrings.hwa(1626099902) + parseError);
                        }
                        // The cast truncates toward zero: 2.9 becomes 2 and -1.5 becomes -1.
                        // Negative levels are passed on to TryGetDataContext unchanged.
                        level = (int)levelValue;
                    }
                    if (level == 0)
                    {
                        // Level 0 is answered from ckj() on the XSLT context and does not depend
                        // on cki().
                        return ((ProcessingContext)xsltContext).ckj();
                    }
                    // When cki() is true, the data contexts are not consulted. The result is a
                    // navigator over a new element that is never appended to its document.
                    if (_owner.cki())
                    {
                        return new XPathNavigatorWrapper(new XmlDocument().CreateElement(ResourceStrings.hwa(1626099853)).CreateNavigator());
                    }
                    XmlNode[] dataContextNodes;
                    // An unknown level is an error whose message carries the function name and the
                    // level.
                    if (!((ProcessingContext)xsltContext).ckh().TemplateProcessingContext.TryGetDataContext(level, out dataContextNodes))
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626099843), _functionName, level));
                    }
                    // Each data-context node gets its own navigator, and the list of them is
                    // passed to xe.
                    return new xe(dataContextNodes.Select(node => node.CreateNavigator()).ToList());
                }
            // Returns the 1-based position of the current element within the collection on top of
            // the stack, or -1 when there is no such position.
            case string name when name == ResourceStrings.hwa(1626100864):
                {
                    // While cki() is true the result is always 1, and this check comes before the
                    // argument check, so extra arguments are accepted then.
                    if (_owner.cki())
                    {
                        return 1;
                    }
                    if (args.Length != 0)
                    {
                        throw new XPathExecutionException(
                            ResourceStrings.hwa(1626099887) + _functionName + ResourceStrings.hwa(1626099994));
                    }

                    // With an empty stack there is no enclosing collection, so the answer is -1
                    // rather than an error.
                    if (((ProcessingContext)xsltContext).ckh().TemplateProcessingContext.CurrentlyProcessingGroupOrListElementResultingCollectionStack.Count == 0)
                    {
                        return -1;
                    }

                    // Peek reads the innermost collection, the one pushed last, without removing
                    // it.
                    var _selfElementCollection = ((ProcessingContext)xsltContext).ckh().TemplateProcessingContext.CurrentlyProcessingGroupOrListElementResultingCollectionStack.Peek();
                    if (_selfElementCollection == null)
                    {
                        return -1;
                    }

                    // The current node of ckj() must wrap an XmlElement; text, attribute or other
                    // nodes give -1.
                    var selfElement = ((ProcessingContext)xsltContext).ckj().Current.UnderlyingObject as XmlElement;
                    if (selfElement == null)
                    {
                        return -1;
                    }

                    // IndexOf compares references and returns -1 when the element is not in the
                    // collection, so the result is then 0, not -1. An element at index 2 gives 3.
                    // ToList copies the collection on every call, so the cost grows with the
                    // collection size.
                    return _selfElementCollection.ToList().IndexOf(selfElement) + 1; //The function should return the position of the context node in the containing repeated element
                }
            // Returns the collection on top of the stack as a node set.
            case string name when name == ResourceStrings.hwa(1626101100):
                {
                    if (_owner.cki())
                    {
                        // While cki() is true this returns the current context from ckj() before
                        // any argument is checked.
                        return ((ProcessingContext)xsltContext).ckj();
                    }

                    if (args.Length != 0)
                    {
                        throw new XPathExecutionException(
                            ResourceStrings.hwa(1626099887) + _functionName + ResourceStrings.hwa(1626099994));
                    }

                    // An empty stack raises a plain Exception. Code that catches only
                    // XPathExecutionException does not handle it.
                    if (((ProcessingContext)xsltContext).ckh().TemplateProcessingContext.CurrentlyProcessingGroupOrListElementResultingCollectionStack.Count == 0)
                    {
                        throw new Exception(ResourceStrings.hwa(1626099887) + _functionName + ResourceStrings.hwa(1626100223));
                    }

                    var currentElementCollection = ((ProcessingContext)xsltContext).ckh().TemplateProcessingContext.CurrentlyProcessingGroupOrListElementResultingCollectionStack.Peek();
                    //returns a node-set that contains the elements of the currently processed repeated element
                    if (currentElementCollection == null ||
                        currentElementCollection.Length == 0)
                    {
                        // A null or empty top collection yields alc.pks instead of an empty xe.
                        return alc.pks;
                    }
                    // Each element gets its own navigator, in collection order.
                    return new xe(currentElementCollection.Select(e => e.CreateNavigator()).ToList());
                }
            // Returns the root element of the named data source wrapped in XPathNavigatorWrapper.
            case string name when name == ResourceStrings.hwa(1626101082):
                {
                    // returns the root of the specified data source; w/o a name returns the default data source root
                    if (args.Length > 1)
                    {
                        throw new XPathExecutionException(string.Format(ResourceStrings.hwa(1626100258), args.Length));
                    }
                    // A missing argument, a null and an empty string all give string.Empty. A
                    // non-null argument must be a string: a number or node set fails the cast with
                    // InvalidCastException.
                    var dataSourceName = args.Length == 0 || args[0] == null || (string)args[0] == string.Empty ?
                        string.Empty : (string)args[0];
                    return new XPathNavigatorWrapper(((ProcessingContext)xsltContext).ckh().GetDataSourceRootXmlElement(dataSourceName).CreateNavigator());
                }
            // Returns the collection produced by the last processed group element as a node set.
            case string name when name == ResourceStrings.hwa(1626101210):
                {
                    // While cki() is true the result is alc.pks, regardless of the arguments.
                    if (_owner.cki())
                    {
                        return alc.pks;
                    }
                    if (args.Length != 0)
                    {
                        throw new XPathExecutionException(
                            ResourceStrings.hwa(1626099887) + _functionName + ResourceStrings.hwa(1626099994));
                    }

                    // A null collection raises a plain Exception, so the null test further down
                    // only ever meets a non-null value. An empty collection still yields alc.pks.
                    if (((ProcessingContext)xsltContext).ckh().TemplateProcessingContext.LastProcessedGroupElementResultingCollection == null)
                    {
                        throw new Exception(ResourceStrings.hwa(1626099887) + _functionName + ResourceStrings.hwa(1626100603));
                    }

                    var lastTemplateElementCollection = ((ProcessingContext)xsltContext).ckh().TemplateProcessingContext.LastProcessedGroupElementResultingCollection;
                    //returns a node-set that contains the elements of the last processed group element
                    if (lastTemplateElementCollection == null ||
                        lastTemplateElementCollection.Length == 0)
                    {
                        return alc.pks;
                    }
                    return new xe(lastTemplateElementCollection.Select(e => e.CreateNavigator()).ToList());
                }
            // Looks up a variable element by name. An unknown name gives alc.pks, not an error.
            case string name when name == ResourceStrings.hwa(1626101168):
                {
                    // returns the value of the variable element by the specified name
                    if (args.Length != 1)
                    {
                        throw new XPathExecutionException(string.Format(ResourceStrings.hwa(1626100652), args.Length));
                    }
                    // A node-set argument becomes the concatenated text of all its nodes. A name
                    // split across two nodes is therefore looked up as one joined string.
                    var varElementName = ArgumentTypeToString(args[0]);
                    if (!((ProcessingContext)xsltContext).ckh().TemplateProcessingContext.TryGetVarElementValue(varElementName, out var varElementValue))
                    {
                        return alc.pks;
                    }
                    // A string value is not an IEnumerable<XmlNode>, so it falls through and is
                    // returned as is. A node collection becomes one navigator per node.
                    if (varElementValue is IEnumerable<XmlNode> varElementCollection)
                    {
                        return new xe(varElementCollection.Select(node => node.CreateNavigator()).ToList()); //the value is in a collection
                    }
                    return varElementValue; //the value is a simple context
                }
            // Turns a decimal character code into a one-character string.
            case string name when name == ResourceStrings.hwa(1626269734):
                {
                    // returns the character that corresponds to the specified decimal value of the character's code
                    if (args.Length != 1)
                    {
                        throw new XPathExecutionException(string.Format(ResourceStrings.hwa(1626098768), args.Length));
                    }
                    string code = ArgumentTypeToString(args[0]);
                    sbyte byteCode;
                    // sbyte.TryParse with default options accepts only whole numbers from -128 to
                    // 127 in the current culture. "65" gives "A"; "200" and "65.0" both fail and
                    // raise the error below.
                    if (!sbyte.TryParse(code, out byteCode))
                    {
                        throw new XPathExecutionException(
                            string.Format(string.Format(ResourceStrings.hwa(1626098898), code)));
                    }
                    return new string((char) byteCode, 1);
                }
            // Joins the string values of a node set. The optional second argument separates nodes,
            // and the optional third replaces it before the last node.
            case string name when name == ResourceStrings.hwa(1626101032):
                {
                    // (<nodeset>, <optional separator for all nodes, empty by default>, <optional separator for last node>) -
                    // converts the nodeset to a string where every node follows every other node, and the
                    // optional last separator is used in place of the string separator
                    if (args.Length < 1 || args.Length > 3)
                    {
                        throw new XPathExecutionException(string.Format(ResourceStrings.hwa(1626099013), args.Length));
                    }

                    // The argument types are checked before any node is read, so a bad separator
                    // fails without consuming the iterator.
                    if (!(args[0] is XPathNodeIterator))
                    {
                        throw new XPathExecutionException(string.Format(ResourceStrings.hwa(1626099212)));
                    }

                    if (args.Length > 1 && !(args[1] is string))
                    {
                        throw new XPathExecutionException(string.Format(ResourceStrings.hwa(1626099373)));
                    }

                    if (args.Length == 3 && !(args[2] is string))
                    {
                        throw new XPathExecutionException(string.Format(ResourceStrings.hwa(1626099535)));
                    }

                    List<string> values = new List<string>();
                    var ni = (XPathNodeIterator)args[0];
                    XPathNavigator navigator;
                    // Reading the values moves the iterator to its end.
                    while (ni.MoveNext())
                    {
                        navigator = ni.Current;
                        values.Add(navigator.Value);
                    }

                    var separator = args.Length > 1 ? (string)args[1] : string.Empty;
                    // Without a third argument the last separator is the ordinary one, so the join
                    // is uniform.
                    var lastSeparator = args.Length < 3 ? separator : (string)args[2];
                    string resultstr = string.Empty;
                    // For nodes a, b and c with ", " and " and ", the result is "a, b and c". Two
                    // nodes give "a and b", because index 1 is already the last. One node gives
                    // "a", and an empty node set gives "".
                    for (var i = 0; i < values.Count; i++)
                    {
                        if (i > 0)
                        {
                            if (i == values.Count - 1)
                            {
                                resultstr += lastSeparator;
                            }
                            else
                            {
                                resultstr += separator;
                            }
                        }
                        resultstr += values[i];
                    }
                    return resultstr;
                }
            // Splits text into a node set of string elements. The arguments are the text, a
            // boolean that drops empty entries, and one or more delimiters.
            case string name when name == ResourceStrings.hwa(1626101332):
                // At least three arguments are needed, so there is always one delimiter or more.
                if (args.Length < 3)
                {
                    throw new XPathExecutionException(
                        string.Format(ResourceStrings.hwa(1626099474), args.Length));
                }
                // The flag must already be an XPath boolean. A number or the text "true" is
                // rejected.
                if (!(args[1] is bool))
                {
                    throw new XPathExecutionException(
                        string.Format(ResourceStrings.hwa(1626097878)));
                }
                string textToSplit = ArgumentTypeToString(args[0]);
                bool removeEmptyEntries = (bool)args[1];
                // Every argument from index 2 on is a delimiter, so the array holds args.Length -
                // 2 entries.
                string[] delimeters = new string[args.Length - 2];
                for (int i = 2; i < args.Length; i++)
                {
                    // A delimiter given as a node set or number is rejected with its argument
                    // index, not converted.
                    if (!(args[i] is string))
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626098032), i));
                    }
                    delimeters[i - 2] = ArgumentTypeToString(args[i]);
                }
                // "a,,b" split on "," gives "a", "" and "b" when empty entries are kept, and "a"
                // and "b" when they are dropped. Empty text gives one empty element or none. Every
                // piece becomes a list-item string element in its own document.
                return new xe(textToSplit
                        .Split(delimeters, removeEmptyEntries ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None)
                        .Select(s => CreateStringElement(s, true))
                        .Select(navigator => navigator.CreateNavigator())
                        .ToList());
            // Returns a 1-based position for the first occurrence, or -1 when the token is absent.
            case string name when name == ResourceStrings.hwa(1626101046):
                //checks if the specified token is an infix of the string
                //and returns the 1-based position of the token from the start of the string
                if (args.Length != 2)
                {
                    throw new XPathExecutionException(
                        string.Format(ResourceStrings.hwa(1626097944), args.Length));
                }

                var baseStr = ArgumentTypeToString(args[0]);
                var delimeter = ArgumentTypeToString(args[1]);
                // string.IndexOf(string) compares using the current culture. An empty token is
                // found at 0.
                int pos = baseStr.IndexOf(delimeter);
                if (pos > -1)
                {
                    // Only a hit is shifted by one. Searching "ll" in "hello" finds index 2 and
                    // returns 3, while a miss stays -1. The result is an int, not an XPath double.
                    pos++;
                }
                return pos;
            // Returns the base64 text of the argument's UTF-8 bytes.
            case string name when name == ResourceStrings.hwa(1626101144):
                {
                    //returns the text encoded as base64 binary
                    if (args.Length != 1)
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626098234), args.Length));
                    }
                    var textToEncode = ArgumentTypeToString(args[0]);
                    // UnicodeEncoding.UTF8 is the plain UTF-8 encoding reached through a derived
                    // class. "é" is two bytes and encodes to "w6k=".
                    return Convert.ToBase64String(
                        UnicodeEncoding.UTF8.GetBytes(textToEncode)); //convert text to base 64, but keep multi-byte characters
                }
            // Returns the argument's text with leading and trailing whitespace removed.
            case string name when name == ResourceStrings.hwa(1626295783):
                {
                    // returns the trimmed text of the argument, or of the context when called without arguments
                    if (args.Length < 0 || args.Length > 1)
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626098529), args.Length));
                    }
                    // Without an argument, the value of ckj() is passed to ArgumentTypeToString,
                    // so its text depends on that value's runtime type. With an argument, the text
                    // is formed here and ArgumentTypeToString then returns it unchanged.
                    object testValue = (args.Length == 0 ? (object)((ProcessingContext)xsltContext).ckj() : ArgumentTypeToString(args[0]));

                    return (ArgumentTypeToString(testValue)).Trim();
                }
            // Formats a number or date with a .NET format string and an optional culture name.
            // Empty input gives an empty string.
            case string name when name == ResourceStrings.hwa(1626321808):
                {
                    // format(<date or number>, <formatstring>, <optional culture> ) - returns a formatted version of the passed value
                    //                        args[2] - 3 argument is the desired culture specification of the date/time, if not present the default culture is used  (System)   
                    if (args.Length < 0 || args.Length > 3)
                    {
                        throw new XPathExecutionException(
                        string.Format(ResourceStrings.hwa(1626098686), args.Length));
                    }

                    // The value is always read, and the format string is read unless cki() is
                    // true. Callers must pass both, whatever the count check allows.
                    var nav = args[0] as XPathNodeIterator; //args[0] is an xmlElement

                    // A clone is kept because reading a node set moves it to its end. The number
                    // test below reads a second clone and the date test reads the original, so
                    // arg1 still holds every node for the text fallback.
                    var arg1 = (nav != null ? nav.Clone() : args[0]);

                    if (args[0] is double) //args[0] is a number
                    {
                        arg1 = (double)args[0];
                    }
                    else if (!double.TryParse(ArgumentTypeToString(nav != null ? nav.Clone() : args[0]), NumberStyles.Any, CultureInfo.InvariantCulture, out _)
                             && TryParseDateTime(args[0], out DateTime valueDate, out string errMess)) //args[0] is a DateTime
                    {
                        arg1 = valueDate;
                    }
                    else //args[0] is a string and has to be converted to either number or DateTime
                    {
                        // This fallback also handles any date text the first attempt could not
                        // read, and numbers given as a node set, whose clone is unread.
                        var text = ArgumentTypeToString(arg1);
                        if (string.IsNullOrEmpty(text.Trim()))
                        {
                            // Blank input becomes null, which falls past both type checks and
                            // returns String.Empty.
                            arg1 = null;
                        }
                        else if (double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out double valueDouble)) //args[0] is a number
                        {
                            arg1 = valueDouble;
                        }
                        else if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dt)) //args[0] is a DateTime
                        {
                            arg1 = dt;
                        }
                        else
                        {
                            // Text that is neither a number nor an invariant-culture date,
                            // including "True" from a boolean, raises a plain Exception.
                            throw new Exception(string.Format(ResourceStrings.hwa(1626096806), text));
                        }
                    }
                    // While cki() is true, a fixed format string from resources replaces the
                    // caller's.
                    var infStr = _owner.cki() ? ResourceStrings.hwa(1626096968)
                                    : (ArgumentTypeToString(args[1]));
                    CultureInfo cf = null;
                    if (args.Length == 3)
                    {
                        var culture = _owner.cki() ? ResourceStrings.hwa(1626096991)
                                                : ArgumentTypeToString(args[2]);
                        try
                        {
                            // GetCultureInfo throws for an unknown culture name; the catch turns
                            // that into an XPathExecutionException that names the culture.
                            cf = CultureInfo.GetCultureInfo(culture);
                        }
                        catch
                        {
                            throw new XPathExecutionException(string.Format(ResourceStrings.hwa(1626096982), culture));
                        }
                    }
                    // Without a culture argument ToString uses the current culture. 1234.5 with
                    // "0.00" gives "1234.50" under the invariant culture and "1234,50" with
                    // "de-DE".
                    if (arg1 is double)
                    {
                        if (cf == null)
                        {
                            return ((double)arg1).ToString(infStr);
                        }
                        return ((double)arg1).ToString(infStr, cf);
                    }
                    if (arg1 is DateTime)
                    {
                        if (cf == null)
                        {
                            return ((DateTime)arg1).ToString(infStr);
                        }
                        return ((DateTime)arg1).ToString(infStr, cf);
                    }
                    return String.Empty; //args[0] is null
                }
            // Downloads the resource at the given URI and returns its bytes as base64. The
            // optional boolean turns download errors into an empty result.
            case string name when name == ResourceStrings.hwa(1626100996):
                {
                    // (<uri>, <return empty on error>) - returns the content downloaded from the uri as a base64 string
                    if (args.Length < 1 || args.Length > 2)
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626097141), args.Length));
                    }
                    var arg1 = ArgumentTypeToString(args[0]);
                    // An empty or missing address gives null before anything is downloaded.
                    if (string.IsNullOrEmpty(arg1))
                    {
                        return null;
                    }

                    bool copyOriginalOnError = false;
                    if (args.Length > 1)
                    {
                        // The flag must be an XPath boolean; any other type raises a plain
                        // Exception.
                        if (!(args[1] is bool))
                        {
                            throw new Exception(ResourceStrings.hwa(1626097333));
                        }
                        copyOriginalOnError = (bool) args[1];
                    }

                    // While cki() is true nothing is downloaded, and the result is the base64 of
                    // the address text itself.
                    if (_owner.cki())
                    {
                        //do not try to download external data while mapping data
                        return Convert.ToBase64String(
                                UnicodeEncoding.UTF8.GetBytes(arg1)); //convert text to base 64, but keep multi-byte characters
                    }

                    var sourceBytes = GetBase64DocBytes(arg1, copyOriginalOnError);
                    // A null from GetBase64DocBytes appears only when the flag is set and the
                    // download failed; it becomes an empty string.
                    return sourceBytes != null ? Convert.ToBase64String(sourceBytes) : string.Empty;
                }
            // Like the base64 download branch, but the downloaded bytes are decoded as UTF-8 text.
            case string name when name == ResourceStrings.hwa(1626101473):
                {
                    // (<uri>, <return empty on error>) - returns the content downloaded from the uri as text
                    if (args.Length < 1 || args.Length > 2)
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626097448), args.Length));
                    }
                    var arg1 = ArgumentTypeToString(args[0]);
                    if (string.IsNullOrEmpty(arg1))
                    {
                        return null;
                    }

                    bool copyOriginalOnError = false;
                    if (args.Length > 1)
                    {
                        if (!(args[1] is bool))
                        {
                            throw new Exception(ResourceStrings.hwa(1626097333));
                        }
                        copyOriginalOnError = (bool)args[1];
                    }

                    // Under cki() this branch also returns the base64 of the address text, just as
                    // the base64 branch does, not the address as plain text.
                    if (_owner.cki())
                    {
                        //do not try to download external data while mapping data
                        return Convert.ToBase64String(
                                UnicodeEncoding.UTF8.GetBytes(arg1)); //convert text to base 64, but keep multi-byte characters
                    }

                    var sourceBytes = GetBase64DocBytes(arg1, copyOriginalOnError);
                    // The bytes are decoded as UTF-8 whatever encoding the resource declares, and
                    // invalid sequences become replacement characters.
                    return sourceBytes != null ? UnicodeEncoding.UTF8.GetString(sourceBytes) : string.Empty;
                }
            // Translates a label through the ckh() of _owner, not of the XSLT context.
            case string name when name == ResourceStrings.hwa(1626299262):
                {
                    // returns the translation of the specified label
                    if (args.Length != 1)
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626095868), args.Length));
                    }

                    var label = ArgumentTypeToString(args[0]);

                    // The checks run in this order: cki() gives a fixed resource; an empty label
                    // gives a second one; a found translation that is null gives a third; a found
                    // translation is returned as is; a missing translation gives a fourth
                    // resource.
                    return _owner.cki() ? ResourceStrings.hwa(1626095979) :
                        (string.IsNullOrEmpty(label) ? ResourceStrings.hwa(1626288582) :
                            (_owner.ckh().TryProvideLabelTranslation(label, out string translatedLabel) == true ?
                                (translatedLabel == null ? ResourceStrings.hwa(1626095942) : translatedLabel) :
                                ResourceStrings.hwa(1626095996)));
                }
            case string name when name == ResourceStrings.hwa(1626101465):
                {
                    if (args.Length != 1)
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626095915), args.Length));
                    }

                    // ToLower and ToUpper below follow the current culture's casing rules.
                    return ArgumentTypeToString(args[0]).ToLower();
                }
            case string name when name == ResourceStrings.hwa(1626101416):
                {
                    if (args.Length != 1)
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626096039), args.Length));
                    }

                    return ArgumentTypeToString(args[0]).ToUpper();
                }
            // Converts text to a boolean by comparing it, after lowercasing, with two resource
            // strings. Any other text, including "", gives false.
            case string name when name == ResourceStrings.hwa(1626101431):
                {
                    if (args.Length != 1)
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626096163), args.Length));
                    }

                    var boolAsString = ArgumentTypeToString(args[0]).ToLower();
                    // The first resource compared here is the same value CreateStringElement
                    // writes as the list-item marker.
                    if (boolAsString.Equals(ResourceStrings.hwa(1626225615)) || boolAsString.Equals(ResourceStrings.hwa(1626270029)))
                    {
                        return true;
                    }
                    return false;
                }
            // Builds a dateTime element from an optional date argument.
            case string name when name == ResourceStrings.hwa(1626101281):
                {
                    // returns a date time element from the supplied date time value
                    if (args.Length > 1)
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626096319)));
                    }
                    DateTime v;
                    string errorMessage = null;
                    // A missing argument, an empty node set or empty text all leave errorMessage
                    // null. They give an element with an empty value instead of an error.
                    if (args.Length == 0 || !TryParseDateTime(args[0], out v, out errorMessage))
                    {
                        // Only a real failure, such as unparseable text or more than one node,
                        // sets a message, and that raises an Exception.
                        if (errorMessage != null)
                        {
                            throw new Exception(string.Format(ResourceStrings.hwa(1626096430), errorMessage));
                        }
                        return new XPathNavigatorWrapper(newDateTimeElement(null).CreateNavigator());
                    }
                    return new XPathNavigatorWrapper(newDateTimeElement(v).CreateNavigator());
                }
            case string name when name == ResourceStrings.hwa(1626101382):
                {
                    // returns the current date and time
                    if (args.Length != 0)
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626096391), _functionName, args.Length));
                    }
                    // DateTime.Now is local time. Its non-zero milliseconds usually select the
                    // first serialization format in serializeDateTime.
                    return new XPathNavigatorWrapper(newDateTimeElement(DateTime.Now).CreateNavigator());
                }
            // Adds a possibly fractional number of days to a date and returns a new dateTime
            // element.
            case string name when name == ResourceStrings.hwa(1626101107):
                {
                    // (<date>, <amount of days to add>) - returns a new date with the amount of days added to the object date
                    if (args.Length != 2)
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626096391), _functionName, args.Length));
                    }
                    DateTime d;
                    string s;
                    // When the date is missing or empty, no message is set and d stays the default
                    // DateTime (DateTime.MinValue). The days are then added to that value.
                    if (!TryParseDateTime(args[0], out d, out s))
                    {
                        if (s != null)
                        {
                            throw new Exception(string.Format(ResourceStrings.hwa(1626096628), _functionName, s));
                        }
                    }

                    double days;
                    // An empty day count parses as 0, so the date comes back unchanged.
                    if (!TryParseDouble(args[1], out days, out s))
                    {
                        if (s != null)
                        {
                            throw new Exception(string.Format(ResourceStrings.hwa(1626096628), _functionName, s));
                        }

                        throw new Exception(string.Format(ResourceStrings.hwa(1626096575), _functionName));
                    }
                    // AddDays keeps fractions: 1.5 adds 36 hours. A result beyond the DateTime
                    // range throws ArgumentOutOfRangeException.
                    d = d.AddDays(days);
                    return new XPathNavigatorWrapper(newDateTimeElement(d).CreateNavigator());
                }
            case string name when name == ResourceStrings.hwa(1626101608):
                {
                    // (<date>, <amount of months to add>) - returns a new date with the amount of months added to the object date
                    if (args.Length != 2)
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626096391), _functionName, args.Length));
                    }
                    DateTime d;
                    string s;
                    if (!TryParseDateTime(args[0], out d, out s))
                    {
                        if (s != null)
                        {
                            // This message takes only the parser's text, not the function name as
                            // in the days branch.
                            throw new Exception(string.Format(ResourceStrings.hwa(1626127470), s));
                        }
                    }

                    if (!TryParseDouble(args[1], out double _m, out s))
                    {
                        if (s != null)
                        {
                            throw new Exception(string.Format(ResourceStrings.hwa(1626096628), _functionName, s));
                        }

                        throw new Exception(string.Format(ResourceStrings.hwa(1626096575), _functionName));
                    }

                    // The count is truncated, so 2.7 adds two months. AddMonths lowers the day to
                    // the last valid day of the target month, so the 31st moves to the 30th in a
                    // 30-day month.
                    d = d.AddMonths((int)_m);
                    return new XPathNavigatorWrapper(newDateTimeElement(d).CreateNavigator());
                }
            case string name when name == ResourceStrings.hwa(1626101581):
                {
                    // (<date>, <amount of years to add>) - returns a new date with the amount of years added to the object date
                    if (args.Length != 2)
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626096391), _functionName, args.Length));
                    }
                    DateTime d;
                    string s;
                    if (!TryParseDateTime(args[0], out d, out s))
                    {
                        if (s != null)
                        {
                            throw new Exception(string.Format(ResourceStrings.hwa(1626127470), s));
                        }
                    }

                    if (!TryParseDouble(args[1], out double _y, out s))
                    {
                        if (s != null)
                        {
                            throw new Exception(string.Format(ResourceStrings.hwa(1626096628), _functionName, s));
                        }

                        throw new Exception(string.Format(ResourceStrings.hwa(1626096575), _functionName));
                    }

                    // The count is truncated like months. A leap day moved to a non-leap year
                    // becomes the 28th.
                    d = d.AddYears((int)_y);
                    return new XPathNavigatorWrapper(newDateTimeElement(d).CreateNavigator());
                }
            case string name when name == ResourceStrings.hwa(1626101344):
                {
                    // year(<date>) - returns the year part of the object's date
                    if (args.Length != 1)
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626096391), _functionName, args.Length));
                    }
                    DateTime d;
                    string s;
                    // As in the date arithmetic, a missing date is not an error. This branch and
                    // the other part branches below then return parts of DateTime.MinValue, here
                    // year 1.
                    if (!TryParseDateTime(args[0], out d, out s))
                    {
                        if (s != null)
                        {
                            throw new Exception(string.Format(ResourceStrings.hwa(1626127470), s));
                        }
                    }
                    // Each part branch returns an int rather than a double.
                    return d.Year;
                }
            case string name when name == ResourceStrings.hwa(1626101489):
                {
                    // month(<date>) - returns the month part of the object's date
                    if (args.Length != 1)
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626096391), _functionName, args.Length));
                    }
                    DateTime d;
                    string s;
                    if (!TryParseDateTime(args[0], out d, out s))
                    {
                        if (s != null)
                        {
                            throw new Exception(string.Format(ResourceStrings.hwa(1626127470), s));
                        }
                    }
                    // For a missing date this gives month 1, and the day branch gives day 1.
                    return d.Month;
                }
            case string name when name == ResourceStrings.hwa(1626101404):
                {
                    // day(<date>) - returns the day part of the object's date
                    if (args.Length != 1)
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626096391), _functionName, args.Length));
                    }
                    DateTime d;
                    string s;
                    if (!TryParseDateTime(args[0], out d, out s))
                    {
                        if (s != null)
                        {
                            throw new Exception(string.Format(ResourceStrings.hwa(1626127470), s));
                        }
                    }
                    return d.Day;
                }
            case string name when name == ResourceStrings.hwa(1626101365):
                {
                    // hour(<date>) - returns the hours part of the object's time
                    if (args.Length != 1)
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626096391), _functionName, args.Length));
                    }
                    DateTime d;
                    string s;
                    if (!TryParseDateTime(args[0], out d, out s))
                    {
                        if (s != null)
                        {
                            throw new Exception(string.Format(ResourceStrings.hwa(1626127470), s));
                        }
                    }
                    // A date parsed without a time gives hour 0, and likewise minute 0, second 0
                    // and millisecond 0 below.
                    return d.Hour;
                }
            case string name when name == ResourceStrings.hwa(1626101275):
                {
                    // minute(<date>) - returns the minutes part of the object's time
                    if (args.Length != 1)
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626096391), _functionName, args.Length));
                    }
                    DateTime d;
                    string s;
                    if (!TryParseDateTime(args[0], out d, out s))
                    {
                        if (s != null)
                        {
                            throw new Exception(string.Format(ResourceStrings.hwa(1626127470), s));
                        }
                    }
                    return d.Minute;
                }
            case string name when name == ResourceStrings.hwa(1626101486):
                {
                    // second(<date>) - returns the seconds part of the object's time
                    if (args.Length != 1)
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626096391), _functionName, args.Length));
                    }
                    DateTime d;
                    string s;
                    if (!TryParseDateTime(args[0], out d, out s))
                    {
                        if (s != null)
                        {
                            throw new Exception(string.Format(ResourceStrings.hwa(1626127470), s));
                        }
                    }
                    return d.Second;
                }
            case string name when name == ResourceStrings.hwa(1626101010):
                {
                    // returns the milliseconds part of the object's time
                    if (args.Length != 1)
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626096391), _functionName, args.Length));
                    }
                    DateTime d;
                    string s;
                    if (!TryParseDateTime(args[0], out d, out s))
                    {
                        if (s != null)
                        {
                            throw new Exception(string.Format(ResourceStrings.hwa(1626127470), s));
                        }
                    }
                    return d.Millisecond;
                }
            // Replaces every regular-expression match in the text with the replacement.
            case string name when name == ResourceStrings.hwa(1626100878):
                {
                    // (<string>, <regular expression to match>, <replacement string>) -
                    // searches for substrings matching a regular expression against the
                    // string value and replaces these substrings with a specified replacement string.
                    if (args.Length != 3)
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626127439), args.Length));
                    }

                    var str = ArgumentTypeToString(args[0]);
                    var regEx = ArgumentTypeToString(args[1]);
                    var repl = ArgumentTypeToString(args[2]);
                    // .NET regex syntax applies, and the replacement may use $1-style group
                    // references. ("a1b22", "\d+", "#") gives "a#b#". A bad pattern throws
                    // ArgumentException, and no match timeout is set.
                    return Regex.Replace(str, regEx, repl);
                }
            // Works in decimal, so the result is a decimal, not a double.
            case string name when name == ResourceStrings.hwa(1626260448):
                {
                    // abs(<value>) - returns the absolute value of the specified number
                    // example: abs(-5) = 5
                    if (args.Length != 1)
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626127712)));
                    }
                    var absStr = ArgumentTypeToString(args[0]);
                    decimal absDouble;
                    // NumberStyles.Any with the invariant culture accepts "-5", "1,000" and "(5)",
                    // which counts as -5. "1e30" is too large for decimal and fails.
                    if (!decimal.TryParse(absStr, NumberStyles.Any, CultureInfo.InvariantCulture, out absDouble))
                    {
                        throw new Exception(string.Format(ResourceStrings.hwa(1626127678), absStr));
                    }
                    return Math.Abs(absDouble);
                }
            // Rounds a decimal to the given number of places with banker's rounding.
            case string name when name == ResourceStrings.hwa(1626101262):
                {
                    // (<value>, <digitsAfterDecimalPoint>) - returns a numeric value rounded to a certain number of decimal places.
                    // example: (5.7412, 2) = 5.74
                    if (args.Length != 2)
                    {
                        throw new XPathExecutionException(
                            string.Format(ResourceStrings.hwa(1626127809)));
                    }
                    var valueStr = ArgumentTypeToString(args[0]);
                    decimal valueDecimal;
                    if (!decimal.TryParse(valueStr, NumberStyles.Any, CultureInfo.InvariantCulture, out valueDecimal))
                    {
                        throw new Exception(string.Format(ResourceStrings.hwa(1626127890), valueStr));
                    }
                    var digitsAfterDecimalPointStr = ArgumentTypeToString(args[1]);
                    int count;
                    // The places count is parsed with the current culture. A negative count, or
                    // one above 28, makes Math.Round throw ArgumentOutOfRangeException.
                    if (!int.TryParse(digitsAfterDecimalPointStr, out count))
                    {
                        throw new Exception(string.Format(ResourceStrings.hwa(1626128013), digitsAfterDecimalPointStr));
                    }
                    if (count == 0)
                    {
                        // Math.Round(decimal) also rounds halves to even: 2.5 gives 2 and 3.5
                        // gives 4.
                        return Math.Round(valueDecimal);
                    }
                    // (5.745, 2) gives 5.74, because the tie goes to the even digit 4.
                    return Math.Round(valueDecimal, count, MidpointRounding.ToEven);
                }
            case string name when name == ResourceStrings.hwa(1626101394):
                {
                    // (<bool>, <include>, <exclude>) - return include if bool is true, otherwise exclude
                    if (args.Length != 3)
                    {
                        // A wrong count here throws XPathException rather than the
                        // XPathExecutionException used by most branches.
                        throw new XPathException(
                            String.Format(ResourceStrings.hwa(1626128190), args.Length));
                    }
                    // The condition must already be an XPath boolean; a number or a non-empty node
                    // set is not coerced.
                    if (!(args[0] is bool))
                    {
                        throw new XPathExecutionException(
                            String.Format(ResourceStrings.hwa(1626128361)));
                    }
                    var booln = (bool)args[0];
                    var include = args[1];
                    var exclude = args[2];
                    // The chosen argument is returned unchanged, so a node set comes back as the
                    // same iterator it arrived as.
                    return booln ? include : exclude;
                }
            // Returns one string element per node, holding that node's qualified name.
            case string name when name == ResourceStrings.hwa(1626101445):
                {
                    // creates a collection of string elements from the names of the specified nodes
                    if (args.Length != 1)
                    {
                        throw new XPathException(
                            String.Format(ResourceStrings.hwa(1626128305), args.Length));
                    }

                    var nav = args[0] as XPathNodeIterator;
                    if (nav == null)
                    {
                        throw new XPathException(
                            String.Format(ResourceStrings.hwa(1626126458), args.Length));
                    }
                    var collection = new List<XmlElement>();
                    XPathNavigator item;
                    while (nav.MoveNext())
                    {
                        item = nav.Current;
                        // Name includes any prefix. An attribute gives its own name, and a text
                        // node gives "", which still produces an element.
                        collection.Add(CreateStringElement(item.Name, true));
                    }
                    return new xe(collection.Select(el => (XPathNavigator)el.CreateNavigator()).ToList());
                }
            // Skips a leading count of nodes and returns copies of the rest.
            case string name when name == ResourceStrings.hwa(1626101322):
                {
                    // (<list-of-elements>, <count to skip>) - returns the elements that follow the skipped ones
                    if (args.Length != 2)
                    {
                        throw new XPathException(
                            String.Format(ResourceStrings.hwa(1626126378), args.Length));
                    }

                    var nav = args[0] as XPathNodeIterator;
                    if (nav == null)
                    {
                        throw new XPathException(
                            String.Format(ResourceStrings.hwa(1626126356), args.Length));
                    }
                    if (!(args[1] is double))
                    {
                        throw new XPathException(
                            String.Format(ResourceStrings.hwa(1626126549), args.Length));
                    }
                    // Only an XPath number is accepted, and it is truncated: 2.9 skips two nodes.
                    var cutoff = (int)(double)args[1];
                    if (_owner.cki())
                    {
                        // While cki() is true nothing is skipped.
                        cutoff = 0;
                    }
                    var collection = new List<XPathNavigator>();
                    int counter = 0;
                    XPathNavigator then;
                    while (nav.MoveNext())
                    {
                        // counter > cutoff - 1 is the same as counter >= cutoff. Five nodes with a
                        // cutoff of 2 keep the third, fourth and fifth. A cutoff of 0 or less
                        // keeps all of them. The loop always reads the whole input.
                        if (counter > cutoff - 1)
                        {
                            // Current may be the same navigator object moved along by MoveNext, so
                            // each kept node is cloned to hold its position.
                            then = nav.Current.Clone();
                            collection.Add(then);
                        }
                        counter++;
                    }
                    return new xe(collection);
                }
            // Returns copies of the first count nodes.
            case string name when name == ResourceStrings.hwa(1626101343):
                {
                    // (<list-of-elements>, <count to take>) - returns the specified count of leading elements
                    if (args.Length != 2)
                    {
                        throw new XPathException(
                            String.Format(ResourceStrings.hwa(1626126488), args.Length));
                    }

                    var nav = args[0] as XPathNodeIterator;
                    if (nav == null)
                    {
                        throw new XPathException(
                            String.Format(ResourceStrings.hwa(1626126658), args.Length));
                    }
                    if (!(args[1] is double))
                    {
                        throw new XPathException(
                            String.Format(ResourceStrings.hwa(1626126595), args.Length));
                    }
                    var key = (int)(double)args[1];
                    if (_owner.cki())
                    {
                        // While cki() is true every node is kept.
                        key = int.MaxValue;
                    }
                    var collection = new List<XPathNavigator>();
                    int counter = 0;
                    XPathNavigator until;
                    while (nav.MoveNext())
                    {
                        // Five nodes with a count of 2 keep the first two. A count of 0 or less
                        // keeps none, yet the loop still reads the whole input.
                        if (counter < key)
                        {
                            until = nav.Current.Clone();
                            collection.Add(until);
                        }
                        counter++;
                    }
                    return new xe(collection);
                }
            // Finds a node in a node set by reference and returns its 1-based position, or -1.
            case string name when name == ResourceStrings.hwa(1626100907):
                {
                    // (<nodeset>, <node>) - returns the 1-based position of the node within the nodeset, or -1
                    if (args.Length != 2)
                    {
                        throw new XPathException(
                            String.Format(ResourceStrings.hwa(1626126790), args.Length));
                    }
                    var left = args[0] as XPathNodeIterator;
                    if (left == null)
                    {
                        throw new XPathException(
                            String.Format(ResourceStrings.hwa(1626126732), args.Length));
                    }
                    var right = args[1] as XPathNodeIterator;
                    if (right == null)
                    {
                        throw new XPathException(
                            String.Format(ResourceStrings.hwa(1626126921), args.Length));
                    }
                    // Only the first node of the second argument is looked up; an empty second
                    // argument gives -1 at once.
                    if (!right.MoveNext())
                    {
                        return -1;
                    }
                    var counter = 1;
                    while (left.MoveNext())
                    {
                        // The == on two object values compares references, so a match needs the
                        // same underlying node object. Equal content in another document never
                        // matches. For left (a, b, c) and right b the result is 2.
                        if (left.Current.UnderlyingObject == right.Current.UnderlyingObject)
                        {
                            return counter;
                        }
                        counter++;
                    }
                    return -1;
                }
        }

        // Raised when _functionName matches none of the guards above.
        throw new Exception(string.Format(ResourceStrings.hwa(1626127075), _functionName));
    }

    /// <summary>
    /// Converts an XPath argument to text. A node set becomes the concatenation of its node values
    /// and is left at its end. A double uses invariant formatting, so 1.5 gives "1.5" and 3 gives
    /// "3". Anything else uses ToString, so a boolean gives "True" or "False" and null throws
    /// NullReferenceException.
    /// </summary>
    private string ArgumentTypeToString(object arg)
    {
        if (arg is XPathNodeIterator)
        {
            return XPathNodeIteratorToString((XPathNodeIterator)arg);
        }
        if (arg is double)
        {
            return ((double)arg).ToString(CultureInfo.InvariantCulture);
        }
        return arg.ToString();
    }

    /// <summary>
    /// Reads an XPath argument as a double. Node sets and strings are parsed with NumberStyles.Any
    /// and the invariant culture, so "1,234.5" gives 1234.5. Empty or whitespace text succeeds with
    /// 0, which callers treat as 0 rather than missing. A double passes through. Any other type,
    /// such as a boolean, fails with the second message.
    /// </summary>
    private bool TryParseDouble(object arg, out double result, out string errorMessage)
    {
        errorMessage = null;
        if (arg is XPathNodeIterator)
        {
            var text = XPathNodeIteratorToString((XPathNodeIterator)arg);
            // When TryParse fails it sets result to 0. Blank text is therefore accepted here with
            // that 0.
            if (!double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture,
                out result) && !string.IsNullOrWhiteSpace(text))
            {
                errorMessage = ResourceStrings.hwa(1626127043);
                return false;
            }
            return true;
        }
        if (arg is double)
        {
            result = (double) arg;
            return true;
        }
        if (arg is string)
        {
            if (!double.TryParse((string)arg, NumberStyles.Any, CultureInfo.InvariantCulture,
                out result) && !string.IsNullOrWhiteSpace((string)arg))
            {
                errorMessage = ResourceStrings.hwa(1626127043);
                return false;
            }
            return true;
        }
        errorMessage = ResourceStrings.hwa(1626127035);
        result = 0;
        return false;
    }

    /// <summary>
    /// Appends each node's value in document order with no separator, so nodes "a" and "b" give
    /// "ab". The iterator is left at its end, and reading it again gives "".
    /// </summary>
    private string XPathNodeIteratorToString(XPathNodeIterator nav)
    {
        var strBuilder = new StringBuilder();
        while (nav.MoveNext())
        {
            var node = nav.Current;
            strBuilder.Append(node.Value);
        }
        return strBuilder.ToString();
    }

    /// <summary>
    /// Reads a date from a single node or a string with the invariant culture. A missing value
    /// (empty node set, empty text or an empty value attribute) returns false with a null message.
    /// Anything else that cannot be read also returns false but sets a message, and callers test
    /// that difference to choose between a default and an error.
    /// </summary>
    private bool TryParseDateTime(object arg, out DateTime result, out string errorMessage)
    {
        result = new DateTime();
        errorMessage = null;
        string resultStr;
        XPathNodeIterator nav;
        XmlElement el;

        if (arg is XPathNodeIterator)
        {
            nav = (XPathNodeIterator)arg;
            // Count is checked before MoveNext, so the single node read below is the first one.
            if (nav.Count == 0)
            {
                return false;
            }
            if (nav.Count > 1)
            {
                errorMessage = ResourceStrings.hwa(1626126992);
                return false;
            }

            nav.MoveNext();
            var navigator = nav.Current;
            // The cast needs navigators over an XmlDocument. Navigators from other stores, such as
            // XPathDocument, make it throw InvalidCastException.
            var node = ((IHasXmlNode)navigator).GetNode();
            if (node is XmlAttribute)
            {
                resultStr = ((XmlAttribute)node).Value;
            }
            else if (node is XmlElement)
            {
                el = ((IHasXmlNode)navigator).GetNode() as XmlElement;
                // An element matching XN.dste.dateTime, such as one made by newDateTimeElement,
                // gives its value attribute. Any other element gives its full inner text.
                if (el.LocalName.Equals(XN.dste.dateTime.LocalName) &&
                    el.NamespaceURI.Equals(XN.dste.dateTime.NamespaceName))
                {
                    resultStr = el.GetAttribute(XN.dste._value.LocalName, XN.dste._value.NamespaceName);
                }
                else
                {
                    resultStr = el.InnerText;
                }
            }
            else
            {
                // Text, comment and other node kinds are rejected with the same message as a
                // multi-node set.
                errorMessage = ResourceStrings.hwa(1626126992);
                return false;
            }
        }
        else
        {
            // A double or boolean argument is rejected rather than converted.
            if (arg is string)
            {
                resultStr = (string)arg;
            }
            else
            {
                errorMessage = ResourceStrings.hwa(1626126992);
                return false;
            }
        }

        if (string.IsNullOrEmpty(resultStr))
        {
            return false;
        }
        DateTime resultDate;
        // DateTimeStyles.None with the invariant culture accepts forms such as ISO 8601 text. Text
        // that cannot be parsed yields a message that includes it.
        if (!DateTime.TryParse(resultStr, CultureInfo.InvariantCulture, DateTimeStyles.None, out resultDate))
        {
            errorMessage = string.Format(ResourceStrings.hwa(1626127112), resultStr);
            return false;
        }
        result = resultDate;
        return true;
    }

    /// <summary>
    /// Builds the XN.dste.nothing element as the root of a new document of its own.
    /// </summary>
    internal static XmlElement CreateEmptyElement()
    {
        XmlDocument doc = new XmlDocument();
        XmlElement element = doc.CreateElement(XN.dste.nothing.LocalName, XN.dste.nothing.NamespaceName);
        doc.AppendChild(element);
        return element;
    }

    /// <summary>
    /// Builds a string element in a new document. The value is stored both in the value attribute
    /// and as the inner text, so attribute reads and text reads agree.
    /// </summary>
    internal static XmlElement CreateStringElement(string value, bool isListItem)
    {
        XmlDocument doc = new XmlDocument();
        XmlElement element = doc.CreateElement(XN.dste.str.LocalName, XN.dste.str.NamespaceName);
        doc.AppendChild(element);
        element.SetAttribute(XN.dste._value.LocalName, XN.dste._value.NamespaceName, value);
        if (isListItem)
        {
            // The list-item marker attribute gets the same resource string that the boolean branch
            // of Invoke accepts as true.
            element.SetAttribute(XN.dste._isListItem.LocalName, XN.dste._value.NamespaceName, ResourceStrings.hwa(1626225615));
        }
        element.InnerText = value;
        return element;
    }

    /// <summary>
    /// A null date gives an empty value attribute. TryParseDateTime reads that back as a missing
    /// date without a message, so such elements round-trip as no date.
    /// </summary>
    private XmlElement newDateTimeElement(DateTime? dateTime)
    {
        XmlDocument doc = new XmlDocument();
        XmlElement dateTimeElement = doc.CreateElement(XN.dste.dateTime.LocalName, XN.dste.dateTime.NamespaceName);
        doc.AppendChild(dateTimeElement);
        var serializedDateTime = dateTime.HasValue ? serializeDateTime(dateTime.Value) : string.Empty;
        dateTimeElement.SetAttribute(XN.dste._value.LocalName, XN.dste._value.NamespaceName, serializedDateTime);
        return dateTimeElement;
    }

    /// <summary>
    /// Picks one of three invariant formats. Non-zero milliseconds are checked first, so a time of
    /// exactly 250 ms past midnight uses the first format. Only an exact midnight uses the second.
    /// Any other time, such as 14:30:00, uses the third.
    /// </summary>
    private string serializeDateTime(DateTime dt)
    {
        //conditionally add the time part of date
        if (dt.Millisecond != 0)
        {
            return dt.ToString(ResourceStrings.hwa(1626280920), CultureInfo.InvariantCulture);
        }
        if (dt.Hour == 0 && dt.Minute == 0 && dt.Second == 0)
        {
            return dt.ToString(ResourceStrings.hwa(1626280931), CultureInfo.InvariantCulture);
        }
        return dt.ToString(ResourceStrings.hwa(1626280946), CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Downloads raw bytes; the base64 or UTF-8 conversion is done by the caller.
    /// </summary>
    private byte[] GetBase64DocBytes(string value, bool copyOriginalOnError)
    {
        try
        {
            // The Uri constructor can throw UriFormatException, which is not a WebException. It
            // therefore propagates whatever the flag says.
            var uri = new Uri(value, UriKind.RelativeOrAbsolute);
            var wc = new System.Net.WebClient();
            return wc.DownloadData(uri); //returns the bytes of the downloaded file
        }
        catch (System.Net.WebException wex)
        {
            // With the flag set, any WebException becomes null, and both download branches turn
            // that into an empty string.
            if (copyOriginalOnError)
            {
                return null;
            }
            //wrap the WebException and its inner exceptions in one with a more meaningful message
            string userMessage = string.Format(ResourceStrings.hwa(1626244284), value, wex.Message);
            Exception loopException = wex.InnerException;
            var lastMsg = wex.Message;
            // Walks the inner-exception chain and appends each message after a separator, skipping
            // one that equals the last message kept. Messages "A", "A" and "B" from the outer to
            // the innermost exception append only "B" after the first line.
            while (loopException != null)
            {
                if (!loopException.Message.Equals(lastMsg))
                {
                    userMessage += ResourceStrings.hwa(1626224765) + loopException.Message;
                    lastMsg = loopException.Message;
                }
                loopException = loopException.InnerException;
            }
            // The new WebException carries only the combined text; the original exceptions are not
            // attached as its InnerException.
            throw new System.Net.WebException(userMessage);
        }
    }
}
