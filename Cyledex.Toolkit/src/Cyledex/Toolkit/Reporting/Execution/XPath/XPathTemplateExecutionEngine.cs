using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.DataObjects;
using Cyledex.Toolkit.Reporting.Model.XPath;
using Cyledex.Toolkit.Reporting.Model.XPath.ScriptingEngineData;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using Cyledex.Xml.XPath;
using System.Linq;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using Cyledex.Xml;
using static Cyledex.Xml.XPath.XPathExecutor;
using Color = Cyledex.Toolkit.Documents.Color;


namespace Cyledex.Toolkit.Reporting.Execution.XPath
{
	internal class XPathTemplateExecutionEngine : ExecutionEngine
	{
		#region Constructors

		internal XPathTemplateExecutionEngine(ReportTemplate templateMDO, IDictionary<string, object> dataSourceNameToUserProvidedValueMappings)
			: base(templateMDO, dataSourceNameToUserProvidedValueMappings)
		{
			// The executor is built in the constructor from the base class's data source mappings,
			// so those must be populated before this runs.
			XPathExecutor = CreateXPathExecutor();
		}

		#endregion

		#region Private and protected fields and properties

		private const string DISPLAY_TEXT_GENERAL_ERROR = "#ERROR#";
		private const string DISPLAY_TEXT_MULTIVALUE_ERROR = "#MULTIVALUE_ERROR#";
		private const string DISPLAY_TEXT_CONVERSION_ERROR = "#CONVERSION_ERROR#";
		private const string IIF_EXPRESSION_SCRIPT_PATTERN = @"^\s*iif\s*[(]";
		/// <summary>
		/// Compiled once and shared by all instances, because it is tested for every field whose
		/// conversion fails.
		/// </summary>
		private static readonly Regex _iifExpressionScriptRegex = new Regex(IIF_EXPRESSION_SCRIPT_PATTERN, RegexOptions.Compiled);

		#endregion

		#region ProvideElementResult_X implementation

		/// <summary>
		/// Called once for every template element of type <see cref="BarcodeElementModel"/> to retrieve the actual element result-value. 
		/// The <paramref name="barcodeElementMDO"/> must not be modified, especially its member marked with the 
		/// <see cref="ScriptableMemberAttribute"/> attribute.
		/// </summary>
		/// <param name="barcodeElementMDO">A <see cref="BarcodeElementModel"/> element for which the result is requested.</param>
		/// <param name="execution">An <see cref="TemplateExecutionContext"/> object that represents a template execution. It provides access to the current execution context 
		/// as well as logging the progress and errors during the template execution.</param>
		/// <returns>The actual result for the <paramref name="barcodeElementMDO"/> element - the string value that is used to generate the barcode. If returning <c>null</c>,
		/// an empty barcode image will be inserted in the place of the element.</returns>
		protected override string ProvideElementResult_Barcode(BarcodeElementModel barcodeElementMDO, TemplateExecutionContext execution)
		{
			if (!TryGetBindableElementValueBindingValue(barcodeElementMDO, execution, out var bindingResultValue))
				return null;

			// The GS1 path is taken only for a node-set of exactly one node that is the gs1Data
			// element. Any other shape goes through plain scalar conversion.
			if (bindingResultValue.GetKind() == XPathResultType3.NodeSet && bindingResultValue.GetNodes().Count() == 1)
			{
				XmlElement xmlElement = bindingResultValue.GetNodes().SingleOrDefault() as XmlElement;
				if (xmlElement != null && xmlElement.NamespaceURI == XPathNames.SimpleTypeElementNames.gs1Data.NamespaceName 
				                       && xmlElement.LocalName == XPathNames.SimpleTypeElementNames.gs1Data.LocalName)
				{
					return GetStringFromGs1Data(barcodeElementMDO, xmlElement, execution);
				}
			}

			return GetStringFromBindingValue(bindingResultValue, barcodeElementMDO, execution);
		}

		private string GetStringFromBindingValue(XPathValue bindingResultValue, BarcodeElementModel barcodeElementMDO, TemplateExecutionContext execution)
		{
			if (!TryGetScalarValueFromXmlValue(bindingResultValue, barcodeElementMDO.GetValueBinding().DataType.GetTargetTypeOrNull(), 
					out object barcodeValueObj, out _, out var resultTypeConversionError))
			{
				execution.LogWarning($"The template contains Barcode element(s) with the same Id ({barcodeElementMDO.Id}) for which the XPath expression result can not be converted to " +
				$"the expression result type defined in the template. Processing will continue skipping this element." + resultTypeConversionError);
				return null; //when converting fails we will insert an empty image
			}

			if (barcodeValueObj == null)
				return null;

			string barcodeValue;
			switch (barcodeValueObj)
			{
				// The invariant culture keeps the decimal separator as "." whatever the thread
				// culture, so 3.5 encodes as "3.5" and never as "3,5".
				case short typedValueObj: barcodeValue = typedValueObj.ToString(CultureInfo.InvariantCulture); break;
				case ushort typedValueObj: barcodeValue = typedValueObj.ToString(CultureInfo.InvariantCulture); break;
				case int typedValueObj: barcodeValue = typedValueObj.ToString(CultureInfo.InvariantCulture); break;
				case uint typedValueObj: barcodeValue = typedValueObj.ToString(CultureInfo.InvariantCulture); break;
				case long typedValueObj: barcodeValue = typedValueObj.ToString(CultureInfo.InvariantCulture); break;
				case ulong typedValueObj: barcodeValue = typedValueObj.ToString(CultureInfo.InvariantCulture); break;
				case float typedValueObj: barcodeValue = typedValueObj.ToString(CultureInfo.InvariantCulture); break;
				case double typedValueObj: barcodeValue = typedValueObj.ToString(CultureInfo.InvariantCulture); break;
				case decimal typedValueObj: barcodeValue = typedValueObj.ToString(CultureInfo.InvariantCulture); break;
				case string typedValueObj: barcodeValue = typedValueObj; break;
				// Types such as bool or DateTime are not encoded. The value is reported and the
				// element gets an empty image.
				default: barcodeValue = null; break;
			}

			if (barcodeValue == null)
			{
				execution.LogWarning($"The template contains Barcode element(s) with the same Id ({barcodeElementMDO.Id}) for which the XPath expression result  ('{barcodeValueObj}'" +
					$" of type '{barcodeValueObj.GetType().Name}') could not be converted to a string (result of type '{typeof(string).Name}' is required)." +
					"\nProcessing will continue skipping this element.");
				return null;
			}

			return barcodeValue;
		}

		private string GetStringFromGs1Data(BarcodeElementModel barcodeElementMDO, XmlElement gs1DataXml, TemplateExecutionContext execution)
		{ 
			var dataManager = new GroupedAttributeBuilder();
			// Finds gs1Element descendants at any depth in document order. Their order sets the
			// order of application identifiers in the encoded content.
			foreach (XmlElement element in gs1DataXml.GetElementsByTagName(
						XPathNames.SimpleTypeElementNames.gs1Element.LocalName, XPathNames.SimpleTypeElementNames.gs1Element.NamespaceName))
			{
				string identifier = element.GetAttribute(XPathNames.SimpleTypeElementNames._identifier.LocalName, XPathNames.SimpleTypeElementNames._identifier.NamespaceName);
				string value = element.GetAttribute(XPathNames.SimpleTypeElementNames._value.LocalName, XPathNames.SimpleTypeElementNames._value.NamespaceName);
				// An absent or non-boolean attribute leaves generateControlCharacter false.
				bool.TryParse(
					element.GetAttribute(XPathNames.SimpleTypeElementNames._generateControlCharacter.LocalName, XPathNames.SimpleTypeElementNames._generateControlCharacter.NamespaceName), 
					out bool generateControlCharacter);
				dataManager.AddElement(identifier, value, generateControlCharacter);
			}

			if (!dataManager.Validate(out string error))
			{ 
				execution.LogWarning($"The template contains a GS1 element (Parameter '{barcodeElementMDO.Id}')" +
				                     $" that cannot be created from the data content '{dataManager.GetOriginalData()}' because {error}.\n" +
				                     $"Processing will continue skipping this element.",barcodeElementMDO);
				return null;
			}
			// The content depends on the symbology, so the same GS1 data can produce different
			// strings for different barcode types.
			return dataManager.GetGs1Encoded(BarcodeSymbologyExtensions.ToBarcodeType(barcodeElementMDO.GetBarcodeSymbology()));
		}

		/// <summary>
		/// Called once for every template element of type <see cref="ChartModel"/> to retrieve the actual element result-value. 
		/// The <paramref name="chartElementMDO"/> must not be modified, especially its members marked with the 
		/// <see cref="ScriptableMemberAttribute"/> attribute.
		/// </summary>
		/// <param name="chartElementMDO">A <see cref="ChartModel"/> element for which the result is requested.</param>
		/// <param name="execution">An <see cref="TemplateExecutionContext"/> object that represents a template execution. It provides access to the current execution context 
		/// as well as logging the progress and errors during the template execution.</param>
		/// <returns>The actual result for the <paramref name="chartElementMDO"/> element - a <see cref="DataMatrix"/> that is used to generate the chart. 
		/// If null, the template element is skipped.</returns>
		protected override DataMatrix ProvideElementResult_Chart(ChartModel chartElementMDO, TemplateExecutionContext execution)
		{
			if (!TryGetBindableElementValueBindingValue(chartElementMDO, execution, out XPathValue bindingResultValue))
				return null;

			if (bindingResultValue.GetKind() != XPathResultType3.NodeSet)
			{
				execution.LogWarning($"The template contains Chart element(s) with the same Id ({chartElementMDO.Id}) for which the XPath expression result  is not NodeSet." +
					$"\nProcessing will continue adding an empty DataMatrix instance to the template data source instead.");
				return null;
			}

			// One matrix row per context node, one column per series. Rows and columns are indexed
			// in node order and series order.
			var contextNodes = bindingResultValue.ToArray();
			var matrix = new DataMatrix(contextNodes.Length, chartElementMDO.GetSeries().Count);
			// This check runs after the matrix is allocated, so a missing category binding still
			// returns null and nothing partial.
			if (chartElementMDO.CategoryBinding == null)
			{
				execution.LogWarning($"The template contains Chart element(s) with the same Id ({chartElementMDO.Id}) for which the categories XPath expression is not defined." +
				$"\nProcessing will continue adding an empty DataMatrix instance to the template data source instead.");
				return null;
			}

			for (int i = 0; i < contextNodes.Length; i++)
			{ 
				if (!TryExecuteBinding(chartElementMDO.CategoryBinding,
					contextNodes[i], execution, out XPathValue categoryResult))
				{
					return null;
				}

				// Categories accept any scalar type, because typeof(object) asks for no particular
				// target type.
				if (!TryGetScalarValueFromXmlValue(categoryResult, typeof(object), out object categoryResultValue, out _, out string resultTypeConversionError))
				{
					execution.LogWarning($"The template contains Chart element(s) with the same Id ({chartElementMDO.Id}) for which the categories XPath expression result can not be converted to an instance of type 'Cyledex.Toolkit.Reporting.Model.ScriptingEngineData.DataMatrix', which is required." +
						$"\nAny errors encountered while converting follow:" +
						resultTypeConversionError +
						$"\nProcessing will continue adding an empty DataMatrix instance to the template data source instead.");
					return null;						
				}

				if (categoryResultValue == null)
				{
					execution.LogWarning($"The template contains Chart element(s) with the same Id ({chartElementMDO.Id}) for which the categories XPath expression result is null." +
					$"\nProcessing will continue adding an empty DataMatrix instance to the template data source instead.");
					return null;						
				}

				matrix.SetRowHeader(i, categoryResultValue);
			}

			// Any series problem discards the whole chart rather than leaving a partial matrix.
			for (int j = 0; j < chartElementMDO.GetSeries().Count; j++)
			{
				var series = chartElementMDO.GetSeries()[j];
				if(string.IsNullOrWhiteSpace(series.Header))
				{
					execution.LogWarning($"The template contains Chart element(s) with an empty series header - SeriesArea." +
						$"\nProcessing will continue adding an empty DataMatrix instance to the template data source instead.");
					return null;
				}
					
				matrix.SetColumnHeader(j, series.Header);
				if (series.Binding == null)
				{
					execution.LogWarning($"The template contains Chart element(s) with the same Id ({chartElementMDO.Id}) for which the values XPath expression of the " +
						$"series element with header '{series.Header}' is not defined." +
					$"\nProcessing will continue adding an empty DataMatrix instance to the template data source instead.");
					return null;
				}

				for (int i = 0; i < contextNodes.Length; i++)
				{
					if(!TryExecuteBinding(series.Binding, contextNodes[i], execution, out XPathValue seriesResult))
					{
						return null;
					}

					if (!TryGetScalarValueFromXmlValue(seriesResult, typeof(double), 
							out object result, out _, out string resultTypeConversionError))
					{
						execution.LogWarning(
							$"The template contains Chart element(s) with the same Id ({chartElementMDO.Id}) for which the values XPath expression of the " +
							$"series element with header '{series.Header}' result can not be converted to an instance of type 'Cyledex.Toolkit.Reporting.Model.ScriptingEngineData.DataMatrix', which is required." +
							$"\nAny errors encountered while converting follow:" +
							resultTypeConversionError +
							$"\nProcessing will continue adding an empty DataMatrix instance to the template data source instead.");
						return null;
					}
					// A value that converts to null, for example from an empty selection, is
					// plotted as 0.
					double seriesValue = result is double ? (double)result : 0;
					matrix.SetValue(i, j, seriesValue);
				}
			}
			return matrix;
		}

