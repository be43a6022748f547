/*
 * Presents one XPathNavigator as a node iterator holding at most one node. A fresh iterator sits
 * at position 0, and MoveNext moves it to 1 and returns true once. The empty variant starts at
 * position 1, so MoveNext returns false at once and Count is 0.
 */
using System.Xml.XPath;

/// <summary>
/// Iterates over a single navigator node.
/// </summary>
internal sealed class NavigatorResult : XPathNodeIterator
{
    #region Fields

    private XPathNavigator navigator;
    private int position; // 0 - first, 1 - empty
    private bool empty;

    #endregion

    public NavigatorResult(XPathNavigator nav)
    {
        navigator = nav;
    }

    public NavigatorResult(XPathNavigator nav, bool bEmpty) : this(nav)
    {
        if (bEmpty)
        {
            position = 1;
            empty = true;
        }
    }

    /// <summary>
    /// Clones the navigator and copies the position, so a clone taken before MoveNext still yields
    /// the node once.
    /// </summary>
    public NavigatorResult(NavigatorResult other)
    {
        navigator = other.navigator.Clone();
        position = other.position;
        empty = other.empty;
    }

    #region Overrides of XPathNodeIterator

    public override XPathNodeIterator Clone()
    {
        return new NavigatorResult(this);
    }

    public override XPathNavigator Current
    {
        get { return navigator; }
    }

    public override int CurrentPosition
    {
        get { return position; }
    }

    public override int Count
    {
        get { return empty ? 0 : 1; }
    }

    public override bool MoveNext()
    {
        if (position == 0)
        {
            position = 1;
            return true;
        }
        return false;
    }
    #endregion
}
