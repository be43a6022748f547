/*
 * Describes a markup extension in the node tree: its written name with optional prefix, argument
 * strings in constructor parameter order, and inherited named members, from which DmlObjectWriter
 * rebuilds the extension instance.
 */
using System.Collections.Generic;

namespace Cyledex.Dml
{
    /// <summary>
    /// Represents a Markup Extension.
    /// </summary>
    internal class DmlMarkupExtensionNode : DmlObjectNodeBase
    {
        List<DmlMemberNode> _members = new List<DmlMemberNode>();

        public DmlMarkupExtensionNode()
        {
            ConstructorParameterValueStrings = new string[] { };
        }

        internal string MarkupExtensionName { get; set; }

        internal string MarkupExtensionExpression { get; set; }

        internal string[] ConstructorParameterValueStrings { get; set; }

        internal override DmlNodeType NodeType
        {
            get
            {
                return DmlNodeType.MarkupExtension;
            }
        }
    }
}
