/*
 * Turns an OfficeTemplate's model into an XML document. The document has a root template element
 * with header attributes, followed by data sources, the story and element tree, the data source
 * package and UI settings, in that order. Serialize is the only public entry point and drives the
 * whole walk. Every other method appends children or attributes to an XElement it is handed, so
 * output order follows call order. Stories and elements are walked recursively, and each element
 * passes through a chain of helpers that layer its attributes from the base Element data down to
 * its own type. The template given to the constructor is the only shared state, and its scripting
 * language decides how binding result types are written.
 */
using Microsoft.PowerFx.Types;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using Cyledex.Xml;
using Cyledex.Toolkit.PowerFx;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.PowerFx;
using Cyledex.Toolkit.Reporting.Model.XPath;
using Cyledex.Toolkit.Reporting.TemplateManagement;

namespace Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Serialization.V2
{
    /// <summary>
    /// Base for the second-format model data writers. The shared walk lives here, while derived
    /// classes fill in the three abstract hooks and may extend the namespace declarations.
    /// </summary>
    internal abstract class ModelDataSerializer: IModelDataSerializer
    {
        /// <summary>
        /// Set once by the constructor and read by nearly every method. Its ScriptingLanguage also
        /// decides which result type branch TryGetResultTypeSerializationString takes, so the
        /// results it meets must match that language.
        /// </summary>
        private OfficeTemplate _template;

        /// <summary>
        /// Hook called right after a story element is created and before its anchor position,
        /// elements or child stories are added, so anything it writes comes first on that story.
        /// </summary>
        protected abstract void SerializeStoryIdentifier(Story story, XElement storyXElement);
        /// <summary>
        /// Hook called last for every element, after its type-specific helper has run, so it can
        /// add to an element that already holds its attributes and children.
        /// </summary>
        protected abstract void SerializeElementAttachedProperties(Element element, XElement elementXElement);
        /// <summary>
        /// Hook called for each visual format override before that override's binding child is
        /// appended, so it writes the target object and property first.
        /// </summary>
        protected abstract void SerializeVisualFormatOverrideTargetDocumentObjectAndProperty(DocumentObjectPropertyOverride documentObjectPropertyOverride, XElement visualFormatOverrideXElement);

        /// <summary>
        /// No check is made on the template here; a null template would only fail once Serialize
        /// reads from it.
        /// </summary>
        public ModelDataSerializer(OfficeTemplate template)
        {
            _template = template;
        }

        #region IModelDataSerializer

        /// <summary>
        /// Builds a fresh document on each call, so repeated calls on the same instance are
        /// independent. The header must run first because it creates the root element that every
        /// later step appends to.
        /// </summary>
        public XDocument Serialize()
        {
            XDocument templateModelDataXDocument = new XDocument();
            XElement templateXElement = SerializeHeader(templateModelDataXDocument);
            // Namespace declarations go on the root before any child is added, so the children can
            // be written under the declared namespaces.
            OnAddNamespaceDeclarations(templateXElement);
            SerializeDataSources(templateXElement);
            SerializeElementStructure(templateXElement);
            SerializeDataSourcePackage(templateXElement);
            SerializeUISettings(templateXElement);
            return templateModelDataXDocument;
        }
        
        #endregion

        /// <summary>
        /// Declares the model data namespace as the default namespace on the root. Overrides that
        /// call the base can add further declarations next to it.
        /// </summary>
        protected virtual void OnAddNamespaceDeclarations(XElement templateXElement)
        {
            templateXElement.AddDefaultNamespaceDeclarationAttribute(SerializationV2Names.ModelDataNames.NS);
        }

