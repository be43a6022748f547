using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DocumentFormat.OpenXml.Packaging;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Cyledex.Toolkit.Reporting.Excel.Model.TemplateModelData;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using Cyledex.Xml;
using Diagnostic = Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Diagnostic;

namespace Cyledex.Toolkit.Reporting.Excel.Model
{
    /// <summary>Objects of a worksheet a format override can target.</summary>
    [ComVisible(true)]
    public enum ExcelDocumentObjectCode
    {
        Cell = 1,
        Shape = 2,
        /// <summary>The name the Excel add-in uses for <see cref="Cell"/> (same value).</summary>
        CellRange = Cell,
    }

    /// <summary>
    /// Format properties a format override can set. The Excel add-in uses the Font*/Interior*
    /// names, this assembly the short ones: each pair is one value.
    /// </summary>
    [ComVisible(true)]
    public enum ExcelDocumentObjectPropertyCode
    {
        TextColor = 100,
        Bold = 101,
        Italic = 102,
        Underline = 103,
        FontSize = 104,
        CellBackgroundColor = 500,

        FontForegroundColor = TextColor,
        FontBold = Bold,
        FontItalic = Italic,
        FontUnderline = Underline,
        InteriorBackgroundColor = CellBackgroundColor,
    }

    /// <summary>Groups of format properties; a property may belong to several.</summary>
    [ComVisible(true)]
    [Flags]
    public enum ExcelDocumentObjectPropertyCategory
    {
        CellFormat = 1,
        ShapeFormat = 2,
    }

    /// <summary>Codes of the repeat directions, as stored in the model data.</summary>
    internal enum RepeatDirectionCode
    {
        TopDown,
        LeftToRight,
    }

    /// <summary>Codes of the repeat modes, as stored in the model data.</summary>
    internal enum RepeatModeCode
    {
        Push,
        FullPush,
        Overwrite,
    }

    /// <summary>The direction in which the items of a repeater are written on the worksheet.</summary>
    [ComVisible(true)]
    public sealed class RepeatDirection
    {
        /// <summary>Each item below the previous one (the default).</summary>
        public static RepeatDirection TopDown { get; } = new RepeatDirection(RepeatDirectionCode.TopDown, "Top down", "Items are written one below the other.");

        /// <summary>Each item to the right of the previous one.</summary>
        public static RepeatDirection LeftToRight { get; } = new RepeatDirection(RepeatDirectionCode.LeftToRight, "Left to right", "Items are written one to the right of the other.");

        private static readonly RepeatDirection[] _all = { TopDown, LeftToRight };

        private RepeatDirection(RepeatDirectionCode code, string name, string description)
        {
            Code = code;
            Name = name;
            Description = description;
        }

        internal RepeatDirectionCode Code { get; }

        public string Name { get; }

        public string Description { get; }

        internal static IEnumerable<RepeatDirection> All => _all;

        internal static bool TryGetByCode(RepeatDirectionCode code, out RepeatDirection repeatDirection)
        {
            repeatDirection = _all.FirstOrDefault(d => d.Code == code);
            return repeatDirection != null;
        }

        public override string ToString() => Name;
    }

    /// <summary>How the items of a repeater make room on the worksheet.</summary>
    [ComVisible(true)]
    public sealed class RepeatMode
    {
        /// <summary>Cells below (or right of) the repeater range are pushed to make room (the default).</summary>
        public static RepeatMode Push { get; } = new RepeatMode(RepeatModeCode.Push, "Push", "Only the cells of the repeated range are shifted to make room for the items.");

        /// <summary>Whole rows (or columns) are inserted to make room.</summary>
        public static RepeatMode FullPush { get; } = new RepeatMode(RepeatModeCode.FullPush, "Full push", "Whole rows (or columns) are inserted to make room for the items.");

