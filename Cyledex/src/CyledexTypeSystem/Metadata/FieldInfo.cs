  
namespace Cyledex.CyledexTypeSystem.Metadata
{
/// <summary>
/// Holds information about a field of a <see cref="ComplexTypeBase"/> instance.
/// </summary>
public sealed class FieldInfo
{
    /// <summary>
    /// The field type is kept as a full name and resolved lazily through the owning TypeManager, so
    /// a field can name a type that is registered later.
    /// </summary>
    private ComplexTypeBase declaringType;
    
    private string fieldTypeFullName;
    
    private string fieldName;
    
    private string fieldNmspace;
    
    private string key;
    
    /// <summary>
    /// Initializes a new instance of the <see cref="FieldInfo"/> class.
    /// </summary>
    internal FieldInfo(ComplexTypeBase declType, string name, string typeFullName, string nmspace, string originKey)
    {
        this.declaringType = declType;
        this.setName(name);
        this.fieldTypeFullName = typeFullName;
        this.setNmspace(nmspace);
        this.setKey(originKey);
    }
    
    /// <summary>
    /// Gets the type that this field is declared in.
    /// </summary>
    public ComplexTypeBase DeclaringType
    {
        get
        {
            return this.declaringType;
        }
    }
    
    /// <summary>
    /// Gets the name of this field.
    /// </summary>
    public string Name
    {
        get
        {
            return this.fieldName;
        }
    }
    
    /// <summary>
    /// Sets the name of this field.
    /// </summary>
    private void setName(string value)
    {
        this.fieldName = value;
    }
    
    /// <summary>
    /// Gets the datatype of this field.
    /// </summary>
    public TypeBase FieldType
    {
        get
        {
            // Returns whatever the TypeManager holds under the stored name at call time. The
            // result can be null if that name is not registered.
            return this.declaringType.OwnerTypeManager.GetTypeByFullName(this.fieldTypeFullName);
        }
    }

    /// <summary>
    /// Gets the namespace of this field.
    /// </summary>
    public string Namespace
    {
        get
        {
            return this.fieldNmspace;
        }
    }
    
    /// <summary>
    /// Sets the namespace of this field.
    /// </summary>
    private void setNmspace(string value)
    {
        this.fieldNmspace = value;
    }
    
    /// <summary>
    /// Gets the fully qualified name of this field.
    /// </summary>
    public string FullName
    {
        get
        {
            // With a null namespace, the full name begins with ".". For namespace null and name
            // "Id", the result is ".Id".
            return ((this.Namespace + ".")
                        + this.Name);
        }
    }
    
    /// <summary>
    /// Gets key of this field.
    /// </summary>
    public string OriginKey
    {
        get
        {
            return this.key;
        }
    }
    
    /// <summary>
    /// Sets the key of this field.
    /// </summary>
    private void setKey(string value)
    {
        this.key = value;
    }
    
    /// <summary>
    /// Returns the name of this field together with the full name of its type.
    /// </summary>
    public override string ToString()
    {
        // Throws a NullReferenceException if the field type name does not resolve in the
        // TypeManager.
        return (((this.Name + " (") 
                    + (this.FieldType.FullName + ")")));
    }
}
}
