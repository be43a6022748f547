/// <summary>
/// Enumerations of the report model: binding site kinds in two separate numberings, property kinds
/// and merge options, clone modes, story types, content positions, type kinds, and XML node and
/// XPath result kinds. All of them start at 0 except TypeKind.
/// </summary>
internal enum BindingSiteKind
{
    StructuralDependency = 0,
    Variable = 1,
    DataSourceResultProvider = 2,
    DataSourceName = 3,
    BindingSite = 4,
    VirtualBindingResultProvider = 5,
    CollectionInputElementCollectionItemProvider = 6,
    AggregateFunctionResultProvider = 7,
    DataContextProvider = 8,
    GroupByKey = 9,
    ChartSeries = 10,
}

/// <summary>
/// This numbering is separate from BindingSiteKind, and the same integer means different things in
/// each. For example, 5 is VirtualBindingResultProvider there and ChartSeriesBinding here.
/// </summary>
internal enum BindingSiteKind2
{
    ValueBinding = 0,
    AggregateByBinding = 1,
    SortDescriptorBinding = 2,
    GroupByKeyBinding = 3,
    CategoryBinding = 4,
    ChartSeriesBinding = 5,
    DocumentObjectPropertyOverride = 6,
}

internal enum PropertyKind
{
    Normal = 0,
    TreeNode = 1,
    Reference = 2,
    CompositeFormatProperty = 3,
}

internal enum PropertyOptions
{
    FirstOccurrence = 0,
    MergeValueCollections = 1,
}

internal enum CloneMode
{
    SubTreeCloning = 0,
    DocumentCloning = 1,
    Importing = 2,
}

internal enum StoryType2
{
    Body = 0,
    Header = 1,
    Footer = 2,
}

internal enum ContentPositionKind
{
    StartOfStory = 0,
    EndOfStory = 1,
    StartOfElement = 2,
    EndOfElement = 3,
    StartOfElementContent = 4,
    EndOfElementContent = 5,
}

/// <summary>
/// TypeKind is numbered from 1, so default(TypeKind) is 0, which matches no member. A zeroed field
/// holds an unnamed value and not Class.
/// </summary>
internal enum TypeKind
{
    Class = 1,
    Structure = 2,
    Interface = 3,
    Delegate = 4,
    Enum = 5,
}

internal enum XmlNodeKind
{
    Document = 0,
    Element = 1,
    Comment = 2,
    Text = 3,
}

internal enum XPathResultType3
{
    ScalarValue = 0,
    NodeSet = 1,
}
