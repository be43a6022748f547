/*
 * Gathers name strings as compile-time constants, grouped by prefix: DS_ for data sources,
 * SCHEMA_XML_ for schema file paths, lists and namespace mappings, NAMESPACE_ for prefix and URI
 * pairs, ELEMENT_ for element kinds and their parts, and GROUPING_ and BINDING_ for grouping and
 * bindings. Each is a C# const, so its value is copied into every place that uses it when that
 * code is compiled. The class is internal, so all those places are in this assembly and pick up a
 * changed value on the next rebuild. The class holds no state and needs no calls in any order.
 */
namespace Cyledex.Word.Shared
{
	internal static class Constants
	{
		/// <summary>
		/// Several constants in different groups share a value: four hold "Name", two hold "Id" and
		/// two hold "DataKind". As strings they are equal, so their different identifiers do not
		/// make them distinct.
		/// </summary>
		public const string DS_ATTRIBUTE_NAME = "Name";
		public const string DS_ATTRIBUTE_IS_DEFAULT = "IsDefault";
		public const string DS_ATTRIBUTE_DATA_KIND = "DataKind";
		public const string DS_ELEMENT_SCHEMA = "Schema";

		/// <summary>
		/// The two file-path names carry the ATTRIBUTE_ infix. The list and mapping names below
		/// carry ELEMENT_, except the mapping's Prefix and Name, which are attributes again.
		/// </summary>
		public const string SCHEMA_XML_ATTRIBUTE_XSD_FILE_PATH = "XsdFilePath";
		public const string SCHEMA_XML_ATTRIBUTE_SAMPLE_XML_FILE_PATH = "SampleXmlFilePath";
		public const string SCHEMA_XML_ELEMENT_XSD_LIST = "XsdList";
		public const string SCHEMA_XML_ELEMENT_MAIN_XSD = "MainXsd";
		public const string SCHEMA_XML_ELEMENT_REFERENCED_XSD = "ReferencedXsd";
		public const string SCHEMA_XML_ELEMENT_NAMESPACE_MAPPING_LIST = "XmlNamespaceMappings";
		public const string SCHEMA_XML_ELEMENT_NAMESPACE_MAPPING = "XmlNamespaceMapping";
		public const string SCHEMA_XML_ATTRIBUTE_NAMESPACE_MAPPING_PREFIX = "Prefix";
		public const string SCHEMA_XML_ATTRIBUTE_NAMESPACE_MAPPING_NAME = "Name";

		/// <summary>
		/// Each prefix constant is paired with the URI constant after it. The three URIs differ
		/// only in their last path segment, so they are three separate namespaces.
		/// </summary>
		public const string NAMESPACE_PREFIX_CYLEDEX = "cyledex";
		public const string NAMESPACE_URI_CYLEDEX = "http://www.cyledex.com";
		public const string NAMESPACE_PREFIX_CYLEDEX_DATATYPES = "cyledexdt";
		public const string NAMESPACE_URI_CYLEDEX_DATATYPES = "http://www.cyledex.com/datatypes";
		public const string NAMESPACE_PREFIX_CYLEDEX_SCHEMATYPES = "cyledexst";
		public const string NAMESPACE_URI_CYLEDEX_SCHEMATYPES = "http://www.cyledex.com/schematypes";

