/*
 * Turns a DML XML tree into a graph of DML nodes. Read first registers the root element's
 * namespace declarations. GetDmlObjectNode then resolves each element to a type and passes its
 * attributes to GetDmlMemberNode_String and its child elements to GetDmlMemberNode_XElement. Those
 * two recurse back into GetDmlObjectNode, GetDmlCollectionNode or GetDmlMarkupExtensionNode.
 * Problems are logged on the shared serialization context, and the failing node or member is
 * dropped by returning null, so reading continues past errors. Registered names and the set of
 * consumed elements belong to the reader instance and span the whole tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using System.Reflection;

namespace Cyledex.Dml
{
	/// <summary>
	/// Provides functionality for reading objects defined in DML.
	/// </summary>
	internal class DmlXmlReader
	{
		/// <summary>
		/// Supplies the namespace-to-type lookup, the type abstractions and the error list used by
		/// every method here.
		/// </summary>
		private SerializationContext _serializationContext;

		/// <summary>
		/// Maps each Name attribute value to its object node; a second object with the same value
		/// is logged and rejected in GetDmlMemberNode_String, so names stay unique within one
		/// reader.
		/// </summary>
		private Dictionary<string, DmlObjectNode> _idToDmlObjectNodeMappings = new Dictionary<string, DmlObjectNode>();

		/// <summary>
		/// Contains all the elements which had been processed and can be ignored.
		/// </summary>
		private HashSet<XObject> _processedXObjects = new HashSet<XObject>();

		internal DmlXmlReader(SerializationContext serializationContext)
		{
			_serializationContext = serializationContext;
		}

		/// <summary>
		/// Attribute names the reader handles itself; a listed name that the type does not define
		/// as a property is accepted silently instead of raising an error.
		/// </summary>
		private static readonly string[] _specialDmlAttributeNames = { "Name" };

		/// <summary>
		/// Reads properties of the specified DML object provided as XML and creates a <see cref="DmlObjectNode"/>.
		/// </summary>
		/// <param name="objectXElement">XML element that represents the DML object.</param>
		/// <returns><see cref="DmlObjectNode"/> project with information for the specified object.</returns>
		public DmlObjectNode Read(XElement objectXElement)
		{
			// Must run before any type lookup, since every element and attribute name below is
			// resolved through these declarations; only the root element's xmlns attributes are
			// registered.
			this.CreateNamespaceDeclarations(objectXElement);
			return (DmlObjectNode)GetDmlObjectNode(objectXElement);
		}

		/// <summary>
		/// Builds the node for one element: the type first, then one member per attribute, then one
		/// per child element, each group in document order. Returns null after logging an error
		/// when no type can be resolved.
		/// </summary>
		private DmlObjectNodeBase GetDmlObjectNode(XElement objectXElement)
		{
			Type newObjectType;
			string elementName = objectXElement.Name.LocalName;

			newObjectType = _serializationContext.NamespaceDeclarationManager.GetType(objectXElement.Name.NamespaceName, elementName);
			if (newObjectType == null)
			{
				// If the plain local name is unknown, a type with an 'Extension' suffix is tried,
				// so an element Foo can resolve to FooExtension.
				elementName += "Extension";
				newObjectType = _serializationContext.NamespaceDeclarationManager.GetType(objectXElement.Name.NamespaceName, elementName);
			}

			if (newObjectType == null)
			{
				_serializationContext.AddError(string.Format("Could not find the type for the element '{0}'.", objectXElement.Name));
				return null;
			}

			DmlObjectNodeBase newObjectDmlNode;
			// Element types deriving from MarkupExtension are built as markup extension nodes
			// rather than plain object nodes.
			if (typeof(MarkupExtension).IsAssignableFrom(newObjectType))
			{
				newObjectDmlNode = new DmlMarkupExtensionNode();
			}
			else
			{
				newObjectDmlNode = new DmlObjectNode();
			}
			newObjectDmlNode.InstanceType = _serializationContext.GetAbstractionForType(newObjectType);

			// Namespace declaration attributes never become members, on any element.
			IEnumerable<XAttribute> memberNamedAttributes = objectXElement.Attributes().Where(xa => !xa.IsNamespaceDeclaration);
			foreach (XAttribute memberNamedAttribute in memberNamedAttributes)
			{
				DmlMemberNode dmlMemberNode = GetDmlMemberNode_String(memberNamedAttribute.Name.NamespaceName, memberNamedAttribute.Name.LocalName, memberNamedAttribute.Value, newObjectDmlNode);
				if (dmlMemberNode != null)
				{
					newObjectDmlNode.AddMember(dmlMemberNode);
				}
			}

			IEnumerable<XElement> memberElementNodes = objectXElement.Elements();
			foreach (XElement memberXElement in memberElementNodes)
			{
				// Skips elements already consumed as content collection items. For example, with
				// undotted children A, B and C feeding a list content property, A builds the whole
				// collection and marks all three, so B and C are not read again.
				if (!_processedXObjects.Contains(memberXElement))
				{
					DmlMemberNode dmlMemberNode = GetDmlMemberNode_XElement(memberXElement, newObjectDmlNode);
					if (dmlMemberNode != null)
					{
						newObjectDmlNode.AddMember(dmlMemberNode);
					}
				}
			}

			return newObjectDmlNode;
		}

		/// <summary>
		/// Turns one attribute-style member and its string value into a member node; the name is
		/// either plain or 'Type.Member' for an attached member. Also used for named markup
		/// extension parameters. Returns null after a logged error, or silently for a Name
		/// attribute the type has no property for.
		/// </summary>
		private DmlMemberNode GetDmlMemberNode_String(string elementNamespace, string elementName, string memberValueString, DmlObjectNodeBase dmlObjectNode)
		{
			bool isContentProperty = false;
			string[] memberNameSplit = elementName.Split('.');
			TypeAbstraction declaringTypeAbstraction;
			string memberName;

			if (memberNameSplit.Length == 1)
			{
				declaringTypeAbstraction = dmlObjectNode.InstanceType;
				memberName = memberNameSplit[0];
				// An attribute counts as content only when its name matches the content property,
				// e.g. Text="x" on a type whose content property is Text.
				isContentProperty = (dmlObjectNode.InstanceType.ContentProperty != null && memberName == dmlObjectNode.InstanceType.ContentProperty.Name);
			}
			else if (memberNameSplit.Length == 2) //attached member name
			{
				string declaringTypeLocalName = memberNameSplit[0];
				// The declaring type is looked up in the attribute's own namespace, which under
				// XML rules is empty for an unprefixed attribute.
				Type declaringInstanceType = _serializationContext.NamespaceDeclarationManager.GetType(elementNamespace, declaringTypeLocalName);
				if (declaringInstanceType == null)
				{
					_serializationContext.AddError(string.Format("Attached property '{0}' is invalid because the type '{1}' does not exist.", elementName, declaringTypeLocalName));
					return null;
				}
				declaringTypeAbstraction = _serializationContext.GetAbstractionForType(declaringInstanceType);
				memberName = memberNameSplit[1];
			}
			else
			{
				// Names with more than one dot, such as 'A.B.C', end up here.
				_serializationContext.AddError(string.Format("Unexpected XML element named '{0}'", elementName));
				return null;
			}

			bool isSpecialDmlAttribute = false;
			if (_specialDmlAttributeNames.Contains(memberName))
			{
				isSpecialDmlAttribute = true;
				// Only plain object nodes register their Name. Registration happens before the
				// property check, so the name is recorded even when the type has no Name property
				// and no member is produced.
				if (dmlObjectNode.NodeType == DmlNodeType.Object && memberName.Equals("Name"))
				{
					if (_idToDmlObjectNodeMappings.ContainsKey(memberValueString))
					{
						_serializationContext.AddError(string.Format("The name '{0}' is already used by another object.", memberValueString));
						return null;
					}
					dmlObjectNode.Name = memberValueString;
					_idToDmlObjectNodeMappings.Add(dmlObjectNode.Name, (DmlObjectNode)dmlObjectNode);
				}
			}

			// For 'Type.Member' names the property is looked up on the attached type, not on the
			// object's own type.
			PropertyAbstraction propertyAbstractionOnDmlObject = declaringTypeAbstraction.GetPropertyByName(memberName);
			if (propertyAbstractionOnDmlObject == null)
			{
				if (isSpecialDmlAttribute)
					return null;

				_serializationContext.AddError(string.Format("The type '{0}' doesn't define property '{1}'", dmlObjectNode.InstanceType, memberName));
				return null;
			}

			DmlNode dmlMemberValueNode;
			// A braced value becomes a markup extension node. Any other value stays a plain
			// string, and so does a braced value whose expression failed to parse; that error is
			// already logged.
			DmlMarkupExtensionNode dmlMarkupExtensionNode = GetDmlMarkupExtensionNode(memberValueString);
			if (dmlMarkupExtensionNode != null)
			{
				dmlMemberValueNode = dmlMarkupExtensionNode;
			}
			else
			{
				dmlMemberValueNode = new DmlStringValueNode(memberValueString);
			}

			return new DmlMemberNode(memberName, propertyAbstractionOnDmlObject.PropertyType, dmlMemberValueNode, isContentProperty, declaringTypeAbstraction);
		}

		/// <summary>
		/// Turns one child element into a member. An undotted element is itself a value for the
		/// type's content property; a 'Type.Member' element is a property element whose children
		/// hold the value.
		/// </summary>
		private DmlMemberNode GetDmlMemberNode_XElement(XElement memberXElement, DmlObjectNodeBase dmlObjectNode)
		{
			bool isContentProperty = false;
			string[] memberNameSplit = memberXElement.Name.LocalName.Split('.');
			TypeAbstraction declaringTypeAbstraction;
			string memberName;


			if (memberNameSplit.Length == 1)
			{
				// An undotted child is the value itself, so the type must declare a content
				// property to receive it.
				if (dmlObjectNode.InstanceType.ContentProperty == null)
				{
					_serializationContext.AddError(string.Format("Unexpected element '{0}'. Type '{1}' does not define a content property.", memberXElement.Name.LocalName, dmlObjectNode.InstanceType));
					return null;
				}

				declaringTypeAbstraction = dmlObjectNode.InstanceType;
				memberName = dmlObjectNode.InstanceType.ContentProperty.Name;
				isContentProperty = true;
			}
			else if (memberNameSplit.Length == 2)
			{
				string declaringTypeLocalName = memberNameSplit[0];
				// The declaring type is resolved in the element's namespace, so 'Type.Member' may
				// name a type other than the parent's, as with attached members.
				Type declaringInstanceType = _serializationContext.NamespaceDeclarationManager.GetType(memberXElement.Name.NamespaceName, declaringTypeLocalName);
				if (declaringInstanceType == null)
				{
					_serializationContext.AddError(string.Format("Cannot resolve the declaring type from '{0}'.", memberXElement.Name));
					return null;
				}

				declaringTypeAbstraction = _serializationContext.GetAbstractionForType(declaringInstanceType);
				memberName = memberNameSplit[1];
			}
			else
			{
				_serializationContext.AddError(string.Format("Unexpected XML element named '{0}'", memberXElement.Name.LocalName));
				return null;
			}

			PropertyAbstraction propertyAbstractionOnDmlObject = declaringTypeAbstraction.GetPropertyByName(memberName);
			if (propertyAbstractionOnDmlObject == null)
			{
				_serializationContext.AddError(string.Format("Type '{0}' does not define property '{1}'.", declaringTypeAbstraction, memberName));
				return null;
			}

			DmlNode dmlMemberValueNode;
			// XmlDataExtension's Xml member keeps raw XML instead of reading it as DML objects.
			if (dmlObjectNode is DmlMarkupExtensionNode &&
				((DmlMarkupExtensionNode)dmlObjectNode).InstanceType.Type == typeof(XmlDataExtension) &&
				memberName == "Xml")
			{
				XElement xmlDataElement;
				if (isContentProperty)
				{
					xmlDataElement = memberXElement;
				}
				else
				{
					// SingleOrDefault yields null when there are no children, which is logged, and
					// throws when the property element has more than one child.
					xmlDataElement = memberXElement.Elements().SingleOrDefault();
					if (xmlDataElement == null)
					{
						_serializationContext.AddError(string.Format("A value XML element for the member '{0}' is missing", memberName));
						return null;
					}
				}

				// The copy constructor deep-copies the element, so the stored XML has no parent in
				// the source tree.
				xmlDataElement = new XElement(xmlDataElement);
				dmlMemberValueNode = new DmlXmlValueNode(xmlDataElement);
			}
			else if (propertyAbstractionOnDmlObject.PropertyType.Type == typeof(string))
			{
				// XElement.Value concatenates all descendant text, so markup nested in a string
				// property element is flattened to text.
				string dmlMemberValueString = memberXElement.Value;
				dmlMemberValueNode = new DmlStringValueNode(dmlMemberValueString);
			}
			else if (propertyAbstractionOnDmlObject.PropertyType.Type.GetInterfaces().Any(i => i == typeof(System.Collections.IList)))
			{
				XElement[] collectionItemElements;
				if (isContentProperty)
				{
					// In the content case the collection takes every undotted sibling under the
					// same parent, not just this element, so one call gathers all content items at
					// once.
					collectionItemElements = memberXElement.Parent.Elements().Where(e => !e.Name.LocalName.Contains('.')).ToArray();
				}
				else
				{
					collectionItemElements = memberXElement.Elements().ToArray();
					if (collectionItemElements == null)
					{
						_serializationContext.AddError(string.Format("A value XML element for the member '{0}' is missing", memberName));
						return null;
					}
				}
				dmlMemberValueNode = GetDmlCollectionNode(Utilities.GetCollectionItemType(propertyAbstractionOnDmlObject.PropertyType.Type), collectionItemElements);
			}
			else
			{
				XElement memberValueElement;
				if (isContentProperty)
				{
					// As content the element itself is the object value; otherwise the property
					// element must wrap exactly one object element.
					memberValueElement = memberXElement;
				}
				else
				{
					memberValueElement = memberXElement.Elements().SingleOrDefault();
					if (memberValueElement == null)
					{
						_serializationContext.AddError(string.Format("A value XML element for the member '{0}' is missing", memberName));
						return null;
					}
				}
				dmlMemberValueNode = GetDmlObjectNode(memberValueElement);
			}

			return new DmlMemberNode(memberName, propertyAbstractionOnDmlObject.PropertyType, dmlMemberValueNode, isContentProperty, declaringTypeAbstraction);
		}

		/// <summary>
		/// Builds a collection node from item elements and keeps only results of Object node type.
		/// Null results (already logged) are dropped; other node types are logged and skipped.
		/// </summary>
		private DmlCollectionNode GetDmlCollectionNode(Type itemType, IEnumerable<XElement> itemXElements)
		{
			DmlCollectionNode dmlCollectionNode = new DmlCollectionNode();
			dmlCollectionNode.ItemType = itemType;
			foreach (XElement itemXElement in itemXElements)
			{
				DmlObjectNodeBase childObjectNode = GetDmlObjectNode(itemXElement);
				if (childObjectNode != null)
				{
					if (childObjectNode.NodeType != DmlNodeType.Object)
					{
						//skip
						_serializationContext.AddError(string.Format("DML node of type '{0}' cannot be a child of the DML collection node.", childObjectNode.NodeType));
					}
					else
					{
						dmlCollectionNode.AddItem((DmlObjectNode)childObjectNode);
					}
				}
			}
			// Runs after all items are read and marks every item element, rejected ones included,
			// so the parent's loop in GetDmlObjectNode does not visit them again as content.
			MarkXObjectsAsProcessed(itemXElements.ToArray());
			return dmlCollectionNode;
		}

		/// <summary>
		/// Parses a braced attribute value into a markup extension node, e.g. '{p:Foo a, B=c}'
		/// gives prefix 'p', name 'Foo', constructor value 'a' and named value B='c'. Returns null
		/// with no error when the value is not braced, and null with an error for any later
		/// failure.
		/// </summary>
		private DmlMarkupExtensionNode GetDmlMarkupExtensionNode(string markupExtensionString)
		{
			string meExpression; //ex, meExpression = 'static:DateTime.Now'

			// Whitespace is allowed around the braces; the greedy group keeps any whitespace just
			// inside the closing brace, which the next pattern tolerates.
			string meExpressionPattern = @"^\s*[{]\s*(?<EXPRESSION>.*)\s*[}]\s*$";
			Match meExpressionMatch = Regex.Match(markupExtensionString, meExpressionPattern);
			if (!meExpressionMatch.Success)
			{
				return null;
			}
			meExpression = meExpressionMatch.Groups["EXPRESSION"].Value;

			// The expression is an optional 'prefix:', a name, then optionally whitespace and a
			// body holding all parameters.
			string markupExtensionExpressionPattern = @"^(?:(?<NAMESPACE>[A-Z,a-z][A-Z,a-z,0-9,_]*)[:]){0,1}(?<NAME>[A-Z,a-z][A-Z,a-z,0-9,_]*)\s*(?:\s+(?<BODY>.*)){0,1}$";
			Match markupExtensionExpressionMatch = Regex.Match(meExpression, markupExtensionExpressionPattern);
			if (!markupExtensionExpressionMatch.Success)
			{
				_serializationContext.AddError(string.Format("The markup extension expression '{0}' is invalid.", meExpression));
				return null;
			}

			string meNamespacePrefix = markupExtensionExpressionMatch.Groups["NAMESPACE"].Value;
			string meName = markupExtensionExpressionMatch.Groups["NAME"].Value;
			string meExpressionConstructorParametersAndProperties = markupExtensionExpressionMatch.Groups["BODY"].Value;

			//split and clasify constructor parameters and named (property setter) parameters
			List<string> meConstructorParameterValues = new List<string>();
			Dictionary<string, string> meNamedParameterValues = new Dictionary<string, string>();
			// Empty pieces are dropped, so 'a,,b' yields two parameters; a comma cannot appear
			// inside a parameter value.
			string[] meConstructorAndPropertyParametersSplit = meExpressionConstructorParametersAndProperties.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string constructorAndPropertyParameters in meConstructorAndPropertyParametersSplit)
			{
				string cp = constructorAndPropertyParameters.Trim();
				string constructorOrPropertyParameterPattern = @"^(?:(?<PROPERTY>(?<PROPERTY_NAME>[A-Z,a-z][A-Z,a-z,0-9,_]*)\s*=\s*(?<PROPERTY_VALUE>\S+))|(?<CONSTRUCTOR_PARAM>\S+))$";
				Match constructorOrPropertyParameterMatch = Regex.Match(cp, constructorOrPropertyParameterPattern);

				// A 'name=value' piece is a named property setter; anything else is a positional
				// constructor value.
				if (constructorOrPropertyParameterMatch.Groups["PROPERTY"].Success)
				{
					// A repeated property name makes Dictionary.Add throw rather than log an
					// error.
					meNamedParameterValues.Add(constructorOrPropertyParameterMatch.Groups["PROPERTY_NAME"].Value,
											   constructorOrPropertyParameterMatch.Groups["PROPERTY_VALUE"].Value);
				}
				else
				{
					// Positional values must all come before named ones: 'a, B=c' is accepted, but
					// 'B=c, a' is logged and rejected.
					if (meNamedParameterValues.Count > 0)
					{
						_serializationContext.AddError(string.Format("The markup extension expression '{0}' is invalid because the constructor parameters and the property value setter expressions order is invalid.", meExpression));
						return null;
					}

					meConstructorParameterValues.Add(constructorOrPropertyParameterMatch.Groups["CONSTRUCTOR_PARAM"].Value);
				}
			}

			//get the correct namespace
			NamespaceDeclaration markupExtensionNamespaceDeclaration = _serializationContext.NamespaceDeclarationManager.NamespaceDeclarations.SingleOrDefault(nd => nd.Prefix.Equals(meNamespacePrefix));
			// An unprefixed expression matches the declaration with an empty prefix, i.e. the
			// default xmlns registered by CreateNamespaceDeclarations.
			if (markupExtensionNamespaceDeclaration == null)
			{
				_serializationContext.AddError(string.Format("Markup extension name '{0}' is invalid: Namespace for the prefix '{1}' is not defined.", meName, meNamespacePrefix));
				return null;
			}

			// Unlike GetDmlObjectNode, the 'Extension'-suffixed name is tried first, so Foo
			// resolves to FooExtension when both types exist.
			Type markupExtensionType = _serializationContext.NamespaceDeclarationManager.GetType(markupExtensionNamespaceDeclaration, meName + "Extension");
			if (markupExtensionType == null)
			{
				markupExtensionType = _serializationContext.NamespaceDeclarationManager.GetType(markupExtensionNamespaceDeclaration, meName);
			}

			if (markupExtensionType == null)
			{
				_serializationContext.AddError(string.Format("Markup extension type for name '{0}' could not be found.", meName));
				return null;
			}

			DmlMarkupExtensionNode dmlMarkupExtensionNode = new DmlMarkupExtensionNode();
			dmlMarkupExtensionNode.MarkupExtensionName = meName;
			dmlMarkupExtensionNode.MarkupExtensionExpression = meExpression;
			dmlMarkupExtensionNode.InstanceType = _serializationContext.GetAbstractionForType(markupExtensionType);
			// Positional values stay raw strings; named values become member nodes checked against
			// the extension type.
			dmlMarkupExtensionNode.ConstructorParameterValueStrings = meConstructorParameterValues.ToArray();

			foreach (KeyValuePair<string, string> namedParameter in meNamedParameterValues)
			{
				// Named values take the attribute path with no namespace, so a value such as
				// '{q:Bar}' is itself parsed as a nested markup extension.
				DmlMemberNode dmlMemberNode = GetDmlMemberNode_String(null, namedParameter.Key, namedParameter.Value, dmlMarkupExtensionNode);
				if (dmlMemberNode != null)
				{
					dmlMarkupExtensionNode.AddMember(dmlMemberNode);
				}
			}

			return dmlMarkupExtensionNode;
		}

		/// <summary>
		/// Registers each xmlns attribute with the namespace manager and treats its value as a CLR
		/// namespace name; 'xmlns' maps to the empty prefix and 'xmlns:p' to 'p'.
		/// </summary>
		private void CreateNamespaceDeclarations(XElement objectXElement)
		{
			IEnumerable<XAttribute> namespaceDelclarations = objectXElement.Attributes().Where(xa => xa.IsNamespaceDeclaration);
			foreach (XAttribute namespaceDecl in namespaceDelclarations)
			{
				// A default xmlns attribute has no namespace of its own, while a prefixed one
				// lives in the xmlns namespace with the prefix as its local name.
				string namespacePrefix = namespaceDecl.Name.Namespace == XNamespace.None ? "" : namespaceDecl.Name.LocalName;
				string clrNamespaceName = namespaceDecl.Value;
				this._serializationContext.NamespaceDeclarationManager.TryAddDeclaration(clrNamespaceName, namespacePrefix);
			}
		}

		/// <summary>
		/// Returns the text between a leading '{' and a trailing '}', e.g. '{x}' gives 'x', and
		/// null otherwise.
		/// </summary>
		private string GetMarkupExtensionExpression(string valueNodeString)
		{
			if (valueNodeString[0] == '{' && valueNodeString[valueNodeString.Length - 1] == '}')
			{
				return valueNodeString.Substring(1, valueNodeString.Length - 2);
			}
			return null;
		}

		private bool IsMarkupExtensionType(Type type)
		{
			return type.IsAssignableFrom(typeof(MarkupExtension));
		}

		/// <summary>
		/// Adds elements to the consumed set shared across the read; adding the same element again
		/// has no effect.
		/// </summary>
		private void MarkXObjectsAsProcessed(params XObject[] xObjects)
		{
			foreach (XObject xObject in xObjects)
				_processedXObjects.Add(xObject);
		}
	}
}