        /// <summary>
        /// Creates the root template element as the document's only root and fills in its header
        /// attributes. Later steps use the returned element as their parent.
        /// </summary>
        private XElement SerializeHeader(XDocument templateModelDataXDocument)
        {
            XElement templateXElement = templateModelDataXDocument.AddElement(SerializationV2Names.ModelDataNames.Template);

            // The product id attribute is left out entirely when the product type is Unknown,
            // rather than written as an Unknown value.
            if (_template.ProductType != ProductType.Unknown)
            {
                templateXElement.AddAttribute<ProductType, ProductTypeSerializer>(SerializationV2Names.ModelDataNames._ProductId, _template.ProductType);
            }

            templateXElement.AddAttribute(SerializationV2Names.ModelDataNames._ModifiedProductVersion, _template.ModifiedProductVersion.ToString());
            templateXElement.AddAttribute(SerializationV2Names.ModelDataNames._MinProductVersion, _template.MinimumProductVersion.ToString());
            if (_template.LegacyCompatibilityMode)
            {
                // In legacy compatibility mode the root gets a fixed version of 6.1, written with
                // Version.ToString as "6.1", independent of the template's own version values.
                templateXElement.AddAttribute(SerializationV2Names.ModelDataNames._LegacyCompatibilityProductVersion, new Version(6, 1).ToString());
            }
            templateXElement.AddAttribute(SerializationV2Names.ModelDataNames._RevisionId, _template.GetRevisionId());
            // The timestamp is the current local time, and RoundtripKind keeps its local offset in
            // the text. As a result, two serializations of an unchanged template still differ in
            // this attribute.
            templateXElement.AddAttribute(SerializationV2Names.ModelDataNames._ModifiedDate, XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.RoundtripKind));
            templateXElement.AddAttribute<ScriptingLanguage, ScriptingLanguage2>(SerializationV2Names.ModelDataNames._ScriptingLanguage, _template.ScriptingLanguage);

            return templateXElement;
        }

        /// <summary>
        /// Writes one child per data source, in the template's order. Only the name of each source
        /// is stored here; the package section carries the rest.
        /// </summary>
        private void SerializeDataSources(XElement templateXElement)
        {
            XElement dataSourcesXElement = templateXElement.AddElement(SerializationV2Names.ModelDataNames.ds.DataSources);
            foreach (DataSource dataSource in _template.DataSources)
            {
                SerializeDataSource(dataSource, dataSourcesXElement);
            }
        }

        private void SerializeDataSource(DataSource dataSource, XElement dataSourcesXElement)
        {
            dataSourcesXElement.AddElement(SerializationV2Names.ModelDataNames.ds.DataSource).AddAttribute(SerializationV2Names.ModelDataNames.ds._DataSourceName, dataSource.Name);
        }

        /// <summary>
        /// The top-level Stories container is always written, even if the template has no stories.
        /// </summary>
        private void SerializeElementStructure(XElement templateXElement)
        {
            XElement storiesXElement = templateXElement.AddElement(SerializationV2Names.ModelDataNames.elm.Stories);
            foreach (Story story in _template.Stories)
            {
                SerializeStory(story, storiesXElement);
            }
        }

        /// <summary>
        /// Writes one story and then recurses into its child stories, so the XML nesting mirrors
        /// the story tree.
        /// </summary>
        private void SerializeStory(Story story, XElement storiesXElement)
        {
            XElement storyXElement = storiesXElement.AddElement(SerializationV2Names.ModelDataNames.elm.Story);
            SerializeStoryIdentifier(story, storyXElement);
            // The anchor position's structure indexes are joined with dots: for example, indexes
            // 0, 2 and 1 become "0.2.1". A single index 3 becomes "3", and an empty list becomes
            // an empty string.
            string indexes = string.Join(".", story.GetAnchorPosition().ElementStructureIndexes);
            // An empty index list produces no anchor attribute at all, rather than an empty one.
            if (indexes != string.Empty)
            {
                storyXElement.AddAttribute(SerializationV2Names.ModelDataNames.elm._AnchorPosition, indexes);
            }

            // The Elements container is only created when the story has elements, so an empty
            // story gets no empty child.
            if (story.Elements.Count > 0)
            {
                XElement elementsXElement = storyXElement.AddElement(SerializationV2Names.ModelDataNames.elm.Elements);
                foreach (Element element in story.Elements)
                {
                    SerializeElement(element, elementsXElement);
                }
            }

            if (story.ChildStories.Count > 0)
            {
                // Child stories reuse the Stories name, but this container sits inside the parent
                // story element, which is what makes the nesting recursive.
                XElement childStoriesXElement = storyXElement.AddElement(SerializationV2Names.ModelDataNames.elm.Stories);
                foreach (Story childStory in story.ChildStories)
                {
                    // Recursion depth equals the depth of the story tree.
                    SerializeStory(childStory, childStoriesXElement);
                }
            }
        }

