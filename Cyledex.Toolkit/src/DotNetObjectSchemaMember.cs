/*
 * Describes one member of a .NET object schema by name, kind and declared type id, and resolves
 * that id to a DataTypeDescriptor through the catalog it was built with. Create is the factory
 * that fills these fields; the setters are internal, so code outside the assembly can only read
 * them.
 */
using Cyledex.Toolkit.Reporting.Model.DataSources.DotNetObject.SchemaDescription;

internal sealed class DotNetObjectSchemaMember
{
    private CatalogBase netTypeManager;
    private string name;
    private int declaredTypeId;
    private MemberKind memberKind;

    public DotNetObjectSchemaMember(CatalogBase netTypeManager)
    {
        SetCatalog(netTypeManager);
    }

    private CatalogBase GetCatalog()
    {
        return netTypeManager;
    }

    private void SetCatalog(CatalogBase value)
    {
        netTypeManager = value;
    }

    public string GetName()
    {
        return name;
    }

    internal void SetName(string value)
    {
        name = value;
    }

    public int GetTypeId()
    {
        return declaredTypeId;
    }

    internal void SetTypeId(int value)
    {
        declaredTypeId = value;
    }

    /// <summary>
    /// The lookup runs on every call and nothing is cached, so the result follows whatever the
    /// catalog holds for the id at that moment.
    /// </summary>
    public DataTypeDescriptor GetTypeInfo()
    {
        return GetCatalog().GetTypeById(GetTypeId());
    }

    public MemberKind GetKind()
    {
        return memberKind;
    }

    internal void SetKind(MemberKind value)
    {
        memberKind = value;
    }

    /// <summary>A member read back from stored model data (version 1).</summary>
    public static DotNetObjectSchemaMember ConstructPreParsedNetTypeMemberDefinition(NetTypeManager netTypeManager, string name, int declaredTypeId, MemberKind memberKind)
        => Create(netTypeManager, name, declaredTypeId, memberKind);

    /// <summary>
    /// Takes a NetTypeManager and stores it as the catalog; name, type id and kind are set one by
    /// one after construction.
    /// </summary>
    public static DotNetObjectSchemaMember Create(NetTypeManager netTypeManager, string name, int declaredTypeId,
        MemberKind memberKind)
    {
        var self = new DotNetObjectSchemaMember(netTypeManager);
        self.SetName(name);
        self.SetTypeId(declaredTypeId);
        self.SetKind(memberKind);
        return self;
    }

    /// <summary>
    /// Returns null when no name was set.
    /// </summary>
    public override string ToString()
    {
        return GetName();
    }
}
