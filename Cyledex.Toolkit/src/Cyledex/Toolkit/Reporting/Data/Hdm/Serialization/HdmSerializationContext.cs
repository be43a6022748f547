using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Data.Hdm.Serialization
{
    /// <summary>
    /// XML names that differ from the model's type and field names, shared by the schema and data
    /// serializers of one package. Without an entry the model name is the XML name.
    /// </summary>
    [ComVisible(true)]
    public class HdmSerializationContext
    {
        private readonly Dictionary<IType, string> _typeXmlNames = new Dictionary<IType, string>();
        private readonly Dictionary<(RecordType, Field), string> _fieldXmlNames = new Dictionary<(RecordType, Field), string>();

        public bool TryGetXmlNameForType(IType type, [NotNullWhen(true)] out string xmlName) => _typeXmlNames.TryGetValue(type, out xmlName);

        public bool TryGetFieldForXmlName(RecordType recordType, Field field, [NotNullWhen(true)] out string xmlName) =>
            _fieldXmlNames.TryGetValue((recordType, field), out xmlName);

        public bool TryGetFieldForXmlName(RecordType recordType, string xmlName, [NotNullWhen(true)] out Field field)
        {
            foreach (var entry in _fieldXmlNames)
            {
                if (entry.Key.Item1 == recordType && entry.Value == xmlName)
                {
                    field = entry.Key.Item2;
                    return true;
                }
            }
            field = null;
            return false;
        }
    }

    /// <summary>Gives the XML name of a type or field: the one in the context, else the model name.</summary>
    public class XmlNameProvider
    {
        private readonly HdmSerializationContext _context;

        public XmlNameProvider(HdmSerializationContext context) { _context = context; }

        public string GetTypeXmlName(IType type, out bool hasXmlName)
        {
            hasXmlName = _context.TryGetXmlNameForType(type, out var xmlName);
            return hasXmlName ? xmlName : type.Name;
        }

        public string GetFieldXmlName(RecordType recordType, Field field, out bool hasXmlName)
        {
            hasXmlName = _context.TryGetFieldForXmlName(recordType, field, out var xmlName);
            return hasXmlName ? xmlName : field.Name;
        }
    }
}