        /// <summary>
        /// Works in two passes over the element's runtime type. The first pass picks the XML
        /// element name, and the second calls the type-specific helper that fills it in.
        /// </summary>
        private void SerializeElement(Element element, XElement elementsXElement)
        {
            XName elementClassXName;
            // In a type-pattern switch the first matching case wins. If one listed type derived
            // from another, its position in this list would decide which name it gets.
            switch (element)
            {
                case FieldElement: elementClassXName = SerializationV2Names.ModelDataNames.elm.Field; break;
                case ListElement: elementClassXName = SerializationV2Names.ModelDataNames.elm.List; break;
                case GroupElement: elementClassXName = SerializationV2Names.ModelDataNames.elm.Group; break;
                case SummaryFieldElement: elementClassXName = SerializationV2Names.ModelDataNames.elm.SummaryField; break;
                case ImageElement: elementClassXName = SerializationV2Names.ModelDataNames.elm.Image; break;
                case IfElement: elementClassXName = SerializationV2Names.ModelDataNames.elm.If; break;
                case VarElement: elementClassXName = SerializationV2Names.ModelDataNames.elm.Var; break;
                case ContextElement: elementClassXName = SerializationV2Names.ModelDataNames.elm.Context; break;
                case ChartElement: elementClassXName = SerializationV2Names.ModelDataNames.elm.Chart; break;
                case HyperlinkElement: elementClassXName = SerializationV2Names.ModelDataNames.elm.Hyperlink; break;
                case SubDocumentElement: elementClassXName = SerializationV2Names.ModelDataNames.elm.SubDocument; break;
                case BarcodeElement: elementClassXName = SerializationV2Names.ModelDataNames.elm.Barcode; break;
                case LabelElement: elementClassXName = SerializationV2Names.ModelDataNames.elm.Label; break;
                // Any element type outside the thirteen listed here stops the whole serialization
                // with this exception, so nothing is written for that element.
                default: throw new Exception(string.Format(Strings.ModelDataSerializer_ElementType_Invalid, element.GetType()));
            }

            XElement elementXElement = elementsXElement.AddElement(elementClassXName);
            // This switch has no default case because the first switch has already thrown for
            // every type it does not list. Both switches cover the same thirteen types, only in a
            // different order.
            switch(element)
            {
                case FieldElement fieldElement:
                    SerializeElement_FieldElement(fieldElement, elementXElement); break;
                case ListElement listElement:
                    SerializeElement_ListElement(listElement, elementXElement); break;
                case GroupElement groupElement:
                    SerializeElement_GroupElement(groupElement, elementXElement); break;
                case ImageElement imageElement:
                    SerializeElement_ImageElement(imageElement, elementXElement); break;
                case IfElement ifElement:
                    SerializeElement_IfElement(ifElement, elementXElement); break;
                case ChartElement chartElement:
                    SerializeElement_ChartElement(chartElement, elementXElement); break;
                case HyperlinkElement hyperlinkElement:
                    SerializeElement_HyperlinkElement(hyperlinkElement, elementXElement); break;
                case SummaryFieldElement summaryFieldElement:
                    SerializeElement_SummaryFieldElement(summaryFieldElement, elementXElement); break;
                case SubDocumentElement subDocumentElement:
                    SerializeElement_SubDocumentElement(subDocumentElement, elementXElement); break;
                case BarcodeElement barcodeElement:
                    SerializeElement_BarcodeElement(barcodeElement, elementXElement); break;
                case LabelElement labelElement:
                    SerializeElement_LabelElement(labelElement, elementXElement); break;
                case VarElement varElement:
                    SerializeElement_VarElement(varElement, elementXElement); break;
                case ContextElement contextElement:
                    SerializeElement_ContextElement(contextElement, elementXElement); break;
            }
            // Runs for every element after its own helper, including the nested child elements
            // that composite helpers have already written.
            SerializeElementAttachedProperties(element, elementXElement);
        }

