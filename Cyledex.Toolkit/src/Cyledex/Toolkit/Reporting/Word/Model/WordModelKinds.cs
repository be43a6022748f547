using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using DocumentFormat.OpenXml.Packaging;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.DataObjects;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using Cyledex.Toolkit.Reporting.Word.Model.TemplateModelData;
using Cyledex.Xml;
using ScriptingLanguage = Cyledex.Toolkit.Reporting.Model.ScriptingLanguage;

namespace Cyledex.Toolkit.Reporting.Word.Model
{
    /// <summary>
    /// What a repeater of a Word template repeats: the content between its markers, the table rows
    /// or the table cells it wraps. <see cref="Auto"/> lets the generator decide from where the
    /// markers are.
    /// </summary>
    [ComVisible(true)]
    public sealed class RepeatMode
    {
        public static RepeatMode Auto { get; } = new RepeatMode(RepeatModeCode.Auto, "Auto", "The repeated content is chosen from where the element is placed.");

        public static RepeatMode ArbitraryContent { get; } = new RepeatMode(RepeatModeCode.ArbitraryContent, "Arbitrary content", "The content between the start and end of the element is repeated.");

        public static RepeatMode TableRow { get; } = new RepeatMode(RepeatModeCode.TableRow, "Table row", "The table rows wrapped by the element are repeated.");

        public static RepeatMode TableCell { get; } = new RepeatMode(RepeatModeCode.TableCell, "Table cell", "The table cells wrapped by the element are repeated.");

        private static readonly RepeatMode[] _all = { Auto, ArbitraryContent, TableRow, TableCell };

        private RepeatMode(RepeatModeCode code, string name, string description)
        {
            Code = code;
            Name = name;
            Description = description;
        }

        internal RepeatModeCode Code { get; }

        public string Name { get; }

        public string Description { get; }

        internal static IEnumerable<RepeatMode> All => _all;

        internal static bool TryGetByCode(RepeatModeCode code, out RepeatMode repeatMode)
        {
            repeatMode = _all.FirstOrDefault(m => m.Code == code);
            return repeatMode != null;
        }

        public override string ToString() => Name;
    }

    /// <summary>Identifies a story other than the body: a header, footer, text box, note or comment.</summary>
    [ComVisible(true)]
    public sealed class SideStoryIdentifier : IStoryIdentifier, IEquatable<SideStoryIdentifier>
    {
        public SideStoryIdentifier(StoryType storyType, int index)
        {
            StoryType = storyType;
            Index = index;
        }

        public StoryType StoryType { get; }

        /// <summary>Which story of that type (for headers and footers, the section index from 0).</summary>
        public int Index { get; }

        public bool Equals(SideStoryIdentifier other) => other != null && StoryType == other.StoryType && Index == other.Index;

        public override bool Equals(object obj) => Equals(obj as SideStoryIdentifier);

        public override int GetHashCode() => ((int)StoryType * 397) ^ Index;

        public override string ToString() => StoryType + " " + Index.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>Represents an object of a Word document a format override can target.</summary>
    [ComVisible(true)]
    public class WordDocumentObject : IDocumentObject
    {
        internal WordDocumentObject(WordDocumentObjectCode code, string name, WordDocumentObjectPropertyCategory categories)
        {
            Code = code;
            Name = name;
            Categories = categories;
        }

        public WordDocumentObjectCode Code { get; }

        int IDocumentObject.Id => (int)Code;

        public string Name { get; }

        /// <summary>The property categories the object offers.</summary>
        internal WordDocumentObjectPropertyCategory Categories { get; }

        public override string ToString() => Name;
    }

    /// <summary>Represents a property of <see cref="WordDocumentObject"/>.</summary>
    [ComVisible(true)]
    public class WordDocumentObjectProperty : IDocumentObjectProperty
    {
        internal WordDocumentObjectProperty(WordDocumentObjectPropertyCode code, string name, DocumentObjectPropertyType type, WordDocumentObjectPropertyCategory category)
        {
            Code = code;
            Name = name;
            PropertyType = type;
            Category = category;
        }

        public WordDocumentObjectPropertyCode Code { get; }

        public string Name { get; }

        public DocumentObjectPropertyType PropertyType { get; }

        public WordDocumentObjectPropertyCategory Category { get; }

        /// <summary>Gets the description of the <see cref="Category"/>.</summary>
        public string CategoryDescription => Category switch
        {
            WordDocumentObjectPropertyCategory.CharacterFormat => "Character properties",
            WordDocumentObjectPropertyCategory.ParagraphFormat => "Paragraph properties",
            WordDocumentObjectPropertyCategory.TableFormat => "Table properties",
            WordDocumentObjectPropertyCategory.TableRowFormat => "Table Row properties",
            WordDocumentObjectPropertyCategory.TableCellFormat => "Table Cell properties",
            WordDocumentObjectPropertyCategory.TableColumnFormat => "Table Column properties",
            WordDocumentObjectPropertyCategory.ShapeFormat => "Shape properties",
            _ => Category.ToString(),
        };

