/*
 * Turns an OfficeTemplate model into one XML document whose root projectData element holds header
 * attributes, the data sources with their schemas and preview data, a flat list of every element,
 * a data source package section with report info, languages and labels, and the task pane
 * settings. Serialize is the single entry point. It calls the section writers in a fixed order,
 * and that order is the order of the children in the output. Each writer reads the template held
 * in _template and appends to the element it is given. Element entries are built by a chain of
 * type-specific writers that share SerializeElement_Element and SerializeBinding. Subclasses
 * supply the two abstract hooks for the parts this class does not write.
 */
using System;
using System.Dynamic;
using System.Linq;
using System.Xml.Linq;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.XPath;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using Cyledex.Xml;
using XmlDataSourceSchema = Cyledex.Toolkit.Reporting.Model.XmlDataSourceSchema;
using ScriptingLanguage = Cyledex.Toolkit.Reporting.Model.ScriptingLanguage;

namespace Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Serialization.V1
{
    /// <summary>
    /// The base for the V1 writers. A subclass fills in how a visual format override names its
    /// target document object and property, and which attached properties each element carries.
    /// Every other part of the format is written here.
    /// </summary>
    internal abstract class ModelDataSerializer : IModelDataSerializer
    {
        /// <summary>
        /// The template being written. Every writer reads from it, and the same instance serves
        /// each call to Serialize.
        /// </summary>
        private OfficeTemplate _template;

        public ModelDataSerializer(OfficeTemplate template)
        {
            _template = template;
        }

        /// <summary>
        /// Builds a new document on each call. The root is created first and every section hangs
        /// off it. The data source package element is created here with an empty uri attribute, and
        /// report info, languages and labels are then written under it in that order. UI settings
        /// come last, as a sibling of the package rather than inside it.
        /// </summary>
        public XDocument Serialize()
        {
            XDocument doc = new XDocument();
            XElement projectDataElement = doc.AddElement(TemplateXmlNames.ProjectDataNames.projectData);
            SerializeHeader(elm_ProjectDataXElement: projectDataElement);
            SerializeDataSources(projectDataElement);
            SerializeElements(projectDataElement);
            // Report info, languages and labels all write into this one package element, so it
            // must exist before those three calls.
            XElement dataSourcePackageXElement = projectDataElement.AddElement(TemplateXmlNames.DynamicsAxTemplateNames.dataSourcePackage);
            dataSourcePackageXElement.AddAttribute(TemplateXmlNames.DynamicsAxTemplateNames._uri, string.Empty);
            SerializeReportInfo(dataSourcePackageXElement);
            SerializeLanguages(dataSourcePackageXElement);            
            SerializeLabels(dataSourcePackageXElement);
            SerializeUISettings(elm_ProjectDataXElement: projectDataElement);
            return doc;
        }

        /// <summary>
        /// Writes the version and identity attributes onto the root. Product type is written as its
        /// integer enum value, and both version numbers as Version.ToString() text.
        /// </summary>
        private void SerializeHeader(XElement elm_ProjectDataXElement)
        {
            elm_ProjectDataXElement.AddAttribute(TemplateXmlNames._ProductId, (int) _template.ProductType);
            elm_ProjectDataXElement.AddAttribute(TemplateXmlNames._ModifiedProductVersion, _template.ModifiedProductVersion.ToString());
            elm_ProjectDataXElement.AddAttribute(TemplateXmlNames._MinProductVersion, _template.MinimumProductVersion.ToString());
            // The legacy version attribute appears only in compatibility mode, and then always
            // with the value "6.1", which is what new Version(6,1).ToString() gives.
            if (_template.LegacyCompatibilityMode) elm_ProjectDataXElement.AddAttribute(TemplateXmlNames._LegacyCompatibilityProductVersion, new Version(6,1).ToString());
            elm_ProjectDataXElement.AddAttribute(TemplateXmlNames._RevisionId, _template.GetRevisionId());
            // Written as the text the reader switches on (TemplateXmlNames.Values), not as an
            // integer: ModelDataDeserializer.GetScriptingLanguageFromString accepts only those.
            elm_ProjectDataXElement.AddAttribute(TemplateXmlNames._ScriptingLanguage, _template.ScriptingLanguage == ScriptingLanguage.PowerFx ? TemplateXmlNames.Values.PowerFx : TemplateXmlNames.Values.Xml);
        }

        /// <summary>
        /// The DataSources container is written even when the template has none, so an empty list
        /// becomes an empty element. Entries follow the template's enumeration order.
        /// </summary>
        private void SerializeDataSources(XElement elm_ProjectDataXElement)
        {
            XElement elm_DataSourcesXElement = elm_ProjectDataXElement.AddElement(TemplateXmlNames.DS_DataSources);
            foreach (Reporting.Model.DataSource dataSource in _template.DataSources)
            {
                SerializeDataSource(dataSource, elm_DataSourcesXElement);
            }
        }

