  
namespace Cyledex.CyledexTypeSystem.Metadata
{
/// <summary>
/// Base abstract class that represents an ordered collection of values.
/// </summary>
public abstract class ListTypeBase : ComplexTypeBase
{
    private string elementTypeFullName;
    
    /// <summary>
    /// Initializes a new instance of the <see cref="ListTypeBase"/> class.
    /// </summary>
    /// <param name="elementTypeFullName">Fully qualified name of the element type, e.g.
    /// MyNamespace.MyClass.</param>
    internal ListTypeBase(TypeManager typeManager, string elementTypeFullName) : 
            base(typeManager, null, null, null)
    {
        this.elementTypeFullName = elementTypeFullName;
    }
    
    /// <summary>
    /// Gets the type of the elements in this collection.
    /// </summary>
    public TypeBase ElementType
    {
        get
        {
            // The element type is resolved by name on every access, through the TypeManager that
            // owns this list.
            return this.OwnerTypeManager.GetTypeByFullName(this.elementTypeFullName);
        }
    }
}
}
