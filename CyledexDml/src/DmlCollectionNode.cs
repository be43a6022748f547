using System;
using System.Collections;
using System.Collections.Generic;

namespace Cyledex.Dml
{
    /// <summary>
    /// Repesents a node inside an Object Graph for a <see cref="IDmlSerializable"/> object that represents a collection of 
    /// instances with the same <see cref="TypeAbstraction"/>.
    /// </summary>
    internal class DmlCollectionNode : DmlNode
    {
        List<DmlObjectNode> _items = new List<DmlObjectNode>();

        /// <summary>
        /// Gets or sets the instance of the collection.
        /// </summary>
        internal IList Instance { get; set; }

        /// <summary>
        /// Gets or sets the type of the items in the collection.
        /// </summary>
        internal Type ItemType { get; set; }

        /// <summary>
        /// Gets an enumerable collection of <see cref="DmlObjectNode"/> object that represent each item in the collection node.
        /// </summary>
        internal IEnumerable<DmlObjectNode> Items
        {
            get
            {
                return _items;
            }
        }
        internal void AddItem(DmlObjectNode itemDmlObjectNode)
        {
            itemDmlObjectNode.ParentNode = this;
            _items.Add(itemDmlObjectNode);
        }
        /// <summary>
        /// Reports Object rather than a separate collection kind, so code switching on NodeType
        /// cannot tell collections from objects.
        /// </summary>
        internal override DmlNodeType NodeType
        {
            get
            {
                return DmlNodeType.Object;
            }
        }
    }
}
