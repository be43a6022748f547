/*
 * Factory and XML helpers for bindings. CreateBinding picks the concrete binding class from a
 * DataKind, and GetBinding and both deserializers go through it, so a binding's class matches the
 * data kind it is created or loaded with. The serializers hand each binding a new child element
 * named bindingName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Cyledex.Xml;

namespace Cyledex.Word.AddIn.Model.Data
{
    static class BindingManager
    {
        /// <summary>
        /// Creates an <see cref="IBinding"/> object based on the map data kind of the <see cref="DataSource"/>
        /// </summary>
        public static IBinding CreateBinding(IElement element, DataKind dataKind)
        {
            // DotNetObject, Xml and DtsObject map to the DotNetObject, Xml and CyledexObject
            // bindings; any other value throws.
            switch (dataKind)
            {
                case DataKind.DotNetObject:
                    return new DotNetObject.Binding(element);
                case DataKind.Xml:
                    return new Xml.Binding(element);
                case DataKind.DtsObject:
                    return new CyledexObject.Binding(element);
                default:
                    throw new Exception(string.Format("Unsupported data kind '{0}'", dataKind.ToString()));
            }
        }

        public static IBinding GetBinding(IElement element, IBindingSource bindingSource, string path)
        {
            // No source means no binding, so callers get null instead of an unbound object.
            if (bindingSource == null)
            {
                return null;
            }

            // The data kind comes from the source, so for example an Xml data source always yields
            // an Xml binding.
            IBinding binding = CreateBinding(element, bindingSource.DataKind);
            binding.Source = bindingSource;
            binding.Path = path;

            return binding;
        }

        public static void SerializeBinding(XElement parentXElement, IBinding binding, string bindingName)
        {
            XElement newBindingXElement = parentXElement.AddElement(bindingName);
            binding.Serialize(newBindingXElement);
        }

        public static void SerializeMultipleBindings(XElement parentXElement, IEnumerable<IBinding> bindings, string bindingName)
        {
            foreach (IBinding binding in bindings)
            {
                XElement newBindingXElement = parentXElement.AddElement(bindingName);
                binding.Serialize(newBindingXElement);
            }
        }

        public static IBinding DeserializeBinding(IElement element, XElement parentXElement, string bindingName)
        {
            // Only the first element matching bindingName is read; if there is none, null is
            // returned.
            XElement bindingXElement = parentXElement.XPathSelectElement(bindingName);
            if (bindingXElement == null)
            {
                return null;
            }

            // The element is expected to carry the DataKind attribute that BindingBase.Serialize
            // writes. It selects the class before the remaining attributes are loaded.
            DataKind dataKind = bindingXElement.GetAttributeEnum<DataKind>("DataKind").Value;

            IBinding binding = CreateBinding(element, dataKind);

            binding.Deserialize(bindingXElement);

            return binding;
        }

        public static void DeserializeMultipleBindings(IElement element, IList<IBinding> targetBindingCollection, XElement parentXElement, string bindingName)
        {
            // Each matching element becomes one binding, appended to the target collection in
            // document order; entries already in the collection are kept.
            XElement[] bindingsXElements = parentXElement.XPathSelectElements(bindingName).ToArray();

            foreach (var bindingXElement in bindingsXElements)
            {
                DataKind dataKind = bindingXElement.GetAttributeEnum<DataKind>("DataKind").Value;

                IBinding binding = CreateBinding(element, dataKind);

                binding.Deserialize(bindingXElement);

                targetBindingCollection.Add(binding);
            }
        }
    }
}
