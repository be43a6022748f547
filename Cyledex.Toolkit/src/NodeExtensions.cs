using System.Collections.Generic;

/// <summary>
/// These helpers enumerate lazily, so a walk runs again each time its result is enumerated.
/// </summary>
internal static class NodeExtensions
{
    /// <summary>
    /// Returns every node followed by all of its children, recursively.
    /// </summary>
    public static IEnumerable<ModelBindingBase> FlattenNodes(this IEnumerable<ModelBindingBase> source)
    {
        // This walk keeps no visited set, so a node reachable by two paths is returned twice, and
        // a cycle would never end.
        foreach (var node in source)
        {
            yield return node;
            foreach (var child in node.GetProvidersUsed().FlattenNodes())
            {
                yield return child;
            }
        }
    }

    /// <summary>
    /// Returns the distinct descendants of each node of the source.
    /// </summary>
    public static IEnumerable<ModelBindingBase> DescendantsOfEach(this IEnumerable<ModelBindingBase> source)
    {
        // One visited set is shared across every source node, so a descendant common to several
        // nodes is returned only once. The source nodes themselves are not returned.
        var visited = new HashSet<ModelBindingBase>();
        foreach (var node in source)
        {
            foreach (var child in node.GetProvidersUsing().DistinctDescendants(visited))
            {
                yield return child;
            }
        }
    }

    /// <summary>
    /// Returns the nodes of the source and their descendants, each only once.
    /// </summary>
    public static IEnumerable<ModelBindingBase> DistinctNodes(this IEnumerable<ModelBindingBase> source)
    {
        var visited = new HashSet<ModelBindingBase>();
        foreach (var node in source.DistinctDescendants(visited))
        {
            yield return node;
        }
    }

    private static IEnumerable<ModelBindingBase> DistinctDescendants(this IEnumerable<ModelBindingBase> source,
                                                                     HashSet<ModelBindingBase> visited)
    {
        foreach (var node in source)
        {
            // Skipping a node that was already seen also prunes its subtree, which stops cycles
            // and repeated branches.
            if (visited.Contains(node))
            {
                continue;
            }
            visited.Add(node);
            yield return node;
            foreach (var child in node.GetProvidersUsing().DistinctDescendants(visited))
            {
                yield return child;
            }
        }
    }

    /// <summary>
    /// Returns the node itself followed by its distinct descendants.
    /// </summary>
    public static IEnumerable<ModelBindingBase> SelfAndDescendants(this ModelBindingBase node)
    {
        var visited = new HashSet<ModelBindingBase>();
        // The start node is added to the visited set after it is returned, so a child binding that
        // points back to it is not returned a second time.
        yield return node;
        visited.Add(node);
        foreach (var child in node.GetProvidersUsing().DistinctDescendants(visited))
        {
            yield return child;
        }
    }
}