		/// <summary>
		/// Called once for every template element of type <see cref="ContextElementModel"/> to retrieve the actual element result-value. 
		/// The <paramref name="contextElementMDO"/> must not be modified, especially its member marked with the 
		/// <see cref="ScriptableMemberAttribute"/> attribute.
		/// </summary>
		/// <param name="contextElementMDO">A <see cref="ContextElementModel"/> element for which the result is requested.</param>
		/// <param name="execution">An <see cref="TemplateExecutionContext"/> object that represents a template execution. It provides access to the current execution context 
		/// as well as logging the progress and errors during the template execution.</param>
		/// <returns>The actual result for the <paramref name="contextElementMDO"/> element - the object to be passed as context to its
		/// sibling and children elements. If returning null, the element will be skipped.</returns>
		protected override object ProvideElementResult_Context(ContextElementModel contextElementMDO, TemplateExecutionContext execution)
		{
			if (!TryGetBindableElementValueBindingValue(contextElementMDO, execution, out var bindingResultValue))
				return null;

			return bindingResultValue;
		}

		private XPathExecutor CreateXPathExecutor()
		{
			// One shared executor is built from the namespaces of every data source, so prefixes
			// must not collide across data sources.
			var xPathExecutor = new XPathExecutor(false);
			foreach (DataSourceModel dataSource in GetTemplate().GetDocumentDataSources())
			{
				xPathExecutor.AddNamespaces(CreateXPathExecutor_CreateXmlNamespaceManagerForDataSource(dataSource));
			}
			return xPathExecutor;
		}

		private XmlNamespaceManager CreateXPathExecutor_CreateXmlNamespaceManagerForDataSource(DataSourceModel dataSource)
		{
			// A data source without a schema contributes an empty namespace manager, so only
			// unprefixed names resolve against it.
			if (dataSource.ValueType == null)
			{
				var nameTable = new NameTable();
				return new XmlNamespaceManager(nameTable);
			}

			if (!GetScriptingEngineDataSources().TryGetByReference(dataSource, out DataSourceDefinition scriptEngineData))
			{
				throw new Exception($"Could not find ScriptEngineData matching DataSource with name '{dataSource.GetName()}'");
			}

			if (scriptEngineData is not XPathSchemaAdapter typedScriptEngineData)
				throw new ValueOfUnexpectedTypeException<XPathSchemaAdapter>(scriptEngineData);

			ScriptingEngineDataSourceSchema schema = typedScriptEngineData.GetXPathSchema();
			if (schema is not XPathEngineDataSourceSchema typedSchema)
				throw new ValueOfUnexpectedTypeException<XPathEngineDataSourceSchema>(schema);

			return typedSchema.XmlNamespaceManager;
		}

		/// <summary>
		/// Legacy templates (made before sorting of groups existed) sort the input rows before
		/// grouping; other templates sort the groups.
		/// </summary>
		private bool UseInputDataOrderForDataSorting => GetTemplate().IsLegacyTemplateDescriptor();

		/// <summary>The format string of a field or summary field; blank formats give null.</summary>
		private static string NormalizeFormatString(IFormattingInfo formattingInfo)
		{
			string formatString = GetFormatString(formattingInfo);
			return string.IsNullOrWhiteSpace(formatString) ? null : formatString;
		}

		/// <summary>Whether a group key name can be written as an XML attribute name.</summary>
		private static bool IsValidXmlName(string name)
		{
			try
			{
				XmlConvert.VerifyNCName(name);
				return true;
			}
			catch (XmlException)
			{
				return false;
			}
		}

		/// <summary>
		/// Gets a reference to the <see cref="Cyledex.Xml.XPath.XPathExecutor"/> used by the execution engine during the template execution.
		/// </summary>
		public XPathExecutor XPathExecutor { get; }
		#endregion

		#region GetScriptingEngineDataSourceSchema implementation

		protected override ScriptingEngineDataSourceSchema GetScriptingEngineDataSourceSchema(DataSourceBase dataSourceSchema)
		{
			return XPathSchemaProvider.GetInstance().CreateSchema(dataSourceSchema);
		}
		#endregion

		#region ProcessElementDocumentObjectPropertyOverrides implementation

		private protected override IReadOnlyCollection<DocumentObjectPropertyOverrideValue> ProcessElementDocumentObjectPropertyOverrides(
			ICollection<DocumentObjectPropertyOverride2> documentObjectPropertyOverrideMDOs,
			TemplateExecutionContext execution)
		{
			if (documentObjectPropertyOverrideMDOs == null || documentObjectPropertyOverrideMDOs.Count == 0)
			{
				return Array.Empty<DocumentObjectPropertyOverrideValue>();
			}

			var toReturn = new List<DocumentObjectPropertyOverrideValue>();

			foreach (DocumentObjectPropertyOverride2 documentObjectPropertyOverrideMDO in documentObjectPropertyOverrideMDOs)
			{
				if (documentObjectPropertyOverrideMDO.DataBinding == null)
				{
					toReturn.Add(new DocumentObjectPropertyOverrideValue(documentObjectPropertyOverrideMDO, null));
					execution.LogWarning($"Document object property override has null '{nameof(DocumentObjectPropertyOverride2.DataBinding)}'.");
					continue;
				}

				if (documentObjectPropertyOverrideMDO.TargetProperty == null)
				{
					toReturn.Add(new DocumentObjectPropertyOverrideValue(documentObjectPropertyOverrideMDO, null));
					execution.LogWarning($"Document object property override has null '{nameof(DocumentObjectPropertyOverride2.TargetProperty)}'.");
					continue;
				}

				BindingModel dataBindingMDO = documentObjectPropertyOverrideMDO.Binding;
				if (dataBindingMDO == null)
				{
					toReturn.Add(new DocumentObjectPropertyOverrideValue(documentObjectPropertyOverrideMDO, null));
					execution.LogWarning($"Document object property override's '{nameof(DocumentObjectPropertyOverride2.DataBinding)}' is not specified.");
					continue;
				}

				// When the binding source cannot be resolved, the override still appears in the
				// result with a null value, which keeps the result aligned one-to-one with the
				// input overrides.
				if (!TryGetBindingSourceValue(dataBindingMDO.BindingSource, execution, out var bindingSourceValue))
				{
					toReturn.Add(new DocumentObjectPropertyOverrideValue(documentObjectPropertyOverrideMDO, null));

					continue;
				}

				// Its return value is ignored. On failure the result still goes through the
				// conversion check below.
				TryExecuteBinding(dataBindingMDO, bindingSourceValue, execution, out var bindingResultValue);
				// This call only checks convertibility to the declared type. The converted value
				// is discarded and the raw XPathValue is passed on for conversion by property
				// kind.
				if (!TryGetScalarValueFromXmlValue(bindingResultValue, documentObjectPropertyOverrideMDO.Binding.DataType.GetTargetTypeOrNull(), out _, out _, out _))
				{
					toReturn.Add(new DocumentObjectPropertyOverrideValue(documentObjectPropertyOverrideMDO, null));

					execution.LogWarning($"The expression result of a property override binding could not be converted " +
						string.Format("to the expected concrete .Net type of the '{0}' property.", documentObjectPropertyOverrideMDO.TargetProperty.PropertyType));
					continue;
				}

				object validatedPropertyOverrideValue = ProcessElementDocumentObjectPropertyOverrides_ValidateAndConvertPropertyOverrideValue(documentObjectPropertyOverrideMDO, bindingResultValue, execution);
				toReturn.Add(new DocumentObjectPropertyOverrideValue(documentObjectPropertyOverrideMDO, validatedPropertyOverrideValue));
			}
			return toReturn;
		}

		private object ProcessElementDocumentObjectPropertyOverrides_ValidateAndConvertPropertyOverrideValue(DocumentObjectPropertyOverride2 documentObjectPropertyOverrideMDO, object propertyOverrideValue, TemplateExecutionContext execution)
		{
			if(documentObjectPropertyOverrideMDO.TargetProperty == null)
			{
				throw new Exception("Attempt to validate and convert property override value when the property override element definition does not specify which property is overriden.");
			}

