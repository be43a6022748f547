using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Cyledex
{
    /// <summary>An enum value that the code has no case for.</summary>
    public class InvalidValueException<T> : Exception
    {
        public InvalidValueException(T value) : base($"The value '{value}' of {typeof(T).Name} is not valid here.") { Value = value; }
        public T Value { get; }
    }

    /// <summary>A value whose runtime type is not the <typeparamref name="T"/> the code expects.</summary>
    public class ValueOfUnexpectedTypeException<T> : Exception
    {
        public ValueOfUnexpectedTypeException(object value) : base($"Expected a value of type {typeof(T).Name}, but got {value?.GetType().Name ?? "null"}.") { }
    }

    /// <summary>A value whose runtime type the code does not handle.</summary>
    public class ValueOfUnsupportedTypeException : Exception
    {
        public ValueOfUnsupportedTypeException(object value) : base($"A value of type {value?.GetType().Name ?? "null"} is not supported.") { }
    }
}

namespace Cyledex.Xml
{
    /// <summary>
    /// Maps the values of an enum to their XML strings and back; a subclass gives the string of
    /// each value. One shared instance per serializer type.
    /// </summary>
    public abstract class EnumSerialization<TSer, TEnum> where TSer : EnumSerialization<TSer, TEnum>, new() where TEnum : struct
    {
        public static TSer Instance { get; } = new TSer();

        protected abstract string Map(TEnum value);

        public string GetString(TEnum value) => Map(value);

        /// <summary>The value whose string is <paramref name="text"/>; null when none is.</summary>
        public TEnum? GetValue(string text)
        {
            foreach (TEnum value in Enum.GetValues(typeof(TEnum)))
            {
                string mapped;
                try { mapped = Map(value); }
                catch (InvalidValueException<TEnum>) { continue; }
                if (mapped == text)
                    return value;
            }
            return null;
        }
    }
}

/// <summary>A read-only list over an array.</summary>
internal sealed class ReadOnlyList<T> : IReadOnlyList<T>
{
    private readonly T[] _items;
    public ReadOnlyList(T[] items) { _items = items; }
    public T this[int index] => _items[index];
    public int Count => _items.Length;
    public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)_items).GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

/// <summary>What kind of value a binding result is shown as (used by ResultType in LayoutContracts.cs and by the XPath result types).</summary>
internal enum ResultStyle
{
    Unknown,
    String,
    Number,
    Boolean,
    DateTime,
}

/// <summary>Read-only snapshots of sequences.</summary>
internal static class ReadOnlyCollectionExtensions
{
    /// <summary>A read-only list of the items, copied now.</summary>
    public static System.Collections.ObjectModel.ReadOnlyCollection<T> ToReadOnlyCollection<T>(this System.Collections.Generic.IEnumerable<T> items)
    {
        return new System.Collections.Generic.List<T>(items).AsReadOnly();
    }
}

/// <summary>
/// XML names the toolkit and its add-ins read and write: the template model data (md), the XML
/// Schema (xs), the hierarchical data model (hdm) and the XML data sources of packages (Model).
/// In the global namespace: the Excel, Office and Word add-in implementations use it without importing a namespace.
/// </summary>
internal static class XN
{
    /// <summary>The template model data (version 2) kept in the documents' custom XML parts.</summary>
    internal static class md
    {
        public static readonly XNamespace NS = Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Serialization.V2.SerializationV2Names.ModelDataNames.NS;
    }