        /// <summary>Items are written over the cells that follow, without moving them.</summary>
        public static RepeatMode Overwrite { get; } = new RepeatMode(RepeatModeCode.Overwrite, "Overwrite", "Items are written over the following cells, which are not moved.");

        private static readonly RepeatMode[] _all = { Push, FullPush, Overwrite };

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

    /// <summary>Identifies the story of one worksheet: the sheet's identifier and its position.</summary>
    [ComVisible(true)]
    public sealed class SheetStoryIdentifier : IStoryIdentifier, IEquatable<SheetStoryIdentifier>
    {
        public SheetStoryIdentifier(string identifier, int orderIndex)
        {
            Identifier = identifier ?? throw new ArgumentNullException(nameof(identifier));
            OrderIndex = orderIndex;
        }

        /// <summary>The worksheet identifier (the sheet's relationship id or name, as the add-in stores it).</summary>
        public string Identifier { get; }

        /// <summary>The position of the sheet in the workbook.</summary>
        public int OrderIndex { get; }

        /// <summary>Two sheet stories are the same when their identifiers are; the order may change.</summary>
        public bool Equals(SheetStoryIdentifier other) => other != null && Identifier == other.Identifier;

        public override bool Equals(object obj) => Equals(obj as SheetStoryIdentifier);

        public override int GetHashCode() => Identifier.GetHashCode();

        public override string ToString() => Identifier;
    }

    /// <summary>
    /// Represents an Excel template: a workbook with the template model data stored in a custom
    /// XML part.
    /// </summary>
    [ComVisible(true)]
    public sealed class ExcelTemplate : OfficeTemplate
    {
        private ExcelTemplate(Stream templateStream, DataSourcePackage dataSourcePackage)
            : base(templateStream, dataSourcePackage)
        {
        }

        private ExcelTemplate(ModelDataDeserializationResult modelDataDeserializationResult, Stream templateStream)
            : base(modelDataDeserializationResult.Template, templateStream)
        {
        }

        /// <summary>Creates a new Excel template from a workbook stream and a data source package.</summary>
        public static ExcelTemplate New(Stream templateStream, DataSourcePackage dataSourcePackage)
        {
            return new ExcelTemplate(templateStream, dataSourcePackage);
        }

        /// <summary>Loads an Excel template; throws when the workbook holds no model data.</summary>
        public static ExcelTemplate Load(Stream templateStream)
        {
            if (!TryLoad(templateStream, out ExcelTemplate template, out ReadOnlyCollection<Diagnostic> diagnostics))
                throw new Exception("ExcelTemplate loading has failed: " + diagnostics.FirstOrDefault()?.Message);
            return template;
        }

        /// <summary>
        /// Loads an Excel template. Returns false (with one error) when the workbook holds no model
        /// data; errors found while reading the model data are in <paramref name="diagnostics"/>.
        /// </summary>
        public static bool TryLoad(Stream templateStream, out ExcelTemplate template, out ReadOnlyCollection<Diagnostic> diagnostics)
        {
            long position = templateStream.Position;
            ModelDataDeserializationResult result;
            using (SpreadsheetDocument spreadsheetDocument = SpreadsheetDocument.Open(templateStream, false))
            {
                if (!ModelDataLoader.TryLoad(spreadsheetDocument, out ModelData modelData))
                {
                    template = null;
                    diagnostics = new List<Diagnostic> { Diagnostic.CreateError(ResourceStrings2.DecodeString(1197412431)) }.AsReadOnly();
                    return false;
                }
                result = modelData.Load();
            }
            templateStream.Position = position;
            template = new ExcelTemplate(result, templateStream);
            diagnostics = result.Diagnostics.AsReadOnly();
            return true;
        }

