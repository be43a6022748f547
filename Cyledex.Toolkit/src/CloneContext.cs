/*
 * Holds the shared state of one cloning run: the clone mode, the target document, the import
 * options and whether a subtree is being cloned, all fixed at construction because the setters are
 * private. Two dictionaries keyed by DocumentObject and a list of CloneReference items are created
 * on first request, and every later call returns that same instance.
 */
using Cyledex.Toolkit.Documents;
using System.Collections.Generic;

internal sealed class CloneContext
{
    private Dictionary<DocumentObject, DocumentObject> objectMap;
    private Dictionary<DocumentObject, DocumentObject> referenceMap;
    private List<CloneReference> pendingItems;
    private bool _subTreeCloning;
    private CloneMode _cloneMode;
    private Document _targetDocument;
    private ImportOptions _importOptions;

    /// <summary>
    /// Delegates with subTreeCloning set to false.
    /// </summary>
    public CloneContext(CloneMode mode, Document targetDocument, ImportOptions importOptions)
        : this(mode, targetDocument, importOptions, false)
    {
    }

    public CloneContext(CloneMode mode, Document targetDocument, ImportOptions importOptions, bool subTreeCloning)
    {
        SetCloneMode(mode);
        SetTargetDocument(targetDocument);
        SetImportOptions(importOptions);
        _subTreeCloning = subTreeCloning;
    }

    /// <summary>
    /// Passes null for the target document and the import options, so their getters return null in
    /// this mode.
    /// </summary>
    internal static CloneContext CreateForSubTreeCloning()
    {
        return new CloneContext(CloneMode.SubTreeCloning, null, null, true);
    }

    public CloneMode GetCloneMode()
    {
        return _cloneMode;
    }

    private void SetCloneMode(CloneMode mode)
    {
        _cloneMode = mode;
    }

    public Document GetTargetDocument()
    {
        return _targetDocument;
    }

    private void SetTargetDocument(Document targetDocument)
    {
        _targetDocument = targetDocument;
    }

    public ImportOptions GetImportOptions()
    {
        return _importOptions;
    }

    private void SetImportOptions(ImportOptions importOptions)
    {
        _importOptions = importOptions;
    }

    public bool IsSubTreeCloning()
    {
        return _subTreeCloning;
    }

    /// <summary>
    /// Because the map is kept after first creation, entries added through one call are visible to
    /// every later caller.
    /// </summary>
    public Dictionary<DocumentObject, DocumentObject> GetObjectMap()
    {
        if (objectMap == null)
        {
            // Keys are matched by the comparer that ComparerProvider supplies for DocumentObject.
            objectMap = new Dictionary<DocumentObject, DocumentObject>(ComparerProvider<DocumentObject>.GetComparer());
        }
        return objectMap;
    }

    public Dictionary<DocumentObject, DocumentObject> GetReferenceMap()
    {
        if (referenceMap == null)
        {
            referenceMap = new Dictionary<DocumentObject, DocumentObject>(ComparerProvider<DocumentObject>.GetComparer());
        }
        return referenceMap;
    }

    /// <summary>
    /// Uses the same lazy pattern as the two maps.
    /// </summary>
    public List<CloneReference> GetPendingItems()
    {
        if (pendingItems == null)
            pendingItems = new List<CloneReference>();
        return pendingItems;
    }
}
