// Stand-in for Microsoft.PowerFx (not served): formula values (Microsoft.PowerFx.Types), expression errors and values read from JSON.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.PowerFx
{
    public enum ErrorKind { None = 0, Sync = 1, MissingRequired = 2, CreatePermission = 3, EditPermission = 4, DeletePermission = 5, Conflict = 6, NotFound = 7, ConstraintViolated = 8, GeneratedValue = 9, ReadOnlyValue = 10, Validation = 11, Unknown = 12, Div0 = 13, BadLanguageCode = 14, BadRegex = 15, InvalidFunctionUsage = 16, FileNotFound = 17, AnalysisError = 18, ReadPermission = 19, NotSupported = 20, InsufficientMemory = 21, QuotaExceeded = 22, Network = 23, Numeric = 24, InvalidArgument = 25, Internal = 26, NotApplicable = 27, Timeout = 28, ServiceUnavailable = 29, Custom = 1000 }

    public enum ErrorSeverity { _Min = 0, Verbose = 0, Suggestion = 1, Warning = 2, Moderate = 3, Severe = 4, Critical = 5, _Max = 5 }

    public class ExpressionError
    {
        public string Message { get; set; }
        public Syntax.Span Span { get; set; }
        public ErrorKind Kind { get; set; }
        public ErrorSeverity Severity { get; set; } = ErrorSeverity.Severe;
        public bool IsWarning => Severity < ErrorSeverity.Severe;
        public override string ToString() => Span == null ? $"Error: {Message}" : $"Error {Span.Min}-{Span.Lim}: {Message}";
    }
}

namespace Microsoft.PowerFx.Types
{
    public abstract class FormulaValue
    {
        protected FormulaValue(FormulaType type) { Type = type; }
        public FormulaType Type { get; }
        public abstract object ToObject();
        /// <summary>The value written as a Power Fx literal.</summary>
        public virtual string ToExpression() => throw new NotSupportedException($"{GetType().Name} has no literal form.");

        public static StringValue New(string value) => new StringValue(value);
        public static NumberValue New(double value) => new NumberValue(value);
        public static DecimalValue New(decimal value) => new DecimalValue(value);
        public static DecimalValue New(int value) => new DecimalValue(value);
        public static DecimalValue New(long value) => new DecimalValue(value);
        public static BooleanValue New(bool value) => new BooleanValue(value);
        public static DateTimeValue New(DateTime value) => new DateTimeValue(value);
        public static TimeValue New(TimeSpan value) => new TimeValue(value);
        public static GuidValue New(Guid value) => new GuidValue(value);
        public static DateValue NewDateOnly(DateTime value) => new DateValue(value.Date);
        public static BlankValue NewBlank(FormulaType type = null) => new BlankValue(type ?? FormulaType.Blank);
        public static BlobValue NewBlob(byte[] bytes) => new BlobValue(bytes);
        public static ErrorValue NewError(ExpressionError error) => new ErrorValue(error);
        public static ErrorValue NewError(ExpressionError error, FormulaType type) => new ErrorValue(error, type);
        public static TableValue NewTable(RecordType recordType, params RecordValue[] records) => new InMemoryTableValue(recordType, records);
        public static TableValue NewTable(RecordType recordType, IEnumerable<RecordValue> records) => new InMemoryTableValue(recordType, records);
        public static RecordValue NewRecordFromFields(params NamedValue[] fields) => NewRecordFromFields((IEnumerable<NamedValue>)fields);

        public static RecordValue NewRecordFromFields(IEnumerable<NamedValue> fields)
        {
            var list = fields.ToList();
            var type = new RecordType();
            foreach (var field in list)
                type = type.Add(field.Name, field.Value.Type);
            return new InMemoryRecordValue(type, list);
        }

        public override string ToString() => $"{ToObject()}";
    }

    public abstract class PrimitiveValue<T> : FormulaValue
    {
        protected PrimitiveValue(FormulaType type, T value) : base(type) { Value = value; }
        public T Value { get; }
        public override object ToObject() => Value;
        public override bool Equals(object obj) => obj is PrimitiveValue<T> p && EqualityComparer<T>.Default.Equals(Value, p.Value);
        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
    }

    public sealed class StringValue : PrimitiveValue<string>
    {
        internal StringValue(string value) : base(FormulaType.String, value) { }
        public override string ToExpression() => "\"" + Value.Replace("\"", "\"\"") + "\"";
    }

    public sealed class NumberValue : PrimitiveValue<double>
    {
        internal NumberValue(double value) : base(FormulaType.Number, value) { }
        public override string ToExpression() => Value.ToString("R", CultureInfo.InvariantCulture);
    }

