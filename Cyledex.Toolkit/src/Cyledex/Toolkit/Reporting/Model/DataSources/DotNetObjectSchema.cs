using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cyledex.Toolkit.Reporting.Model.DataSources.DotNetObject.SchemaDescription;

namespace Cyledex.Toolkit.Reporting.Model.DataSources.DotNetObject.SchemaDescription
{
    /// <summary>Whether a member of a .NET type is a property or a field.</summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum MemberKind
    {
        Property = 1,
        Field = 2,
    }
}

namespace Cyledex.Toolkit.Reporting.Model.DataSources.DotNetObject
{
    /// <summary>
    /// The schema of a data source whose value is a .NET object: the public types of its
    /// assembly reachable from the root type.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public sealed class DotNetObjectDataSourceSchema : DataSourceSchema
    {
        private readonly DataTypeDescriptor _rootType;

        internal DotNetObjectDataSourceSchema(string name, DataTypeDescriptor rootType, bool isCollection) : base(name)
        {
            _rootType = rootType;
            IsCollection = isCollection;
        }

        /// <summary>The schema of the .NET type <paramref name="rootType"/> (a list of items when <paramref name="isCollection"/>).</summary>
        public static DotNetObjectDataSourceSchema Create(Type rootType, bool isCollection = false)
        {
            AssemblyCatalog catalog = AssemblyCatalog.Create(rootType.Assembly);
            DataTypeDescriptor descriptor = catalog.GetAllTypes().First(t => t.GetFullName() == rootType.FullName);
            return new DotNetObjectDataSourceSchema(rootType.FullName, descriptor, isCollection);
        }

        /// <summary>The type of the data source value (of its items, for a collection).</summary>
        internal DataTypeDescriptor GetMemberSchema() => _rootType;

        public bool IsCollection { get; }

        public string TypeFullName => _rootType.GetFullName();
    }
}

/// <summary>The description of one .NET type of a data source schema: its kind, members and item type.</summary>
internal sealed class DataTypeDescriptor
{
    private readonly CatalogBase _catalog;
    private readonly List<DotNetObjectSchemaMember> _members = new List<DotNetObjectSchemaMember>();
    private int _id;
    private string _name;
    private string _fullName;
    private TypeKind _kind;
    private bool _isGeneric;
    private bool _isCollection;
    private int _elementTypeId;

    public DataTypeDescriptor(CatalogBase catalog)
    {
        _catalog = catalog;
    }

    public string AssemblyFullName { get; set; }

    public string AssemblyName { get; set; }

    public string AssemblyNamespace { get; set; }

    public int GetId() => _id;

    public void SetId(int id) => _id = id;

    public string GetName() => _name;

    public void SetName(string name) => _name = name;

    public string GetFullName() => _fullName;

    public void SetFullName(string fullName) => _fullName = fullName;

    public TypeKind GetKind() => _kind;

    public void SetKind(TypeKind kind) => _kind = kind;

    /// <summary>Whether the type is one of the simple (primitive-like) types.</summary>
    public bool IsSimpleType() => _isGeneric;

    public void SetIsGeneric(bool isGeneric) => _isGeneric = isGeneric;

    public bool IsCollection() => _isCollection;

    public void SetIsCollection(bool isCollection) => _isCollection = isCollection;

    public void SetElementTypeId(int elementTypeId) => _elementTypeId = elementTypeId;

    /// <summary>The item type of a collection type.</summary>
    public DataTypeDescriptor GetElementType() => _catalog.GetTypeById(_elementTypeId);

    public List<DotNetObjectSchemaMember> GetMembers() => _members;

    public DotNetObjectSchemaMember GetMember(string name) => _members.FirstOrDefault(m => m.GetName() == name) ?? throw new Exception("The type '" + _fullName + "' has no member '" + name + "'.");

    /// <summary>The key the catalog finds the type by: the assembly and type full names.</summary>
    public string GetLookupKey() => AssemblyFullName + ":" + _fullName;

    /// <summary>A type read back from stored model data (version 1), with its id and members.</summary>
    public static DataTypeDescriptor ConstructPreParsedNetTypeDefinition(NetTypeManager typeManager, int typeId, TypeKind kind, string name, string fullName, string @namespace, string assemblyName, string assemblyFullName, bool isSimpleType, bool isCollection, int collectionItemType, IEnumerable<DotNetObjectSchemaMember> members)
    {
        var descriptor = new DataTypeDescriptor(typeManager)
        {
            AssemblyNamespace = @namespace,
            AssemblyName = assemblyName,
            AssemblyFullName = assemblyFullName,
        };
        descriptor.SetId(typeId);
        descriptor.SetKind(kind);
        descriptor.SetName(name);
        descriptor.SetFullName(fullName);
        descriptor.SetIsGeneric(isSimpleType);
        descriptor.SetIsCollection(isCollection);
        descriptor.SetElementTypeId(collectionItemType);
        descriptor._members.AddRange(members);
        typeManager.Register(descriptor);
        return descriptor;
    }

    /// <summary>A descriptor stands for a .NET type when the full names match.</summary>
    public static bool operator ==(DataTypeDescriptor descriptor, Type type) => descriptor?.GetFullName() != null && descriptor.GetFullName() == type?.FullName;

    public static bool operator !=(DataTypeDescriptor descriptor, Type type) => !(descriptor == type);

    public override bool Equals(object obj) => ReferenceEquals(this, obj);

    public override int GetHashCode() => base.GetHashCode();

    public override string ToString() => _fullName;
}

/// <summary>The types of a .NET object schema read back from stored model data, by id.</summary>
internal sealed class NetTypeManager : CatalogBase
{
    private readonly Dictionary<int, DataTypeDescriptor> _types = new Dictionary<int, DataTypeDescriptor>();

    public void Register(DataTypeDescriptor descriptor) => _types[descriptor.GetId()] = descriptor;

    public DataTypeDescriptor GetTypeById(int id) => _types[id];

    public IEnumerable<DataTypeDescriptor> GetAllTypes() => _types.Values;
}

/// <summary>Reflection helpers for .NET object schemas.</summary>
internal static class TypeResolver
{
    /// <summary>The item type of an enumerable type (object when it cannot be told).</summary>
    public static Type GetItemTypeFromEnumerableType(Type type)
    {
        if (type.IsArray)
            return type.GetElementType();
        Type enumerable = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)
            ? type
            : type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
        return enumerable?.GetGenericArguments()[0] ?? typeof(object);
    }

    /// <summary>The type of a property or field.</summary>
    public static Type GetMemberType(MemberInfo member)
    {
        return member switch
        {
            PropertyInfo property => property.PropertyType,
            FieldInfo field => field.FieldType,
            _ => throw new ArgumentException("Only properties and fields have a member type.", nameof(member)),
        };
    }
}
