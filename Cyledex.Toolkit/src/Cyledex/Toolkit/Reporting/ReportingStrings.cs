// Messages of the reporting side (template model, model data readers, Excel document objects).

internal static partial class Strings
{
    internal const string ArgumentMustBeValidNonEmptyString = "The argument must be a non-empty string.";
    internal const string DanglingObjectFoundDuringOperation = "The object {0} does not belong to a story.";
    internal const string DataSourceSchemaTypeNotSupported = "The data source schema type '{0}' is not supported.";
    internal const string DefaultSchemaValidationMessage = "The value is not valid.";
    internal const string NotAnEditObjectShouldNotBeValidated = "The object {0} is not part of a template and cannot be validated as a {1}.";
    internal const string FieldValueBindingIsNotSpecified = "The value binding of the field element is not specified.";
    internal const string UnexpectedElementTypeInCopyPropertiesFrom = "Properties of a {1} element cannot be copied to a {0} element.";
    internal const string UnexpectedElementTypeOn1ParamObject = "Unexpected element type '{0}'.";

    internal const string Deserializer_ErrorInvalidProcessorVersion = "The template was made for version {0} of the template processor. ";
    internal const string Deserializer_ErrorVersionsNotMatching = "The template requires version {0} or later.";
    internal const string Deserializer_ErrorRootNodeShouldHaveChildNode = "The model data has no '{0}' element.";
    internal const string Deserializer_ErrorLabelUnnamedOrMissingCode = "A label has no name or no code.";
    internal const string Deserializer_Error_AmongExistingModelObjectElements = "' was not found among the elements of the model data.";
    internal const string Deserializer_Error_CannotDeserializeBindingInJSonSchemaForDataSource = "Bindings of data sources with a JSON schema cannot be read.";
    internal const string Deserializer_Error_ChildModelObjectElementIdNotFound = "The child element with id '";
    internal const string Deserializer_Error_DataSectionTypeAttributeMissing = "The data source '{0}' has no '{1}' attribute.";
    internal const string Deserializer_Error_DataSourceSchemaMissingXsdElements = "The data source schema has no '{0}' or '{1}' element.";
    internal const string Deserializer_Error_DataSourceSchemaMissing_DnoSchema_Type_MembersXElement = "The .NET object schema of the data source has no members.";
    internal const string Deserializer_Error_DeserializationLogicMissingForModelObjectElementType = "The {0} of type {1} cannot be read.";
    internal const string Deserializer_Error_JSONDataSourcePackageFormatNotSupportedHere = "Data sources in JSON format are not supported here.";
    internal const string Deserializer_Error_MissingModelObjectElementTypeAttribute = "An element of the model data has no type attribute.";
    internal const string Deserializer_Error_MissingSampleXmlRootNode = "The sample XML has no root element.";
    internal const string Deserializer_Error_ModelObjectElementMissingIdAttribute = "An element of the model data has no id attribute.";
    internal const string Deserializer_Error_NoDataSourceToDetermineScriptingLanguage = "The model data has no data source to tell its scripting language from.";
    internal const string Deserializer_Error_RequestToSupportNewFormat = "' is not supported.";
    internal const string Deserializer_Error_UnableToDetermineContextualBindingSource = "The source of a binding with an empty source cannot be determined.";
    internal const string Deserializer_Error_UnexpectedDataSourceDescriptionData = "Unexpected data source description of type {0}.";
    internal const string Deserializer_Error_UnhandledModelObjectElementType = "Elements of type {0} cannot be read.";
    internal const string Deserializer_Error_UnknownModelObjectElementTypeAttributeValue = "The element type '";
    internal const string Deserializer_Error_UnknownModelObjectElementTypeAttributeValueSuffix = "' is not known.";
    internal const string Deserializer_Error_UnknownSchemaFormatAttributeValue = "The schema format '";
    internal const string Deserializer_Error_UnknownScriptingLanguageAttributeValue = "The scripting language '";
    internal const string Deserializer_Error_ValueTakenFromAttributeNotParsableToSerializedEnumValue = "The value of the attribute '{0}' cannot be read.";
    internal const string TestData_Deserialization_ProjectDataElementRequiredSynthax = "The model data must have a '{0}' root element.";