			DocumentObjectPropertyType propertyType = documentObjectPropertyOverrideMDO.TargetProperty.PropertyType;
			switch (propertyType)
			{
				case DocumentObjectPropertyType.Integer:
				{
					if(propertyOverrideValue == null)
					{
						execution.LogWarning("The result of a property override binding cannot be null for an 'Integer' Adk.Reporting.Model.Template.Elements.ElementProperty.");
						return null;
					}
					switch (propertyOverrideValue)
					{
						case byte typedValueObj:
						{
							propertyOverrideValue = (int)typedValueObj;
							break;
						} 
						case sbyte typedValueObj:
						{
							propertyOverrideValue = (int)typedValueObj;
							break;
						}
						case short typedValueObj:
						{
							 propertyOverrideValue= (int)typedValueObj;
							break;
						}
						case int typedValueObj:
						{
							propertyOverrideValue = typedValueObj;
								break;
						}
						case ushort typedValueObj:
						{
							propertyOverrideValue = (int)typedValueObj;
							break;
						}
						case uint typedValueObj:
						{
							propertyOverrideValue = (int)typedValueObj;
								break;
						}
						case XPathValue xmlValueObj:
						{
							if (!TryGetScalarValueFromXmlValue(xmlValueObj, typeof(int), out object resultObj, out _, out string resultTypeConversionError))
							{
								execution.LogWarning("The template contains Chart element(s) with the same Id for which the values XPath expression result can not be converted to an instance of type 'Cyledex.Toolkit.Reporting.Model.ScriptingEngineData.DataMatrix', which is required." +
									$"\nAny errors encountered while converting follow:" +
									resultTypeConversionError);
								return null;
							}
							// A successful conversion that gives a non-int, such as null, becomes
							// 0.
							return resultObj is int ? (int)resultObj : 0;
						}
						default:
						{
							execution.LogWarning($"The result of a property override binding ('{propertyOverrideValue}' of type '{propertyOverrideValue.GetType().Name}') cannot be converted to the required type 'int'.");
							return null;
						}
					}

					return propertyOverrideValue;
				}
				case DocumentObjectPropertyType.Boolean:
				{
					if (propertyOverrideValue == null)
					{
						execution.LogWarning($"The result of a property override binding cannot be null for a '{nameof(Boolean)}' Adk.Reporting.Model.Template.Elements.ElementProperty.");
						return null;
					}

					switch (propertyOverrideValue)
					{
						case bool typedValueObj:
						{ 
							return typedValueObj;
						}
						case XPathValue xmlValueObj:
						{
							if (!TryGetScalarValueFromXmlValue(xmlValueObj, typeof(bool), out object resultObj, out _, out string resultTypeConversionErrorBoolean))
							{
								execution.LogWarning("The template contains Chart element(s) with the same Id for which the values XPath expression result can not be converted to an instance of type 'Cyledex.Toolkit.Reporting.Model.ScriptingEngineData.DataMatrix', which is required." +
									$"\nAny errors encountered while converting follow:" +
									resultTypeConversionErrorBoolean);
								return null;
							}
							return resultObj is bool ? (bool)resultObj : false;
						}
						default:
						{
							execution.LogWarning($"The result of a property override binding ('{propertyOverrideValue}' of type '{propertyOverrideValue.GetType().Name}') cannot be converted to the required type '{nameof(Boolean)}'.");
							return null;
						}
					}
				}
				case DocumentObjectPropertyType.Decimal:
				{
					if (propertyOverrideValue == null)
					{
						execution.LogWarning("The result of a property override binding cannot be null for an 'Integer' Adk.Reporting.Model.Execution.Document.Elements.ElementProperty.");
						return null;
					}
					switch (propertyOverrideValue)
					{
						case byte typedValueObj:
						{
							propertyOverrideValue = (double)typedValueObj;
							break;
						}
						case sbyte typedValueObj:
						{
							propertyOverrideValue = (double)typedValueObj;
							break;
						}
						case short typedValueObj:
						{
							propertyOverrideValue = (double)typedValueObj;
							break;
						}
						case ushort typedValueObj:
						{
							propertyOverrideValue = (double)typedValueObj;
							break;
						}
						case uint typedValueObj:
						{
							propertyOverrideValue = (double)typedValueObj;
							break;
						}
						case long typedValueObj:
						{
							propertyOverrideValue = (double)typedValueObj;
							break;
						}
						case ulong typedValueObj:
						{ 
							propertyOverrideValue = (double)typedValueObj;
							break;
						}
						case float typedValueObj:
						{
							propertyOverrideValue = (double)typedValueObj;
							break;
						}
						case double typedValueObj:
						{
							propertyOverrideValue = typedValueObj;
							break;
						}
						case XPathValue xmlValueObj:
						{
							if (!TryGetScalarValueFromXmlValue(xmlValueObj, typeof(double), out object propertyValueObj, out _, out string resultTypeConversionError))
							{
								execution.LogWarning("The template contains Chart element(s) with the same Id for which the values XPath expression result can not be converted to an instance of type 'Cyledex.Toolkit.Reporting.Model.ScriptingEngineData.DataMatrix', which is required." +
									$"\nAny errors encountered while converting follow:" +
									resultTypeConversionError);
								return null;
							}
							return propertyValueObj is double ? (double)propertyValueObj : 0;
						}
						default:
						{
							execution.LogWarning($"The result of a property override binding ('{propertyOverrideValue}' of type '{propertyOverrideValue.GetType().Name}') cannot be converted to the required type '{nameof(Double)}'.");
							return null;
						}
					}

					return propertyOverrideValue;
				}
				case DocumentObjectPropertyType.Color:
				{
					if (propertyOverrideValue == null)
					{
						execution.LogWarning($"The result of a property override binding cannot be null for a '{nameof(Color)}' Adk.Reporting.Model.Execution.Document.Elements.ElementProperty.");
						return null;
					}

					string colorExpressionResult;
					switch (propertyOverrideValue)
					{
						case string typedValueObj:
						{
							colorExpressionResult = typedValueObj;
							break;
						}
						case XPathValue xmlValueObj:
						{
							if (!TryGetScalarValueFromXmlValue(xmlValueObj, typeof(string), out object resultObj, out _, out string resultTypeConversionErrorString))
							{
								execution.LogWarning("The template contains Chart element(s) with the same Id for which the values XPath expression result can not be converted to an instance of type 'Cyledex.Toolkit.Reporting.Model.ScriptingEngineData.DataMatrix', which is required." +
													$"\nAny errors encountered while converting follow:" +
													resultTypeConversionErrorString);
								return null;
							}

							string colorStringObj = resultObj is string ? (string)resultObj : null;
							if (string.IsNullOrEmpty(colorStringObj))
							{ 
								execution.LogWarning("The binding returned 'null' or an empty string. " + resultTypeConversionErrorString);
								return null;
							}

							colorExpressionResult = colorStringObj;
							
							break;
						}
						default:
						{
							execution.LogWarning($"The result of a property override binding ('{propertyOverrideValue}' of type '{propertyOverrideValue.GetType().Name}') cannot be converted to the required type '{nameof(Double)}'.");
							return null;
						}
					}

					// Color names are tried before hex, so a string that is both a known name and
					// valid hex resolves as the name.
					if (Color.TryGetFromName(colorExpressionResult, out Color color))
						return color;
					if (Color.TryFromHex(colorExpressionResult, out color))
						return color;

					execution.LogWarning($"The result of property override expression ('{colorExpressionResult}') is neither a valid color hex value nor a known color name.");
					return null;
				}
			}
			// Reached only for enum values that have no case above. Every handled case returns
			// from inside the switch.
			throw new Exception($"The value of '{nameof(propertyType)}' is not recognized as a member of '{typeof(DocumentObjectPropertyType)}' enum '{propertyType}'");
		}
		#endregion

		#region Common utility methods

		/// <summary>
		/// On failure bindingResultValue is set to either null or the partial XPath result, never
		/// left unassigned. Callers such as the Field and Var handlers read it even when this
		/// returns false.
		/// </summary>
		private bool TryGetBindableElementValueBindingValue(ValueBoundElement bindableElementMDO, TemplateExecutionContext execution, out XPathValue bindingResultValue)
		{
			BindingModel dataBindingMDO = bindableElementMDO.GetValueBinding();
			if (dataBindingMDO == null)
			{
				execution.LogWarning("The bindable element does not define a binding used to get the element result value.");
				bindingResultValue = XPathValue.GetNull();
				return false;
			}

			if (!TryGetBindingSourceValue(dataBindingMDO.BindingSource, execution, out XPathValue bindingSourceValue))
			{
				bindingResultValue = XPathValue.GetNull();
				return false;
			}

			if (!TryExecuteBinding(dataBindingMDO, bindingSourceValue, execution, out bindingResultValue))
				return false;

			return true;
		}
		
		internal bool TryExecuteBinding(BindingModel bindingMDO, XPathValue bindingSourceValue, TemplateExecutionContext execution, out XPathValue bindingResultValue)
		{
			// A null source gives a null result and still counts as success, so callers treat it
			// as an empty value rather than an error.
			if (!bindingSourceValue.IsNull())
			{
				if (!string.IsNullOrWhiteSpace(bindingMDO.BindingScript))
				{
					(bool successful, XPathValue result, string errorMessage) = ExecuteXPath(bindingMDO, bindingSourceValue, bindingMDO.BindingScript, execution);
					if (!successful)
					{
						execution.LogWarning($"The template contains a bindable element with an XPath relative to the binding source node-set that cannot be executed. Binding source node-set '{bindingMDO.BindingScript}'. Node-set context '{bindingMDO.BindingSource}'. Binding result will be null." +
							"Failure reason:" +
							errorMessage);
						bindingResultValue = result;
						return false;
					}

					bindingResultValue = result;
				}
				else //the binding does not have a path, so we use the binding source node-set
				{
					bindingResultValue = bindingSourceValue;
				}
			}
			else
			{
				bindingResultValue = XPathValue.GetNull();
			}

			return true;
		}

		private bool TryGetBindingSourceValue(IBindingSource bindingSourceMDL, TemplateExecutionContext execution, out XPathValue value)
		{
			switch (bindingSourceMDL)
			{
				case DataSourceBindingSource dataSourceBindingSourceMDL:
				{
					if (!GetScriptingEngineDataSources().TryGetByName(dataSourceBindingSourceMDL.DataSourceName, out DataSourceDefinition dataSourceSchemaMDO))
					{
						execution.LogWarning($"Data binding develares data source scope '{dataSourceBindingSourceMDL.DataSourceName}', but a node-set was not found. Skipping to the next binding-able.");
						value = XPathValue.GetNull();
						return false;
					}

					if (dataSourceSchemaMDO is not XPathSchemaAdapter typedscriptEngineDataMDO)
					{
						throw new Exception($"Unsupported ScriptEngine data source MDO type '{dataSourceSchemaMDO.GetType()}'.");
					}

					value = typedscriptEngineDataMDO.GetEngineData();
					return true;
				}
				case DataContextBindingSource dataContextBindingSourceMDL:
				{
					// The element being processed occupies the top stack frame. With fewer than
					// two frames there is no enclosing context to bind to.
					if (execution.Stack.Count < 2)
					{
						execution.LogWarning("Data binding develares context scope, but a node-set was not found. Skipping to the next binding-able.");
						value = XPathValue.GetNull();
						return false;
					}
					// Peek(0) reads the frame whose ExecutionContextObject holds the enclosing
					// context value.
					object bindingSourceObj = execution.Stack.Peek(0).ExecutionContextObject;
					if (bindingSourceObj == null)
					{
						execution.LogWarning("Data binding develares context scope, but a node-set was not found. Skipping to the next binding-able.");
						value = XPathValue.GetNull();
						return false;
					}
					if (bindingSourceObj is not XPathValue bindingSourceObjTyped)
					{
						throw new Exception($"Execution context object result on stack was of unexpected type '{bindingSourceObj.GetType()}' while trying to find a node-set data context. Expected type is '{typeof(XPathValue)}'.");
					}
					value = bindingSourceObjTyped;
					return true;
				}
				// Unknown binding source types fall past the switch and throw. Only a missing
				// source is tolerated.
				case null:
				{
					execution.LogWarning("Data binding does not declare a binding source. Skipping to the next binding-able.");
					value = XPathValue.GetNull();
					return false;
				}
			}
			throw new Exception($"Encountered a binding source MDO of unexpected of type ('{bindingSourceMDL.GetType()}').");
		}

