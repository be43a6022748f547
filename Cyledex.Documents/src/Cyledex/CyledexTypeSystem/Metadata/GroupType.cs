/*
 * A list type whose instances also carry a key. The constructor adds one field named "key" with
 * the given key type, and CreateInstance sets that field's value. Names are built from the key
 * field's type and the element type, both resolved by full name through the type manager.
 */
using System.Runtime.InteropServices;
using Cyledex.CyledexTypeSystem.Data;

namespace Cyledex.CyledexTypeSystem.Metadata
{
    [ComVisible(true)]
    public sealed class GroupType : ListTypeBase
    {
        private FieldInfo keyField;

        internal GroupType(TypeManager typeManager, string keyFieldTypeFullName, string elementTypeFullName)
            : base(typeManager, elementTypeFullName)
        {
            this.SetKeyField(this.CreateField("key", keyFieldTypeFullName, null, null)); 
        }

        public override TypeKind Kind
        {
            get { return TypeKind.Group; }
        } 

        public FieldInfo KeyField
        {
            get { return this.keyField; }
        }

        private void SetKeyField(FieldInfo value)
        {
            this.keyField = value;
        }

        public override string Name
        {
            get { return "Group<" + KeyField.FieldType.Name + "," + ElementType.Name + ">"; }
        }

        public override string FullName
        {
            get
            {
                // E.g. key type Text and element type Number give "Group<Text,Number>".
                return BuildFullName(KeyField.FieldType, ElementType);
            }
        }

        public override string DisplayName
        {
            // Uses the key field's name, so this reads e.g. "Group<Number by key>".
            get { return "Group<" + ElementType.Name + " by " + KeyField.Name + ">"; }
        }

        public DtsGroup CreateInstance(DtsValueBase keyValue)
        {
            DtsGroup instance = new DtsGroup(this);
            instance.KeyFeldValue.Value = keyValue;
            return instance;
        }

        internal static string BuildFullName(TypeBase keyField, TypeBase elementType)
        {
            return "Group<" + keyField.FullName + "," + elementType.FullName + ">";
        }
    }
}
