using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using System.Xml.Schema;
using Cyledex.Diagnostics;
using Cyledex.Toolkit.Reporting.Data.Hdm;

namespace Cyledex.Toolkit.Reporting.Data.DataSourcePackage
{
    /// <summary>The schema of a data source of a package.</summary>
    [ComVisible(true)]
    public interface IDataSourceSchema : ICloneable
    {
    }

    /// <summary>The (preview) data of a data source of a package.</summary>
    [ComVisible(true)]
    public interface IDataSourceData : ICloneable
    {
    }

    /// <summary>A data source schema given as an XML schema set.</summary>
    [ComVisible(true)]
    public class XmlDataSourceSchema : IDataSourceSchema
    {
        private XmlDataSourceSchema(XmlSchemaSet xmlSchemaSet)
        {
            XmlSchemaSet = xmlSchemaSet;
        }

        public static XmlDataSourceSchema From(XmlSchemaSet xmlSchemaSet)
        {
            if (xmlSchemaSet == null)
                throw new ArgumentNullException(nameof(xmlSchemaSet));
            return new XmlDataSourceSchema(xmlSchemaSet);
        }

        public XmlSchemaSet XmlSchemaSet { get; }

        object ICloneable.Clone() => new XmlDataSourceSchema(XmlSchemaSet);
    }

    /// <summary>Data source data given as XML.</summary>
    [ComVisible(true)]
    public class XmlDataSourceData : IDataSourceData
    {
        private XmlDataSourceData(XElement xElement)
        {
            XElement = xElement;
        }

        public static XmlDataSourceData From(XElement xElement)
        {
            if (xElement == null)
                throw new ArgumentNullException(nameof(xElement));
            return new XmlDataSourceData(xElement);
        }

        public XElement XElement { get; }

        object ICloneable.Clone() => new XmlDataSourceData(new XElement(XElement));
    }

    /// <summary>A translatable label: its code, name, optional section and translations.</summary>
    [ComVisible(true)]
    public class Label
    {
        internal Label(string code, string name, string section)
        {
            Code = code;
            Name = name;
            Section = section;
        }

        public string Code { get; }

        public string Name { get; }

        public string Section { get; }

        public LabelTranslationCollection Translations { get; } = new LabelTranslationCollection();

        internal Label Clone()
        {
            var clone = new Label(Code, Name, Section);
            foreach (LabelTranslation translation in Translations)
                clone.Translations.Add(translation.Culture, translation.Text);
            return clone;
        }
    }

    /// <summary>The labels of a package, by code.</summary>
    [ComVisible(true)]
    public class LabelCollection : IEnumerable<Label>
    {
        private readonly Dictionary<string, Label> _labels = new Dictionary<string, Label>();

        public int Count => _labels.Count;

        public Label Add(string code, string name, string section = null)
        {
            var label = new Label(code, name, section);
            Add(label);
            return label;
        }

        internal void Add(Label label)
        {
            if (_labels.ContainsKey(label.Code))
                throw new Exception("The label '**" + label.Code + "**' is already defined.");
            _labels.Add(label.Code, label);
        }

        public bool Contains(string code) => _labels.ContainsKey(code);

        public bool TryGetLabel(string code, [NotNullWhen(true)] out Label label) => _labels.TryGetValue(code, out label);

        public IEnumerator<Label> GetEnumerator() => _labels.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [ComVisible(true)]
    public class LabelTranslation
    {
        internal LabelTranslation(CultureInfo culture, string text)
        {
            Culture = culture;
            Text = text;
        }

        public CultureInfo Culture { get; }

        public string Text { get; }
    }

    /// <summary>The translations of a label, one per culture.</summary>
    [ComVisible(true)]
    public class LabelTranslationCollection : IEnumerable<LabelTranslation>
    {
        private readonly Dictionary<CultureInfo, LabelTranslation> _translations = new Dictionary<CultureInfo, LabelTranslation>();

        public LabelTranslation Add(CultureInfo culture, string text)
        {
            var translation = new LabelTranslation(culture, text);
            _translations.Add(culture, translation);
            return translation;
        }

        /// <summary>The translation for the culture, else for its parent cultures.</summary>
        public bool TryGetTranslation(CultureInfo culture, [NotNullWhen(true)] out string text)
        {
            for (CultureInfo c = culture; c != null; c = c.Equals(CultureInfo.InvariantCulture) ? null : c.Parent)
            {
                if (_translations.TryGetValue(c, out LabelTranslation translation))
                {
                    text = translation.Text;
                    return true;
                }
            }
            text = null;
            return false;
        }