    internal const string ReportTemplateDeserializer_AssemblyVersionMissing = "The version of the assembly '";
    internal const string ReportTemplateDeserializer_AssemblyVersion_TooLow = "The version {0} of this library is too low for the template. ";
    internal const string ReportTemplateDeserializer_CantGetDotNetType = "The .NET type '";
    internal const string ReportTemplateDeserializer_DataSourcePackage_NotSpecifiedInTheTemplate = "The template has no data source package.";
    internal const string ReportTemplateDeserializer_DataSourceSchema_Invalid = "The data source schema of type {0} is not supported.";
    internal const string ReportTemplateDeserializer_DotNetTypeInvalid = "' of a binding result cannot be found.";
    internal const string ReportTemplateDeserializer_ElementType_Invalid = "Elements of type {0} cannot be read.";
    internal const string ModelDataSerializer_ElementType_Invalid = "Elements of type {0} cannot be written.";
    internal const string ReportTemplateDeserializer_ElementXName_Invalid = "'{0}' is not an element of the model data.";
    internal const string ReportTemplateDeserializer_InvalidBindingSource = "A binding has an empty source and no source can be taken from its place.";
    internal const string ReportTemplateDeserializer_RequiredMinVersion = "The template requires version {0} or later.";
    internal const string ReportTemplateDeserializer_RootXObjectMissing = "The model data has no root element '{0}'.";
    internal const string ReportTemplateDeserializer_RootXObject_Invalid = "The root element of the model data is '{0}' instead of '{1}'.";
    internal const string TemplateModelData_DataSourceNotFound = "The data source '";
    internal const string TemplateModelData_SomethingWentWrongWhileParsingTheModelData = "' of the data source package is not in the model data.";

    internal const string DocumentObjectProperty = "property";
    internal const string DocumentObjectPropertyCode_Bold = "Bold";
    internal const string DocumentObjectPropertyCode_CellBackgroundColor = "Cell background color";
    internal const string DocumentObjectPropertyCode_FontSize = "Font size";
    internal const string DocumentObjectPropertyCode_Italic = "Italic";
    internal const string DocumentObjectPropertyCode_TextColor = "Text color";
    internal const string DocumentObjectPropertyCode_Underline = "Underline";
    internal const string Error_NoDocumentObjectPropertyWithCode = "There is no document object property with the code {0}.";
    internal const string Error_NoDocumentObjectWithCode = "There is no document object with the code {0}.";
    internal const string Error_UnsupportedDocumentObject = "The document object is not supported.";
    internal const string Error_UnsupportedPropertyOfDocumentObject = "No {0} of the document object {1} is supported.";
    internal const string ExcelDocumentObjectCodeDescriptions_Cell = "Cell";
    internal const string ExcelDocumentObjectCodeDescriptions_Shape = "Shape";
    internal const string ExcelDocumentObjectPropertyCategory_CellFormatDescription = "Cell format";
    internal const string ExcelDocumentObjectPropertyCategory_ShapeFormatDescription = "Shape format";
}

namespace Cyledex.Toolkit.Reporting
{
    /// <summary>Display texts of the template model.</summary>
    internal static class Resources
    {
        internal const string DisplayInfoArrow = ": ";
        internal const string DisplayInfoFinishQuote = ".";
        internal const string GroupByKeyBindingSourceString = "GroupItems";
        internal const string GroupRecordTypeSyntax_UserVisibleTypeName = "Group";
        internal const string GroupElementDisplayName = "Group element";
        internal const string HtmlFormattingInfoString = "HTML";
        internal const string HyperlinkElementDisplayName = "Hyperlink element";
        internal const string IfElementDisplayName = "If element";
        internal const string ImageElementDisplayName = "Image element";
        internal const string NoBinding = "NONE";
        internal const string NotBound = "N/A";
        internal const string TheGroupByKeyIsOrphan = "The group key does not belong to a group element.";

        /// <summary>Names of the application properties a data source package may carry.</summary>
        internal static class Strings
        {
            internal const string Model_PrimaryDataSource_Name = "PrimaryDataSource";
            internal const string DataSourcePackage_AppProp_DataSourceProviderClassName = "DataSourceProviderClassName";
            internal const string DataSourcePackage_AppProp_DataSourceType = "DataSourceType";
            internal const string DataSourcePackage_AppProp_DsProviderClassName = "DsProviderClassName";
            internal const string DataSourcePackage_AppProp_ErDataModelGuidName = "ErDataModelGuid";
            internal const string DataSourcePackage_AppProp_ErDataModelName = "ErDataModelName";
            internal const string DataSourcePackage_AppProp_ErModelMappingGuidName = "ErModelMappingGuid";
            internal const string DataSourcePackage_AppProp_ErModelMappingName = "ErModelMappingName";
            internal const string DataSourcePackage_AppProp_ErSolutionGuidName = "ErSolutionGuid";
            internal const string DataSourcePackage_AppProp_ErSolutionName = "ErSolutionName";
            internal const string DataSourcePackage_AppProp_ReportGroupIdName = "ReportGroupId";
            internal const string DataSourcePackage_AppProp_ReportIdName = "ReportId";
        }
    }
}

namespace Cyledex.Toolkit.Compatibility
{
    /// <summary>Messages of the spreadsheet and XML helpers.</summary>
    internal static partial class Resources
    {
        internal const string Cell = "cell";
        internal const string CellTypeNotSupported = "The {0} type '{1}' is not supported.";
        internal const string InvalidCellReference = "Invalid cell reference '";
        internal const string InvalidCellReferenceSecond = "'.";
        internal const string NoRootElement = "The document has no root element.";
        internal const string OpenXmlMissingCellReference = "A cell has no reference.";
    }
}
