using System.Collections.Generic;

namespace Cyledex.Dml
{
    /// <summary>
    /// A node within an object graph associated with an object from a type that is to be serialized in DML.
    /// </summary>
    internal class DmlObjectNode : DmlObjectNodeBase
    {
        /// <summary>
        /// This list is separate from the base class's list; members added through AddMember go to
        /// the base list.
        /// </summary>
        List<DmlMemberNode> _members = new List<DmlMemberNode>();
    }
}
