// The messages of the reporting side, by the names its files read them (the resource tables of the
// first commit are not in the source).
namespace Cyledex.Documents.Reporting
{
    internal static class DataResources
    {
        public const string BindingResultValueIsNoStringOrByteArray = "Binding {0} returned a {1} instead of a string or a byte array.";
        public const string BindingResultValueIsNotNullnleBoolFormat = "Binding {0} returned {1}, which is no nullable Boolean.";
        public const string BindingResultValueIsNotOfTypeFormat = "Binding {0} returned {1}, which is no Boolean.";
        public const string BindingResultValueIsNotValidBase64EncodedStringFormat = "Binding {0} returned {1}, which is no Base64 text.";
        public const string HyperlinkValueShouldBeStringFormat = "Binding {0} returned {1} for a hyperlink instead of {2}.";
        public const string InvalidHyperlinkDummyUrl = "http://invalid.hyperlink";
        public const string InvalidHyperlinkValueFormat = "Invalid hyperlink: {0}.";
        public const string ListElementBindingResultHasNoChildrenValue = "{0}: binding {1} returned {2}, which is no collection.";
        public const string NodesetNotAllowedInImageBinding = "Binding {0} returned more than one node for an image.";
        public const string SortValueCouldNotBeResolvedFormat = "Sorting failed: {0}";
    }

}

namespace Cyledex.Documents.Reporting.Resources
{
    internal static class Errors
    {
        public const string AggregationBindingDoesNotEvaluateToEnumerableFormatStr = "Binding {0} returned {1}, which is no collection.";
        public const string ElementWithoutTypeOrTypeValueAttribute = "A variable element has no name.";
        public const string ErrorEvaluatingFormatStringFormatStr = "Binding {0}: format string {1} does not fit a value of type {2}.";
        public const string ErrorSerializingPreviewDataFormatStr = "The preview data of data source {0} could not be saved: {1}";
        public const string MethodCalledWithNotSupportedAggregateFunctionTypeFormatStr = "Aggregate function {0} is not supported.";
        public const string MethodCalledWithNotSupportedTypeFormatStr = "Values of type {0} cannot be aggregated by {1}.";
        public const string PreviewDataIncorrectObjectTypeFormatStr = "The preview data does not fit a data source of kind {0}.";
        public const string SchemaIncorrectObjectTypeFormatStr = "The schema does not fit a data source of kind {0}.";
    }
}

namespace Cyledex.Documents.Reporting.Reporting.Resources
{
    internal static class ReportingTextResources
    {
        public const string DtsObjectDataBinding_BindingPathContainsNonObject_1 = "Binding path {0}: {1} is read from a {2}, which is no object.";
        public const string DtsObjectDataBinding_BindingPathHasEmptyComponent = "Binding path {0} has an empty component.";
        public const string DtsObjectDataBinding_ComponentNotValidForObject_2 = "Type {0} has no field {1}.";
        public const string DtsObjectDataBinding_NonExistentParameter_2 = "Binding path {0}: there is no parameter {1}.";
        public const string DtsObjectDataBinding_UnsupportedParamAccessSyntax_1 = "Binding path {0}: a parameter can only be its first component.";
        public const string DtsObjectDataBinding_UnsupportedSyntax_1 = "Binding path {0}: parameters are read from a data source only.";
        public const string IBS_NullParam = "valueObject cannot be null";
        public const string ISTE_NONENUMERABLE_VALUE_OBJECTYPE_MEMBER = "The value is no collection.";
        public const string LIBS_NullParam = "collectionBoundElement cannot be null";
        public const string RGF_GrouppingBFE_SE_1 = "Group element caption could not be replaced in the generated document: {0}";
        public const string RGF_NoBindingSource_1 = "No data context available for group binding. Group element caption will not be replaced in the generated document.";
        public const string VOF_UnsupportedDataKind_1 = "Unsupported data kind: {0}.";
        public const string XmlDataSource_BadObjectType_1 = "An XML data source cannot hold a {0}.";
        public const string XmlObjectDataBinding_InvalidPathExpression_Info = "Invalid XPath {0}: {1}";
    }
}

namespace Cyledex.Documents.Reporting.TemplateManagement
{
    internal static class ExceptionMessage
    {
        public const string CantCreateXmlSchema = "An XML schema could not be created.";
        public const string DocumentIsClosed = "The template document is closed.";
        public const string DocumentIsNotTemplate = "The document is no template.";
    }

    /// <summary>The names of the template metadata XML (written by MakeTemplate, read by Open).</summary>
    internal static class MetadataConstants
    {
        public const string NS = "http://schemas.cyledex.com/documents/template-metadata";
        public const string NS_PREFIX = "tm";
        public const string DXNS = "dxns";
        public const string XSD_PREFIX = "xsd";
        public const string XSD_URI = "http://www.w3.org/2001/XMLSchema";
        public const string EXT_CHECKERS = "ExtCheckers";
        public const string XML_DATA_SOURCE_SETTINGS = "XmlDataSourceSettings";
        public const string CYLEDEX_AX_DATA_SOURCE_SETTINGS = "CyledexAxDataSourceSettings";
        public const string DATA_SOURCES = "DataSources";
        public const string DATA_SOURCE = "DataSource";
        public const string ORIGIN = "Origin";
        public const string SOURCE_PATH = "SourcePath";
        public const string ORIGINAL_FILE_PATH = "OriginalFilePath";
        public const string XSD_DEFINITION = "XsdDefinition";
        public const string XML_SCHEMAS = "XmlSchemas";
        public const string XML_IMPORT_SCHEMAS = "XmlImportSchemas";
        public const string DEFINED_NAMESPACES = "DefinedNamespaces";
        public const string DEFINED_NAMESPACE = "DefinedNamespace";
        public const string PREFIX = "Prefix";
        public const string URI = "Uri";
        public const string XML_DATA_SOURCE = "XmlDataSource";
        public const string XML_DATA_SOURCE_URL = "Url";
    }
}
