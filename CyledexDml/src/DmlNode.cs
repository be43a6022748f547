namespace Cyledex.Dml
{
    /// <summary>
    /// A base class that a node inside an Object Graph for a <see cref="IDmlSerializable"/> object.
    /// </summary>
    internal abstract class DmlNode
    {
        /// <summary>
        /// Gets the parent <see cref="DmlNode"/> of the instance.
        /// </summary>
        internal DmlNode ParentNode { get; set; }

        /// <summary>
        /// Gets the kind of the <see cref="DmlNode"/> instance.
        /// </summary>
        internal abstract DmlNodeType NodeType { get; }
    }
}
