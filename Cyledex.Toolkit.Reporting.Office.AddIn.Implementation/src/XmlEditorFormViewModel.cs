/*
 * Lets a dialog edit one data source's preview data as XML. The constructor looks up the stored
 * preview data and, for an XML or HDM schema, exposes it as an editable XElement together with an
 * XmlSchemaSet. For HDM, that schema set is generated from the root value type by the nested
 * converter. OnOk turns the edited XElement back into preview data and stores it on the template,
 * while OnCancel only closes the window. One HdmSerializationContext instance is passed to the
 * converter, the serializer and the deserializer. The converter builds a data schema that imports
 * a small infrastructure schema in the hdm namespace, then compiles both together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Cyledex.Xml;
using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// View model for the XML editor window; the window reads Xml and XmlSchemaSet and calls OnOk
    /// or OnCancel, and closing is signalled through DialogResult and WindowAction.
    /// </summary>
    internal class XmlEditorFormViewModel : WindowFormViewModel
    {
        /// <summary>
        /// Backing field for Xml; it stays null when there is no preview data or the stored data
        /// has an unexpected kind.
        /// </summary>
        private XElement _xml;

        /// <summary>
        /// One context per view model, so schema generation, serialization in the constructor and
        /// deserialization in OnOk all see the same instance.
        /// </summary>
        private readonly Cyledex.Toolkit.Reporting.Data.Hdm.Serialization.HdmSerializationContext
            _hdmSerializationContext =
                new Cyledex.Toolkit.Reporting.Data.Hdm.Serialization.HdmSerializationContext();

        public XmlEditorFormViewModel(DataSource dataSource, UIServices uiServices)
            : base(uiServices)
        {
            DataSource = dataSource;
            // With no stored preview data the constructor returns here, leaving both Xml and
            // XmlSchemaSet null whatever the schema kind is.
            if (!UIServices.TemplateController.Template.PreviewData.TryGetDataSourcePreviewData(DataSource,
                    out var dataSourceData))
                return;

            switch (DataSource.Schema)
            {
                case XmlDataSourceSchema xmlSchema:
                {
                    XmlSchemaSet = xmlSchema.XmlSchemaSet;
                    // If the stored data is not XML data, the schema is still set but Xml remains
                    // null.
                    if (dataSourceData is Data.DataSourcePackage.XmlDataSourceData xmlSchemaData)
                        Xml = xmlSchemaData.XElement;
                }
                    break;
                case HdmDataSourceSchema hdmSchema:
                {
                    XmlSchemaSet = HdmTypeToXmlSchemaConverter.Convert(hdmSchema.RootValueType,
                        _hdmSerializationContext);
                    if (dataSourceData is Data.DataSourcePackage.HdmDataSourceData hdmSchemaData)
                    {
                        // The serializer's output wraps the value, and its first child element
                        // becomes the editable root; with no child elements, FirstOrDefault leaves
                        // Xml null.
                        Xml = Data.Hdm.Serialization.HdmDataSerializer
                            .Serialize(hdmSchemaData.Value, _hdmSerializationContext)
                            .Elements().FirstOrDefault();
                    }
                }
                    break;
                default:
                    // Any schema that is neither XML nor HDM throws, and the message reports the
                    // type of the stored data rather than the schema.
                    throw new Exception($"Object is of invalid type {dataSourceData.GetType()}.");
            }
        }

        public DataSource DataSource { get; }

        /// <summary>
        /// Edits from the window arrive through this setter, which goes through the base class's
        /// SetProperty.
        /// </summary>
        public XElement Xml
        {
            get => _xml;
            set => SetProperty(ref _xml, value);
        }

        /// <summary>
        /// Assigned only in the constructor; stays null when no preview data was found.
        /// </summary>
        public System.Xml.Schema.XmlSchemaSet XmlSchemaSet { get; }

        /// <summary>
        /// Converts the edited XML back by the same schema switch as the constructor and stores it;
        /// when Xml is null, nothing is stored and the dialog still closes with OK.
        /// </summary>
        public void OnOk()
        {
            if (Xml != null)
            {
                try
                {
                    Data.DataSourcePackage.IDataSourceData data;
                    switch (DataSource.Schema)
                    {
                        case XmlDataSourceSchema xmlSchema:
                            data = Data.DataSourcePackage.XmlDataSourceData.From(Xml);
                            break;

                        case HdmDataSourceSchema hdmSchema:
                        {
                            // Rebuilds the HDM value from the edited XML against the schema's root
                            // value type, using the shared context.
                            var hdmData = Data.Hdm.Serialization.HdmDataDeserializer.Deserialize(Xml,
                                hdmSchema.RootValueType, _hdmSerializationContext, false);
                            data = Data.DataSourcePackage.HdmDataSourceData.From(hdmData);
                        }
                            break;
                        default:
                            throw new ValueOfUnsupportedTypeException(DataSource.Schema);
                    }

                    // Stored only after conversion succeeded, so a failing conversion leaves the
                    // previously stored preview data unchanged.
                    UIServices.TemplateController.Template.PreviewData.SetDataSourcePreviewData(DataSource,
                        data);
                }
                catch (Exception)
                {
                    // Any exception, including one from storing, shows this warning and returns
                    // before DialogResult and WindowAction are set, so the window stays open for
                    // further edits.
                    NotificationBox.ShowWarning(
                        "The changes could not be saved due to errors in the preview data XML. Please fix all errors and warnings and then try again.");
                    return;
                }
            }

            // Reached on success or when there was nothing to save.
            DialogResult = DialogResult.OK;
            WindowAction = WindowAction.Close;
        }

        /// <summary>
        /// Closes without storing anything, so edits made to Xml are dropped.
        /// </summary>
        public void OnCancel()
        {
            DialogResult = DialogResult.Cancel;
            WindowAction = WindowAction.Close;
        }

        /// <summary>
        /// Generates an XSD for an HDM type tree. Each Convert call uses a fresh instance, so the
        /// type caches below start empty per conversion.
        /// </summary>
        private class HdmTypeToXmlSchemaConverter
        {
            private readonly Data.Hdm.Serialization.XmlNameProvider _xmlNameProvider;

            /// <summary>
            /// Maps each enum, record and collection type to its generated type element. Entries
            /// are added before recursing into fields or items, so a type that refers back to
            /// itself finds its entry and gets a name instead of recursing forever. The values
            /// become the top-level type declarations of the data schema.
            /// </summary>
            private readonly Dictionary<Data.Hdm.IType, XElement>
                _typeToComplexTypeSchemaXElement =
                    new Dictionary<Data.Hdm.IType, XElement>();

            /// <summary>
            /// Records the name given to each nullable primitive simple type; Dictionary.Add throws
            /// on a repeat, so each primitive may be registered once per instance.
            /// </summary>
            private readonly Dictionary<Data.Hdm.IType, string> _typeToSchemaXmlNameMappings =
                new Dictionary<Data.Hdm.IType, string>();

            private readonly Data.Hdm.Serialization.HdmSerializationContext _hdmSerializationContext;

            private HdmTypeToXmlSchemaConverter(
                Data.Hdm.Serialization.HdmSerializationContext hdmSerializationContext)
            {
                _hdmSerializationContext = hdmSerializationContext;
                _xmlNameProvider = new Data.Hdm.Serialization.XmlNameProvider(_hdmSerializationContext);
            }

            /// <summary>
            /// Entry point: builds the data schema and infrastructure schema for the given root
            /// type, reading names from the supplied context.
            /// </summary>
            public static System.Xml.Schema.XmlSchemaSet Convert(Data.Hdm.IType typeHDM,
                Data.Hdm.Serialization.HdmSerializationContext hdmSerializationContext)
            {
                var instance = new HdmTypeToXmlSchemaConverter(hdmSerializationContext);
                return instance.Convert_Implementation(typeHDM);
            }

            /// <summary>
            /// Both schemas go into one set before Compile, so the data schema's import of the hdm
            /// namespace can be resolved against the infrastructure schema.
            /// </summary>
            private System.Xml.Schema.XmlSchemaSet Convert_Implementation(Data.Hdm.IType typeHDM)
            {
                var schemaSet = new System.Xml.Schema.XmlSchemaSet();

                var dataSchema = CreateDataSchema(typeHDM);
                schemaSet.Add(dataSchema);

                var hdmInfrastructureSchema = CreateHdmInfrastructureSchema();
                schemaSet.Add(hdmInfrastructureSchema);

                schemaSet.Compile();
                return schemaSet;
            }

            /// <summary>
            /// The root element is built first because building it recursively fills the type
            /// cache. The cached types are appended only afterwards, which keeps xs:import as the
            /// first child, as XSD requires imports before other declarations.
            /// </summary>
            private System.Xml.Schema.XmlSchema CreateDataSchema(Data.Hdm.IType typeHDM)
            {
                var schemaXDocument = new XDocument();
                var schemaXElement = schemaXDocument.AddElement(Names.XN.xs.Schema);
                schemaXElement.AddNamespaceDeclarationAttribute("xs", Names.XN.xs.NS);
                schemaXElement.AddNamespaceDeclarationAttribute("hdm",
                    XN.hdm.NS);
                schemaXElement.AddElement(Names.XN.xs.Import).AddAttribute(Names.XN.xs._Namespace,
                    XN.hdm.NS.NamespaceName);
                var rootElementSchemaXElement = CreateRootSchemaElement(typeHDM);

                // Declares the nullable simple types that GetPrimitiveTypeSchemaTypeName refers to
                // by name; without them, any attribute using an OrEmpty type would fail to
                // compile.
                CreateAndAddNullableXsdSimpleTypes(schemaXElement);

                // The cached type elements were created unattached, so they are added directly as
                // children of the schema element.
                schemaXElement.Add(_typeToComplexTypeSchemaXElement.Values);
                schemaXElement.Add(rootElementSchemaXElement);

                return LoadXmlSchema(schemaXDocument);
            }

            /// <summary>
            /// String is not in this list because xs:string already accepts an empty value.
            /// </summary>
            private void CreateAndAddNullableXsdSimpleTypes(XElement schemaXElement)
            {
                AddNullableXsdSimpleTypeForPrimitiveType(Data.Hdm.DecimalType.Instance, schemaXElement);
                AddNullableXsdSimpleTypeForPrimitiveType(Data.Hdm.BooleanType.Instance, schemaXElement);
                AddNullableXsdSimpleTypeForPrimitiveType(Data.Hdm.DateTimeType.Instance, schemaXElement);
                AddNullableXsdSimpleTypeForPrimitiveType(Data.Hdm.DurationType.Instance, schemaXElement);
                AddNullableXsdSimpleTypeForPrimitiveType(Data.Hdm.BinaryType.Instance, schemaXElement);
            }

            /// <summary>
            /// Builds a simple type that is a union of the built-in XSD type and an empty string.
            /// For example, a type whose Name is "Decimal" yields "DecimalOrEmpty", which accepts
            /// both "12.5" and "".
            /// </summary>
            private void AddNullableXsdSimpleTypeForPrimitiveType(Data.Hdm.PrimitiveType primitiveTypeHDM,
                XElement schemaXElement)
            {
                string schemaXsdTypeXmlName;

                switch (primitiveTypeHDM)
                {
                    // Passing StringType here throws, since strings need no custom type.
                    case Data.Hdm.StringType _:
                        throw new Exception(
                            $"{typeof(Data.Hdm.StringType)} doesn't need to have defined a custom type in XSD schema.");

                    case Data.Hdm.DecimalType _:
                        schemaXsdTypeXmlName = "xs:decimal";
                        break;

                    case Data.Hdm.BooleanType _:
                        schemaXsdTypeXmlName = "xs:boolean";
                        break;

                    case Data.Hdm.DateTimeType _:
                        schemaXsdTypeXmlName = "xs:dateTime";
                        break;

                    case Data.Hdm.DurationType _:
                        schemaXsdTypeXmlName = "xs:duration";
                        break;

                    case Data.Hdm.BinaryType _:
                        schemaXsdTypeXmlName = "xs:base64Binary";
                        break;

                    default:
                        throw new ValueOfUnsupportedTypeException(primitiveTypeHDM);
                }

                var typeXElement = schemaXElement.AddElement(Names.XN.xs.SimpleType);
                // Uses the same name formula as attribute declarations, so references and
                // definitions agree.
                var typeXmlName = GetPrimitiveTypeSchemaTypeName(primitiveTypeHDM);
                typeXElement.AddAttribute(Names.XN.xs._Name, typeXmlName);
                var unionXElement = typeXElement.AddElement(Names.XN.xs.Union);
                unionXElement.AddAttribute(Names.XN.xs._MemberTypes, schemaXsdTypeXmlName);
                // The anonymous union member is a string restricted to length 0, the form taken by
                // an empty value.
                var restrictionXElement =
                    unionXElement.AddElement(Names.XN.xs.SimpleType).AddElement(
                        Names.XN.xs.Restriction);
                restrictionXElement.AddAttribute(Names.XN.xs._Base, "xs:string");

                restrictionXElement.AddElement(Names.XN.xs.Length)
                    .AddAttribute(Names.XN.xs._Value, 0);

                // Registration comes last, so a throwing switch case leaves the mapping unchanged.
                _typeToSchemaXmlNameMappings.Add(primitiveTypeHDM, typeXmlName);
            }

            /// <summary>
            /// Builds the global element for the root. It is named from typeHDM.Name directly
            /// instead of the name provider, and it is returned unattached so CreateDataSchema can
            /// append it after the type declarations.
            /// </summary>
            private XElement CreateRootSchemaElement(Data.Hdm.IType typeHDM)
            {
                var rootElementSchemaXElement = new XElement(Names.XN.xs.Element);
                rootElementSchemaXElement.AddAttribute(Names.XN.xs._Name, typeHDM.Name);
                var schemaTypeXmlName = EnsureSchemaTypeForType(typeHDM);
                rootElementSchemaXElement.AddAttribute(Names.XN.xs._Type, schemaTypeXmlName);
                return rootElementSchemaXElement;
            }

            /// <summary>
            /// Dispatches on the HDM type kind and returns the schema type name to reference.
            /// Primitive names are computed each time, while enum, record and collection types are
            /// generated once and cached.
            /// </summary>
            private string EnsureSchemaTypeForType(Data.Hdm.IType typeHDM)
            {
                string schemaTypeXmlName;
                switch (typeHDM)
                {
                    case Data.Hdm.PrimitiveType primitiveTypeHDM:
                        schemaTypeXmlName = GetPrimitiveTypeSchemaTypeName(primitiveTypeHDM);
                        break;

                    case Data.Hdm.EnumType enumTypeHDM:
                        schemaTypeXmlName = EnsureSchemaTypeForEnumType(enumTypeHDM);
                        break;

                    case Data.Hdm.RecordType recordTypeHDM:
                        schemaTypeXmlName = EnsureSchemaTypeForRecordType(recordTypeHDM);
                        break;

                    case Data.Hdm.CollectionType collectionTypeHDM:
                        schemaTypeXmlName = EnsureSchemaTypeForCollectionType(collectionTypeHDM);
                        break;

                    default:
                        throw new ValueOfUnsupportedTypeException(typeHDM);
                }

                return schemaTypeXmlName;
            }

            /// <summary>
            /// Maps string to the built-in xs:string and the five other primitives to their OrEmpty
            /// names; any other primitive type throws.
            /// </summary>
            private string GetPrimitiveTypeSchemaTypeName(Data.Hdm.PrimitiveType primitiveTypeHDM)
            {
                switch (primitiveTypeHDM)
                {
                    case Data.Hdm.StringType _:
                        return "xs:string";

                    case Data.Hdm.DecimalType _:
                    case Data.Hdm.BooleanType _:
                    case Data.Hdm.DateTimeType _:
                    case Data.Hdm.DurationType _:
                    case Data.Hdm.BinaryType _:
                        return primitiveTypeHDM.Name + "OrEmpty";

                    default:
                        throw new ValueOfUnsupportedTypeException(primitiveTypeHDM);
                }
            }

            /// <summary>
            /// Builds a string restriction listing each enum value name plus an empty value that
            /// stands for null. For example, values A and B give enumerations "A", "B" and "".
            /// </summary>
            private string EnsureSchemaTypeForEnumType(Data.Hdm.EnumType enumTypeHDM)
            {
                string typeName;
                if (!_typeToComplexTypeSchemaXElement.TryGetValue(enumTypeHDM,
                        out var typeSchemaXElement))
                {
                    typeSchemaXElement = new XElement(Names.XN.xs.SimpleType);
                    typeName = _xmlNameProvider.GetTypeXmlName(enumTypeHDM, out _);
                    typeSchemaXElement.AddAttribute(Names.XN.xs._Name, typeName);
                    var restrictionXElement = typeSchemaXElement.AddElement(Names.XN.xs.Restriction);
                    restrictionXElement.AddAttribute(Names.XN.xs._Base, "xs:string");
                    _typeToComplexTypeSchemaXElement.Add(enumTypeHDM, typeSchemaXElement);

                    foreach (var enumValue in enumTypeHDM.Values)
                    {
                        var valueXElement = restrictionXElement.AddElement(Names.XN.xs.Enumeration);
                        valueXElement.AddAttribute(Names.XN.xs._Value, enumValue.Name);
                    }

                    var nullAsEmptyStringValueXElement = restrictionXElement.AddElement(Names.XN.xs.Enumeration);
                    // This empty enumeration lets an enum attribute hold "" without failing
                    // validation.
                    nullAsEmptyStringValueXElement.AddAttribute(Names.XN.xs._Value, "");
                }
                else
                {
                    // Already generated: the name is read back from the cached element's name
                    // attribute.
                    typeName = typeSchemaXElement.Attribute(Names.XN.xs._Name).Value;
                }

                return typeName;
            }

            /// <summary>
            /// Builds a complex type in which record and collection fields become optional child
            /// elements and primitive and enum fields become attributes. Two passes over the fields
            /// are needed because XSD requires the content model to precede attribute declarations.
            /// </summary>
            private string EnsureSchemaTypeForRecordType(Data.Hdm.RecordType recordTypeHDM)
            {
                string recordTypeName;
                if (!_typeToComplexTypeSchemaXElement.TryGetValue(recordTypeHDM,
                        out var typeSchemaXElement))
                {
                    typeSchemaXElement = new XElement(Names.XN.xs.ComplexType);
                    recordTypeName = _xmlNameProvider.GetTypeXmlName(recordTypeHDM, out _);
                    typeSchemaXElement.AddAttribute(Names.XN.xs._Name, recordTypeName);
                    _typeToComplexTypeSchemaXElement.Add(recordTypeHDM, typeSchemaXElement);

                    XElement recordSubItemsXElement = null;
                    foreach (var fieldHDM in recordTypeHDM.Fields)
                    {
                        if (fieldHDM.Type is Data.Hdm.RecordType || fieldHDM.Type is Data.Hdm.CollectionType)
                        {
                            // The xs:all group is created lazily, so a record with only scalar
                            // fields gets no content model and therefore no child elements.
                            recordSubItemsXElement ??=
                                typeSchemaXElement.AddElement(Names.XN.xs.All);

                            var itemXElement = recordSubItemsXElement.AddElement(Names.XN.xs.Element);
                            itemXElement.AddAttribute(Names.XN.xs._MinOccurs, 0);
                            // Each nested field may appear at most once and may be absent; xs:all
                            // does not fix their order.
                            itemXElement.AddAttribute(Names.XN.xs._MaxOccurs, 1);

                            var itemXmlName = _xmlNameProvider.GetFieldXmlName(recordTypeHDM, fieldHDM, out _);
                            itemXElement.AddAttribute(Names.XN.xs._Name, itemXmlName);

                            // Recursion point; the record is already cached, so a field typed with
                            // this same record gets its name instead of looping.
                            var itemTypeXmlName = EnsureSchemaTypeForType(fieldHDM.Type);
                            itemXElement.AddAttribute(Names.XN.xs._Type, itemTypeXmlName);
                        }
                    }

                    foreach (var fieldHDM in recordTypeHDM.Fields)
                    {
                        // Fields whose type matches neither this check nor the first pass's check
                        // get no schema item at all.
                        if (fieldHDM.Type is Data.Hdm.PrimitiveType || fieldHDM.Type is Data.Hdm.EnumType)
                        {
                            XElement itemXElement;
                            switch (fieldHDM.Type)
                            {
                                case Data.Hdm.PrimitiveType _:
                                    itemXElement =
                                        GetAttributeSchemaItemForPrimitiveTypeField(recordTypeHDM,
                                            fieldHDM);
                                    break;

                                case Data.Hdm.EnumType _:
                                    itemXElement = GetAttributeSchemaItemForEnumTypeField(recordTypeHDM,
                                        fieldHDM);
                                    break;

                                default:
                                    throw new ValueOfUnsupportedTypeException(fieldHDM.Type);
                            }

                            typeSchemaXElement.Add(itemXElement);
                        }
                    }

                    // Infrastructure attributes are appended after the field attributes, keeping
                    // every attribute after the content model.
                    AddHdmInfrastructureAttributes(typeSchemaXElement);
                }
                else
                {
                    recordTypeName = typeSchemaXElement.Attribute(Names.XN.xs._Name).Value;
                }

                return recordTypeName;
            }

            /// <summary>
            /// String fields get xs:string and the other five primitives their OrEmpty types.
            /// </summary>
            private XElement GetAttributeSchemaItemForPrimitiveTypeField(Data.Hdm.RecordType recordTypeHDM,
                Data.Hdm.Field fieldHDM)
            {
                if (!(fieldHDM.Type is Data.Hdm.PrimitiveType primitiveTypeHDM))
                    throw new ValueOfUnexpectedTypeException<Data.Hdm.PrimitiveType>(fieldHDM.Type);

                var attributeXElement = new XElement(Names.XN.xs.Attribute);
                var xmlName = _xmlNameProvider.GetFieldXmlName(recordTypeHDM, fieldHDM, out _);
                attributeXElement.AddAttribute(Names.XN.xs._Name, xmlName);
                var typeXmlName = GetPrimitiveTypeSchemaTypeName(primitiveTypeHDM);
                attributeXElement.AddAttribute(Names.XN.xs._Type, typeXmlName);
                return attributeXElement;
            }

            /// <summary>
            /// Goes through EnsureSchemaTypeForType, which generates and caches the enum's simple
            /// type on first use.
            /// </summary>
            private XElement GetAttributeSchemaItemForEnumTypeField(Data.Hdm.RecordType recordTypeHDM,
                Data.Hdm.Field fieldHDM)
            {
                if (!(fieldHDM.Type is Data.Hdm.EnumType enumTypeHDM))
                    throw new ValueOfUnexpectedTypeException<Data.Hdm.EnumType>(fieldHDM.Type);

                var attributeXElement = new XElement(Names.XN.xs.Attribute);
                var xmlName = _xmlNameProvider.GetFieldXmlName(recordTypeHDM, fieldHDM, out _);
                attributeXElement.AddAttribute(Names.XN.xs._Name, xmlName);
                var typeXmlName = EnsureSchemaTypeForType(enumTypeHDM);
                attributeXElement.AddAttribute(Names.XN.xs._Type, typeXmlName);
                return attributeXElement;
            }

            /// <summary>
            /// Builds a complex type holding zero or more occurrences of a single item element. The
            /// item element's name depends on the item kind: primitive and enum items use the hdm
            /// Value local name, record items use the record's provided XML name, and nested
            /// collections use the hdm Collection local name.
            /// </summary>
            private string EnsureSchemaTypeForCollectionType(Data.Hdm.CollectionType collectionTypeHDM)
            {
                string collectionTypeName;
                if (!_typeToComplexTypeSchemaXElement.TryGetValue(collectionTypeHDM,
                        out var typeSchemaXElement))
                {
                    typeSchemaXElement = new XElement(Names.XN.xs.ComplexType);
                    collectionTypeName = _xmlNameProvider.GetTypeXmlName(collectionTypeHDM, out _);
                    typeSchemaXElement.AddAttribute(Names.XN.xs._Name, collectionTypeName);
                    var choiceXElement = typeSchemaXElement.AddElement(Names.XN.xs.Choice);
                    choiceXElement.AddAttribute(Names.XN.xs._MinOccurs, 0);
                    choiceXElement.AddAttribute(Names.XN.xs._MaxOccurs, "unbounded");
                    // Cached before the item type is resolved, so a collection whose items lead
                    // back to it resolves to its name.
                    _typeToComplexTypeSchemaXElement.Add(collectionTypeHDM, typeSchemaXElement);

                    var itemXElement = choiceXElement.AddElement(Names.XN.xs.Element);
                    var itemTypeXmlName = EnsureSchemaTypeForType(collectionTypeHDM.CollectionItemType);
                    itemXElement.AddAttribute(Names.XN.xs._Type, itemTypeXmlName);

                    string itemXmlName;
                    switch (collectionTypeHDM.CollectionItemType)
                    {
                        case Data.Hdm.PrimitiveType _:
                            itemXmlName = XN.hdm.Value.LocalName;
                            break;

                        case Data.Hdm.EnumType _:
                            itemXmlName = XN.hdm.Value.LocalName;
                            break;

                        case Data.Hdm.RecordType recordTypeHDM:
                            // Record items are named after the record type as the context names
                            // it, falling back to the type's own name.
                            itemXmlName = GetProvidedTypeXmlName(recordTypeHDM);
                            break;

                        case Data.Hdm.CollectionType _:
                            itemXmlName = XN.hdm.Collection.LocalName;
                            break;

                        default:
                            throw new ValueOfUnsupportedTypeException(collectionTypeHDM.CollectionItemType);
                    }

                    itemXElement.AddAttribute(Names.XN.xs._Name, itemXmlName);

                    AddHdmInfrastructureAttributes(typeSchemaXElement);
                }
                else
                {
                    collectionTypeName = typeSchemaXElement.Attribute(Names.XN.xs._Name).Value;
                }

                return collectionTypeName;
            }

            /// <summary>
            /// Prefers a name registered in the serialization context and otherwise returns
            /// type.Name.
            /// </summary>
            public string GetProvidedTypeXmlName(Data.Hdm.IType type)
            {
                if (_hdmSerializationContext.TryGetXmlNameForType(type, out var xmlName))
                    return xmlName;

                return type.Name;
            }

            /// <summary>
            /// Adds optional references to the three hdm attributes, so any record or collection
            /// element may carry them.
            /// </summary>
            private void AddHdmInfrastructureAttributes(XElement complexTypeXElement)
            {
                var idAttributeXElement = complexTypeXElement.AddElement(Names.XN.xs.Attribute);
                idAttributeXElement.AddAttribute(Names.XN.xs._Ref, "hdm:Id");
                idAttributeXElement.AddAttribute(Names.XN.xs._Use, "optional");

                var refIdAttributeXElement = complexTypeXElement.AddElement(Names.XN.xs.Attribute);
                refIdAttributeXElement.AddAttribute(Names.XN.xs._Ref, "hdm:RefId");
                refIdAttributeXElement.AddAttribute(Names.XN.xs._Use, "optional");

                var isNullAttributeXElement = complexTypeXElement.AddElement(Names.XN.xs.Attribute);
                isNullAttributeXElement.AddAttribute(Names.XN.xs._Ref, "hdm:IsNull");
                isNullAttributeXElement.AddAttribute(Names.XN.xs._Use, "optional");
            }

            /// <summary>
            /// Declares the three hdm attributes as globals in the hdm target namespace, two typed
            /// xs:int and one xs:boolean; being global, they are namespace-qualified in instance
            /// documents.
            /// </summary>
            private System.Xml.Schema.XmlSchema CreateHdmInfrastructureSchema()
            {
                var schemaXDocument = new XDocument();
                var schemaXElement = schemaXDocument.AddElement(Names.XN.xs.Schema);
                schemaXElement.AddNamespaceDeclarationAttribute("xs", Names.XN.xs.NS);
                schemaXElement.AddAttribute(Names.XN.xs._TargetNamespace,
                    XN.hdm.NS.NamespaceName);

                var idAttributeXElement = schemaXElement.AddElement(Names.XN.xs.Attribute);
                idAttributeXElement.AddAttribute(Names.XN.xs._Name, XN.hdm._Id.LocalName);
                idAttributeXElement.AddAttribute(Names.XN.xs._Type, "xs:int");

                var refIdAttributeXElement = schemaXElement.AddElement(Names.XN.xs.Attribute);
                refIdAttributeXElement.AddAttribute(Names.XN.xs._Name,
                    XN.hdm._RefValueId.LocalName);
                refIdAttributeXElement.AddAttribute(Names.XN.xs._Type, "xs:int");

                var isNullAttributeXElement = schemaXElement.AddElement(Names.XN.xs.Attribute);
                isNullAttributeXElement.AddAttribute(Names.XN.xs._Name,
                    XN.hdm._IsNull.LocalName);
                isNullAttributeXElement.AddAttribute(Names.XN.xs._Type, "xs:boolean");

                return LoadXmlSchema(schemaXDocument);
            }

            /// <summary>
            /// Saves the schema XDocument to memory and parses it back into an XmlSchema; the
            /// position reset is required, otherwise Read would start at the end of the stream.
            /// </summary>
            private System.Xml.Schema.XmlSchema LoadXmlSchema(XDocument schemaXDocument)
            {
                using (var ms = new MemoryStream())
                {
                    schemaXDocument.Save(ms);
                    ms.Position = 0;
                    return System.Xml.Schema.XmlSchema.Read(ms, OnSchemaValidate);
                }
            }

            /// <summary>
            /// Makes any schema error or warning during reading throw, so it propagates out of
            /// Convert and out of the view model constructor.
            /// </summary>
            private void OnSchemaValidate(object sender, System.Xml.Schema.ValidationEventArgs e)
            {
                throw new Exception("A schema validation error or warning occurred: " + e.Message + ".");
            }
        }
    }
}