		/// <summary>
		/// Executes a specified XPath relative to an XML element. Properly handles the cases in which the provided XPath 
		/// returns an empty node set as well as cases where the returned nodes are XML attributes rather than XML elements.
		/// </summary>
		/// <param name="xPath">The XPath to be executed relative to the <paramref name="bindingSourceValue" />.</param>
		/// <param name="bindingSourceValue">An <see cref="XPathValue"/> providing information about an XML element and its child elements that 
		/// should be used as a root node (node set) relative to which the XPath shall be executed.</param>
		/// <param name="bindingMDO">A data binding object. Not used, except to recreate a proper error message if needed.</param>
		protected (bool successfull, XPathValue result, string errorMessage) ExecuteXPath(
			BindingModel bindingMDO, XPathValue bindingSourceValue, string xPath, TemplateExecutionContext execution)
		{
			// A scalar or null source has no nodes to evaluate against. It yields an empty
			// node-set with success, not a failure.
			if (bindingSourceValue.GetKind() != XPathResultType3.NodeSet)
			{
				return new(true, XPathValue.GetEmptyNodeSet(), null);
			}

			// Only element nodes act as XPath contexts. Attribute or text nodes in the source are
			// skipped, and a source made only of those yields an empty node-set.
			var xmlElements = bindingSourceValue.GetNodes().OfType<XmlElement>();
			if (!xmlElements.Any())
			{
				return new(true, XPathValue.GetEmptyNodeSet(), null);
			}

			// Holds the combined nodes from all context elements. It starts as the first list
			// returned and later lists are appended to that same instance.
			var xmlNodes = (List<XmlNode>)null;
			object scalarValueResult = null;
			XPathExecutionError xPathExecutionError;
			// The XPath runs once per context element. The first scalar result ends the loop and
			// wins; node results from every element are concatenated in document order of the
			// context set.
			foreach (var xmlElement in xmlElements)
			{
				object bindingResult = null;
				bindingResult = XPathExecutor.XPathEvaluate(new XPathEvaluationContext(bindingMDO, execution), xmlElement, xPath, out var xPathErrors);
				// Only the first error is reported, and the partial result is still wrapped so the
				// caller has a value to pass on.
				if (xPathErrors != null && xPathErrors.Count > 0)
				{
					xPathExecutionError = xPathErrors.First();
					return new(false, XPathValue.Create(bindingResult), xPathExecutionError.Message);
				}

				// Scalars and cyledex typed elements such as str or dateTime stop the iteration,
				// because a single value cannot be merged across context elements.
				if (ExecuteXPath_TryGetScalarValueFromBindingResult(bindingResult, out var scalarValue))
				{
					scalarValueResult = scalarValue;
					break;
				}

				var nodeList = bindingResult as List<XmlNode>;
				if (nodeList != null)
				{
					if (xmlNodes == null)
						xmlNodes = nodeList;
					else
						xmlNodes.AddRange(nodeList);
				}
			}

			XPathValue value;
			// A non-null scalar takes precedence over any nodes gathered before it.
			if (scalarValueResult != null)
				value = XPathValue.Create(scalarValueResult);
			else if (xmlNodes != null)
				value = XPathValue.Create(xmlNodes);
			else
				throw new Exception("Expected one of '[isScalarResult]' or 'xmlNodes' is not null. Both seem null to be null.");

			return new(true, value, null);
		}

		private bool ExecuteXPath_TryGetScalarValueFromBindingResult(object result, out object simpleValue)
		{
			// A node list whose first node is an element in the cyledex style namespace is
			// treated as a typed simple value. Only the first node is read.
			if (result is IList<XmlNode> nodeList
				&& nodeList.Count > 0
				&& nodeList[0] is XmlElement
				&& nodeList[0].NamespaceURI.Equals("http://cyledex.com/dste/style/2015/11"))
			{
				var valueNode = nodeList[0];
				var typedElement = (XmlElement)nodeList[0];
				var attributes = valueNode.Attributes;

				// A str element counts as a scalar only when it has no isListItem attribute. List
				// items stay node lists so they can be iterated.
				if (valueNode.LocalName.Equals(XPathNames.SimpleTypeElementNames.str.LocalName)
					&& attributes != null
					&& attributes[XPathNames.SimpleTypeElementNames._isListItem.LocalName, XPathNames.SimpleTypeElementNames._isListItem.NamespaceName] == null)
				{
					simpleValue = ((XmlElement)nodeList[0]).InnerText;
					return true;
				}

				if (valueNode.LocalName.Equals(XPathNames.SimpleTypeElementNames.dateTime.LocalName)
					&& attributes != null
					&& attributes[XPathNames.SimpleTypeElementNames._isListItem.LocalName, XPathNames.SimpleTypeElementNames._isListItem.NamespaceName] == null)
				{
					// The date comes from the value attribute, not from the inner text. It is
					// parsed with DateTime.TryParse under the current culture, so the culture
					// decides which formats are accepted.
					var dateAsString = typedElement.GetAttributeString(XPathNames.SimpleTypeElementNames._value);
					// A missing or empty date, or one that cannot be parsed, reports "not scalar".
					// The caller then treats the original result as a node list.
					if (string.IsNullOrEmpty(dateAsString))
					{
						simpleValue = null;
						return false;
					}
					if (DateTime.TryParse(dateAsString, out var date))
					{
						simpleValue = date;
						return true;
					}

					simpleValue = null;
					return false;
				}
				simpleValue = null;
				return false;
			}
			// XPath functions and arithmetic return these raw CLR types directly, and they are
			// passed through unchanged.
			if (result is bool || result is double || result is string)
			{
				simpleValue = result;
				return true;
			}

			simpleValue = null;
			return false;
		}

		/// <summary>
		/// Checks whether an <see cref="XPathValue"/> can be represented as an simple type, i.e. string, double or bool, and tries to convert it.
		/// </summary>
		/// <returns>
		/// <c>true</c> if <paramref name="xmlValue"/> can be represented as a simple type, i.e. 
		/// string, double or bool; otherwise <c>false</c> is returned.
		/// </returns>
		private bool TryGetScalarValueFromXmlValue(XPathValue xmlValue, Type resultType, out object scalarValue, out XmlValueConversionResult conversionResult, [NotNullWhen(false)]out string errorMessage)
		{
			if (resultType == null)
			{
				resultType = typeof(object);
			}
			// A null result type means "no particular type", so ConvertTo picks the natural CLR
			// type of the value.
			conversionResult = xmlValue.ConvertTo(resultType, out scalarValue);
			if(conversionResult == XmlValueConversionResult.Success)
			{
				errorMessage = null;
				return true;
			}
			errorMessage = GetErrorForXmlValueConversionResult(conversionResult, resultType);
			return false;
		}
		private string GetErrorForXmlValueConversionResult(XmlValueConversionResult conversionResult, Type resultType)
		{
			switch (conversionResult)
			{
				case XmlValueConversionResult.Success:
				{
					return string.Empty;
				}
				case XmlValueConversionResult.StringConversionError:
				{
					return $"Cannot convert result to the required .Net type '{typeof(string).Name}' from the expected '{resultType.Name}' as defined in the template.";
				}
				case XmlValueConversionResult.ScalarValueConversionError:
				{
					return $"The XPath expression result cannot be converted to the required .Net type '{resultType.Name}' as defined in the template.";
				}
				case XmlValueConversionResult.MultipleXmlNodesSelectionError:
				{
					return $"The XPath expression selected more than one XML node when a single result was expected.";
				}
				case XmlValueConversionResult.InvalidBase64Format:
				{
					return $"Cannot convert result to the required .Net type '{typeof(string).Name}'. The string is not encoded in Base64 format.";
				}
				case XmlValueConversionResult.InvalidUriFormat:
				{
					return $"Cannot convert result to the required .Net type '{typeof(string).Name}'. The string is not url format.";
				}
			}
			throw new Exception($"Unsupported '{typeof(XmlValueConversionResult)}' value '{conversionResult}'.");
		}

		private XPathValue SortRepeaterElementOutputCollection(RepeaterElementModel repeaterElementMDO, XPathValue collection, TemplateExecutionContext execution)
		{
			if(repeaterElementMDO.GetSortDescriptors().Count > 0)
			{
				var sorter = new SortComparer(execution, repeaterElementMDO);
				// ToArray materializes one XPathValue per item, which SortComparer then orders
				// using the repeater's sort options.
				var toSort = collection.ToArray();
				// Array.Sort is not stable, so items that compare equal under every sort option
				// may change relative order.
				Array.Sort(toSort, sorter);
				return XPathValue.Create(toSort);
			}
			return collection;
		}

		#endregion

		#region ProcessElementXX implementation

		/// <summary>
		/// Called once for every template element of type <see cref="FieldElementModel"/> to retrieve the actual element result-value. 
		/// The <paramref name="fieldElementMDO"/> must not be modified, especially its member marked with the 
		/// <see cref="ScriptableMemberAttribute"/> attribute.
		/// </summary>
		/// <param name="fieldElementMDO">A <see cref="FieldElementModel"/> element for which the result is requested.</param>
		/// <param name="execution">An <see cref="TemplateExecutionContext"/> object that represents a template execution. It provides access to the current execution context 
		/// as well as logging the progress and errors during the template execution.</param>
		/// <returns>The actual result for the <paramref name="fieldElementMDO"/> element. 
		/// This is the <c>fieldValue</c> expression-object that is to be used for the actual field result calculation as well as
		/// the string display text value that equivalent to the return result.</returns>
		protected override (object result, string printResult) ProvideElementResult_Field(FieldElementModel fieldElementMDO, TemplateExecutionContext execution)
		{
			if(fieldElementMDO.GetValueBinding() == null)
			{
				return new(null, string.Empty);
			}

			if (!TryGetBindableElementValueBindingValue(fieldElementMDO, execution, out var bindingResultValue))
			{
				// A failed binding can still carry a string result, for example from an XPath that
				// errored after producing text. That string is shown rather than dropped.
				object failedBindingResult = bindingResultValue.GetKind() == XPathResultType3.ScalarValue && bindingResultValue.Value is string ? bindingResultValue.Value : null;
				return new(failedBindingResult, failedBindingResult?.ToString() ?? string.Empty);
			}
			// An empty string result and an empty node-set both display as empty and produce a
			// null value, so no conversion warning is raised for them.
			if (bindingResultValue.GetKind() == XPathResultType3.ScalarValue && object.Equals(bindingResultValue.Value, string.Empty))
			{
				return new(null, string.Empty);
			}

			if (bindingResultValue.IsEmptyNodeSet())
			{
				return new(null, string.Empty);
			}

			if (!TryGetScalarValueFromXmlValue(bindingResultValue, fieldElementMDO.GetValueBinding().DataType.GetTargetTypeOrNull(), out object bindingResult, out var conversionResult, out string resultTypeConversionError))
			{
				string rawExpression = fieldElementMDO.GetValueBinding().BindingScript;
				// Matches text that begins with optional whitespace, "iif" and "(". Whitespace is
				// allowed between iif and the parenthesis, and the match is case-sensitive.
				if(rawExpression != null && _iifExpressionScriptRegex.IsMatch(rawExpression))
				{
					//we want to allow actual nulls in the case of a template syntax expression because 
					//this is the only way to express the absence of a value. 
					//Consider the iif function: iif(data.IsActive, data.Name, null).
					//Here we want to allow for 'null' to be possible if the 'IsActive' value is 'false'. 
					bindingResult = bindingResultValue.ToObject();
					// The raw object is returned unconverted, so the value may be null or any type
					// the script produced.
					return new(bindingResult, bindingResult?.ToString() ?? string.Empty);
				}

				switch (conversionResult)
				{
					case XmlValueConversionResult.StringConversionError:
					{
						execution.LogWarning($"The template contains at least one field element with the same Id '{fieldElementMDO.Id}' for which the binding result could not be converted to a string.\n{resultTypeConversionError}");
						return new(DISPLAY_TEXT_CONVERSION_ERROR, DISPLAY_TEXT_CONVERSION_ERROR);
					}
					// Selecting several nodes is not treated as an error for fields. The node
					// texts are concatenated and converted instead, so it is logged as info only.
					case XmlValueConversionResult.MultipleXmlNodesSelectionError:
					{
						execution.LogInfo($"The template contains at least one field element with the same Id '{fieldElementMDO.Id}' for which the binding result could not be converted to a string.\n{resultTypeConversionError}");
						return GetFieldElementValueWhenMultiXmlNodeResult(fieldElementMDO, bindingResultValue);
					}
					default:
					{
						execution.LogWarning($"The template contains at least one field element with the same Id '{fieldElementMDO.Id}' for which the binding result could not be converted to a string.\n{resultTypeConversionError}");
						var fallbackToStringValue = bindingResult;
						// A failed conversion leaves bindingResult at whatever ConvertTo produced,
						// which is normally null, so the general error text is shown.
						return new(fallbackToStringValue, fallbackToStringValue == null ? DISPLAY_TEXT_GENERAL_ERROR : fallbackToStringValue.ToString() ?? string.Empty);
					}
				}
			}

			string fieldOrResultFormat = NormalizeFormatString(fieldElementMDO.GetFormattingInfo());
			string displayText;
			// Formatting applies only when there is both a value and a non-blank format. A null
			// value becomes the empty string and is returned as "" rather than null.
			if (bindingResult != null && !string.IsNullOrWhiteSpace(fieldOrResultFormat))
			{
				try
				{
					displayText = GetFieldDisplayTextFromBindingResultValue_FormatResultValue(bindingResult, fieldOrResultFormat, execution);
				}
				catch (FormatException)
				{
					execution.LogWarning($"The template contains at least one field element with the same Id '{fieldElementMDO.Id}' for which the binding expression result could not be formatted using the format operation ('{fieldOrResultFormat}' with parameters '{bindingResult.GetType().Name}')." +
						$"The translation display text will use a default formatter (no format).");

					displayText = bindingResult.ToString() ?? string.Empty;
				}
			}
			else
			{
				if (bindingResult == null)
					bindingResult = string.Empty;
				displayText = bindingResult.ToString() ?? string.Empty;
			}

			return new(bindingResult, displayText);
		}