        public override string ToString() => Name;
    }

    /// <summary>The document objects of Word templates and the properties each offers.</summary>
    internal class WordDocumentObjectPropertyProvider : IDocumentObjectPropertyProvider
    {
        private const WordDocumentObjectPropertyCategory TableCategories =
            WordDocumentObjectPropertyCategory.CharacterFormat | WordDocumentObjectPropertyCategory.TableCellFormat;

        private static readonly List<WordDocumentObject> _documentObjects = new List<WordDocumentObject>
        {
            new WordDocumentObject(WordDocumentObjectCode.Text, "Text", WordDocumentObjectPropertyCategory.CharacterFormat),
            new WordDocumentObject(WordDocumentObjectCode.Table, "Table", TableCategories),
            new WordDocumentObject(WordDocumentObjectCode.TableRow, "Table Row", TableCategories),
            new WordDocumentObject(WordDocumentObjectCode.TableCell, "Table Cell", TableCategories),
            new WordDocumentObject(WordDocumentObjectCode.TableColumn, "Table Column", WordDocumentObjectPropertyCategory.TableColumnFormat),
            new WordDocumentObject(WordDocumentObjectCode.Shape, "Shape", WordDocumentObjectPropertyCategory.ShapeFormat),
        };

        // Names and grouping as in the older Word add-in (Cyledex.Word.AddIn's Model/FormatProperty.cs).
        private static readonly List<WordDocumentObjectProperty> _properties = new List<WordDocumentObjectProperty>
        {
            new WordDocumentObjectProperty(WordDocumentObjectPropertyCode.TextColor, "Text Color", DocumentObjectPropertyType.Color, WordDocumentObjectPropertyCategory.CharacterFormat),
            new WordDocumentObjectProperty(WordDocumentObjectPropertyCode.Bold, "Bold", DocumentObjectPropertyType.Boolean, WordDocumentObjectPropertyCategory.CharacterFormat),
            new WordDocumentObjectProperty(WordDocumentObjectPropertyCode.Italic, "Italic", DocumentObjectPropertyType.Boolean, WordDocumentObjectPropertyCategory.CharacterFormat),
            new WordDocumentObjectProperty(WordDocumentObjectPropertyCode.Underline, "Underline", DocumentObjectPropertyType.Boolean, WordDocumentObjectPropertyCategory.CharacterFormat),
            new WordDocumentObjectProperty(WordDocumentObjectPropertyCode.FontSize, "Font Size", DocumentObjectPropertyType.Decimal, WordDocumentObjectPropertyCategory.CharacterFormat),
            new WordDocumentObjectProperty(WordDocumentObjectPropertyCode.TableCellBackgroundColor, "Background Color", DocumentObjectPropertyType.Color, WordDocumentObjectPropertyCategory.TableCellFormat),
            new WordDocumentObjectProperty(WordDocumentObjectPropertyCode.TableColumnVisible, "Visible", DocumentObjectPropertyType.Boolean, WordDocumentObjectPropertyCategory.TableColumnFormat),
            new WordDocumentObjectProperty(WordDocumentObjectPropertyCode.ShapeFillColor, "Fill Color", DocumentObjectPropertyType.Color, WordDocumentObjectPropertyCategory.ShapeFormat),
            new WordDocumentObjectProperty(WordDocumentObjectPropertyCode.ShapeOutlineColor, "Outline Color", DocumentObjectPropertyType.Color, WordDocumentObjectPropertyCategory.ShapeFormat),
        };

        public static WordDocumentObjectPropertyProvider Instance { get; } = new WordDocumentObjectPropertyProvider();

        public IEnumerable<IDocumentObject> GetRegisteredDocumentObjects() => _documentObjects.AsReadOnly();

        public IEnumerable<IDocumentObjectProperty> GetDocumentObjectProperties(IDocumentObject documentObject)
        {
            if (documentObject is not WordDocumentObject wordDocumentObject)
                throw new Exception(Strings.Error_UnsupportedDocumentObject);
            return _properties.Where(p => (p.Category & wordDocumentObject.Categories) != 0).ToList();
        }

        internal WordDocumentObject GetDocumentObjectByCode(WordDocumentObjectCode code)
        {
            return _documentObjects.SingleOrDefault(o => o.Code == code) ?? throw new Exception(string.Format(Strings.Error_NoDocumentObjectWithCode, code));
        }

        internal WordDocumentObjectProperty GetDocumentObjectPropertyByCode(WordDocumentObjectPropertyCode code)
        {
            return _properties.SingleOrDefault(p => p.Code == code) ?? throw new Exception(string.Format(Strings.Error_NoDocumentObjectPropertyWithCode, code));
        }
    }

