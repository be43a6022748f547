/*
 * Builds a catalog of type descriptors by reflecting over an assembly. Create passes each public
 * top-level type to RetrieveTypeSchema. That method recursively describes the type, its item type
 * when it is enumerable, its nested types, and the types of its public instance properties and
 * fields. Register gives each descriptor an integer id and stores it in both lookups. As a result,
 * GetAllTypes also returns referenced types from other assemblies, while GetLocalTypes returns
 * only types declared in the cataloged assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

internal sealed class AssemblyCatalog : CatalogBase
{
    private readonly string _name;
    private readonly string _fullName;
    private readonly string _location;

    private HashSet<DataTypeDescriptor> _exported = new HashSet<DataTypeDescriptor>();
    private Dictionary<string, DataTypeDescriptor> _schemaLookUp = new Dictionary<string, DataTypeDescriptor>();
    private Dictionary<int, DataTypeDescriptor> _schemaLookUpById = new Dictionary<int, DataTypeDescriptor>();
    /// <summary>
    /// Holds the next id to hand out. Register treats an id of 0 as unassigned, so issued ids start
    /// at 1.
    /// </summary>
    private int _lastId = 1;

    private AssemblyCatalog(string name, string fullName, string location)
    {
        _name = name;
        _fullName = fullName;
        _location = location;
    }

    public static AssemblyCatalog Create(Assembly source)
    {
        var assemblySchema = new AssemblyCatalog(source.GetName().Name, source.FullName, source.Location);

        // Nested types are left out here because the recursion on their declaring type reaches
        // them.
        foreach (var type in source.GetTypes().Where(t => t.IsPublic && !t.IsNested))
        {
            assemblySchema.RetrieveTypeSchema(type);
        }

        return assemblySchema;
    }

    public string GetAssemblyName() => _name;

    public string GetAssemblyFullName() => _fullName;

    public string GetAssemblyLocation() => _location;

    public IEnumerable<DataTypeDescriptor> GetAllTypes() => _schemaLookUpById.Values;

    public IEnumerable<DataTypeDescriptor> GetLocalTypes() => _exported;

    private DataTypeDescriptor RetrieveTypeSchema(Type type)
    {
        const BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy;

        // A type already registered under this key returns its stored descriptor instead of being
        // described again.
        if (_schemaLookUp.TryGetValue(type.Assembly.FullName + ":" + type.FullName, out var typeSchema))
        {
            return typeSchema;
        }

        var schema = new DataTypeDescriptor(this);
        schema.SetFullName(type.FullName);
        schema.SetName(type.Name);
        schema.AssemblyFullName = type.Assembly.FullName;
        schema.AssemblyNamespace = type.Namespace;
        schema.SetIsGeneric(IsGeneric(type));

        // Enums are value types too, so IsEnum tells them apart from structures. Anything that is
        // neither a value type nor an interface, such as a delegate, falls to Class.
        if (type.IsValueType && !type.IsEnum)
        {
            schema.SetKind(TypeKind.Structure);
        }
        else if (type.IsValueType && type.IsEnum)
        {
            schema.SetKind(TypeKind.Enum);
        }
        else if (type.IsInterface)
        {
            schema.SetKind(TypeKind.Interface);
        }
        else
        {
            schema.SetKind(TypeKind.Class);
        }

        // Registration happens before the element, nested and member types are walked, so a path
        // that leads back to this type can stop at the lookup check above.
        Register(schema, type);

        // string implements IEnumerable, so it is flagged as a collection as well.
        if (typeof (System.Collections.IEnumerable).IsAssignableFrom(type))
        {
            schema.SetIsCollection(true);

            var itemType = TypeResolver.GetItemTypeFromEnumerableType(type);
            // Generic type parameters have a null FullName, so an open item type gets no element
            // id.
            if (!string.IsNullOrEmpty(itemType.FullName))
            {
                schema.SetElementTypeId(RetrieveTypeSchema(itemType).GetId());
            }
        }

        foreach (var nt in type.GetNestedTypes())
        {
            if (!string.IsNullOrEmpty(type.FullName))
            {
                RetrieveTypeSchema(nt);
            }
        }

        var members = type.GetProperties(bindingFlags)
            .Concat<MemberInfo>(type.GetFields(bindingFlags));
        
        foreach (var member in members)
        {
            // Indexers are skipped because reading them needs arguments.
            if ((member is PropertyInfo)
                && ((PropertyInfo)member).GetIndexParameters().Length > 0)
            {
                continue;
            }

            var memberSchema = new DotNetObjectSchemaMember(this);
            memberSchema.SetName(member.Name);
            memberSchema.SetKind(member is PropertyInfo 
                ? global::Cyledex.Toolkit.Reporting.Model.DataSources.DotNetObject.SchemaDescription.MemberKind.Property : global::Cyledex.Toolkit.Reporting.Model.DataSources.DotNetObject.SchemaDescription.MemberKind.Field);

            var mt = TypeResolver.GetMemberType(member);
            // A member whose type has no FullName, such as one typed by a generic parameter, is
            // left out of the member list.
            if (!string.IsNullOrEmpty(mt.FullName))
            {
                memberSchema.SetTypeId(RetrieveTypeSchema(mt).GetId());
                schema.GetMembers().Add(memberSchema);
            }
        }

        return schema;
    }

    private bool IsGeneric(Type type)
    {
        return (type == typeof (string))
            || (type == typeof (bool)) || (type == typeof (bool?))
            || (type == typeof (byte)) || (type == typeof (byte?))
            || (type == typeof (short)) || (type == typeof (short?))
            || (type == typeof (int)) || (type == typeof (int?))
            || (type == typeof (long)) || (type == typeof (long?))
            || (type == typeof (float)) || (type == typeof (float?))
            || (type == typeof (double)) || (type == typeof (double?))
            || (type == typeof (decimal)) || (type == typeof (decimal?))
            || (type == typeof (DateTime)) || (type == typeof (DateTime?));
    }

    /// <summary>
    /// An id of 0 gets the next free id: in a fresh catalog the first type gets 1 and _lastId moves
    /// to 2. A preset id of 5 moves _lastId to 6, so later ids skip it. Dictionary.Add throws on a
    /// repeated lookup key or id.
    /// </summary>
    public void Register(DataTypeDescriptor typeSchema, Type type)
    {
        if (typeSchema.GetId() == 0)
        {
            typeSchema.SetId(_lastId);
            _lastId++;
        }
        else if (typeSchema.GetId() >= _lastId)
        {
            _lastId = typeSchema.GetId() + 1;
        }

        _schemaLookUp.Add(typeSchema.GetLookupKey(), typeSchema);
        _schemaLookUpById.Add(typeSchema.GetId(), typeSchema);
        
        if (type.Assembly.FullName.Equals(GetAssemblyFullName()))
        {
            _exported.Add(typeSchema);
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException for an id that was never registered.
    /// </summary>
    public DataTypeDescriptor GetTypeById(int id)
    {
        return _schemaLookUpById[id];
    }
}
