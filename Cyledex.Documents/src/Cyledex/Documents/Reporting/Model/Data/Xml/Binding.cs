/*
 * Evaluates an XPath binding path against every XML element held by the source, using the first
 * element of the current data context as the context node. The outcomes are merged into one XML
 * value object. Results that read as simple values win over node lists: strings, doubles,
 * booleans, and DST string or date-time elements. Otherwise all returned nodes are concatenated.
 * The value type loaded from the binding definition travels with the result.
 */
using Cyledex.Xml;
using Cyledex.Documents.Reporting.Reporting.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.XPath;
using Cyledex.Documents.Reporting.Model.Definitions;
using System;
using Cyledex.Xml.XPath;

namespace Cyledex.Documents.Reporting.Model.Data.Xml
{
	/// <summary>
	/// Represents a script element that binds one of the document fields to a property from a native XML object model.
	/// </summary>
	[ComVisible(true)]
	public class Binding : BindingBase
	{
		/// <summary>
		/// Value type from the binding definition; it stays null until OnLoadDefinitionData runs.
		/// </summary>
		Type _dataContentType;

		internal Binding(DocumentGenerator ownerGenerator) : base(ownerGenerator) {}

		/// <exclude/>
		public override DataKind DataKind 
		{
			get { return DataKind.Xml; }
		}

		/// <exclude/>
		protected override void OnGetResult(DataContext currentDataContext, out bool isFound, out string errorMessage, out ValueObjectBase bindingResultValueObject)
		{
			isFound = true;
			errorMessage = null;
			bindingResultValueObject = null;

			if (string.IsNullOrEmpty(this.Path))
			{
				bindingResultValueObject = this.Source.ValueObject;
				return;
			}

			object untypedValue = null;
			List<XmlNode> xmlNodesArray = null;
			object singleValue = null;
			var currentXmlNode = currentDataContext != null ? ((ValueObject)currentDataContext.ValueObject).GetNodes().OfType<XmlElement>().FirstOrDefault() : null;

			// The XPath is evaluated against every source node and the resulting nodes are aggregated.
			foreach (XmlElement itemXmlNode in ((ValueObject)this.Source.ValueObject).GetNodes().OfType<XmlElement>())
			{
				untypedValue = null;

				try
				{
					// The first XPath error from any source element ends evaluation with isFound
					// false and the exception text in the message.
					untypedValue = this.GetOwnerGenerator().GetXmlObjectModel().XPathEvaluate(itemXmlNode, currentXmlNode, this.Path);
				}
				catch (System.Xml.XPath.XPathException ex)
				{
					isFound = false;
					errorMessage = string.Format(ReportingTextResources.XmlObjectDataBinding_InvalidPathExpression_Info, this.Path, ex.Message);
					bindingResultValueObject = null;
					return;
				}
				catch (Cyledex.Xml.XPath.XPathExecutionException ex)
				{
					isFound = false;
					errorMessage = string.Format(ReportingTextResources.XmlObjectDataBinding_InvalidPathExpression_Info, this.Path, ex.Message);
					bindingResultValueObject = null;
					return;
				}
				object convertedValue;

				// When several source elements give simple values, the last one is kept, and any
				// simple value discards the collected nodes.
				if (this.ConvertValueToSimpleType(untypedValue, out convertedValue))
				{
					singleValue = convertedValue;
				}
				else if (untypedValue is List<XmlNode>)
				{
					if (xmlNodesArray == null)
					{
						// The list from the first evaluation is reused as the accumulator, and
						// later lists are appended to it.
						xmlNodesArray = (List<XmlNode>)untypedValue;
					}
					else
					{
						xmlNodesArray.AddRange((List<XmlNode>)untypedValue);
					}
				}
			}
			
			if (singleValue != null)
			{
				bindingResultValueObject = ValueObjectBase.Create(DataKind.Xml, singleValue, _dataContentType);
			}
			else
			{
				// With no source element or no returned nodes, the result is an empty node array
				// and isFound stays true.
				bindingResultValueObject = ValueObjectBase.Create(DataKind.Xml, xmlNodesArray != null ? xmlNodesArray.ToArray() : new XmlNode[0], _dataContentType);
			}
		}

		private bool ConvertValueToSimpleType(object value, out object result)
		{
			var valueAsList = value as IList<XmlNode>;

			// Only a non-empty list whose first item is an element can hold a DST simple value;
			// later items are ignored.
			if (valueAsList != null && valueAsList.Count > 0 && valueAsList[0] is XmlElement)
			{
				// Check if valueAsList[0] represents a simple type
				if (valueAsList[0].NamespaceURI.Equals(Core.Consts.DSTNamespaceName))
				{
					if (valueAsList[0].LocalName.Equals(XN.dste.str.LocalName)
						&& ((XmlElement)valueAsList[0]).Attributes[XN.dste._isListItem.LocalName, XN.dste._isListItem.NamespaceName] == null)
					{
						// This is a DtsString.
						result = ((XmlElement)valueAsList[0]).InnerText;
						return true;
					}

					if (valueAsList[0].LocalName.Equals(XN.dste.dateTime.LocalName)
						&& ((XmlElement)valueAsList[0]).Attributes[XN.dste._isListItem.LocalName, XN.dste._isListItem.NamespaceName] == null)
					{
						// This is a DtsDateTime.
						var dts = XmlValueReader.GetAttribute(valueAsList[0], XN.dste._value);

						// A date-time element is not simple if its value is missing or if
						// DateTime.TryParse rejects it under the current culture. The caller then
						// keeps it as a node list.
						if (string.IsNullOrEmpty(dts))
						{
							result = null;
							return false;
						}

						DateTime dateTime;

						if (DateTime.TryParse(dts, out dateTime))
						{
							result = dateTime;
							return true;
						}

						result = null;
						return false;
					}
				}

				result = null;
				return false;
			}

			// Booleans, doubles and strings are the scalar results XPath evaluation can return,
			// and they pass through unchanged.
			if (value is System.Boolean || value is System.Double || value is string)
			{
				result = value;
				return true;
			}

			result = null;
			return false;
		}

		/// <exclude/>
		protected override internal bool OnLoadDefinitionData(ElementBase element, BindingDefinition bindingDefinition)
		{
			base.OnLoadDefinitionData(element, bindingDefinition);
			_dataContentType = ((BindingDefinition)bindingDefinition).GetValueType();
			return true;
		}
	}
}