    // Text forms of the Word codes in model data, in the lower-case, dash-separated style of
    // WordDocumentObjectCodeConverter. The original tables are not in the sources (a stand-in,
    // named in the README).

    internal sealed class RepeatModeCodeConverter : EnumSerialization<RepeatModeCodeConverter, RepeatModeCode>
    {
        protected override string Map(RepeatModeCode value) => value switch
        {
            RepeatModeCode.Auto => "auto",
            RepeatModeCode.ArbitraryContent => "arbitrary-content",
            RepeatModeCode.TableRow => "table-row",
            RepeatModeCode.TableCell => "table-cell",
            _ => throw new InvalidValueException<RepeatModeCode>(value),
        };
    }

    internal sealed class SectionRepeatModeConverter : EnumSerialization<SectionRepeatModeConverter, SectionRepeatMode>
    {
        protected override string Map(SectionRepeatMode value) => value switch
        {
            SectionRepeatMode.EntrySection => "entry-section",
            SectionRepeatMode.ExitSection => "exit-section",
            _ => throw new InvalidValueException<SectionRepeatMode>(value),
        };
    }

    /// <summary>Version 1 model data wrote the section repeat mode as its number.</summary>
    internal sealed class SectionRepeatModeV1Converter : EnumSerialization<SectionRepeatModeV1Converter, SectionRepeatMode>
    {
        protected override string Map(SectionRepeatMode value) => value switch
        {
            SectionRepeatMode.EntrySection => "1",
            SectionRepeatMode.ExitSection => "2",
            _ => throw new InvalidValueException<SectionRepeatMode>(value),
        };
    }

    internal sealed class StoryTypeConverter : EnumSerialization<StoryTypeConverter, StoryType>
    {
        protected override string Map(StoryType value) => value switch
        {
            StoryType.Body => "body",
            StoryType.TextBox => "text-box",
            StoryType.HeaderDefault => "header-default",
            StoryType.HeaderFirstPage => "header-first-page",
            StoryType.HeaderEvenPages => "header-even-pages",
            StoryType.FooterDefault => "footer-default",
            StoryType.FooterFirstPage => "footer-first-page",
            StoryType.FooterEvenPages => "footer-even-pages",
            StoryType.Endnote => "endnote",
            StoryType.Footnote => "footnote",
            StoryType.Comment => "comment",
            _ => throw new InvalidValueException<StoryType>(value),
        };
    }
}

namespace Cyledex.Toolkit.Reporting.Word.Model.TemplateModelData
{
    /// <summary>Finds the template model data of a Word document.</summary>
    internal sealed class WordModelDataManager : ModelDataManager
    {
        private WordModelDataManager()
        {
        }

        public static bool TryGetModelData(WordprocessingDocument wordprocessingDocument, out ModelData modelData)
        {
            MainDocumentPart mainDocumentPart = wordprocessingDocument.MainDocumentPart;
            if (mainDocumentPart != null && TryGetModelDataCustomXmlPart(mainDocumentPart.CustomXmlParts, out CustomXmlPart part, out ModelDataFormat format))
            {
                modelData = new WordModelData(part, format);
                return true;
            }
            modelData = null;
            return false;
        }

        public static bool TryGetModelData(XDocument modelDataXDocument, out ModelData modelData)
        {
            if (modelDataXDocument.Root != null && ModelData.TryDetectFormat(modelDataXDocument.Root.Name.NamespaceName, out _))
            {
                modelData = new WordModelData(modelDataXDocument);
                return true;
            }
            modelData = null;
            return false;
        }
    }

    /// <summary>The stored (data object) form of a Word template, as the Word model data readers build it.</summary>
    internal sealed class WordReportTemplate : ReportTemplate
    {
        public WordReportTemplate(string revisionId, bool legacyCompatibilityMode, ScriptingLanguage scriptingLanguage, ProductType productType, Version modifiedProductVersion, Version minimumProductVersion, DataSourcePackage dataSourcePackage, UISettings uiSettings)
            : base(revisionId, legacyCompatibilityMode, scriptingLanguage, productType, modifiedProductVersion, minimumProductVersion, dataSourcePackage, uiSettings)
        {
        }

        public WordReportTemplate(WordTemplate template) : base(template)
        {
        }
    }
}

namespace Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData
{
    /// <summary>Facts about the version 1 model data part.</summary>
    internal sealed class ModelDataInfo
    {
        public static ModelDataInfo Current { get; } = new ModelDataInfo();

        private ModelDataInfo()
        {
        }

        /// <summary>The namespace of the version 1 "Project Data" custom XML part.</summary>
        public string CustomXmlNamespaceUri => Serialization.V1.TemplateXmlNames.ProjectDataNames.NS;
    }
}
