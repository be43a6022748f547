/*
 * Describes one field by its declaring type, name, namespace, origin key and the full name of its
 * type. The field type is not stored as an object: FieldType looks it up by name in the declaring
 * type's type manager on every access. It therefore returns null until a type with that name is
 * registered, and ToString needs that type to be present.
 */
using System.Runtime.InteropServices;


namespace Cyledex.CyledexTypeSystem.Metadata
{
    /// <summary>
    /// Describes a field of a ComplexType
    /// </summary>
    [ComVisible(true)]
    public sealed class FieldInfo
    {
        ComplexTypeBase declaringType;
        private string fieldTypeFullName;
        private string fieldName;
        private string fieldNamespace;
        private string originKey;

        /// <summary>
        /// All values are set here once; the setters are private and nothing else calls them.
        /// </summary>
        internal FieldInfo(ComplexTypeBase declaringType, string name, string fieldTypeFullName, string namespaceREF, string originKey)
        {
            this.declaringType = declaringType;
            this.SetName(name);
            this.fieldTypeFullName = fieldTypeFullName;
            this.SetNamespace(namespaceREF);
            this.SetOriginKey(originKey);
        }

        public ComplexTypeBase DeclaringType
        {
            get { return declaringType; }
        }

        public string Name
        {
            get { return fieldName; }
        }

        private void SetName(string value)
        {
            fieldName = value;
        }

        public TypeBase FieldType
        {
            get { return declaringType.OwnerTypeManager.GetTypeByFullName(fieldTypeFullName); }
        }

        public string Namespace
        {
            get { return fieldNamespace; }
        }

        private void SetNamespace(string value)
        {
            fieldNamespace = value;
        }

        /// <summary>
        /// With a null Namespace the result begins with the dot, e.g. ".Price".
        /// </summary>
        public string FullName
        {
            get { return Namespace + "." + Name; }
        }

        /// <summary>
        /// Gets the key of source .net type property
        /// </summary>
        public string OriginKey
        {
            get { return this.originKey; }
        }

        private void SetOriginKey(string value)
        {
            originKey = value;
        }

        public override string ToString()
        {
            return Name + " (" + FieldType.FullName + ")";
        }
    }
}
