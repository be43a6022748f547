using System.Xml.Linq;

namespace Cyledex.Dml
{
    /// <summary>
    /// Keeps an <see cref="XElement"/> which comes in its raw XML form and does not follow
    /// or does not support the DML serialization logic.
    /// </summary>
    internal class DmlXmlValueNode : DmlNode
    {

        /// <summary>
        /// Used to create an instance of a <see cref="DmlXmlValueNode"/>.
        /// </summary>
        /// <param name="xElement">The raw <see cref="XElement"/> to store into <see cref="XElement"/> property.</param>
        public DmlXmlValueNode(XElement xElement)
        {
            XElement = xElement;
        }

        internal override DmlNodeType NodeType
        {
            get
            {
                return DmlNodeType.Xml;
            }
        }

        /// <summary>
        /// Gets the <see cref="XElement"/> to use. An instance of an <see cref="XElement"/> object.
        /// </summary>
        public XElement XElement { get; private set; }
    }
}