		private static string GetFieldDisplayTextFromBindingResultValue_FormatResultValue(object value, string formatString, TemplateExecutionContext execution)
		{
			if (value == null)
				return string.Empty;

			// Strings are returned as they are and the format string is ignored.
			if (value is string strValue)
				return strValue;

			//value types; formattable number types:			
			if (value is ushort || value is ushort?)
				return ((ushort)value).ToString(formatString);
			if (value is uint || value is uint?)
				return ((uint)value).ToString(formatString);
			if (value is ulong || value is ulong?)
				return ((ulong)value).ToString(formatString);
			if (value is short || value is short?)
				return ((short)value).ToString(formatString);
			if (value is int || value is int?)
				return ((int)value).ToString(formatString);
			if (value is long || value is long?)
				return ((long)value).ToString(formatString);
			if (value is byte || value is byte?)
				return ((byte)value).ToString(formatString);
			if (value is float || value is float?)
				return ((float)value).ToString(formatString);
			// These overloads use the current culture. For example, 1234.5 with format "N2" shows
			// "1,234.50" under en-US and "1.234,50" under de-DE.
			if (value is double || value is double?)
			{ 
				return ((double)value).ToString(formatString);
			}
			if (value is decimal || value is decimal?)
				return ((decimal)value).ToString(formatString);
			//value types, not formattable
			if (value is bool || value is bool?)
				return ((bool)value).ToString();
			// Doubles are already handled by the earlier double branch, so this one is never
			// reached.
			if (value is double || value is double?)
			{
				return ((double)value).ToString(formatString);
			}
			if (value is DateTime || value is DateTime?)
				return ((DateTime)value).ToString(formatString);
			// TimeSpan format errors are caught here and logged, so they never reach the caller's
			// FormatException handler.
			if (value is TimeSpan || value is TimeSpan?)
			{
				string returnString;
				try
				{
					returnString = ((TimeSpan)value).ToString(formatString);
				}
				catch (FormatException)
				{
					execution.LogInfo($"A field element with an invalid format string ('{formatString}') was found. Field will be populated with default fotmatter's output.");
					returnString = value.ToString() ?? string.Empty;
				}
				return returnString;
			}

			//fallback
			return value.ToString() ?? string.Empty;

		}

		/// <summary>
		/// Conversion-kind errors show the conversion marker text. Any other failure shows the
		/// general error marker.
		/// </summary>
		private (object resultValue, string displayValue) GetFieldElementValueWhenMultiXmlNodeResult(FieldElementModel fieldElementMDO, XPathValue bindingResultValue)
		{
			string concatenatedString = GetConcatenatedStringFromXmlNodeSet(bindingResultValue);
			// The concatenated text is converted to the binding's declared type. For example,
			// nodes "12" and "34" become "1234", which can convert to the int 1234.
			if (!TryGetScalarValueFromXmlValue(XPathValue.Create((object)concatenatedString), fieldElementMDO.GetValueBinding()?.DataType.GetTargetTypeOrNull(), out object resultValue, out var conversionErrorType, out _))
			{
				switch (conversionErrorType)
				{
					case XmlValueConversionResult.ScalarValueConversionError:
					{
						return (DISPLAY_TEXT_CONVERSION_ERROR, DISPLAY_TEXT_CONVERSION_ERROR);
					}
					default:
					{
						return (DISPLAY_TEXT_GENERAL_ERROR, DISPLAY_TEXT_GENERAL_ERROR);
					}
				}
			}

			return (resultValue, resultValue?.ToString()?? string.Empty);
		}

		private static string GetConcatenatedStringFromXmlNodeSet(XPathValue xmlValue)
		{
			string concatenatedText = string.Empty;
			// Element text and attribute values are appended in node-set order with no separator.
			// Other node kinds, such as text nodes, contribute nothing.
			foreach (var xmlNode in xmlValue.GetNodes())
			{
				if (xmlNode is XmlElement xmlElement)
				{
					concatenatedText += xmlElement.InnerText;
				}
				else
				{
					XmlAttribute xmlAttribute = xmlNode as XmlAttribute;
					if (xmlAttribute != null)
					{
						concatenatedText += xmlAttribute.Value;
					}
				}
			}

			return concatenatedText;
		}

		/// <summary>
		/// Called once for every template element of type <see cref="GroupRepeaterElement"/> to retrieve the actual template element result-objects. 
		/// The <paramref name="groupElementMDO"/> must not be modified, especially its members marked with the <see cref="ScriptableMemberAttribute"/> attribute.
		/// </summary>
		/// <param name="groupElementMDO">A <see cref="GroupRepeaterElement"/> element for which the result is requested.</param>
		/// <param name="execution">An <see cref="TemplateExecutionContext"/> object that represents a template execution. It provides access to the current execution context 
		/// as well as logging the progress and errors during the template execution.</param>
		/// <returns>The actual template result objects for the <paramref name="groupElementMDO"/> element. These are the aggregated source documents (generated from the context element)
		/// </returns>
		protected override IEnumerable ProvideElementResult_Group(GroupRepeaterElement groupElementMDO, TemplateExecutionContext execution)
		{
			if(!TryGetBindableElementValueBindingValue(groupElementMDO, execution, out XPathValue bindingResultValue))
			{
				return XPathValue.GetEmptyNodeSet();
			}

			// When input data order drives sorting, the sort runs on the raw rows before grouping,
			// so the rows inside each group follow the sort order. Otherwise the sort runs after
			// grouping, on the group elements.
			if(UseInputDataOrderForDataSorting)
			{
				bindingResultValue = SortRepeaterElementOutputCollection(groupElementMDO, bindingResultValue, execution);
			}

			// The kind check comes after the optional sort, so a sort may run on a value that is
			// then rejected as not being a node-set.
			if (bindingResultValue.GetKind() != XPathResultType3.NodeSet)
			{
				execution.LogWarning("XPath does not select a recordset. The group element will not aggregate new context objects.");
				return XPathValue.GetEmptyNodeSet();
			}

			XPathValue groupedBindingResultValue = ProcessGroupElement_DoGrouping(groupElementMDO, bindingResultValue, execution);

			XPathValue groupedSortedBindingResultValue;
			if(UseInputDataOrderForDataSorting)
			{
				groupedSortedBindingResultValue = groupedBindingResultValue;
			}
			else
			{
				groupedSortedBindingResultValue = SortRepeaterElementOutputCollection(groupElementMDO, groupedBindingResultValue, execution);
			}

			return groupedSortedBindingResultValue;
		}

		private XPathValue ProcessGroupElement_DoGrouping(GroupRepeaterElement groupElementMDO, XPathValue bindingResultValue, TemplateExecutionContext execution)
		{
			if (bindingResultValue.GetKind() != XPathResultType3.NodeSet)
			{
				execution.LogWarning("XPath does not select a recordset. The group element will not aggregate new context objects.");
				return XPathValue.GetEmptyNodeSet();
			}

			// Maps each distinct key combination to the group XML element that collects the member
			// rows for that combination.
			var groupedOutput = new Dictionary<GroupKeyBag, XmlElement>();
			
			ModelDataObjectCollection<GroupByBindingModel> groupingBindingsMDOs = groupElementMDO.GetDataObjects();
			if(groupingBindingsMDOs.Count == 0)
			{
				execution.LogWarning("No grouping bindings were defined for a group element instance. The group element will not aggregate new context objects.");
				return XPathValue.GetEmptyNodeSet();
			}

			foreach (var bindingResultValueItem in bindingResultValue)
			{ 
				if(bindingResultValueItem.IsNull())
				{
					continue;
				}
				// One key per grouping binding, kept in binding order so that
				// ProcessGroupElement_CreateGroupXmlElement can pair key i with binding i.
				var groupKeys = new object[groupingBindingsMDOs.Count];
				for (int i = 0; i < groupingBindingsMDOs.Count; i++)
				{ 
					// A failed or unconvertible key becomes null. The row still joins a group, the
					// one whose key holds null in that slot.
					groupKeys[i] = ProcessGroupElement_DoGrouping_GetGroupKeyValue(groupingBindingsMDOs[i].Binding, bindingResultValueItem, execution);
				}

				var groupKey = new GroupKeyBag(groupKeys);
				if (!groupedOutput.TryGetValue(groupKey, out XmlElement groupOutputElement))
				{
					groupOutputElement = ProcessGroupElement_CreateGroupXmlElement(groupElementMDO, groupKey, execution);
					groupedOutput[groupKey] = groupOutputElement;
				}

				// Each item yielded by the node-set is expected to wrap exactly one node. Single
				// throws if an item holds none or several.
				XmlNode nodeToImport = bindingResultValueItem.GetNodes().Single();
				// The node comes from the source document, so it must be imported into the group
				// element's own document before it can be appended. Import is deep, so the whole
				// subtree is copied under the group.
				XmlNode importedNode = groupOutputElement.OwnerDocument.ImportNode(nodeToImport, true);
				groupOutputElement.AppendChild(importedNode);
			}

			return XPathValue.Create(groupedOutput.Values);
		}

		private object ProcessGroupElement_DoGrouping_GetGroupKeyValue(BindingModel groupByKeyBindingMDO, XPathValue bindingResultValueItem, TemplateExecutionContext execution)
		{
			if(groupByKeyBindingMDO == null)
			{
				execution.LogWarning("No grouping key binding was defined for a grouping construct element instance. The group element will not aggregate new context objects per the grouping semantic.");
				return null;
			}

