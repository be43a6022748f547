using System.Collections.Generic;
using Cyledex.CyledexTypeSystem.Data;
  
namespace Cyledex.CyledexTypeSystem.Metadata
{
/// <summary>
/// Represents a list type. A list is an ordered collection of items, all of which are of the same type.
/// </summary>
public sealed class ListType : ListTypeBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ListType"/> class.
    /// </summary>
    internal ListType(TypeManager typeManager, string elementTypeFullName) : 
            base(typeManager, elementTypeFullName)
    {
    }
    
    /// <summary>
    /// Gets the kind of this instance.
    /// </summary>
    public override TypeKind Kind
    {
        get
        {
            return TypeKind.List;
        }
    }
    
    /// <summary>
    /// Gets the short name of this list type e.g. List{Item}
    /// </summary>
    public override string Name
    {
        get
        {
            // The name is derived from the current element type each time it is read. It fails if
            // the element type name no longer resolves.
            return (("List{" + (this.ElementType.Name + "}")));
        }
    }
    
    /// <summary>
    /// Gets the fully qualified name of this list type e.g. List{MyNamespace.MyItemType}
    /// </summary>
    public override string FullName
    {
        get
        {
            return GetFullName(this.ElementType);
        }
    }
    
    /// <summary>
    /// Gets the display name of this list type that is used within design-time environment (when defining a schema).
    /// </summary>
    public override string DisplayName
    {
        get
        {
            // Appends "s" without any other change. For an element named Box, the result is "List
            // of Boxs".
            return (("List of " + (this.ElementType.Name + "s")));
        }
    }
    
    /// <summary>
    /// Creates a new instance of the <see cref="DtsList"/> class.
    /// </summary>
    public DtsList CreateInstance()
    {
        return this.CreateInstance(null);
    }
    
    /// <summary>
    /// Gets the fully qualified name of a hypothetical <see cref="ListType"/> based on the full name of the element
    /// type.  For example, if the element type is MyNamespace.MyItemType then the result would
    /// be List{MyNamespace.MyItemType}
    /// </summary>
    internal static string GetFullName(TypeBase elementType)
    {
        // Used as the lookup key for list types. An element full name of Ns.Item gives
        // "List{Ns.Item}".
        return (("List{" + (elementType.FullName + "}")));
    }
    
    /// <summary>
    /// Creates a new instance of the <see cref="DtsList"/> class.
    /// </summary>
    public DtsList CreateInstance(System.Collections.Generic.IEnumerable<DtsValueBase> items)
    {
        // A null items argument yields an empty list, and items are added in enumeration order.
        DtsList list = new DtsList(this);
        if ((items != null))
        {
            foreach (DtsValueBase item in items)
            {
                list.AddItem(item);
            }
        }
        return list;
    }
}
}
