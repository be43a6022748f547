namespace Cyledex.Dml
{
    /// <summary>
    /// Represents a node inside an Object Graph that holds the value of a member of an object.
    /// </summary>
    internal class DmlMemberNode : DmlNode
    {
        DmlNode _valueNode;

        public DmlMemberNode(string name, TypeAbstraction memberType, DmlNode valueNode, bool isContentProperty, TypeAbstraction declaringType)
        {
            Name = name;
            MemberType = memberType;
            ValueNode = valueNode;
            IsContentProperty = isContentProperty;
            DeclaringType = declaringType;
        }

        /// <summary>
        /// Gets the member name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the parent <see cref="DmlObjectNode"/> object.
        /// </summary>
        internal new DmlObjectNodeBase ParentNode
        {
            get
            {
                return (DmlObjectNodeBase)base.ParentNode;
            }
        }

        /// <summary>
        /// Gets the <see cref="Type"/> info for the instance represented by the member.
        /// </summary>
        public TypeAbstraction MemberType { get; private set; }

        /// <summary>
        /// The setter keeps the parent link in both directions: the old value is detached and the
        /// new one points back to this member.
        /// </summary>
        public DmlNode ValueNode
        {
            get
            {
                return _valueNode;
            }
            set
            {
                if (_valueNode == value) return;
                if (_valueNode != null)
                {
                    _valueNode.ParentNode = null;
                }
                _valueNode = value;
                // A null value throws here, so every member must have a value node; the reader
                // never creates members for null.
                _valueNode.ParentNode = this;
            }
        }

        public bool IsContentProperty { get; private set; }

        public TypeAbstraction DeclaringType { get; private set; }

        internal override DmlNodeType NodeType
        {
            get
            {
                return DmlNodeType.Member;
            }
        }
    }
}
