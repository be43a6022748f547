/*
 * Holds the pieces of one simple CSS selector and links to another part through a parent
 * reference, so a chain of parts forms a full selector. Setters fill in element, id, class,
 * pseudo-class, attribute, pseudo-element and combinator independently, and ToString renders this
 * part followed recursively by its parent.
 */
using System;
using System.Text;
using OpenXmlPowerTools.HtmlToWml.CSS;

internal sealed class CssSelectorPart
{
    private CssCombinator? _combinator;
    private string _elementName;
    private string _idName;
    private string _className;
    private CssAttribSelector _attribute;
    private string _pseudoClass;
    private CssPseudoElement _pseudoElement;
    private CssSelectorPart _parent;

    public CssSelectorPart()
    {
    }

    public CssCombinator? GetCombinator() => _combinator;

    public void SetCombinator(CssCombinator? value) => _combinator = value;

    /// <summary>
    /// Returns the enum member name, not the selector symbol; null when no combinator is set.
    /// </summary>
    public string GetCombinatorText()
    {
        if (_combinator.HasValue)
        {
            return _combinator.ToString();
        }
        else
        {
            return null;
        }
    }

    public void SetCombinatorFromText(string comb)
    {
        // Enum.Parse here is case-sensitive and throws ArgumentException for text that is not a
        // member name, leaving the current combinator unchanged.
        _combinator = (CssCombinator)Enum.Parse(typeof(CssCombinator), comb);
    }

    public string GetElementName() => _elementName;

    public void SetElementName(string value) => _elementName = value;

    public string GetIdName() => _idName;

    public void SetIdName(string value) => _idName = value;

    public string GetClassName() => _className;

    public void SetClassName(string value) => _className = value;

    public string GetPseudoClass() => _pseudoClass;

    public void SetPseudoClass(string value) => _pseudoClass = value;

    public CssAttribSelector GetAttribute() => _attribute;

    public void SetAttribute(CssAttribSelector value) => _attribute = value;

    public CssPseudoElement GetPseudoElement() => _pseudoElement;

    public void SetPseudoElement(CssPseudoElement value) => _pseudoElement = value;

    public CssSelectorPart GetParent() => _parent;

    public void SetParent(CssSelectorPart value) => _parent = value;

    public override string ToString()
    {
        var sb = new StringBuilder();
        if (_combinator.HasValue)
        {
            // Only these three combinators get a symbol prefix; any other value renders nothing
            // before the element name.
            switch (_combinator.Value)
            {
                case CssCombinator.PrecededImmediatelyBy:
                    sb.Append("+ ");
                    break;
                case CssCombinator.ChildOf:
                    sb.Append("> ");
                    break;
                case CssCombinator.PrecededBy:
                    sb.Append("~ ");
                    break;
            }
        }
        if (_elementName != null)
        {
            sb.Append(_elementName);
        }
        // Id, class and pseudo-class are formatted through resource strings, in this fixed order,
        // after the element name.
        if (_idName != null)
        {
            sb.AppendFormat(ResourceStrings.GetString(1626120892), _idName);
        }
        if (_className != null)
        {
            sb.AppendFormat(ResourceStrings.GetString(1626120881), _className);
        }
        if (_pseudoClass != null)
        {
            sb.AppendFormat(ResourceStrings.GetString(1626120838), _pseudoClass);
        }
        if (_attribute != null)
        {
            sb.Append(_attribute.ToString());
        }
        if (_pseudoElement != null)
        {
            sb.Append(_pseudoElement.ToString());
        }
        // The parent's text follows this part's text, separated by a space only when the parent
        // has an element name; otherwise the parent's combinator prefix or id and class text is
        // joined directly.
        if (_parent != null)
        {
            if (_parent.GetElementName() != null)
            {
                sb.Append(' ');
            }
            sb.Append(_parent.ToString());
        }
        return sb.ToString();
    }
}
