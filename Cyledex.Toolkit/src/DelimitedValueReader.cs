// The PDFsharp classes the PDF font, string and filter classes below build on
// (the font's ToUnicode map, internal in PDFsharp, is held as the dictionary it is).
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using PdfSharp.Pdf.Filters;

/// <summary>
/// Splits a string into values separated by a separator character, by whitespace, or by both, and
/// allows an optional quote around a single value. Callers read the values one at a time. After
/// each read they may check HasSeparator, and after the last read they may call EnsureEnd.
/// </summary>
internal sealed class DelimitedValueReader {
    /// <summary>
    /// Tells whether a separator character followed the value returned by the most recent read.
    /// Every read resets it at its start.
    /// </summary>
    private bool hasSeparator;
    private char separator;
    /// <summary>
    /// Index of the next unread character. After each successful read it points past the value and
    /// past any separator and whitespace that follow it.
    /// </summary>
    private int position;
    /// <summary>
    /// Start index of the last value read, or -1 when there is no current value; -1 makes
    /// CurrentValue return null.
    /// </summary>
    private int valueStart;
    private int valueLength;
    private char quoteChar;
    private string text;
    /// <summary>
    /// Set to zero when the text is null, so every read on null text reports no value and never
    /// touches the string.
    /// </summary>
    private int length;
    /// <summary>
    /// Uses the apostrophe as the quote character and a separator that GetListSeparator picks from
    /// the provider's number format.
    /// </summary>
    public DelimitedValueReader(string text, System.IFormatProvider provider) {
        char listSeparator = GetListSeparator(provider);
        Initialize(text, '\'', listSeparator);
    }
    public DelimitedValueReader(string text, char quoteChar, char separator) {
        Initialize(text, quoteChar, separator);
    }
    /// <summary>
    /// Skips leading whitespace so the first read starts on a value; position is still zero here
    /// because only a constructor calls this. Text made only of whitespace leaves position equal to
    /// length, so the first TryReadValue returns false.
    /// </summary>
    private void Initialize(string value, char quote, char listSeparator) {
        text = value;
        length = value == null ? 0 : value.Length;
        valueStart = -1;
        quoteChar = quote;
        separator = listSeparator;
        while (position < length) {
            if (!char.IsWhiteSpace(text, position)) {
                return;
            }
            position++;
        }
    }
    /// <summary>
    /// Reads with no quote handling, and throws instead of returning false when no text is left.
    /// </summary>
    public string ReadValue() {
        if (!TryReadValue(false)) {
            throw new System.InvalidOperationException(ResourceStrings2.GetString(1197379402));
        }
        return CurrentValue();
    }
    public string ReadValue(bool allowQuoted) {
        if (!TryReadValue(allowQuoted)) {
            throw new System.InvalidOperationException(ResourceStrings2.GetString(1197379402));
        }
        return CurrentValue();
    }
    /// <summary>
    /// Returns a new substring on each call. The result is null before the first read and after a
    /// read that found no text left, because TryReadValue resets the start index first.
    /// </summary>
    public string CurrentValue() {
        if (valueStart < 0) {
            return null;
        }
        return text.Substring(valueStart, valueLength);
    }
    /// <summary>
    /// Throws if any unread characters remain. Each read also consumes the whitespace after its
    /// value, so a fully read string always ends with position equal to length.
    /// </summary>
    public void EnsureEnd() {
        if (position != length) {
            throw new System.InvalidOperationException(ResourceStrings2.GetString(1197378731));
        }
    }
    public bool TryReadValue() {
        return TryReadValue(false);
    }
    public bool TryReadValue(bool allowQuoted) {
        return TryReadValue(allowQuoted, separator);
    }
    /// <summary>
    /// Reads one value, using the given separator for this call only. Trace for "a, b" with ',':
    /// the scan stops at ',' with count 1, and SkipSeparator consumes ", " and stops at 'b'. That
    /// gives "a" with HasSeparator true. The next call scans "b" to the end and returns it with
    /// HasSeparator false.
    /// </summary>
    public bool TryReadValue(bool allowQuoted, char listSeparator) {
        valueStart = -1;
        hasSeparator = false;
        if (position >= length) {
            return false;
        }
        char current = text[position];
        int quoteDepth = 0;
        // A quote counts only as the first character of a value; a quote later in an unquoted
        // value is kept as an ordinary character. The opening quote is skipped so it does not
        // become part of the value.
        if (allowQuoted && current == quoteChar) {
            quoteDepth++;
            position++;
        }
        int start = position;
        int count = 0;
        // count holds the value's length. In quoted mode it also counts separators and whitespace,
        // which are taken literally until the closing quote.
        for (; position < length; position++, count++) {
            current = text[position];
            if (quoteDepth > 0) {
                if (current != quoteChar) {
                    continue;
                }
                // Only the opening quote raises quoteDepth, so the next quote character always
                // closes the value, and a quoted value has no way to contain the quote itself.
                // Example: "'x y',z" yields "x y".
                quoteDepth--;
                if (quoteDepth != 0) {
                    continue;
                }
                // Steps past the closing quote without counting it, which keeps the quote out of
                // the value.
                position++;
                break;
            }
            // An unquoted value ends at the first whitespace or separator. The terminating
            // character is left for SkipSeparator to consume.
            if (char.IsWhiteSpace(current) || current == listSeparator) {
                if (current != listSeparator) {
                    break;
                }
                hasSeparator = true;
                break;
            }
        }
        // Reaching the end of the text while still inside quotes throws rather than returning a
        // partial value.
        if (quoteDepth > 0) {
            throw new System.InvalidOperationException(ResourceStrings2.GetString(1197378740));
        }
        // Runs before the empty-value check, so when an empty value throws, position has already
        // moved past the separator.
        SkipSeparator(listSeparator);
        valueStart = start;
        valueLength = count;
        // An empty value throws instead of being returned as an empty string. Examples are the
        // value before the separator in ",a" and a quoted "''".
        if (valueLength < 1) {
            throw new System.InvalidOperationException(ResourceStrings2.GetString(1197378716));
        }
        return true;
    }
    /// <summary>
    /// After a value, the next character must be a separator or whitespace, so text right after a
    /// closing quote, as in "'a'b", throws. It then consumes any whitespace and at most one
    /// separator. A second separator, as in "a,,b", throws, and so does a separator with nothing
    /// after it, as in "a," or "a, ".
    /// </summary>
    private void SkipSeparator(char listSeparator) {
        if (position < length) {
            char current = text[position];
            if (current != listSeparator && !char.IsWhiteSpace(current)) {
                throw new System.InvalidOperationException(ResourceStrings2.GetString(1197378786));
            }
            int separatorCount = 0;
            while (position < length) {
                current = text[position];
                if (current == listSeparator) {
                    hasSeparator = true;
                    separatorCount++;
                    position++;
                    if (separatorCount > 1) {
                        throw new System.InvalidOperationException(ResourceStrings2.GetString(1197378761));
                    }
                } else {
                    if (!char.IsWhiteSpace(current)) {
                        break;
                    }
                    position++;
                }
            }
            if (separatorCount > 0 && position >= length) {
                throw new System.InvalidOperationException(ResourceStrings2.GetString(1197378761));
            }
        }
    }
    /// <summary>
    /// Defaults to ',' but switches to ';' when the number format's decimal separator starts with
    /// ','. This keeps decimal numbers in such cultures from splitting at their decimal mark.
    /// NumberFormatInfo.GetInstance resolves a null provider to the current culture.
    /// </summary>
    public static char GetListSeparator(System.IFormatProvider provider) {
        char listSeparator = ',';
        System.Globalization.NumberFormatInfo numberFormat = System.Globalization.NumberFormatInfo.GetInstance(provider);
        if (numberFormat.NumberDecimalSeparator.Length > 0 && listSeparator == numberFormat.NumberDecimalSeparator[0]) {
            listSeparator = ';';
        }
        return listSeparator;
    }
    /// <summary>
    /// True only if the last read found a separator after its value; a value ended by whitespace or
    /// by the end of the text leaves it false.
    /// </summary>
    public bool HasSeparator() {
        return hasSeparator;
    }
}
/// <summary>
/// A PDF dictionary that holds a font descriptor, a GlyphIndexTable and a style dictionary, each
/// set through its accessors. The tag methods pass names on to the table only while one is set.
/// </summary>
internal class DocumentPart : PdfDictionary {
    private PdfFontDescriptor node;
    internal PdfFontEncoding owner;
    internal GlyphIndexTable writer;
    internal PdfDictionary styleSet;
    public DocumentPart(PdfDocument profile) : base(profile) {
    }
    internal PdfFontDescriptor GetNode() {
        return node;
    }
    internal void SetNode(PdfFontDescriptor value) {
        node = value;
    }
    /// <summary>
    /// Reads the descriptor's symbol-font flag, so SetNode must be called first.
    /// </summary>
    public bool HasNodeContent() {
        return node.IsSymbolFont;
    }
    /// <summary>
    /// Passes name to the table's AddChars, and does nothing while no table is set.
    /// </summary>
    internal void AppendStartTag(string name) {
        if (writer != null) {
            writer.AddChars(name);
        }
    }
    /// <summary>
    /// Passes name to AddGlyphIndices, and likewise does nothing without a table.
    /// </summary>
    internal void AppendEndTag(string name) {
        if (writer != null) {
            writer.AddGlyphIndices(name);
        }
    }
    internal GlyphIndexTable GetWriter() {
        return writer;
    }
    internal void SetWriter(GlyphIndexTable value) {
        writer = value;
    }
    internal PdfDictionary GetStyles() {
        return styleSet;
    }
    internal void SetStyles(PdfDictionary value) {
        styleSet = value;
    }
    /// <summary>
    /// Builds six uppercase letters from the first six bytes of a new GUID, then '+', then the
    /// name; this is the form PDF uses for subset font names. Each byte maps to 'A' plus its value
    /// modulo 26, so a byte of 200 gives 200 % 26 = 18, the letter 'S'. The letters change from
    /// call to call, so the result cannot be repeated.
    /// </summary>
    internal static string CreateRandomPrefix(string name) {
        System.Text.StringBuilder builder = new System.Text.StringBuilder(64);
        System.Guid guid = System.Guid.NewGuid();
        byte[] bytes = guid.ToByteArray();
        for (int i = 0; i < 6; i++) {
            builder.Append((char)(65 + bytes[i] % 26));
        }
        builder.Append('+');
        // When the name starts with that resource string, exactly one leading character is
        // dropped, whatever the string's length.
        if (name.StartsWith(ResourceStrings2.GetString(1197406596))) {
            builder.Append(name, 1, name.Length - 1);
        } else {
            builder.Append(name);
        }
        return builder.ToString();
    }
    public class MetadataBase : KeysBase {
        public MetadataBase() {
        }
    }
}
/// <summary>
/// Holds a string together with its PdfStringEncoding, and writes itself to a ShapeVisitor as the
/// text returned by its ToString.
/// </summary>
internal sealed class PdfStringObject : VisitableNode {
    private string value;
    private PdfStringEncoding kind;
    public PdfStringObject() {
    }
    /// <summary>
    /// Casts the base clone to this type, so CloneCore must keep returning an instance of this
    /// class.
    /// </summary>
    public PdfStringObject Clone() {
        return (PdfStringObject)CloneCore();
    }
    protected override VisitableNode CloneCore() {
        return base.CloneCore();
    }
    public string GetValue() {
        return value;
    }
    public void SetValue(string newValue) {
        value = newValue;
    }
    public PdfStringEncoding GetKind() {
        return kind;
    }
    public void SetKind(PdfStringEncoding newKind) {
        kind = newKind;
    }
    /// <summary>
    /// Writes the result of ToString(), not the stored value field.
    /// </summary>
    internal override void Accept(ShapeVisitor visitor) {
        visitor.Write(ToString());
    }
}
/// <summary>
/// Produces the result type of a collection input element: the record type of its bound table.
/// </summary>
internal sealed class PowerFxResultGenerator : IInputItemProvider {
    public PowerFxResultGenerator(CollectionInputElement element) : base(element) {
    }
    /// <summary>
    /// Example: a value typed as a table with columns A and B gives a correct result holding the
    /// record type with A and B. A value typed as a number gives an erroneous result that names
    /// that type.
    /// </summary>
    protected override Cyledex.Toolkit.Reporting.Model.Result GenerateResult() {
        GetSource().OwnerTemplate.GetResultProviderDependenciesGraphValidator().GetCollectionItemProvider(GetSource());
        // Without a value binding there is nothing to type, so the diagnostic names the element's
        // runtime type.
        if (GetSource().ValueBinding == null) {
            return Cyledex.Toolkit.Reporting.Model.PowerFx.PowerFxResult.CreateErroneous(new Cyledex.Toolkit.Reporting.Model.Diagnostic[]{Cyledex.Toolkit.Reporting.Model.Diagnostic.Error(ResourceStrings2.GetString(1197268989) + GetSource().GetType().Name + ResourceStrings2.GetString(1197268559))});
        }
        Microsoft.PowerFx.Types.FormulaType valueType = Cyledex.Toolkit.Reporting.Model.PowerFx.ResultExtensions.AsPowerFx(GetSource().ValueBinding.Result).Type;
        Microsoft.PowerFx.Types.TableType tableType = valueType as Microsoft.PowerFx.Types.TableType;
        if (tableType != null) {
            return Cyledex.Toolkit.Reporting.Model.PowerFx.PowerFxResult.CreateCorrect(tableType.ToRecord());
        }
        return Cyledex.Toolkit.Reporting.Model.PowerFx.PowerFxResult.CreateErroneous(new Cyledex.Toolkit.Reporting.Model.Diagnostic[]{Cyledex.Toolkit.Reporting.Model.Diagnostic.Error(ResourceStrings2.GetString(1197268958) + Cyledex.Toolkit.PowerFx.FormulaTypeExtensions.GetName(valueType) + ResourceStrings2.GetString(1197268779))});
    }
}
/// <summary>
/// Works out the type of a summary field's aggregate from its bindings, without evaluating any
/// data.
/// </summary>
internal sealed class XPathAggregateResultGenerator : SummaryFieldResultProvider {
    public XPathAggregateResultGenerator(Cyledex.Toolkit.Reporting.Model.SummaryFieldElement element) : base(element) {
    }
    /// <summary>
    /// The checks run in a fixed order, and the first one that fails decides the diagnostic. The
    /// order is: value binding present, value result not erroneous, value result an XPath node set,
    /// then the aggregate-by binding.
    /// </summary>
    protected override Cyledex.Toolkit.Reporting.Model.Result GenerateResult() {
        GetSummaryField().OwnerTemplate.GetResultProviderDependenciesGraphValidator().GetSummaryResultProvider(GetSummaryField());
        if (GetSummaryField().ValueBinding == null) {
            return Cyledex.Toolkit.Reporting.Model.XPath.XPathResult.CreateErroneous(new Cyledex.Toolkit.Reporting.Model.Diagnostic[]{Cyledex.Toolkit.Reporting.Model.Diagnostic.Error(ResourceStrings2.GetString(1197268989) + GetSummaryField().GetType().Name + ResourceStrings2.GetString(1197268559))});
        }
        if (GetSummaryField().ValueBinding.Result.IsErroneous) {
            return Cyledex.Toolkit.Reporting.Model.XPath.XPathResult.CreateErroneous(new Cyledex.Toolkit.Reporting.Model.Diagnostic[]{Cyledex.Toolkit.Reporting.Model.Diagnostic.Error(ResourceStrings2.GetString(1197258255))});
        }
        Cyledex.Toolkit.Reporting.Model.XPath.XPathResult valueResult = GetSummaryField().ValueBinding.Result as Cyledex.Toolkit.Reporting.Model.XPath.XPathResult;
        if (valueResult == null || valueResult.Kind != Cyledex.Toolkit.Reporting.Model.XPath.XPathResultKind.NodeSet) {
            return Cyledex.Toolkit.Reporting.Model.XPath.XPathResult.CreateErroneous(new Cyledex.Toolkit.Reporting.Model.Diagnostic[]{Cyledex.Toolkit.Reporting.Model.Diagnostic.Error(ResourceStrings2.GetString(1197258337))});
        }
        // A field whose aggregate-by binding cannot be set supports only Count, which is typed
        // int. Any other function in this branch throws instead of returning an erroneous result.
        if (!GetSummaryField().CanSetAggregateByBinding) {
            if (GetSummaryField().AggregateFunction == Cyledex.Toolkit.Reporting.Model.AggregateFunction.Count) {
                return Cyledex.Toolkit.Reporting.Model.XPath.XPathResult.CreateCorrect(new Cyledex.Toolkit.Reporting.Model.XPath.CyledexXmlSchema.DxsValue(){DataType = typeof(int)});
            }
            throw new System.Exception(string.Format(ResourceStrings2.GetString(1197267109), GetSummaryField().AggregateFunction));
        }
        if (GetSummaryField().AggregateByBinding == null) {
            return Cyledex.Toolkit.Reporting.Model.XPath.XPathResult.CreateErroneous(new Cyledex.Toolkit.Reporting.Model.Diagnostic[]{Cyledex.Toolkit.Reporting.Model.Diagnostic.Error(ResourceStrings2.GetString(1197258656))});
        }
        // The type check runs before the erroneous check, so a result that is not XPath throws
        // even when it is erroneous.
        Cyledex.Toolkit.Reporting.Model.XPath.XPathResult aggregateByResult = GetSummaryField().AggregateByBinding.Result as Cyledex.Toolkit.Reporting.Model.XPath.XPathResult;
        if (aggregateByResult == null) {
            throw new Cyledex.ValueOfUnexpectedTypeException<Cyledex.Toolkit.Reporting.Model.XPath.XPathResult>(GetSummaryField().AggregateByBinding.Result);
        }
        if (GetSummaryField().AggregateByBinding.Result.IsErroneous) {
            return Cyledex.Toolkit.Reporting.Model.XPath.XPathResult.CreateErroneous(new Cyledex.Toolkit.Reporting.Model.Diagnostic[]{Cyledex.Toolkit.Reporting.Model.Diagnostic.Error(ResourceStrings2.GetString(1197258655))});
        }
        // Each listed function takes the aggregate-by result's coercion target type, or object
        // when none is set. For example, a coercion to decimal types Sum, Max and Average as
        // decimal. Functions outside the list throw in this branch, Count included.
        System.Type dataType = aggregateByResult.TypeCoercionTargetType ?? typeof(object);
        switch (GetSummaryField().AggregateFunction) {
        case Cyledex.Toolkit.Reporting.Model.AggregateFunction.Average:
            return Cyledex.Toolkit.Reporting.Model.XPath.XPathResult.CreateCorrect(new Cyledex.Toolkit.Reporting.Model.XPath.CyledexXmlSchema.DxsValue(){DataType = dataType});
        case Cyledex.Toolkit.Reporting.Model.AggregateFunction.First:
            return Cyledex.Toolkit.Reporting.Model.XPath.XPathResult.CreateCorrect(new Cyledex.Toolkit.Reporting.Model.XPath.CyledexXmlSchema.DxsValue(){DataType = dataType});
        case Cyledex.Toolkit.Reporting.Model.AggregateFunction.Last:
            return Cyledex.Toolkit.Reporting.Model.XPath.XPathResult.CreateCorrect(new Cyledex.Toolkit.Reporting.Model.XPath.CyledexXmlSchema.DxsValue(){DataType = dataType});
        case Cyledex.Toolkit.Reporting.Model.AggregateFunction.Max:
            return Cyledex.Toolkit.Reporting.Model.XPath.XPathResult.CreateCorrect(new Cyledex.Toolkit.Reporting.Model.XPath.CyledexXmlSchema.DxsValue(){DataType = dataType});
        case Cyledex.Toolkit.Reporting.Model.AggregateFunction.Min:
            return Cyledex.Toolkit.Reporting.Model.XPath.XPathResult.CreateCorrect(new Cyledex.Toolkit.Reporting.Model.XPath.CyledexXmlSchema.DxsValue(){DataType = dataType});
        case Cyledex.Toolkit.Reporting.Model.AggregateFunction.StdDev:
            return Cyledex.Toolkit.Reporting.Model.XPath.XPathResult.CreateCorrect(new Cyledex.Toolkit.Reporting.Model.XPath.CyledexXmlSchema.DxsValue(){DataType = dataType});
        case Cyledex.Toolkit.Reporting.Model.AggregateFunction.Sum:
            return Cyledex.Toolkit.Reporting.Model.XPath.XPathResult.CreateCorrect(new Cyledex.Toolkit.Reporting.Model.XPath.CyledexXmlSchema.DxsValue(){DataType = dataType});
        default:
            throw new System.Exception(string.Format(ResourceStrings2.GetString(1197267109), GetSummaryField().AggregateFunction));
        }
    }
}
/// <summary>
/// Keeps the repeater's sort descriptors in a collection owned by this model.
/// </summary>
internal abstract class RepeaterElementModel : ChildCollectionHolder {
    private readonly Cyledex.Toolkit.Reporting.Model.DataObjects.ModelDataObjectCollection<SortDescriptor2> sortDescriptors;
    public RepeaterElementModel(string name) : base(name) {
        sortDescriptors = new Cyledex.Toolkit.Reporting.Model.DataObjects.ModelDataObjectCollection<SortDescriptor2>(this);
    }
    /// <summary>
    /// Wraps each SortDescriptor of the element in a new SortDescriptor2.
    /// </summary>
    public RepeaterElementModel(Cyledex.Toolkit.Reporting.Model.RepeaterElement element) : base(element) {
        sortDescriptors = new Cyledex.Toolkit.Reporting.Model.DataObjects.ModelDataObjectCollection<SortDescriptor2>(this, System.Linq.Enumerable.Select<Cyledex.Toolkit.Reporting.Model.SortDescriptor, SortDescriptor2>(element.SortDescriptors, descriptor => new SortDescriptor2(descriptor)));
    }
    public Cyledex.Toolkit.Reporting.Model.DataObjects.ModelDataObjectCollection<SortDescriptor2> GetSortDescriptors() {
        return sortDescriptors;
    }
}
/// <summary>
/// Caches one scripting schema per data source of a template, and builds each one through
/// DataMarshaller the first time it is requested.
/// </summary>
internal abstract class ScriptingArtifacts {
    private readonly Cyledex.Toolkit.Reporting.Model.Template template;
    public abstract DataValueMarshaller DataMarshaller {
        get;
    }
    public abstract Cyledex.Toolkit.Reporting.Model.Result CreateErroneousResult(params Cyledex.Toolkit.Reporting.Model.Diagnostic[] diagnostics);
    private System.Collections.Generic.Dictionary<Cyledex.Toolkit.Reporting.Model.DataSource, Cyledex.Toolkit.Reporting.Model.ScriptingEngineDataSourceSchema> scriptingSchemas = new System.Collections.Generic.Dictionary<Cyledex.Toolkit.Reporting.Model.DataSource, Cyledex.Toolkit.Reporting.Model.ScriptingEngineDataSourceSchema>();
    public ScriptingArtifacts(Cyledex.Toolkit.Reporting.Model.Template template) {
        this.template = template;
    }
    protected Cyledex.Toolkit.Reporting.Model.Template GetTemplate() {
        return template;
    }
    protected System.Collections.Generic.Dictionary<Cyledex.Toolkit.Reporting.Model.DataSource, Cyledex.Toolkit.Reporting.Model.ScriptingEngineDataSourceSchema> ScriptingSchemas {
        get {
            return scriptingSchemas;
        }
        private set {
            scriptingSchemas = value;
        }
    }
    /// <summary>
    /// Builds the schema from the data source's Schema only when it is not cached. Later calls
    /// return the same instance until ResetScriptingSchema removes it.
    /// </summary>
    public Cyledex.Toolkit.Reporting.Model.ScriptingEngineDataSourceSchema GetScriptingSchema(Cyledex.Toolkit.Reporting.Model.DataSource dataSource) {
        Cyledex.Toolkit.Reporting.Model.ScriptingEngineDataSourceSchema schema;
        if (!ScriptingSchemas.TryGetValue(dataSource, out schema)) {
            schema = DataMarshaller.CreateSchema(dataSource.Schema);
            ScriptingSchemas.Add(dataSource, schema);
        }
        return schema;
    }
    /// <summary>
    /// Dictionary.Remove just returns false for a source that was never cached. The hook runs
    /// either way, so subclasses can drop their own state for that source.
    /// </summary>
    public void ResetScriptingSchema(Cyledex.Toolkit.Reporting.Model.DataSource dataSource) {
        ScriptingSchemas.Remove(dataSource);
        OnResetScriptingEngineDataSourceSchema(dataSource);
    }
    protected virtual void OnResetScriptingEngineDataSourceSchema(Cyledex.Toolkit.Reporting.Model.DataSource dataSource) {
    }
}
/// <summary>
/// Ascii85 filter. Encode packs every 4 bytes into 5 characters from '!' to 'u' and ends the output
/// with "~&gt;", and Decode reverses this.
/// </summary>
internal sealed class TextEncoder : Filter {
    public TextEncoder() {
    }
    public override byte[] Encode(byte[] data) {
        if (data == null) {
            throw new System.ArgumentNullException(ResourceStrings2.GetString(1197365876));
        }
        int dataLength = data.Length;
        int outIndex;
        byte[] output;
        int inIndex;
        uint tuple;
        int remainder;
        int groupCount = dataLength / 4;
        remainder = dataLength - groupCount * 4;
        // Sized for the worst case: 5 bytes per full group, remainder+1 for a partial group, and 2
        // for the terminator. For 6 input bytes there is one group and a remainder of 2, so 5 + 3
        // + 2 = 10. Groups written as 'z' use fewer bytes, so the array is trimmed at the end.
        output = new byte[groupCount * 5 + (remainder == 0 ? 0 : remainder + 1) + 2];
        inIndex = 0;
        outIndex = 0;
        for (int group = 0; group < groupCount; group++) {
            // Builds the group big-endian. Shifting a byte of 128 or more overflows int, but the
            // cast to uint keeps the bit pattern, so the unsigned value comes out right.
            tuple = (uint)((data[inIndex++] << 24) + (data[inIndex++] << 16) + (data[inIndex++] << 8) + data[inIndex++]);
            // An all-zero group is written as the single character 'z' rather than five '!'
            // characters.
            if (tuple == 0u) {
                output[outIndex++] = 122;
            } else {
                // Repeated division by 85 yields the digits least significant first, and they are
                // written most significant first. Each digit is offset by 33, so 0 maps to '!' and
                // 84 to 'u'.
                byte digit5 = (byte)(tuple % 85u + 33u);
                tuple /= 85u;
                byte digit4 = (byte)(tuple % 85u + 33u);
                tuple /= 85u;
                byte digit3 = (byte)(tuple % 85u + 33u);
                tuple /= 85u;
                byte digit2 = (byte)(tuple % 85u + 33u);
                tuple /= 85u;
                byte digit1 = (byte)(tuple + 33u);
                output[outIndex++] = digit1;
                output[outIndex++] = digit2;
                output[outIndex++] = digit3;
                output[outIndex++] = digit4;
                output[outIndex++] = digit5;
            }
        }
        // A partial group of n bytes is treated as padded with zero bytes, and only its top n+1
        // digits are written; dividing by 85 to the power 4 - n drops the rest. Example: the
        // single byte 0xFF gives 4278190080 / 614125 = 6966, whose digits 81 and 81 are written as
        // "rr". A zero partial group is written as '!' digits, never as 'z'.
        if (remainder == 1) {
            uint partial = (uint)(data[inIndex] << 24) / 614125u;
            byte second = (byte)(partial % 85u + 33u);
            byte first = (byte)(partial / 85u + 33u);
            output[outIndex++] = first;
            output[outIndex++] = second;
        } else if (remainder == 2) {
            uint partial = (uint)((data[inIndex++] << 24) + (data[inIndex] << 16)) / 7225u;
            byte third = (byte)(partial % 85u + 33u);
            uint rest = partial / 85u;
            byte second = (byte)(rest % 85u + 33u);
            byte first = (byte)(rest / 85u + 33u);
            output[outIndex++] = first;
            output[outIndex++] = second;
            output[outIndex++] = third;
        } else if (remainder == 3) {
            uint partial = (uint)((data[inIndex++] << 24) + (data[inIndex++] << 16) + (data[inIndex] << 8)) / 85u;
            byte fourth = (byte)(partial % 85u + 33u);
            uint rest = partial / 85u;
            byte third = (byte)(rest % 85u + 33u);
            uint top = rest / 85u;
            byte second = (byte)(top % 85u + 33u);
            byte first = (byte)(top / 85u + 33u);
            output[outIndex++] = first;
            output[outIndex++] = second;
            output[outIndex++] = third;
            output[outIndex++] = fourth;
        }
        output[outIndex++] = 126;
        output[outIndex++] = 62;
        // Shrinks the array when 'z' groups left it longer than what was written.
        if (outIndex < output.Length) {
            System.Array.Resize<byte>(ref output, outIndex);
        }
        return output;
    }
    /// <summary>
    /// Works in two passes. The first pass compacts the data in place, so the caller's array is
    /// overwritten.
    /// </summary>
    public override byte[] Decode(byte[] data, FilterParms type) {
        if (data == null) {
            throw new System.ArgumentNullException(ResourceStrings2.GetString(1197365827));
        }
        int index, writeIndex;
        byte[] output;
        uint tail4, tail3;
        char current;
        int tailLength;
        int dataLength = data.Length;
        long tuple;
        int zeroCount = 0;
        writeIndex = 0;
        index = 0;
        // Keeps the digits '!' to 'u' and 'z', skips any other byte such as whitespace, and stops
        // at "~>". A '~' that is not followed by '>' throws.
        for (; index < dataLength; index++) {
            current = (char)data[index];
            if (current >= '!' && current <= 'u') {
                data[writeIndex++] = (byte)current;
            } else if (current == 'z') {
                data[writeIndex++] = (byte)current;
                zeroCount++;
            } else if (current == '~') {
                if (index + 1 < dataLength && data[index + 1] == 62) {
                    break;
                }
                throw new System.ArgumentException(ResourceStrings2.GetString(1197365854), ResourceStrings2.GetString(1197366183));
            }
        }
        // The loop ends early only at "~>", so reaching the end of the data means the end marker
        // is missing.
        if (index == dataLength) {
            throw new System.ArgumentException(ResourceStrings2.GetString(1197365854), ResourceStrings2.GetString(1197366194));
        }
        dataLength = writeIndex;
        uint tail2;
        int start4, outputLength, start3;
        int digitCount = dataLength - zeroCount;
        // Each 'z' and each full 5-digit group gives 4 bytes, and a tail of n digits gives n-1
        // bytes. Example: one 'z' plus 7 other digits gives 4 * (1 + 1) = 8 bytes from the full
        // groups and 1 from the 2-digit tail, 9 in all. A one-digit tail cannot hold a byte and
        // throws.
        outputLength = 4 * (zeroCount + digitCount / 5);
        tailLength = digitCount % 5;
        if (tailLength == 1) {
            throw new System.InvalidOperationException(ResourceStrings2.GetString(1197365854));
        }
        if (tailLength != 0) {
            outputLength += tailLength - 1;
        }
        output = new byte[outputLength];
        writeIndex = 0;
        index = 0;
        // Handles a 'z' anywhere, but decodes digits only while at least 5 compacted bytes remain,
        // which leaves the tail for the code after the loop. A 'z' only advances writeIndex
        // because the new array already holds zeros.
        while (index < dataLength && (data[index] == 122 || index + 4 < dataLength)) {
            if (data[index] == 122) {
                index++;
                writeIndex += 4;
            } else {
                // Computed as a long so that five digits whose value exceeds 2^32 - 1 are detected
                // and rejected rather than wrapping.
                tuple = (data[index++] - 33) * 52200625L + (data[index++] - 33) * 614125 + (data[index++] - 33) * 7225 + (data[index++] - 33) * 85 + (data[index++] - 33);
                if (tuple > 4294967295L) {
                    throw new System.InvalidOperationException(ResourceStrings2.GetString(1197366153));
                }
                output[writeIndex++] = (byte)(tuple >> 24);
                output[writeIndex++] = (byte)(tuple >> 16);
                output[writeIndex++] = (byte)(tuple >> 8);
                output[writeIndex++] = (byte)tuple;
            }
        }
        // Two tail digits are the top digits of a value whose missing lower digits count as zero.
        // When that value is nonzero, adding 2^24 raises its top byte by one before the byte is
        // kept.
        if (tailLength == 2) {
            tail2 = (data[index++] - 33u) * 52200625u + (data[index] - 33u) * 614125u;
            if (tail2 != 0u) {
                tail2 += 16777216u;
            }
            output[writeIndex] = (byte)(tail2 >> 24);
        } else if (tailLength == 3) {
            // Keeps the top two bytes by masking, re-encodes them into three digits the way Encode
            // does, and compares those digits with the input. If they differ, it adds 65536, which
            // raises the second byte by one and carries into the first.
            start3 = index;
            tail3 = (data[index++] - 33u) * 52200625u + (data[index++] - 33u) * 614125u + (data[index] - 33u) * 7225u;
            if (tail3 != 0u) {
                tail3 &= 4294901760u;
                uint partial = tail3 / 7225u;
                byte third = (byte)(partial % 85u + 33u);
                uint rest = partial / 85u;
                byte second = (byte)(rest % 85u + 33u);
                if ((byte)(rest / 85u + 33u) != data[start3] || second != data[start3 + 1] || third != data[start3 + 2]) {
                    tail3 += 65536u;
                }
            }
            output[writeIndex++] = (byte)(tail3 >> 24);
            output[writeIndex] = (byte)(tail3 >> 16);
        } else if (tailLength == 4) {
            // Same check as the three-digit tail, but keeping three bytes: it masks off the lowest
            // byte, re-encodes to four digits, and adds 256 when they don't match the input.
            start4 = index;
            tail4 = (data[index++] - 33u) * 52200625u + (data[index++] - 33u) * 614125u + (data[index++] - 33u) * 7225u + (data[index] - 33u) * 85u;
            if (tail4 != 0u) {
                tail4 &= 4294967040u;
                uint partial = tail4 / 85u;
                byte fourth = (byte)(partial % 85u + 33u);
                uint rest = partial / 85u;
                byte third = (byte)(rest % 85u + 33u);
                uint top = rest / 85u;
                byte second = (byte)(top % 85u + 33u);
                if ((byte)(top / 85u + 33u) != data[start4] || second != data[start4 + 1] || third != data[start4 + 2] || fourth != data[start4 + 3]) {
                    tail4 += 256u;
                }
            }
            output[writeIndex++] = (byte)(tail4 >> 24);
            output[writeIndex++] = (byte)(tail4 >> 16);
            output[writeIndex] = (byte)(tail4 >> 8);
        }
        return output;
    }
}
/// <summary>
/// File helpers: dated names, create-if-missing with retry, recursive file listing and stream
/// copying.
/// </summary>
internal sealed class FileSystemHelper {
    public FileSystemHelper() {
    }
    /// <summary>
    /// Only builds the DirectoryInfo and creates nothing on disk. The name is basePath followed by
    /// the resource format filled with the local time's year minus 2000, month, day, hour, minute
    /// and second.
    /// </summary>
    public static System.IO.DirectoryInfo CreateDatedDirectory(string basePath) {
        System.DateTime now = System.DateTime.Now;
        return new System.IO.DirectoryInfo(basePath + string.Format(ResourceStrings2.GetString(1197329585), new object[]{now.Year - 2000, now.Month, now.Day, now.Hour, now.Minute, now.Second}));
    }
    /// <summary>
    /// Builds the same name as CreateDatedDirectory for the same time, with the extension appended;
    /// the file itself is not created.
    /// </summary>
    public static System.IO.FileInfo CreateDatedFile(string basePath, string extension) {
        System.DateTime now = System.DateTime.Now;
        return new System.IO.FileInfo(basePath + string.Format(ResourceStrings2.GetString(1197329585), new object[]{now.Year - 2000, now.Month, now.Day, now.Hour, now.Minute, now.Second}) + extension);
    }
    /// <summary>
    /// Retries Create every 50 ms on IOException with no limit, so it blocks until creation
    /// succeeds or the directory exists. Other exceptions propagate.
    /// </summary>
    public static void EnsureDirectory(System.IO.DirectoryInfo directory) {
        while (true) {
            if (directory.Exists) {
                break;
            }
            try {
                directory.Create();
            } catch (System.IO.IOException) {
                System.Threading.Thread.Sleep(50);
                continue;
            }
            break;
        }
    }
    /// <summary>
    /// An existing target is never overwritten. An IOException from the copy, other than a missing
    /// file or folder, is retried every 50 ms with no limit.
    /// </summary>
    public static void EnsureFileCopied(System.IO.FileInfo source, System.IO.FileInfo target) {
        while (true) {
            // Refresh is needed because FileInfo caches Exists. If another writer creates the
            // target between the check and the copy, File.Copy throws IOException, and the next
            // pass sees the file and stops.
            target.Refresh();
            if (target.Exists) {
                break;
            }
            try {
                System.IO.File.Copy(source.FullName, target.FullName);
            } catch (System.IO.FileNotFoundException) {
                throw;
            } catch (System.IO.DirectoryNotFoundException) {
                throw;
            } catch (System.IO.IOException) {
                System.Threading.Thread.Sleep(50);
                continue;
            }
            break;
        }
    }
    /// <summary>
    /// Creates a zero-length file only if none exists, retrying on IOException other than a missing
    /// folder, like the methods above.
    /// </summary>
    public static void EnsureEmptyFile(System.IO.FileInfo file) {
        while (true) {
            if (file.Exists) {
                break;
            }
            try {
                System.IO.File.WriteAllText(file.FullName, string.Empty);
            } catch (System.IO.DirectoryNotFoundException) {
                throw;
            } catch (System.IO.IOException) {
                System.Threading.Thread.Sleep(50);
                continue;
            }
            break;
        }
    }
    /// <summary>
    /// Returns the full paths of matching files in the directory and all its subdirectories,
    /// listing each directory's own files before those of its subdirectories. The pattern filters
    /// only file names, so every subdirectory is searched.
    /// </summary>
    public static System.Collections.Generic.List<string> ListFiles(System.IO.DirectoryInfo directory, string searchPattern) {
        System.Collections.Generic.List<string> files = new System.Collections.Generic.List<string>();
        CollectFiles(directory, searchPattern, files);
        return files;
    }
    private static void CollectFiles(System.IO.DirectoryInfo directory, string searchPattern, System.Collections.Generic.List<string> files) {
        files.AddRange(System.Linq.Enumerable.Select<System.IO.FileInfo, string>(directory.GetFiles(searchPattern), file => file.FullName));
        foreach (System.IO.DirectoryInfo subDirectory in directory.GetDirectories()) {
            CollectFiles(subDirectory, searchPattern, files);
        }
    }
    public static System.Collections.Generic.List<string> ListFiles(System.IO.DirectoryInfo directory) {
        System.Collections.Generic.List<string> files = new System.Collections.Generic.List<string>();
        CollectFiles(directory, files);
        return files;
    }
    /// <summary>
    /// Walks the tree the same way with no pattern, so every file is listed.
    /// </summary>
    private static void CollectFiles(System.IO.DirectoryInfo directory, System.Collections.Generic.List<string> files) {
        files.AddRange(System.Linq.Enumerable.Select<System.IO.FileInfo, string>(directory.GetFiles(), file => file.FullName));
        foreach (System.IO.DirectoryInfo subDirectory in directory.GetDirectories()) {
            CollectFiles(subDirectory, files);
        }
    }
    /// <summary>
    /// Copies from the source's current position until Read returns 0. The target is neither
    /// flushed nor rewound, and neither stream is closed.
    /// </summary>
    public static void CopyStream(System.IO.Stream source, System.IO.Stream target) {
        byte[] buffer = new byte[16534];
        int read;
        while ((read = source.Read(buffer, 0, 16534)) > 0) {
            target.Write(buffer, 0, read);
        }
    }
}
/// <summary>
/// XML names in a single namespace, built from the resource strings.
/// </summary>
internal static class XmlNames21 {
    /// <summary>
    /// Static initializers run in textual order, so this field must stay above the names built from
    /// it. If moved below them, those names would read it before it is set.
    /// </summary>
    public static System.Xml.Linq.XNamespace XmlNamespace = ResourceStrings2.GetString(1197220456);
    public static System.Xml.Linq.XName XmlName01 = XmlNamespace + ResourceStrings2.GetString(1197220439);
    public static System.Xml.Linq.XName XmlName02 = XmlNamespace + ResourceStrings2.GetString(1197220781);
    public static System.Xml.Linq.XName XmlName03 = XmlNamespace + ResourceStrings2.GetString(1197220796);
    public static System.Xml.Linq.XName XmlName04 = XmlNamespace + ResourceStrings2.GetString(1197220738);
    public static System.Xml.Linq.XName XmlName05 = XmlNamespace + ResourceStrings2.GetString(1197220764);
    public static System.Xml.Linq.XName XmlName06 = XmlNamespace + ResourceStrings2.GetString(1197238558);
    public static System.Xml.Linq.XName XmlName07 = XmlNamespace + ResourceStrings2.GetString(1197220843);
    public static System.Xml.Linq.XName XmlName08 = XmlNamespace + ResourceStrings2.GetString(1197220858);
    public static System.Xml.Linq.XName XmlName09 = XmlNamespace + ResourceStrings2.GetString(1197220848);
    public static System.Xml.Linq.XName XmlName10 = XmlNamespace + ResourceStrings2.GetString(1197220801);
    public static System.Xml.Linq.XName XmlName11 = XmlNamespace + ResourceStrings2.GetString(1197220651);
    public static System.Xml.Linq.XName XmlName12 = XmlNamespace + ResourceStrings2.GetString(1197228495);
    public static System.Xml.Linq.XName XmlName13 = XmlNamespace + ResourceStrings2.GetString(1197220645);
    public static System.Xml.Linq.XName XmlName14 = XmlNamespace + ResourceStrings2.GetString(1197220618);
    public static System.Xml.Linq.XName XmlName15 = XmlNamespace + ResourceStrings2.GetString(1197220633);
    public static System.Xml.Linq.XName XmlName16 = XmlNamespace + ResourceStrings2.GetString(1197220714);
    public static System.Xml.Linq.XName XmlName17 = XmlNamespace + ResourceStrings2.GetString(1197242381);
    public static System.Xml.Linq.XName XmlName18 = XmlNamespace + ResourceStrings2.GetString(1197220708);
    public static System.Xml.Linq.XName XmlName19 = XmlNamespace + ResourceStrings2.GetString(1197220724);
    public static System.Xml.Linq.XName XmlName20 = XmlNamespace + ResourceStrings2.GetString(1197231137);
    public static System.Xml.Linq.XName XmlName21 = XmlNamespace + ResourceStrings2.GetString(1197231157);
    public static System.Xml.Linq.XName XmlName22 = XmlNamespace + ResourceStrings2.GetString(1197220675);
    public static System.Xml.Linq.XName XmlName23 = XmlNamespace + ResourceStrings2.GetString(1197220703);
    public static System.Xml.Linq.XName XmlName24 = XmlNamespace + ResourceStrings2.GetString(1197220693);
    public static System.Xml.Linq.XName XmlName25 = XmlNamespace + ResourceStrings2.GetString(1197220027);
    public static System.Xml.Linq.XName XmlName26 = XmlNamespace + ResourceStrings2.GetString(1197438906);
    public static System.Xml.Linq.XName XmlName27 = XmlNamespace + ResourceStrings2.GetString(1197219978);
}
