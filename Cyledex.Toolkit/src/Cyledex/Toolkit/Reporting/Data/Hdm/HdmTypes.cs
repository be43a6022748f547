using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Data.Hdm
{
    /// <summary>A type of the hierarchical data model: primitive, enum, record or collection.</summary>
    [ComVisible(true)]
    public interface IType
    {
        string Name { get; }
    }

    /// <summary>Primitive types are singletons and are named by their kind; the schema refers to them by name.</summary>
    [ComVisible(true)]
    public abstract class PrimitiveType : IType
    {
        public abstract string Name { get; }
        public override string ToString() => Name;
    }

    public sealed class StringType : PrimitiveType { public static readonly StringType Instance = new StringType(); private StringType() { } public override string Name => "String"; }
    public sealed class DecimalType : PrimitiveType { public static readonly DecimalType Instance = new DecimalType(); private DecimalType() { } public override string Name => "Decimal"; }
    public sealed class BooleanType : PrimitiveType { public static readonly BooleanType Instance = new BooleanType(); private BooleanType() { } public override string Name => "Boolean"; }
    public sealed class DateTimeType : PrimitiveType { public static readonly DateTimeType Instance = new DateTimeType(); private DateTimeType() { } public override string Name => "DateTime"; }
    public sealed class DurationType : PrimitiveType { public static readonly DurationType Instance = new DurationType(); private DurationType() { } public override string Name => "Duration"; }
    public sealed class BinaryType : PrimitiveType { public static readonly BinaryType Instance = new BinaryType(); private BinaryType() { } public override string Name => "Binary"; }

    [ComVisible(true)]
    public sealed class CollectionType : IType
    {
        public CollectionType(IType collectionItemType) { CollectionItemType = collectionItemType; }
        public IType CollectionItemType { get; }
        public string Name => CollectionItemType.Name + "[]";
        public override string ToString() => Name;
    }

    [ComVisible(true)]
    public sealed class Field
    {
        public Field(string name, IType type, FieldMetadata metadata = null) { Name = name; Type = type; Metadata = metadata; }
        public string Name { get; }
        public IType Type { get; }
        public FieldMetadata Metadata { get; }
    }

    [ComVisible(true)]
    public class EnumTypeOptions { public string LabelCode { get; set; } }

    [ComVisible(true)]
    public class EnumValueOptions { public string LabelCode { get; set; } }

    public enum StringContentType { None, PlainText, Html }

    public enum DateTimeComponents { _None, DateAndTime, DateOnly, TimeOnly }

    public enum BinaryContentType { None, Unknown, BitmapImage }

    [ComVisible(true)]
    public abstract class FieldMetadata
    {
        public string LabelCode { get; set; }
        public string DisplayName { get; set; }
    }

    public sealed class DecimalFieldMetadata : FieldMetadata { public int? Precision { get; set; } }
    public sealed class StringFieldMetadata : FieldMetadata { public StringContentType ContentType { get; set; } }
    public sealed class DateTimeFieldMetadata : FieldMetadata { public DateTimeComponents DateTimeComponents { get; set; } }
    public sealed class DurationFieldMetadata : FieldMetadata { }
    public sealed class BooleanFieldMetadata : FieldMetadata { }
    public sealed class BinaryFieldMetadata : FieldMetadata { public BinaryContentType ContentType { get; set; } }
    public sealed class EnumFieldMetadata : FieldMetadata { }
    public sealed class CollectionFieldMetadata : FieldMetadata { }
}