			if (!TryExecuteBinding(groupByKeyBindingMDO, 
						bindingResultValueItem, execution, out XPathValue groupKeyResult))
			{
				return null;
			}

			if(!TryGetScalarValueFromXmlValue(groupKeyResult, groupByKeyBindingMDO.DataType.GetTargetTypeOrNull(), out var groupingKey, out var resultTypeConversionValue, out var errorMessageBuilder))
			{
				execution.LogWarning($"A XPathExpression result was to be used by a grouping construct element instance to create a grouping key while creating Document XML element instance representing the grouping key, however the expression result could not be converted to the required grouping key .Net type. " +
					$"No grouping key value is created and the construct will not aggregate new context objects per the grouping semantic." + errorMessageBuilder);
			}

			return groupingKey;
		}

		private System.Xml.XmlElement ProcessGroupElement_CreateGroupXmlElement(GroupRepeaterElement groupElementMDO, GroupKeyBag groupKeyBag, TemplateExecutionContext execution)
		{
			// Each group gets its own XmlDocument, with the group element as its root. Rows are
			// imported into that document.
			var document = new XmlDocument();
			var group = document.CreateElement(XPathNames.cyledexdg.Group.LocalName, XPathNames.cyledexdg.NS);
			document.AppendChild(group);
			for (int i = 0; i < groupKeyBag.GetGroupKeyCount(); i++)
			{
				// The index is shared with the key bag, because keys were built in the same
				// binding order.
				GroupByBindingModel groupingBinding = groupElementMDO.GetDataObjects()[i];
				if (groupingBinding.Name == null || string.IsNullOrWhiteSpace(groupingBinding.Name))
				{
					execution.LogWarning($"The template contains Group an element with '{i+1}' number of grouping bindings, but the grouping key did not define a custom data element name that will be used in the data that is generates. Key will be ignored during data binding (will not be present in the data).");
					continue;
				}

				if (!IsValidXmlName(groupingBinding.Name))
				{
					execution.LogWarning($"The template contains Group an element with '{i + 1}' number of grouping bindings, but the grouping key defined a custom data element name whihc is not a valid XML element name. Key will be ignored during data binding (will not be present in the data). However, the key can be accessed explicitly from XPath bindings using its Name as prefix." );
					continue;
				}

				// The key is written as an attribute in the template namespace, although the
				// variable is named as an element. Bindings with no name or an invalid name leave
				// no attribute at all.
				var groupKeyElement = document.CreateAttribute(groupingBinding.Name, XPathNames.cyledexdg.NS);
				group.Attributes.Append(groupKeyElement);
				// The key is written in its XPath string form, so numbers and booleans follow
				// XPath text rules rather than .NET ToString.
				groupKeyElement.Value = XPathValue.ToXPathString(groupKeyBag.GetGroupKey(i));
			}
			return group;
		}

		/// <summary>
		/// Called once for every template element of type <see cref="HyperlinkElementModel"/> to retrieve the actual element result-value. 
		/// The <paramref name="hyperlinkElementMDO"/> must not be modified, especially its member marked with the 
		/// <see cref="ScriptableMemberAttribute"/> attribute.
		/// </summary>
		/// <param name="hyperlinkElementMDO">A <see cref="HyperlinkElementModel"/> element for which the result is requested.</param>
		/// <param name="execution">An <see cref="TemplateExecutionContext"/> object that represents a template execution. It provides access to the current execution context 
		/// as well as logging the progress and errors during the template execution.</param>
		/// <returns>The actual result for the <paramref name="hyperlinkElementMDO"/> element - the <see cref="Uri"/> value to be inserted in the place of the hyperlink element on the output.</returns>
		protected override Uri ProvideElementResult_Hyperlink(HyperlinkElementModel hyperlinkElementMDO, TemplateExecutionContext execution)
		{
			if (!TryGetBindableElementValueBindingValue(hyperlinkElementMDO, execution, out var bindingResultValue))
				return null;

			if (!TryGetScalarValueFromXmlValue(bindingResultValue, hyperlinkElementMDO.GetValueBinding().DataType.GetTargetTypeOrNull(), out var resultValue, out _, out var resultTypeConversionError))
			{
				execution.LogWarning($"The template contains at least one hyperlink element with the same Id '{hyperlinkElementMDO.Id}' for which the binding result could not be converted to the expected type (string or System.Uri)." +
					$"No hyperlic will be inserted in the place of the hyperlink element." +
					resultTypeConversionError);
				return null;
			}

			if (resultValue == null)
				return null;

			Uri returnValue;
			switch (resultValue)
			{
				case string typedResultObj:
				{
					// Only absolute URIs are accepted. A relative path such as "docs/a.html" is
					// rejected and no hyperlink is inserted.
					if (!System.Uri.TryCreate(typedResultObj, UriKind.Absolute, out Uri uriValue))
					{
						execution.LogWarning($"The template contains at least one hyperlink element with the same Id '{hyperlinkElementMDO.Id}' for which the result ('{typedResultObj}') " +
							$"is not valid absolute URI. No hyperlic will be inserted in the place of the hyperlink element.");
						return null;
					}
					returnValue = uriValue;
					break;
				}
				case Uri typedResultObj:
				{
					returnValue = typedResultObj;
					break;
				}
				default:
				{
					execution.LogWarning($"The template contains at least one hyperlink element with the same Id '{hyperlinkElementMDO.Id}' for which the binding result ('{resultValue}' of type '{resultValue.GetType()}') " +
						$"could not be converted to the expected type (string or System.Uri). No hyperlic will be inserted in the place of the hyperlink element.");
					return null;
				}
			}
			return returnValue;
		}

		/// <summary>
		/// Called once for every template element of type <see cref="IfElementModel"/> to retrieve the actual element result-value. 
		/// The <paramref name="ifElementMDO"/> must not be modified, especially its member marked with the 
		/// <see cref="ScriptableMemberAttribute"/> attribute.
		/// </summary>
		/// <param name="ifElementMDO">A <see cref="IfElementModel"/> element for which the result is requested.</param>
		/// <param name="execution">An <see cref="TemplateExecutionContext"/> object that represents a template execution. It provides access to the current execution context 
		/// as well as logging the progress and errors during the template execution.</param>
		/// <returns>The actual result for the <paramref name="ifElementMDO"/> element - <c>true</c> if the subtree is to be processed;
		/// 	otherwise <c>false</c></returns>
		protected override bool ProvideElementResult_If(IfElementModel ifElementMDO, TemplateExecutionContext execution)
		{
			if (!TryGetBindableElementValueBindingValue(ifElementMDO, execution, out var bindingResultValue))
				return false;

			// An empty selection means "false" without a warning. Invert does not apply here, so
			// an empty set is always false even when Invert is set.
			if (bindingResultValue.IsEmptyNodeSet())
			{
				return false;
			}

			if (!TryGetScalarValueFromXmlValue(bindingResultValue, typeof(bool), out object resultValue, out _, out string resultTypeConversionError))
			{
				execution.LogWarning($"The template contains at least one if element with the same Id '{ifElementMDO.Id}' for which the binding result could not be converted to a boolean value." +
					resultTypeConversionError);
				return false;
			}
			// Invert flips the outcome: with Invert set, a true condition skips the subtree and
			// false processes it. A non-bool value counts as false before the flip.
			return (resultValue is bool boolResult ? boolResult : false) ^ ifElementMDO.GetInvert();
		}

		/// <summary>
		/// Called once for every template element of type <see cref="ImageElementModel"/> to retrieve the actual image-element result-value. 
		/// The <paramref name="imageElementMDO"/> must not be modified, especially its member marked with the 
		/// <see cref="ScriptableMemberAttribute"/> attribute.
		/// </summary>
		/// <param name="imageElementMDO">An <see cref="ImageElementModel"/> element for which the result is requested.</param>
		/// <param name="execution">An <see cref="TemplateExecutionContext"/> object that represents a template execution. It provides access to the current execution context 
		/// as well as logging the progress and errors during the template execution.</param>
		/// <returns>The binary representation of the image to be inserted in the template instance.</returns>
		protected override byte[] ProvideElementResult_Image(ImageElementModel imageElementMDO, TemplateExecutionContext execution)
		{
			if (!TryGetBindableElementValueBindingValue(imageElementMDO, execution, out var bindingResultValue))
				return null;

			if (!TryGetScalarValueFromXmlValue(bindingResultValue, typeof(byte[]), out object resultValue, out _, out string resultTypeConversionError))
			{
				execution.LogWarning($"The template contains at least one image element with the same Id '{imageElementMDO.Id}' for which the binding result could not be converted to an array:" + resultTypeConversionError);
				return null;
			}
			// A successful conversion that gives something other than a byte array returns null,
			// which yields no image.
			return resultValue as byte[];
		}

		/// <summary>
		/// Called once for every template element of type <see cref="ListElementModel"/>, derived from <see cref="RepeaterElementModel"/>, 
		/// in order to access the outputs collection for the new scope to be used during the element's execution.
		/// The <paramref name="listElementMDO"/> must not be modified, especially its member marked with the <see cref="ScriptableMemberAttribute"/> attribute.
		/// </summary>
		/// <param name="listElementMDO">A <see cref="ListElementModel"/> element for which the result is requested.</param>
		/// <param name="execution">An <see cref="TemplateExecutionContext"/> object that represents a template execution. It provides access to the current execution context 
		/// as well as logging the progress and errors during the template execution.</param>
		/// <returns>The actual result for the <paramref name="listElementMDO"/> element. If not <c>null</c>, the <see cref="IEnumerable.GetEnumerator"/> method will be called.
		/// Every item returned from the enumerator will be used as a main output collection item during each new iteration over the element.</returns>
		protected override IEnumerable ProvideElementResult_List(ListElementModel listElementMDO, TemplateExecutionContext execution)
		{
			// Lists always receive an enumerable, empty on failure, so the base class can iterate
			// the result without a null check.
			if (!TryGetBindableElementValueBindingValue(listElementMDO, execution, out var bindingResultValue))
			{
				return XPathValue.GetEmptyNodeSet();
			}

			if (bindingResultValue.GetKind() != XPathResultType3.NodeSet)
			{
				execution.LogWarning($"The XPath expression did not select a recordset for processing by the list element Id '{listElementMDO.Id}', skipping...");
				return XPathValue.GetEmptyNodeSet();
			}

			// Lists sort only here. Grouping decides its sort point from
			// UseInputDataOrderForDataSorting.
			return SortRepeaterElementOutputCollection(listElementMDO, bindingResultValue, execution);
		}

		/// <summary>
		/// Called once for every template element of type <see cref="SubDocumentElementModel"/> to retrieve the actual element result-value. 
		/// The <paramref name="subDocumentElementMDO"/> must not be modified, especially its member marked with the 
		/// <see cref="ScriptableMemberAttribute"/> attribute.
		/// </summary>
		/// <param name="subDocumentElementMDO">A <see cref="SubDocumentElementModel"/> element for which the result is requested.</param>
		/// <param name="execution">An <see cref="TemplateExecutionContext"/> object that represents a template execution. It provides access to the current execution context 
		/// as well as logging the progress and errors during the template execution.</param>
		/// <returns>The actual result for the <paramref name="subDocumentElementMDO"/> element. If not <c>null</c>, the returned byte array is expected to consists of bytes of the DOCX subDocument.</returns>
		protected override byte[] ProvideElementResult_SubDocument(SubDocumentElementModel subDocumentElementMDO, TemplateExecutionContext execution)
		{
			if (!TryGetBindableElementValueBindingValue(subDocumentElementMDO, execution, out var bindingResultValue))
			{
				return null;
			}

			if (!TryGetScalarValueFromXmlValue(bindingResultValue, typeof(byte[]), out object resultValue, out _, out string resultTypeConversionError))
			{
				execution.LogWarning($"The template contains at least one sub-document element with the same Id '{subDocumentElementMDO.Id}' for which the binding result could not be converted to an array:" + resultTypeConversionError);
				return null;
			}
			// The bytes are returned as produced. Their content is not checked here.
			return resultValue as byte[];
		}

