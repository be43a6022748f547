using System;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Execution;

/// <summary>
/// Serves to mark the start of the processing of the children of composite element.
/// </summary>
[ComVisible(true)]
public readonly struct ChildrenProcessingToken : IDisposable
{
    readonly CompositeElementInstance _elementInstance;

    /// <summary>
    /// Meant to be used with 'using', so that leaving the block ends child processing.
    /// </summary>
    internal ChildrenProcessingToken(CompositeElementInstance elementInstance)
    {
        _elementInstance = elementInstance;
    }

    /// <summary>
    /// Gets the element instance, whose children are being processed.
    /// </summary>
    public CompositeElementInstance ElementInstance => _elementInstance;

    /// <summary>
    /// Marks the end of the processing of the children of the element instance.
    /// </summary>
    public void Dispose()
    {
        // Each Dispose calls EndChildren again, and struct copies share the same instance, so
        // disposing twice ends twice. A default token has a null instance and throws.
        ElementInstance.EndChildren();
    }
}
