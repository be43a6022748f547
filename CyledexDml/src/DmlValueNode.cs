namespace Cyledex.Dml
{
    /// <summary>
    /// Represents a base class for other value nodes.
    /// </summary>
    internal abstract class DmlValueNode : DmlNode
    {

        /// <summary>
        /// Used to create an instance of a <see cref="DmlValueNode"/>.
        /// </summary>
        /// <param name="value">The object to store into the <see cref="Value"/> property.</param>
        public DmlValueNode(object value)
        {
            Value = value;
        }

        /// <summary>
        /// Gets the value to use. An instance of an <see cref="object"/> object.
        /// </summary>
        public object Value { get; private set; }

        /// <summary>
        /// Reports Object, like collections, so NodeType alone does not identify value nodes.
        /// </summary>
        internal override DmlNodeType NodeType
        {
            get { return DmlNodeType.Object; }
        }
    }
}
