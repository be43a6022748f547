/*
 * Holds one HyperlinkInfo stack, created on the first GetHyperlinkStack call and returned to every
 * later caller.
 */
using Cyledex.Toolkit.Documents.Fields;
using System.Collections.Generic;

internal sealed class HyperlinkStackHolder
{
    private Stack<HyperlinkInfo> m_FieldStack;

    public HyperlinkStackHolder()
    { }

    public Stack<HyperlinkInfo> GetHyperlinkStack()
    {
        if (m_FieldStack == null)
        {
            m_FieldStack = new Stack<HyperlinkInfo>();
        }

        return m_FieldStack;
    }
}
