using System.Xml.Linq;

namespace Cyledex.Dml
{
    /// <summary>
    /// <para>
    /// Provides ability to convert objects to <see cref="System.Xml.Linq.XElement">XElements</see> by using Cyledex Markup Language (DML) serialization.
    /// </para>
    /// </summary>
    public class DmlSerializer
    {
        /// <summary>
        /// Serializes the complete object graph of an object to DML.
        /// </summary>
        /// <param name="rootInstance">The root object of the object graph to serialize.</param>
        /// <returns>An instance of the <see cref="XElement">XElement</see> that represents the serialized object graph.</returns>
        public XElement Serialize(object rootInstance)
        {
            // Each call gets its own context, so reference naming never carries over between
            // calls.
            SerializationContext serializationContext = new SerializationContext(new NamespaceDeclarationManager());
            // The root is set up front, before the graph is read.
            serializationContext.RootObject = rootInstance;

            DmlObjectReader objectReader = new DmlObjectReader(serializationContext);
            serializationContext.RootDmlNode = objectReader.Read(rootInstance);

            // The node tree is completed before writing, because a reference can name a node that
            // was reached earlier.
            DmlXmlWriter mlXmlWriter = new DmlXmlWriter(serializationContext);
            return mlXmlWriter.Write(serializationContext.RootDmlNode);
        }
    }
}
