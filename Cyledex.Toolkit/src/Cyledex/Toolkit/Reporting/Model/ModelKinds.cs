using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Model
{
    /// <summary>Kind of a template element.</summary>
    [ComVisible(true)]
    public enum ElementType
    {
        Field,
        List,
        Group,
        Image,
        If,
        Chart,
        Hyperlink,
        SummaryField,
        SubDocument,
        Barcode,
        Label,
        Var,
        Context,
        /// <summary>The name the add-ins use for <see cref="Label"/>.</summary>
        LabelElement = Label,
    }

    /// <summary>Language the bindings of a template are written in. DxS is the add-ins' name for XPath.</summary>
    [ComVisible(true)]
    public enum ScriptingLanguage
    {
        XPath,
        PowerFx,
        DxS = XPath,
    }

    [ComVisible(true)]
    public enum AggregateFunction
    {
        Sum = 1,
        Average = 2,
        Min = 3,
        Max = 4,
        StdDev = 5,
        Count = 6,
        First = 7,
        Last = 8,
    }

    [ComVisible(true)]
    public enum SortDirection
    {
        Ascending,
        Descending,
    }

    [ComVisible(true)]
    public enum ImageSizeMode
    {
        UsePlaceholderSize = 0,
        FitPlaceholderWidth = 1,
        FitPlaceholderHeight = 2,
        UseImageSize = 3,
        FitPlaceholder = 4,
        TryUseImageSizeOrFitPlaceholder = 5,
    }

    /// <summary>Format of the document a sub-document element inserts; Word is the add-ins' name for DocX.</summary>
    [ComVisible(true)]
    public enum SubDocumentFormat
    {
        DocX,
        Html,
        Word = DocX,
    }

    [ComVisible(true)]
    public enum BrokenRuleSeverity
    {
        Information,
        Warning,
        Error,
    }

    [ComVisible(true)]
    public enum DiagnosticSeverity
    {
        Info,
        Warning,
        Error,
    }

    /// <summary>The symbology a barcode element is drawn in; the GS1 ones encode GS1 element data.</summary>
    [ComVisible(true)]
    public enum BarcodeSymbology
    {
        None = 0,
        Aztec = 1,
        Codabar = 2,
        Code39 = 3,
        Code128 = 5,
        DataMatrix = 6,
        Ean8 = 7,
        Ean13 = 8,
        Interleaved2of5 = 9,
        Pdf417 = 11,
        QrCode = 12,
        UpcA = 15,
        Msi = 16,
        Plessey = 17,
        Gs1Code128 = 18,
        Gs1DataMatrix = 19,
        Gs1QrCode = 20,
    }

    [ComVisible(true)]
    public enum DocumentObjectPropertyType
    {
        Boolean,
        Integer,
        Decimal,
        Color,
    }
}

namespace Cyledex.Toolkit.Reporting.Data.DataSourcePackage
{
    /// <summary>Colour of a data source's icon in the add-ins' panes.</summary>
    [ComVisible(true)]
    public enum DataSourceIconColor
    {
        Blue,
        Green,
        Orange,
    }

    /// <summary>Scripting language a data source package is made for.</summary>
    [ComVisible(true)]
    public enum ScriptingLanguage
    {
        NotSpecified,
        XPath,
        PowerFx,
    }

    /// <summary>Which reader a data source package was loaded with.</summary>
    internal enum LoadFormat
    {
        /// <summary>The package read by DataSourcePackageReader2 (root named in ModernNames).</summary>
        Terse,
        /// <summary>The package read by DataSourcePackageReader (root named in LegacyNames).</summary>
        Legacy,
    }
}

namespace Cyledex.Toolkit.Reporting
{
    /// <summary>Severity of a diagnostic of template execution or template loading.</summary>
    [ComVisible(true)]
    public enum DiagnosticSeverity
    {
        Info,
        Warning,
        Error,
    }
}

namespace Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData
{
    /// <summary>Version of the model data stored in a template; the add-ins name the versions by their use.</summary>
    internal enum ModelDataFormat
    {
        V1,
        V2,
        OldFormat_XN = V1,
        Latest_MD = V2,
        Compact = V2,
    }
}
