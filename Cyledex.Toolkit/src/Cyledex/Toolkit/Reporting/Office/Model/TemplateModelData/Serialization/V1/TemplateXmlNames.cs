namespace Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Serialization.V1
{
    using System.Runtime.InteropServices;
    using System.Xml.Linq;

    /// <summary>
    /// A static class containing all the needed <see cref="XName"/>s used to describe template model data
    /// in templates based on Word OpenXML.
    /// </summary>
    [ComVisible(true)]
    public static class TemplateXmlNames
    {
        /// <summary>
        /// An empty namespace.
        /// </summary>
        public const string NoNamespace = "";

        /// <summary>
        /// Attribute values of the version 1 model data: element type names (as
        /// <c>ElementType.ToString()</c> writes them), data formats, scripting languages and the
        /// data-context binding source. Constants, so the reader can switch on them.
        /// </summary>
        public static class Values
        {
            public const string Field = "Field";
            public const string List = "List";
            public const string Group = "Group";
            public const string Image = "Image";
            public const string SubDocument = "SubDocument";
            public const string If = "If";
            public const string Chart = "Chart";
            public const string Hyperlink = "Hyperlink";
            public const string SummaryField = "SummaryField";
            public const string Barcode = "Barcode";
            public const string Label = "Label";
            public const string Var = "Var";
            public const string Context = "Context";
            /// <summary>Schema format of a JSON data source.</summary>
            public const string Json = "Json";
            /// <summary>Schema format of an XML data source, and the XPath scripting language.</summary>
            public const string Xml = "Xml";
            /// <summary>The Power Fx scripting language.</summary>
            public const string PowerFx = "PowerFx";
            /// <summary>Binding source text of a data-context binding.</summary>
            public const string DataContext = "DataContext";
        }

        /// <summary>The unique product ID used to generate the template</summary>
        public static readonly XName _ProductId = XName.Get(ResourceStrings2.DecodeString(1197253710), string.Empty);

        /// <summary>The version of the product used to generate the template</summary>
        public static readonly XName _ModifiedProductVersion = XName.Get(ResourceStrings2.DecodeString(1197428355), string.Empty);

        /// <summary>The minimum version of the product required to load the template</summary>
        public static readonly XName _MinProductVersion = XName.Get(ResourceStrings2.DecodeString(1197253726), string.Empty);

        /// <summary>The legacy version of the product, with which compatibility is required</summary>
        public static readonly XName _LegacyCompatibilityProductVersion = XName.Get(ResourceStrings2.DecodeString(1197254054), string.Empty);

        /// <summary>The revision ID of the template; every new template instance has new revision ID.</summary>
        public static readonly XName _RevisionId = XName.Get(ResourceStrings2.DecodeString(1197254046), string.Empty);

        /// <summary>The scripting language used in template expressions</summary>
        public static readonly XName _ScriptingLanguage = XName.Get(ResourceStrings2.DecodeString(1197422218), string.Empty);

        /// <summary>Holds the UI settings of the add-in - position and dimensions of docking panes</summary>
        public static readonly XName UI_UISettings = XName.Get(ResourceStrings2.DecodeString(1197254127), string.Empty);

        /// <summary>The template elements visual appearance in the document</summary>
        public static readonly XName _UI_UISettings_ElementAppearanceType = XName.Get(ResourceStrings2.DecodeString(1197254140), string.Empty);

        /// <summary>UI settings of the Elements panel</summary>
        public static readonly XName UI_UISettings_ElementsPane = XName.Get(ResourceStrings2.DecodeString(1197254111), string.Empty);

        /// <summary>UI settings of the Element Builder panel</summary>
        public static readonly XName UI_UISettings_ElementBuilderPane = XName.Get(ResourceStrings2.DecodeString(1197253922), string.Empty);

        /// <summary>UI settings of the Data Sources panel</summary>
        public static readonly XName UI_UISettings_DataSourcesPane = XName.Get(ResourceStrings2.DecodeString(1197253899), string.Empty);

        /// <summary>UI settings of the Live Preview panel</summary>
        public static readonly XName UI_UISettings_LivePreviewPane = XName.Get(ResourceStrings2.DecodeString(1197253917), string.Empty);

        /// <summary>An indicator, whether the panel is visible</summary>
        public static readonly XName _UI_UISettings_IsVisible = XName.Get(ResourceStrings2.DecodeString(1197253991), string.Empty);

        /// <summary>The pane width (when the panel is docked)</summary>
        public static readonly XName _UI_UISettings_Width = XName.Get(ResourceStrings2.DecodeString(1197254007), string.Empty);

        /// <summary>The pane height (when the panel is docked)</summary>
        public static readonly XName _UI_UISettings_Height = XName.Get(ResourceStrings2.DecodeString(1197253955), string.Empty);

        /// <summary>The pane dock position</summary>
        public static readonly XName _UI_UISettings_DockPosition = XName.Get(ResourceStrings2.DecodeString(1197253980), string.Empty);

        /// <summary>Holds the details about all Data Sources used in the template</summary>
        public static readonly XName DS_DataSources = XName.Get(ResourceStrings2.DecodeString(1197422226), string.Empty);

        /// <summary>Holds the details about a template Data Source</summary>
        public static readonly XName DS_DataSource = XName.Get(ResourceStrings2.DecodeString(1197422304), string.Empty);

        /// <summary>The name of the Data Source; it's unique within one template</summary>
        public static readonly XName _DS_DataSource_Name = XName.Get(ResourceStrings2.DecodeString(1197422321), string.Empty);

        /// <summary>An indicator, whether the Data Source will be used as default</summary>
        public static readonly XName _DS_DataSource_IsDefault = XName.Get(ResourceStrings2.DecodeString(1197255331), string.Empty);

        /// <summary>
        /// An item from the <see cref="DataSourceSchemaFormat" /> enumeration,
        /// defining the format of the  Data Source Schema Data
        /// </summary>
        public static readonly XName _DS_DataSource_SchemaFormat = XName.Get(ResourceStrings2.DecodeString(1197255347), string.Empty);

        /// <summary>Holds the complete Data Source Schema Data in a specific <see cref="DataSourceSchemaFormat"/></summary>
        public static readonly XName DS_Schema = XName.Get(ResourceStrings2.DecodeString(1197422138), string.Empty);

        /// <summary>A globally unique Data Source Schema ID</summary>
        public static readonly XName _DS_Schema_Id = XName.Get(ResourceStrings2.DecodeString(1197424312), string.Empty);

        /// <summary>The ID of the root Data Source Schema type</summary>
        public static readonly XName _DS_DnoSchema_Schema_TypeId = XName.Get(ResourceStrings2.DecodeString(1197424259), string.Empty);

        /// <summary>The path to the assembly containing the root type of the Data Source Schema</summary>
        public static readonly XName _DS_DnoSchema_Schema_TypeAssemblyPath = XName.Get(ResourceStrings2.DecodeString(1197255298), string.Empty);

        /// <summary>
        /// The name of the assembly containing the root type of the .NET Data Source Schema
        /// </summary>
        public static readonly XName _DS_DnoSchema_Schema_TypeAssemblyName = XName.Get(ResourceStrings2.DecodeString(1197255317), string.Empty);

        /// <summary>
        /// The full name of the assembly containing the root type of the .NET Data Source Schema
        /// </summary>
        public static readonly XName _DS_DnoSchema_Schema_TypeAssemblyFullName = XName.Get(ResourceStrings2.DecodeString(1197255420), string.Empty);

        /// <summary>An indicator, whether .NET collections will be implicitly converted to List&lt;object&gt;</summary>
        public static readonly XName _DS_DnoSchema_Schema_MakeItList = XName.Get(ResourceStrings2.DecodeString(1197255387), string.Empty);

        /// <summary>Holds all .NET types in a .NET Data Source Schema</summary>
        public static readonly XName DS_DnoSchema_Types = XName.Get(ResourceStrings2.DecodeString(1197255208), string.Empty);

        /// <summary>Holds the details of a .NET type in a .NET Data Source Schema</summary>
        public static readonly XName DS_DnoSchema_Type = XName.Get(ResourceStrings2.DecodeString(1197255204), string.Empty);

        /// <summary>A globally unique ID of a .NET type in a .NET Data Source Schema</summary>
        public static readonly XName _DS_DnoSchema_Type_Id = XName.Get(ResourceStrings2.DecodeString(1197424312), string.Empty);

        /// <summary>An item from the <see cref="DataNodeObjectKind" /> enumeration</summary>
        public static readonly XName _DS_DnoSchema_Type_Kind = XName.Get(ResourceStrings2.DecodeString(1197255219), string.Empty);

        /// <summary>The .NET type name (does not include the namespace)</summary>
        public static readonly XName _DS_DnoSchema_Type_Name = XName.Get(ResourceStrings2.DecodeString(1197422321), string.Empty);

        /// <summary>The .NET type full name (including the namespace)</summary>
        public static readonly XName _DS_DnoSchema_Type_FullName = XName.Get(ResourceStrings2.DecodeString(1197255182), string.Empty);

        /// <summary>The .NET type namespace</summary>
        public static readonly XName _DS_DnoSchema_Type_Namespace = XName.Get(ResourceStrings2.DecodeString(1197255193), string.Empty);

        /// <summary>The name of the assembly, where the .NET type is declared</summary>
        public static readonly XName _DS_DnoSchema_Type_AssemblyName = XName.Get(ResourceStrings2.DecodeString(1197255273), string.Empty);

        /// <summary>The full name of the assembly, where the .NET type is declared</summary>
        public static readonly XName _DS_DnoSchema_Type_AssemblyFullName = XName.Get(ResourceStrings2.DecodeString(1197255292), string.Empty);
        
        /// <summary>An indicator, whether the .NET type is a primitive type with no members</summary>
        public static readonly XName _DS_DnoSchema_Type_IsSimpleType = XName.Get(ResourceStrings2.DecodeString(1197255239), string.Empty);

        /// <summary>An indicator, whether the .NET type is a collection</summary>
        public static readonly XName _DS_DnoSchema_Type_IsCollection = XName.Get(ResourceStrings2.DecodeString(1197272844), string.Empty);

        /// <summary>The type of the collection item, if the .NET type is a collection</summary>
        public static readonly XName _DS_DnoSchema_Type_CollectionItemType = XName.Get(ResourceStrings2.DecodeString(1197255594), string.Empty);

        /// <summary>Holds all public members of a .NET type in a .NET Data Source Schema</summary>
        public static readonly XName DS_DnoSchema_Members = XName.Get(ResourceStrings2.DecodeString(1197255603), string.Empty);

        /// <summary>Holds the details of a public .NET type member in a .NET Data Source Schema</summary>
        public static readonly XName DS_DnoSchema_Member = XName.Get(ResourceStrings2.DecodeString(1197255565), string.Empty);

        /// <summary>The .NET member name</summary>
        public static readonly XName _DS_DnoSchema_Member_Name = XName.Get(ResourceStrings2.DecodeString(1197422321), string.Empty);

        /// <summary>The .NET member type</summary>
        public static readonly XName _DS_DnoSchema_Member_Type = XName.Get(ResourceStrings2.DecodeString(1197255204), string.Empty);

        /// <summary>An item from the <see cref="DataNodeObjectKind" /> enumeration</summary>
        public static readonly XName _DS_DnoSchema_Member_Kind = XName.Get(ResourceStrings2.DecodeString(1197255219), string.Empty);

        /// <summary>An item from the <see cref="XmlSchemaOrigin" /> enumeration</summary>
        public static readonly XName _DS_XmlSchema_Origin = XName.Get(ResourceStrings2.DecodeString(1197255582), string.Empty);

        /// <summary>The path to the .XSD file (if the Data Source Schema was imported from a file)</summary>
        public static readonly XName _DS_XmlSchema_XsdFilePath = XName.Get(ResourceStrings2.DecodeString(1197255659), string.Empty);

        /// <summary>Holds the content of the .XSD file comprising the XML Data Source Schema</summary>
        public static readonly XName DS_XmlSchema_XsdList = XName.Get(ResourceStrings2.DecodeString(1197255673), string.Empty);

        /// <summary>Holds the main .XSD file comprising the XML Data Source Schema</summary>
        public static readonly XName DS_XmlSchema_MainXsd = XName.Get(ResourceStrings2.DecodeString(1197255627), string.Empty);

        /// <summary>Holds a referenced .XSD file (from the main .XSD file) comprising the XML Data Source Schema</summary>
        public static readonly XName DS_XmlSchema_ReferencedXsd = XName.Get(ResourceStrings2.DecodeString(1197255621), string.Empty);

        /// <summary>Holds all XML Data Source Schema helper namespace mappings</summary>
        public static readonly XName DS_XmlSchema_XmlNamespaceMappings = XName.Get(ResourceStrings2.DecodeString(1197255465), string.Empty);

        /// <summary>Holds an XML Data Source Schema helper namespace mapping</summary>
        public static readonly XName DS_XmlSchema_XmlNamespaceMapping = XName.Get(ResourceStrings2.DecodeString(1197255476), string.Empty);

        /// <summary>The prefix in an XML Data Source Schema helper namespace mapping</summary>
        public static readonly XName _DS_XmlSchema_XmlNamespaceMapping_Prefix = XName.Get(ResourceStrings2.DecodeString(1197255442), string.Empty);

        /// <summary>The namespace URI in an XML Data Source Schema helper namespace mapping</summary>
        public static readonly XName _DS_XmlSchema_XmlNamespaceMapping_Name = XName.Get(ResourceStrings2.DecodeString(1197422321), string.Empty);

        /// <summary>Holds a link to the preview XML data file</summary>
        public static readonly XName DS_PreviewData = XName.Get(ResourceStrings2.DecodeString(1197255535), string.Empty);

        /// <summary>A relative path to the preview XML data file in the template package</summary>
        public static readonly XName _DS_PreviewData_Url = XName.Get(ResourceStrings2.DecodeString(1197255549), string.Empty);

        /// <summary>Holds a sample preview XML data</summary>
        public static readonly XName DS_PreviewData_SampleXml = XName.Get(ResourceStrings2.DecodeString(1197255499), string.Empty);

        /// <summary>Holds data about all template elements</summary>
        public static readonly XName ELM_Elements = XName.Get(ResourceStrings2.DecodeString(1197255515), string.Empty);

        /// <summary>Holds data about a template element</summary>
        public static readonly XName ELM_Element = XName.Get(ResourceStrings2.DecodeString(1197254826), string.Empty);

        /// <summary>The unique ID of a template element</summary>
        public static readonly XName _ELM_Element_Id = XName.Get(ResourceStrings2.DecodeString(1197424312), string.Empty);

        /// <summary>A string, matching the 'Type' attribute of the corresponding data-bound report element</summary>
        public static readonly XName _ELM_Element_Type = XName.Get(ResourceStrings2.DecodeString(1197255204), string.Empty);

        /// <summary>The name of the template element</summary>
        public static readonly XName _ELM_Element_Name = XName.Get(ResourceStrings2.DecodeString(1197422321), string.Empty);

        /// <summary>The 'id' of the element's parent (if any, otherwise empty)</summary>
        public static readonly XName _ELM_Element_ParentElementRefId = XName.Get(ResourceStrings2.DecodeString(1197254820), string.Empty);

        /// <summary>The child elements of the template element</summary>
        public static readonly XName ELM_ChildElements = XName.Get(ResourceStrings2.DecodeString(1197254798), string.Empty);

        /// <summary>A child element</summary>
        public static readonly XName ELM_ElementRef = XName.Get(ResourceStrings2.DecodeString(1197254802), string.Empty);

        /// <summary>A reference to a child element (by its 'id')</summary>
        public static readonly XName _ELM_ElementRef_Id = XName.Get(ResourceStrings2.DecodeString(1197424312), string.Empty);

        /// <summary>Holds custom field formats and content alignment options for fields and repeaters.</summary>
        public static readonly XName ELM_VisualFormatOverrides = XName.Get(ResourceStrings2.DecodeString(1197254883), string.Empty);

        /// <summary>Holds a custom field, repeater or barcode format.</summary>
        public static readonly XName ELM_VisualFormatOverride = XName.Get(ResourceStrings2.DecodeString(1197254863), string.Empty);

        /// <summary>A string, matching the 'Type' attribute of the Word OpenXML element which the format and alignment options will be applied.</summary>
        public static readonly XName _ELM_VisualFormatOverride_TargetWordObjectType = XName.Get(ResourceStrings2.DecodeString(1197254698), string.Empty);

        /// <summary>One of: Format or Alignment</summary>
        public static readonly XName _ELM_VisualFormatOverride_FormatProperty = XName.Get(ResourceStrings2.DecodeString(1197254705), string.Empty);

        /// <summary>A binding with the binding source (see TemplateXmlNames._ELM_Binding_Source) stripped off, shown in Element Builder or in the binding dialog</summary>
        public static readonly XName ELM_VisualFormatOverride_Binding = XName.Get(ResourceStrings2.DecodeString(1197271931), string.Empty);

        /// <summary>Holds a binding applied to a template element</summary>
        public static readonly XName ELM_Bindable_ValueBinding = XName.Get(ResourceStrings2.DecodeString(1197270689), string.Empty);

        /// <summary>Holds a Word field format specification</summary>
        public static readonly XName _ELM_Field_FormatString = XName.Get(ResourceStrings2.DecodeString(1197254682), string.Empty);

        /// <summary>Holds custom number formatting info for a template field</summary>
        public static readonly XName ELM_Field_NumberFormattingInfo = XName.Get(ResourceStrings2.DecodeString(1197254761), string.Empty);

        /// <summary>Holds a Word field format specification</summary>
        public static readonly XName _ELM_Field_NumberFormattingInfo_FormatString = XName.Get(ResourceStrings2.DecodeString(1197254682), string.Empty);

        /// <summary>Holds custom DateTime formatting info for a template field</summary>
        public static readonly XName ELM_Field_DateTimeFormattingInfo = XName.Get(ResourceStrings2.DecodeString(1197254772), string.Empty);

        /// <summary>Holds a Word field format specification</summary>
        public static readonly XName _ELM_Field_DateTimeFormattingInfo_FormatString = XName.Get(ResourceStrings2.DecodeString(1197254682), string.Empty);

        /// <summary>Holds custom HTML content formatting info for a template field</summary>
        public static readonly XName ELM_Field_HtmlFormattingInfo = XName.Get(ResourceStrings2.DecodeString(1197254737), string.Empty);

        /// <summary>Applies only to <see cref="TemplateElementKind.Image"/> elements</summary>
        public static readonly XName _ELM_Image_SizeMode = XName.Get(ResourceStrings2.DecodeString(1197266933), string.Empty);

        /// <summary>Applies only to <see cref="TemplateElementKind.CheckBox"/> and <see cref="TemplateElementKind.IfBlock"/> elements</summary>
        public static readonly XName _ELM_If_Invert = XName.Get(ResourceStrings2.DecodeString(1197266936), string.Empty);

        /// <summary>Holds the binding of the value to group by</summary>
        public static readonly XName ELM_Group_GroupByBinding = XName.Get(ResourceStrings2.DecodeString(1197255102), string.Empty);

        /// <summary>The name of the grouping value provider</summary>
        public static readonly XName _ELM_Group_GroupByBinding_GroupByKeyName = XName.Get(ResourceStrings2.DecodeString(1197255043), string.Empty);

        /// <summary>Holds a collection of sort descriptors</summary>
        public static readonly XName ELM_Repeater_SortDescriptors = XName.Get(ResourceStrings2.DecodeString(1197262415), string.Empty);

        /// <summary>Holds a sort descriptor</summary>
        public static readonly XName ELM_Repeater_SortDescriptor = XName.Get(ResourceStrings2.DecodeString(1197262661), string.Empty);

        /// <summary>Applies only to <see cref="TemplateElementKind.Repeater"/> elements</summary>
        public static readonly XName ELM_Repeater_SortDescriptor_Binding = XName.Get(ResourceStrings2.DecodeString(1197271931), string.Empty);

        /// <summary>An item from the <see cref="SortDirection" /> enumeration</summary>
        public static readonly XName _ELM_Repeater_SortDescriptor_SortDirection = XName.Get(ResourceStrings2.DecodeString(1197262700), string.Empty);

        /// <summary>An item from the <see cref="RepeatMode" /> enumeration</summary>
        public static readonly XName _ELM_Repeater_RepeatMode = XName.Get(ResourceStrings2.DecodeString(1197255060), string.Empty);

        /// <summary>An item from the <see cref="RepeatMode" /> enumeration, considered only if the Repeater is part of a repeating section</summary>
        public static readonly XName _ELM_Repeater_SectionRepeatMode = XName.Get(ResourceStrings2.DecodeString(1197255141), string.Empty);

        /// <summary>Holds the binding of the collection to be used as chart data series categories</summary>
        public static readonly XName ELM_Chart_CategoryBinding = XName.Get(ResourceStrings2.DecodeString(1197272014), string.Empty);

        /// <summary>Holds all chart data series</summary>
        public static readonly XName ELM_Chart_SeriesList = XName.Get(ResourceStrings2.DecodeString(1197272042), string.Empty);

        /// <summary>Holds a chart data series</summary>
        public static readonly XName ELM_Chart_Series = XName.Get(ResourceStrings2.DecodeString(1197255117), string.Empty);

        /// <summary>The name of the chart data series</summary>
        public static readonly XName _ELM_Chart_Series_Name = XName.Get(ResourceStrings2.DecodeString(1197422321), string.Empty);

        /// <summary>Holds the binding of the collection to be used as chart data series values</summary>
        public static readonly XName ELM_Chart_Series_Binding = XName.Get(ResourceStrings2.DecodeString(1197271931), string.Empty);

        /// <summary>Holds the binding of the collection to be aggregated by the summary field</summary>
        public static readonly XName ELM_SummaryField_AggregateBinding = XName.Get(ResourceStrings2.DecodeString(1197255134), string.Empty);

        /// <summary>An item from the <see cref="AggregateFunction" /> enumeration</summary>
        public static readonly XName _ELM_SummaryField_AggregateFunction = XName.Get(ResourceStrings2.DecodeString(1197410867), string.Empty);

        /// <summary>An indicator, whether null values are ignored by the aggregate function</summary>
        public static readonly XName _ELM_SummaryField_IgnoreNullValues = XName.Get(ResourceStrings2.DecodeString(1197262216), string.Empty);

        /// <summary>
        /// A <a href="http://www.ecma-international.org/publications/standards/Ecma-335.htm">Ecma 335</a> type name
        /// of the result of the aggregate function
        /// </summary>
        public static readonly XName _ELM_SummaryField_ResultDataType = XName.Get(ResourceStrings2.DecodeString(1197254945), string.Empty);

        /// <summary>An item from the <see cref="SubDocumentFormat"/> enumeration</summary>
        public static readonly XName _ELM_SubDocument_DocumentFormat = XName.Get(ResourceStrings2.DecodeString(1197254922), string.Empty);

        /// <summary>An item from the <see cref="BarcodeSymbology" /> enumeration</summary>
        public static readonly XName _ELM_Barcode_Symbology = XName.Get(ResourceStrings2.DecodeString(1197269361), string.Empty);

        /// <summary>Holds data about the Label element</summary>
        public static readonly XName ELM_Label_Value = XName.Get(ResourceStrings2.DecodeString(1197425166), string.Empty);

        /// <summary>Holds the code of the Label</summary>
        public static readonly XName _ELM_Label_Value_LabelCode = XName.Get(ResourceStrings2.DecodeString(1197424284), string.Empty);

        /// <summary>Holds the name of the Label</summary>
        public static readonly XName _ELM_Label_Value_LabelName = XName.Get(ResourceStrings2.DecodeString(1197254943), string.Empty);

        /// <summary>An item from the <see cref="XmlSchemaOrigin" /> enumeration</summary>
        public static readonly XName _ELM_Label_Value_Origin = XName.Get(ResourceStrings2.DecodeString(1197255582), string.Empty);

        /// <summary>Indicator whether the Label was selected or the code was entered manually.</summary>
        public static readonly XName _ELM_Label_Value_IsCodeManuallyEntered = XName.Get(ResourceStrings2.DecodeString(1197255023), string.Empty);

        /// <summary>How to obtain the labels data if the schema is loaded from a .NET Data Access Dll.</summary>
        public static readonly XName _ELM_Label_Value_SelectionDataSection = XName.Get(ResourceStrings2.DecodeString(1197254987), string.Empty);

        /// <summary>The XML path of the value holding the labels if the schema is loaded from a .NET Data Access Dll.</summary>
        public static readonly XName _ELM_Label_Value_SelectionPath = XName.Get(ResourceStrings2.DecodeString(1197255001), string.Empty);

        /// <summary>An item from the SupportedScriptingEngine enumeration</summary>
        public static readonly XName _ELM_Binding_ScriptingEngine = XName.Get(ResourceStrings2.DecodeString(1197255347), string.Empty);

        /// <summary>The binding ID</summary>
        public static readonly XName _ELM_Binding_Id = XName.Get(ResourceStrings2.DecodeString(1197424312), string.Empty);

        /// <summary>An item from the <see cref="BindingSource" /> enumeration</summary>
        public static readonly XName _ELM_Binding_Source = XName.Get(ResourceStrings2.DecodeString(1197411143), string.Empty);

        /// <summary>A path to the XML node in the Data Source Schema</summary>
        public static readonly XName _ELM_Binding_Path = XName.Get(ResourceStrings2.DecodeString(1197256361), string.Empty);

        /// <summary>A <a href="http://www.ecma-international.org/publications/standards/Ecma-335.htm">Ecma 335</a> type name of the binding result</summary>
        public static readonly XName _ELM_Binding_ResultDataType = XName.Get(ResourceStrings2.DecodeString(1197254945), string.Empty);

        /// <summary>
        /// Provides all needed <see cref="XName"/>s describing the XML document contained
        /// in the "package.xml" XML part of the .axl package.
        /// </summary>
        public static class DynamicsAxTemplateNames
        {

            /// <summary>The namespace describing the structure of the "package.xml" XML part in the .axl package.</summary>
            public const string Namespace = "http://schemas.vendor.example/dynamics-ax/templates";

            /// <summary>Holds data about a data source package</summary>
            public static readonly XName dataSourcePackage = XName.Get(ResourceStrings2.DecodeString(1197428510), ResourceStrings2.DecodeString(1197257176));

            /// <summary>Links to the target namespace describing the package.</summary>
            public static readonly XName _uri = XName.Get(ResourceStrings2.DecodeString(1197256961), ResourceStrings2.DecodeString(1197257176));

            /// <summary>Holds data about an SQL Server Reporting Services report</summary>
            public static readonly XName ssrsReportInfo = XName.Get(ResourceStrings2.DecodeString(1197256991), ResourceStrings2.DecodeString(1197257176));

            /// <summary>Holds data about a class inheriting from the Microsoft.Dynamics.BusinessPlatform.Reporting.DataProvider.Data class</summary>
            public static readonly XName dataProviderInfo = XName.Get(ResourceStrings2.DecodeString(1197253692), ResourceStrings2.DecodeString(1197257176));

            /// <summary>Holds data about a class inheriting from the Microsoft.Dynamics.BusinessPlatform.Reporting.DataSourceProvider.DataSet class</summary>
            public static readonly XName dataProviderData = XName.Get(ResourceStrings2.DecodeString(1197421475), ResourceStrings2.DecodeString(1197257176));

            /// <summary>The description of the data source package.</summary>
            public static readonly XName _description = XName.Get(ResourceStrings2.DecodeString(1197253639), ResourceStrings2.DecodeString(1197257176));

            /// <summary>The SSRS report ID.</summary>
            public static readonly XName _reportId = XName.Get(ResourceStrings2.DecodeString(1197421272), ResourceStrings2.DecodeString(1197257176));

            /// <summary>The GUID of the SSRS report group as expressed in the ax.ssg file.</summary>
            public static readonly XName _reportGroupId = XName.Get(ResourceStrings2.DecodeString(1197421099), ResourceStrings2.DecodeString(1197257176));

            /// <summary>The fully qualified name of the class inheriting from SSRS System.Web.UI.WebControls.ReportDataSource class.</summary>
            public static readonly XName _dataSourceProviderClassName = XName.Get(ResourceStrings2.DecodeString(1197257056), ResourceStrings2.DecodeString(1197257176));

            /// <summary>The fully qualified name of the class inheriting from the Microsoft.Dynamics.BusinessPlatform.Reporting.ReportData class.</summary>
            public static readonly XName _dsProviderClassName = XName.Get(ResourceStrings2.DecodeString(1197427840), ResourceStrings2.DecodeString(1197257176));

            /// <summary>An item from the DataSectionType enumeration.</summary>
            public static readonly XName _dataSectionType = XName.Get(ResourceStrings2.DecodeString(1197257030), ResourceStrings2.DecodeString(1197257176));

            /// <summary>The GUID of the ER data model mapping as expressed in the ER data model mapping file (.xml)</summary>
            public static readonly XName _erModelMappingGuid = XName.Get(ResourceStrings2.DecodeString(1197427908), ResourceStrings2.DecodeString(1197257176));

            /// <summary>The name of the ER data model mapping</summary>
            public static readonly XName _erModelMappingName = XName.Get(ResourceStrings2.DecodeString(1197427757), ResourceStrings2.DecodeString(1197257176));

            /// <summary>The GUID of the ER data model as expressed in the ER data model mapping file (.xml)</summary>
            public static readonly XName _erDataModelGuid = XName.Get(ResourceStrings2.DecodeString(1197427722), ResourceStrings2.DecodeString(1197257176));

            /// <summary>The name of the ER data model</summary>
            public static readonly XName _erDataModelName = XName.Get(ResourceStrings2.DecodeString(1197427740), ResourceStrings2.DecodeString(1197257176));

            /// <summary>The GUID of the ER solution as expressed in the project (.rnrproj) file</summary>
            public static readonly XName _erSolutionGuid = XName.Get(ResourceStrings2.DecodeString(1197427814), ResourceStrings2.DecodeString(1197257176));

            /// <summary>The name of the ER solution as expressed in the project (.rnrproj) file</summary>
            public static readonly XName _erSolutionName = XName.Get(ResourceStrings2.DecodeString(1197427787), ResourceStrings2.DecodeString(1197257176));

            /// <summary>An item from the DataSourceType enumeration.</summary>
            public static readonly XName _dataSourceType = XName.Get(ResourceStrings2.DecodeString(1197421059), ResourceStrings2.DecodeString(1197257176));

            /// <summary>Contains the labels in the supported languages.</summary>
            public static readonly XName languages = XName.Get(ResourceStrings2.DecodeString(1197428595), ResourceStrings2.DecodeString(1197257176));

            /// <summary>Defines the default language to be used during report execution.</summary>
            public static readonly XName _defaultLanguage = XName.Get(ResourceStrings2.DecodeString(1197258408), ResourceStrings2.DecodeString(1197257176));

            /// <summary>Contains all the labels for the specific language.</summary>
            public static readonly XName language = XName.Get(ResourceStrings2.DecodeString(1197428547), ResourceStrings2.DecodeString(1197257176));

            /// <summary>Holds all labels of a specific language</summary>
            public static readonly XName labels = XName.Get(ResourceStrings2.DecodeString(1197421076), ResourceStrings2.DecodeString(1197257176));

            /// <summary>Holds a label of the specific language.</summary>
            public static readonly XName label = XName.Get(ResourceStrings2.DecodeString(1197405806), ResourceStrings2.DecodeString(1197257176));

            /// <summary>The label code.</summary>
            public static readonly XName _code = XName.Get(ResourceStrings2.DecodeString(1197432154), ResourceStrings2.DecodeString(1197257176));

            /// <summary>The code (id) of the label in the report style file.</summary>
            public static readonly XName _name = XName.Get(ResourceStrings2.DecodeString(1197369898), ResourceStrings2.DecodeString(1197257176));

            /// <summary>The label section.</summary>
            public static readonly XName _section = XName.Get(ResourceStrings2.DecodeString(1197421153), ResourceStrings2.DecodeString(1197257176));

            /// <summary>Content of the label.</summary>
            public static readonly XName text = XName.Get(ResourceStrings2.DecodeString(1197421171), ResourceStrings2.DecodeString(1197257176));

            /// <summary>The language of the label.</summary>
            public static readonly XName _language = XName.Get(ResourceStrings2.DecodeString(1197428547), ResourceStrings2.DecodeString(1197257176));

            /// <summary>The label text.</summary>
            public static readonly XName _value = XName.Get(ResourceStrings2.DecodeString(1197385136), ResourceStrings2.DecodeString(1197257176));
            
        }

        /// <summary>
        /// Provides all needed <see cref="XName"/>s describing the XML document contained
        /// in the "package.xml" file in the .dsp data source package.
        /// </summary>
        public static class DataSourcePackageNames
        {

            /// <summary>The namespace describing the structure of the "package.xml" XML part in the .dsp package.</summary>
            public const string Namespace = "http://schemas.vendor.example/dynamics-ax/data-source-packages";

            /// <summary>Holds data about a data source package</summary>
            public static readonly XName dataSourcePackage = XName.Get(ResourceStrings2.DecodeString(1197428510), ResourceStrings2.DecodeString(1197428698));

            /// <summary>Holds details about the date source package and the underlying system</summary>
            public static readonly XName systemInfo = XName.Get(ResourceStrings2.DecodeString(1197428562), ResourceStrings2.DecodeString(1197428698));

            /// <summary>Specific flavour of the data source package - should be 'AX'</summary>
            public static readonly XName _flavour = XName.Get(ResourceStrings2.DecodeString(1197427875), ResourceStrings2.DecodeString(1197428698));

            /// <summary>AX specific details for the data source package</summary>
            public static readonly XName reporting = XName.Get(ResourceStrings2.DecodeString(1197421201), ResourceStrings2.DecodeString(1197428698));

            /// <summary>The SSRS report ID</summary>
            public static readonly XName _reportId = XName.Get(ResourceStrings2.DecodeString(1197421272), ResourceStrings2.DecodeString(1197428698));

            /// <summary>The GUID of the SSRS report group as expressed in the ax.ssg file</summary>
            public static readonly XName _reportGroupId = XName.Get(ResourceStrings2.DecodeString(1197421099), ResourceStrings2.DecodeString(1197428698));

            /// <summary>The fully qualified name of the class inheriting from Microsoft.Dynamics.BusinessPlatform.Reporting.ReportData class</summary>
            public static readonly XName _dsProviderClassName = XName.Get(ResourceStrings2.DecodeString(1197427840), ResourceStrings2.DecodeString(1197428698));

            /// <summary>The GUID of the ER data model mapping as expressed in the ER data model mapping file (.xml)</summary>
            public static readonly XName _erModelMappingGuid = XName.Get(ResourceStrings2.DecodeString(1197427908), ResourceStrings2.DecodeString(1197428698));

            /// <summary>The name of the ER data model mapping</summary>
            public static readonly XName _erModelMappingName = XName.Get(ResourceStrings2.DecodeString(1197427757), ResourceStrings2.DecodeString(1197428698));

            /// <summary>The GUID of the ER data model as expressed in the ER data model mapping file (.xml)</summary>
            public static readonly XName _erDataModelGuid = XName.Get(ResourceStrings2.DecodeString(1197427722), ResourceStrings2.DecodeString(1197428698));

            /// <summary>The name of the ER data model</summary>
            public static readonly XName _erDataModelName = XName.Get(ResourceStrings2.DecodeString(1197427740), ResourceStrings2.DecodeString(1197428698));

            /// <summary>The GUID of the ER solution as expressed in the project (.rnrproj) file</summary>
            public static readonly XName _erSolutionGuid = XName.Get(ResourceStrings2.DecodeString(1197427814), ResourceStrings2.DecodeString(1197428698));

            /// <summary>The name of the ER solution as expressed in the project (.rnrproj) file</summary>
            public static readonly XName _erSolutionName = XName.Get(ResourceStrings2.DecodeString(1197427787), ResourceStrings2.DecodeString(1197428698));

            /// <summary>An item from the DataSourceType enumeration</summary>
            public static readonly XName _dataSourceType = XName.Get(ResourceStrings2.DecodeString(1197421059), ResourceStrings2.DecodeString(1197428698));

            /// <summary>Contains the labels in the supported languages</summary>
            public static readonly XName languages = XName.Get(ResourceStrings2.DecodeString(1197428595), ResourceStrings2.DecodeString(1197428698));

            /// <summary>Contains all the labels for the specific language</summary>
            public static readonly XName language = XName.Get(ResourceStrings2.DecodeString(1197428547), ResourceStrings2.DecodeString(1197428698));

            /// <summary>Holds all available data sections</summary>
            public static readonly XName design = XName.Get(ResourceStrings2.DecodeString(1197428582), ResourceStrings2.DecodeString(1197428698));

            /// <summary>The IETF tag of the culture supported by the data source package</summary>
            public static readonly XName _cultureName = XName.Get(ResourceStrings2.DecodeString(1197253738), ResourceStrings2.DecodeString(1197428698));

            /// <summary>Holds all available data sections</summary>
            public static readonly XName dataSections = XName.Get(ResourceStrings2.DecodeString(1197421134), ResourceStrings2.DecodeString(1197428698));

            /// <summary>Holds the data about a specific data section</summary>
            public static readonly XName dataSection = XName.Get(ResourceStrings2.DecodeString(1197421149), ResourceStrings2.DecodeString(1197428698));

            /// <summary>Data section type</summary>
            public static readonly XName _type = XName.Get(ResourceStrings2.DecodeString(1197406092), ResourceStrings2.DecodeString(1197428698));

            /// <summary>Holds all labels of a specific language</summary>
            public static readonly XName labels = XName.Get(ResourceStrings2.DecodeString(1197421076), ResourceStrings2.DecodeString(1197428698));

            /// <summary>Holds a label of the specific language</summary>
            public static readonly XName label = XName.Get(ResourceStrings2.DecodeString(1197405806), ResourceStrings2.DecodeString(1197428698));

            /// <summary>Content of the label</summary>
            public static readonly XName _text = XName.Get(ResourceStrings2.DecodeString(1197421171), ResourceStrings2.DecodeString(1197428698));

            /// <summary>The language of the label</summary>
            public static readonly XName _language = XName.Get(ResourceStrings2.DecodeString(1197428547), ResourceStrings2.DecodeString(1197428698));

            /// <summary>The label code</summary>
            public static readonly XName _code = XName.Get(ResourceStrings2.DecodeString(1197432154), ResourceStrings2.DecodeString(1197428698));

            /// <summary>The code (id) of the label in the report style file</summary>
            public static readonly XName _name = XName.Get(ResourceStrings2.DecodeString(1197369898), ResourceStrings2.DecodeString(1197428698));

            /// <summary>The label section</summary>
            public static readonly XName _section = XName.Get(ResourceStrings2.DecodeString(1197421153), ResourceStrings2.DecodeString(1197428698));

            /// <summary>Content of the label</summary>
            public static readonly XName text = XName.Get(ResourceStrings2.DecodeString(1197421171), ResourceStrings2.DecodeString(1197428698));

            /// <summary>The label text.</summary>
            public static readonly XName _value = XName.Get(ResourceStrings2.DecodeString(1197385136), ResourceStrings2.DecodeString(1197428698));

            /// <summary>The data section data (XML manifests for XML data sources)</summary>
            public static readonly XName data = XName.Get(ResourceStrings2.DecodeString(1197421475), ResourceStrings2.DecodeString(1197428698));

            /// <summary>The schema of the main data section</summary>
            public static readonly XName schema = XName.Get(ResourceStrings2.DecodeString(1197421502), ResourceStrings2.DecodeString(1197428698));
        };

        /// <summary>
        /// Provides all needed <see cref="XName"/>s describing the XML document contained
        /// in the ".userpart" "Project Data" XML part in the .dox template package.
        /// </summary>
        public static class ProjectDataNames
        {
            /// <summary>"Project Data" XML part namespace</summary>
            public const string NS = "http://vendor.example/ProjectData.xml";

            /// <summary>The default root element of the "Project Data" XML part</summary>
            public static readonly XName projectData = XName.Get(ResourceStrings2.DecodeString(1197253752), ResourceStrings2.DecodeString(1197259988));

        }
    }
}