    /// <summary>The XML Schema vocabulary (the names of Cyledex.Xml.Names.SchemaNames.XmlSchema2).</summary>
    internal static class xs
    {
        public static readonly XNamespace NS = Cyledex.Xml.Names.SchemaNames.XmlSchema2.SchemaNamespace;
        public static readonly XName Schema = Cyledex.Xml.Names.SchemaNames.XmlSchema2.Schema;
        public static readonly XName Import = Cyledex.Xml.Names.SchemaNames.XmlSchema2.Import;
        public static readonly XName Element = Cyledex.Xml.Names.SchemaNames.XmlSchema2.Element;
        public static readonly XName Attribute = Cyledex.Xml.Names.SchemaNames.XmlSchema2.Attribute;
        public static readonly XName ComplexType = Cyledex.Xml.Names.SchemaNames.XmlSchema2.ComplexType;
        public static readonly XName SimpleType = Cyledex.Xml.Names.SchemaNames.XmlSchema2.SimpleType;
        public static readonly XName All = Cyledex.Xml.Names.SchemaNames.XmlSchema2.All;
        public static readonly XName Choice = Cyledex.Xml.Names.SchemaNames.XmlSchema2.Choice;
        public static readonly XName Restriction = Cyledex.Xml.Names.SchemaNames.XmlSchema2.Restriction;
        public static readonly XName Enumeration = Cyledex.Xml.Names.SchemaNames.XmlSchema2.Enumeration;
        public static readonly XName Union = Cyledex.Xml.Names.SchemaNames.XmlSchema2.Union;
        public static readonly XName Length = Cyledex.Xml.Names.SchemaNames.XmlSchema2.Length;
        public static readonly XName _Name = Cyledex.Xml.Names.SchemaNames.XmlSchema2._Name;
        public static readonly XName _Type = Cyledex.Xml.Names.SchemaNames.XmlSchema2._Type;
        public static readonly XName _Ref = Cyledex.Xml.Names.SchemaNames.XmlSchema2._Ref;
        public static readonly XName _Use = Cyledex.Xml.Names.SchemaNames.XmlSchema2._Use;
        public static readonly XName _Base = Cyledex.Xml.Names.SchemaNames.XmlSchema2._Base;
        public static readonly XName _Value = Cyledex.Xml.Names.SchemaNames.XmlSchema2._Value;
        public static readonly XName _Namespace = Cyledex.Xml.Names.SchemaNames.XmlSchema2._Namespace;
        public static readonly XName _TargetNamespace = Cyledex.Xml.Names.SchemaNames.XmlSchema2._TargetNamespace;
        public static readonly XName _MinOccurs = Cyledex.Xml.Names.SchemaNames.XmlSchema2._MinOccurs;
        public static readonly XName _MaxOccurs = Cyledex.Xml.Names.SchemaNames.XmlSchema2._MaxOccurs;
        public static readonly XName _MemberTypes = Cyledex.Xml.Names.SchemaNames.XmlSchema2._MemberTypes;
    }

    /// <summary>XML names of the XML schema and data of a data source of a package.</summary>
    internal static class Model
    {
        public static readonly XNamespace NS = "http://schemas.cyledex.com/toolkit/xml-data-source";
        public static readonly XName Types = NS + "Types";
        public static readonly XName Dataset = NS + "Dataset";
    }

    internal static class hdm
    {
        public static readonly XNamespace NS = "http://schemas.cyledex.com/toolkit/hdm";
        public static readonly XName Schema = NS + "Schema";
        public static readonly XName Data = NS + "Data";
        public static readonly XName Value = NS + "Value";
        public static readonly XName Collection = NS + "Collection";
        public static readonly XName EnumType = NS + "EnumType";
        public static readonly XName EnumValue = NS + "EnumValue";
        public static readonly XName RecordType = NS + "RecordType";
        public static readonly XName CollectionType = NS + "CollectionType";
        public static readonly XName Field = NS + "Field";
        public static readonly XName _Id = "id";
        public static readonly XName _Name = "name";
        public static readonly XName _XmlName = "xmlName";
        public static readonly XName _TypeId = "typeId";
        public static readonly XName _ItemTypeRefId = "itemTypeRefId";
        public static readonly XName _RootValueTypeRefId = "rootValueTypeRefId";
        public static readonly XName _LabelCode = "labelCode";
        public static readonly XName _DisplayName = "displayName";
        public static readonly XName _DecimalPrecision = "decimalPrecision";
        public static readonly XName _StringContentType = "stringContentType";
        public static readonly XName _DateTimeComponents = "dateTimeComponents";
        public static readonly XName _BinaryContentType = "binaryContentType";
        public static readonly XName _IsNull = NS + "isNull";
        public static readonly XName _ValueId = NS + "valueId";
        public static readonly XName _RefValueId = NS + "refValueId";
    }
}
