/*
 * Defines the XML element and attribute names used to serialize a template definition, and the
 * Office template model that keeps a template's raw bytes together with its data source package.
 * Creating an OfficeTemplate from a package, or calling ApplyDataSourcePackage later, rebuilds the
 * model data sources from that package, tagging each with a primary flag and an icon color chosen
 * by DataSourceIconColorProvider. PreviewData and label origin parsing both work against the
 * package the template currently holds, so replacing the package changes what they read and write.
 * Changes to preview data, the product version or legacy mode are reported through the template's
 * descriptor-changed notification.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Serialization.V2;

#nullable disable
namespace Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Serialization.V2
{
  /// <summary>
  /// Groups the XName constants by area in nested static classes. Names with a leading underscore
  /// are built from a bare string, so they carry no namespace and can serve as unqualified XML
  /// attributes. Names without one are qualified with MainNamespace. The excel and word classes are
  /// the exception: every name in them, underscored or not, is qualified with that class's own
  /// namespace.
  /// </summary>
  [ComVisible(true)]
  public static class SerializationV2Names
  {
    public static class ModelDataNames
    {
      /// <summary>
      /// URN of the main template-definition namespace; it qualifies every element name in this
      /// class and in the ds, elm and ui classes.
      /// </summary>
      public static readonly XNamespace MainNamespace = (XNamespace) "urn:cyledex/toolkit/2012/reporting-template-definition";
      /// <summary>Short name for MainNamespace.</summary>
      public static XNamespace NS => MainNamespace;
      /// <summary>
      /// Qualified name of the root element; the unqualified names after it are its attributes,
      /// including _ScriptingLanguage, whose text the template code quotes in its error messages.
      /// </summary>
      public static readonly XName Template = MainNamespace + ("Template");
      public static readonly XName _ProductId = (XName) "ProductId";
      public static readonly XName _ModifiedProductVersion = (XName) ("ModifiedProductVersion");
      public static readonly XName _MinProductVersion = (XName) "MinProductVersion";
      public static readonly XName _LegacyCompatibilityProductVersion = (XName) "LegacyCompatibilityProductVersion";
      public static readonly XName _RevisionId = (XName) "RevisionId";
      public static readonly XName _ModifiedDate = (XName) ("ModifiedDate");
      public static readonly XName _ScriptingLanguage = (XName) ("ScriptingLanguage");
      public static readonly XName DataSourcePackage = MainNamespace + ("DataSourcePackage");

      /// <summary>
      /// Names for the data source list inside the definition, each entry identified by its
      /// _DataSourceName attribute.
      /// </summary>
      public static class ds
      {
        public static readonly XName DataSources = SerializationV2Names.ModelDataNames.MainNamespace + ("DataSources");
        public static readonly XName DataSource = SerializationV2Names.ModelDataNames.MainNamespace + ("DataSource");
        public static readonly XName _DataSourceName = (XName) ("DataSourceName");
      }

      /// <summary>
      /// Names for story and element markup: story containers, one element name per element kind,
      /// the shared element attributes, and the binding, formatting, grouping, sorting, chart,
      /// summary and label children that particular kinds carry.
      /// </summary>
      public static class elm
      {
        public static readonly XName Stories = SerializationV2Names.ModelDataNames.MainNamespace + ("Stories");
        public static readonly XName Story = SerializationV2Names.ModelDataNames.MainNamespace + ("Story");
        public static readonly XName _AnchorPosition = (XName) ("AnchorPosition");
        public static readonly XName Field = SerializationV2Names.ModelDataNames.MainNamespace + ("Field");
        public static readonly XName List = SerializationV2Names.ModelDataNames.MainNamespace + ("List");
        public static readonly XName Group = SerializationV2Names.ModelDataNames.MainNamespace + ("Group");
        public static readonly XName SummaryField = SerializationV2Names.ModelDataNames.MainNamespace + ("SummaryField");
        public static readonly XName Image = SerializationV2Names.ModelDataNames.MainNamespace + ("Image");
        public static readonly XName If = SerializationV2Names.ModelDataNames.MainNamespace + ("If");
        public static readonly XName Var = SerializationV2Names.ModelDataNames.MainNamespace + ("Var");
        public static readonly XName Context = SerializationV2Names.ModelDataNames.MainNamespace + ("Context");
        public static readonly XName Chart = SerializationV2Names.ModelDataNames.MainNamespace + ("Chart");
        public static readonly XName Hyperlink = SerializationV2Names.ModelDataNames.MainNamespace + ("Hyperlink");
        public static readonly XName SubDocument = SerializationV2Names.ModelDataNames.MainNamespace + ("SubDocument");
        public static readonly XName Barcode = SerializationV2Names.ModelDataNames.MainNamespace + ("Barcode");
        public static readonly XName Label = SerializationV2Names.ModelDataNames.MainNamespace + ("Label");
        public static readonly XName _ElementId = (XName) ("ElementId");
        public static readonly XName _ElementType = (XName) "ElementType";
        public static readonly XName _ElementName = (XName) ("DataSourceName");
        public static readonly XName _ParentElementRefId = (XName) ("ParentElementRefId");
        public static readonly XName Elements = SerializationV2Names.ModelDataNames.MainNamespace + ("Elements");
        public static readonly XName VisualFormatOverrides = SerializationV2Names.ModelDataNames.MainNamespace + ("VisualFormatOverrides");
        public static readonly XName VisualFormatOverride = SerializationV2Names.ModelDataNames.MainNamespace + ("VisualFormatOverride");
        public static readonly XName VisualFormatOverrideBinding = SerializationV2Names.ModelDataNames.MainNamespace + ("VisualFormatOverrideBinding");
        public static readonly XName BindableElementValueBinding = SerializationV2Names.ModelDataNames.MainNamespace + ("BindableElementValueBinding");
        public static readonly XName _FieldFormatString = (XName) ("FieldFormatString");
        public static readonly XName FieldNumberFormattingInfo = SerializationV2Names.ModelDataNames.MainNamespace + ("FieldNumberFormattingInfo");
        public static readonly XName _FieldNumberFormattingInfoFormatString = (XName) ("FieldFormatString");
        public static readonly XName FieldDateTimeFormattingInfo = SerializationV2Names.ModelDataNames.MainNamespace + ("FieldDateTimeFormattingInfo");
        public static readonly XName _FieldDateTimeFormattingInfoFormatString = (XName) ("FieldFormatString");
        public static readonly XName FieldHtmlFormattingInfo = SerializationV2Names.ModelDataNames.MainNamespace + ("FieldHtmlFormattingInfo");
        public static readonly XName _ImageSizeMode = (XName) ("ImageSizeMode");
        public static readonly XName _IfInvert = (XName) ("IfInvert");
        public static readonly XName GroupByKeys = SerializationV2Names.ModelDataNames.MainNamespace + ("GroupByKeys");
        public static readonly XName GroupByKey = SerializationV2Names.ModelDataNames.MainNamespace + ("GroupByKey");
        public static readonly XName _GroupByKeyName = (XName) ("DataSourceName");
        public static readonly XName GroupByKeyBinding = SerializationV2Names.ModelDataNames.MainNamespace + ("VisualFormatOverrideBinding");
        public static readonly XName SortDescriptors = SerializationV2Names.ModelDataNames.MainNamespace + ("SortDescriptors");
        public static readonly XName SortDescriptor = SerializationV2Names.ModelDataNames.MainNamespace + ("SortDescriptor");
        public static readonly XName SortDescriptorBinding = SerializationV2Names.ModelDataNames.MainNamespace + ("VisualFormatOverrideBinding");
        public static readonly XName _SortDescriptorSortDirection = (XName) ("SortDescriptorSortDirection");
        public static readonly XName ChartCategoryBinding = SerializationV2Names.ModelDataNames.MainNamespace + ("ChartCategoryBinding");
        public static readonly XName ChartSeriesList = SerializationV2Names.ModelDataNames.MainNamespace + ("ChartSeriesList");
        public static readonly XName ChartSeries = SerializationV2Names.ModelDataNames.MainNamespace + ("ChartSeries");
        public static readonly XName _ChartSeriesName = (XName) ("DataSourceName");
        public static readonly XName ChartSeriesBinding = SerializationV2Names.ModelDataNames.MainNamespace + ("VisualFormatOverrideBinding");
        public static readonly XName SummaryFieldAggregateByBinding = SerializationV2Names.ModelDataNames.MainNamespace + ("SummaryFieldAggregateByBinding");
        public static readonly XName _SummaryFieldAggregateFunction = (XName) ("SummaryFieldAggregateFunction");
        public static readonly XName _SummaryFieldIgnoreNullValues = (XName) ("SummaryFieldIgnoreNullValues");
        public static readonly XName _SummaryFieldResultType = (XName) ("SummaryFieldResultType");
        public static readonly XName _SubDocumentDocumentFormat = (XName) ("SubDocumentDocumentFormat");
        public static readonly XName _BarcodeSymbology = (XName) ("BarcodeSymbology");
        public static readonly XName LabelValue = SerializationV2Names.ModelDataNames.MainNamespace + ("LabelValue");
        public static readonly XName _LabelValueLabelCode = (XName) ("LabelValueLabelCode");
        public static readonly XName _LabelValueLabelName = (XName) "LabelValueLabelName";
        public static readonly XName _LabelValueOrigin = (XName) ("LabelValueOrigin");
        public static readonly XName _BindingId = (XName) ("ElementId");
        public static readonly XName _BindingSource = (XName) ("BindingSource");
        public static readonly XName _BindingScript = (XName) ("BindingScript");
        public static readonly XName _BindingResultType = (XName) ("SummaryFieldResultType");
        /// <summary>
        /// The text the serializer writes into _BindingSource for a data-context binding source
        /// (see ModelDataSerializer.SerializeBinding). A const, so the reader can switch on it.
        /// </summary>
        public const string _BindingSource_DataContext = "DataContext";

        /// <summary>
        /// Excel-specific attributes, namespace-qualified so that they can sit on the shared
        /// element markup without colliding with the unqualified common attributes.
        /// </summary>
        public static class excel
        {
          public static readonly XNamespace ExcelNamespace = (XNamespace) ("urn:cyledex/toolkit/2012/excel-reporting-content-definition");
          /// <summary>Short name for ExcelNamespace.</summary>
          public static XNamespace NS => ExcelNamespace;
          public static readonly XName _ElementTaggingElementShape = ExcelNamespace + ("ElementTaggingElementShape");
          public static readonly XName _ElementTaggingElementNamedRange = ExcelNamespace + ("ElementTaggingElementNamedRange");
          public static readonly XName _ElementRepeatDirection = ExcelNamespace + ("ElementRepeatDirection");
          public static readonly XName _ElementRepeatMode = ExcelNamespace + ("ElementRepeatMode");
          public static readonly XName _VisualFormatOverrideTargetObject = ExcelNamespace + ("VisualFormatOverrideTargetObject");
          public static readonly XName _VisualFormatOverrideFormatProperty = ExcelNamespace + ("VisualFormatOverrideFormatProperty");
          public static readonly XName _StoryIdentifier = ExcelNamespace + ("StoryIdentifier");
          /// <summary>
          /// Excel is the only one of the two content namespaces that has a story order index; the
          /// word class has just the identifier.
          /// </summary>
          public static readonly XName _StoryOrderIndex = ExcelNamespace + ("StoryOrderIndex");
        }

        /// <summary>
        /// Word-specific attributes, qualified with the Word namespace for the same reason as the
        /// excel ones.
        /// </summary>
        public static class word
        {
          public static readonly XNamespace WordNamespace = (XNamespace) ("urn:cyledex/toolkit/2012/word-reporting-content-definition");
          /// <summary>Short name for WordNamespace.</summary>
          public static XNamespace NS => WordNamespace;
          /// <summary>
          /// Has the same local name as excel._ElementRepeatMode; XName equality includes the
          /// namespace, so the two are distinct names.
          /// </summary>
          public static readonly XName _RepeaterElementRepeatMode = WordNamespace + ("ElementRepeatMode");
          public static readonly XName _RepeaterElementSectionRepeatMode = WordNamespace + ("RepeaterElementSectionRepeatMode");
          public static readonly XName _VisualFormatOverrideTargetObject = WordNamespace + ("VisualFormatOverrideTargetObject");
          public static readonly XName _VisualFormatOverrideFormatProperty = WordNamespace + ("VisualFormatOverrideFormatProperty");
          public static readonly XName _StoryIdentifier = WordNamespace + ("StoryIdentifier");
        }
      }

      /// <summary>
      /// Names for the editor UI settings block: the element appearance attribute, the task pane
      /// container, one element per pane, and the attributes that give each pane's visibility, size
      /// and dock position.
      /// </summary>
      public static class ui
      {
        public static readonly XName UISettings = SerializationV2Names.ModelDataNames.MainNamespace + ("UISettings");
        public static readonly XName _ElementAppearanceType = (XName) ("ElementAppearanceType");
        public static readonly XName TaskPanes = SerializationV2Names.ModelDataNames.MainNamespace + ("TaskPanes");
        public static readonly XName ElementsPane = SerializationV2Names.ModelDataNames.MainNamespace + ("ElementsPane");
        public static readonly XName QuickBuilderPane = SerializationV2Names.ModelDataNames.MainNamespace + ("QuickBuilderPane");
        public static readonly XName DataSourcesPane = SerializationV2Names.ModelDataNames.MainNamespace + ("DataSourcesPane");
        public static readonly XName LivePreviewPane = SerializationV2Names.ModelDataNames.MainNamespace + ("LivePreviewPane");
        public static readonly XName _IsVisible = (XName) ("IsVisible");
        public static readonly XName _Width = (XName) ("Width");
        public static readonly XName _Height = (XName) ("Height");
        public static readonly XName _DockPosition = (XName) ("DockPosition");
      }
    }
  }
}

namespace Cyledex.Toolkit.Reporting.TemplateManagement
{
  /// <summary>
  /// Holds the attached-property keys that OfficeTemplate puts on each model DataSource while
  /// rebuilding from a package. The class is abstract with a protected constructor, so it is used
  /// only through its static members.
  /// </summary>
  internal abstract class AttachedProperties
  {
    protected AttachedProperties()
    {
    }

    /// <summary>
    /// Read from the package data source's IsPrimary flag each time the data sources are rebuilt.
    /// </summary>
    public static Cyledex.Toolkit.Reporting.Model.AttachedProperty<Cyledex.Toolkit.Reporting.Model.DataSource, bool> IsPrimary { get; } = new Cyledex.Toolkit.Reporting.Model.AttachedProperty<Cyledex.Toolkit.Reporting.Model.DataSource, bool>("IsPrimary");

    /// <summary>
    /// Holds either the package's explicit icon color or a preset chosen from the data source's
    /// position in the package.
    /// </summary>
    public static Cyledex.Toolkit.Reporting.Model.AttachedProperty<Cyledex.Toolkit.Reporting.Model.DataSource, Cyledex.Toolkit.Documents.Color> IconColor { get; } = new Cyledex.Toolkit.Reporting.Model.AttachedProperty<Cyledex.Toolkit.Reporting.Model.DataSource, Cyledex.Toolkit.Documents.Color>("IconColor");
  }

  /// <summary>
  /// Translates between the package's icon color enum, list positions and concrete colors. The
  /// three presets appear in the same order in every mapping here: blue, green, orange.
  /// </summary>
  internal static class DataSourceIconColorProvider
  {
    private static readonly Cyledex.Toolkit.Documents.Color _autoColor = Cyledex.Toolkit.Documents.Colors.Black;
    private static readonly Cyledex.Toolkit.Documents.Color _blueColor = Cyledex.Toolkit.Documents.Color.FromHex("2196F3");
    private static readonly Cyledex.Toolkit.Documents.Color _greenColor = Cyledex.Toolkit.Documents.Color.FromHex("28C76F");
    private static readonly Cyledex.Toolkit.Documents.Color _orangeColor = Cyledex.Toolkit.Documents.Color.FromHex("FF9F43");
    /// <summary>
    /// Its order must match the cases in GetDataSourceIconColorFromIndex, so that an index maps to
    /// the same color either way.
    /// </summary>
    private static readonly Cyledex.Toolkit.Documents.Color[] _presetColors = new Cyledex.Toolkit.Documents.Color[3]
    {
      Cyledex.Toolkit.Reporting.TemplateManagement.DataSourceIconColorProvider._blueColor,
      Cyledex.Toolkit.Reporting.TemplateManagement.DataSourceIconColorProvider._greenColor,
      Cyledex.Toolkit.Reporting.TemplateManagement.DataSourceIconColorProvider._orangeColor
    };

    public static Cyledex.Toolkit.Documents.Color AutoColor => Cyledex.Toolkit.Reporting.TemplateManagement.DataSourceIconColorProvider._autoColor;

    /// <summary>
    /// Wraps around the presets so every non-negative index has a color; for example, index 4 gives
    /// 4 % 3 = 1, which is green. A negative index gives a negative remainder, and the array access
    /// then throws.
    /// </summary>
    public static Cyledex.Toolkit.Documents.Color GetColorByIndex(
      int dataSourceIndex)
    {
      return Cyledex.Toolkit.Reporting.TemplateManagement.DataSourceIconColorProvider._presetColors[dataSourceIndex % Cyledex.Toolkit.Reporting.TemplateManagement.DataSourceIconColorProvider._presetColors.Length];
    }

    /// <summary>
    /// Maps each enum member to its preset; any other value throws InvalidValueException instead of
    /// falling back to a default color.
    /// </summary>
    public static Cyledex.Toolkit.Documents.Color GetColorFromDataSourceIconColor(
      Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourceIconColor dataSourceIconColorDSP)
    {
      switch (dataSourceIconColorDSP)
      {
        case Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourceIconColor.Blue:
          return Cyledex.Toolkit.Reporting.TemplateManagement.DataSourceIconColorProvider._blueColor;
        case Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourceIconColor.Green:
          return Cyledex.Toolkit.Reporting.TemplateManagement.DataSourceIconColorProvider._greenColor;
        case Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourceIconColor.Orange:
          return Cyledex.Toolkit.Reporting.TemplateManagement.DataSourceIconColorProvider._orangeColor;
        default:
          throw new InvalidValueException<Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourceIconColor>(dataSourceIconColorDSP);
      }
    }

    /// <summary>
    /// Unlike GetColorByIndex this does not wrap around: only 0, 1 and 2 map to a color, and any
    /// other index throws.
    /// </summary>
    public static Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourceIconColor GetDataSourceIconColorFromIndex(
      int index)
    {
      switch (index)
      {
        case 0:
          return Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourceIconColor.Blue;
        case 1:
          return Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourceIconColor.Green;
        case 2:
          return Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourceIconColor.Orange;
        default:
          throw new Exception(string.Format("Cannot retrieve data source icon color for index {0}", (object) index));
      }
    }
  }

  /// <summary>
  /// Parses and builds label value origin strings. An origin starts with '#' for a data source or
  /// '!' for a custom label section, followed by a source name, a colon and a schema member path.
  /// </summary>
  internal static class LabelValueHelper
  {
    private const char LABEL_SOURCE_TYPE_DATA_SOURCE_CHAR = '#';
    private const char LABEL_SOURCE_TYPE_LABEL_CATEGORY_CHAR = '!';

    /// <summary>
    /// Returns false with SpecifiedByCodeOnly and null outputs when the origin is null or empty.
    /// Otherwise it returns true, and a first character other than '#' or '!' throws.
    /// </summary>
    public static bool TryParseLabelValueOrigin(
      Cyledex.Toolkit.Reporting.Model.LabelValue labelValue,
      out LabelSourceType labelSourceType,
      out string labelSource,
      out string schemaMemberPath)
    {
      string origin = labelValue.Origin;
      if (origin != null && !string.IsNullOrEmpty(origin))
      {
        switch (origin[0])
        {
          case '!':
            labelSourceType = LabelSourceType.CustomLabelSection;
            break;
          case '#':
            labelSourceType = LabelSourceType.DataSource;
            break;
          default:
            throw new Exception(string.Format("Invalid label source reference character '{0}'", (object) origin[0]));
        }
        // The colon search starts at index 1, so the prefix character is never mistaken for the
        // separator.
        int num = origin.IndexOf(':', 1);
        // The source name is the text between the prefix and the colon; for
        // "#Orders:Customer/Name" the colon is at 7, giving Substring(1, 6) = "Orders".
        labelSource = num > -1 ? origin.Substring(1, num - 1) : string.Empty;
        // The path is everything after the colon, "Customer/Name" in that example; for "!:" the
        // colon is the last character, so both the source and the path come out empty.
        schemaMemberPath = num + 1 < origin.Length ? origin.Substring(num + 1) : string.Empty;
        return true;
      }
      labelSourceType = LabelSourceType.SpecifiedByCodeOnly;
      labelSource = (string) null;
      schemaMemberPath = (string) null;
      return false;
    }

    /// <summary>
    /// Builds the origin format read by TryParseLabelValueOrigin from the older separate fields. A
    /// manually entered code gives null, which parses back as SpecifiedByCodeOnly.
    /// </summary>
    public static string ComposeLabelValueOriginFromLegacySerializationParts(
      bool isCodeManuallyEntered,
      string dataSourceName,
      string schemaMemberPath)
    {
      if (isCodeManuallyEntered)
        return (string) null;
      // With a data source, "Orders" and a null path give "#Orders:". Without one the result is
      // always "!:", a label section reference with an empty source and an empty path.
      return dataSourceName != null ? string.Format("{0}{1}:{2}", (object) LABEL_SOURCE_TYPE_DATA_SOURCE_CHAR, (object) dataSourceName, (object) (schemaMemberPath ?? string.Empty)) : string.Format("{0}:", (object) LABEL_SOURCE_TYPE_LABEL_CATEGORY_CHAR);
    }
  }

  /// <summary>
  /// Template model for an Office document that keeps the template file's bytes, the data source
  /// package, version stamps, the legacy compatibility flag, preview data and UI settings. The
  /// model DataSources collection is derived from the package and is rebuilt by
  /// ApplyDataSourcePackage.
  /// </summary>
  [ComVisible(true)]
  public abstract class OfficeTemplate : Cyledex.Toolkit.Reporting.Model.Template
  {
    private readonly byte[] _templateData;
    private ProductType _productType;
    private Version _modifiedProductVersion;
    private readonly Version _minProductVersion;
    private bool _legacyCompatibilityMode;
    private readonly PreviewData _previewData;
    private readonly UISettings _uiSettings;
    private Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourcePackage _dataSourcePackage;

    /// <summary>
    /// Creates a new template from a package. It stamps the executing assembly's version as the
    /// modified version, and sets legacy compatibility off.
    /// </summary>
    private protected OfficeTemplate(
      Stream templateStream,
      Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourcePackage dataSourcePackageDSP)
    {
      this.ProductType = this.GetProductTypeFromDataSourcePackage(dataSourcePackageDSP);
      this.ModifiedProductVersion = Assembly.GetExecutingAssembly().GetName().Version ?? throw new Exception("Failed to retrieve product version.");
      // Must come before the next line, because the minimum version is derived from
      // this.ScriptingLanguage.
      this.ScriptingLanguage = this.GetScriptingLanguageFromDataSourcePackage(dataSourcePackageDSP);
      this._minProductVersion = this.GetMinProductVersionFromScriptingLanguage();
      this._legacyCompatibilityMode = false;
      this._previewData = new PreviewData(this);
      // Sets ProductType and ScriptingLanguage again from the same package, then builds the model
      // data sources and stores the package.
      this.ApplyDataSourcePackage(dataSourcePackageDSP);
      this._uiSettings = new UISettings();
      // Done last, after the package has been applied; ReadStreamBytes rewinds the stream, so its
      // current position does not matter.
      this._templateData = this.ReadStreamBytes(templateStream);
    }

    /// <summary>
    /// Loads a saved template from its descriptor. Missing modified or minimum versions throw here
    /// rather than leaving null versions on the template.
    /// </summary>
    private protected OfficeTemplate(
      ReportTemplate templateInfo,
      Stream templateStream)
      : base(templateInfo)
    {
      this.ProductType = templateInfo.ProductType;
      this.ModifiedProductVersion = templateInfo.GetModifiedProductVersion() ?? throw new Exception("Failed to retrieve product version from the template descriptor.");
      this._minProductVersion = templateInfo.GetMinimumProductVersion() ?? throw new Exception("Failed to retrieve minimum product version from the template descriptor.");
      this.DataSourcePackage = templateInfo.GetDataPackage();
      this._previewData = new PreviewData(this);
      this._uiSettings = templateInfo.GetInterfaceSettings();
      this._templateData = this.ReadStreamBytes(templateStream);
      // The legacy-mode-changed notification is raised only for legacy descriptors; a non-legacy
      // template returns early without raising it.
      this._legacyCompatibilityMode = templateInfo.IsLegacyTemplateDescriptor();
      if (!this._legacyCompatibilityMode)
        return;
      this.OnLegacyCompatibilityModeChanged();
    }

    internal ProductType ProductType
    {
      get => this._productType;
      private set => this._productType = value;
    }

    public Version ModifiedProductVersion
    {
      get => this._modifiedProductVersion;
      private set => this._modifiedProductVersion = value;
    }

    public Version MinimumProductVersion => this._minProductVersion;

    internal override bool LegacyCompatibilityMode => this._legacyCompatibilityMode;

    internal PreviewData PreviewData => this._previewData;

    internal UISettings UISettings => this._uiSettings;

    internal Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourcePackage DataSourcePackage
    {
      get => this._dataSourcePackage;
      private set => this._dataSourcePackage = value;
    }

    internal byte[] GetTemplateBytes() => this._templateData;

    /// <summary>
    /// MemberNotNull tells the compiler that DataSourcePackage is set once this returns. The method
    /// assigns it near the end, after every data source has been added.
    /// </summary>
    [MemberNotNull("DataSourcePackage")]
    public void ApplyDataSourcePackage(
      Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourcePackage dataSourcePackageDSP)
    {
      // Clears first, so that applying a package replaces the model data sources instead of adding
      // to them.
      this.DataSources.Clear();
      this.ProductType = this.GetProductTypeFromDataSourcePackage(dataSourcePackageDSP);
      this.ScriptingLanguage = this.GetScriptingLanguageFromDataSourcePackage(dataSourcePackageDSP);
      int index = 0;
      // The running index follows package order and is used only as the fallback for the icon
      // color.
      foreach (Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSource dataSourceDsp in dataSourcePackageDSP.DataSources)
      {
        this.AddDataSourceFromDataSourcePackage(dataSourceDsp, index);
        ++index;
      }
      this.DataSourcePackage = dataSourcePackageDSP;
      // Runs after the package reference has been swapped, so cached state is rebuilt from the new
      // package.
      this.InvalidateCaches();
    }

    /// <summary>
    /// Builds one model DataSource from a package entry and adds it to DataSources, converting the
    /// schema and setting the attached IsPrimary and IconColor values.
    /// </summary>
    private void AddDataSourceFromDataSourcePackage(
      Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSource dataSourceDsp,
      int index)
    {
      Cyledex.Toolkit.Reporting.Model.DataSource dataSource1 = new Cyledex.Toolkit.Reporting.Model.DataSource(dataSourceDsp.Name);
      Cyledex.Toolkit.Reporting.Model.DataSource dataSource2 = dataSource1;
      Cyledex.Toolkit.Reporting.Model.DataSourceSchema dataSourceSchema;
      // Only HDM and XML schemas are converted; a null schema is kept as null, and any other
      // schema type throws.
      switch (dataSourceDsp.Schema)
      {
        case Cyledex.Toolkit.Reporting.Data.DataSourcePackage.HdmDataSourceSchema schema1:
          dataSourceSchema = (Cyledex.Toolkit.Reporting.Model.DataSourceSchema) Cyledex.Toolkit.Reporting.Model.HdmDataSourceSchema.Create(schema1.RootValueType);
          break;
        case Cyledex.Toolkit.Reporting.Data.DataSourcePackage.XmlDataSourceSchema schema2:
          dataSourceSchema = (Cyledex.Toolkit.Reporting.Model.DataSourceSchema) Cyledex.Toolkit.Reporting.Model.XmlDataSourceSchema.CreateFromXsd(schema2.XmlSchemaSet);
          break;
        case null:
          dataSourceSchema = (Cyledex.Toolkit.Reporting.Model.DataSourceSchema) null;
          break;
        default:
          throw new Exception(string.Format("Unexpected schema type: {0}.", (object) dataSourceDsp.Schema.GetType()));
      }
      dataSource2.Schema = dataSourceSchema;
      dataSource1.SetAttachedPropertyValue<Cyledex.Toolkit.Reporting.Model.DataSource, bool>(AttachedProperties.IsPrimary, dataSourceDsp.IsPrimary);
      Cyledex.Toolkit.Documents.Color colorFromIconColor;
      // An explicit package color takes precedence; otherwise position decides, so a fourth data
      // source with no color (index 3) gets blue again.
      if (dataSourceDsp.IconColor.HasValue)
        colorFromIconColor = DataSourceIconColorProvider.GetColorFromDataSourceIconColor(dataSourceDsp.IconColor.Value);
      else
        colorFromIconColor = DataSourceIconColorProvider.GetColorByIndex(index);
      dataSource1.SetAttachedPropertyValue<Cyledex.Toolkit.Reporting.Model.DataSource, Cyledex.Toolkit.Documents.Color>(AttachedProperties.IconColor, colorFromIconColor);
      this.DataSources.Add(dataSource1);
    }

    /// <summary>
    /// Maps the package's scripting language onto the model's enum; any value other than XPath or
    /// PowerFx throws, naming the ScriptingLanguage attribute.
    /// </summary>
    private Cyledex.Toolkit.Reporting.Model.ScriptingLanguage GetScriptingLanguageFromDataSourcePackage(
      Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourcePackage dataSourcePackageDSP)
    {
      switch (dataSourcePackageDSP.ScriptingLanguage)
      {
        case Cyledex.Toolkit.Reporting.Data.DataSourcePackage.ScriptingLanguage.XPath:
          return Cyledex.Toolkit.Reporting.Model.ScriptingLanguage.XPath;
        case Cyledex.Toolkit.Reporting.Data.DataSourcePackage.ScriptingLanguage.PowerFx:
          return Cyledex.Toolkit.Reporting.Model.ScriptingLanguage.PowerFx;
        default:
          throw new Exception(string.Format("Unexpected value of Package descriptor property '{0}': {1}.", (object) SerializationV2Names.ModelDataNames._ScriptingLanguage, (object) dataSourcePackageDSP.ScriptingLanguage));
      }
    }

    /// <summary>
    /// The public accessor goes through CopyPackage instead of handing out the internal
    /// DataSourcePackage property directly.
    /// </summary>
    public Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourcePackage GetDataSourcePackage() => this.DataSourcePackage.CopyPackage();

    /// <summary>
    /// The stream must support seeking, because it is rewound and its Length is read.
    /// </summary>
    private byte[] ReadStreamBytes(Stream stream)
    {
      stream.Position = 0L;
      BinaryReader binaryReader = new BinaryReader(stream);
      // BinaryReader.ReadBytes takes an int count, so a stream longer than int.MaxValue bytes is
      // rejected before the cast.
      if (stream.Length > 2147483647L)
        throw new Exception("The maximum supported size of an Office template is 2 GB.");
      return binaryReader.ReadBytes((int) stream.Length);
    }

    /// <summary>
    /// Reads the Product application property. A missing property or an unrecognized value gives
    /// Unknown instead of throwing.
    /// </summary>
    private ProductType GetProductTypeFromDataSourcePackage(
      Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourcePackage dataSourcePackageDSP)
    {
      string extensionPropertyValue;
      if (!dataSourcePackageDSP.ApplicationProperties.TryGetPropertyValue(Cyledex.Toolkit.Reporting.Data.DataSourcePackage.BuiltInApplicationProperties.Product, out extensionPropertyValue))
        return ProductType.Unknown;
      switch (extensionPropertyValue)
      {
        case "CyledexToolkit":
          return ProductType.Toolkit;
        case "CyledexAx":
          return ProductType.CyledexAx;
        default:
          return ProductType.Unknown;
      }
    }

    /// <summary>
    /// Derives the minimum product version from the scripting language: 5.0 for XPath and 7.0 for
    /// PowerFx. Any other language throws.
    /// </summary>
    private Version GetMinProductVersionFromScriptingLanguage()
    {
      switch (this.ScriptingLanguage)
      {
        case Cyledex.Toolkit.Reporting.Model.ScriptingLanguage.XPath:
          return new Version(5, 0);
        case Cyledex.Toolkit.Reporting.Model.ScriptingLanguage.PowerFx:
          return new Version(7, 0);
        default:
          throw new Exception(string.Format("Unexpected value of Package descriptor property '{0}': {1}.", (object) SerializationV2Names.ModelDataNames._ScriptingLanguage, (object) this.ScriptingLanguage));
      }
    }

    /// <summary>
    /// Same lookup as the first constructor, but on failure the message includes the assembly name.
    /// </summary>
    private Version GetProductVersionOrThrow() => Assembly.GetExecutingAssembly().GetName().Version ?? throw new Exception(string.Format("Failed to retrieve version of assembly '{0}'.", (object) Assembly.GetExecutingAssembly().GetName()));

    /// <summary>
    /// Restamps the modified version with the running assembly's version, then raises the
    /// descriptor change.
    /// </summary>
    internal void UpdateModifiedProductVersion()
    {
      this.ModifiedProductVersion = this.GetProductVersionOrThrow();
      this.OnTemplateDescriptorChanged(this);
    }

    /// <summary>
    /// Throws unless the template is in legacy mode; otherwise it clears the flag, then raises the
    /// descriptor change, then the legacy-mode change.
    /// </summary>
    internal void UpgradeLegacyTemplate()
    {
      if (!this._legacyCompatibilityMode)
        throw new Exception("Cannot upgrade template because it is not in a legacy compatibility state.");
      this._legacyCompatibilityMode = false;
      this.OnTemplateDescriptorChanged(this);
      this.OnLegacyCompatibilityModeChanged();
    }
  }

  /// <summary>
  /// Carries the model data source whose preview data was replaced.
  /// </summary>
  internal class PreviewChangedEventArgs : EventArgs
  {
    public PreviewChangedEventArgs(Cyledex.Toolkit.Reporting.Model.DataSource dataSource) => this.DataSource = dataSource;

    public Cyledex.Toolkit.Reporting.Model.DataSource DataSource { get; }
  }

  /// <summary>
  /// Reads and writes preview data and label translations stored in the owning template's current
  /// data source package. Package data sources are found by the model data source's Name.
  /// </summary>
  internal class PreviewData
  {
    private readonly OfficeTemplate _template;

    /// <summary>
    /// Keeps the template rather than its package, so every call uses whichever package the
    /// template holds at that moment.
    /// </summary>
    internal PreviewData(OfficeTemplate template) => this._template = template;

    internal event EventHandler<PreviewChangedEventArgs>? PreviewDataChanged;

    public bool TryGetDataSourcePreviewData(
      Cyledex.Toolkit.Reporting.Model.DataSource dataSource,
      [NotNullWhen(true)] out Cyledex.Toolkit.Reporting.Data.DataSourcePackage.IDataSourceData dataSourcePreviewData)
    {
      // The package's data source is looked up by Name; the result is true only when that entry
      // has non-null Data.
      Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSource dataSource1 = this._template.DataSourcePackage.DataSources[dataSource.Name];
      dataSourcePreviewData = dataSource1.Data;
      return dataSourcePreviewData != null;
    }

    /// <summary>
    /// Stores the data on the package entry, raises PreviewDataChanged for that data source, and
    /// then raises the template's descriptor change.
    /// </summary>
    public void SetDataSourcePreviewData(
      Cyledex.Toolkit.Reporting.Model.DataSource dataSource,
      Cyledex.Toolkit.Reporting.Data.DataSourcePackage.IDataSourceData dataSourcePreviewData)
    {
      this._template.DataSourcePackage.DataSources[dataSource.Name].Data = dataSourcePreviewData;
      this.OnPreviewDataChanged(new PreviewChangedEventArgs(dataSource));
      this._template.OnTemplateDescriptorChanged(this._template);
    }

    /// <summary>
    /// Sets Data to null and raises only the template's descriptor change; unlike
    /// SetDataSourcePreviewData, it does not raise PreviewDataChanged.
    /// </summary>
    public void ClearDataSourcePreviewData(Cyledex.Toolkit.Reporting.Model.DataSource dataSource)
    {
      this._template.DataSourcePackage.DataSources[dataSource.Name].Data = (Cyledex.Toolkit.Reporting.Data.DataSourcePackage.IDataSourceData) null;
      this._template.OnTemplateDescriptorChanged(this._template);
    }

    /// <summary>
    /// Finds the label by code in the package's labels; an unknown code gives false and a null
    /// translation without looking for a culture.
    /// </summary>
    public bool TryGetLabelTranslation(
      string labelCode,
      CultureInfo cultureInfo,
      [NotNullWhen(true)] out string? translation)
    {
      Cyledex.Toolkit.Reporting.Data.DataSourcePackage.Label label;
      if (!this._template.DataSourcePackage.Labels.TryGetLabel(labelCode, out label))
      {
        translation = (string) null;
        return false;
      }
      return this.TryGetLabelTranslation(label, cultureInfo, out translation);
    }

    /// <summary>
    /// Passes the culture lookup on to the label's translations; the result and the translation
    /// come straight from that call.
    /// </summary>
    public bool TryGetLabelTranslation(
      Cyledex.Toolkit.Reporting.Data.DataSourcePackage.Label label,
      CultureInfo cultureInfo,
      [NotNullWhen(true)] out string? translation)
    {
      return label.Translations.TryGetTranslation(cultureInfo, out translation);
    }

    private void OnPreviewDataChanged(PreviewChangedEventArgs args)
    {
      // Copies the handler to a local first, so that a handler removed between the null check and
      // the call cannot turn into a null invocation.
      EventHandler<PreviewChangedEventArgs> previewDataChanged = this.PreviewDataChanged;
      if (previewDataChanged == null)
        return;
      previewDataChanged((object) this, args);
    }
  }

  /// <summary>
  /// Mutable settings for one task pane: dock position, width, height and whether it is open. The
  /// setters store values as given, without range or consistency checks.
  /// </summary>
  [ComVisible(true)]
  public class TaskPaneSettings
  {
    private TaskPaneDockPosition _dockPosition;
    private int _width;
    private int _height;
    private bool _isOpen;

    public TaskPaneSettings()
    {
    }

    public TaskPaneDockPosition DockPosition
    {
      get => this._dockPosition;
      set => this._dockPosition = value;
    }

    public int Width
    {
      get => this._width;
      set => this._width = value;
    }

    public int Height
    {
      get => this._height;
      set => this._height = value;
    }

    public bool IsOpen
    {
      get => this._isOpen;
      set => this._isOpen = value;
    }
  }
}
