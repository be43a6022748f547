/*
 * Turns a live object graph into a node tree for serialization, starting from Read on the root.
 * Each object becomes a string value node, an object node with one member node per non-null
 * property, or a collection node for list properties. A map from instance to object node lasts for
 * the reader's lifetime, so a second encounter of the same class instance becomes a reference
 * markup extension naming the first node instead of a repeated element. The shared context
 * supplies type abstractions, namespace declarations and generated names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Cyledex.Dml
{
    /// <summary>
    /// Reads an object graph from a DML object.
    /// </summary>
    internal class DmlObjectReader
    {
        private object _rootInstance;
        private DmlObjectNode _rootDmlNode;

        private Dictionary<object, DmlNode> _instanceToDmlNodeMappings = new Dictionary<object, DmlNode>();

        private SerializationContext _serializationContext;

        internal DmlObjectReader(SerializationContext serializationContext)
        {
            _serializationContext = serializationContext;
        }

        internal DmlObjectNode Read(object instance)
        {
            return (DmlObjectNode)GetDmlObjectNode(instance);
        }

        /// <summary>
        /// forceElementSerialization is set for collection items, which must each become a full
        /// object node: it bypasses both the reference lookup and the string form, so an item is
        /// written as an element even when it was seen before or could be written as text.
        /// </summary>
        private DmlNode GetDmlObjectNode(object instance, bool forceElementSerialization = false)
        {
            Type instanceType = instance.GetType();

            // this could be referenced object
            if (instanceType.IsClass)
            {
                // Only object nodes are ever stored in the map; string and collection nodes are
                // not. So only an instance already written as an element becomes a reference, and
                // value types skip this check entirely.
                if (_instanceToDmlNodeMappings.ContainsKey(instance) && !forceElementSerialization)
                {
                    DmlObjectNode dmlObjectNode = (DmlObjectNode)_instanceToDmlNodeMappings[instance];
                    // The first occurrence may have no name yet; the context ensures one so the
                    // reference has something to point at.
                    _serializationContext.EnsureDmlObjectNodeName(dmlObjectNode);

                    ReferenceExtension referenceExtension = new ReferenceExtension(dmlObjectNode.Name);
                    return WriteDmlMarkupExtensionNode(referenceExtension);
                }
            }

            // Values that have a text form become string value nodes and are not recorded in the
            // map, so the same instance appearing twice is written as text twice.
            if (Utilities.CanGetStringRepresentationOfValue(instance) && !forceElementSerialization)
            {
                return new DmlStringValueNode(Utilities.GetStringRepresentationOfValue(instance));
            }
            else
            {
                DmlObjectNode dmlObjectNode = new DmlObjectNode();
                dmlObjectNode.InstanceType = _serializationContext.GetAbstractionForType(instanceType);
                dmlObjectNode.Instance = instance;

                _serializationContext.NamespaceDeclarationManager.GetOrCreateDeclarationForType(dmlObjectNode.InstanceType.Type);

                // Registered before walking the properties, so a cycle back to this instance
                // becomes a reference instead of endless recursion. A forced collection item that
                // was already mapped is written in full again and mapped to this newer node.
                _instanceToDmlNodeMappings[instance] = dmlObjectNode;

                // Each property with a non-null value becomes a member node; a null value produces
                // no member at all.
                foreach (PropertyAbstraction p in dmlObjectNode.InstanceType.Properties)
                {
                    DmlMemberNode dmlMemberNode = GetDmlMemberNode(instance, p);
                    if (dmlMemberNode != null)
                    {
                        dmlObjectNode.AddMember(dmlMemberNode);
                    }
                }
                return dmlObjectNode;
            }

        }

        /// <summary>
        /// Every item is forced into a full object node, in list order; the node keeps the live
        /// list and the item type derived from the property type. An empty list yields a node with
        /// no items.
        /// </summary>
        private DmlCollectionNode GetDmlCollectionNode(System.Collections.IList collection, Type itemType)
        {
            DmlCollectionNode dmlCollectionNode = new DmlCollectionNode();
            dmlCollectionNode.ItemType = itemType;
            dmlCollectionNode.Instance = collection;

            foreach (object item in collection)
            {
                DmlObjectNode dmlObjectNode = (DmlObjectNode)GetDmlObjectNode(item, true);
                dmlCollectionNode.AddItem(dmlObjectNode);
            }
            return dmlCollectionNode;
        }

        /// <summary>
        /// A null property value returns null, which callers treat as omitting the member.
        /// Otherwise the node records the property's name, type, content-property flag and
        /// declaring type, which the writer uses to look the property up again.
        /// </summary>
        private DmlMemberNode GetDmlMemberNode(object instance, PropertyAbstraction propertyAbstraction)
        {
            object value = propertyAbstraction.GetValue(instance);

            if (value == null)
            {
                return null;
            }

            DmlNode dmlNode;

            // Only types that implement IList directly get collection nodes; the reader later adds
            // items to the existing list, not a new one, except for arrays, which it builds anew.
            if (propertyAbstraction.PropertyType.Type.GetInterfaces().Any(i => i == typeof(System.Collections.IList)))
            {
                dmlNode = GetDmlCollectionNode((System.Collections.IList)value, Utilities.GetCollectionItemType(propertyAbstraction.PropertyType.Type));
            }
            else
            {
                dmlNode = GetDmlObjectNode(value);
            }

            return new DmlMemberNode(propertyAbstraction.Name, propertyAbstraction.PropertyType, dmlNode, propertyAbstraction.IsContentProperty, propertyAbstraction.DeclaringType);
        }

        /// <summary>
        /// Encodes a markup extension, which this reader creates only for references. Non-default
        /// property values are split into those a constructor takes and those written as named
        /// members. A constructor qualifies when every parameter carries SetsPropertyAttribute
        /// naming a property whose value differs from its default; a parameterless constructor
        /// qualifies trivially. The loop does not stop at a match, so the last qualifying
        /// constructor in GetConstructors order wins.
        /// </summary>
        private DmlMarkupExtensionNode WriteDmlMarkupExtensionNode(MarkupExtension markupExtension)
        {
            StringBuilder markupStringBuilder = new StringBuilder();
            // The extension's namespace is declared like an element's, and its prefix is written before the name.
            string prefix = _serializationContext.NamespaceDeclarationManager.GetOrCreateDeclarationForType(markupExtension.GetType()).Prefix;
            markupStringBuilder.Append(prefix == "" ? "" : prefix + ":").Append(markupExtension.GetName());

            Dictionary<PropertyAbstraction, object> propertyValues = new Dictionary<PropertyAbstraction, object>();

            TypeAbstraction typeAbstraction = _serializationContext.GetAbstractionForType(markupExtension.GetType());

            foreach (PropertyAbstraction p in typeAbstraction.Properties)
            {
                object value = p.GetValue(markupExtension);
                // Properties equal to their declared default are dropped, so they are neither
                // passed to a constructor nor written as members.
                if (!Object.Equals(value, p.DefaultValue))
                {
                    propertyValues.Add(p, value);
                }
            }

            ConstructorInfo selectedConstructor = null;
            List<PropertyAbstraction> propertiesSetThroughConstructor = null;

            ConstructorInfo[] constructors = markupExtension.GetType().GetConstructors();

            foreach (ConstructorInfo constructor in constructors)
            {
                bool matched = true;

                List<PropertyAbstraction> constructorParameterProperties = new List<PropertyAbstraction>();

                ParameterInfo[] parameters = constructor.GetParameters();
                foreach (ParameterInfo param in parameters)
                {
                    Cyledex.Dml.Annotations.SetsPropertyAttribute setsPropertyAttribute = (Cyledex.Dml.Annotations.SetsPropertyAttribute)param.GetCustomAttributes(typeof(Cyledex.Dml.Annotations.SetsPropertyAttribute), true).SingleOrDefault();

                    if (setsPropertyAttribute == null)
                    {
                        matched = false;
                        break;
                    }

                    PropertyAbstraction matchedPropertyAbstraction = typeAbstraction.GetPropertyByName(setsPropertyAttribute.PropertyName);
                    if (matchedPropertyAbstraction == null)
                    {
                        // An attribute naming a missing property stops serialization with an
                        // exception instead of a recorded error.
                        throw new Exception(String.Format("The '{0}' attribute of the constructor parameter '{1}' has invalid property name '{2}' since the property dcoesn't exist.",
                            (typeof(Cyledex.Dml.Annotations.SetsPropertyAttribute)), param.Name, setsPropertyAttribute.PropertyName));
                    }

                    // A parameter whose property still holds its default has no value to pass, so
                    // the constructor is disqualified.
                    if (!propertyValues.ContainsKey(matchedPropertyAbstraction))
                    {
                        matched = false;
                        break;
                    }
                    constructorParameterProperties.Add(matchedPropertyAbstraction);
                }

                if (matched == true)
                {
                    selectedConstructor = constructor;
                    propertiesSetThroughConstructor = constructorParameterProperties;
                }
            }

            // For example, a single constructor whose parameter lacks SetsPropertyAttribute leaves
            // nothing selected and aborts serialization.
            if (selectedConstructor == null)
            {
                throw new Exception(String.Format("Markup extension '{0}' doesn't have a sutable constructor to use.", markupExtension.GetType()));
            }

            // Argument strings follow parameter order: a constructor (name) bound to property Name
            // holding "a" gives ["a"]. DmlObjectWriter later picks a constructor by this array's
            // length.
            string[] constructorParameterValueStrings = propertiesSetThroughConstructor.Select(p => Utilities.GetStringRepresentationOfValue(propertyValues[p])).ToArray();

            Dictionary<string, string> namedPropertyValueStrings = propertyValues.Where(pv => !propertiesSetThroughConstructor.Contains(pv.Key)).ToDictionary(pv => pv.Key.Name, pv => Utilities.GetStringRepresentationOfValue(pv.Value));

            DmlMarkupExtensionNode dmlMarkupExtensionNode = new DmlMarkupExtensionNode();
            dmlMarkupExtensionNode.InstanceType = _serializationContext.GetAbstractionForType(markupExtension.GetType());
            dmlMarkupExtensionNode.ConstructorParameterValueStrings = constructorParameterValueStrings;
            dmlMarkupExtensionNode.MarkupExtensionName = markupStringBuilder.ToString();

            // Each non-default property not consumed by the chosen constructor becomes a named
            // member node, read again from the extension by GetDmlMemberNode.
            foreach (KeyValuePair<PropertyAbstraction, object> pv in propertyValues.Where(pv => !propertiesSetThroughConstructor.Contains(pv.Key)))
            {
                var m = GetDmlMemberNode(markupExtension, pv.Key);
                dmlMarkupExtensionNode.AddMember(m);
            }
            return dmlMarkupExtensionNode;
        }
    }
}
