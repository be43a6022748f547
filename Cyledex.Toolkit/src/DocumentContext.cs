/// <summary>
/// Keeps a stack of Binding2 entries plus a dictionary from each entry's uog() element to that
/// entry. This makes lookups by element direct while the list order still allows popping and
/// searching from the top. Push adds to both, and Dictionary.Add throws if the element already has
/// a binding.
/// </summary>
internal sealed class DocumentContext
{
    private ContextStack contextStack;
    private int depth;
    private System.Collections.Generic.List<Binding2> bindings = new System.Collections.Generic.List<Binding2>();
    private System.Collections.Generic.Dictionary<Cyledex.Toolkit.Documents.Element, Binding2> bindingsByElement = new System.Collections.Generic.Dictionary<Cyledex.Toolkit.Documents.Element, Binding2>();
    internal DocumentContext(ContextStack stack, int level)
    {
        contextStack = stack;
        depth = level;
    }
    public int GetCount()
    {
        return (this.bindings.Count);
    }
    public int GetDepth()
    {
        return this.depth;
    }
    public void Push(Binding2 binding)
    {
        bindings.Add(binding);
        bindingsByElement.Add(binding.uog(), binding);
    }
    /// <summary>
    /// Removes entries from the top down to and including the given one. The entry must be on the
    /// stack, or the index goes below zero and throws.
    /// </summary>
    public void PopTo(Binding2 binding)
    {
        int num = bindings.Count - 1;
        Binding2 result;
        do
        {
            result = bindings[num];
            bindingsByElement.Remove(bindings[num].uog());
            bindings.RemoveAt(num);
            num--;
        }
        while (result != binding);
    }
    public Binding2 FindByElement(Cyledex.Toolkit.Documents.Element element)
    {
        if (bindingsByElement.TryGetValue(element, out var value))
            return (value);
        return null;
    }
    public Binding2 FindNearestAncestor(Cyledex.Toolkit.Documents.Element element)
    {
        // Walks up through ParentElement and returns the first element's binding that exists, or
        // null past the root.
        for (; element != null; element = element.ParentElement)
        {
            Binding2 binding = FindByElement(element);
            if (binding != null)
                return (binding);
        }
        return (null);
    }
    public Binding2 FindForNode(LayoutBox node)
    {
        Cyledex.Toolkit.Documents.Element element = node.mqr();
        // Searches from the top, so the most recently pushed match wins. No match throws with the
        // element's type name.
        for (int num = bindings.Count - 1; num >= 0; num--)
        {
            if (bindings[num].uog() == element)
                return (bindings[num]);
        }
        throw new System.Exception(string.Format(ResourceStrings2.GetString(1197448957), element.GetType().Name));
    }
    public Binding2 Peek()
    {
        if (bindings.Count > 0)
            return (bindings[bindings.Count - 1]);
        return (null);
    }
    public Binding2 FindOutermostOnCanvas(SectionCanvas2 canvas)
    {
        Binding2 binding = null;
        // From the top, takes entries while their uoo() lies on the given canvas and returns the
        // lowest one in that unbroken run. The stack must not be empty, and if the top entry isn't
        // on the canvas this throws.
        int num = bindings.Count - 1;
        do
        {
            if (bindings[num].uoo().GetAncestorCanvas<SectionCanvas2>() != canvas)
                break;
            binding = bindings[num];
            num--;
        }
        while (num >= 0);
        if (binding == null)
            throw new System.Exception(ResourceStrings2.GetString(1197448729));
        return (binding);
    }
}