        /// <summary>
        /// Writes one data source entry with its name, schema format, an optional data section
        /// type, the schema and the preview data. Schema and preview failures are caught and
        /// rethrown as a new exception. Its message joins a fixed prefix, the data source name, a
        /// separator and the inner message, and the original is kept as InnerException, so the
        /// caller can tell which source failed.
        /// </summary>
        private void SerializeDataSource(Reporting.Model.DataSource dataSource, XElement elm_DataSourcesXElement)
        {
            XElement elm_DataSourceXElement = elm_DataSourcesXElement.AddElement(TemplateXmlNames.DS_DataSource);
            elm_DataSourceXElement.AddAttribute(TemplateXmlNames._DS_DataSource_Name, dataSource.Name);
            // IsDefault is written as false for every data source, whatever the model holds.
            elm_DataSourceXElement.Legacy_AddAttribute(TemplateXmlNames._DS_DataSource_IsDefault, false);

            // Only an XML schema or no schema is accepted. Any other schema type throws here,
            // before anything besides the name and IsDefault has been written for this source.
            DataFormat dsSchemaFormat;
            switch (dataSource.Schema)
            {
                case XmlDataSourceSchema _:
                    dsSchemaFormat = DataFormat.Xml;
                    break;
                case null:
                    dsSchemaFormat = DataFormat.None;
                    break;
                default:
                    throw new Exception(string.Format(ResourceStrings2.DecodeString(1197254222), dataSource.Schema.GetType()));
            }
            
            // Written as the text the reader switches on (TemplateXmlNames.Values). The reader
            // takes Xml or Json only; a source without a schema is read back as Xml with no schema.
            elm_DataSourceXElement.AddAttribute(TemplateXmlNames._DS_DataSource_SchemaFormat, dsSchemaFormat == DataFormat.Json ? TemplateXmlNames.Values.Json : TemplateXmlNames.Values.Xml);

            // For CyledexAx templates every data source needs a tag that maps to a data section
            // type. A null tag or an unknown tag throws before the schema or preview data is
            // written.
            if (_template.ProductType == ProductType.CyledexAx)
            {
                // Expects the package to hold an entry under the same name as the model's data
                // source. The tag on that entry decides the data section type.
                string dataSourceTag = _template.DataSourcePackage.DataSources[dataSource.Name].Tag;
                var dataSectionType = dataSourceTag != null ? GetDataSectionTypeFromDataSourceTag(dataSourceTag) : null;
                if (dataSectionType == null)
                    throw new Exception(ResourceStrings2.DecodeString(1197254591) + dataSource.Name + ResourceStrings2.DecodeString(1197254535));
        
                elm_DataSourceXElement.AddAttribute(TemplateXmlNames.DynamicsAxTemplateNames._dataSectionType, (int)dataSectionType);
            }
            
            // A source without a schema gets no schema element, which matches the None format
            // chosen above.
            if (dataSource.Schema != null)
            {
                try
                {
                    SerializeDataSourceSchema(dataSource.Schema, elm_DataSourceXElement);
                }
                catch (Exception ex)
                {
                    throw new Exception(ResourceStrings2.DecodeString(1197254611) + dataSource.Name + ResourceStrings2.DecodeString(1197439084) + ex.Message, ex);
                }
            }

            // This lookup by name runs for every product type, not only the one checked above.
            // Preview data is optional and is skipped when null.
            IDataSourceData dataSourceData = _template.DataSourcePackage.DataSources[dataSource.Name].Data;
            if (dataSourceData != null)
            {
                try
                {
                    SerializeDataSourcePreviewData(dataSourceData, elm_DataSourceXElement);
                }
                catch (Exception ex)
                {
                    throw new Exception(ResourceStrings2.DecodeString(1197254504) + dataSource.Name + ResourceStrings2.DecodeString(1197439084) + ex.Message, ex);
                }
            }
        }
        
        /// <summary>
        /// Compares the tag with three fixed strings using ordinary case-sensitive string equality.
        /// The first match gives Parameters, Main or General. Anything else gives null, which the
        /// caller turns into an exception.
        /// </summary>
        private DataSectionType? GetDataSectionTypeFromDataSourceTag(string dataSourceTag)
        {
            if (dataSourceTag == ResourceStrings2.DecodeString(1197426818))
                return DataSectionType.Parameters;
            if (dataSourceTag == ResourceStrings2.DecodeString(1197426835))
                return DataSectionType.Main;
            if (dataSourceTag == ResourceStrings2.DecodeString(1197426914))
                return DataSectionType.General;
            return null;
        }

        /// <summary>
        /// Every schema element gets an id. A schema with a null Name gets a fresh random GUID in
        /// "D" form, so that id differs on each save. Only XML schemas have a writer; any other
        /// type throws and is wrapped by the caller.
        /// </summary>
        private void SerializeDataSourceSchema(DataSourceSchema dataSourceSchema, XElement elm_DataSourceXElement)
        {
            XElement elm_DataSourceSchemaXElement = elm_DataSourceXElement.AddElement(TemplateXmlNames.DS_Schema);
            elm_DataSourceSchemaXElement.AddAttribute(TemplateXmlNames._DS_Schema_Id, dataSourceSchema.Name ?? Guid.NewGuid().ToString("D"));

            if (dataSourceSchema is XmlDataSourceSchema xmlSchema)
            {
                SerializeDataSourceSchema_Xml(xmlSchema, elm_DataSourceSchemaXElement);
            }
            else
            {
                throw new Exception(string.Format(ResourceStrings2.DecodeString(1197253819), dataSourceSchema.GetType()));
            }
        }

