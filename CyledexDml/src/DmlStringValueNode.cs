/*
 * Holds a member value as text: DmlObjectReader creates it for values with a string form, and
 * DmlObjectWriter converts it to the property's type.
 */
namespace Cyledex.Dml
{
    /// <summary>
    /// Represents a String value.
    /// </summary>
    internal class DmlStringValueNode : DmlNode
    {
        public DmlStringValueNode(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }

        internal override DmlNodeType NodeType
        {
            get
            {
                return DmlNodeType.StringValue;
            }
        }
    }
}
