using System.Collections.Generic;

using Cyledex.Documents.ObjectModel;

/// <summary>
/// Holds the state of an import or sub-tree cloning operation.
/// </summary>
internal sealed class CloneContext
{
	private Dictionary<DocumentObject, DocumentObject> m_originalToCloned;
	private Dictionary<DocumentObject, DocumentObject> m_clonedToOriginal;
	private List<PendingReference> m_pendingReferences;

	/// <summary>
	/// Specifies whether the operation is a sub-tree cloning.
	/// </summary>
	private bool m_isSubTreeCloneDefaultMode;

	private CloneMode m_cloningMode;
	private Document m_document;
	private ImportOptions m_importOptions;

	/// <summary>
	/// Initializes a new instance of the CloneContext class.
	/// </summary>
	public CloneContext(CloneMode cloningMode, Document document, ImportOptions importOptions)
		: this(cloningMode, document, importOptions, false)
	{
	}

	/// <summary>
	/// The three-argument constructor passes false here, so this flag is set apart from
	/// cloningMode.
	/// </summary>
	public CloneContext(CloneMode cloningMode, Document document, ImportOptions importOptions, bool isSubTreeCloneDefaultMode)
	{
		this.m_cloningMode = cloningMode;
		this.m_document = document;
		this.m_importOptions = importOptions;
		this.m_isSubTreeCloneDefaultMode = isSubTreeCloneDefaultMode;
	}

	/// <summary>
	/// Helper creation method
	/// </summary>
	internal static CloneContext CreateSubTreeContext()
	{
		// A sub-tree context has no target document and no import options, so both getters return
		// null in this mode.
		return new CloneContext(CloneMode.SubTreeCloning, null, null, true);
	}

	/// <summary>
	/// Specifies the mode of the operation.
	/// </summary>
	public CloneMode GetCloningMode()
	{
		return m_cloningMode;
	}

	/// <summary>
	/// Returns the document instance being imported to.
	/// </summary>
	public Document GetTargetDocument()
	{
		return m_document;
	}

	/// <summary>
	/// Returns the options which determine how objects are imported into the target document.
	/// </summary>
	public ImportOptions GetImportOptions()
	{
		return m_importOptions;
	}

	/// <summary>
	/// Specifies whether the current operation is a sub-tree cloning.
	/// </summary>
	public bool IsSubTreeCloning()
	{
		// This reads only the constructor flag, not the mode. A CloneMode.SubTreeCloning context
		// built through the three-argument constructor still reports false.
		return m_isSubTreeCloneDefaultMode;
	}

	/// <summary>
	/// Gets the mapping from original to cloned objects.
	/// </summary>
	public Dictionary<DocumentObject, DocumentObject> GetForwardMap()
	{
		// The map is created on first request, and every later call returns the same instance, so
		// callers add entries to shared state.
		if (m_originalToCloned == null)
			m_originalToCloned = new Dictionary<DocumentObject, DocumentObject>(ComparerFactory<DocumentObject>.GetReferenceComparer());

		return m_originalToCloned;
	}

	/// <summary>
	/// Gets the mapping from cloned to original objects.
	/// </summary>
	public Dictionary<DocumentObject, DocumentObject> GetReverseMap()
	{
		if (m_clonedToOriginal == null)
			m_clonedToOriginal = new Dictionary<DocumentObject, DocumentObject>(ComparerFactory<DocumentObject>.GetReferenceComparer());

		return m_clonedToOriginal;
	}

	/// <summary>
	/// Gets the list of references which must be resolved after the operation has completed.
	/// </summary>
	public List<PendingReference> GetPendingReferences()
	{
		// The list is created lazily like the maps; its entries are left for resolution after the
		// operation completes.
		if (m_pendingReferences == null)
			m_pendingReferences = new List<PendingReference>();

		return m_pendingReferences;
	}
}
