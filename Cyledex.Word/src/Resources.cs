/// <summary>
/// Names of the template definition XML (element types, attributes and child elements) and the
/// messages of the element definitions and elements.
/// </summary>
internal static class Resources
{
	public const string AttrId = "id";
	public const string AttrName = "name";
	public const string AttrType = "type";
	public const string AttrTypeField = "Field";
	public const string AttrTypeList = "List";
	public const string AttrTypeGroup = "Group";
	public const string AttrTypeImage = "Image";
	public const string AttrTypeIf = "If";
	public const string AttrTypeChart = "Chart";
	public const string AttrTypeHyperlink = "Hyperlink";
	public const string AttrTypeSummaryField = "SummaryField";
	public const string AttrTypeSubDocument = "SubDocument";
	public const string AttrSortDirection = "sortDirection";
	public const string AttrRenderMode = "renderMode";
	public const string AttrInvert = "invert";
	public const string AttrAggregateFunction = "aggregateFunction";
	public const string AttrIgnoreNullValues = "ignoreNullValues";
	public const string AttrDocumentFormat = "documentFormat";
	public const string ChildElement = "ChildElement";
	public const string ChildElementSort = "SortDescriptor";
	public const string ChildElementSortBinding = "SortBinding";
	public const string ChildElementGroupByBinding = "GroupByBinding";
	public const string ChildElementAggregateBinding = "AggregateBinding";

	public const string ErrElementNoIdAttr = "The element definition has no id attribute.";
	public const string ErrElementNoTypeAttr = "The element definition has no type attribute.";
	public const string ErrNoSuchElementType = "Unknown element type: {0}.";
	public const string ValErrDataOfWrongType = "Binding {0} returned a value of the wrong type: {1}.";
	public const string ValErrImageBase64Invalid = "Binding {0} returned {1}, which is no Base64 image.";
	public const string ValErrHyperlinkNotString = "Binding {0} returned {1} for a hyperlink instead of {2}.";
	public const string ValErrInvalidHyperLinkValue = "Invalid hyperlink: {0}.";
}

/// <summary>
/// Messages of the list, sub-document and summary field elements.
/// </summary>
internal static class AppStrings
{
	public const string ListElement_Init_ValueShouldBeCollection = "{0}: binding {1} returned {2}, which is no collection.";
	public const string ListElement_DoSort_Failed = "Sorting failed: {0}";
	public const string SubDocument_Init_BindingNotResolved = "Binding {0} returned {1}, which is no Base64 document.";
	public const string SubDocument_Init_BindingReturnedWrongType = "Binding {0} returned a {1} instead of a document.";
	public const string SummaryField_Init_BindingNotACollection = "Binding {0} returned {1}, which is no collection.";
	public const string SummaryField_Aggregate_Unsupported = "Aggregate function {0} is not supported.";
	public const string SummaryField_Aggregate_NonNumericSource = "Values of type {0} cannot be summed up by {1}.";
	public const string SummaryField_Aggregate_NonComparableSource = "Values of type {0} cannot be compared by {1}.";
}

/// <summary>
/// Messages of the binding manager.
/// </summary>
internal static class Res
{
	public const string DataProviderNotFound_0 = "No binding for data kind {0}.";
}

/// <summary>
/// Names of the data source definition XML.
/// </summary>
internal static class SchemaNames
{
	public const string ATTR_NAME = "name";
}