        /// <summary>
        /// Base layer of every element helper chain. It writes the id, then the name only when it
        /// holds more than whitespace, then the parent id, then any visual format overrides.
        /// </summary>
        private void SerializeElement_Element(Element element, XElement elementXElement)
        {
            elementXElement.AddAttribute(SerializationV2Names.ModelDataNames.elm._ElementId, element.Id);
            if (!string.IsNullOrWhiteSpace(element.Name))
            {
                elementXElement.AddAttribute(SerializationV2Names.ModelDataNames.elm._ElementName, element.Name);
            }

            if (element.ParentElement != null)
            {
                // The parent is stored only by its id, so a reader has to resolve the reference
                // against the other serialized elements.
                elementXElement.AddAttribute(SerializationV2Names.ModelDataNames.elm._ParentElementRefId, element.ParentElement.Id);
            }

            // The overrides container is written only when there is at least one override.
            if (element.DocumentObjectPropertyOverrides.Count > 0)
            {
                XElement visualFormatOverridesXElement = elementXElement.AddElement(SerializationV2Names.ModelDataNames.elm.VisualFormatOverrides);
                foreach (DocumentObjectPropertyOverride documentObjectPropertyOverride in element.DocumentObjectPropertyOverrides)
                {
                    XElement visualFormatOverrideXElement = visualFormatOverridesXElement.AddElement(SerializationV2Names.ModelDataNames.elm.VisualFormatOverride);
                    SerializeVisualFormatOverrideTargetDocumentObjectAndProperty(documentObjectPropertyOverride, visualFormatOverrideXElement);
                    // An override with no binding still gets its element and its target from the
                    // hook, just without a binding child.
                    if (documentObjectPropertyOverride.Binding != null)
                    {
                        SerializeBinding(documentObjectPropertyOverride.Binding, SerializationV2Names.ModelDataNames.elm.VisualFormatOverrideBinding, visualFormatOverrideXElement);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the value binding on top of the base Element data, in that order. A null binding
        /// leaves no binding child.
        /// </summary>
        private void SerializeElement_BindableElement(BindableElement element, XElement elementXElement)
        {
            SerializeElement_Element(element, elementXElement);
            if (element.ValueBinding != null)
            {
                SerializeBinding(element.ValueBinding, SerializationV2Names.ModelDataNames.elm.BindableElementValueBinding, elementXElement);
            }
        }

        /// <summary>
        /// Writes at most one formatting form. A generic format string is written as an attribute
        /// even if it is empty or whitespace. Number and date-time formats are written as child
        /// elements, and only when their format string is not blank. HTML formatting is a bare
        /// marker element. Any other formatting info, or null, writes nothing.
        /// </summary>
        private void SerializeElement_TextPlaceholderElement(ITextPlaceholderElement element, XElement elementXElement)
        {
            if (element.FormattingInfo is GenericFormatString genericFormatString)
            {
                elementXElement.AddAttribute(SerializationV2Names.ModelDataNames.elm._FieldFormatString, genericFormatString.FormatString);
            }
            else if (element.FormattingInfo is NumberFormattingInfo numberFormattingInfo && !string.IsNullOrWhiteSpace(numberFormattingInfo.FormatString))
            {
                XElement fieldNumberFormattingInfoXElement = elementXElement.AddElement(SerializationV2Names.ModelDataNames.elm.FieldNumberFormattingInfo);
                fieldNumberFormattingInfoXElement.AddAttribute(SerializationV2Names.ModelDataNames.elm._FieldNumberFormattingInfoFormatString, numberFormattingInfo.FormatString);
            }
            else if (element.FormattingInfo is DateTimeFormattingInfo dateTimeFormattingInfo && !string.IsNullOrWhiteSpace(dateTimeFormattingInfo.FormatString))
            {
                XElement fieldDateTimeFormattingInfoXElement = elementXElement.AddElement(SerializationV2Names.ModelDataNames.elm.FieldDateTimeFormattingInfo);
                fieldDateTimeFormattingInfoXElement.AddAttribute(SerializationV2Names.ModelDataNames.elm._FieldDateTimeFormattingInfoFormatString, dateTimeFormattingInfo.FormatString);
            }
            else if (element.FormattingInfo is HtmlFormattingInfo)
            {
                elementXElement.AddElement(SerializationV2Names.ModelDataNames.elm.FieldHtmlFormattingInfo);
            }
        }

        /// <summary>
        /// Adds the child elements after the bindable data and recurses through SerializeElement.
        /// Nested elements therefore sit inside their composite parent in the XML and also carry
        /// their parent's id.
        /// </summary>
        private void SerializeElement_CompositeElement(CompositeElement element, XElement elementXElement)
        {
            SerializeElement_BindableElement(element, elementXElement);
            if (element.Elements.Count > 0)
            {
                XElement elementsXElement = elementXElement.AddElement(SerializationV2Names.ModelDataNames.elm.Elements);
                foreach (Element childElement in element.Elements)
                {
                    SerializeElement(childElement, elementsXElement);
                }
            }
        }

        /// <summary>
        /// Unlike most optional parts, the SortDescriptors container is always added for repeaters,
        /// even when the list is empty.
        /// </summary>
        private void SerializeElement_RepeaterElement(RepeaterElement element, XElement elementXElement)
        {
            SerializeElement_CompositeElement(element, elementXElement);
            XElement sortDescriptorsXElement = elementXElement.AddElement(SerializationV2Names.ModelDataNames.elm.SortDescriptors);
            foreach (SortDescriptor sortDescriptor in element.SortDescriptors)
            {
                XElement sortDescriptorXElement = sortDescriptorsXElement.AddElement(SerializationV2Names.ModelDataNames.elm.SortDescriptor);
                // Each sort descriptor always carries its direction, and carries a binding child
                // only when a binding is set.
                sortDescriptorXElement.AddAttribute<SortDirection, SortDirectionSerializer>(SerializationV2Names.ModelDataNames.elm._SortDescriptorSortDirection, sortDescriptor.SortDirection);
                if (sortDescriptor.Binding != null)
                {
                    SerializeBinding(sortDescriptor.Binding, SerializationV2Names.ModelDataNames.elm.SortDescriptorBinding, sortDescriptorXElement);
                }
            }
        }

        private void SerializeElement_FieldElement(FieldElement element, XElement elementXElement)
        {
            SerializeElement_BindableElement(element, elementXElement);
            SerializeElement_TextPlaceholderElement(element, elementXElement);
        }

        /// <summary>
        /// A list adds nothing beyond the repeater data.
        /// </summary>
        private void SerializeElement_ListElement(ListElement element, XElement elementXElement)
        {
            SerializeElement_RepeaterElement(element, elementXElement);
        }

        /// <summary>
        /// A group is a repeater followed by its group-by keys. Each key gets an element even when
        /// both its name and its binding are absent.
        /// </summary>
        private void SerializeElement_GroupElement(GroupElement element, XElement elementXElement)
        {
            SerializeElement_RepeaterElement(element, elementXElement);
            if (element.GroupByKeys.Count > 0)
            {
                XElement groupByKeysXElement = elementXElement.AddElement(SerializationV2Names.ModelDataNames.elm.GroupByKeys);
                foreach (GroupByKey groupByKey in element.GroupByKeys)
                {
                    XElement groupByKeyXElement = groupByKeysXElement.AddElement(SerializationV2Names.ModelDataNames.elm.GroupByKey);
                    if (!string.IsNullOrWhiteSpace(groupByKey.Name))
                    {
                        groupByKeyXElement.AddAttribute(SerializationV2Names.ModelDataNames.elm._GroupByKeyName, groupByKey.Name);
                    }
                    if (groupByKey.Binding != null)
                    {
                        SerializeBinding(groupByKey.Binding, SerializationV2Names.ModelDataNames.elm.GroupByKeyBinding, groupByKeyXElement);
                    }
                }
            }
        }

        private void SerializeElement_ImageElement(ImageElement element, XElement elementXElement)
        {
            SerializeElement_BindableElement(element, elementXElement);
            // The size mode is always written, so an image element always has this attribute in
            // addition to the bindable data.
            elementXElement.AddAttribute<ImageSizeMode, ImageSizeModeSerializer>(SerializationV2Names.ModelDataNames.elm._ImageSizeMode, element.SizeMode);
        }

        private void SerializeElement_IfElement(IfElement element, XElement elementXElement)
        {
            SerializeElement_CompositeElement(element, elementXElement);
            // The invert flag is written on every if element, after its nested children have been
            // added.
            elementXElement.AddAttribute(SerializationV2Names.ModelDataNames.elm._IfInvert, element.Invert);
        }

        private void SerializeElement_ChartElement(ChartElement element, XElement elementXElement)
        {
            SerializeElement_BindableElement(element, elementXElement);
            // The category binding comes before the series list, and each part is written only
            // when present.
            if (element.CategoryBinding != null)
            {
                SerializeBinding(element.CategoryBinding, SerializationV2Names.ModelDataNames.elm.ChartCategoryBinding, elementXElement);
            }
            if (element.SeriesList.Count > 0)
            {
                XElement seriesListXElement = elementXElement.AddElement(SerializationV2Names.ModelDataNames.elm.ChartSeriesList);
                foreach (ChartSeries series in element.SeriesList)
                {
                    XElement seriesXElement = seriesListXElement.AddElement(SerializationV2Names.ModelDataNames.elm.ChartSeries);
                    // The series name is written as given, without a blank check.
                    seriesXElement.AddAttribute(SerializationV2Names.ModelDataNames.elm._ChartSeriesName, series.Name);
                    if (series.Binding != null)
                    {
                        SerializeBinding(series.Binding, SerializationV2Names.ModelDataNames.elm.ChartSeriesBinding, seriesXElement);
                    }
                }
            }
        }

        private void SerializeElement_HyperlinkElement(HyperlinkElement element, XElement elementXElement)
        {
            SerializeElement_BindableElement(element, elementXElement);
        }

        /// <summary>
        /// Order matters here: the bindable data comes first, then the aggregate-by binding, the
        /// aggregate function, formatting, the null-handling flag and, last, the result type when
        /// one can be expressed.
        /// </summary>
        private void SerializeElement_SummaryFieldElement(SummaryFieldElement element, XElement elementXElement)
        {
            SerializeElement_BindableElement(element, elementXElement);
            if (element.AggregateByBinding != null)
            {
                SerializeBinding(element.AggregateByBinding, SerializationV2Names.ModelDataNames.elm.SummaryFieldAggregateByBinding, elementXElement);
            }
            elementXElement.AddAttribute<AggregateFunction, AggregateFunction2>(SerializationV2Names.ModelDataNames.elm._SummaryFieldAggregateFunction, element.AggregateFunction);
            SerializeElement_TextPlaceholderElement(element, elementXElement);
            elementXElement.AddAttribute(SerializationV2Names.ModelDataNames.elm._SummaryFieldIgnoreNullValues, element.IgnoreNullValues);
            // Unlike the other elements, the summary field stores a result type of its own, taken
            // from its aggregate result provider. It follows the same rules as binding result
            // types.
            if (TryGetResultTypeSerializationString(element.AggregateFunctionResultProvider.Result, out string resultTypeSerializationString))
            {
                elementXElement.AddAttribute(SerializationV2Names.ModelDataNames.elm._SummaryFieldResultType, resultTypeSerializationString);
            }
        }

        private void SerializeElement_SubDocumentElement(SubDocumentElement element, XElement elementXElement)
        {
            SerializeElement_BindableElement(element, elementXElement);
            // The sub-document format is always written.
            elementXElement.AddAttribute<SubDocumentFormat, SubDocumentFormat2>(SerializationV2Names.ModelDataNames.elm._SubDocumentDocumentFormat, element.Format);
        }

        private void SerializeElement_BarcodeElement(BarcodeElement element, XElement elementXElement)
        {
            SerializeElement_BindableElement(element, elementXElement);

            // The barcode symbology is always written.
            elementXElement.AddAttribute<BarcodeSymbology, BarcodeSymbologySerializer>(SerializationV2Names.ModelDataNames.elm._BarcodeSymbology, element.Symbology);
        }

        /// <summary>
        /// A var element adds nothing beyond the bindable data.
        /// </summary>
        private void SerializeElement_VarElement(VarElement element, XElement elementXElement)
        {
            SerializeElement_BindableElement(element, elementXElement);
        }

        /// <summary>
        /// A context element adds nothing beyond the composite data.
        /// </summary>
        private void SerializeElement_ContextElement(ContextElement element, XElement elementXElement)
        {
            SerializeElement_CompositeElement(element, elementXElement);
        }

        /// <summary>
        /// A label builds on the plain Element layer instead of the bindable one, so it never
        /// writes a value binding.
        /// </summary>
        private void SerializeElement_LabelElement(LabelElement element, XElement elementXElement)
        {
            SerializeElement_Element(element, elementXElement);

            // Without a value, only the base Element data is written. With a value, code and name
            // are always written, and origin only when it is not null.
            if (element.Value != null)
            {
                XElement valueXElement = elementXElement.AddElement(SerializationV2Names.ModelDataNames.elm.LabelValue);
                
                valueXElement.AddAttribute(SerializationV2Names.ModelDataNames.elm._LabelValueLabelCode, element.Value.Code);
                valueXElement.AddAttribute(SerializationV2Names.ModelDataNames.elm._LabelValueLabelName, element.Value.Name);
                
                if (element.Value.Origin != null)
                {
                    valueXElement.AddAttribute(SerializationV2Names.ModelDataNames.elm._LabelValueOrigin, element.Value.Origin);
                }
            }
        }

        /// <summary>
        /// Writes one binding as a child element with the given name under the given container. Its
        /// id is always written, while the source, script and result type are each optional.
        /// </summary>
        private void SerializeBinding(Binding binding, XName bindingXName, XElement bindingContainerXElement)
        {
            XElement bindingXElement = bindingContainerXElement.AddElement(bindingXName);
            bindingXElement.AddAttribute(SerializationV2Names.ModelDataNames.elm._BindingId, binding.Id);
            // A data context source is written as the literal "DataContext", and a data source
            // source is written as that source's name. Any other source type, or a data source
            // source with a null name, gives null and so no source attribute.
            string bindingSource = (binding.Source as DataContextBindingSource != null) ? "DataContext" :
                (binding.Source as DataSourceBindingSource)?.DataSourceName;
            if (bindingSource != null)
            {
                bindingXElement.AddAttribute(SerializationV2Names.ModelDataNames.elm._BindingSource, bindingSource);
            }
         
            if (binding.Script != null)
            {
                bindingXElement.AddAttribute(SerializationV2Names.ModelDataNames.elm._BindingScript, binding.Script);
            }

            // The result type attribute is added only when the binding's result can be expressed
            // as a type string.
            if (TryGetResultTypeSerializationString(binding.Result, out string resultTypeSerializationString))
            {
                bindingXElement.AddAttribute(SerializationV2Names.ModelDataNames.elm._BindingResultType, resultTypeSerializationString);
            }
        }

        /// <summary>
        /// An erroneous result never gets a type string. Otherwise the template's scripting
        /// language selects the branch, and the result must be of the matching result class, or the
        /// cast throws.
        /// </summary>
        private bool TryGetResultTypeSerializationString(Result result, [NotNullWhen(true)] out string? resultTypeSerializationString)
        {
            if(result.IsErroneous)
            {
                resultTypeSerializationString = null;
                return false;
            }

            switch (_template.ScriptingLanguage)
            {
                case ScriptingLanguage.XPath:
                    return TryGetResultTypeSerializationString_XPath((XPathResult)result, out resultTypeSerializationString);
                case ScriptingLanguage.PowerFx:
                    return TryGetResultTypeSerializationString_PowerFx((PowerFxResult)result, out resultTypeSerializationString);
                default:
                    // A scripting language other than XPath or Power Fx stops serialization here.
                    throw new InvalidValueException<ScriptingLanguage>(_template.ScriptingLanguage);
            }
        }

        /// <summary>
        /// Only the listed Power Fx primitive types give a type name. Any other type, such as a
        /// table or a record, returns false and leaves the result type out.
        /// </summary>
        private bool TryGetResultTypeSerializationString_PowerFx(PowerFxResult result, [NotNullWhen(true)] out string? resultTypeSerializationString)
        {
            if(result.Type is NumberType ||
                result.Type is DecimalType ||
                result.Type is BooleanType ||
                result.Type is StringType ||
                result.Type is DateType || 
                result.Type is DateTimeType || 
                result.Type is TimeType ||
                result.Type is HyperlinkType ||
                result.Type is ColorType ||
                result.Type is GuidType)
            {
                resultTypeSerializationString = result.Type.GetName();
                return true;
            }
            
            resultTypeSerializationString = null;
            return false;
        }

        /// <summary>
        /// Uses the full .NET name of the coercion target type: an int target, for example, is
        /// written as "System.Int32". With no target type there is nothing to write, and the method
        /// returns false.
        /// </summary>
        private bool TryGetResultTypeSerializationString_XPath(XPathResult result, [NotNullWhen(true)] out string? resultTypeSerializationString)
        {
            string? typeFullName = result.TypeCoercionTargetType?.FullName;
            if (typeFullName != null)
            {
                resultTypeSerializationString = typeFullName;
                return true;
            }
            
            resultTypeSerializationString = null;
            return false;
        }

        /// <summary>
        /// The package itself is serialized separately and wrapped in a DataSourcePackage element
        /// placed after the stories.
        /// </summary>
        private void SerializeDataSourcePackage(XElement templateXElement)
        {
            XElement dataSourcePackageXElement = templateXElement.AddElement(SerializationV2Names.ModelDataNames.DataSourcePackage);
            XElement packageXElement = DataSourcePackageSerializer.SerializePackage(_template.DataSourcePackage);
            dataSourcePackageXElement.Add(packageXElement);
        }

        /// <summary>
        /// Writes the appearance type and then exactly four pane settings, always in the order
        /// elements, data sources, quick builder and live preview.
        /// </summary>
        private void SerializeUISettings(XElement templateXElement)
        {
            XElement uiSettingsXElement = templateXElement.AddElement(SerializationV2Names.ModelDataNames.ui.UISettings);
            uiSettingsXElement.AddAttribute<ElementAppearanceType, ElementAppearanceType2>(SerializationV2Names.ModelDataNames.ui._ElementAppearanceType, _template.UISettings.ElementAppearanceType);

            SerializeTaskPaneSettings(_template.UISettings.ElementsTaskPaneSettings, uiSettingsXElement, SerializationV2Names.ModelDataNames.ui.ElementsPane);
            SerializeTaskPaneSettings(_template.UISettings.DataSourcesTaskPaneSettings, uiSettingsXElement, SerializationV2Names.ModelDataNames.ui.DataSourcesPane);
            SerializeTaskPaneSettings(_template.UISettings.QuickBuilderTaskPaneSettings, uiSettingsXElement, SerializationV2Names.ModelDataNames.ui.QuickBuilderPane);
            SerializeTaskPaneSettings(_template.UISettings.LivePreviewTaskPaneSettings, uiSettingsXElement, SerializationV2Names.ModelDataNames.ui.LivePreviewPane);

        }


        /// <summary>
        /// Each pane gets the same four attributes. The pane's open state is stored under the
        /// visibility attribute.
        /// </summary>
        private void SerializeTaskPaneSettings(TaskPaneSettings taskPaneSettings, XElement uiSettingsXElement, XName taskPaneSettingsXName)
        {
            XElement taskPaneSettingsXElement = uiSettingsXElement.AddElement(taskPaneSettingsXName);
            taskPaneSettingsXElement.AddAttribute(SerializationV2Names.ModelDataNames.ui._IsVisible, taskPaneSettings.IsOpen);
            taskPaneSettingsXElement.AddAttribute<TaskPaneDockPosition, TaskPaneDockPosition2>(SerializationV2Names.ModelDataNames.ui._DockPosition, taskPaneSettings.DockPosition);
            taskPaneSettingsXElement.AddAttribute(SerializationV2Names.ModelDataNames.ui._Width, taskPaneSettings.Width);
            taskPaneSettingsXElement.AddAttribute(SerializationV2Names.ModelDataNames.ui._Height, taskPaneSettings.Height);
        }
    }
}
