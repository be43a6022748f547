/// <summary>
/// Abstract base with no members of its own; it gives DocumentObject subclasses a common type.
/// </summary>
internal abstract class DocumentObjectBase :
    Cyledex.Toolkit.Documents.DocumentObject
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of <c>DocumentObjectBase</c> class.
    /// </summary>
    protected DocumentObjectBase()
    { }


    #endregion

}