		/// <summary>
		/// Called once for every template element of type <see cref="SummaryFieldModel"/> to retrieve the actual element result-value. 
		/// The <paramref name="summaryFieldElementMDO"/> must not be modified, especially its member marked with the 
		/// <see cref="ScriptableMemberAttribute"/> attribute.
		/// </summary>
		/// <param name="summaryFieldElementMDO">A <see cref="SummaryFieldModel"/> element for which the result is requested.</param>
		/// <param name="execution">An <see cref="TemplateExecutionContext"/> object that represents a template execution. It provides access to the current execution context 
		/// as well as logging the progress and errors during the template execution.</param>
		/// <returns>The actual result for the <paramref name="summaryFieldElementMDO"/> element - the aggregated value and its display text to be inserted in the place of the element.</returns>
		protected override (object result, string printResult) ProvideElementResult_SummaryField(SummaryFieldModel summaryFieldElementMDO, TemplateExecutionContext execution)
		{
			if (summaryFieldElementMDO.GetValueBinding() == null)
			{
				return new(null, string.Empty);
			}

			// A failed binding shows the general error text, while a scalar result or a missing
			// aggregate binding shows empty text.
			if (!TryGetBindableElementValueBindingValue(summaryFieldElementMDO, execution, out XPathValue currentElementsContext))
				return new(null, DISPLAY_TEXT_GENERAL_ERROR);

			if (currentElementsContext.GetKind() != XPathResultType3.NodeSet)
			{
				execution.LogWarning($"The template contains an SummaryField element with the same Id '{summaryFieldElementMDO.Id}' for which the binding result is not an XPath node-set. " +
					$"\nYour expression returned a scalar value. Aggregate functions can only work on XPath node-sets.");
				return new(null, string.Empty);
			}

			string formatString = NormalizeFormatString(summaryFieldElementMDO.GetFormattingInfo());

			IEnumerable<XPathValue> contextNodeSet;
			// When nulls are not ignored, null items stay in the set. Later they become null
			// values, which are then replaced by type defaults.
			if (!summaryFieldElementMDO.GetIgnoreNullValues())
			{
				IEnumerable<XPathValue> temp = currentElementsContext;
				contextNodeSet = temp;
			}
			else
			{
				contextNodeSet = currentElementsContext.Where(n => !n.IsNull());
			}

			// Count only counts context nodes and never evaluates the aggregate binding. The count
			// goes through int.ToString with the normalized format.
			if (summaryFieldElementMDO.GetAggregateFunction() == AggregateFunction.Count)
			{
				var count = contextNodeSet.Count();
				return new(count, count.ToString(formatString)); //there is only one item for this type of aggregate ignore any bindings.
			}

			if (summaryFieldElementMDO.GetAggregateBy() == null)
			{
				execution.LogWarning($"The template contains an SummaryField element with the same Id '{summaryFieldElementMDO.Id}' whithout an AggregateValueExpression bound. " +
					$"\nThe aggregate function '{summaryFieldElementMDO.GetAggregateFunction()}' requires an expression to aggregate. returning an empty value.");
				return new(null, string.Empty);
			}

			// If the aggregate binding declares no type, items are converted as int. Non-integer
			// text then fails conversion and the summary is empty.
			Type itemType = summaryFieldElementMDO.GetAggregateBy().DataType.GetTargetTypeOrNull() ?? typeof(int);

			// Count() runs the filter once here and again in the foreach when nulls are ignored.
			// The array length and the loop agree because the source does not change between the
			// two.
			object[] aggregatedValues = new object[contextNodeSet.Count()];
			int i = 0;
			foreach (var node in contextNodeSet)
			{
				if (!TryExecuteBinding(summaryFieldElementMDO.GetAggregateBy(), node, execution, out var bindingResult))
				{
					execution.LogWarning($"The template contains an SummaryField element with the same Id '{summaryFieldElementMDO.Id}' for which the binding did not resolve to a result");
					return new(null, string.Empty);
				}

				// An empty selection for an item counts as a missing value, not as a conversion
				// error.
				if (bindingResult.IsEmptyNodeSet())
				{
					aggregatedValues[i] = null;
				}
				else
				{
					if (!TryGetScalarValueFromXmlValue(bindingResult, itemType, out object result, out _, out string resultTypeConversionError))
					{
						execution.LogWarning($"Result of a aggregate function was not of correct type."
							+ resultTypeConversionError);
						return new(null, string.Empty);
					}
					aggregatedValues[i] = result;
				}
				i++;
			}

			object returnValue = ProcessSummaryFieldElement_AggregateValues(aggregatedValues, itemType, summaryFieldElementMDO, execution);

			string displayText;
			if (returnValue != null && !string.IsNullOrWhiteSpace(formatString))
			{
				try
				{
					displayText = GetFieldDisplayTextFromBindingResultValue_FormatResultValue(returnValue, formatString, execution);
				}
				catch (FormatException)
				{
					execution.LogWarning($"The template contains a SummaryField element with the same Id '{summaryFieldElementMDO.Id}' for which the binding expression result could not be formatted using the format operation ('{formatString}' with parameters '{returnValue.GetType().Name}')." +
					$"The translation display text will use a default formatter (no format).");
					displayText = returnValue.ToString() ?? string.Empty;
				}
			}
			else
			{
				if (returnValue == null)
					returnValue = string.Empty;
				displayText = returnValue.ToString() ?? string.Empty;
			}

			return new(returnValue, displayText);
		}

		private object ProcessSummaryFieldElement_AggregateValues(object[] valuesToAggregate, Type itemType, SummaryFieldModel summaryFieldElementMDO, TemplateExecutionContext execution)
		{
			// Nulls are either dropped or replaced with zero or default(DateTime) for non-nullable
			// types. For nullable types GetDefaultValueForType returns null, so the nulls stay and
			// the nullable LINQ aggregates skip them.
			if (valuesToAggregate.Any(a => a == null))
			{
				if(summaryFieldElementMDO.GetIgnoreNullValues())
				{
					//remove all other functions would produce no result and we ignore nulls
					valuesToAggregate = valuesToAggregate.Where(a => a != null).ToArray();
				}
				else
				{
					//replace nulls with default value for the item type.
					for (int i = 0; i < valuesToAggregate.Length; i++)
					{
						if (valuesToAggregate[i] == null)
						{
							valuesToAggregate[i] = GetDefaultValueForType(itemType);
						}
					}
				}
			}

			// itemType is passed by ref because byte is widened to int here. The aggregate methods
			// then take the int branch, so 200 + 100 sums to 300 instead of overflowing a byte.
			IEnumerable castValues = ProcessSummaryFieldElement_CastOrCoerceValues(valuesToAggregate, ref itemType);

			// Emptiness is measured after nulls are dropped. Average, Min and Max on an empty
			// non-nullable sequence throw in LINQ, so they return null instead. Sum of an empty
			// set is 0.
			bool dataIsEmpty = valuesToAggregate.Length == 0;

			switch (summaryFieldElementMDO.GetAggregateFunction())
			{
				// LINQ Sum over int, long and decimal is checked, so an overflow throws
				// OverflowException rather than wrapping.
				case AggregateFunction.Sum:
				{
					return Aggregate_Sum(castValues, itemType, summaryFieldElementMDO, execution);
				}
				case AggregateFunction.Average:
				{
					if (!dataIsEmpty)
						return Aggregate_Average(castValues, itemType, summaryFieldElementMDO, execution);
					return null;
				}
				case AggregateFunction.Min:
				{
					if (!dataIsEmpty)
						return Aggregate_Min(castValues, itemType, summaryFieldElementMDO, execution);
					return null;
				}
				case AggregateFunction.Max:
				{
					if (!dataIsEmpty)
						return Aggregate_Max(castValues, itemType, summaryFieldElementMDO, execution);
					return null;
				}
				// StdDev of zero or one value is 0, not null.
				case AggregateFunction.StdDev:
				{
					return Aggregate_StdDev(castValues, itemType, summaryFieldElementMDO, execution);
				}
				// First and Last return null on an empty set, through FirstOrDefault and
				// LastOrDefault on the boxed values.
				case AggregateFunction.First:
				{
					return Aggregate_First(castValues, itemType);
				}
				case AggregateFunction.Last:
				{
					return Aggregate_Last(castValues, itemType);
				}
				default:
				{
					throw new Exception(string.Format($"'{summaryFieldElementMDO.GetAggregateFunction()}' is not implemented", Array.Empty<object>()));
				}
			}
		}

		private static IEnumerable ProcessSummaryFieldElement_CastOrCoerceValues(object[] values, ref Type itemType)
		{
			if (itemType == typeof(byte))
			{
				itemType = typeof(int);
				// A null slot reads as byte 0 before widening. Other non-byte values throw
				// InvalidCastException at unboxing.
				return values.Select(a => (int)(byte)(a ?? (object)(byte)0)).ToArray();
			}
			if (itemType == typeof(byte?))
			{
				itemType = typeof(int?);
				return values.Select(a =>
				{
					byte? v = (byte?)a;
					if(v != null)
					{
						return (int?)(int)v.GetValueOrDefault();
					}
					return default(int?);
				}
				).ToArray();
			}
			if(itemType == typeof(int))
			{
				// Cast<T> unboxes and needs each element to be exactly T. A boxed long in an int
				// set throws InvalidCastException when ToArray runs.
				return values.Cast<int>().ToArray();
			}
			if (itemType == typeof(int?))
			{
				return values.Cast<int?>().ToArray();
			}
			if (itemType == typeof(long))
			{
				return values.Cast<long>().ToArray();
			}
			if (itemType == typeof(long?))
			{
				return values.Cast<long?>().ToArray();
			}
			if (itemType == typeof(float))
			{
				return values.Cast<float>().ToArray();
			}
			if (itemType == typeof(float?))
			{
				return values.Cast<float?>().ToArray();
			}
			if (itemType == typeof(double))
			{
				return values.Cast<double>().ToArray();
			}
			if (itemType == typeof(double?))
			{
				return values.Cast<double?>().ToArray();
			}
			if (itemType == typeof(decimal))
			{
				return values.Cast<decimal>().ToArray();
			}
			if (itemType == typeof(decimal?))
			{
				return values.Cast<decimal?>().ToArray();
			}
			if (itemType == typeof(DateTime))
			{
				return values.Cast<DateTime>().ToArray();
			}
			if (itemType == typeof(DateTime?))
			{
				return values.Cast<DateTime?>().ToArray();
			}
			// Unlisted types pass through as object[]. The typed aggregates then log the type as
			// unsupported, while First and Last still work.
			return values;
		}

