/*
 * Walks a fixed list of XPath navigators as an XPath node iterator, starting before the first
 * item.
 */
using System.Collections.Generic;
using System.Xml.XPath;

internal sealed class NodeSetResult : XPathNodeIterator
{
    private readonly IList<XPathNavigator> _thisList;
    private int _index;

    public NodeSetResult(IList<XPathNavigator> list)
    {
        _thisList = list;
    }

    public override XPathNodeIterator Clone()
    {
        // The clone keeps the current position.
        NodeSetResult clone = new NodeSetResult(_thisList);
        clone._index = _index;
        return clone;
    }

    public override XPathNavigator Current
    {
        // Positions are 1-based: with two items, MoveNext yields positions 1 and 2, Current
        // returns items 0 and 1, and a third call returns false. Current must not be read before
        // the first MoveNext.
        get { return _thisList[_index - 1]; }
    }

    public override int CurrentPosition
    {
        get { return _index; }
    }

    public override int Count
    {
        get { return _thisList.Count; }
    }

    public override bool MoveNext()
    {
        if (_index < _thisList.Count)
        {
            _index++;
            return true;
        }
        return false;
    }
}