		/// <summary>
		/// ELEMENT_ATTRIBUTE_REFERENCE_ID below holds the same "Id" text as this constant.
		/// </summary>
		public const string ELEMENT_ATTRIBUTE_ID = "Id";
		public const string ELEMENT_ATTRIBUTE_TYPE = "Type";
		public const string ELEMENT_ATTRIBUTE_NAME = "Name";
		public const string ELEMENT_ELEMENT_CHILDREN = "ChildElements";
		public const string ELEMENT_ELEMENT_REFERENCE = "ElementRef";
		public const string ELEMENT_ELEMENT_VISUAL_FORMAT_OVERRIDES = "VisualFormatOverrides";
		public const string ELEMENT_ELEMENT_VISUAL_FORMAT_OVERRIDE = "VisualFormatOverride";
		public const string ELEMENT_ELEMENT_ATTRIBUTE_VISUAL_FORMAT_OVERRIDE_TARGET_WORD_OBJECT_TYPE = "TargetWordObjectType";
		public const string ELEMENT_ELEMENT_ATTRIBUTE_VISUAL_FORMAT_OVERRIDE_FORMAT_PROPERTY = "FormatProperty";
		public const string ELEMENT_ELEMENT_ELEMENT_VISUAL_FORMAT_OVERRIDE_BINDING = "Binding";
		public const string ELEMENT_ATTRIBUTE_REFERENCE_ID = "Id";
		/// <summary>
		/// The value is "Unbound", not the "Name" that the identifier ends with.
		/// </summary>
		public const string ELEMENT_BINDABLE_ATTRIBUTE_NAME = "Unbound";
		public const string ELEMENT_BINDABLE_ELEMENT_VALUE_BINDING = "ValueBinding";
		/// <summary>
		/// ELEMENT_SUMMARY_FIELD_ELEMENT_FORMAT_STRING holds the same text, and three constants in
		/// this group hold "Binding".
		/// </summary>
		public const string ELEMENT_FIELD_ELEMENT_FORMAT_STRING = "FormatString";
		public const string ELEMENT_IMAGE_ATTRIBUTE_IMAGE_SIZE_MODE = "SizeMode";
		public const string ELEMENT_GROUP_ELEMENT_GROUP_BY_BINDING = "GroupByBinding";
		public const string ELEMENT_LIST_ELEMENT_SORT_DESCRIPTOR_LIST = "SortDescriptors";
		public const string ELEMENT_LIST_ELEMENT_SORT_DESCRIPTOR = "SortDescriptor";
		public const string ELEMENT_LIST_ATTRIBUTE_SORT_DESCRIPTOR_BINDING = "Binding";
		public const string ELEMENT_LIST_ATTRIBUTE_SORT_DESCRIPTOR_DIRECTION = "SortDirection";
		public const string ELEMENT_LIST_ATTRIBUTE_RENDER_MODE = "RenderMode";
		public const string ELEMENT_CHART_ELEMENT_CATEGORY_BINDING = "CategoryBinding";
		public const string ELEMENT_CHART_ELEMENT_CHART_SERIES_LIST = "SeriesList";
		public const string ELEMENT_CHART_ELEMENT_CHART_SERIES = "Series";
		public const string ELEMENT_CHART_ATTRIBUTE_CHART_SERIES_NAME = "Name";
		public const string ELEMENT_CHART_ATTRIBUTE_CHART_SERIES_BINDING = "Binding";
		public const string ELEMENT_SUMMARY_FIELD_ELEMENT_AGGREGATE_BINDING = "AggregateBinding";
		public const string ELEMENT_SUMMARY_FIELD_ELEMENT_AGGREGATE_FUNCTION = "AggregateFunction";
		public const string ELEMENT_SUMMARY_FIELD_ELEMENT_FORMAT_STRING = "FormatString";
		public const string ELEMENT_SUMMARY_FIELD_ELEMENT_IGNORE_NULL_VALUES = "IgnoreNullValues";
		public const string ELEMENT_SUB_DOCUMENT_ELEMENT_DOCUMENT_FORMAT = "DocumentFormat";
		public const string ELEMENT_BARCODE_ATTRIBUTE_SYMBOLOGY = "Symbology";
		public const string ELEMENT_LABEL_ELEMENT_VALUE = "Value";
		public const string ELEMENT_LABEL_ATTRIBUTE_LABEL_CODE = "LabelCode";

		/// <summary>
		/// Unlike the three NAMESPACE_URI_ values, this one has no scheme before the host name, so
		/// it never equals any of them.
		/// </summary>
		public const string GROUPING_NAMESPACE_NAME = "www.cyledex.com/datagrouping";
		public const string GROUPING_NAMESPACE_PREFIX = "cyledexdg";
		public const string GROUPING_ELEMENT_GROUP = "Group";
		public const string GROUPING_ATTRIBUTE_KEY = "Key";

		/// <summary>
		/// BINDING_ATTRIBUTE_DATA_KIND has the same value as DS_ATTRIBUTE_DATA_KIND.
		/// </summary>
		public const string BINDING_ATTRIBUTE_DATA_KIND = "DataKind";
		public const string BINDING_ATTRIBUTE_SOURCE = "Source";
		public const string BINDING_ATTRIBUTE_PATH = "Path";
		public const string BINDING_XML_ATTRIBUTE_RESULT_TYPE = "ResultDataType";
	}
}