    public sealed class DecimalValue : PrimitiveValue<decimal>
    {
        internal DecimalValue(decimal value) : base(FormulaType.Decimal, value) { }
        public override string ToExpression() => Value.ToString(CultureInfo.InvariantCulture);
    }

    public sealed class BooleanValue : PrimitiveValue<bool>
    {
        internal BooleanValue(bool value) : base(FormulaType.Boolean, value) { }
        public override string ToExpression() => Value ? "true" : "false";
    }

    public sealed class GuidValue : PrimitiveValue<Guid>
    {
        internal GuidValue(Guid value) : base(FormulaType.Guid, value) { }
        public override string ToExpression() => $"GUID(\"{Value}\")";
    }

    public sealed class ColorValue : PrimitiveValue<System.Drawing.Color>
    {
        internal ColorValue(System.Drawing.Color value) : base(FormulaType.Color, value) { }
    }

    public sealed class TimeValue : PrimitiveValue<TimeSpan>
    {
        internal TimeValue(TimeSpan value) : base(FormulaType.Time, value) { }
        public override string ToExpression() => $"Time({(int)Value.TotalHours},{Value.Minutes},{Value.Seconds},{Value.Milliseconds})";
    }

    public sealed class DateValue : PrimitiveValue<DateTime>
    {
        internal DateValue(DateTime value) : base(FormulaType.Date, value) { }
        public DateTime GetConvertedValue(TimeZoneInfo timeZone) => Value;
        public override string ToExpression() => $"Date({Value.Year},{Value.Month},{Value.Day})";
    }

    public sealed class DateTimeValue : PrimitiveValue<DateTime>
    {
        internal DateTimeValue(DateTime value) : base(FormulaType.DateTime, value) { }
        public DateTime GetConvertedValue(TimeZoneInfo timeZone) =>
            Value.Kind == DateTimeKind.Unspecified || timeZone == null ? Value : TimeZoneInfo.ConvertTime(Value, timeZone);
        public override string ToExpression() => $"DateTime({Value.Year},{Value.Month},{Value.Day},{Value.Hour},{Value.Minute},{Value.Second},{Value.Millisecond})";
    }

    public sealed class BlankValue : FormulaValue
    {
        internal BlankValue(FormulaType type) : base(type) { }
        public override object ToObject() => null;
        public override string ToExpression() => "Blank()";
    }

    public sealed class BlobValue : FormulaValue
    {
        private readonly byte[] _bytes;
        internal BlobValue(byte[] bytes) : base(FormulaType.Blob) { _bytes = bytes; }
        public override object ToObject() => _bytes;
        public Task<byte[]> GetAsByteArrayAsync(CancellationToken token) => Task.FromResult(_bytes);
        public Task<string> GetAsBase64Async(CancellationToken token) => Task.FromResult(Convert.ToBase64String(_bytes));
    }

    public sealed class ErrorValue : FormulaValue
    {
        internal ErrorValue(ExpressionError error, FormulaType type = null) : base(type ?? FormulaType.Blank) { Errors = new List<ExpressionError> { error }; }
        public IReadOnlyList<ExpressionError> Errors { get; }
        public override object ToObject() => null;
        public override string ToString() => string.Join("; ", Errors.Select(e => e.Message));
    }

    public sealed class UntypedObjectValue : FormulaValue
    {
        private UntypedObjectValue() : base(FormulaType.UntypedObject) { }
        public override object ToObject() => null;
    }

    public sealed class OptionSetValue : FormulaValue
    {
        internal OptionSetValue(string option, OptionSetValueType type) : base(type) { Option = option; }
        public string Option { get; }
        public string DisplayName => Option;
        public new OptionSetValueType Type => (OptionSetValueType)base.Type;
        public override object ToObject() => Option;
        public override string ToExpression() => $"{Type.OptionSetName}.{Option}";
        public override bool Equals(object obj) => obj is OptionSetValue o && o.Option == Option && o.Type.OptionSetName == Type.OptionSetName;
        public override int GetHashCode() => Option.GetHashCode();
    }

    public sealed class NamedValue
    {
        public NamedValue(string name, FormulaValue value) { Name = name; Value = value; }
        public string Name { get; }
        public FormulaValue Value { get; }
    }

    /// <summary>A row of a table: a record, a blank or an error.</summary>
    public sealed class DValue<T> where T : FormulaValue
    {
        private DValue(T value, BlankValue blank, ErrorValue error) { Value = value; Blank = blank; Error = error; }
        public T Value { get; }
        public BlankValue Blank { get; }
        public ErrorValue Error { get; }
        public bool IsValue => Value != null;
        public bool IsBlank => Blank != null;
        public bool IsError => Error != null;
        public FormulaValue ToFormulaValue() => (FormulaValue)Value ?? (FormulaValue)Blank ?? Error;
        public static DValue<T> Of(T value) => new DValue<T>(value, null, null);
        public static DValue<T> Of(BlankValue blank) => new DValue<T>(null, blank, null);
        public static DValue<T> Of(ErrorValue error) => new DValue<T>(null, null, error);
    }

