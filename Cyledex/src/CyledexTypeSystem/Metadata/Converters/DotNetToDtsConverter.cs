/*
 * Maps .NET types onto type-system types registered in a TypeManager, and .NET objects onto
 * DtsValueBase values of those types. For types, ConvertDotNetType recurses through a type:
 * string, byte[], numbers, bool and DateTime become shared simple types, anything enumerable
 * becomes a ListType of its converted element type, and any other type becomes a ComplexType with
 * one field per readable, non-indexed public property. For values, ConvertClrObjectCore resolves
 * the object's runtime type, creates an instance and fills it, using PropertyValueVisitor to read
 * each property and convert it recursively. Two per-instance dictionaries cache converted types
 * and values, and errors are collected in lists that callers receive as arrays, or null when there
 * were none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cyledex.CyledexTypeSystem.Data;
using Cyledex.CyledexTypeSystem.Metadata;
  
namespace Cyledex.CyledexTypeSystem.Metadata.Converters
{
   
    
/// <summary>
/// Converts .NET type information into Cyledex type system objects.
/// </summary>
public class DotNetToDtsConverter
{
    
    /// <summary>
    /// Every integral, floating-point and decimal type, plus their nullable forms; membership here
    /// selects the Number kind.
    /// </summary>
    private readonly static System.Type[] numericTypes;
    
    /// <summary>
    /// The numeric types plus bool and DateTime and their nullable forms; with string and byte[],
    /// these are the CLR types that map to simple types.
    /// </summary>
    private readonly static System.Type[] valueTypes;
    
    /// <summary>
    /// Full names of numericTypes, computed once in the static constructor and handed out by
    /// GetNumericTypesAsStrings.
    /// </summary>
    private readonly static string[] numericTypesAsStrings;
    
    private readonly static string[] valueTypesAsStrings;
    
    /// <summary>
    /// Each CLR type converted by this instance, mapped to its result. Complex types are entered
    /// before their fields are added, so a type that refers to itself finds itself here instead of
    /// recursing forever.
    /// </summary>
    private System.Collections.Generic.Dictionary<System.Type, TypeBase> convertedDotNetTypes = new System.Collections.Generic.Dictionary<System.Type, TypeBase>();
    
    private TypeManager typeManager;
    
    /// <summary>
    /// Each converted CLR object, mapped to its value. It uses default equality, so two boxed ints
    /// that are equal, or two equal strings, share one cached value.
    /// </summary>
    private System.Collections.Generic.Dictionary<object, DtsValueBase> convertedDotNetValues = new System.Collections.Generic.Dictionary<object, DtsValueBase>();
    
    /// <summary>
    /// Initializes a new instance of the <see cref="DotNetToDtsConverter"/> class.
    /// </summary>
    /// <param name="typeManager">A TypeManager instance, in which the result from the conversion (.Net type) will be stored.
    /// </param>
    public DotNetToDtsConverter(TypeManager typeManager)
    {
        this.typeManager = typeManager;
    }
    
    /// <summary>
    /// The arrays are built in dependency order: valueTypes concatenates numericTypes, and both
    /// string arrays project the arrays built before them.
    /// </summary>
    static DotNetToDtsConverter()
    {
        DotNetToDtsConverter.numericTypes = new System.Type[] {
                typeof(short),
                typeof(int),
                typeof(long),
                typeof(ushort),
                typeof(uint),
                typeof(ulong),
                typeof(System.Single),
                typeof(double),
                typeof(decimal),
                typeof(byte),
                typeof(sbyte),
                typeof(short?),
                typeof(int?),
                typeof(long?),
                typeof(ushort?),
                typeof(uint?),
                typeof(ulong?),
                typeof(System.Single?),
                typeof(double?),
                typeof(decimal?),
                typeof(byte?),
                typeof(sbyte?)};
        DotNetToDtsConverter.valueTypes = DotNetToDtsConverter.numericTypes.Concat(new System.Type[] {
                    typeof(bool),
                    typeof(System.DateTime),
                    typeof(bool?),
                    typeof(System.DateTime?)}).ToArray();
        // The nullable entries give long generic full names, not names such as System.Int32.
        DotNetToDtsConverter.numericTypesAsStrings = DotNetToDtsConverter.numericTypes.Select(s => s.FullName).ToArray();
        DotNetToDtsConverter.valueTypesAsStrings = DotNetToDtsConverter.valueTypes.Select(s => s.FullName).ToArray();
    }
    
    internal static string[] GetNumericTypesAsStrings()
    {
        return DotNetToDtsConverter.numericTypesAsStrings;
    }
    
    internal static string[] GetValueTypesAsStrings()
    {
        return DotNetToDtsConverter.valueTypesAsStrings;
    }
    
    /// <summary>
    /// Creates a new instance of the <see cref="TypeBase"/> class mapped to a .NET type.
    /// </summary>
    /// <param name="dotNetType">The .NET type.</param>
    /// <param name="conversionErrors">If there are errors during conversion, they will be reported here.</param>
    /// <returns>
    /// A new instance of a class derived from <see cref="TypeBase"/> which reflects the specified .NET type
    /// given as parameter. To ensure the type will be serializable, some type conversions might apply:
    /// All collection types (arrays, <see cref="IEnumerable{T}"/>, lists, dictionaries,...) are converted into
    /// <see cref="ListType"/> instance, so that the <see cref="ListType.ElementType"/> is a type system type that
    /// reflects the same .NET type, to which the <see cref="ListType.ElementType"/> of the original .NET type is mapped.
    /// Similarly all complex .NET types are converted into instances of type <see cref="ComplexType"/>.
    /// </returns>
    public TypeBase GetDtsTypeForDotNetType(System.Type dotNetType, out ConversionError[] conversionErrors)
    {
        // Callers test for null, not for an empty array, to learn whether conversion failed.
        conversionErrors = null;
        System.Collections.Generic.List<ConversionError> errors = new System.Collections.Generic.List<ConversionError>();
        // Errors and a result can come back together: a complex type whose property failed to
        // convert is still returned, with the error recorded.
        TypeBase result = this.ConvertDotNetType(dotNetType, errors);
        if ((errors.Count > 0))
        {
            conversionErrors = errors.ToArray();
        }
        return result;
    }
    
    private TypeBase ConvertDotNetType(System.Type clrType, System.Collections.Generic.List<ConversionError> conversionErrors)
    {
        // A cache hit can return a ComplexType whose fields are still being added higher up the
        // call stack, when a class refers to itself.
        if (this.convertedDotNetTypes.ContainsKey(clrType))
        {
            return this.convertedDotNetTypes[clrType];
        }
        ComplexType complexType;
        System.Type clrValueType;
        SimpleTypeKind simpleTypeKind;
        System.Type elementTypeOfCollection;
        TypeBase elementOfCollectionDtsType;
        if (((clrType == typeof(string)) 
                    || ((clrType == typeof(byte[])) 
                    || (DotNetToDtsConverter.valueTypes.Contains(clrType) 
                    || (clrType.IsGenericType 
                    && ((clrType.GetGenericTypeDefinition() == typeof(System.Nullable<>)) 
                    && DotNetToDtsConverter.valueTypes.Contains(clrType.GetGenericArguments().First())))))))
        {
            // Nullable wrappers are unwrapped, so int? becomes int and then takes the Number
            // branch, just as int does.
            if ((clrType.IsGenericType && (clrType.GetGenericTypeDefinition() == typeof(System.Nullable<>))))
            {
                clrValueType = clrType.GetGenericArguments().First();
            }
            else
            {
                clrValueType = clrType;
            }
            // The string check comes before the IEnumerable test further down; without it, string
            // would be treated as a list of char.
            if ((clrValueType == typeof(string)))
            {
                simpleTypeKind = SimpleTypeKind.Text;
            }
            else if (DotNetToDtsConverter.numericTypes.Contains(clrValueType))
            {
                simpleTypeKind = SimpleTypeKind.Number;
            }
            else if ((clrValueType == typeof(bool)))
            {
                simpleTypeKind = SimpleTypeKind.Boolean;
            }
            else if ((clrValueType == typeof(System.DateTime)))
            {
                simpleTypeKind = SimpleTypeKind.DateTime;
            }
            else if ((clrValueType == typeof(byte[])))
            {
                simpleTypeKind = SimpleTypeKind.Binary;
            }
            else
            {
                conversionErrors.Add(new ConversionError(string.Format(Strings.ErrTypeCannotBeConverted, clrType.FullName)));
                return null;
            }
            // Each simple kind has one shared SimpleType, so int, long? and decimal all map to the
            // same Number type.
            SimpleType simpleType = this.typeManager.GetSimpleType(simpleTypeKind);
            this.convertedDotNetTypes.Add(clrType, simpleType);
            return simpleType;
        }
        // The interface is looked up by its simple name, IEnumerable. Arrays, lists, dictionaries
        // and other collections all take this branch.
        if ((clrType.GetInterface(typeof(System.Collections.IEnumerable).Name) != null))
        {
            elementTypeOfCollection = null;
            // The type itself is included so that a property declared as IEnumerable<T>, which is
            // an interface and does not list itself among its own interfaces, still yields T.
            System.Type enumerableInterface = clrType.GetInterfaces().Concat(new System.Type[] { clrType }).SingleOrDefault(t => ((t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IEnumerable<>)))));
            if ((enumerableInterface != null))
            {
                if (clrType.IsArray)
                {
                    // For arrays the element type comes from the array itself, so int[] gives int.
                    elementTypeOfCollection = clrType.GetElementType();
                }
                else
                {
                    elementTypeOfCollection = enumerableInterface.GetGenericArguments()[0];
                }
            }
            else
            {
                // A non-generic collection, such as ArrayList, gets object as its element type.
                // Object is then converted as a complex type named Object in namespace System,
                // which has no fields.
                elementTypeOfCollection = typeof(object);
            }
            // A collection whose element type is the collection itself has no list type.
            if (elementTypeOfCollection == clrType)
            {
                conversionErrors.Add(new ConversionError(string.Format(Strings.ErrTypeCannotBeConverted, clrType.FullName)));
                return null;
            }
            // A failed element conversion has already recorded its own error, so this branch
            // returns null without adding another.
            elementOfCollectionDtsType = this.ConvertDotNetType(elementTypeOfCollection, conversionErrors);
            if ((elementOfCollectionDtsType == null))
            {
                return null;
            }
            // List types are shared per element type, so int[] and List<int> both become the one
            // list type of Number.
            ListType listType = this.typeManager.GetOrAddListType(elementOfCollectionDtsType);
            // The recursive element conversion may already have cached this exact type, for
            // example a collection whose element type has a property of the collection's type. Using Add without this check would
            // throw on the duplicate key.
            if (!this.convertedDotNetTypes.ContainsKey(clrType))
            {
                this.convertedDotNetTypes.Add(clrType, listType);
            }
            return listType;
        }
        string DTSName = ComplexTypeBase.Concat(GetComplexTypeName(clrType), clrType.Namespace);
        TypeBase existingDTSType = this.typeManager.GetTypeByFullName(DTSName);
        // A name that is already taken by a simple, list or group type cannot become a complex
        // type.
        if (((existingDTSType != null) 
                    && !(existingDTSType is ComplexType)))
        {
            conversionErrors.Add(new ConversionError(string.Format(Strings.ErrSubtypeNameAlreadyPresent, clrType.FullName)));
            return null;
        }
        // At this point existingDTSType is either null or a ComplexType, so the cast succeeds.
        // Null means the type has to be created.
        complexType = ((ComplexType)existingDTSType);
        if ((complexType == null))
        {
            // The type is registered and cached before its fields are converted, so a property
            // such as Node.Next of type Node resolves to this type through the cache.
            complexType = new ComplexType(this.typeManager, GetComplexTypeName(clrType), clrType.Namespace, clrType.FullName);
            existingDTSType = complexType;
            this.typeManager.AddType(complexType);
            this.convertedDotNetTypes.Add(clrType, complexType);
            this.AddFieldsToComplexType(complexType, clrType, conversionErrors);
        }
        // A complex type that was already in the TypeManager is returned as found: it is not
        // cached here, and no fields are added to it.
        return complexType;
    }
    
    /// <summary>
    /// The complex type's name: the CLR type name with its declaring types and generic arguments, such as
    /// "Outer+Inner" or "Box`1[System.Int32]", so nested classes and closed forms of one generic class
    /// each get their own type. For a plain class it is the CLR type's name.
    /// </summary>
    private static string GetComplexTypeName(System.Type clrType)
    {
        // Example: a type whose namespace is "A.B" and whose ToString() is "A.B.Outer+Inner" gives
        // Substring(4), which is "Outer+Inner". With no namespace, the whole ToString() result is
        // used.
        return ((clrType.Namespace == null) ? clrType.ToString() : clrType.ToString().Substring((clrType.Namespace.Length + 1)));
    }
    
    private void AddFieldsToComplexType(ComplexTypeBase dtsComplexType, System.Type clrComplexType, System.Collections.Generic.List<ConversionError> conversionErrors)
    {
        // Inherited public instance properties are returned even without FlattenHierarchy, which
        // only affects static members.
        System.Reflection.PropertyInfo[] properties = clrComplexType.GetProperties((BindingFlags.Instance | (BindingFlags.Public | BindingFlags.FlattenHierarchy)));
        foreach (PropertyInfo prop in properties)
        {
            // Skips indexers, which take parameters, and write-only properties.
            if (((prop.GetIndexParameters().Length <= 0) 
                        && prop.CanRead))
            {
                // A failed property adds an error but does not stop the loop, so the other
                // properties still become fields.
                TypeBase propDTSType = this.ConvertDotNetType(prop.PropertyType, conversionErrors);
                if ((propDTSType == null))
                {
                    conversionErrors.Add(new ConversionError(string.Format(Strings.ErrCannotAddPropertyToType, prop.Name, clrComplexType.FullName, dtsComplexType.FullName, prop.PropertyType)));
                }
                else
                {
                    // The field stores its type's full name, and FieldInfo.FieldType resolves it
                    // through the TypeManager when read. The property name serves as both the
                    // field name and the origin key, and the field namespace is null.
                    dtsComplexType.AddField(prop.Name, propDTSType.FullName, null, prop.Name);
                }
            }
        }
    }
    
    /// <summary>
    /// Converts a .NET object to a <see cref="DtsValueBase"/> instance.
    /// <note>The value can be of simple .NET type (string, bool, int, float,...) or of complex type which is serializable.
    /// </note>
    /// </summary>
    /// <param name="clrValue">The .NET object to convert.</param>
    /// <returns>A <see cref="DtsValueBase"/> instance that reflects the data from the .NET object given
    /// as parameter.</returns>
    public static DtsValueBase ConvertDotNetValueToDtsValue(object clrValue)
    {
        // Each call gets a fresh TypeManager and converter, so no types or cached values carry
        // over between calls. A null clrValue fails at GetType().
        DotNetToDtsConverter converter = new DotNetToDtsConverter(new TypeManager());
        ConversionError[] errors;
        // The type tree is built first, so the value conversion that follows finds every complex
        // type it needs.
        converter.GetDtsTypeForDotNetType(clrValue.GetType(), out errors);
        if ((errors != null))
        {
            throw new System.Exception(string.Format(Strings.ErrInvalidClrValue, string.Join(Strings.ErrEnumSeparator, errors.Select(error => error.Message).ToArray())));
        }
        DtsValueBase dtsValue = converter.ConvertClrObject(clrValue, true, out errors);
        if ((errors != null))
        {
            throw new System.Exception(string.Format(Strings.ErrCouldNotCreateDtsValueFromClrValue, string.Join(Strings.ErrEnumSeparator, errors.Select(error => error.Message).ToArray())));
        }
        return dtsValue;
    }
    
    /// <summary>
    /// Converts a .NET object to a <see cref="DtsValueBase"/> instance.
    /// <note>The value can be of simple .NET type (string, bool, int, float,...) or of complex type which is serializable.
    /// </note>
    /// </summary>
    /// <param name="clrObject">The .NET object to convert.</param>
    /// <returns>A <see cref="DtsValueBase"/> instance that reflects the data from the .NET object given
    /// as parameter.</returns>
    public DtsValueBase GetDtsObjectFromClrObject(object clrObject)
    {
        // The errors are discarded, so a failed conversion shows up only as null or as partially
        // filled values.
        ConversionError[] conversionErrors = null;
        return this.GetDtsObjectFromClrObject(clrObject, out conversionErrors);
    }
    
    public DtsValueBase GetDtsObjectFromClrObject(object clrObject, out ConversionError[] conversionErrors)
    {
        // With typeMustBeCreated false, complex types must already exist in the TypeManager, while
        // simple and list types are always resolved.
        return this.ConvertClrObject(clrObject, false, out conversionErrors);
    }
    
    internal DtsValueBase ConvertClrObject(object clrObject, bool typeMustBeCreated, out ConversionError[] conversionErrors)
    {
        conversionErrors = null;
        System.Collections.Generic.List<ConversionError> errors = new System.Collections.Generic.List<ConversionError>();
        DtsValueBase result = this.ConvertClrObjectCore(clrObject, typeMustBeCreated, errors);
        if ((errors.Count > 0))
        {
            conversionErrors = errors.ToArray();
        }
        return result;
    }
    
    private DtsValueBase ConvertClrObjectCore(object clrObject, bool typeMustBeCreated, System.Collections.Generic.List<ConversionError> conversionErrors)
    {
        // Null converts to null without an error; FillListItems then adds null items as they are.
        if ((clrObject == null))
        {
            return null;
        }
        if (this.convertedDotNetValues.ContainsKey(clrObject))
        {
            return this.convertedDotNetValues[clrObject];
        }
        // The type comes from the runtime type of the object, not from any declared property or
        // element type.
        TypeBase dTSType = this.GetDtsTypeForClrObjectType(clrObject.GetType(), typeMustBeCreated, conversionErrors);
        if ((dTSType == null))
        {
            return null;
        }
        switch (dTSType.Kind)
        {
            case TypeKind.Simple:
                SimpleType simpleType;
                simpleType = ((SimpleType)dTSType);
                DtsSimpleValue simpleValue = this.typeManager.GetSimpleType(simpleType.SimpleKind).CreateInstance(clrObject);
                this.convertedDotNetValues.Add(clrObject, simpleValue);
                return simpleValue;
            case TypeKind.Complex:
                ComplexType complexType;
                complexType = ((ComplexType)dTSType);
                DtsObject complexValue = complexType.CreateInstance();
                // The value is cached before its fields are filled, so a cycle that leads back to
                // clrObject gets this same DtsObject.
                this.convertedDotNetValues.Add(clrObject, complexValue);
                this.FillFieldValues(complexValue, clrObject, typeMustBeCreated, conversionErrors);
                return complexValue;
            case TypeKind.List:
                ListType listType;
                listType = ((ListType)dTSType);
                DtsList listValue = listType.CreateInstance();
                this.convertedDotNetValues.Add(clrObject, listValue);
                // Lists get their fields filled as well as their items. Only properties with a
                // matching field are set, because FillFieldValues skips any property where
                // TryGetFieldValue returns null.
                this.FillFieldValues(listValue, clrObject, typeMustBeCreated, conversionErrors);
                // The cast holds because only IEnumerable types resolve to a list type.
                this.FillListItems(listValue, ((System.Collections.IEnumerable)(clrObject)), typeMustBeCreated, conversionErrors);
                return listValue;
            case TypeKind.Group:
                // GetDtsTypeForClrObjectType never resolves a group type, so this case throws if
                // it is ever reached.
                throw new System.Exception(Strings.ErrCannotCreateGroupFromClrObject);
            default:
                throw new System.Exception(string.Format(Strings.ErrUnhandledTypeKind));
        }
    }
    
    private void FillFieldValues(DtsObjectBase dtsObject, object clrObject, bool typeMustBeCreated, System.Collections.Generic.List<ConversionError> conversionErrors)
    {
        System.Reflection.PropertyInfo[] properties = clrObject.GetType().GetProperties((BindingFlags.Instance | (BindingFlags.Public | BindingFlags.FlattenHierarchy)));
        foreach (PropertyInfo prop in properties)
        {
            if (((prop.GetIndexParameters().Length <= 0) 
                        && prop.CanRead))
            {
                FieldValue dtsField = dtsObject.TryGetFieldValue(prop.Name);
                if ((dtsField != null))
                {
                    // The visitor reads the property and converts its value with typeMustBeCreated
                    // true. It throws on conversion errors instead of adding them to
                    // conversionErrors.
                    dtsField.EnumerateChangesForwards(new PropertyValueVisitor(clrObject, prop, this));
                }
            }
        }
    }
    
    private void FillListItems(DtsList dtsList, System.Collections.IEnumerable clrList, bool typeMustBeCreated, System.Collections.Generic.List<ConversionError> conversionErrors)
    {
        DtsValueBase itemValue;
        foreach (object item in clrList)
        {
            // Items are converted one by one in enumeration order, and each takes its type from
            // its own runtime type.
            itemValue = this.ConvertClrObjectCore(item, typeMustBeCreated, conversionErrors);
            dtsList.AddItem(itemValue);
        }
    }
    
    /// <summary>
    /// Unlike ConvertDotNetType, this method caches nothing and creates complex types only when
    /// typeMustBeCreated is true.
    /// </summary>
    private TypeBase GetDtsTypeForClrObjectType(System.Type clrType, bool typeMustBeCreated, System.Collections.Generic.List<ConversionError> conversionErrors)
    {
        System.Type clrValueType;
        if (((clrType == typeof(string)) 
                    || ((clrType == typeof(byte[])) 
                    || (DotNetToDtsConverter.valueTypes.Contains(clrType) 
                    || (clrType.IsGenericType 
                    && ((clrType.GetGenericTypeDefinition() == typeof(System.Nullable<>)) 
                    && DotNetToDtsConverter.valueTypes.Contains(clrType.GetGenericArguments().First())))))))
        {
            if ((clrType.IsGenericType && (clrType.GetGenericTypeDefinition() == typeof(System.Nullable<>))))
            {
                clrValueType = clrType.GetGenericArguments().First();
            }
            else
            {
                clrValueType = clrType;
            }
            if ((clrValueType == typeof(string)))
            {
                return this.typeManager.SimpleTypeText;
            }
            if (DotNetToDtsConverter.numericTypes.Contains(clrValueType))
            {
                return this.typeManager.SimpleTypeNumber;
            }
            if ((clrValueType == typeof(bool)))
            {
                return this.typeManager.SimpleTypeBoolean;
            }
            if ((clrValueType == typeof(System.DateTime)))
            {
                return this.typeManager.SimpleTypeDateTime;
            }
            if ((clrValueType == typeof(byte[])))
            {
                return this.typeManager.SimpleTypeBinary;
            }
            conversionErrors.Add(new ConversionError(string.Format(Strings.ErrTypeCannotBeConverted, clrType.FullName)));
            return null;
        }
        if ((clrType.GetInterface(typeof(System.Collections.IEnumerable).Name) != null))
        {
            System.Type elementTypeOfCollection;
            elementTypeOfCollection = null;
            // Here the type itself is not searched, and the generic interface is preferred over
            // the array check. An int[] therefore gives int through its IEnumerable<int>
            // interface.
            System.Type enumerableInterface = clrType.GetInterfaces().SingleOrDefault(s => ((s.IsGenericType && (s.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IEnumerable<>)))));
            if ((enumerableInterface != null))
            {
                elementTypeOfCollection = enumerableInterface.GetGenericArguments().First();
            }
            else if (clrType.IsArray)
            {
                elementTypeOfCollection = clrType.GetElementType();
            }
            else
            {
                elementTypeOfCollection = typeof(object);
            }
            // The element type is resolved recursively, so with typeMustBeCreated false a complex
            // element type must already be registered.
            TypeBase elementOfCollectionDtsType = this.GetDtsTypeForClrObjectType(elementTypeOfCollection, typeMustBeCreated, conversionErrors);
            if ((elementOfCollectionDtsType == null))
            {
                conversionErrors.Add(new ConversionError(string.Format(Strings.ErrCannotConvertElementFromList, elementTypeOfCollection.FullName)));
                return null;
            }
            return this.typeManager.GetOrAddListType(elementOfCollectionDtsType);
        }
        string simpleDTSName = ComplexTypeBase.Concat(GetComplexTypeName(clrType), clrType.Namespace);
        TypeBase dtsComplexType = this.typeManager.GetTypeByFullName(simpleDTSName);
        if ((dtsComplexType == null))
        {
            // Creating the type converts the whole type tree, fields included, and any error
            // aborts this value's conversion.
            if ((typeMustBeCreated == true))
            {
                ConversionError[] typeConversionErrors;
                dtsComplexType = this.GetDtsTypeForDotNetType(clrType, out typeConversionErrors);
                if ((typeConversionErrors != null))
                {
                    conversionErrors.AddRange(typeConversionErrors);
                    return null;
                }
            }
            else
            {
                conversionErrors.Add(new ConversionError(string.Format(Strings.ErrTypeCannotBeConvertedBecauseItDoesNotExist, clrType.FullName)));
                return null;
            }
        }
        // If the name found belongs to a simple, list or group type, that is an error, just as in
        // ConvertDotNetType.
        if (((dtsComplexType != null) 
                    && !(dtsComplexType is ComplexType)))
        {
            conversionErrors.Add(new ConversionError(string.Format(Strings.ErrSubtypeNameAlreadyPresent, clrType.FullName)));
            return null;
        }
        return ((ComplexType)(dtsComplexType));
    }
    
    /// <summary>
    /// Converts a <see cref="DtsValueBase"/> instance to .NET object.
    /// </summary>
    /// <param name="dtsValue">The <see cref="DtsValueBase"/> instance.</param>
    /// <returns>A .NET object that reflects the data from the
    /// <see cref="DtsValueBase"/> instance given as parameter.
    /// The returned value can be of simple .NET type (string, bool, int, float,...) or of a .NET type that reflects
    /// complex type.
    /// </returns>
    public static object ConvertDtsValueToDotNetValue(DtsValueBase dtsValue)
    {
        // Null maps back to null. Only simple values can be turned back into CLR values; any other
        // value throws.
        if ((dtsValue == null))
        {
            return null;
        }
        if ((dtsValue is DtsSimpleValue))
        {
            return ((DtsSimpleValue)(dtsValue)).ClrValue;
        }
        throw new System.Exception(Strings.ErrCannotConvertDTSValueToClrValue);
    }
    
    /// <summary>
    /// Produces the value of one field from one property of one CLR object, converting it through
    /// the shared converter so that its caches apply.
    /// </summary>
    internal sealed class PropertyValueVisitor : IFieldValueVisitor
    {
        
        private System.Reflection.PropertyInfo prop;
        
        private object clrObject;
        
        private DotNetToDtsConverter converter;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyValueVisitor"/> class.
        /// </summary>
        public PropertyValueVisitor(object clrObject, System.Reflection.PropertyInfo prop, DotNetToDtsConverter converter)
        {
            this.prop = prop;
            this.clrObject = clrObject;
            this.converter = converter;
        }
        
        public DtsValueBase VisitField(FieldValue dtsField)
        {
            object propValue;
            try
            {
                // A getter that throws surfaces as TargetInvocationException. The field then gets
                // null, and no error is recorded.
                propValue = this.prop.GetValue(this.clrObject, null);
            }
            catch (System.Reflection.TargetInvocationException)
            {
                return null;
            }
            ConversionError[] conversionErrors;
            // This uses the same converter, so values met before reuse their cached conversions
            // and cycles resolve.
            DtsValueBase propDtsValue = this.converter.ConvertClrObject(propValue, true, out conversionErrors);
            if ((conversionErrors != null))
            {
                throw new System.Exception(string.Format(Strings.ErrUnableToCreateValueFromDotNetProperty, dtsField.FieldInfo.Name, dtsField.FieldInfo.DeclaringType.FullName, string.Join(System.Environment.NewLine, conversionErrors.Select(ce => ce.Message).ToArray())));
            }
            return propDtsValue;
        }
    }
}
}
