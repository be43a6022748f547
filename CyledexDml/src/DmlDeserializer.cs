using System;
using System.Xml;
using System.Xml.Linq;
using System.Linq;

namespace Cyledex.Dml
{
    /// <summary>
    /// <para>
    /// Provides ability to convert objects from <see cref="System.Xml.Linq.XElement">XElements</see> by using Cyledex Markup Language (DML) serialization.
    /// </para>
    /// </summary>
    public class DmlDeserializer
    {
        /// <summary>
        /// One context holds the errors, root object, names and services, and it is reused by every
        /// Deserialize call on this instance, so errors and the root object carry over between
        /// calls.
        /// </summary>
        private SerializationContext _serializationContext;

        /// <summary>
        /// Constructs an instance of the <see cref="DmlDeserializer"/>.
        /// </summary>
        public DmlDeserializer()
        {
            // The manager must exist before the context is built, because the context is
            // constructed around it.
            NamespaceDeclarationManager = new NamespaceDeclarationManager();
            _serializationContext = new SerializationContext(NamespaceDeclarationManager);
            // Runs after the context exists so that OnInitialize overrides can register services
            // into it.
            Initialize();
        }

        /// <summary>
        /// Provides access to namespace declarations used in the current serialization process. Can be used to add what other XML namespaces to include in the serialization process.
        /// </summary>
        protected internal NamespaceDeclarationManager NamespaceDeclarationManager { get; private set; }

        /// <summary>
        /// Deserializes a DML from an XML string and creates an instance of the underlying root object.
        /// </summary>
        /// <param name="queryXmlString">The string containing the DML markup to deserialize.</param>
        /// <returns>An instance of the <see cref="DeserializationResult"/> that contains the deserialization result.</returns>
        public DeserializationResult Deserialize(string queryXmlString)
        {
            XElement rootXElement;
            try
            {
                // Line info is kept so that later stages can report positions in the markup.
                rootXElement = XElement.Parse(queryXmlString, LoadOptions.SetLineInfo);
            }
            catch (XmlException e)
            {
                // A parse failure is recorded as an error rather than thrown, matching the
                // collect-errors behaviour of the later stages; the result then carries a null
                // instance.
                _serializationContext.AddError(e.Message);
                return new DeserializationResult(_serializationContext.Errors, null);
            }
            return Deserialize(rootXElement);
        }

        /// <summary>
        /// Deserializes a DML from a <see cref="System.Xml.Linq.XElement">XElement</see> and creates an instance of the underlying root object.
        /// </summary>
        /// <param name="rootXElement">
        /// An <see cref="System.Xml.Linq.XElement"/> which describes the root of the DML that needs to be deserialized.
        /// </param>
        /// <returns>An instance of <see cref="DeserializationResult"/> that keeps the deserialization result.</returns>
        public DeserializationResult Deserialize(XElement rootXElement)
        {
            DmlXmlReader mlXmlReader = new DmlXmlReader(_serializationContext);
            // Reading builds the intermediate node tree first; the object writer works only from
            // that tree, never from the XML.
            _serializationContext.RootDmlNode = mlXmlReader.Read(rootXElement);

            DmlObjectWriter objectWriter = new DmlObjectWriter(_serializationContext);
            // May return null when the root cannot be built; the reason is then in the errors.
            object instance = objectWriter.Write(_serializationContext.RootDmlNode);

            return new DeserializationResult(_serializationContext.Errors, instance);
        }

        private void Initialize()
        {
            // The context itself serves these three services, so markup extensions reach the root
            // object, named instances and type resolution through it.
            _serializationContext.AddService(typeof(IRootObjectProvider), _serializationContext);
            _serializationContext.AddService(typeof(INameToInstanceResolver), _serializationContext);
            _serializationContext.AddService(typeof(ITypeResolver), _serializationContext);

            // Called last so derived classes can replace any of the default registrations above.
            OnInitialize();
        }

        /// <summary>
        /// Gets called during construction; allows derived classes to register additional context services.
        /// </summary>
        protected internal virtual void OnInitialize() { }

        /// <summary>
        /// Adds a context service of the specified type.
        /// <para>Context services are attached and can be queried by any <see cref="MarkupExtension"/> object during deserialization
        /// via calling <see cref="MarkupExtensionContext.GetServiceFromContext"/>.</para>
        /// </summary>
        /// <param name="serviceType">The type of the service to add.</param>
        /// <param name="service">An instance of a service that provides the <paramref name="serviceType"/>.</param>
        protected internal void AddContextService(Type serviceType, object service)
        {
            _serializationContext.AddService(serviceType, service);
        }

        /// <summary>
        /// Gets a previously registered context service of the specified type.
        /// <para>Context services are attached and can be queried by any <see cref="MarkupExtension"/> object during deserialization
        /// via calling <see cref="MarkupExtensionContext.GetServiceFromContext"/>.</para>
        /// </summary>
        /// <typeparam name="S">The type of the service to search for.</typeparam>
        /// <returns>An instance of the service that implements <typeparamref name="S"/> if found; otherwise <code>null</code>.</returns>
        public S GetGlobalContextService<S>()
        {
            // The cast throws if a service registered under typeof(S) is not an S.
            return (S)_serializationContext.GetService(typeof(S));
        }
    }
}