        /// <summary>
        /// Writes each XSD from the schema set as a nested XML tree, then one fixed namespace
        /// mapping.
        /// </summary>
        private void SerializeDataSourceSchema_Xml(XmlDataSourceSchema dataSourceSchema, XElement elm_DataSourceSchemaXElement)
        {
            XElement elm_Xsd_XsdListXElement = elm_DataSourceSchemaXElement.AddElement(TemplateXmlNames.DS_XmlSchema_XsdList);
            XElement elm_MainXsdXElement = elm_Xsd_XsdListXElement.AddElement(TemplateXmlNames.DS_XmlSchema_MainXsd);

            var mainSchemaStreamNew = new System.IO.MemoryStream();
            // The first schema the set enumerates becomes the main XSD. It is written to a memory
            // stream, rewound to position 0 so XElement.Load reads from the start, and then parsed
            // back into an element. An empty set makes First() throw, and the caller wraps that
            // exception.
            dataSourceSchema.XmlSchemaSet.Schemas().Cast<System.Xml.Schema.XmlSchema>().First().Write(mainSchemaStreamNew);
            mainSchemaStreamNew.Position = 0;
            elm_MainXsdXElement.Add(XElement.Load(mainSchemaStreamNew));

            // Every schema after the first becomes its own referenced XSD entry, in enumeration
            // order, using the same write, rewind and load steps.
            foreach (System.Xml.Schema.XmlSchema referencedXSD in dataSourceSchema.XmlSchemaSet.Schemas().Cast<System.Xml.Schema.XmlSchema>().Skip(1))
            {
                XElement elm_ReferencedXsdXElement = elm_Xsd_XsdListXElement.AddElement(TemplateXmlNames.DS_XmlSchema_ReferencedXsd);

                var referencedSchemaStreamNew = new System.IO.MemoryStream();
                referencedXSD.Write(referencedSchemaStreamNew);
                referencedSchemaStreamNew.Position = 0;
                elm_ReferencedXsdXElement.Add(XElement.Load(referencedSchemaStreamNew));
            }

            // Exactly one mapping is written, with a prefix and a name that are fixed resource
            // strings. No mapping is taken from the schema itself.
            XElement elm_XmlNamespaceMappingsXElement = elm_DataSourceSchemaXElement.AddElement(TemplateXmlNames.DS_XmlSchema_XmlNamespaceMappings);
            XElement elm_XmlNamespaceMappingXElement = elm_XmlNamespaceMappingsXElement.AddElement(TemplateXmlNames.DS_XmlSchema_XmlNamespaceMapping);
            
            elm_XmlNamespaceMappingXElement.AddAttribute(TemplateXmlNames._DS_XmlSchema_XmlNamespaceMapping_Prefix, ResourceStrings2.DecodeString(1197264083));
            elm_XmlNamespaceMappingXElement.AddAttribute(TemplateXmlNames._DS_XmlSchema_XmlNamespaceMapping_Name, ResourceStrings2.DecodeString(1197275937));
        }

        /// <summary>
        /// The PreviewData element is added before the type check, so an unsupported data type
        /// throws after an empty PreviewData element has already been appended. The caller then
        /// wraps that exception.
        /// </summary>
        private void SerializeDataSourcePreviewData(IDataSourceData dataSourcePreviewData, XElement elm_DataSourceXElement)
        {
            XElement elm_PreviewDataXElement = elm_DataSourceXElement.AddElement(TemplateXmlNames.DS_PreviewData);
            if (dataSourcePreviewData is XmlDataSourceData xmlPreviewData)
            {
	            SerializeDataSourcePreviewData_Xml(xmlPreviewData, elm_PreviewDataXElement);
            }
            else
            {
	            throw new Exception(string.Format(ResourceStrings2.DecodeString(1197253779), dataSourcePreviewData.GetType()));
            }
        }
        
        /// <summary>
        /// Places the sample XML tree inside a SampleXml element under PreviewData.
        /// </summary>
        private void SerializeDataSourcePreviewData_Xml(XmlDataSourceData dataSourcePreviewData, XElement previewDataXElement)
        {
            XElement sampleXmlXElement = dataSourcePreviewData.XElement;
            // An element that already sits in another tree is copied so that tree is left as it
            // is. A parentless element is attached directly and so becomes part of this document.
            // From then on it has a parent, and a later Serialize call takes the copy path.
            if (sampleXmlXElement.Parent != null)
                sampleXmlXElement = new XElement(sampleXmlXElement);
            previewDataXElement.AddElement(TemplateXmlNames.DS_PreviewData_SampleXml).Add(sampleXmlXElement);
        }

        /// <summary>
        /// Writes one entry for each Element found among the template's descendants, giving a flat
        /// list. Nesting is kept only through id references: ParentElementRefId on the child and
        /// ElementRef entries on the composite.
        /// </summary>
        private void SerializeElements(XElement elm_ProjectDataXElement)
        {
            XElement elm_ElementsXElement = elm_ProjectDataXElement.AddElement(TemplateXmlNames.ELM_Elements);
            foreach (Reporting.Model.Element element in _template.GetDescendants().OfType<Reporting.Model.Element>())
            {
                SerializeElement(element, elm_ElementsXElement);
            }
        }

        /// <summary>
        /// Each element gets an Element entry. The matching type-specific writer fills it, and then
        /// the subclass hook adds attached properties.
        /// </summary>
        private void SerializeElement(Reporting.Model.Element element, XElement elm_ElementsXElement)
        {
            XElement elm_ElementXElement = elm_ElementsXElement.AddElement(TemplateXmlNames.ELM_Element);

            // Cases are tested from top to bottom and the first match wins. A type that derives
            // from a type listed earlier would be handled by the earlier case. An element that
            // matches no case keeps an entry with no type or id attributes.
            switch (element)
            {
                case FieldElement fieldElement:
                    SerializeElement_FieldElement(fieldElement, elm_ElementXElement);
                    break;
                case ListElement listElement:
                    SerializeElement_ListElement(listElement, elm_ElementXElement);
                    break;
                case GroupElement groupElement:
                    SerializeElement_GroupElement(groupElement, elm_ElementXElement);
                    break;
                case ImageElement imageElement:
                    SerializeElement_ImageElement(imageElement, elm_ElementXElement);
                    break;
                case IfElement ifElement:
                    SerializeElement_IfElement(ifElement, elm_ElementXElement);
                    break;
                case ChartElement chartElement:
                    SerializeElement_ChartElement(chartElement, elm_ElementXElement);
                    break;
                case HyperlinkElement hyperlinkElement:
                    SerializeElement_HyperlinkElement(hyperlinkElement, elm_ElementXElement);
                    break;
                case SummaryFieldElement summaryFieldElement:
                    SerializeElement_SummaryFieldElement(summaryFieldElement, elm_ElementXElement);
                    break;
                case SubDocumentElement subDocumentElement:
                    SerializeElement_SubDocumentElement(subDocumentElement, elm_ElementXElement);
                    break;
                case BarcodeElement barcodeElement:
                    SerializeElement_BarcodeElement(barcodeElement, elm_ElementXElement);
                    break;
                case LabelElement labelElement:
                    SerializeElement_LabelElement(labelElement, elm_ElementXElement);
                    break;
                case VarElement varElement:
                    SerializeElement_VarElement(varElement, elm_ElementXElement);
                    break;
                case ContextElement contextElement:
                    SerializeElement_ContextElement(contextElement, elm_ElementXElement);
                    break;
            }

            // Runs for every element, whichever case matched, and always after the type-specific
            // content, so attached properties follow everything else in the entry.
            SerializeElementAttachedProperties(element, elm_ElementXElement);
        }

