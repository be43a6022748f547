using System;
using System.Text;
using OpenXmlPowerTools.HtmlToWml.CSS;

/// <summary>
/// Represents a CSS tag selector
/// </summary>
internal sealed class CssSelectorPart
{
    /// <summary>
    /// The combinator of this tag selector in relation to the previous tag selector, or null if it is unspecified.
    /// </summary>
    private CssCombinator? _combinator;
    /// <summary>
    /// The tag name of this tag selector or null.
    /// </summary>
    private string _tagName;
    /// <summary>
    /// The identifier of this tag selector or null.
    /// </summary>
    private string _id;
    /// <summary>
    /// The class of this tag selector or null.
    /// </summary>
    private string _cssClass;
    /// <summary>
    /// The attribute selector of this tag selector or null.
    /// </summary>
    private AttributeSelector _attributes;
    /// <summary>
    /// The pseudoclass of this tag selector or null.
    /// </summary>
    private string _pseudoClass;
    /// <summary>
    /// The pseudoelement of this tag selector or null.
    /// </summary>
    private FunctionCallNode _pseudoElement;
    /// <summary>
    /// The next tag selector in the selector sequence.
    /// </summary>
    private CssSelectorPart _nextSelector;

    /// <summary>
    /// Gets the combinator of this tag selector, or null if it is unspecified.
    /// </summary>
    public CssCombinator? GetCombinator()
    {
        return _combinator;
    }
    
    /// <summary>
    /// Sets the combinator of this tag selector.
    /// </summary>
    public void SetCombinator(CssCombinator? value)
    {
        _combinator = value;
    }
    /// <summary>
    /// Gets the combinator of this tag selector as a friendly name of a CSS combinator, or null if the combinator is unspecified.
    /// </summary>
    public string GetCombinatorName()
    {
        // Returns the enum member name, not the CSS symbol that ToString renders.
        if (_combinator.HasValue)
            return _combinator.ToString();
        return null;
    }
    /// <summary>
    /// Sets the combinator of this tag selector from a friendly name of a CSS combinator.
    /// </summary>
    public void ParseCombinator(string value)
    {
        // Enum.Parse is case-sensitive here and throws on a name that is not defined in
        // CssCombinator.
        _combinator = (CssCombinator)Enum.Parse(typeof(CssCombinator), value);
    }
    /// <summary>
    /// Gets the tag name of this tag selector or null.
    /// </summary>
    public string GetTagName()
    {
        return _tagName;
    }
    
    /// <summary>
    /// Sets the tag name of this tag selector.
    /// </summary>
    public void SetTagName(string value)
    {
        _tagName = value;
    }
    /// <summary>
    /// Gets the identifier of this tag selector or null.
    /// </summary>
    public string GetIdValue()
    {
        return _id;
    }
    
    /// <summary>
    /// Sets the identifier of this tag selector.
    /// </summary>
    public void SetIdValue(string value)
    {
        _id = value;
    }
    /// <summary>
    /// Gets the class of this tag selector or null.
    /// </summary>
    public string GetClassValue()
    {
        return _cssClass;
    }
    
    /// <summary>
    /// Sets the class of this tag selector.
    /// </summary>
    public void SetClassValue(string value)
    {
        _cssClass = value;
    }
    /// <summary>
    /// Gets the pseudoclass of this tag selector or null.
    /// </summary>
    public string GetPseudoClass()
    {
        return _pseudoClass;
    }
    
    /// <summary>
    /// Sets the pseudoclass of this tag selector.
    /// </summary>
    public void SetPseudoClass(string value)
    {
        _pseudoClass = value;
    }
    /// <summary>
    /// Gets the attribute selector of this tag selector or null.
    /// </summary>
    public AttributeSelector GetAttributes()
    {
        return _attributes;
    }

    /// <summary>
    /// Sets the attribute selector of this tag selector.
    /// </summary>
    public void SetAttributes(AttributeSelector value)
    {
        _attributes = value;
    }
    /// <summary>
    /// Gets the pseudoelement of this tag selector or null.
    /// </summary>
    public FunctionCallNode GetPseudoElement()
    {
        return _pseudoElement;
    }
    
    /// <summary>
    /// Sets the pseudoelement of this tag selector.
    /// </summary>
    public void SetPseudoElement(FunctionCallNode value)
    {
        _pseudoElement = value;
    }
    /// <summary>
    /// Gets the next tag selector in the selector sequence.
    /// </summary>
    public CssSelectorPart GetNextSelector()
    {
        return _nextSelector;
    }

    /// <summary>
    /// Sets the next tag selector in the selector sequence.
    /// </summary>
    public void SetNextSelector(CssSelectorPart value)
    {
        _nextSelector = value;
    }

    /// <summary>
    /// Returns a string that represents the current tag selector.
    /// </summary>
    /// <returns>A string that represents the current tag selector.</returns>
    public override string ToString()
    {
        var sb = new StringBuilder();
        // An unspecified combinator adds nothing, so a part with no combinator joins straight onto
        // the text before it.
        if (_combinator != null)
        {
            switch (_combinator.Value)
            {
                case CssCombinator.PrecededImmediatelyBy:
                    sb.Append(" + ");
                    break;
                case CssCombinator.ChildOf:
                    sb.Append(" > ");
                    break;
                case CssCombinator.PrecededBy:
                    // A tilde is the general sibling combinator in CSS text.
                    sb.Append(" ~ ");
                    break;
            }
        }
        if (_tagName != null) sb.Append(_tagName);
        if (_id != null) sb.AppendFormat("#{0}", _id);
        if (_cssClass != null) sb.AppendFormat(".{0}", _cssClass);
        // The pseudoclass is written after a colon.
        if (_pseudoClass != null) sb.AppendFormat(":{0}", _pseudoClass);
        if (_attributes != null) sb.Append(_attributes.ToString());
        if (_pseudoElement != null) sb.Append(_pseudoElement.ToString());
        // The rest of the sequence is rendered recursively, so a very long chain deepens the call
        // stack.
        if (_nextSelector != null)
        {
            // The space is added only when the next part has a tag name; a next part with its own
            // combinator gets that combinator text as well.
            if (_nextSelector.GetTagName() != null)
            {
                sb.Append(' ');
            }
            sb.Append(_nextSelector.ToString());
        }
        return sb.ToString();
    }
}