		private static object Aggregate_Sum(IEnumerable castValues, Type itemType, SummaryFieldModel summaryFieldElementMDO, TemplateExecutionContext execution)
		{
			if (itemType == typeof(int))
			{
				// The cast matches the array type CastOrCoerceValues produced for the same
				// itemType, so the two methods must keep their type lists in step.
				return ((int[])castValues).Sum();
			}
			if (itemType == typeof(int?))
			{
				return ((int?[])castValues).Sum();
			}
			if (itemType == typeof(long))
			{
				return ((long[])castValues).Sum();
			}
			if (itemType == typeof(long?))
			{
				return ((long?[])castValues).Sum();
			}
			if (itemType == typeof(float))
			{
				return ((float[])castValues).Sum();
			}
			if (itemType == typeof(float?))
			{
				return ((float?[])castValues).Sum();
			}
			if (itemType == typeof(double))
			{
				return ((double[])castValues).Sum();
			}
			if (itemType == typeof(double?))
			{
				return ((double?[])castValues).Sum();
			}
			if (itemType == typeof(decimal))
			{
				return ((decimal[])castValues).Sum();
			}
			if (itemType == typeof(decimal?))
			{
				return ((decimal?[])castValues).Sum();
			}
			//Here we do not convert integer value to double - this is a MODEL decision.
			execution.LogWarning($"The template contains an SummaryField element with the same Id '{summaryFieldElementMDO.Id}' for which the binding resolves to an item value of type '{itemType}' -unsupported by aggregate function '{summaryFieldElementMDO.GetAggregateFunction()}'.");
			return null;
		}

		private static object Aggregate_Average(IEnumerable castValues, Type itemType, SummaryFieldModel summaryFieldElementMDO, TemplateExecutionContext execution)
		{ 
			if (itemType == typeof(int))
			{
				// LINQ Average over int or long returns double, so an int summary may yield a
				// fractional value such as 2.5 for the values 2 and 3.
				return ((int[])castValues).Average();
			}
			if (itemType == typeof(int?))
			{
				return ((int?[])castValues).Average();
			}
			if (itemType == typeof(long))
			{
				return ((long[])castValues).Average();
			}
			if (itemType == typeof(long?))
			{
				return ((long?[])castValues).Average();
			}
			if (itemType == typeof(float))
			{
				return ((float[])castValues).Average();
			}
			if (itemType == typeof(float?))
			{
				return ((float?[])castValues).Average();
			}
			if (itemType == typeof(double))
			{
				return ((double[])castValues).Average();
			}
			if (itemType == typeof(double?))
			{
				return ((double?[])castValues).Average();
			}
			if (itemType == typeof(decimal))
			{
				return ((decimal[])castValues).Average();
			}
			if (itemType == typeof(decimal?))
			{
				return ((decimal?[])castValues).Average();
			}
			execution.LogWarning($"The template contains an SummaryField element with the same Id '{summaryFieldElementMDO.Id}' for which the binding resolves to an item value of type '{itemType}' -unsupported by aggregate function '{summaryFieldElementMDO.GetAggregateFunction()}'.");
			return null;
		}

		private static object Aggregate_Min(IEnumerable castValues, Type itemType, SummaryFieldModel summaryFieldElementMDO, TemplateExecutionContext execution)
		{
			if (itemType == typeof(int))
			{
				return ((int[])castValues).Min();
			}
			if (itemType == typeof(int?))
			{
				return ((int?[])castValues).Min();
			}
			if (itemType == typeof(long))
			{
				return ((long[])castValues).Min();
			}
			if (itemType == typeof(long?))
			{
				return ((long?[])castValues).Min();
			}
			if (itemType == typeof(float))
			{
				return ((float[])castValues).Min();
			}
			if (itemType == typeof(float?))
			{
				return ((float?[])castValues).Min();
			}
			if (itemType == typeof(double))
			{
				return ((double[])castValues).Min();
			}
			if (itemType == typeof(double?))
			{
				return ((double?[])castValues).Min();
			}
			if (itemType == typeof(decimal))
			{
				return ((decimal[])castValues).Min();
			}
			if (itemType == typeof(decimal?))
			{
				return ((decimal?[])castValues).Min();
			}
			if (itemType == typeof(DateTime))
			{
				return ((DateTime[])castValues).Min();
			}
			if (itemType == typeof(DateTime?))
			{
				return ((DateTime?[])castValues).Min();
			}
			execution.LogWarning($"The template contains an SummaryField element with the same Id '{summaryFieldElementMDO.Id}' for which the binding resolves to an item value of type '{itemType}' -unsupported by aggregate function '{summaryFieldElementMDO.GetAggregateFunction()}'.");
			return null;
		}

		private static object Aggregate_Max(IEnumerable castValues, Type itemType, SummaryFieldModel summaryFieldElementMDO, TemplateExecutionContext execution)
		{ 
			if (itemType == typeof(int))
			{
				return ((int[])castValues).Max();
			}
			if (itemType == typeof(int?))
			{
				return ((int?[])castValues).Max();
			}
			if (itemType == typeof(long))
			{
				return ((long[])castValues).Max();
			}
			if (itemType == typeof(long?))
			{
				return ((long?[])castValues).Max();
			}
			if (itemType == typeof(float))
			{
				return ((float[])castValues).Max();
			}
			if (itemType == typeof(float?))
			{
				return ((float?[])castValues).Max();
			}
			if (itemType == typeof(double))
			{
				return ((double[])castValues).Max();
			}
			if (itemType == typeof(double?))
			{
				return ((double?[])castValues).Max();
			}
			if (itemType == typeof(decimal))
			{
				return ((decimal[])castValues).Max();
			}
			if (itemType == typeof(decimal?))
			{
				return ((decimal?[])castValues).Max();
			}
			if (itemType == typeof(DateTime))
			{
				return ((DateTime[])castValues).Max();
			}
			if (itemType == typeof(DateTime?))
			{
				return ((DateTime?[])castValues).Max();
			}
			execution.LogWarning($"The template contains an SummaryField element with the same Id '{summaryFieldElementMDO.Id}' for which the binding resolves to an item value of type '{itemType}' -unsupported by aggregate function '{summaryFieldElementMDO.GetAggregateFunction()}'.");
			return null;
		}

		private static object Aggregate_StdDev(IEnumerable castValues, Type itemType, SummaryFieldModel summaryFieldElementMDO, TemplateExecutionContext execution)
		{ 
			if (itemType == typeof(int) ||
				itemType == typeof(int?) ||
				itemType == typeof(long) ||
				itemType == typeof(long?) ||
				itemType == typeof(float) ||
				itemType == typeof(float?) ||
				itemType == typeof(double) ||
				itemType == typeof(double?) ||
				itemType == typeof(decimal) ||
				itemType == typeof(decimal?))
			{
				//note that it is much easier to convert to double when calculating ave only once.
				var doubleResults = castValues.Cast<object>().Select(a => Convert.ToDouble(a)).ToArray();
				return CalculateStdDev(doubleResults);
			}
			execution.LogWarning($"The template contains an SummaryField element with the same Id '{summaryFieldElementMDO.Id}' for which the binding resolves to an item value of type '{itemType}' -unsupported by aggregate function '{summaryFieldElementMDO.GetAggregateFunction()}'.");
			return null;
		}

		/// <summary>
		/// Calculates the population standard deviation.
		/// </summary>
		/// <param name="values">The values.</param>
		/// <returns> Returns the standard deviation.</returns>
		private static double? CalculateStdDev(double[] values)
		{
			double ret = 0;
			int count = values.Count();
			if (count > 1)
			{
				//Compute the Average
				double avg = values.Average();

				//Perform the Sum of (value-avg)^2
				double sum = values.Sum(d => (d - avg) * (d - avg));

				//Put it all together
				ret = Math.Sqrt((sum) / count);
			}
			return ret;
		}

		private static object Aggregate_First(IEnumerable castValues, Type itemType)
		{
			return castValues.Cast<object>().FirstOrDefault();
		}

		private static object Aggregate_Last(IEnumerable castValues, Type itemType)
		{
			return castValues.Cast<object>().LastOrDefault();
		}

		private static object GetDefaultValueForType(Type type)
		{
			if (type == typeof(short))
			{
				return (short)0;
			}
			if (type == typeof(int))
			{
				return 0;
			}
			if (type == typeof(long))
			{
				return 0L;
			}
			if (type == typeof(float))
			{
				return 0F;
			}
			if (type == typeof(double))
			{
				return 0D;
			}
			if (type == typeof(decimal))
			{
				return 0M;
			}
			if (type == typeof(DateTime))
			{
				return new DateTime();
			}
			return null;
		}

		/// <summary>
		/// Called once for every template element of type <see cref="VarDataObject"/> to retrieve the actual element result-value. 
		/// The <paramref name="varElementMDO"/> must not be modified, especially its member marked with the 
		/// <see cref="ScriptableMemberAttribute"/> attribute.
		/// </summary>
		/// <param name="varElementMDO">A <see cref="VarDataObject"/> element for which the result is requested.</param>
		/// <param name="execution">An <see cref="TemplateExecutionContext"/> object that represents a template execution. It provides access to the current execution context 
		/// as well as logging the progress and errors during the template execution.</param>
		/// <returns>The actual result for the <paramref name="varElementMDO"/> element - the value to be stored as named variable value in the execution object data bag.</returns>
		protected override object ProvideElementResult_Var(VarDataObject varElementMDO, TemplateExecutionContext execution)
		{
			if(string.IsNullOrWhiteSpace(varElementMDO.Name))
			{
				execution.LogWarning($"The template contains a Var element with null or white space Name, which is not allowed.");
				return XPathValue.GetNull();
			}

			// The variable is stored even when the binding fails, so a later reference sees the
			// null or partial value instead of the previous one.
			TryGetBindableElementValueBindingValue(varElementMDO, execution, out XPathValue varValue);
			// Assigning by name overwrites any earlier Var with the same name in this execution.
			execution.VarValuesBag[varElementMDO.Name] = varValue;
			return varValue;
		}
		#endregion

		/// <summary>
		/// Composite dictionary key for grouping: one slot per group-by binding, in binding order.
		/// The wrapped array is stored as passed and is not copied.
		/// </summary>
		private sealed class GroupKeyBag
		{
			private object[] _groupKeys;

			public GroupKeyBag(object[] groupKeys)
			{
				_groupKeys = groupKeys;
			}

			public object GetGroupKey(int index)
			{
				return _groupKeys[index];
			}

			public int GetGroupKeyCount()
			{
				if (_groupKeys == null)
				{
					return 0;
				}
				return _groupKeys.Length;
			}

			/// <summary>
			/// Keys are compared position by position with object.Equals, so a boxed 1 (int) and
			/// 1.0 (double) are different groups. Two bags with different key counts are never
			/// equal.
			/// </summary>
			public override bool Equals(object obj)
			{
				GroupKeyBag other = obj as GroupKeyBag;
				if (other == null)
				{
					return false;
				}
				if (_groupKeys.Length != other._groupKeys.Length)
				{
					return false;
				}
				for (int i = 0; i < _groupKeys.Length; i++)
				{
					if (!object.Equals(_groupKeys[i], other._groupKeys[i]))
					{
						return false;
					}
				}
				return true;
			}

			public override int GetHashCode()
			{
				// Equal bags must hash equally, so the hash is built from the keys in order with
				// the same object.Equals semantics used in Equals. A null key hashes as the boxed
				// int 0, so null and 0 share a hash but still differ in Equals. Key order matters:
				// (a, b) and (b, a) usually hash differently and are never equal.
				int hash = 29;
				foreach (object groupKey in _groupKeys)
				{
					hash = hash * 63689 + (groupKey ?? (object)0).GetHashCode();
				}
				return hash;
			}
		}
	}
}
