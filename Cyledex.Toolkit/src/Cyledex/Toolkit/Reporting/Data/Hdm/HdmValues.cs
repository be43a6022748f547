using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Data.Hdm
{
    /// <summary>A value of the hierarchical data model; a null IValue stands for a missing value.</summary>
    [ComVisible(true)]
    public interface IValue
    {
        IType Type { get; }
    }

    public interface IPrimitiveValue : IValue { }

    public abstract class PrimitiveValue<T> : IPrimitiveValue
    {
        protected PrimitiveValue(T value) { Value = value; }
        public T Value { get; }
        public abstract IType Type { get; }
        public override string ToString() => Convert.ToString(Value);
    }

    public sealed class StringValue : PrimitiveValue<string> { public StringValue(string value) : base(value) { } public override IType Type => StringType.Instance; }
    public sealed class DecimalValue : PrimitiveValue<decimal> { public DecimalValue(decimal value) : base(value) { } public override IType Type => DecimalType.Instance; }
    public sealed class BooleanValue : PrimitiveValue<bool> { public BooleanValue(bool value) : base(value) { } public override IType Type => BooleanType.Instance; }
    public sealed class DateTimeValue : PrimitiveValue<DateTime> { public DateTimeValue(DateTime value) : base(value) { } public override IType Type => DateTimeType.Instance; }
    public sealed class DurationValue : PrimitiveValue<TimeSpan> { public DurationValue(TimeSpan value) : base(value) { } public override IType Type => DurationType.Instance; }
    public sealed class BinaryValue : PrimitiveValue<byte[]> { public BinaryValue(byte[] value) : base(value) { } public override IType Type => BinaryType.Instance; }

    [ComVisible(true)]
    public sealed class EnumValue : IValue
    {
        public EnumValue(EnumType type, string name, EnumValueOptions options = null) { Type = type; Name = name; Options = options; }
        public EnumType Type { get; }
        IType IValue.Type => Type;
        public string Name { get; }
        public EnumValueOptions Options { get; }
        public override string ToString() => Name;
    }

    /// <summary>A field's slot in a record; Value is null when the field holds no value.</summary>
    public readonly struct FieldValue
    {
        public FieldValue(IValue value) { Value = value; }
        public IValue Value { get; }
    }

    [ComVisible(true)]
    public sealed class Record : IValue
    {
        private readonly Dictionary<Field, IValue> _values = new Dictionary<Field, IValue>();

        public Record(RecordType type) { Type = type; }
        public RecordType Type { get; }
        IType IValue.Type => Type;

        public IValue this[Field field]
        {
            get => _values.TryGetValue(field, out var value) ? value : null;
            set
            {
                if (!Type.TryGetField(field.Name, out var own) || own != field)
                    throw new ArgumentException($"Field '{field.Name}' is not a field of '{Type.Name}'.", nameof(field));
                _values[field] = value;
            }
        }

        public FieldValue GetFieldValue(string fieldName) => new FieldValue(this[Type[fieldName]]);
    }

    [ComVisible(true)]
    public sealed class Collection : IValue, IEnumerable<IValue>
    {
        private readonly List<IValue> _items = new List<IValue>();

        public Collection(CollectionType type) { Type = type; }
        public CollectionType Type { get; }
        IType IValue.Type => Type;
        public void Add(IValue item) => _items.Add(item);
        public IEnumerator<IValue> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
