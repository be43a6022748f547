/*
 * Rebuilds objects from a node tree read from DML. Write builds the root through GetObject, which
 * constructs each object with its public parameterless constructor, registers its name scope and
 * name in the shared context, then assigns members by recursing into nested nodes; markup
 * extensions are built the same way. Extensions that ask for deferred execution are queued and run
 * only after the whole graph exists. Most failures are recorded as errors in the context and yield
 * null rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Cyledex.Dml
{
    /// <summary>
    /// Writes objects from DML object graph nodes.
    /// </summary>
    internal class DmlObjectWriter
    {
        private SerializationContext _serializationContext;

        /// <summary>
        /// Filled in the order members are processed; Write runs the queue after the root and every
        /// nested object are built, so targets already hold their non-deferred members.
        /// </summary>
        private List<MarkupExtensionExecution> _deferredMarkupExtensionExecutions = new List<MarkupExtensionExecution>();

        internal DmlObjectWriter(SerializationContext serializationContext)
        {
            _serializationContext = serializationContext;
        }

        internal object Write(DmlObjectNode dmlObjectNode)
        {
            object result = GetObject(dmlObjectNode);

            foreach (MarkupExtensionExecution mee in _deferredMarkupExtensionExecutions)
            {
                mee.Execute();
            }

            return result;
        }

        private object GetObject(DmlObjectNode dmlObjectNode)
        {
            if (dmlObjectNode == null)
            {
                return null;
            }

            // Only a public parameterless constructor is used; a type without one, or one whose
            // constructor throws, is reported and its node yields null.
            ConstructorInfo constructorInfo = dmlObjectNode.InstanceType.Type.GetConstructor(Type.EmptyTypes);

            if (constructorInfo == null)
            {
                _serializationContext.AddError(String.Format("Deserialization failed: Type '{0}' does not define a parameterles public constructor.", dmlObjectNode.InstanceType));
                return null;
            }

            try
            {
                dmlObjectNode.Instance = constructorInfo.Invoke(null);
            }
            catch (Exception ex)
            {
                _serializationContext.AddError(String.Format("Deserialization failed: An exception occurred while invoking the constructor of the type '{0}'. Details: {1}", dmlObjectNode.InstanceType, ex));
                return null;
            }

            // The first object built becomes the root, because the context has no root object
            // until now. It must be a ManagedObject and receives a fresh NameScope, which the
            // lookup just below then registers.
            if (_serializationContext.RootObject == null)
            {
                if (!(dmlObjectNode.Instance is ManagedObject))
                {
                    _serializationContext.AddError(String.Format("Root object must be a '{0}'", typeof(ManagedObject)));
                    return null;
                }

                _serializationContext.RootObject = dmlObjectNode.Instance;
                _serializationContext.RootDmlNode = dmlObjectNode;

                NameScope.SetNameScope((ManagedObject)_serializationContext.RootObject, new NameScope());
            }

            // A scope found on this object stays registered only while its own members are built
            // and is unregistered afterwards; objects without one leave registrations unchanged.
            NameScope nameScope = null;
            if (dmlObjectNode.Instance is ManagedObject)
            {
                nameScope = NameScope.GetNameScope((ManagedObject)dmlObjectNode.Instance);
                if (nameScope != null)
                {
                    _serializationContext.RegisterNameScope(nameScope);
                }
            }

            // The name is registered before members are set, so the instance is already known by
            // name while its nested members are built.
            if (dmlObjectNode.Name != null)
            {
                _serializationContext.RegisterInstanceName(dmlObjectNode.Instance, dmlObjectNode.Name);
            }

            GetObject_SetMembersValues(dmlObjectNode);

            if (nameScope != null)
            {
                _serializationContext.UnregisterNameScope(nameScope);
            }

            return dmlObjectNode.Instance;
        }

        /// <summary>
        /// Expects a node whose Instance is already set, by GetObject or CreateMarkupExtension. The
        /// value path depends on the kind of value node; errors are recorded and that member is
        /// skipped.
        /// </summary>
        private void GetObject_SetMembersValues(DmlObjectNodeBase dmlObjectNode)
        {
            //sort all dmlMemberNodes based on serialization priority
            DmlMemberNode[] sortedDmlMemberNodes =
                dmlObjectNode.Members.Select(m => new { DmlMemberNode = m, SerializationPriority = m.DeclaringType.GetPropertyByName(m.Name).SerializationPriority })
                    .OrderByDescending(i => i.SerializationPriority)
                    .Select(i => i.DmlMemberNode).ToArray();

            // OrderByDescending is stable, so members of equal priority keep document order:
            // priorities 0, 5, 0 become 5, then both 0 members as written.
            foreach (DmlMemberNode dmlMemberNode in sortedDmlMemberNodes)
            {
                // The lookup goes through the declaring type the reader recorded, so inherited and
                // managed properties resolve on the type that defines them.
                var propertyAbstraction = dmlMemberNode.DeclaringType.GetPropertyByName(dmlMemberNode.Name);

                // Collections are filled in place through the getter, so the owning type must
                // create the list itself; they are never assigned. Arrays cannot grow, so they are
                // built from the items and assigned below.
                if (dmlMemberNode.ValueNode is DmlCollectionNode && !propertyAbstraction.PropertyType.Type.IsArray)
                {
                    System.Collections.IList collection = (System.Collections.IList)propertyAbstraction.GetValue(dmlObjectNode.Instance);
                    if (collection == null)
                    {
                        _serializationContext.AddError("Cannot add items to the collection because it is 'null'.");
                    }
                    else
                    {
                        FillCollection(collection, dmlMemberNode);
                    }
                    continue;
                }

                // Non-collection values need a setter; a read-only property is reported and left
                // unchanged.
                if (!propertyAbstraction.IsWritable)
                {
                    _serializationContext.AddError(String.Format("Property '{0}' defined by type '{1}' cannot have a value assigned to it because it is read-only.", propertyAbstraction.Name, dmlObjectNode.InstanceType));
                    continue;
                }

                // ignore marks a deferred extension, whose result is not assigned here.
                bool ignore = false;
                object value = null;

                if (dmlMemberNode.ValueNode is DmlStringValueNode)
                {
                    // The converter receives the target instance and property name, so it can see
                    // which object and property it fills.
                    TypeDescriptorContext typeDescriptorContext = CreateTypeDescriptorContext(dmlObjectNode.Instance, dmlMemberNode.Name);

                    string errorMessage;
                    if (!Utilities.TryGetValueFromStringRepresentation(typeDescriptorContext, propertyAbstraction.PropertyType.Type, ((DmlStringValueNode)dmlMemberNode.ValueNode).Value, out value, out errorMessage))
                    {
                        _serializationContext.AddError(errorMessage);
                    }
                }
                else if (dmlMemberNode.ValueNode is DmlObjectNode)
                {
                    value = GetObject((DmlObjectNode)dmlMemberNode.ValueNode);
                }
                else if (dmlMemberNode.ValueNode is DmlMarkupExtensionNode)
                {
                    DmlMarkupExtensionNode dmlMarkupExtensionNode = (DmlMarkupExtensionNode)dmlMemberNode.ValueNode;
                    MarkupExtension markupExtension = CreateMarkupExtension(dmlMarkupExtensionNode);

                    if (markupExtension == null)
                    {
                        break;
                    }

                    MarkupExtensionContext markupExtensionContext = CreateMarkupExtensionContext(dmlMemberNode);

                    // A deferred extension is queued with its target instance and property, so it
                    // runs only once every object in the graph exists.
                    if (markupExtension.DeferExecution())
                    {
                        MarkupExtensionExecution markupExtensionExecution = new MarkupExtensionExecution(dmlObjectNode.Instance, propertyAbstraction, markupExtension, markupExtensionContext);
                        _deferredMarkupExtensionExecutions.Add(markupExtensionExecution);
                        ignore = true;
                    }
                    else
                    {
                        value = markupExtension.ProvideValue(markupExtensionContext);
                    }

                }
                else if (dmlMemberNode.ValueNode is DmlXmlValueNode)
                {
                    value = ((DmlXmlValueNode)dmlMemberNode.ValueNode).XElement;
                }
                else if (dmlMemberNode.ValueNode is DmlCollectionNode)
                {
                    // Items are collected first, then copied into a new array of the element type:
                    // a string[] property with two items receives a new string[2].
                    System.Collections.ArrayList items = new System.Collections.ArrayList();
                    FillCollection(items, dmlMemberNode);
                    value = items.ToArray(propertyAbstraction.PropertyType.Type.GetElementType());
                }
                else
                {
                    _serializationContext.AddError(String.Format("Invalid DML node type '{0}'", dmlMemberNode.ValueNode.GetType()));
                    continue;
                }

                if (!ignore)
                {
                    propertyAbstraction.SetValue(dmlObjectNode.Instance, value);
                }
            }
        }

        /// <summary>
        /// The owning instance comes from the parent node, which is why callers set Instance before
        /// member values are assigned.
        /// </summary>
        private MarkupExtensionContext CreateMarkupExtensionContext(DmlMemberNode dmlMemberNode)
        {
            object instance = dmlMemberNode.ParentNode.Instance;

            return new MarkupExtensionContext(_serializationContext, instance, dmlMemberNode.Name);
        }

        private TypeDescriptorContext CreateTypeDescriptorContext(object instance, string propertyName)
        {
            return new TypeDescriptorContext(_serializationContext, instance, propertyName);
        }

        /// <summary>
        /// Builds each item node in document order, stores the instance back on the item node and
        /// appends it. Items already in the list stay, so any initial contents come first.
        /// </summary>
        private void FillCollection(System.Collections.IList collection, DmlMemberNode dmlMemberNode)
        {
            DmlCollectionNode dmlCollectionNode = ((DmlCollectionNode)dmlMemberNode.ValueNode);

            foreach (DmlObjectNode item in dmlCollectionNode.Items)
            {
                item.Instance = GetObject(item);
                collection.Add(item.Instance);
            }

        }

        /// <summary>
        /// Picks the first constructor whose parameter count equals the number of argument strings,
        /// without comparing parameter types; one string selects a one-parameter constructor. Each
        /// string is converted to its parameter's type with a context holding no instance or
        /// property.
        /// </summary>
        private MarkupExtension CreateMarkupExtension(DmlMarkupExtensionNode dmlMarkupExtensionNode)
        {
            ConstructorInfo[] constructors = dmlMarkupExtensionNode.InstanceType.Type.GetConstructors();
            ConstructorInfo selectedConstructor = constructors.FirstOrDefault(c => c.GetParameters().Length == dmlMarkupExtensionNode.ConstructorParameterValueStrings.Length);

            if (selectedConstructor == null)
            {
                _serializationContext.AddError(String.Format("The markup extension expression '{0}' is invalid because no constructor of the markup extension '{1}' accepts '{2}' parameters.",
                    dmlMarkupExtensionNode.MarkupExtensionExpression, dmlMarkupExtensionNode.MarkupExtensionName, dmlMarkupExtensionNode.ConstructorParameterValueStrings.Length));
                return null;
            }

            ParameterInfo[] constructorParameters = selectedConstructor.GetParameters();
            object[] constructorParameterValues = new object[dmlMarkupExtensionNode.ConstructorParameterValueStrings.Length];

            for (int i = 0; i < constructorParameters.Length; ++i)
            {
                TypeDescriptorContext typeDescriptorContext = CreateTypeDescriptorContext(null, null);
                string errorMessage;
                if (!Utilities.TryGetValueFromStringRepresentation(typeDescriptorContext, constructorParameters[i].ParameterType, dmlMarkupExtensionNode.ConstructorParameterValueStrings[i], out constructorParameterValues[i], out errorMessage))
                {
                    _serializationContext.AddError(errorMessage);
                }
            }

            MarkupExtension markupExtension = (MarkupExtension)selectedConstructor.Invoke(constructorParameterValues);
            // The node keeps the instance so the named members below, and their markup extension
            // contexts, can reach it.
            markupExtension.SerializationContext = _serializationContext;

            dmlMarkupExtensionNode.Instance = markupExtension;

            // Named members go through the same routine as object members, so they may hold nested
            // objects or extensions.
            GetObject_SetMembersValues(dmlMarkupExtensionNode);

            return markupExtension;
        }
    }
}
