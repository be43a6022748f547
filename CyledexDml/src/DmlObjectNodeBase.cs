using System.Collections.Generic;

namespace Cyledex.Dml
{
    /// <summary>
    /// Repesents the base class that a node inside an Object Graph for a <see cref="IDmlSerializable"/> object.
    /// </summary>
    internal abstract class DmlObjectNodeBase : DmlNode
    {
        /// <summary>
        /// AddMember sets ParentNode, which members use to find the owning instance when a markup
        /// extension runs.
        /// </summary>
        List<DmlMemberNode> _members = new List<DmlMemberNode>();

        /// <summary>
        /// Set while writing; the reader stores the source object and the writer stores the newly
        /// created one.
        /// </summary>
        internal object Instance { get; set; }

        /// <summary>
        /// Gets the <see cref="TypeAbstraction"/> of the instance.
        /// </summary>
        internal TypeAbstraction InstanceType { get; set; }

        internal IEnumerable<DmlMemberNode> Members
        {
            get
            {
                return _members;
            }
        }

        /// <summary>
        /// Stays null unless the node is referenced or named; the writer registers only non-null
        /// names.
        /// </summary>
        internal string Name { get; set; }

        internal void AddMember(DmlMemberNode memberNode)
        {
            ((DmlNode)memberNode).ParentNode = this;
            _members.Add(memberNode);
        }

        internal override DmlNodeType NodeType
        {
            get { return DmlNodeType.Object; }
        }
    }
}