        /// <summary>
        /// The shared first step of every type-specific writer: type name, id, an optional name,
        /// the parent reference and visual format overrides.
        /// </summary>
        private void SerializeElement_Element(Reporting.Model.Element element, XElement elementXElement)
        {
            elementXElement.AddAttribute(TemplateXmlNames._ELM_Element_Type, element.Type.ToString());
            elementXElement.AddAttribute(TemplateXmlNames._ELM_Element_Id, element.Id);
            // A name that is empty or only whitespace is left out instead of being written as an
            // empty attribute.
            if (!string.IsNullOrWhiteSpace(element.Name))
            { 
                elementXElement.AddAttribute(TemplateXmlNames._ELM_Element_Name, element.Name);
            }
            // Top-level elements have no parent reference. The reader can rebuild the tree only
            // from these ids, because the element list itself is flat.
            if (element.ParentElement != null)
            {
                elementXElement.AddAttribute(TemplateXmlNames._ELM_Element_ParentElementRefId, element.ParentElement.Id);
            }
            
            // The overrides container is written only when there is at least one override, and a
            // null collection counts as none. Each override first gets its target from the
            // subclass hook, then an optional binding.
            if (element.DocumentObjectPropertyOverrides != null && element.DocumentObjectPropertyOverrides.Count > 0)
            {
                XElement elm_VisualFormatOverridesXElement = elementXElement.AddElement(TemplateXmlNames.ELM_VisualFormatOverrides);
                foreach (DocumentObjectPropertyOverride visualFormatOverride in element.DocumentObjectPropertyOverrides)
                {
                    XElement elm_VisualFormatOverrideXElement = elm_VisualFormatOverridesXElement.AddElement(TemplateXmlNames.ELM_VisualFormatOverride);
                    SerializeVisualFormatOverrideTargetDocumentObjectAndProperty(visualFormatOverride, elm_VisualFormatOverrideXElement);
                    if (visualFormatOverride.Binding != null)
                    {
                        XElement elm_Binding_ValueBindingXElement = elm_VisualFormatOverrideXElement.AddElement(TemplateXmlNames.ELM_VisualFormatOverride_Binding);
                        SerializeBinding(visualFormatOverride.Binding, elm_Binding_ValueBindingXElement);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the value binding, if any, after the common element attributes. Every bindable type
        /// in this file goes through here.
        /// </summary>
        private void SerializeElement_BindableElement(BindableElement element, XElement elementXElement)
        {
            SerializeElement_Element(element, elementXElement);
            if (element.ValueBinding != null)
            {
                XElement elm_Binding_ValueBindingXElement = elementXElement.AddElement(TemplateXmlNames.ELM_Bindable_ValueBinding);
                SerializeBinding(element.ValueBinding, elm_Binding_ValueBindingXElement);
            }
        }

        /// <summary>
        /// Writes the format settings of a field or summary field. The shape depends on the
        /// formatting type: a plain attribute for a generic format string, a child element for
        /// number and date/time formats, and an empty marker element for HTML.
        /// </summary>
        private void SerializeElement_TextPlaceholderElement(ITextPlaceholderElement element, XElement elementXElement)
        {
            // A null FormattingInfo, or a type not listed, matches no case and writes nothing.
            switch (element.FormattingInfo)
            {
                case GenericFormatString genericFormatString:
                    elementXElement.AddAttribute(TemplateXmlNames._ELM_Field_FormatString, genericFormatString.FormatString);
                    break;
                case NumberFormattingInfo numberFormattingInfo:
                    // A number format that is blank or whitespace is dropped completely, so no
                    // NumberFormattingInfo element appears. The date/time case below follows the
                    // same rule.
                    if (!string.IsNullOrWhiteSpace(numberFormattingInfo.FormatString))
                    {
                        XElement numberFormatInfoXElement = elementXElement.AddElement(TemplateXmlNames.ELM_Field_NumberFormattingInfo);
                        numberFormatInfoXElement.AddAttribute(TemplateXmlNames._ELM_Field_NumberFormattingInfo_FormatString, numberFormattingInfo.FormatString);
                    }
                    break;
                case DateTimeFormattingInfo dateTimeFormattingInfo:
                    if (!string.IsNullOrWhiteSpace(dateTimeFormattingInfo.FormatString))
                    {
                        XElement dateTimeFormatInfoXElement = elementXElement.AddElement(TemplateXmlNames.ELM_Field_DateTimeFormattingInfo);
                        dateTimeFormatInfoXElement.AddAttribute(TemplateXmlNames._ELM_Field_DateTimeFormattingInfo_FormatString, dateTimeFormattingInfo.FormatString);
                    }
                    break;
                // HTML formatting has no settings to store. The empty element alone records that
                // HTML formatting was chosen.
                case HtmlFormattingInfo _:
                    elementXElement.AddElement(TemplateXmlNames.ELM_Field_HtmlFormattingInfo);
                    break;
            }
        }

        /// <summary>
        /// Base step for elements with children: bindable content first, then one ElementRef per
        /// child in the order of the Elements collection.
        /// </summary>
        private void SerializeElement_CompositeElement(CompositeElement element, XElement elementXElement)
        {
            SerializeElement_BindableElement(element, elementXElement);
            // Written even when there are no children, so an empty composite has an empty
            // ChildElements element.
            XElement elm_ChildElementsXElement = elementXElement.AddElement(TemplateXmlNames.ELM_ChildElements);
            foreach (Reporting.Model.Element childElement in element.Elements)
            {
                XElement elm_ElementRefXElement = elm_ChildElementsXElement.AddElement(TemplateXmlNames.ELM_ElementRef);
                elm_ElementRefXElement.AddAttribute(TemplateXmlNames._ELM_ElementRef_Id, childElement.Id);
            }
        }

        /// <summary>
        /// Adds sort descriptors after the composite content, in collection order. The
        /// SortDescriptors container is always present, even when it is empty.
        /// </summary>
        private void SerializeElement_RepeaterElement(RepeaterElement element, XElement elementXElement)
        {
            SerializeElement_CompositeElement(element, elementXElement);
            XElement elm_SortDescriptorsXElement = elementXElement.AddElement(TemplateXmlNames.ELM_Repeater_SortDescriptors);
            foreach (SortDescriptor sortDescriptor in element.SortDescriptors)
            {
                XElement elm_SortDescriptorXElement = elm_SortDescriptorsXElement.AddElement(TemplateXmlNames.ELM_Repeater_SortDescriptor);
                // Sort direction is stored as its integer enum value.
                elm_SortDescriptorXElement.AddAttribute(TemplateXmlNames._ELM_Repeater_SortDescriptor_SortDirection, (int) sortDescriptor.SortDirection);
                if (sortDescriptor.Binding != null)
                {
                    XElement bindingXElement = elm_SortDescriptorXElement.AddElement(TemplateXmlNames.ELM_Repeater_SortDescriptor_Binding);
                    SerializeBinding(sortDescriptor.Binding, bindingXElement);
                }
            }
        }

        private void SerializeElement_FieldElement(FieldElement element, XElement elementXElement)
        {
            SerializeElement_BindableElement(element, elementXElement);
            SerializeElement_TextPlaceholderElement(element, elementXElement);
        }
        
        private void SerializeElement_ListElement(ListElement element, XElement elementXElement)
        {
            SerializeElement_RepeaterElement(element, elementXElement);
        }

        /// <summary>
        /// Writes the repeater content, then one GroupByBinding element for each group key, placed
        /// directly under the element entry with no wrapping list. The key's name and binding
        /// attributes share that one element.
        /// </summary>
        private void SerializeElement_GroupElement(GroupElement element, XElement elementXElement)
        {
            SerializeElement_RepeaterElement(element, elementXElement);
            foreach (GroupByKey groupByExpression in element.GroupByKeys)
            {
                XElement elm_GroupByBindingXElement = elementXElement.AddElement(TemplateXmlNames.ELM_Group_GroupByBinding);
                // A blank key name is left out. A key with neither a name nor a binding still
                // produces an empty GroupByBinding element, which keeps the number of keys.
                if (!string.IsNullOrWhiteSpace(groupByExpression.Name))
                {
                    elm_GroupByBindingXElement.AddAttribute(TemplateXmlNames._ELM_Group_GroupByBinding_GroupByKeyName, groupByExpression.Name);
                }

                if (groupByExpression.Binding != null)
                {
                    SerializeBinding(groupByExpression.Binding, elm_GroupByBindingXElement);
                }
            }
        }
        
        private void SerializeElement_ImageElement(ImageElement element, XElement elementXElement)
        {
            SerializeElement_BindableElement(element, elementXElement);
            // Size mode, and below it the document format and the barcode symbology, are stored as
            // integer enum values.
            elementXElement.AddAttribute(TemplateXmlNames._ELM_Image_SizeMode, (int) element.SizeMode);
        }
        
        private void SerializeElement_IfElement(IfElement element, XElement elementXElement)
        {
            SerializeElement_CompositeElement(element, elementXElement);
            // Invert goes through the same Legacy_AddAttribute helper that this file uses for the
            // other boolean flags.
            elementXElement.Legacy_AddAttribute(TemplateXmlNames._ELM_If_Invert, element.Invert);
        }

        /// <summary>
        /// Writes the value binding, an optional category binding and the series list. Each series
        /// always records its name and has its binding nested only when the binding is set.
        /// </summary>
        private void SerializeElement_ChartElement(ChartElement element, XElement elementXElement)
        {
            SerializeElement_BindableElement(element, elementXElement);
            if (element.CategoryBinding != null)
            {
                XElement elm_Chart_CategoryBinding = elementXElement.AddElement(TemplateXmlNames.ELM_Chart_CategoryBinding);
                if (element.CategoryBinding != null)
                {
                    SerializeBinding(element.CategoryBinding, elm_Chart_CategoryBinding);
                }
            }
            // The SeriesList container is written even when the chart has no series.
            XElement elm_Chart_SeriesListXElement = elementXElement.AddElement(TemplateXmlNames.ELM_Chart_SeriesList);
            foreach (ChartSeries chartSeries in element.SeriesList)
            {
                XElement elm_Chart_SeriesXElement = elm_Chart_SeriesListXElement.AddElement(TemplateXmlNames.ELM_Chart_Series);
                elm_Chart_SeriesXElement.AddAttribute(TemplateXmlNames._ELM_Chart_Series_Name, chartSeries.Name);
                if (chartSeries.Binding != null)
                {
                    XElement elm_Chart_Series_BindingXElement = elm_Chart_SeriesXElement.AddElement(TemplateXmlNames.ELM_Chart_Series_Binding);
                    SerializeBinding(chartSeries.Binding, elm_Chart_Series_BindingXElement);
                }
            }
        }

        private void SerializeElement_HyperlinkElement(HyperlinkElement element, XElement elementXElement)
        {
            SerializeElement_BindableElement(element, elementXElement);
        }

        /// <summary>
        /// Writes the aggregate-by binding, the aggregate function as an integer, the format
        /// settings and the ignore-nulls flag. In the output, formatting follows the aggregate
        /// function.
        /// </summary>
        private void SerializeElement_SummaryFieldElement(SummaryFieldElement element, XElement elementXElement)
        {
            SerializeElement_BindableElement(element, elementXElement);
            if (element.AggregateByBinding != null)
            {
                XElement elm_SummaryField_AggregateBinding = elementXElement.AddElement(TemplateXmlNames.ELM_SummaryField_AggregateBinding);
                SerializeBinding(element.AggregateByBinding, elm_SummaryField_AggregateBinding);
            }
            elementXElement.AddAttribute(TemplateXmlNames._ELM_SummaryField_AggregateFunction, (int) element.AggregateFunction);
            SerializeElement_TextPlaceholderElement(element, elementXElement);
            elementXElement.Legacy_AddAttribute(TemplateXmlNames._ELM_SummaryField_IgnoreNullValues, element.IgnoreNullValues);
        }

        private void SerializeElement_SubDocumentElement(SubDocumentElement element, XElement elementXElement)
        {
            SerializeElement_BindableElement(element, elementXElement);
            elementXElement.AddAttribute(TemplateXmlNames._ELM_SubDocument_DocumentFormat, (int) element.Format);
        }

        private void SerializeElement_BarcodeElement(BarcodeElement element, XElement elementXElement)
        {
            SerializeElement_BindableElement(element, elementXElement);
            elementXElement.AddAttribute(TemplateXmlNames._ELM_Barcode_Symbology, (int) element.Symbology);
        }

        private void SerializeElement_VarElement(VarElement element, XElement elementXElement)
        {
            SerializeElement_BindableElement(element, elementXElement);
        }

        private void SerializeElement_ContextElement(ContextElement element, XElement elementXElement)
        {
            SerializeElement_CompositeElement(element, elementXElement);
        }

        /// <summary>
        /// Derives from the plain element writer, so it has no value binding. A null Value writes
        /// no Value child at all.
        /// </summary>
        private void SerializeElement_LabelElement(LabelElement element, XElement elementXElement)
        {
            SerializeElement_Element(element, elementXElement);
            if (element.Value != null)
            {
                XElement elm_Label_ValueXElement = elementXElement.AddElement(TemplateXmlNames.ELM_Label_Value);
                elm_Label_ValueXElement.AddAttribute(TemplateXmlNames._ELM_Label_Value_LabelCode, element.Value.Code);
                elm_Label_ValueXElement.AddAttribute(TemplateXmlNames._ELM_Label_Value_LabelName, element.Value.Name);
                // A label value is marked as manually entered when it has no origin or when its
                // origin cannot be parsed. Otherwise the parsed pieces are written as selection
                // attributes.
                if (element.Value.Origin == null || !LabelValueHelper.TryParseLabelValueOrigin(element.Value, out LabelSourceType sourceType, out string sourceName, out string propertyPath))
                {
                    elm_Label_ValueXElement.Legacy_AddAttribute(TemplateXmlNames._ELM_Label_Value_IsCodeManuallyEntered, true);
                }
                else
                {
                    // A data section name is written only for labels sourced from a data source.
                    // The selection path is written for any origin that parses.
                    if (sourceType == LabelSourceType.DataSource)
                    {
                        elm_Label_ValueXElement.AddAttribute(TemplateXmlNames._ELM_Label_Value_SelectionDataSection, sourceName);
                    }
                    elm_Label_ValueXElement.AddAttribute(TemplateXmlNames._ELM_Label_Value_SelectionPath, propertyPath);
                }

                // The raw origin text is kept whenever it is present, even when parsing failed
                // above, so it is not lost on save.
                if (element.Value.Origin != null)
                {
                    elm_Label_ValueXElement.AddAttribute(TemplateXmlNames._ELM_Label_Value_Origin, element.Value.Origin);
                }
            }
        }
        
        /// <summary>
        /// Writes one binding onto the element it is given: id, scripting engine, an optional
        /// source name, the optional script as the path and an optional result type.
        /// </summary>
        private void SerializeBinding(Reporting.Model.Binding binding, XElement bindingXElement)
        {
            bindingXElement.AddAttribute(TemplateXmlNames._ELM_Binding_Id, binding.Id);
            // The engine comes from the template's scripting language, not from the binding, so
            // every binding in a document carries the same value. Here it is written as an
            // integer, while the header writes it as text.
            bindingXElement.AddAttribute(TemplateXmlNames._ELM_Binding_ScriptingEngine, (int) _template.ScriptingLanguage);

            string dataSourceName;
            // A data-context source is written under a fixed name, and a data source binding under
            // its data source's name. Any other source, null included, gets no Source attribute.
            switch (binding.Source)
            {
                case DataContextBindingSource _:
                    dataSourceName = ResourceStrings2.DecodeString(1197406604);
                    break;
                case DataSourceBindingSource dataSourceBindingSource:
                    dataSourceName = dataSourceBindingSource.DataSourceName;
                    break;
                default:
                    dataSourceName = null;
                    break;
            }

            if (dataSourceName != null)
            {
                bindingXElement.AddAttribute(TemplateXmlNames._ELM_Binding_Source, dataSourceName);
            }

            if (binding.Script != null)
            {
                bindingXElement.AddAttribute(TemplateXmlNames._ELM_Binding_Path, binding.Script);
            }

            // A type is recorded only for an XPath result with a coercion target, using the type's
            // full name. For example, a target of int is written as "System.Int32".
            if (binding.Result is XPathResult xpathResult && xpathResult.TypeCoercionTargetType != null)
            {
                bindingXElement.AddAttribute(TemplateXmlNames._ELM_Binding_ResultDataType, xpathResult.TypeCoercionTargetType.FullName);
            }
        }

        /// <summary>
        /// Writes one language entry per preview culture using the culture's name, such as "en-US".
        /// The default language attribute is added only when the package has a culture.
        /// </summary>
        private void SerializeLanguages(XElement dataSourcePackageXElement)
        {
            XElement languagesXElement = dataSourcePackageXElement.AddElement(TemplateXmlNames.DynamicsAxTemplateNames.languages);
            
            foreach (System.Globalization.CultureInfo culture in _template.DataSourcePackage.PreviewCultures)
            {
                XElement languageXElement = languagesXElement.AddElement(TemplateXmlNames.DynamicsAxTemplateNames.language);
                languageXElement.AddAttribute(TemplateXmlNames.DynamicsAxTemplateNames._value, culture.Name);
            }

            // Added after the language children. That order does not matter, because XML
            // attributes and child elements are separate.
            if (_template.DataSourcePackage.Culture != null)
            {
                languagesXElement.AddAttribute(TemplateXmlNames.DynamicsAxTemplateNames._defaultLanguage, _template.DataSourcePackage.Culture.Name);
            }
        }
        
        /// <summary>
        /// The labels container is always written. Each label carries its name, code and section,
        /// plus one text entry per translation, holding the culture name and the translated text.
        /// </summary>
        private void SerializeLabels(XElement dataSourcePackageXElement)
        {
            XElement elm_LabelsXElement = dataSourcePackageXElement.AddElement(TemplateXmlNames.DynamicsAxTemplateNames.labels);
            foreach (Label labelDSP in _template.DataSourcePackage.Labels)
            {
                SerializeLabel(labelDSP, elm_LabelsXElement);
            }
        }

        private void SerializeLabel(Label labelDSP, XElement elm_LabelsXElement)
        {
            XElement elm_LabelXElement = elm_LabelsXElement.AddElement(TemplateXmlNames.DynamicsAxTemplateNames.label);
            elm_LabelXElement.AddAttribute(TemplateXmlNames.DynamicsAxTemplateNames._name, labelDSP.Name);
            elm_LabelXElement.AddAttribute(TemplateXmlNames.DynamicsAxTemplateNames._code, labelDSP.Code);
            elm_LabelXElement.AddAttribute(TemplateXmlNames.DynamicsAxTemplateNames._section, labelDSP.Section);
            foreach (LabelTranslation translationDSP in labelDSP.Translations)
            {
                XElement elm_LabelTranslationXElement = elm_LabelXElement.AddElement(TemplateXmlNames.DynamicsAxTemplateNames.text);
                elm_LabelTranslationXElement.AddAttribute(TemplateXmlNames.DynamicsAxTemplateNames._language, translationDSP.Culture.Name);
                elm_LabelTranslationXElement.AddAttribute(TemplateXmlNames.DynamicsAxTemplateNames._value, translationDSP.Text);
            }
        }
        
        /// <summary>
        /// Writes the report info element only when the package has application properties. Ten
        /// fixed property names are looked up and each one that is found becomes an attribute.
        /// </summary>
        private void SerializeReportInfo(XElement dataSourcePackageXElement)
        {
            // With no properties at all, the element is left out. If there are properties but none
            // of the ten names match, an empty report info element is still written.
            if (_template.DataSourcePackage.ApplicationProperties.Count == 0)
            {
                return;
            }
            
            XElement elm_ReportInfoXElement = dataSourcePackageXElement.AddElement(TemplateXmlNames.DynamicsAxTemplateNames.ssrsReportInfo);
            SerializeReportInfo_TryAddProperty(ResourceStrings2.DecodeString(1197428622), TemplateXmlNames.DynamicsAxTemplateNames._reportId, elm_ReportInfoXElement);
            SerializeReportInfo_TryAddProperty(ResourceStrings2.DecodeString(1197428633), TemplateXmlNames.DynamicsAxTemplateNames._reportGroupId, elm_ReportInfoXElement);
            SerializeReportInfo_TryAddProperty(ResourceStrings2.DecodeString(1197253846), TemplateXmlNames.DynamicsAxTemplateNames._dsProviderClassName, elm_ReportInfoXElement);
            SerializeReportInfo_TryAddProperty(ResourceStrings2.DecodeString(1197427178), TemplateXmlNames.DynamicsAxTemplateNames._erModelMappingGuid, elm_ReportInfoXElement);
            SerializeReportInfo_TryAddProperty(ResourceStrings2.DecodeString(1197427187), TemplateXmlNames.DynamicsAxTemplateNames._erModelMappingName, elm_ReportInfoXElement);
            SerializeReportInfo_TryAddProperty(ResourceStrings2.DecodeString(1197427160), TemplateXmlNames.DynamicsAxTemplateNames._erDataModelGuid, elm_ReportInfoXElement);
            SerializeReportInfo_TryAddProperty(ResourceStrings2.DecodeString(1197426978), TemplateXmlNames.DynamicsAxTemplateNames._erDataModelName, elm_ReportInfoXElement);
            SerializeReportInfo_TryAddProperty(ResourceStrings2.DecodeString(1197426996), TemplateXmlNames.DynamicsAxTemplateNames._erSolutionGuid, elm_ReportInfoXElement);
            SerializeReportInfo_TryAddProperty(ResourceStrings2.DecodeString(1197426969), TemplateXmlNames.DynamicsAxTemplateNames._erSolutionName, elm_ReportInfoXElement);
            SerializeReportInfo_TryAddProperty(ResourceStrings2.DecodeString(1197428721), TemplateXmlNames.DynamicsAxTemplateNames._dataSourceType, elm_ReportInfoXElement);
        }

        /// <summary>
        /// Copies a single application property into the given attribute name. A property that is
        /// missing is skipped without an error.
        /// </summary>
        private void SerializeReportInfo_TryAddProperty(string propertyName, XName propertyXName, XElement ssrsReportInfoXElement)
        {
            if (_template.DataSourcePackage.ApplicationProperties.TryGetPropertyValue(propertyName, out string propertyValue))
            {
                ssrsReportInfoXElement.AddAttribute(propertyXName, propertyValue);
            }
        }

        /// <summary>
        /// Writes the element appearance type as an integer, then four pane entries: elements, data
        /// sources, element builder and live preview. Each entry has visibility, dock position as
        /// an integer, width and height. The element builder entry is filled from
        /// QuickBuilderTaskPaneSettings.
        /// </summary>
        private void SerializeUISettings(XElement elm_ProjectDataXElement)
        {
            XElement elm_UI_UISettingsXElement = elm_ProjectDataXElement.AddElement(TemplateXmlNames.UI_UISettings);
            elm_UI_UISettingsXElement.AddAttribute(TemplateXmlNames._UI_UISettings_ElementAppearanceType, (int) _template.UISettings.ElementAppearanceType);
            
            XElement elm_UI_UISettings_ElementsPaneXElement = elm_UI_UISettingsXElement.AddElement(TemplateXmlNames.UI_UISettings_ElementsPane); 
            elm_UI_UISettings_ElementsPaneXElement.Legacy_AddAttribute(TemplateXmlNames._UI_UISettings_IsVisible, _template.UISettings.ElementsTaskPaneSettings.IsOpen);
            elm_UI_UISettings_ElementsPaneXElement.AddAttribute(TemplateXmlNames._UI_UISettings_DockPosition, (int) _template.UISettings.ElementsTaskPaneSettings.DockPosition);
            elm_UI_UISettings_ElementsPaneXElement.AddAttribute(TemplateXmlNames._UI_UISettings_Width, _template.UISettings.ElementsTaskPaneSettings.Width);
            elm_UI_UISettings_ElementsPaneXElement.AddAttribute(TemplateXmlNames._UI_UISettings_Height, _template.UISettings.ElementsTaskPaneSettings.Height);
    
            XElement elm_UI_UISettings_DataSourcesPaneXElement = elm_UI_UISettingsXElement.AddElement(TemplateXmlNames.UI_UISettings_DataSourcesPane); 
            elm_UI_UISettings_DataSourcesPaneXElement.Legacy_AddAttribute(TemplateXmlNames._UI_UISettings_IsVisible, _template.UISettings.DataSourcesTaskPaneSettings.IsOpen);
            elm_UI_UISettings_DataSourcesPaneXElement.AddAttribute(TemplateXmlNames._UI_UISettings_DockPosition, (int) _template.UISettings.DataSourcesTaskPaneSettings.DockPosition);
            elm_UI_UISettings_DataSourcesPaneXElement.AddAttribute(TemplateXmlNames._UI_UISettings_Width, _template.UISettings.DataSourcesTaskPaneSettings.Width);
            elm_UI_UISettings_DataSourcesPaneXElement.AddAttribute(TemplateXmlNames._UI_UISettings_Height, _template.UISettings.DataSourcesTaskPaneSettings.Height);
    
            XElement elm_UI_UISettings_ElementBuilderPaneXElement = elm_UI_UISettingsXElement.AddElement(TemplateXmlNames.UI_UISettings_ElementBuilderPane); 
            elm_UI_UISettings_ElementBuilderPaneXElement.Legacy_AddAttribute(TemplateXmlNames._UI_UISettings_IsVisible, _template.UISettings.QuickBuilderTaskPaneSettings.IsOpen);
            elm_UI_UISettings_ElementBuilderPaneXElement.AddAttribute(TemplateXmlNames._UI_UISettings_DockPosition, (int) _template.UISettings.QuickBuilderTaskPaneSettings.DockPosition);
            elm_UI_UISettings_ElementBuilderPaneXElement.AddAttribute(TemplateXmlNames._UI_UISettings_Width, _template.UISettings.QuickBuilderTaskPaneSettings.Width);
            elm_UI_UISettings_ElementBuilderPaneXElement.AddAttribute(TemplateXmlNames._UI_UISettings_Height, _template.UISettings.QuickBuilderTaskPaneSettings.Height);

            XElement elm_UI_UISettings_LivePreviewBuilderPaneXElement = elm_UI_UISettingsXElement.AddElement(TemplateXmlNames.UI_UISettings_LivePreviewPane); 
            elm_UI_UISettings_LivePreviewBuilderPaneXElement.Legacy_AddAttribute(TemplateXmlNames._UI_UISettings_IsVisible, _template.UISettings.LivePreviewTaskPaneSettings.IsOpen);
            elm_UI_UISettings_LivePreviewBuilderPaneXElement.AddAttribute(TemplateXmlNames._UI_UISettings_DockPosition, (int) _template.UISettings.LivePreviewTaskPaneSettings.DockPosition);
            elm_UI_UISettings_LivePreviewBuilderPaneXElement.AddAttribute(TemplateXmlNames._UI_UISettings_Width, _template.UISettings.LivePreviewTaskPaneSettings.Width);
            elm_UI_UISettings_LivePreviewBuilderPaneXElement.AddAttribute(TemplateXmlNames._UI_UISettings_Height, _template.UISettings.LivePreviewTaskPaneSettings.Height);
        }

        /// <summary>
        /// Called once for each visual format override, before its binding is written. It must
        /// record which document object and which property the override targets.
        /// </summary>
        protected abstract void SerializeVisualFormatOverrideTargetDocumentObjectAndProperty(DocumentObjectPropertyOverride documentObjectPropertyOverride, XElement visualFormatOverrideXElement);
        /// <summary>
        /// Called once for each element entry, after all of its type-specific content has been
        /// written.
        /// </summary>
        protected abstract void SerializeElementAttachedProperties(Reporting.Model.Element element, XElement elementXElement);
    }
}
