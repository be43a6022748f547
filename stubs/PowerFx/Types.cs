// Stand-in for Microsoft.PowerFx (not served): the formula types (Microsoft.PowerFx.Types), DName and the
// internal DKind/DType the editor reads. Only the members the toolkit and its add-ins call.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.PowerFx.Core.Types;
using Microsoft.PowerFx.Core.Utils;

namespace Microsoft.PowerFx.Core.Utils
{
    public readonly struct DName : IEquatable<DName>
    {
        public DName(string value) { Value = value ?? throw new ArgumentNullException(nameof(value)); }
        public string Value { get; }
        public static implicit operator string(DName name) => name.Value;
        public bool Equals(DName other) => Value == other.Value;
        public override bool Equals(object obj) => obj is DName n && Equals(n);
        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
        public override string ToString() => Value;
    }
}

namespace Microsoft.PowerFx.Core.Types
{
    public enum DKind
    {
        Error, Boolean, Number, Decimal, String, Hyperlink, DateTime, Date, Time, Image, PenImage, Media, Color,
        Blob, Record, Table, Enum, Unknown, Guid, OptionSet, OptionSetValue, View, ViewValue, Control, DataEntity,
        Metadata, Attachment, File, LazyRecord, LazyTable, NamedValue, UntypedObject, Polymorphic, DateTimeNoTimeZone,
        ObjNull, AppInfo, TimeZoneInfo, Void, Currency,
    }

    public sealed class DType
    {
        public DType(DKind kind) { Kind = kind; }
        public DKind Kind { get; }
        public bool IsRecord => Kind == DKind.Record;
        public bool IsRecordNonObjNull => Kind == DKind.Record;
        public bool IsEnum => Kind == DKind.Enum;
        public bool IsPrimitive => Kind is DKind.Boolean or DKind.Number or DKind.Decimal or DKind.String or DKind.Hyperlink or DKind.DateTime
            or DKind.Date or DKind.Time or DKind.Image or DKind.PenImage or DKind.Media or DKind.Color or DKind.Blob or DKind.Currency
            or DKind.Guid or DKind.DateTimeNoTimeZone;
        public override string ToString() => Kind.ToString();
    }
}

namespace Microsoft.PowerFx.Types
{
    public abstract class FormulaType
    {
        public static readonly FormulaType Blank = new BlankType();
        public static readonly FormulaType Boolean = new BooleanType();
        public static readonly FormulaType Number = new NumberType();
        public static readonly FormulaType Decimal = new DecimalType();
        public static readonly FormulaType String = new StringType();
        public static readonly FormulaType Hyperlink = new HyperlinkType();
        public static readonly FormulaType Time = new TimeType();
        public static readonly FormulaType Date = new DateType();
        public static readonly FormulaType DateTime = new DateTimeType();
        public static readonly FormulaType DateTimeNoTimeZone = new DateTimeNoTimeZoneType();
        public static readonly FormulaType Color = new ColorType();
        public static readonly FormulaType Guid = new GuidType();
        public static readonly FormulaType Blob = new BlobType();
        public static readonly FormulaType UntypedObject = new UntypedObjectType();
        public static readonly FormulaType Unknown = new UnknownType();
        /// <summary>Stands for any option-set value: equal to every <see cref="OptionSetValueType"/>.</summary>
        public static readonly FormulaType OptionSetValue = new OptionSetValueType(new DName("OptionSetValue"), null);

        internal abstract DKind Kind { get; }
        public DType _type => new DType(Kind);
        public override bool Equals(object other) => other is FormulaType t && t.GetType() == GetType();
        public override int GetHashCode() => GetType().GetHashCode();
        public override string ToString() => GetType().Name;
    }

    public sealed class BlankType : FormulaType { internal override DKind Kind => DKind.ObjNull; }
    public sealed class BooleanType : FormulaType { internal override DKind Kind => DKind.Boolean; }
    public sealed class NumberType : FormulaType { internal override DKind Kind => DKind.Number; }
    public sealed class DecimalType : FormulaType { internal override DKind Kind => DKind.Decimal; }
    public sealed class StringType : FormulaType { internal override DKind Kind => DKind.String; }
    public sealed class HyperlinkType : FormulaType { internal override DKind Kind => DKind.Hyperlink; }
    public sealed class TimeType : FormulaType { internal override DKind Kind => DKind.Time; }
    public sealed class DateType : FormulaType { internal override DKind Kind => DKind.Date; }
    public sealed class DateTimeType : FormulaType { internal override DKind Kind => DKind.DateTime; }
    public sealed class DateTimeNoTimeZoneType : FormulaType { internal override DKind Kind => DKind.DateTimeNoTimeZone; }
    public sealed class ColorType : FormulaType { internal override DKind Kind => DKind.Color; }
    public sealed class GuidType : FormulaType { internal override DKind Kind => DKind.Guid; }
    public sealed class BlobType : FormulaType { internal override DKind Kind => DKind.Blob; }
    public sealed class UntypedObjectType : FormulaType { internal override DKind Kind => DKind.UntypedObject; }
    public sealed class UnknownType : FormulaType { internal override DKind Kind => DKind.Unknown; }