    public abstract class RecordValue : FormulaValue
    {
        protected RecordValue(RecordType type) : base(type) { }
        public new RecordType Type => (RecordType)base.Type;
        public static RecordValue Empty() => new InMemoryRecordValue(RecordType.Empty(), Enumerable.Empty<NamedValue>());

        public IEnumerable<NamedValue> Fields => Type.FieldNames.Select(name => new NamedValue(name, GetField(name)));

        /// <summary>A field's value; blank when the record does not hold it.</summary>
        public FormulaValue GetField(string name)
        {
            if (!Type.TryGetFieldType(name, out var type))
                type = FormulaType.Blank;
            return TryGetField(type, name, out var result) ? result : NewBlank(type);
        }

        protected abstract bool TryGetField(FormulaType fieldType, string fieldName, out FormulaValue result);
        public override object ToObject() => Fields.ToDictionary(f => f.Name, f => f.Value.ToObject());

        public override string ToExpression() =>
            "{" + string.Join(",", Fields.Select(f => f.Name + ":" + f.Value.ToExpression())) + "}";
    }

    internal sealed class InMemoryRecordValue : RecordValue
    {
        private readonly Dictionary<string, FormulaValue> _fields;
        public InMemoryRecordValue(RecordType type, IEnumerable<NamedValue> fields) : base(type) { _fields = fields.ToDictionary(f => f.Name, f => f.Value); }
        protected override bool TryGetField(FormulaType fieldType, string fieldName, out FormulaValue result) => _fields.TryGetValue(fieldName, out result);
    }

    public abstract class TableValue : FormulaValue
    {
        protected TableValue(RecordType recordType) : base(recordType.ToTable()) { }
        public new TableType Type => (TableType)base.Type;
        public abstract IEnumerable<DValue<RecordValue>> Rows { get; }
        public int Count() => Rows.Count();
        public override object ToObject() => Rows.Select(r => r.ToFormulaValue().ToObject()).ToArray();

        public override string ToExpression() =>
            "Table(" + string.Join(",", Rows.Select(r => r.ToFormulaValue().ToExpression())) + ")";

        public virtual Task<DValue<RecordValue>> AppendAsync(RecordValue record, CancellationToken cancel) => throw new NotSupportedException();
        public virtual Task<DValue<BooleanValue>> ClearAsync(CancellationToken cancel) => throw new NotSupportedException();
        public virtual Task<DValue<BooleanValue>> RemoveAsync(IEnumerable<FormulaValue> recordsToRemove, bool all, CancellationToken cancel) => throw new NotSupportedException();
        protected virtual Task<DValue<RecordValue>> PatchCoreAsync(RecordValue baseRecord, RecordValue changeRecord, CancellationToken cancel) => throw new NotSupportedException();
    }

    internal sealed class InMemoryTableValue : TableValue
    {
        private readonly List<DValue<RecordValue>> _rows;
        public InMemoryTableValue(RecordType recordType, IEnumerable<RecordValue> records) : base(recordType) { _rows = records.Select(r => DValue<RecordValue>.Of(r)).ToList(); }
        public override IEnumerable<DValue<RecordValue>> Rows => _rows;
    }
}

namespace Microsoft.PowerFx.Types
{
    using System.Text.Json;

    /// <summary>Formula values from JSON: an object becomes a record, an array a table, the rest primitive values.</summary>
    public static class FormulaValueJSON
    {
        public static FormulaValue FromJson(string jsonString)
        {
            using (var document = JsonDocument.Parse(jsonString))
                return FromJson(document.RootElement);
        }

        private static FormulaValue FromJson(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    return FormulaValue.NewRecordFromFields(element.EnumerateObject().Select(p => new NamedValue(p.Name, FromJson(p.Value))).ToList());
                case JsonValueKind.Array:
                    var records = element.EnumerateArray().Select(FromJson)
                        .Select(v => v as RecordValue ?? FormulaValue.NewRecordFromFields(new NamedValue("Value", v))).ToList();
                    return FormulaValue.NewTable(records.FirstOrDefault()?.Type ?? RecordType.Empty(), records);
                case JsonValueKind.String:
                    return FormulaValue.New(element.GetString());
                case JsonValueKind.Number:
                    return FormulaValue.New(element.GetDouble());
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return FormulaValue.New(element.GetBoolean());
                default:
                    return FormulaValue.NewBlank();
            }
        }
    }
}
