using System;
using System.ComponentModel;
  
namespace Cyledex.CyledexTypeSystem.Metadata
{
/// <summary>
/// Base class that represents a datatype. It cannot be inherited or explicitly instantiated outside this library.
/// </summary>
[TypeConverterAttribute(typeof(TypeBaseConverter))]
public abstract class TypeBase
{
    
    private TypeManager typeManager;
    
    /// <summary>
    /// Initializes a new instance of the <see cref="TypeBase"/> class.
    /// </summary>
    internal TypeBase(TypeManager typeManager)
    {
        // A type is bound to one TypeManager for its lifetime. Field and element types are
        // resolved by name only within that manager.
        this.setOwnerTypeManager(typeManager);
    }
    
    /// <summary>
    /// Gets the kind of this instance.
    /// </summary>
    public abstract TypeKind Kind
    {
        get;
    }
    
    /// <summary>
    /// Gets the short name of this instance e.g. String, Numeric, Boolean,...
    /// </summary>
    public abstract string Name
    {
        get;
    }
    
    /// <summary>
    /// Gets the fully qualified name of this type e.g. System.String, System.Int32, System.Boolean,...
    /// </summary>
    public abstract string FullName
    {
        get;
    }

    /// <summary>
    /// Gets the <see cref="TypeManager"/> instance that owns this datatype.
    /// </summary>
    public TypeManager OwnerTypeManager
    {
        get
        {
            return this.typeManager;
        }
    }
    
    /// <summary>
    /// Sets the <see cref="TypeManager"/> instance that owns this datatype.
    /// </summary>
    private void setOwnerTypeManager(TypeManager value)
    {
        this.typeManager = value;
    }
    
    /// <summary>
    /// Gets the display name of this type that is used within design-time environment (when defining a schema).
    /// </summary>
    public virtual string DisplayName
    {
        get
        {
            return this.Name;
        }
    }
    
    /// <summary>
    /// Returns the full name of this type.
    /// </summary>
    public override string ToString()
    {
        // Returns the full name, so lists and groups print as "List{...}" or "Grp{...}" and simple
        // types print as their kind name.
        return this.FullName;
    }
}
}