    public sealed class OptionSetValueType : FormulaType
    {
        private readonly OptionSet _optionSet;
        internal OptionSetValueType(DName optionSetName, OptionSet optionSet) { OptionSetName = optionSetName; _optionSet = optionSet; }
        internal override DKind Kind => DKind.OptionSetValue;
        public DName OptionSetName { get; }

        public bool TryGetValue(DName logicalName, out OptionSetValue value)
        {
            value = null;
            if (_optionSet == null || !_optionSet.Options.ContainsKey(logicalName))
                return false;
            value = new OptionSetValue(logicalName.Value, this);
            return true;
        }

        public bool TryGetValue(string logicalName, out OptionSetValue value) => TryGetValue(new DName(logicalName), out value);

        // The generic option-set type matches every option set.
        public override bool Equals(object other) => other is OptionSetValueType t && (_optionSet == null || t._optionSet == null || t.OptionSetName == OptionSetName);
        public override int GetHashCode() => typeof(OptionSetValueType).GetHashCode();
    }

    public abstract class AggregateType : FormulaType
    {
        public abstract IEnumerable<string> FieldNames { get; }
        public virtual string UserVisibleTypeName => null;
        public abstract bool TryGetFieldType(string name, out FormulaType type);

        public FormulaType GetFieldType(string fieldName) =>
            TryGetFieldType(fieldName, out var type) ? type : throw new InvalidOperationException($"No field {fieldName}");

        public override bool Equals(object other) =>
            other is AggregateType t && t.GetType() == GetType() && t.FieldNames.OrderBy(n => n).SequenceEqual(FieldNames.OrderBy(n => n))
            && FieldNames.All(n => Equals(GetFieldType(n), t.GetFieldType(n)));
        public override int GetHashCode() => GetType().GetHashCode();
    }

    /// <summary>A record type: either a known set of fields or a derived (lazy) type overriding the field lookups.</summary>
    public class RecordType : AggregateType
    {
        private readonly List<NamedFormulaType> _fields = new List<NamedFormulaType>();

        public RecordType() { }

        internal override DKind Kind => DKind.Record;
        public static RecordType Empty() => new RecordType();
        public override IEnumerable<string> FieldNames => _fields.Select(f => f.Name);

        public override bool TryGetFieldType(string name, out FormulaType type)
        {
            type = _fields.FirstOrDefault(f => f.Name == name)?.Type;
            return type != null;
        }

        public RecordType Add(string logicalName, FormulaType type)
        {
            var result = new RecordType();
            result._fields.AddRange(_fields);
            result._fields.Add(new NamedFormulaType(logicalName, type));
            return result;
        }

        public RecordType Add(NamedFormulaType field) => Add(field.Name, field.Type);
        public TableType ToTable() => new TableType(this);
    }

    public class TableType : AggregateType
    {
        private readonly RecordType _recordType;
        internal TableType(RecordType recordType) { _recordType = recordType; }
        internal override DKind Kind => DKind.Table;
        public static TableType Empty() => new TableType(RecordType.Empty());
        public override IEnumerable<string> FieldNames => _recordType.FieldNames;
        public override string UserVisibleTypeName => _recordType.UserVisibleTypeName;
        public override bool TryGetFieldType(string name, out FormulaType type) => _recordType.TryGetFieldType(name, out type);
        public RecordType ToRecord() => _recordType;
        public override bool Equals(object other) => other is TableType t && Equals(_recordType, t._recordType);
        public override int GetHashCode() => _recordType.GetHashCode();
    }

    public sealed class NamedFormulaType
    {
        public NamedFormulaType(string name, FormulaType type) { Name = name; Type = type; }
        public string Name { get; }
        public FormulaType Type { get; }
    }
}