        /// <summary>
        /// The element tagged by the range whose full name (as Excel gives it, "Sheet!Field_1f2e")
        /// is <paramref name="namedRangeFullName"/>: the element with the name's id, when its type
        /// is the name's type.
        /// </summary>
        public bool TryGetElementFromNamedRangeFullName(string namedRangeFullName, out Reporting.Model.Element element)
        {
            element = null;
            if (namedRangeFullName == null
                || !TaggingElementNamedRangeName.TryGetNamedRangePartsFromFullName(namedRangeFullName, out string elementType, out string elementId)
                || !TryGetRegisteredElement(elementId, out Reporting.Model.Element found)
                || !Enum.TryParse(elementType, out Reporting.Model.ElementType type)
                || found.Type != type)
                return false;
            element = found;
            return true;
        }

        internal static ModelDataDeserializationResult LoadModelDataHeader(Stream templateStream)
        {
            long position = templateStream.Position;
            ModelDataDeserializationResult result;
            using (SpreadsheetDocument spreadsheetDocument = SpreadsheetDocument.Open(templateStream, false))
            {
                if (!ModelDataLoader.TryLoad(spreadsheetDocument, out ModelData modelData))
                    throw new Exception("Failed to get template model data.");
                result = modelData.LoadHeaderOnly();
            }
            templateStream.Position = position;
            return result;
        }
    }
}

namespace Cyledex.Toolkit.Reporting.Excel.Model.TemplateModelData
{
    /// <summary>Finds the template model data in a workbook.</summary>
    internal sealed class ModelDataLoader : ModelDataManager
    {
        private ModelDataLoader()
        {
        }

        public static bool TryLoad(SpreadsheetDocument spreadsheetDocument, out ModelData modelData)
        {
            WorkbookPart workbookPart = spreadsheetDocument.WorkbookPart;
            if (workbookPart != null && TryGetModelDataCustomXmlPart(workbookPart.CustomXmlParts, out CustomXmlPart part, out ModelDataFormat format))
            {
                modelData = new ExcelModelData(part, format);
                return true;
            }
            modelData = null;
            return false;
        }

        public static bool TryLoad(System.Xml.Linq.XDocument modelDataXDocument, out ModelData modelData)
        {
            if (modelDataXDocument.Root != null && ModelData.TryDetectFormat(modelDataXDocument.Root.Name.NamespaceName, out _))
            {
                modelData = new ExcelModelData(modelDataXDocument);
                return true;
            }
            modelData = null;
            return false;
        }
    }
}

namespace Cyledex.Toolkit.Reporting.Excel.Model.TemplateModelData.Serialization.V2
{
    // Text forms of the Excel codes in version 2 model data. The original text tables are not in
    // the sources; these write the member names (a stand-in, named in the README).

    internal sealed class OoxmlRepeatDirectionCode : EnumSerialization<OoxmlRepeatDirectionCode, RepeatDirectionCode>
    {
        protected override string Map(RepeatDirectionCode value) => value switch
        {
            RepeatDirectionCode.TopDown => "TopDown",
            RepeatDirectionCode.LeftToRight => "LeftToRight",
            _ => throw new InvalidValueException<RepeatDirectionCode>(value),
        };
    }

    internal sealed class OoxmlRepeatModeCode : EnumSerialization<OoxmlRepeatModeCode, RepeatModeCode>
    {
        protected override string Map(RepeatModeCode value) => value switch
        {
            RepeatModeCode.Push => "Push",
            RepeatModeCode.FullPush => "FullPush",
            RepeatModeCode.Overwrite => "Overwrite",
            _ => throw new InvalidValueException<RepeatModeCode>(value),
        };
    }

    internal sealed class ExcelDocumentObjectCodeValue : EnumSerialization<ExcelDocumentObjectCodeValue, ExcelDocumentObjectCode>
    {
        protected override string Map(ExcelDocumentObjectCode value) => value switch
        {
            ExcelDocumentObjectCode.Cell => "Cell",
            ExcelDocumentObjectCode.Shape => "Shape",
            _ => throw new InvalidValueException<ExcelDocumentObjectCode>(value),
        };
    }
}
