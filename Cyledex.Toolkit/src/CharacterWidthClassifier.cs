/*
 * Several independent pieces of reporting support live here. StoryDataObject builds a mutable tree
 * of stories and elements, and it can be copied recursively from a model story.
 * FormulaTypeConverter maps type descriptors onto Power Fx formula types, caching record types per
 * descriptor. ExcelReportTemplate loads a template from a spreadsheet stream. BinaryStreamWriter
 * writes most-significant-byte-first integers to a stream, and CharacterWidthClassifier buckets
 * code points by Unicode block. The remaining classes are thin holders: an XPath data-source
 * adapter, a binary record base and a summary field result provider.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using Cyledex.Toolkit.PowerFx;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.DataObjects;
using Cyledex.Toolkit.Reporting.Model.PowerFx.PowerFxRecords;
using Cyledex.Toolkit.Reporting.Model.XPath;
using Cyledex.Toolkit.Reporting.Model.XPath.ScriptingEngineData;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using Microsoft.PowerFx.Types;
using Element = Cyledex.Toolkit.Reporting.Model.DataObjects.Element;

internal sealed class StoryDataObject : ModelDataObject
{
    private readonly IStoryIdentifier _identifier;
    private StoryAnchorPosition _position;
    private readonly ModelDataObjectCollection<Element> _elements;
    private readonly ModelDataObjectCollection<StoryDataObject> _childStories;

    /// <summary>
    /// Builds an empty story; the anchor position stays at its default until SetAnchorPosition is
    /// called.
    /// </summary>
    internal StoryDataObject(IStoryIdentifier identifier)
    {
        _identifier = identifier;
        _childStories = new ModelDataObjectCollection<StoryDataObject>(this);
        _elements = new ModelDataObjectCollection<Element>(this);
    }

    /// <summary>
    /// Deep-copies a model story: each child story is converted recursively through this same
    /// constructor, and each element goes through Element.Create, so the whole subtree is rebuilt
    /// as data objects owned by this one.
    /// </summary>
    internal StoryDataObject(Cyledex.Toolkit.Reporting.Model.Story source) : base(source)
    {
        _identifier = source.Identifier;
        SetAnchorPosition(source.GetAnchorPosition());
        _childStories = new ModelDataObjectCollection<StoryDataObject>(this, source.ChildStories.Select(s => new StoryDataObject(s)));
        _elements = new ModelDataObjectCollection<Element>(this, source.Elements.Select(Element.Create));
    }

    public IStoryIdentifier GetIdentifier() { return _identifier; }

    public StoryAnchorPosition GetAnchorPosition() { return _position; }

    /// <summary>
    /// Goes through the base SetPropertyValue rather than assigning the field, so the base class
    /// sees the change.
    /// </summary>
    public void SetAnchorPosition(StoryAnchorPosition value) { SetPropertyValue(ref _position, value); }

    public ModelDataObjectCollection<Element> GetElements() { return _elements; }

    public ModelDataObjectCollection<StoryDataObject> GetChildStories() { return _childStories; }

    /// <summary>
    /// This runs lazily and walks the tree depth-first. A story yields its own elements first, then
    /// each child story's full enumeration in order. The descendants of a holder come right after
    /// it, at any depth.
    /// </summary>
    public IEnumerable<Element> EnumerateElements()
    {
        foreach (var element in GetElements())
        {
            yield return element;

            var holder = element as ChildCollectionHolder;
            if (holder != null)
            {
                foreach (var child in holder.EnumerateDescendants())
                    yield return child;
            }
        }

        // Child stories come only after every element of this story, including descendants of
        // holders. For example, elements A (a holder containing a1) and B, plus a child story with
        // C, yield A, a1, B, C.
        foreach (var story in GetChildStories())
        {
            foreach (var element in story.EnumerateElements())
                yield return element;
        }
    }
}

/// <summary>
/// Bundles a data-source model, its XPath schema and the XPath engine data, and exposes them
/// through both typed getters and the general interface members.
/// </summary>
internal sealed class XPathSchemaAdapter : DataSourceDefinition
{
    private readonly DataSourceModel _dataSource;
    private readonly XPathEngineDataSourceSchema _schema;
    private readonly XPathValue _xmlDataSource;

    public XPathSchemaAdapter(DataSourceModel dataSource, XPathEngineDataSourceSchema schema, XPathValue xmlDataSource)
    {
        _dataSource = dataSource;
        _schema = schema;
        _xmlDataSource = xmlDataSource;
    }

    public DataSourceModel GetParentSchema()
    {
        return _dataSource;
    }

    internal XPathEngineDataSourceSchema GetXPathSchema()
    {
        return _schema;
    }

    internal XPathValue GetEngineData()
    {
        return _xmlDataSource;
    }

    /// <summary>
    /// The interface members forward to the typed getters, so callers that hold only the
    /// interface still get the XPath schema and data.
    /// </summary>
    public DataSourceModel GetSource() => _dataSource;

    /// <summary>
    /// Returns the XPath schema typed as the general scripting schema.
    /// </summary>
    public ScriptingEngineDataSourceSchema GetSchema() => GetXPathSchema();

    /// <summary>
    /// The XPathValue is exposed as a plain object, so consumers must cast it back to use it as
    /// engine data.
    /// </summary>
    public object Data => GetEngineData();
}

/// <summary>
/// One converter instance keeps its record-type cache for its whole lifetime, so the same
/// descriptor always maps to the same RecordType instance.
/// </summary>
internal sealed class FormulaTypeConverter
{
    private readonly Dictionary<DataTypeDescriptor, RecordType> _recordTypes = new Dictionary<DataTypeDescriptor, RecordType>();

    /// <summary>
    /// When isCollection is set, the single-item type is wrapped as a table. A descriptor that is
    /// already a collection yields a TableType, and GetTableType returns that unchanged, so tables
    /// are not nested twice.
    /// </summary>
    public FormulaType ResolveFormulaType(DataTypeDescriptor type, bool isCollection)
    {
        FormulaType formulaType = GetFormulaType(type);

        if (isCollection)
            formulaType = GetTableType(formulaType);

        return formulaType;
    }

    /// <summary>
    /// The checks run in a fixed order: primitives and nullable primitives first, then collections,
    /// then records by type kind. A collection type is therefore turned into a table before its
    /// kind could make it a record. Every other kind gives Blank.
    /// </summary>
    private FormulaType GetFormulaType(DataTypeDescriptor type)
    {
        TypeKind kind = type.GetKind();

        if (IsPrimitiveOrNullablePrimitive(type))
            return GetPrimitiveFormulaType(type);

        if (type.IsCollection())
            return GetRecordsCollectionType(type);

        switch (kind)
        {
            case TypeKind.Class:
            case TypeKind.Structure:
            case TypeKind.Interface:
                return GetRecordType(type);
            case TypeKind.Delegate:
                return FormulaType.Blank;
            default:
                return FormulaType.Blank;
        }
    }

    /// <summary>
    /// A nullable descriptor is first unwrapped to the type of one of its members, so a nullable
    /// number maps just like the number itself. The name is then matched against resource strings:
    /// ten names give Number, and single names give String, Boolean, DateTime or Time. Any other
    /// name gives Blank.
    /// </summary>
    private FormulaType GetPrimitiveFormulaType(DataTypeDescriptor type)
    {
        if (type.GetName() == typeof(Nullable<>).Name)
            type = type.GetMember(ResourceStrings2.DecodeString(1197425166)).GetTypeInfo();

        string typeName = type.GetName();

        if (typeName == ResourceStrings2.DecodeString(1197268098) ||
            typeName == ResourceStrings2.DecodeString(1197268121) ||
            typeName == ResourceStrings2.DecodeString(1197268117) ||
            typeName == ResourceStrings2.DecodeString(1197268193) ||
            typeName == ResourceStrings2.DecodeString(1197268221) ||
            typeName == ResourceStrings2.DecodeString(1197268174) ||
            typeName == ResourceStrings2.DecodeString(1197268187) ||
            typeName == ResourceStrings2.DecodeString(1197268180) ||
            typeName == ResourceStrings2.DecodeString(1197268001) ||
            typeName == ResourceStrings2.DecodeString(1197424818))
            return FormulaType.Number;
        if (typeName == ResourceStrings2.DecodeString(1197424875))
            return FormulaType.String;
        if (typeName == ResourceStrings2.DecodeString(1197424793))
            return FormulaType.Boolean;
        if (typeName == ResourceStrings2.DecodeString(1197424883))
            return FormulaType.DateTime;
        if (typeName == ResourceStrings2.DecodeString(1197268018))
            return FormulaType.Time;

        return FormulaType.Blank;
    }

    /// <summary>
    /// The new record type is cached before its members are visited, so a type that refers to
    /// itself gets the same, partly filled instance back instead of recursing without end.
    /// </summary>
    private RecordType GetRecordType(DataTypeDescriptor type)
    {
        if (_recordTypes.TryGetValue(type, out var currentGenericType))
            return currentGenericType;

        var genericType = new GenericRecordType(type.GetName());
        _recordTypes.Add(type, genericType);
        foreach (DotNetObjectSchemaMember member in type.GetMembers())
        {
            var formulaType = GetFormulaType(member.GetTypeInfo());
            // Members whose type maps to Blank are left out of the record, so unsupported members
            // simply do not appear as fields.
            if (formulaType == FormulaType.Blank)
                continue;

            genericType.AddField(member.GetName(), formulaType);
        }

        return genericType;
    }

    private TableType GetRecordsCollectionType(DataTypeDescriptor type)
    {
        // get the element type
        var elementFormulaType = GetFormulaType(type.GetElementType());

        return GetTableType(elementFormulaType);
    }

    /// <summary>
    /// Records become their table form, and tables are returned as they are. Any other
    /// non-primitive type throws with its name in the message. Each branch returns or throws, so
    /// the loop body runs at most once.
    /// </summary>
    private TableType GetTableType(FormulaType elementFormulaType)
    {
        FormulaType formulaType = elementFormulaType;
        while (!FormulaTypeExtensions.GetIsPrimitiveType(elementFormulaType))
        {
            switch (formulaType)
            {
                case RecordType recordType:
                    return recordType.ToTable();
                case TableType tableType:
                    return tableType;
                default:
                    throw new Exception(ResourceStrings2.DecodeString(1197267981) + FormulaTypeExtensions.GetName(elementFormulaType) + ResourceStrings2.DecodeString(1197359088));
            }
        }

        // A primitive element, for example Number, is wrapped in a single-field record so that it
        // can form a table.
        return new PrimitiveWrapperRecordType(elementFormulaType).ToTable();
    }

    /// <summary>
    /// Comparison is against the descriptor's equality with runtime types, covering string, bool,
    /// the integer and floating types, decimal, DateTime and TimeSpan, and their nullable forms.
    /// </summary>
    private bool IsPrimitiveOrNullablePrimitive(DataTypeDescriptor type)
    {
        return type == typeof(string) || type == typeof(bool) || type == typeof(bool?) ||
               type == typeof(byte) || type == typeof(byte?) || type == typeof(short) || type == typeof(short?) ||
               type == typeof(int) || type == typeof(int?) || type == typeof(long) || type == typeof(long?) ||
               type == typeof(float) || type == typeof(float?) || type == typeof(double) || type == typeof(double?) ||
               type == typeof(decimal) || type == typeof(decimal?) ||
               type == typeof(DateTime) || type == typeof(DateTime?) || type == typeof(TimeSpan) ||
               type == typeof(TimeSpan?);
    }
}

sealed class ExcelReportTemplate : ReportTemplate
{
    public ExcelReportTemplate(string id, bool verboseErrorOutput, ScriptingLanguage scriptingLanguage, ProductType productType, Version moduleVersion, Version protocolVersion, Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourcePackage dataSourcePackage, UISettings uiSettings)
        : base(id, verboseErrorOutput, scriptingLanguage, productType, moduleVersion, protocolVersion, dataSourcePackage, uiSettings)
    {
    }

    private ExcelReportTemplate(Cyledex.Toolkit.Reporting.Excel.Model.ExcelTemplate source) : base(source)
    {
    }

    /// <summary>
    /// The template is frozen before it is returned, so callers only ever get it after Freeze has
    /// run.
    /// </summary>
    public static ExcelReportTemplate FromExcelTemplate(Cyledex.Toolkit.Reporting.Excel.Model.ExcelTemplate source)
    {
        ExcelReportTemplate excelTemplate = new ExcelReportTemplate(source);
        excelTemplate.Freeze();
        return excelTemplate;
    }

    public static bool TryLoad(Stream stream, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out ExcelReportTemplate result, out ReadOnlyCollection<Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Diagnostic> diagnostics)
    {
        using SpreadsheetDocument spreadsheetDocument = SpreadsheetDocument.Open(stream, false);
        if (Cyledex.Toolkit.Reporting.Excel.Model.TemplateModelData.ModelDataLoader.TryLoad(spreadsheetDocument, out ModelData template))
        {
            ModelDataDeserializationResult res= template.Load();
            // The cast through object throws InvalidCastException if the deserialized template is
            // not an ExcelReportTemplate.
            result = (ExcelReportTemplate)(object)res.Template;
            diagnostics = res.Diagnostics.AsReadOnly();
            return true;
        }

        // On failure, result is null and the diagnostics hold exactly one error created from a
        // resource string.
        result = null;
        diagnostics =  new List<Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Diagnostic>
        {
            Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Diagnostic.CreateError(ResourceStrings2.DecodeString(1197412431))
        }.AsReadOnly();
        return false;
    }
}

/// <summary>
/// Stores the record code given at construction. Derived records supply their kind, length and
/// computed size.
/// </summary>
internal abstract class BinaryRecord : EmfPlusPen
{
    private ushort _id;

    internal BinaryRecord(ushort sId)
    {
        SetRecordCode(sId);
    }

    /// <summary>
    /// The code is taken from the buffer's current record through GetRecordId before the other
    /// constructor runs.
    /// </summary>
    internal BinaryRecord(ref RecordBuffer stream) : this(stream.GetRecordId())
    {
    }

    public ushort GetRecordCode() { return _id; }

    private void SetRecordCode(ushort value) { _id = value; }

    public override string ToString()
    {
        // Returns the runtime type name, so each derived record shows its own class name.
        return this.GetType().Name;
    }

    public abstract BinaryRecordKind.RecordType GetRecordType();

    public abstract uint GetLength();

    public abstract uint ComputeSize();
}

/// <summary>
/// Every multi-byte write puts the most significant byte first.
/// </summary>
internal class BinaryStreamWriter
{
    private Stream _stm;

    public BinaryStreamWriter(Stream stmNew)
    {
        _stm = stmNew;
    }

    /// <summary>
    /// The field is cleared even when the stream is not disposed, so this writer cannot be used
    /// after closing, while the caller can keep using a stream it still owns.
    /// </summary>
    public void CloseStream(bool bDisposeStrm)
    {
        if (_stm != null)
        {
            if (bDisposeStrm)
            {
                _stm.Close();
                _stm.Dispose();
            }
            _stm = null;
        }
    }

    public void CloseStream()
    {
        CloseStream(true);
    }

    public int GetPosition()
    {
        // The long stream position is narrowed to int.
        return (int)_stm.Position;
    }

    public void SetPosition(int nSpot)
    {
        _stm.Position = nSpot;
    }

    // Write routines-- relatively straightforward
    public void WriteByte(int value)
    {
        // Only the low byte is written: 300 (0x12C) writes 0x2C.
        _stm.WriteByte((byte)value);
    }

    public void WriteByte(byte value)
    {
        _stm.WriteByte(value);
    }

    public void WriteInt16(int value)
    {
        // 0x1234 writes 0x12 and then 0x34. Any bits above the low 16 are dropped.
        _stm.WriteByte((byte)(value >> 8));
        _stm.WriteByte((byte)value);
    }

    public void WriteInt16(short value)
    {
        _stm.WriteByte((byte)(value >> 8));
        _stm.WriteByte((byte)value);
    }

    public void WriteUInt16(ushort value)
    {
        _stm.WriteByte((byte)(value >> 8));
        _stm.WriteByte((byte)value);
    }

    public void WriteUInt16(int value)
    {
        // The value is first cut to 16 bits: 70000 becomes 4464 (0x1170), which writes 0x11 and
        // then 0x70.
        this.WriteUInt16((ushort)value);
    }

    public void WriteInt32(int value)
    {
        // 0x01020304 writes 01, 02, 03 and 04 in that order.
        _stm.WriteByte((byte)(value >> 24));
        _stm.WriteByte((byte)(value >> 16));
        _stm.WriteByte((byte)(value >> 8));
        _stm.WriteByte((byte)value);
    }

    public void WriteUInt32(uint value)
    {
        _stm.WriteByte((byte)(value >> 24));
        _stm.WriteByte((byte)(value >> 16));
        _stm.WriteByte((byte)(value >> 8));
        _stm.WriteByte((byte)value);
    }

    public void WriteBytes(byte[] rgbValues)
    {
        _stm.Write(rgbValues, 0, rgbValues.Length);
    }

    public void WriteBytes(byte[] rgbValues, int offset, int cnt)
    {
        // Writes cnt bytes starting at offset in the array. The range is checked by the stream.
        _stm.Write(rgbValues, offset, cnt);
    }

    internal Stream GetStream()
    {
        return _stm;
    }
}

/// <summary>
/// Helper class -- exposes some utility routines for unicode handling.
/// </summary>
internal static class CharacterWidthClassifier
{
    /// <summary>
    /// Returns the character category of the Unicode block that contains the given code point.
    /// </summary>
    /// <param name="nIndex">a character code point</param>
    /// <returns>category that corresponds to this codepoint</returns>
    public static CharacterWidthCategory GetCharacterWidth(int nIndex)
    {
        UnicodeBlockRange ucrTest;

        // A code point outside every known range falls through to Other. A block that is found but
        // not listed in the switch throws instead.
        if (UnicodeBlockRange.TryFind(nIndex, out ucrTest))
        {
            // For example, 'A' (U+0041) is Basic Latin and gives Ascii, while U+3042 is Hiragana
            // and gives EastAsia. Hebrew, Arabic, Syriac and Thaana are grouped with Ascii, and
            // Hangul Jamo with EastAsia.
            switch (ucrTest.GetBlock())
            {
                case UnicodeBlock.BasicLatin:
                    return CharacterWidthCategory.Ascii;
                case UnicodeBlock.Latin1Supplement:
                case UnicodeBlock.LatinExtendedA:
                case UnicodeBlock.LatinExtendedB:
                case UnicodeBlock.IPAExtensions:
                case UnicodeBlock.SpacingModifierLetters:
                case UnicodeBlock.CombiningDiacriticalMarks:
                case UnicodeBlock.Greek:
                case UnicodeBlock.Cyrillic:
                    return CharacterWidthCategory.Other;
                case UnicodeBlock.Hebrew:
                case UnicodeBlock.Arabic:
                case UnicodeBlock.Syriac:
                case UnicodeBlock.ArabicSupplement:
                case UnicodeBlock.Thaana:
                    return CharacterWidthCategory.Ascii;
                case UnicodeBlock.HangulJamo:
                    return CharacterWidthCategory.EastAsia;
                case UnicodeBlock.LatinExtendedAdditional:
                case UnicodeBlock.GeneralPunctuation:
                case UnicodeBlock.SuperscriptsAndSubscripts:
                case UnicodeBlock.CurrencySymbols:
                case UnicodeBlock.CombiningDiacriticalMarksForSymbols:
                case UnicodeBlock.LetterLikeSymbols:
                case UnicodeBlock.NumberForms:
                case UnicodeBlock.Arrows:
                case UnicodeBlock.MathematicalOperators:
                case UnicodeBlock.MiscellaneousTechnical:
                case UnicodeBlock.ControlPictures:
                case UnicodeBlock.OpticalCharacterRecognition:
                case UnicodeBlock.EnclosedAlphanumerics:
                case UnicodeBlock.BoxDrawing:
                case UnicodeBlock.BlockElements:
                case UnicodeBlock.GeometricShapes:
                case UnicodeBlock.MiscellaneousSymbols:
                case UnicodeBlock.Dingbats:
                case UnicodeBlock.CJKRadicalsSupplement:
                    return CharacterWidthCategory.Other;
                case UnicodeBlock.KangxiRadicals:
                case UnicodeBlock.IdeographicDescriptionCharacters:
                case UnicodeBlock.CJKSymbolsAndPunctuation:
                case UnicodeBlock.Hiragana:
                case UnicodeBlock.Katakana:
                case UnicodeBlock.Bopomofo:
                case UnicodeBlock.HangulCompatibilityJamo:
                case UnicodeBlock.Kanbun:
                case UnicodeBlock.EnclosedCJKLettersAndMonths:
                case UnicodeBlock.CJKCompatibility:
                case UnicodeBlock.CJKUnifiedIdeographsExtensionA:
                case UnicodeBlock.CJKUnifiedIdeographs:
                case UnicodeBlock.YiSyllables:
                case UnicodeBlock.YiRadicals:
                case UnicodeBlock.HangulSyllables:
                // Surrogate and private-use blocks count as EastAsia, so a lone UTF-16 surrogate
                // unit is classed as EastAsia.
                case UnicodeBlock.HighSurrogates:
                case UnicodeBlock.HighPrivateUseSurrogates:
                case UnicodeBlock.LowSurrogates:
                case UnicodeBlock.PrivateUseArea:
                case UnicodeBlock.CJKCompatibilityIdeographs:
                    return CharacterWidthCategory.EastAsia;
                case UnicodeBlock.AlphabeticPresentationForms:
                    return CharacterWidthCategory.Other;
                case UnicodeBlock.ArabicPresentationFormsA:
                    return CharacterWidthCategory.Ascii;
                case UnicodeBlock.CJKCompatibilityForms:
                case UnicodeBlock.SmallFormVariants:
                    return CharacterWidthCategory.EastAsia;
                case UnicodeBlock.ArabicPresentationFormsB:
                    return CharacterWidthCategory.Ascii;
                case UnicodeBlock.HalfWidthAndFullWidthForms:
                    return CharacterWidthCategory.EastAsia;
                default:
                    throw new Exception(string.Format(ResourceStrings2.DecodeString(1197356060), ResourceStrings2.DecodeString(1197439858), ucrTest.GetBlock()));
            }
        }

        return CharacterWidthCategory.Other;
    }

    /// <summary>
    /// For a given string, return the category of its first character.
    /// </summary>
    /// <param name="strText">input string</param>
    /// <returns>category for the item</returns>
    public static CharacterWidthCategory GetStringWidth(string strText)
    {
        // A null or empty string counts as Ascii.
        if (string.IsNullOrEmpty(strText))
            return CharacterWidthCategory.Ascii;
        // Only the first UTF-16 code unit is examined. A string starting with a surrogate pair is
        // judged by its high surrogate, which gives EastAsia.
        return GetCharacterWidth(strText[0]);
    }

    /// <summary>
    /// For a given character code point return whether it belongs to a wide (East Asian ideographic) block.
    /// </summary>
    /// <param name="nIndex">character code point</param>
    /// <returns>flag for the character</returns>
    public static WideCharacterFlag GetWideCharacterFlag(int nIndex)
    {
        UnicodeBlockRange ucrTest;

        // Unlike GetCharacterWidth, this method never throws: an unknown code point or an unlisted
        // block gives Normal.
        if (!UnicodeBlockRange.TryFind(nIndex, out ucrTest))
            return WideCharacterFlag.Normal;

        // Only ideographic, kana, Yi and radical blocks, including CJK Extensions B to E, are
        // East. Hangul, CJK punctuation and full-width forms stay Normal here, even though
        // GetCharacterWidth calls them EastAsia. For example, U+4E00 gives East.
        switch (ucrTest.GetBlock())
        {
            case UnicodeBlock.BasicLatin:
            case UnicodeBlock.Latin1Supplement:
            case UnicodeBlock.LatinExtendedA:
            case UnicodeBlock.LatinExtendedB:
                return WideCharacterFlag.Normal;
            case UnicodeBlock.CJKRadicalsSupplement:
            case UnicodeBlock.KangxiRadicals:
            case UnicodeBlock.IdeographicDescriptionCharacters:
            case UnicodeBlock.Hiragana:
            case UnicodeBlock.Katakana:
            case UnicodeBlock.CJKUnifiedIdeographsExtensionA:
            case UnicodeBlock.CJKUnifiedIdeographs:
            case UnicodeBlock.YiSyllables:
            case UnicodeBlock.YiRadicals:
            case UnicodeBlock.CJKCompatibilityIdeographs:
            case UnicodeBlock.CJKUnifiedIdeographsExtensionB:
            case UnicodeBlock.CJKUnifiedIdeographsExtensionC:
            case UnicodeBlock.CJKUnifiedIdeographsExtensionD:
            case UnicodeBlock.CJKUnifiedIdeographsExtensionE:
                return WideCharacterFlag.East;
            default:
                return WideCharacterFlag.Normal;
        }
    }
}

/// <summary>
/// Holds the summary field template element this provider was created for. Derived providers read
/// it through GetSummaryField.
/// </summary>
abstract internal class SummaryFieldResultProvider : ResultProvider
{
    private SummaryFieldElement _templateElement;

    public SummaryFieldResultProvider(SummaryFieldElement templateElement)
    {
        SetSummaryField(templateElement);
    }

    internal SummaryFieldElement GetSummaryField()
    {
        return this._templateElement;
    }

    private void SetSummaryField(SummaryFieldElement value)
    {
        this._templateElement = value;
    }

    public override string ToString()
    {
        // Formats a resource string with the summary field element, so the text depends on that
        // element's own ToString.
        return string.Format(ResourceStrings2.DecodeString(1197269876), this.GetSummaryField());
    }
}
