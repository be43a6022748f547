using System;
using System.Xml.Linq;
using Cyledex.Dml.Annotations;

namespace Cyledex.Dml
{
    /// <summary>
    /// Base class of the objects written in braces in an attribute (<c>{Name args, Property=value}</c>)
    /// or as an element; deserialization assigns the value they provide instead of the extension itself.
    /// </summary>
    public abstract class MarkupExtension
    {
        internal SerializationContext SerializationContext { get; set; }

        /// <summary>
        /// Gives the value for the target property; <paramref name="serviceProvider"/> serves the target
        /// (<see cref="ITargetProvider"/>) and the deserializer's context services.
        /// </summary>
        protected internal abstract object ProvideValue(IServiceProvider serviceProvider);

        /// <summary>
        /// True to run <see cref="ProvideValue"/> only after the whole object graph is built.
        /// </summary>
        protected internal virtual bool DeferExecution()
        {
            return false;
        }

        /// <summary>
        /// The name used in markup: the type name without the "Extension" suffix.
        /// </summary>
        internal string GetName()
        {
            string name = GetType().Name;
            return name.EndsWith("Extension") ? name.Substring(0, name.Length - "Extension".Length) : name;
        }
    }

    /// <summary>
    /// The services a markup extension gets: its target object and property, then the context's services.
    /// </summary>
    internal class MarkupExtensionContext : ServiceProvider, ITargetProvider
    {
        internal MarkupExtensionContext(SerializationContext serializationContext, object targetObject, string targetPropertyName)
            : base(serializationContext)
        {
            SerializationContext = serializationContext;
            TargetObject = targetObject;
            TargetPropertyName = targetPropertyName;
            AddService(typeof(ITargetProvider), this);
        }

        internal SerializationContext SerializationContext { get; private set; }

        public object TargetObject { get; private set; }

        public string TargetPropertyName { get; private set; }
    }

    /// <summary>
    /// <c>{Reference name}</c>: the object registered under that name in the graph.
    /// </summary>
    public class ReferenceExtension : MarkupExtension
    {
        public ReferenceExtension([SetsProperty("Name")] string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        protected internal override object ProvideValue(IServiceProvider serviceProvider)
        {
            var resolver = (INameToInstanceResolver)serviceProvider.GetService(typeof(INameToInstanceResolver));
            return resolver.TryGetObjectByName(Name);
        }

        /// <summary>
        /// Deferred, so a name can be used before the element that declares it.
        /// </summary>
        protected internal override bool DeferExecution()
        {
            return true;
        }
    }

    /// <summary>
    /// <c>&lt;XmlData&gt;</c>: its child element, taken as raw XML.
    /// </summary>
    [ContentProperty("Xml")]
    public class XmlDataExtension : MarkupExtension
    {
        public XElement Xml { get; set; }

        protected internal override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Xml;
        }
    }
}
