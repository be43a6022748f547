using Cyledex.CyledexTypeSystem.Data;
  
namespace Cyledex.CyledexTypeSystem.Metadata
{
/// <summary>
/// Represents a simple data-type.
/// </summary>
public sealed class SimpleType : TypeBase
{
    private SimpleTypeKind simpleKind;
    
    /// <summary>
    /// Initializes a new instance of the <see cref="SimpleType"/> class.
    /// </summary>
    internal SimpleType(TypeManager typeManager, SimpleTypeKind kind) : 
            base(typeManager)
    {
        this.setSimpleKind(kind);
    }
    
    /// <summary>
    /// Gets the kind of this instance.
    /// </summary>
    public override TypeKind Kind
    {
        get
        {
            return TypeKind.Simple;
        }
    }
    
    /// <summary>
    /// Gets the name of this simple type i.e. one of the enumeration values of the <see cref="SimpleTypeKind"/>.
    /// </summary>
    public override string Name
    {
        get
        {
            // The name is the enum member name, for example "Number", so Name and FullName are
            // always equal for simple types.
            return this.SimpleKind.ToString();
        }
    }
    
    /// <summary>
    /// Gets the fully qualified name of this data-type, i.e. the name of its <see cref="SimpleTypeKind"/>.
    /// </summary>
    public override string FullName
    {
        get
        {
            return GetFullName(this.SimpleKind);
        }
    }

    /// <summary>
    /// Gets the simple datatype that this instance represents.
    /// </summary>
    public SimpleTypeKind SimpleKind
    {
        get
        {
            return this.simpleKind;
        }
    }
    
    /// <summary>
    /// Sets the simple datatype that this instance represents.
    /// </summary>
    private void setSimpleKind(SimpleTypeKind value)
    {
        this.simpleKind = value;
    }
    
    /// <summary>
    /// Creates a new instance of the <see cref="DtsSimpleValue"/> class.
    /// </summary>
    /// <param name="clrValue">The value.</param>
    public DtsSimpleValue CreateInstance(object clrValue = null)
    {
        // The value is stored as given. Callers pass raw CLR values, and no conversion is shown
        // here.
        return new DtsSimpleValue(this, clrValue);
    }
    
    /// <summary>
    /// Gets the fully qualified name of a simple data-type.
    /// </summary>
    internal static string GetFullName(SimpleTypeKind value)
    {
        return value.ToString();
    }
}
}
