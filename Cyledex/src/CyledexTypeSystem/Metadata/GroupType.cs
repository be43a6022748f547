using System;
using Cyledex.CyledexTypeSystem.Data;
  
namespace Cyledex.CyledexTypeSystem.Metadata
{
    
/// <summary>
/// Represents a group type. A group is an ordered collection of elements that are grouped (i.e. distinct) according to
/// a given key. The order of the elements is implementation specific.
/// </summary>
public sealed class GroupType : ListTypeBase
{
    private FieldInfo keyField;

    internal const string BaseGroupFieldKeyName = "key";
    
    /// <summary>
    /// Initializes a new instance of the <see cref="GroupType"/> class.
    /// </summary>
    internal GroupType(TypeManager typeManager, string keyFieldTypeFullName, string elementTypeFullName) : 
            base(typeManager, elementTypeFullName)
    {
        // Every group gets its key as a field with the base key name, its namespace and origin key
        // both null. KeyField keeps that FieldInfo.
        this.setKeyField(this.AddField(BaseGroupFieldKeyName, keyFieldTypeFullName, null, null));
    }
    
    /// <summary>
    /// Gets the kind of this instance.
    /// </summary>
    public override TypeKind Kind
    {
        get
        {
            return TypeKind.Group;
        }
    }
    
    /// <summary>
    /// Gets the field that is used as a key to group the elements in this collection.
    /// </summary>
    public FieldInfo KeyField
    {
        get
        {
            return this.keyField;
        }
    }
    
    /// <summary>
    /// Sets the field that is used as a key to group the elements in this collection.
    /// </summary>
    private void setKeyField(FieldInfo value)
    {
        this.keyField = value;
    }
    
    /// <summary>
    /// Gets the short name of this group type e.g. Grp{string,Item}.
    /// </summary>
    public override string Name
    {
        get
        {
            // With a Text key and an Item element, the result is "Grp{Text, Item}".
            return (("Grp{" + (this.KeyField.FieldType.Name + (", " + (this.ElementType.Name + "}")))));
        }
    }
    
    /// <summary>
    /// Gets the fully qualified name of this group type e.g. Grp{System.String, MyNamespace.MyItemType}.
    /// </summary>
    public override string FullName
    {
        get
        {
            return GetFullName(this.KeyField.FieldType, this.ElementType);
        }
    }
    
    /// <summary>
    /// Gets the display name of this group type that is used within design-time environment (when defining a
    /// schema).
    /// </summary>
    public override string DisplayName
    {
        get
        {
            return (("By " + (this.ElementType.Name + (" " + (this.KeyField.Name + " (grouped)")))));
        }
    }
    
    /// <summary>
    /// Creates a new instance of the <see cref="DtsGroup"/> class with a specific key value.
    /// </summary>
    public DtsGroup CreateInstance(DtsValueBase keyValue)
    {
        DtsGroup group = new DtsGroup(this);
        // The key is set through the group's key field value, so the key appears like any other
        // field of the group.
        group.KeyFeldValue.Value = keyValue;
        return group;
    }
    
    /// <summary>
    /// Gets the fully qualified name of a hypothetical <see cref="GroupType"/> based on the full names of the key field
    /// type and the element type. For example, if the key field is of type System.String and the element type is
    /// MyNamespace.MyItemType then the result would be Grp{System.String, MyNamespace.MyItemType}.
    /// </summary>
    internal static string GetFullName(TypeBase keyFieldType, TypeBase elementType)
    {
        // Type identity for lookup by name. A key of Text with an element of Ns.Item gives
        // "Grp{Text, Ns.Item}".
        return (("Grp{" + (keyFieldType.FullName + (", " + (elementType.FullName + "}")))));
    }
}
}
