/*
 * Holds an element to process together with its RestartReason, ElementPlacement and insert-after
 * element. All of these are set once by the constructor, and only the end element can change
 * afterwards. Accessor names differ from field names: Context() returns _m_hostLine, Layout()
 * returns _m_hostBlock, StartElement() returns _m_insertAfter and EndElement() returns
 * _origProcessingElement.
 */
using Cyledex.Documents.ObjectModel;

internal sealed class LayoutItem
{
    #region Fields

    private Element _m_element;
    private RestartReason _m_hostLine;
    private ElementPlacement _m_hostBlock;
    private Element _m_insertAfter;
    private Element _origProcessingElement;

    #endregion

    #region Constructors

    public LayoutItem(Element elementToProcess, RestartReason layoutLine, ElementPlacement hostBlock, Element insertAfter)
    {
        SetElement(elementToProcess);
        SetContext(layoutLine);
        SetLayout(hostBlock);
        SetStartElement(insertAfter);
    }

    #endregion

    #region Accessors

    public Element Element()
    {
        return _m_element;
    }

    private void SetElement(Element value)
    {
        _m_element = value;
    }

    public RestartReason Context()
    {
        return _m_hostLine;
    }

    private void SetContext(RestartReason value)
    {
        _m_hostLine = value;
    }

    public ElementPlacement Layout()
    {
        return _m_hostBlock;
    }

    private void SetLayout(ElementPlacement value)
    {
        _m_hostBlock = value;
    }

    public Element StartElement()
    {
        return _m_insertAfter;
    }

    private void SetStartElement(Element value)
    {
        _m_insertAfter = value;
    }

    public Element EndElement()
    {
        return _origProcessingElement;
    }

    /// <summary>
    /// The only public setter; the constructor leaves this value null.
    /// </summary>
    public void SetEndElement(Element value)
    {
        _origProcessingElement = value;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Calls GetType on Element() and on Layout().GetTarget(), so both must be non-null. EndElement
    /// is not included in the text.
    /// </summary>
    public override string ToString()
    {
        return string.Format(StringTable.azt(-527942925), Context(), Element().GetType().Name, Layout().GetParent(), Layout().GetIndex(), Layout().GetTarget().GetType().Name);
    }

    #endregion
}
