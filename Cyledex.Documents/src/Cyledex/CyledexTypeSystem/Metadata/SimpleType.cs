/*
 * Represents one scalar kind, such as text or number. Name and FullName are both the enum name of
 * its kind, e.g. SimpleTypeKind.Number gives "Number". CreateInstance wraps a CLR value, null by
 * default, in a DtsSimpleValue of this type.
 */
using System.Runtime.InteropServices;
using Cyledex.CyledexTypeSystem.Data;

namespace Cyledex.CyledexTypeSystem.Metadata
{
    /// <summary>
    /// SimpleType - Simpe value types such as numbers and strings.
    /// Usually have just one single instance per type system.
    /// </summary>
    [ComVisible(true)]
    public sealed class SimpleType : TypeBase
    {
        private SimpleTypeKind simpleKind;

        public override TypeKind Kind { get { return TypeKind.Simple; } }
        public override string Name { get { return SimpleKind.ToString(); } }
        public override string FullName { get { return KindToString(SimpleKind); } }
        public SimpleTypeKind SimpleKind { get { return simpleKind; } }

        private void SetSimpleKind(SimpleTypeKind value) { simpleKind = value; }

        /// <summary>
        /// The kind is set once here and has no public setter.
        /// </summary>
        internal SimpleType(TypeManager owner, SimpleTypeKind kind)
            : base(owner)
        {
            this.SetSimpleKind(kind);
        }
        
        public DtsSimpleValue CreateInstance(object clrValue = null)
        {
            return new DtsSimpleValue(this, clrValue);
        }

        internal static string KindToString(SimpleTypeKind kind)
        {
            return kind.ToString();
        }
    }
}