        public IEnumerator<LabelTranslation> GetEnumerator() => _translations.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// Describes .NET types and objects in the hierarchical data model: public properties become
    /// record fields, enumerables collections, enums enum types.
    /// </summary>
    internal sealed class ObjectMapper
    {
        private readonly Dictionary<Type, IType> _types = new Dictionary<Type, IType>();

        public IType NewType(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (_types.TryGetValue(type, out IType known))
                return known;
            if (type == typeof(string) || type == typeof(char) || type == typeof(Guid))
                return StringType.Instance;
            if (type == typeof(bool))
                return BooleanType.Instance;
            if (type == typeof(DateTime) || type == typeof(DateTimeOffset))
                return DateTimeType.Instance;
            if (type == typeof(TimeSpan))
                return DurationType.Instance;
            if (type == typeof(byte[]))
                return BinaryType.Instance;
            if (type.IsEnum)
            {
                var enumType = new EnumType(type.Name);
                foreach (string name in Enum.GetNames(type))
                    enumType.AddValue(name);
                return _types[type] = enumType;
            }
            if (type.IsPrimitive || type == typeof(decimal))
                return DecimalType.Instance;
            Type itemType = GetItemType(type);
            if (itemType != null)
                return new CollectionType(NewType(itemType));

            var recordType = new RecordType(type.Name);
            _types[type] = recordType;
            foreach (PropertyInfo property in GetProperties(type))
                recordType.AddField(new Field(property.Name, NewType(property.PropertyType)));
            return recordType;
        }

        public IValue NewValue(object value)
        {
            return value == null ? null : NewValue(value, NewType(value.GetType()));
        }

        private IValue NewValue(object value, IType type)
        {
            if (value == null)
                return null;
            switch (type)
            {
                case StringType:
                    return new StringValue(Convert.ToString(value, CultureInfo.InvariantCulture));
                case BooleanType:
                    return new BooleanValue((bool)value);
                case DateTimeType:
                    return new DateTimeValue(value is DateTimeOffset offset ? offset.DateTime : (DateTime)value);
                case DurationType:
                    return new DurationValue((TimeSpan)value);
                case BinaryType:
                    return new BinaryValue((byte[])value);
                case DecimalType:
                    return new DecimalValue(Convert.ToDecimal(value, CultureInfo.InvariantCulture));
                case EnumType enumType:
                    return enumType[value.ToString()];
                case CollectionType collectionType:
                    var collection = new Collection(collectionType);
                    foreach (object item in (IEnumerable)value)
                        collection.Add(NewValue(item, collectionType.CollectionItemType));
                    return collection;
                case RecordType recordType:
                    var record = new Record(recordType);
                    foreach (PropertyInfo property in GetProperties(value.GetType()))
                        record[recordType[property.Name]] = NewValue(property.GetValue(value), recordType[property.Name].Type);
                    return record;
                default:
                    throw new ValueOfUnsupportedTypeException(value);
            }
        }

        private static IEnumerable<PropertyInfo> GetProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.GetIndexParameters().Length == 0);
        }

        private static Type GetItemType(Type type)
        {
            if (type.IsArray)
                return type.GetElementType();
            return type.GetInterfaces().Concat(new[] { type })
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))?.GetGenericArguments()[0];
        }
    }
}

namespace Cyledex.Diagnostics
{
    /// <summary>Shows the items of a collection in the debugger.</summary>
    internal sealed class ICollectionDebugView<T>
    {
        private readonly ICollection<T> _collection;

        public ICollectionDebugView(ICollection<T> collection)
        {
            _collection = collection;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        public T[] Items => _collection.ToArray();
    }
}

namespace Cyledex.Toolkit.Reporting.Data.DataSourcePackage
{
    /// <summary>
    /// Names of the data sources of templates made for the Dynamics AX reports, one per data
    /// section; the same three names the older package format gives its data sources.
    /// </summary>
    internal static class DataSourceInfo
    {
        public static string MainSectionName => ResourceStrings2.DecodeString(1197426818);

        public static string GeneralSectionName => ResourceStrings2.DecodeString(1197426835);

        public static string ParametersSectionName => ResourceStrings2.DecodeString(1197426914);
    }
}
