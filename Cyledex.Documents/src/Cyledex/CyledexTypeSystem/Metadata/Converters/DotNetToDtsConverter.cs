/*
 * Maps .NET types and object graphs onto the DTS type system held by a TypeManager, and turns
 * simple DTS values back into CLR values. The type walk uses reflection: strings, byte arrays,
 * numbers, booleans and dates become simple types, and enumerables become list types of their
 * converted element type. Any other type becomes a complex type with a field for each readable,
 * non-indexed public property. Object conversion creates an instance of the runtime type's DTS
 * type and gives each complex field a PropertyValueHandler that reads the property later. Both
 * passes cache per converter, which ends recursion on self-referencing types and cyclic graphs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Cyledex.CyledexTypeSystem.Data;
using Cyledex.CyledexTypeSystem.Metadata;

namespace Cyledex.CyledexTypeSystem.Metadata.Converters
{
    /// <summary>
    /// The caches below live as long as the converter, so calls on one instance share types and
    /// converted objects. The static ConvertDotNetValueToDtsValue starts each call with a fresh
    /// converter and a fresh TypeManager.
    /// </summary>
    [ComVisible(true)]
    public class DotNetToDtsConverter
    {
        private TypeManager typeManager;
        /// <summary>
        /// Maps each CLR type to the DTS type this converter built for it. A complex type is added
        /// before its fields are built, so a property whose type leads back to the class being
        /// built finds this entry instead of recursing forever.
        /// </summary>
        private Dictionary<Type, TypeBase> createdTypes = new Dictionary<Type, TypeBase>();
        /// <summary>
        /// Maps each CLR object to its converted value. Keys use the object's own Equals and
        /// GetHashCode, so two boxed 5s share one DTS value. In a cyclic graph, a lookup returns
        /// the value that is still being built.
        /// </summary>
        private Dictionary<object, DtsValueBase> createdObjects= new Dictionary<object, DtsValueBase>();

        public DotNetToDtsConverter(TypeManager typeManager)
        {
            this.typeManager = typeManager;
        }

        internal static string[] GetNumericTypeNames() { return numericTypesFullNames; }
        internal static string[] GetScalarTypeNames() { return simpleTypesFullNames; }

        /// <summary>
        /// Entry point for type conversion. It collects errors from the whole recursive walk and
        /// returns them as an array, left null when nothing failed. A type can come back together
        /// with errors, e.g. a complex type whose unsupported properties were skipped.
        /// </summary>
        public TypeBase GetDtsTypeForDotNetType(Type typeREF, out ConversionError[] conversionErrors)
        {
            conversionErrors = null;
            List<ConversionError> errors = new List<ConversionError>();

            TypeBase simpleOrComplex = PrimitiveGetDtsTypeForDotNetType(typeREF, errors);

            if (errors.Count > 0)
                conversionErrors = errors.ToArray();

            return simpleOrComplex;
        }

        #region Type conversion helpers
        /// <summary>
        /// Every CLR numeric type, plain and nullable, that maps to the single Number simple type.
        /// </summary>
        private static readonly Type[] numeric = new Type[]
        {
            typeof(Int16), typeof(Int32), typeof(Int64),
            typeof(UInt16), typeof(UInt32), typeof(UInt64),
            typeof(Single), typeof(Double), typeof(Decimal),
            typeof(Byte), typeof(SByte),
            typeof(Int16?), typeof(Int32?), typeof(Int64?),
            typeof(UInt16?), typeof(UInt32?), typeof(UInt64?),
            typeof(Single?), typeof(Double?), typeof(Decimal?),
            typeof(Byte ?), typeof(SByte ?)
        };

        /// <summary>
        /// Numeric types plus booleans and dates; together with string and byte[], these are the
        /// types handled as simple.
        /// </summary>
        private static readonly Type[] simpleTypes = numeric.Concat(
            new Type[]
            {
                typeof(bool), typeof(DateTime), typeof(bool?), typeof(DateTime?)
            }
            ).ToArray();

        /// <summary>
        /// Full names are computed once, for callers that compare by name rather than by Type.
        /// </summary>
        private static readonly string[] numericTypesFullNames = numeric.Select(a => a.FullName).ToArray();
        private static readonly string[] simpleTypesFullNames = simpleTypes.Select(a => a.FullName).ToArray();
        #endregion

        #region Primitive conversion methods
        /// <summary>
        /// Recursive core of type conversion. The simple check must run before the enumerable
        /// check, because string and byte[] implement IEnumerable and would otherwise become lists.
        /// A failure adds to errorsREF and returns null, which callers read as the type being
        /// unusable.
        /// </summary>
        private TypeBase PrimitiveGetDtsTypeForDotNetType(Type clrType, List<ConversionError> errorsREF)
        {
            if (createdTypes.ContainsKey(clrType))
                return createdTypes[clrType];
        
            //Simple type:
            if ((clrType == typeof(string)) ||
                (clrType == typeof(byte[])) ||
                (simpleTypes.Contains(clrType)) ||
                clrType.IsGenericType
                && (clrType.GetGenericTypeDefinition() == typeof(Nullable<>))
                && (simpleTypes.Contains(clrType.GetGenericArguments().First()))
                )
            {
                // Nullable<T> is unwrapped so that int? and int both reach the Number branch, e.g.
                // typeof(int?) gives effectiveType Int32.
                Type effectiveType = 
                    clrType.IsGenericType && (clrType.GetGenericTypeDefinition() == typeof(Nullable<>))
                    ? clrType.GetGenericArguments().First()
                    : clrType;

                SimpleTypeKind kind;
                if (effectiveType == typeof(string))
                {
                    kind = SimpleTypeKind.Text;
                }
                else if (numeric.Contains(effectiveType))
                {
                    kind = SimpleTypeKind.Number;
                }
                else if (effectiveType == typeof(bool))
                {
                    kind = SimpleTypeKind.Boolean;
                }
                else if (effectiveType == typeof(DateTime))
                {
                    kind = SimpleTypeKind.DateTime;
                }
                else if (effectiveType == typeof(byte[]))
                {
                    kind = SimpleTypeKind.Binary;
                }
                else
                {
                    errorsREF.Add(new ConversionError(
                        string.Format(ST.PrimitiveGetDtsTypeForDotNetType_UnsupportedSimpleCLRType, clrType.FullName))
                        );
                    return null;
                }
                // The simple type comes from the type manager, so all CLR types of the same kind
                // map to one shared SimpleType instance.
                SimpleType st = typeManager.GetSimpleType(kind);
                createdTypes.Add(clrType, st);
                return st;
            }

            //List type:
            if (clrType.GetInterface(typeof(System.Collections.IEnumerable).Name) != null)
            {
                Type elementClrType = null;
                // An IEnumerable<T> interface type is used as is, because GetInterfaces on it does
                // not list itself. Otherwise the IEnumerable<T> the type implements is looked up;
                // SingleOrDefault throws if the type implements that interface for more than one
                // T.
                Type genericIEnumerable = (clrType.IsInterface && clrType.IsGenericType && (clrType.GetGenericTypeDefinition() == typeof(IEnumerable<>)))
                    ? clrType
                    : clrType.GetInterfaces().SingleOrDefault(l => l.IsGenericType && (l.GetGenericTypeDefinition() == typeof(IEnumerable<>)));
                if (genericIEnumerable != null)
                {
                    // For an array, the element type is read directly, e.g. string[] gives String
                    // and a list of Text.
                    if (clrType.IsArray)
                        elementClrType = clrType.GetElementType();
                    else
                        elementClrType = genericIEnumerable.GetGenericArguments()[0];
                }
                else
                {
                    //if it's just enumerable, the element type has to 'unconcrete'
                    // we need to introspect all possible types of elements deternining true type on concert instance
                    elementClrType = typeof(Object);
                }

                // A non-generic collection falls back to Object, which has no public instance
                // properties and so normally becomes an empty complex type in namespace System.
                // The element conversion recurses here, and any failure there fails the list too.
                TypeBase elementTypeBase = PrimitiveGetDtsTypeForDotNetType(elementClrType, errorsREF);
                if (elementTypeBase == null)
                {
                    return null;
                }

                ListType listType = typeManager.GetOrAddListType(elementTypeBase);

                // The element walk may already have cached clrType, e.g. for a list class whose
                // element type has a property of the list class. Dictionary.Add would throw on
                // that duplicate key.
                if(!createdTypes.ContainsKey(clrType))
                    createdTypes.Add(clrType, listType);

                return listType;
            }

            //Complex type:
            string complexTypeName = ComplexTypeBase.BuildFullName(GetComplexTypeName(clrType), clrType.Namespace);
            // A type with the same full name that is already registered in the type manager is
            // reused, and its fields are not rebuilt. A non-complex type under that name is an
            // error.
            TypeBase complexTypeBase = typeManager.GetTypeByFullName(complexTypeName);
            if (complexTypeBase != null && !(complexTypeBase is ComplexType))
            {
                errorsREF.Add(new ConversionError(
                    string.Format(ST.PrimitiveGetDtsTypeForDotNetType_TypeAlreadyPresentForName, clrType.FullName))
                    );
                return null;
            }

            ComplexType complexType = (ComplexType)complexTypeBase;
            if (complexType == null)
            {
                //Type mapping not for this type name yet establised.. create identity mapping
                complexType = new ComplexType(typeManager, GetComplexTypeName(clrType), clrType.Namespace, clrType.FullName);
                complexTypeBase = complexType;
                this.typeManager.RegisterType(complexType);
                // The type is cached and registered before its fields are built, so recursive
                // properties resolve to this unfinished type. It stays registered even if some of
                // its properties fail.
                createdTypes.Add(clrType, complexType);
                BuildFieldsFromClrType(complexType, clrType, errorsREF);
            }
            
            return complexType;

        } 

        /// <summary>
        /// The complex type's name: the CLR type name with its declaring types and generic arguments, such as
        /// "Outer+Inner" or "Box`1[System.Int32]", so nested classes and closed forms of one generic class
        /// each get their own type. For a plain class it is the CLR type's name.
        /// </summary>
        private static string GetComplexTypeName(Type clrType)
        {
            // Strips the namespace and its dot from the display name, e.g. namespace "Shop" and
            // "Shop.Order+Line" give "Order+Line" (4 + 1 characters removed). Types in the global
            // namespace keep the whole string.
            return clrType.Namespace == null ? clrType.ToString() : clrType.ToString().Substring(clrType.Namespace.Length + 1);
        }

        /// <summary>
        /// Adds a field for each public instance property that has a getter and no index
        /// parameters. The field is named after the property and typed with the converted property
        /// type.
        /// </summary>
        private void BuildFieldsFromClrType(ComplexTypeBase dtsContainer, Type clrObjectType, List<ConversionError> errorsREF)
        {
            //Fields:
            PropertyInfo[] properties = clrObjectType.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy);
            foreach (PropertyInfo prop in properties)
            {
                // Indexers are left out because their accessors take parameters. Write-only
                // properties fail CanRead, and their setter also takes a parameter.
                if ((prop.GetAccessors()[0].GetParameters().Length == 0) && prop.CanRead)
                {
                    TypeBase ft = PrimitiveGetDtsTypeForDotNetType(prop.PropertyType, errorsREF);
                    // A property whose type cannot be converted is skipped with an error, and the
                    // remaining properties are still added.
                    if (ft == null)
                    {
                        errorsREF.Add(new ConversionError(
                            string.Format(ST.BuildFieldsFromClrType_CantGetDtsTypeForRuntimeType, prop.Name, clrObjectType.FullName, dtsContainer.FullName, prop.PropertyType))
                            );
                    }
                    else
                    {
                        // The field type is passed by its full name, not as the TypeBase object.
                        dtsContainer.CreateField(prop.Name, ft.FullName, null, prop.Name);
                    }
                }
            }
        }
        #endregion
    

        #region Object conversion methods
        /// <summary>
        /// Converts a standalone value with its own TypeManager. It builds all needed types first
        /// and throws if that reports any error, then converts the value with missing types
        /// allowed. clrValue must not be null, since its runtime type is read first.
        /// </summary>
        public static DtsValueBase ConvertDotNetValueToDtsValue(object clrValue)
        {
            DotNetToDtsConverter converter = new DotNetToDtsConverter(new TypeManager());
            ConversionError[] errors;

            converter.GetDtsTypeForDotNetType(clrValue.GetType(), out errors);

            if (errors != null)
            {
                throw new Exception(
                    string.Format(ST.ConvertDotNetValueToDtsValue_TypeBuildFailed, string.Join(",", errors.Select(a=>a.Message).ToArray()))
                    );
            }

            // Object conversion can meet runtime types the type walk did not see, such as a
            // derived class stored in a list. It reports its own errors, so they are checked
            // again.
            var dtsValue = converter.ConvertClrValue(clrValue, true, out errors);

            if (errors != null)
            {
                throw new Exception(
                    string.Format(ST.ConvertDotNetValueToDtsValue_CreateObjectFailed, string.Join(",", errors.Select(a => a.Message).ToArray()))
                    );
            }

            return dtsValue;
        }

        /// <summary>
        /// Converts without creating missing complex types, so a class not already registered gives
        /// null in its place. Any errors are dropped.
        /// </summary>
        public DtsValueBase GetDtsObjectFromClrObject(object clrObject)
        {
            ConversionError[] errors;
            return ConvertClrValue(clrObject, false, out errors);
        }

        public DtsValueBase GetDtsObjectFromClrObject(object clrObject, out ConversionError[] conversionErrors)
        {
            return ConvertClrValue(clrObject, false, out conversionErrors);
        }

        /// <summary>
        /// createMissingTypes decides whether unknown complex types are built on the fly or
        /// reported as errors. Errors come back as an array, null when there are none.
        /// </summary>
        internal DtsValueBase ConvertClrValue(object clrObject, bool createMissingTypes, out ConversionError[] conversionErrors)
        {
            conversionErrors = null;
            List<ConversionError> errors = new List<ConversionError>();

            DtsValueBase dtsValue = PrimitiveGetDtsObjectFromClrObject(clrObject, createMissingTypes, errors);

            if (errors.Count > 0)
                conversionErrors = errors.ToArray();

            return dtsValue;
        }

        /// <summary>
        /// Recursive core of object conversion; null converts to null without an error.
        /// </summary>
        private DtsValueBase PrimitiveGetDtsObjectFromClrObject(object clrObject, bool createMissingTypes, List<ConversionError> errorsREF)
        {
            if (clrObject == null)
                return null;

            // Each value is cached before its contents are filled, so a list that contains itself,
            // or another cycle, ends here with the value being built.
            if (createdObjects.ContainsKey(clrObject))
                return createdObjects[clrObject];

            // The DTS type comes from the object's runtime type, not its declared type. A boxed
            // int? arrives as Int32, and a derived class gets its own complex type.
            TypeBase dtsType = PrimitiveGetDtsTypeForClrTypeWithParams(clrObject.GetType(), createMissingTypes, errorsREF);
            if (dtsType == null)
                return null;

            switch (dtsType.Kind)
            {
                case TypeKind.Simple:
                    {
                        SimpleType st = (SimpleType)dtsType;
                        // The CLR object is wrapped as is by the simple type the type manager
                        // holds for this kind.
                        var value = typeManager.GetSimpleType(st.SimpleKind).CreateInstance(clrObject);
                        createdObjects.Add(clrObject, value);
                        return value;
                    }
                case TypeKind.Complex:
                    {
                        var so = ((ComplexType)dtsType).CreateInstance();
                        createdObjects.Add(clrObject, so);
                        // Fields are only wired here. Property values are read later, when each
                        // field is resolved.
                        FillComplexTypeInstenceFromClrObject(so, clrObject, createMissingTypes, errorsREF);
                        return so;
                    }
                case TypeKind.List:
                    {
                        var lo = ((ListType)dtsType).CreateInstance();
                        createdObjects.Add(clrObject, lo);
                        // A list instance gets both its field values and its items. Items are
                        // converted right away, in enumeration order.
                        FillComplexTypeInstenceFromClrObject(lo, clrObject, createMissingTypes, errorsREF);
                        FillListValueFromClrObject(lo, (System.Collections.IEnumerable)clrObject, createMissingTypes, errorsREF);
                        return lo;
                    }
                case TypeKind.Group:
                       throw new Exception("Group values can not be created from .NET objects.");
                default:
                       throw new Exception(ST.PrimitiveGetDtsObjectFromClrObject_UnableToResultTypeInstanceFromType );
            }
        }

        /// <summary>
        /// Gives a PropertyValueHandler to each property whose name matches a field of the
        /// instance. Properties without a matching field are ignored, and no value is read yet.
        /// </summary>
        private void FillComplexTypeInstenceFromClrObject(DtsObjectBase dtsObject, object clrObject, bool createMissingTypes, List<ConversionError> errorsREF)
        {
            PropertyInfo[] properties = clrObject.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy);
            foreach (PropertyInfo prop in properties)
            {
                if ((prop.GetAccessors()[0].GetParameters().Length == 0) && prop.CanRead)
                {
                    FieldValue destFeld = dtsObject.TryGetFieldValue(prop.Name);
                    if (destFeld != null)
                    {
                        // The handler keeps this converter, so later reads share its object cache.
                        destFeld.SetValueProvider(new PropertyValueHandler(this, clrObject, prop));
                    }
                }
            }
        }

        /// <summary>
        /// A null item, or one that fails to convert, is added as null, and any failure is recorded
        /// in errorsREF.
        /// </summary>
        private void FillListValueFromClrObject(DtsList dtsList, System.Collections.IEnumerable clrCollection, bool createMissingTypes, List<ConversionError> errorsREF)
        {
            foreach (object clrItem in clrCollection)
            {
                DtsValueBase iv = PrimitiveGetDtsObjectFromClrObject(clrItem, createMissingTypes, errorsREF);
                dtsList.AddItem(iv);
            }
        }

        /// <summary>
        /// Type lookup for object conversion. Unlike PrimitiveGetDtsTypeForDotNetType, it keeps no
        /// cache of its own and takes simple types from the type manager's fixed properties. It
        /// creates a complex type only when createMissingTypes is set.
        /// </summary>
        private TypeBase PrimitiveGetDtsTypeForClrTypeWithParams(Type clrType, bool createMissingTypes, List<ConversionError> errorsREF)
        {
            //Simple type:
            if ((clrType == typeof(string)) ||
                (clrType == typeof(byte[])) ||
                (simpleTypes.Contains(clrType)) ||
                clrType.IsGenericType 
                && (clrType.GetGenericTypeDefinition() == typeof(Nullable<>))
                && (simpleTypes.Contains(clrType.GetGenericArguments().First()))
                )
            {
                Type effectiveType =
                    clrType.IsGenericType && (clrType.GetGenericTypeDefinition() == typeof(Nullable<>))
                    ? clrType.GetGenericArguments().First()
                    : clrType;

                if (effectiveType == typeof(string))
                {
                    return typeManager.SimpleTypeText;
                }
                if (numeric.Contains(effectiveType))
                {
                    return typeManager.SimpleTypeNumber;
                }
                if (effectiveType == typeof(bool))
                {
                    return typeManager.SimpleTypeBoolean;
                }
                if (effectiveType == typeof(DateTime))
                {
                    return typeManager.SimpleTypeDateTime;
                }
                if (effectiveType == typeof(byte[]))
                {
                    return typeManager.SimpleTypeBinary;
                }

                errorsREF.Add(new ConversionError(string.Format(
                    ST.PrimitiveGetDtsTypeForBaseDotNetType_UnsupportedSimpleCLRType, clrType.FullName)));
                return null;
            }

            //List type:
            if (clrType.GetInterface(typeof(System.Collections.IEnumerable).Name) != null)
            {
                Type elementClrType = null;
                // clrType is a runtime type here, never an interface, so only implemented
                // interfaces are searched. One-dimensional arrays implement IEnumerable<T>, so
                // string[] still gives String.
                var genericIEnumerable = clrType.GetInterfaces().SingleOrDefault(l => l.IsGenericType && (l.GetGenericTypeDefinition() == typeof(IEnumerable<>)));
                if (genericIEnumerable != null)
                {
                    elementClrType = genericIEnumerable.GetGenericArguments().First();
                }
                else if (clrType.IsArray)
                {
                    elementClrType = clrType.GetElementType();
                }
                else
                {
                    //if it's just enumerable, the element type has to 'unconcrete'
                    // we need to introspect all possible types of elements deternining true type on concert instance
                    elementClrType = typeof(Object);
                }

                // The element type is the declared one, so a non-generic collection needs the
                // Object complex type, which must already exist when createMissingTypes is false.
                // Each item is still converted by its own runtime type later.
                TypeBase elementDtsType = PrimitiveGetDtsTypeForClrTypeWithParams(elementClrType, createMissingTypes, errorsREF);
                if (elementDtsType == null)
                {
                    errorsREF.Add(new ConversionError(
                        string.Format(ST.PrimitiveGetDtsTypeForDotNetType_CanNotCreateTypeForElementOfClrCollection, elementClrType.FullName)));
                    return null;
                }
                return typeManager.GetOrAddListType(elementDtsType);
            }

            //Complex type:
            string complexTypeName = ComplexTypeBase.BuildFullName(GetComplexTypeName(clrType), clrType.Namespace);
            // Complex types are found by the same full name PrimitiveGetDtsTypeForDotNetType
            // registers them under, so types built earlier are reused.
            TypeBase complexType = typeManager.GetTypeByFullName(complexTypeName);
            if (complexType == null)
            {
                if (createMissingTypes)
                {
                    ConversionError[] errors;
                    // Builds the type with the full recursive walk, which also fills createdTypes.
                    // Any error there fails this lookup, even when the type itself was created.
                    complexType = GetDtsTypeForDotNetType(clrType, out errors);
                    if (errors != null)
                    {
                        errorsREF.AddRange(errors);
                        return null;
                    }
                }
                else
                {
                    errorsREF.Add(new ConversionError(
                        string.Format(ST.PrimitiveGetDtsTypeForBaseDotNetType_UnknownClrTypeOnWithRuntimeTypesCreationDisabled, clrType.FullName))
                        );
                    return null;
                }
            }
            // A name already held by a non-complex type is rejected.
            if (complexType != null && !(complexType is ComplexType))
            {
                errorsREF.Add(new ConversionError(
                    string.Format(ST.PrimitiveGetDtsTypeForDotNetType_TypeAlreadyPresentForName, clrType.FullName))
                    );
                return null;
            }
            return (ComplexType)complexType;
        
        }
        
        /// <summary>
        /// Only simple values carry a CLR value: null maps to null, and any list or complex value
        /// throws.
        /// </summary>
        public static object ConvertDtsValueToDotNetValue(DtsValueBase dtsValue)
        {
            if (dtsValue == null)
                return null;
            if (dtsValue is DtsSimpleValue)
                return ((DtsSimpleValue)dtsValue).ClrValue;
            else
                throw new Exception(ST.ConvertDtsValueToDotNetValue_ObjectsCantBeConvertedToClrValues);
        }
        #endregion

        /// <summary>
        /// Supplies a field's value on demand by reading one property of one CLR object and
        /// converting the result with the owning converter.
        /// </summary>
        internal sealed class PropertyValueHandler : ValueProvider
        {
            private DotNetToDtsConverter converter;
            private object clrObject;
            private PropertyInfo property;

            public PropertyValueHandler(DotNetToDtsConverter converter, object clrObject, PropertyInfo property)
            {
                this.converter = converter;
                this.clrObject = clrObject;
                this.property = property;
            }

            public DtsValueBase ResolveValue(FieldValue fieldValue)
            {
                object clrValue;
                // A getter that throws gives a null field value instead of an exception;
                // reflection wraps the getter's exception in TargetInvocationException.
                try
                {
                    clrValue = property.GetValue(clrObject, null);
                }
                catch (TargetInvocationException)
                {
                    return null;
                }

                ConversionError[] conversionErrors;
                // Missing types are created here, so a property holding a derived class not seen
                // while building types still converts. Errors throw with the field name and
                // declaring type, while a null property value simply gives null.
                var value = converter.ConvertClrValue(clrValue, true, out conversionErrors);
                if (conversionErrors != null)
                {
                    throw new Exception(string.Format(
                        ST.FillComplexTypeInstenceFromClrObject_InvalidValueForAssigment, fieldValue.FieldInfo.Name, fieldValue.FieldInfo.DeclaringType.FullName,
                        string.Join(Environment.NewLine, conversionErrors.Select(a => a.Message).ToArray())));
                }

                return value;
            }
        }
    }
}
