using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.PowerFx
{
    internal enum StringContentType { PlainText, Html }

    internal enum DateTimeComponents { DateAndTime, DateOnly, TimeOnly }

    internal enum BlobContentType { Unknown, BitmapImage }

    /// <summary>
    /// One GS1 element: an application identifier, its data and whether a control character
    /// follows it. A record of the Gs1Element type, so tables of them feed Gs1Data and barcodes.
    /// </summary>
    internal sealed class Gs1Element : RecordValue
    {
        public Gs1Element(string key, string value, bool ai) : base(FormulaRecordType.Create())
        {
            Key = key;
            Value = value;
            Ai = ai;
        }

        public string Key { get; }
        public string Value { get; }
        public bool Ai { get; }

        private FormulaValue[] FieldValues => new FormulaValue[] { FormulaValue.New(Key), FormulaValue.New(Value), FormulaValue.New(Ai) };

        protected override bool TryGetField(FormulaType fieldType, string fieldName, [NotNullWhen(true)] out FormulaValue result)
        {
            int index = Type.FieldNames.ToList().IndexOf(fieldName);
            result = index < 0 ? null : FieldValues[index];
            return result != null;
        }

        /// <summary>Reads a record with the Gs1Element fields back into an element.</summary>
        public static bool TryConvert(RecordValue record, [NotNullWhen(true)] out Gs1Element element)
        {
            element = record as Gs1Element;
            if (element != null)
                return true;
            if (record == null || !FormulaRecordType.Create().Equals(record.Type))
                return false;
            var names = FormulaRecordType.Create().FieldNames.ToArray();
            if (record.GetField(names[0]) is StringValue key && record.GetField(names[1]) is StringValue value && record.GetField(names[2]) is BooleanValue ai)
                element = new Gs1Element(key.Value, value.Value, ai.Value);
            return element != null;
        }
    }

    /// <summary>A record whose field values are set one by one after it is created; unset fields read as blank.</summary>
    internal sealed class DataRecordValue : RecordValue
    {
        private readonly Dictionary<string, FormulaValue> _fields = new Dictionary<string, FormulaValue>();

        public DataRecordValue(RecordType type) : base(type) { }

        public FormulaValue this[string fieldName]
        {
            get => GetField(fieldName);
            set => _fields[fieldName] = value;
        }

        protected override bool TryGetField(FormulaType fieldType, string fieldName, [NotNullWhen(true)] out FormulaValue result) =>
            _fields.TryGetValue(fieldName, out result);
    }

    /// <summary>A read-only table of rows, filled while it is built.</summary>
    internal sealed class DataTableValue : ReadOnlyRecordTable
    {
        private readonly List<DValue<RecordValue>> _rows = new List<DValue<RecordValue>>();

        public DataTableValue(TableType type) : base(type.ToRecord()) { }

        public DataTableValue(TableType type, IEnumerable<DValue<RecordValue>> rows) : this(type.ToRecord(), rows) { }

        public DataTableValue(RecordType recordType, IEnumerable<DValue<RecordValue>> rows) : base(recordType) { _rows.AddRange(rows); }

        public DataTableValue(TableValue table) : this(table.Type.ToRecord(), table.Rows) { }

        public static DataTableValue Empty() => new DataTableValue(RecordType.Empty(), Enumerable.Empty<DValue<RecordValue>>());

        public override IEnumerable<DValue<RecordValue>> Rows => _rows;

        public void AddRow(DValue<RecordValue> row) => _rows.Add(row);
    }
}

namespace Cyledex.Toolkit.PowerFx.Functions
{
    /// <summary>The names under which the custom functions are called in formulas.</summary>
    internal static class Functions
    {
        public const string Gs1Element = nameof(Gs1Element);
        public const string Gs1Data = nameof(Gs1Data);
        public const string DownloadFile = nameof(DownloadFile);
        public const string DownloadText = nameof(DownloadText);
        public const string Base64ToString = nameof(Base64ToString);
        public const string StringToBase64 = nameof(StringToBase64);
        public const string Base64ToBinary = nameof(Base64ToBinary);
        public const string BinaryToBase64 = nameof(BinaryToBase64);
    }
}
