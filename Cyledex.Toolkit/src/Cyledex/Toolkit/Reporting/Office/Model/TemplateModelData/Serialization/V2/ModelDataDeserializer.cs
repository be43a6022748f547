/*
 * Rebuilds a report template model from a version 2 model-data XML document. Deserialize validates
 * the root element and reads the header, including a check of the template's minimum product
 * version against this assembly. It then reads the data source package and UI settings, and asks
 * the subclass to create the template. Data sources and the nested story and element tree are
 * added to that template, after which the package schemas and icon colours are applied to the data
 * sources by name. Subclasses supply story identifiers, attached properties, visual-format
 * override targets and template construction, so the same reading logic serves more than one host.
 */
namespace Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Serialization.V2
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Linq;
    using Cyledex.Toolkit.PowerFx;
    using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
    using Cyledex.Toolkit.Reporting.Model;
    using Cyledex.Toolkit.Reporting.Model.DataObjects;
    using Cyledex.Toolkit.Reporting.TemplateManagement;
    using Cyledex.Xml;
    using ScriptingLanguage = Cyledex.Toolkit.Reporting.Model.ScriptingLanguage;
    using HdmDataSourceSchema = Cyledex.Toolkit.Reporting.Data.DataSourcePackage.HdmDataSourceSchema;
    using XmlDataSourceSchema = Cyledex.Toolkit.Reporting.Data.DataSourcePackage.XmlDataSourceSchema;
    using Element = Cyledex.Toolkit.Reporting.Model.DataObjects.Element;
    using Diagnostic = Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Diagnostic;

    #region internal abstract class ModelDataDeserializer : IModelDataDeserializer

    /// <summary>
    /// Base reader for the V2 model-data format. All reading methods write into the one result
    /// object held in _result. Once CreateTemplate has run, the methods also rely on that result's
    /// Template.
    /// </summary>
    internal abstract class ModelDataDeserializer : IModelDataDeserializer
    {
        /// <summary>
        /// Created once in the constructor and returned by every call to Deserialize. A second call
        /// on the same instance therefore reuses it, and its diagnostics keep accumulating.
        /// </summary>
        private readonly ModelDataDeserializationResult _result;

        #region Constructors

        /// <summary>
        /// Tags the result as V2 so that callers can tell which format produced it.
        /// </summary>
        protected ModelDataDeserializer()
        {
            _result = new ModelDataDeserializationResult(ModelDataFormat.V2);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Called once per story, with the story's position among its siblings. That index restarts
        /// at 0 at each nesting level.
        /// </summary>
        protected abstract IStoryIdentifier DeserializeStoryIdentifier(XElement storyXElement, int storyIndex);

        /// <summary>
        /// Called after the type-specific reading of an element and before its children are read,
        /// so the element already has its name, bindings and overrides when this runs.
        /// </summary>
        protected abstract void DeserializeModelObjectAttachedProperties(ModelDataObject modelDataObject, XElement elementXElement);

        /// <summary>
        /// Fills in what an override targets. The shared code adds the override's binding
        /// afterwards, then attaches the override to the element.
        /// </summary>
        protected abstract void DeserializeVisualFormatOverrideTargetDocumentObjectAndProperty(DocumentObjectPropertyOverride2 documentObjectPropertyOverride, XElement visualFormatOverrideXElement);

        /// <summary>
        /// Called exactly once per full (not header-only) deserialization, before any data source
        /// or story is added. The returned template must expose the collections that those later
        /// steps add to.
        /// </summary>
        protected abstract ReportTemplate CreateTemplate(
            string revisionId,
            bool legacyCompatibilityMode,
            ScriptingLanguage scriptingLanguage,
            ProductType productType,
            System.Version modifiedProductVersion,
            System.Version minimumProductVersion,
            DataSourcePackage dataSourcePackage,
            UISettings uISettings);

        #endregion

        /// <summary>
        /// When loadHeaderOnly is true, the result carries only RevisionId and any version
        /// diagnostic, and no template is built. Otherwise the steps run in a fixed order. The
        /// template must exist before data sources and stories are added, and before any binding
        /// result type is read, since that depends on the template's scripting language.
        /// ApplyDataSourcePackage must come after the data sources, because it looks them up by
        /// name.
        /// </summary>
        public ModelDataDeserializationResult Deserialize(
            XDocument modelDataXDocument,
            bool loadHeaderOnly)
        {
            // A document without a root element, or with a root of a different name, is rejected
            // with an exception rather than a diagnostic.
            XElement templateXElement = modelDataXDocument.Root;

            if (null == templateXElement)
            {
                throw new Exception(string.Format(Strings.ReportTemplateDeserializer_RootXObjectMissing, SerializationV2Names.ModelDataNames.Template));
            }
            if (templateXElement.Name != SerializationV2Names.ModelDataNames.Template)
            {
                throw new Exception(string.Format(Strings.ReportTemplateDeserializer_RootXObject_Invalid, templateXElement.Name, SerializationV2Names.ModelDataNames.Template));
            }

            // Required header attributes that are missing or malformed throw from inside this
            // call, so nothing after it runs.
            DeserializeHeader(
                templateXElement,
                out var templateProductType,
                out var templateModifiedProductVersion,
                out var templateMinimumProductVersion,
                out var legacyCompatibilityMode,
                out var templateRevisionId,
                out var scriptingLanguage);

            // The executing assembly's version is the product version that the template's minimum
            // requirement is measured against.
            var assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version ?? throw new Exception(Strings.ReportTemplateDeserializer_AssemblyVersionMissing + Assembly.GetExecutingAssembly().GetName().Name + ResourceStrings2.DecodeString(1197260204));
            if (templateMinimumProductVersion > new System.Version(assemblyVersion.Major, assemblyVersion.Minor))
            {
                // A version that is too low is recorded as an error diagnostic, not thrown, so
                // deserialization continues and the caller decides what to do with the result.
                ReportError(string.Format(Strings.ReportTemplateDeserializer_AssemblyVersion_TooLow, assemblyVersion) + string.Format(Strings.ReportTemplateDeserializer_RequiredMinVersion, templateMinimumProductVersion));
            }

            // Set before the header-only return, so both modes report the revision id.
            _result.RevisionId = templateRevisionId;

            if (loadHeaderOnly)
            {
                return _result;
            }

            // Both the package and the UI settings elements are required, and read before the
            // template exists, because CreateTemplate takes them as arguments.
            DataSourcePackage dataSourcePackage = DeserializeDataSourcePackage(templateXElement);
            UISettings uiSettings = DeserializeUISettings(templateXElement);
            _result.Template = CreateTemplate(
                templateRevisionId,
                legacyCompatibilityMode,
                scriptingLanguage,
                templateProductType,
                templateModifiedProductVersion,
                templateMinimumProductVersion,
                dataSourcePackage,
                uiSettings);

            // Data sources go in first and stories second. Element bindings only store source
            // names, so the stories do not need the data sources to exist yet.
            DeserializeDataSources(templateXElement);
            DeserializeElementStructure(templateXElement);

            // Runs after every data source model exists, so that each package entry can find its
            // matching model by name.
            ApplyDataSourcePackage();
            // Called last, once the whole element tree and all data sources are in place.
            _result.Template.ResolveBindingAmbiguities();

            return _result;
        }

        #region Method DeserializeHeader

        /// <summary>
        /// Reads the template root's header attributes. The modified version, minimum version,
        /// revision id and scripting language are required, and a missing one throws. The product
        /// type falls back to Unknown when it is absent.
        /// </summary>
        private void DeserializeHeader(
            XElement projectDataXElement,
            out ProductType templateProductType,
            out System.Version templateModifiedProductVersion,
            out System.Version templateMinimumProductVersion,
            out bool legacyCompatibilityMode,
            out string revisionId,
            out ScriptingLanguage scriptingLanguage)
        {
            templateProductType = projectDataXElement.GetAttributeEnum<ProductType, ProductTypeSerializer>(SerializationV2Names.ModelDataNames._ProductId) ?? ProductType.Unknown;

            string templateModifiedProductVersionString = projectDataXElement.GetAttributeStringOrThrow(SerializationV2Names.ModelDataNames._ModifiedProductVersion);
            // System.Version.Parse throws on text that is not a two- to four-part version, such as
            // "5" or "5.x".
            templateModifiedProductVersion = System.Version.Parse(templateModifiedProductVersionString);

            string templateMinimumProductVersionString = projectDataXElement.GetAttributeStringOrThrow(SerializationV2Names.ModelDataNames._MinProductVersion);
            templateMinimumProductVersion = System.Version.Parse(templateMinimumProductVersionString);

            // Only the presence of the attribute matters: any value, even an empty one, turns
            // legacy compatibility mode on.
            legacyCompatibilityMode = projectDataXElement.GetAttributeString(SerializationV2Names.ModelDataNames._LegacyCompatibilityProductVersion) != null;

            revisionId = projectDataXElement.GetAttributeStringOrThrow(SerializationV2Names.ModelDataNames._RevisionId);

            // The scripting language read here later decides how every binding's result type
            // string is parsed.
            scriptingLanguage = projectDataXElement.GetAttributeEnumOrThrow<ScriptingLanguage, ScriptingLanguage2>(SerializationV2Names.ModelDataNames._ScriptingLanguage);
        }

        #endregion

        #region Method DeserializeDataSources

        /// <summary>
        /// Reads each data source entry under the data sources container in document order. A
        /// missing container yields no entries.
        /// </summary>
        private void DeserializeDataSources(XElement templateXElement)
        {
            IEnumerable<XElement> dataSourceXElements = templateXElement.Elements(SerializationV2Names.ModelDataNames.ds.DataSources).Elements(SerializationV2Names.ModelDataNames.ds.DataSource);
            // The index is counted and passed along, but DeserializeDataSource does not use it.
            int dataSourceIndex = 0;
            foreach (XElement dataSourceXElement in dataSourceXElements)
            {
                DeserializeDataSource(dataSourceXElement, dataSourceIndex);
                dataSourceIndex++;
            }
        }

        /// <summary>
        /// Creates an empty data source model that holds only its name. The schema, icon colour and
        /// primary flag are attached later by ApplyDataSourcePackage, which matches on this name.
        /// </summary>
        private void DeserializeDataSource(XElement dataSourceXElement, int dataSourceIndex)
        {
            // A missing attribute and an empty one are treated alike. Both get a fresh GUID
            // string, so every model has a non-empty name.
            string dataSourceName = dataSourceXElement.GetAttributeString(SerializationV2Names.ModelDataNames.ds._DataSourceName) ?? string.Empty;
            if (string.IsNullOrEmpty(dataSourceName))
            {
                // generate a random name if no data source name is specified.
                dataSourceName = Guid.NewGuid().ToString();
            }

            var dataSource = new DataSourceModel(dataSourceName);
            // Adds to the template's collection, so the template must already have been created by
            // CreateTemplate.
            _result.Template.GetDocumentDataSources().Add(dataSource);
        }

        #endregion

        #region Method DeserializeElementStructure

        /// <summary>
        /// Reads only the top-level stories. DeserializeStory recurses into nested stories itself.
        /// </summary>
        private void DeserializeElementStructure(XElement templateXElement)
        {
            IEnumerable<XElement> directSubstoryXElements = templateXElement.Elements(SerializationV2Names.ModelDataNames.elm.Stories).Elements(SerializationV2Names.ModelDataNames.elm.Story);
            // Each top-level story gets its position among its siblings, starting at 0.
            int directSubstoryIndex = 0;
            foreach (XElement directSubstoryXElement in directSubstoryXElements)
            {
                StoryDataObject directSubstory = DeserializeStory(directSubstoryXElement, directSubstoryIndex);
                _result.Template.GetStories().Add(directSubstory);
                directSubstoryIndex++;
            }
        }

        /// <summary>
        /// Builds one story in a fixed order: its identifier, the optional anchor position, its
        /// direct elements in document order, then its nested stories recursively with their own
        /// 0-based indices.
        /// </summary>
        private StoryDataObject DeserializeStory(XElement storyXElement, int storyIndex)
        {
            // The identifier comes from the subclass and is passed to the story's constructor.
            var story = new StoryDataObject(DeserializeStoryIdentifier(storyXElement, storyIndex));

            string? anchorPositionString = storyXElement.GetAttributeString(SerializationV2Names.ModelDataNames.elm._AnchorPosition);
            if (anchorPositionString != null)
            {
                // The anchor is a comma-separated list of integers. For example, "3,0,12" becomes
                // {3, 0, 12}. A part that is not an integer, including an empty one from "3,,12",
                // makes int.Parse throw.
                int[] p = anchorPositionString.Split(',').Select(int.Parse).ToArray();
                var position = new StoryAnchorPosition(p);
                story.SetAnchorPosition(position);
            }

            //Deserialize story-direct elements
            IEnumerable<XElement> elementXElements = storyXElement.Elements(SerializationV2Names.ModelDataNames.elm.Elements).Elements();
            // Every child of the elements container is read as an element whatever its name. A
            // name that CreateTaggingElementForXElement does not know throws.
            foreach (XElement elementXElement in elementXElements)
            {
                Element element = DeserializeElement(elementXElement);
                story.GetElements().Add(element);
            }

            //Recursively deserialize direct nested stories
            IEnumerable<XElement> directSubstoryXElements = storyXElement.Elements(SerializationV2Names.ModelDataNames.elm.Stories).Elements(SerializationV2Names.ModelDataNames.elm.Story);
            // Sibling indices restart at 0 here, independent of the parent's own index.
            int directSubstoryIndex = 0;
            foreach (XElement directSubstoryXElement in directSubstoryXElements)
            {
                StoryDataObject directSubstory = DeserializeStory(directSubstoryXElement, directSubstoryIndex);
                story.GetChildStories().Add(directSubstory);
                directSubstoryIndex++;
            }

            return story;
        }

        /// <summary>
        /// Reads one element and, recursively, its children. It requires the id attribute, lets the
        /// subclass adjust that id, and creates the model type that matches the XML element name.
        /// It then runs the type-specific reader and the subclass's attached-property hook, and
        /// finally reads children for container types.
        /// </summary>
        private Element DeserializeElement(XElement elementXElement)
        {
            string elementId = elementXElement.GetAttributeStringOrThrow(SerializationV2Names.ModelDataNames.elm._ElementId);
            // The adjusted id is the one given to the model, so a subclass can rewrite ids before
            // any element is built.
            OnElementIdDeserialized(ref elementId);
            Element element = CreateTaggingElementForXElement(elementXElement.Name, elementId);
            // Dispatch goes by the runtime type of the created model and stops at the first
            // matching case. An element type with no reader here throws, even if
            // CreateTaggingElementForXElement can create it.
            switch (element)
            {
                case FieldElementModel fieldElement:
                    DeserializeElement_FieldElement(fieldElement, elementXElement);
                    break;
                case ListElementModel listElement:
                    DeserializeElement_ListElement(listElement, elementXElement);
                    break;
                case GroupRepeaterElement groupElement:
                    DeserializeElement_GroupElement(groupElement, elementXElement);
                    break;
                case SummaryFieldModel summaryFieldElement:
                    DeserializeElement_SummaryFieldElement(summaryFieldElement, elementXElement);
                    break;
                case IfElementModel ifElement:
                    DeserializeElement_IfElement(ifElement, elementXElement);
                    break;
                case ImageElementModel imageElement:
                    DeserializeElement_ImageElement(imageElement, elementXElement);
                    break;
                case VarDataObject varElement:
                    DeserializeElement_VarElement(varElement, elementXElement);
                    break;
                case ContextElementModel contextElement:
                    DeserializeElement_ContextElement(contextElement, elementXElement);
                    break;
                case ChartModel chartElement:
                    DeserializeElement_ChartElement(chartElement, elementXElement);
                    break;
                case HyperlinkElementModel hyperlinkElement:
                    DeserializeElement_HyperlinkElement(hyperlinkElement, elementXElement);
                    break;
                case SubDocumentElementModel subDocumentElement:
                    DeserializeElement_SubDocumentElement(subDocumentElement, elementXElement);
                    break;
                case BarcodeElementModel barcodeElement:
                    DeserializeElement_BarcodeElement(barcodeElement, elementXElement);
                    break;
                case LabelDataObject labelElement:
                    DeserializeElement_LabelElement(labelElement, elementXElement);
                    break;
                default:
                    throw new Exception(string.Format(Strings.ReportTemplateDeserializer_ElementType_Invalid, element.GetType()));
            }

            DeserializeModelObjectAttachedProperties(element, elementXElement);

            // Only container models have their nested elements read. For any other type, child
            // elements under an elements container are ignored.
            if (element is ChildCollectionHolder containerElement)
            {
                IEnumerable<XElement> childElementXElements = elementXElement.Elements(SerializationV2Names.ModelDataNames.elm.Elements).Elements();
                foreach (XElement childElementXElement in childElementXElements)
                {
                    Element childElement = DeserializeElement(childElementXElement);
                    containerElement.GetElements().Add(childElement);
                }
            }

            return element;
        }

        /// <summary>
        /// Maps the XML element name to a new, empty model carrying the given id. Unknown names
        /// throw with the offending name in the message.
        /// </summary>
        private Element CreateTaggingElementForXElement(XName elementXName, string id)
        {
            if (elementXName == SerializationV2Names.ModelDataNames.elm.Field)
            {
                return new FieldElementModel(id);
            }
            else if (elementXName == SerializationV2Names.ModelDataNames.elm.List)
            {
                return new ListElementModel(id);
            }
            else if (elementXName == SerializationV2Names.ModelDataNames.elm.Group)
            {
                return new GroupRepeaterElement(id);
            }
            else if (elementXName == SerializationV2Names.ModelDataNames.elm.Image)
            {
                return new ImageElementModel(id);
            }
            else if (elementXName == SerializationV2Names.ModelDataNames.elm.If)
            {
                return new IfElementModel(id);
            }
            else if (elementXName == SerializationV2Names.ModelDataNames.elm.Chart)
            {
                return new ChartModel(id);
            }
            else if (elementXName == SerializationV2Names.ModelDataNames.elm.Hyperlink)
            {
                return new HyperlinkElementModel(id);
            }
            else if (elementXName == SerializationV2Names.ModelDataNames.elm.SummaryField)
            {
                return new SummaryFieldModel(id);
            }
            else if (elementXName == SerializationV2Names.ModelDataNames.elm.SubDocument)
            {
                return new SubDocumentElementModel(id);
            }
            else if (elementXName == SerializationV2Names.ModelDataNames.elm.Barcode)
            {
                return new BarcodeElementModel(id);
            }
            else if (elementXName == SerializationV2Names.ModelDataNames.elm.Label)
            {
                return new LabelDataObject(id);
            }
            else if (elementXName == SerializationV2Names.ModelDataNames.elm.Var)
            {
                return new VarDataObject(id);
            }
            // Reached only when every earlier name test failed, so a plain if behaves the same as
            // another else-if.
            if (elementXName == SerializationV2Names.ModelDataNames.elm.Context)
            {
                return new ContextElementModel(id);
            }

            throw new Exception(string.Format(Strings.ReportTemplateDeserializer_ElementXName_Invalid, elementXName));
        }

        /// <summary>
        /// Does nothing by default. An override may replace elementId before the element model is
        /// constructed.
        /// </summary>
        protected virtual void OnElementIdDeserialized(ref string elementId)
        {
        }

        /// <summary>
        /// A field has the common bindable data plus at most one formatting description, chosen as
        /// in DeserializeFormattingInfo.
        /// </summary>
        private void DeserializeElement_FieldElement(FieldElementModel element, XElement elementXElement)
        {
            DeserializeElement_BindableElement(element, elementXElement);

            element.SetFormattingInfo(DeserializeFormattingInfo(elementXElement));
        }

        /// <summary>
        /// A list carries only the repeater data: name, overrides, value binding and sort
        /// descriptors.
        /// </summary>
        private void DeserializeElement_ListElement(ListElementModel element, XElement elementXElement)
        {
            DeserializeElement_RepeaterElement(element, elementXElement);
        }

        /// <summary>
        /// A group adds its group-by keys, in document order, to the repeater data.
        /// </summary>
        private void DeserializeElement_GroupElement(GroupRepeaterElement element, XElement elementXElement)
        {
            DeserializeElement_RepeaterElement(element, elementXElement);

            IEnumerable<XElement> groupByKeyXElements = elementXElement.Elements(SerializationV2Names.ModelDataNames.elm.GroupByKeys).Elements(SerializationV2Names.ModelDataNames.elm.GroupByKey);
            foreach (XElement groupByKeyXElement in groupByKeyXElements)
            {
                GroupByBindingModel groupByKey = DeserializeGroupByKey(groupByKeyXElement);
                element.GetDataObjects().Add(groupByKey);
            }
        }

        /// <summary>
        /// The aggregate function and the ignore-null flag are required. The aggregate-by binding
        /// and the result type are optional.
        /// </summary>
        private void DeserializeElement_SummaryFieldElement(SummaryFieldModel element, XElement elementXElement)
        {
            DeserializeElement_BindableElement(element, elementXElement);

            // AggregateByBindingSource is the ambient source here. An aggregate-by binding with an
            // empty source attribute therefore binds to it, rather than throwing as it would
            // elsewhere.
            if (TryDeserializeBinding(elementXElement, SerializationV2Names.ModelDataNames.elm.SummaryFieldAggregateByBinding, AggregateByBindingSource.Get(), out BindingModel? aggregateByBinding))
            {
                element.SetAggregateBy(aggregateByBinding);
            }
            element.SetAggregateFunction(elementXElement.GetAttributeEnumOrThrow<AggregateFunction, AggregateFunction2>(SerializationV2Names.ModelDataNames.elm._SummaryFieldAggregateFunction));
            element.SetFormattingInfo(DeserializeFormattingInfo(elementXElement));
            element.SetIgnoreNullValues(elementXElement.GetAttributeBooleanOrThrow(SerializationV2Names.ModelDataNames.elm._SummaryFieldIgnoreNullValues));

            string? summaryFieldResultType = elementXElement.GetAttributeString(SerializationV2Names.ModelDataNames.elm._SummaryFieldResultType);
            if (summaryFieldResultType != null)
            {
                // The result type text is parsed according to the template's scripting language,
                // so an unknown PowerFx name yields null rather than an error.
                element.SetResultType(DeserializeResultType(summaryFieldResultType));
            }
        }

        private void DeserializeElement_IfElement(IfElementModel element, XElement elementXElement)
        {
            DeserializeElement_BindableElement(element, elementXElement);

            // The invert flag defaults to false when it is absent.
            element.SetInvert(elementXElement.GetAttributeBoolean(SerializationV2Names.ModelDataNames.elm._IfInvert) ?? false);
        }

        private void DeserializeElement_ImageElement(ImageElementModel element, XElement elementXElement)
        {
            DeserializeElement_BindableElement(element, elementXElement);

            // The size mode is required for images.
            element.SetSizeMode(elementXElement.GetAttributeEnumOrThrow<ImageSizeMode, ImageSizeModeSerializer>(SerializationV2Names.ModelDataNames.elm._ImageSizeMode));
        }

        private void DeserializeElement_VarElement(VarDataObject element, XElement elementXElement)
        {
            DeserializeElement_BindableElement(element, elementXElement);
        }

        private void DeserializeElement_ContextElement(ContextElementModel element, XElement elementXElement)
        {
            DeserializeElement_BindableElement(element, elementXElement);
        }

        /// <summary>
        /// The category binding is optional. Series are read in document order, and each series may
        /// lack a binding.
        /// </summary>
        private void DeserializeElement_ChartElement(ChartModel element, XElement elementXElement)
        {
            DeserializeElement_BindableElement(element, elementXElement);

            if (TryDeserializeBinding(elementXElement, SerializationV2Names.ModelDataNames.elm.ChartCategoryBinding, null, out BindingModel? categoryBinding))
            {
                element.CategoryBinding = categoryBinding;
            }

            IEnumerable<XElement> chartSeriesXElements = elementXElement.Elements(SerializationV2Names.ModelDataNames.elm.ChartSeriesList).Elements(SerializationV2Names.ModelDataNames.elm.ChartSeries);
            foreach (XElement chartSeriesXElement in chartSeriesXElements)
            {
                ChartColumnModel chartSeries = DeserializeChartSeries(chartSeriesXElement);
                element.GetSeries().Add(chartSeries);
            }
        }

        private void DeserializeElement_HyperlinkElement(HyperlinkElementModel element, XElement elementXElement)
        {
            DeserializeElement_BindableElement(element, elementXElement);
        }

        private void DeserializeElement_SubDocumentElement(SubDocumentElementModel element, XElement elementXElement)
        {
            DeserializeElement_BindableElement(element, elementXElement);
            // The document format is required for sub-documents.
            element.SetDocumentFormat(elementXElement.GetAttributeEnumOrThrow<SubDocumentFormat, SubDocumentFormat2>(SerializationV2Names.ModelDataNames.elm._SubDocumentDocumentFormat));
        }

        private void DeserializeElement_BarcodeElement(BarcodeElementModel element, XElement elementXElement)
        {
            DeserializeElement_BindableElement(element, elementXElement);

            // The symbology is required for barcodes.
            element.SetBarcodeSymbology(elementXElement.GetAttributeEnumOrThrow<BarcodeSymbology, BarcodeSymbologySerializer>(SerializationV2Names.ModelDataNames.elm._BarcodeSymbology));
        }

        /// <summary>
        /// A label reads only the common element data, with no value binding. Its optional label
        /// value needs a code, while the name and origin may be null.
        /// </summary>
        private void DeserializeElement_LabelElement(LabelDataObject element, XElement elementXElement)
        {
            DeserializeElement_Element(element, elementXElement);
            XElement? labelXElement = elementXElement.Element(SerializationV2Names.ModelDataNames.elm.LabelValue);
            if (labelXElement != null)
            {
                string labelCode = labelXElement.GetAttributeStringOrThrow(SerializationV2Names.ModelDataNames.elm._LabelValueLabelCode);
                string? labelName = labelXElement.GetAttributeString(SerializationV2Names.ModelDataNames.elm._LabelValueLabelName);
                string? origin = labelXElement.GetAttributeString(SerializationV2Names.ModelDataNames.elm._LabelValueOrigin);
                element.SetLabelValue(new LabelValue(labelCode, labelName, origin));
            }
        }

        /// <summary>
        /// Reads what every element has: an optional name and zero or more visual format overrides.
        /// Each override gets its target from the subclass and an optional binding from here, then
        /// is appended in document order.
        /// </summary>
        private void DeserializeElement_Element(Element element, XElement elementXElement)
        {
            element.Name = elementXElement.GetAttributeString(SerializationV2Names.ModelDataNames.elm._ElementName);

            IEnumerable<XElement> visualFormatOverrideXElements = elementXElement.Elements(SerializationV2Names.ModelDataNames.elm.VisualFormatOverrides).Elements(SerializationV2Names.ModelDataNames.elm.VisualFormatOverride);
            foreach (XElement visualFormatOverrideXElement in visualFormatOverrideXElements)
            {
                var documentObjectOverride = new DocumentObjectPropertyOverride2();

                DeserializeVisualFormatOverrideTargetDocumentObjectAndProperty(
                    documentObjectOverride,
                    visualFormatOverrideXElement);

                // An override without a binding child is still added, and its Binding is left
                // unset.
                if (TryDeserializeBinding(visualFormatOverrideXElement, SerializationV2Names.ModelDataNames.elm.VisualFormatOverrideBinding, null, out BindingModel? binding))
                {
                    documentObjectOverride.Binding = binding;
                }

                element.DocumentObjectPropertyOverrides.Add(documentObjectOverride);
            }
        }

        /// <summary>
        /// Common data first, then the optional value binding with no ambient source. An empty
        /// source attribute here therefore throws.
        /// </summary>
        private void DeserializeElement_BindableElement(ValueBoundElement element, XElement elementXElement)
        {
            DeserializeElement_Element(element, elementXElement);

            if (TryDeserializeBinding(elementXElement, SerializationV2Names.ModelDataNames.elm.BindableElementValueBinding, null, out BindingModel? binding))
            {
                element.SetValueBinding(binding);
            }
        }

        /// <summary>
        /// Returns the first match, in order of precedence: a format string attribute, then a
        /// number element, then a date-time element, then an HTML marker. A number or date-time
        /// element lacking its format string returns null at once, without trying the later kinds.
        /// </summary>
        private static IFormattingInfo? DeserializeFormattingInfo(XElement elementXElement)
        {
            string? formatString = elementXElement.GetAttributeString(SerializationV2Names.ModelDataNames.elm._FieldFormatString);
            if (formatString != null)
            {
                return new GenericFormatString(formatString);
            }

            XElement? fieldNumberFormattingInfoXElement = elementXElement.Element(SerializationV2Names.ModelDataNames.elm.FieldNumberFormattingInfo);
            if (fieldNumberFormattingInfoXElement != null)
            {
                string? number_formatString = fieldNumberFormattingInfoXElement.GetAttributeString(SerializationV2Names.ModelDataNames.elm._FieldNumberFormattingInfoFormatString);
                if (number_formatString != null)
                {
                    return new NumberFormattingInfo(number_formatString);
                }
                return null;
            }

            XElement? fieldDateTimeFormattingInfoXElement = elementXElement.Element(SerializationV2Names.ModelDataNames.elm.FieldDateTimeFormattingInfo);
            if (fieldDateTimeFormattingInfoXElement != null)
            {
                string? dateTime_formatString = fieldDateTimeFormattingInfoXElement.GetAttributeString(SerializationV2Names.ModelDataNames.elm._FieldDateTimeFormattingInfoFormatString);
                if (dateTime_formatString != null)
                {
                    return new DateTimeFormattingInfo(dateTime_formatString);
                }
                return null;
            }

            XElement? fieldHtmlFormattingInfoXElement = elementXElement.Element(SerializationV2Names.ModelDataNames.elm.FieldHtmlFormattingInfo);
            if (fieldHtmlFormattingInfoXElement != null)
            {
                return new HtmlFormattingInfo();
            }

            return null;
        }

        /// <summary>
        /// Composite elements currently share the bindable reading. Repeaters go through here so
        /// that their children are handled by DeserializeElement's container branch.
        /// </summary>
        private void DeserializeElement_CompositeBindableElement(ChildCollectionHolder element, XElement elementXElement)
        {
            DeserializeElement_BindableElement(element, elementXElement);
        }

        /// <summary>
        /// Sort descriptors are appended in document order, which keeps their priority as written.
        /// </summary>
        private void DeserializeElement_RepeaterElement(RepeaterElementModel element, XElement elementXElement)
        {
            DeserializeElement_CompositeBindableElement(element, elementXElement);

            IEnumerable<XElement> sortDescriptorXElements = elementXElement.Elements(SerializationV2Names.ModelDataNames.elm.SortDescriptors).Elements(SerializationV2Names.ModelDataNames.elm.SortDescriptor);
            foreach (XElement sortDescriptorXElement in sortDescriptorXElements)
            {
                SortDescriptor2 sortDescriptor = DeserializeSortDescriptor(sortDescriptorXElement);
                element.GetSortDescriptors().Add(sortDescriptor);
            }
        }

        /// <summary>
        /// The direction is required. The binding is optional and may be passed on as null.
        /// </summary>
        private SortDescriptor2 DeserializeSortDescriptor(XElement sortDescriptorXElement)
        {
            SortDirection sortDirection = sortDescriptorXElement.GetAttributeEnumOrThrow<SortDirection, SortDirectionSerializer>(SerializationV2Names.ModelDataNames.elm._SortDescriptorSortDirection);
            TryDeserializeBinding(sortDescriptorXElement, SerializationV2Names.ModelDataNames.elm.SortDescriptorBinding, null, out BindingModel? binding);

            var sortDescriptor = new SortDescriptor2();
            sortDescriptor.SetDirection(sortDirection);
            sortDescriptor.SetBinding(binding);
            return sortDescriptor;
        }

        /// <summary>
        /// The name and the binding are both optional and may be null.
        /// </summary>
        private GroupByBindingModel DeserializeGroupByKey(XElement groupByKeyXElement)
        {
            string? groupByKeyName = groupByKeyXElement.GetAttributeString(SerializationV2Names.ModelDataNames.elm._GroupByKeyName);
            TryDeserializeBinding(groupByKeyXElement, SerializationV2Names.ModelDataNames.elm.GroupByKeyBinding, null, out BindingModel? binding);

            var groupByKey = new GroupByBindingModel();
            groupByKey.Name = groupByKeyName;
            groupByKey.Binding = binding;
            return groupByKey;
        }

        /// <summary>
        /// The series name becomes the column header. Both the name and the binding may be null.
        /// </summary>
        private ChartColumnModel DeserializeChartSeries(XElement chartSeriesXElement)
        {
            string? chartSeriesName = chartSeriesXElement.GetAttributeString(SerializationV2Names.ModelDataNames.elm._ChartSeriesName);
            TryDeserializeBinding(chartSeriesXElement, SerializationV2Names.ModelDataNames.elm.ChartSeriesBinding, null, out BindingModel? binding);

            var chartSeries = new ChartColumnModel();
            chartSeries.Header = chartSeriesName;
            chartSeries.Binding = binding;
            return chartSeries;
        }

        /// <summary>
        /// Returns false, with a null binding, when the named child is absent. Otherwise the
        /// child's id is required, while the script defaults to an empty string and the result type
        /// to null. The source attribute decides the source: absent gives a null source, the
        /// data-context marker gives the data context, and an empty value gives the ambient source
        /// or throws when there is none. Any other value names a data source.
        /// </summary>
        private bool TryDeserializeBinding(
            XElement bindingContainerXElement,
            XName bindingXName,
            IBindingSource? ambientalBindingSource,
            [System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            out BindingModel? binding)
        {
            if (!bindingContainerXElement.TryGetElement(bindingXName, out XElement bindingXElement))
            {
                binding = null;
                return false;
            }

            string bindingId = bindingXElement.GetAttributeStringOrThrow(SerializationV2Names.ModelDataNames.elm._BindingId);
            string? bindingSourceString = bindingXElement.GetAttributeString(SerializationV2Names.ModelDataNames.elm._BindingSource);
            IBindingSource? bindingSource;
            if (bindingSourceString != null)
            {
                // For example, a source of "Orders" becomes DataSourceBindingSource.Get("Orders").
                // Only the exact data-context marker string maps to the data context.
                bindingSource = bindingSourceString switch
                {
                    SerializationV2Names.ModelDataNames.elm._BindingSource_DataContext => DataContextBindingSource.Get(),
                    "" or null => ambientalBindingSource ?? throw new Exception(Strings.ReportTemplateDeserializer_InvalidBindingSource),
                    _ => DataSourceBindingSource.Get(bindingSourceString),
                };
            }
            else
            {
                bindingSource = null;
            }

            string? bindingScript = bindingXElement.GetAttributeString(SerializationV2Names.ModelDataNames.elm._BindingScript) ?? "";

            string? resultTypeString = bindingXElement.GetAttributeString(SerializationV2Names.ModelDataNames.elm._BindingResultType);
            // Needs _result.Template to be set, because the parsing depends on the template's
            // scripting language.
            ResultType? resultType = DeserializeResultType(resultTypeString);

            var newBinding = new BindingModel(bindingId);
            newBinding.BindingSource = bindingSource;
            newBinding.BindingScript = bindingScript;
            newBinding.DataType = resultType;
            binding = newBinding;

            return true;
        }

        /// <summary>
        /// Null, empty or whitespace text gives null. Otherwise the template's scripting language
        /// chooses the parser, and any other language throws InvalidValueException.
        /// </summary>
        private ResultType? DeserializeResultType(string? resultTypeString)
        {
            if (string.IsNullOrWhiteSpace(resultTypeString))
            {
                return null;
            }

            return _result.Template.GetScriptingLanguage() switch
            {
                ScriptingLanguage.XPath => DeserializeResultType_XPath(resultTypeString),
                ScriptingLanguage.PowerFx => DeserializeResultType_PowerFx(resultTypeString),
                _ => throw new InvalidValueException<ScriptingLanguage>(_result.Template.GetScriptingLanguage()),
            };
        }

        /// <summary>
        /// Compares the text against the names of seven FormulaType values using ordinal,
        /// case-sensitive equality. Text that matches none of them gives null instead of an error.
        /// </summary>
        private PowerFxResultType? DeserializeResultType_PowerFx(string resultTypeString)
        {
            Microsoft.PowerFx.Types.FormulaType? formulaType;
            if (resultTypeString.Equals(Microsoft.PowerFx.Types.FormulaType.Number.GetName())) formulaType = Microsoft.PowerFx.Types.FormulaType.Number;
            else if (resultTypeString.Equals(Microsoft.PowerFx.Types.FormulaType.Decimal.GetName())) formulaType = Microsoft.PowerFx.Types.FormulaType.Decimal;
            else if (resultTypeString.Equals(Microsoft.PowerFx.Types.FormulaType.String.GetName())) formulaType = Microsoft.PowerFx.Types.FormulaType.String;
            else if (resultTypeString.Equals(Microsoft.PowerFx.Types.FormulaType.Boolean.GetName())) formulaType = Microsoft.PowerFx.Types.FormulaType.Boolean;
            else if (resultTypeString.Equals(Microsoft.PowerFx.Types.FormulaType.DateTime.GetName())) formulaType = Microsoft.PowerFx.Types.FormulaType.DateTime;
            else if (resultTypeString.Equals(Microsoft.PowerFx.Types.FormulaType.Time.GetName())) formulaType = Microsoft.PowerFx.Types.FormulaType.Time;
            else if (resultTypeString.Equals(Microsoft.PowerFx.Types.FormulaType.Blob.GetName())) formulaType = Microsoft.PowerFx.Types.FormulaType.Blob;
            else formulaType = null;

            return formulaType != null ? PowerFxResultType.Get(formulaType) : null;
        }

        /// <summary>
        /// The text is resolved with Type.GetType, so it must be an assembly-qualified name unless
        /// the type is in the core library or this assembly. An unresolved name throws.
        /// </summary>
        private XPathResultType2 DeserializeResultType_XPath(string resultTypeString)
        {
            return XPathResultType2.Of(Type.GetType(resultTypeString) ?? throw new Exception(Strings.ReportTemplateDeserializer_CantGetDotNetType + resultTypeString + Strings.ReportTemplateDeserializer_DotNetTypeInvalid));
        }

        /// <summary>
        /// The package element is required. Only its first child element is read, and any further
        /// children are ignored. An empty package element throws.
        /// </summary>
        private DataSourcePackage DeserializeDataSourcePackage(XElement templateXElement)
        {
            XElement dataSourcePackageXElement = templateXElement.GetElementOrThrow(SerializationV2Names.ModelDataNames.DataSourcePackage);
            XElement dataPackageXElement = dataSourcePackageXElement.Elements().FirstOrDefault() ?? throw new Exception(Strings.ReportTemplateDeserializer_DataSourcePackage_NotSpecifiedInTheTemplate);
            return DataSourcePackageReader2.Read(dataPackageXElement);
        }

        /// <summary>
        /// The UI settings element and its element appearance type are required. Each of the four
        /// task panes is optional and keeps whatever default UISettings gives it when absent.
        /// </summary>
        private UISettings DeserializeUISettings(XElement templateXElement)
        {
            XElement projectHistoryXElement = templateXElement.GetElementOrThrow(SerializationV2Names.ModelDataNames.ui.UISettings);

            var result = new UISettings();
            result.ElementAppearanceType = projectHistoryXElement.GetAttributeEnumOrThrow<ElementAppearanceType, ElementAppearanceType2>(SerializationV2Names.ModelDataNames.ui._ElementAppearanceType);

            DeserializeTaskPaneSettings(result, projectHistoryXElement, SerializationV2Names.ModelDataNames.ui.ElementsPane);
            DeserializeTaskPaneSettings(result, projectHistoryXElement, SerializationV2Names.ModelDataNames.ui.DataSourcesPane);
            DeserializeTaskPaneSettings(result, projectHistoryXElement, SerializationV2Names.ModelDataNames.ui.QuickBuilderPane);
            DeserializeTaskPaneSettings(result, projectHistoryXElement, SerializationV2Names.ModelDataNames.ui.LivePreviewPane);

            return result;
        }

        /// <summary>
        /// A missing pane element leaves the settings untouched. Missing attributes default to
        /// docking on the right, width 300, height 100 and closed.
        /// </summary>
        private void DeserializeTaskPaneSettings(UISettings uiSettings, XElement uiSettingsXElement, XName taskPaneSettingsXName)
        {
            if (!uiSettingsXElement.TryGetElement(taskPaneSettingsXName, out XElement taskPaneSettingsXElement))
            {
                return;
            }

            TaskPaneDockPosition taskPaneDockPosition = taskPaneSettingsXElement.GetAttributeEnum<TaskPaneDockPosition, TaskPaneDockPosition2>(SerializationV2Names.ModelDataNames.ui._DockPosition) ?? TaskPaneDockPosition.Right;
            int taskPaneSettingsWidth = taskPaneSettingsXElement.GetAttributeInteger(SerializationV2Names.ModelDataNames.ui._Width) ?? 300;
            int taskPaneSettingsHeight = taskPaneSettingsXElement.GetAttributeInteger(SerializationV2Names.ModelDataNames.ui._Height) ?? 100;
            bool taskPaneSettingsIsOpen = taskPaneSettingsXElement.GetAttributeBoolean(SerializationV2Names.ModelDataNames.ui._IsVisible) ?? false;

            TaskPaneSettings taskPaneSettings = new TaskPaneSettings()
            {
                DockPosition = taskPaneDockPosition,
                Width = taskPaneSettingsWidth,
                Height = taskPaneSettingsHeight,
                IsOpen = taskPaneSettingsIsOpen
            };

            // The target property is chosen from the pane element's own name, which is the name
            // that was looked up.
            if (taskPaneSettingsXElement.Name == SerializationV2Names.ModelDataNames.ui.ElementsPane)
            {
                uiSettings.ElementsTaskPaneSettings = taskPaneSettings;
            }
            else if (taskPaneSettingsXElement.Name == SerializationV2Names.ModelDataNames.ui.DataSourcesPane)
            {
                uiSettings.DataSourcesTaskPaneSettings = taskPaneSettings;
            }
            else if (taskPaneSettingsXElement.Name == SerializationV2Names.ModelDataNames.ui.QuickBuilderPane)
            {
                uiSettings.QuickBuilderTaskPaneSettings = taskPaneSettings;
            }
            else if (taskPaneSettingsXElement.Name == SerializationV2Names.ModelDataNames.ui.LivePreviewPane)
            {
                uiSettings.LivePreviewTaskPaneSettings = taskPaneSettings;
            }
        }

        /// <summary>
        /// For each package data source, in package order, it finds the document data source with
        /// the exact same name, or throws. A schema, when present, becomes the model's value type.
        /// It also attaches the icon colour and the primary flag.
        /// </summary>
        private void ApplyDataSourcePackage()
        {
            // The colour index counts every package data source, including those with an explicit
            // colour. The third source without an IconColor therefore still uses index 2.
            int colorIndex = default;
            foreach (Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSource dataSource in _result.Template.GetDataPackage().DataSources)
            {
                // Equals here is ordinal and case-sensitive, and the first match wins.
                DataSourceModel documentDataSource = _result.Template.GetDocumentDataSources().FirstOrDefault(a => a.GetName().Equals(dataSource.Name))
                    ?? throw new Exception(Strings.TemplateModelData_DataSourceNotFound + dataSource.Name + Strings.TemplateModelData_SomethingWentWrongWhileParsingTheModelData);

                IDataSourceSchema? dataSourceSchema = dataSource.Schema;
                // No schema leaves the model's value type unchanged. A schema type other than HDM
                // or XML throws.
                DataSourceBase? objectValueType = dataSourceSchema switch
                {
                    null => null,
                    HdmDataSourceSchema hdmDataSourceSchema => new HdmDataSourceSchemaDataObject(hdmDataSourceSchema.RootValueType),
                    XmlDataSourceSchema xmlDataSourceSchema => new XmlSchemaSource(xmlDataSourceSchema.XmlSchemaSet),
                    _ => throw new Exception(string.Format(Strings.ReportTemplateDeserializer_DataSourceSchema_Invalid, dataSource.Schema.GetType()))
                };
                if (objectValueType != null)
                {
                    documentDataSource.ValueType = objectValueType;
                }

                Toolkit.Documents.Color color = dataSource.IconColor.HasValue ? DataSourceIconColorProvider.GetColorFromDataSourceIconColor(dataSource.IconColor.Value) : DataSourceIconColorProvider.GetColorByIndex(colorIndex);
                documentDataSource.SetAttachedPropertyValue(AttachedProperties.IconColor, color);
                documentDataSource.SetAttachedPropertyValue(AttachedProperties.IsPrimary, dataSource.IsPrimary);
                colorIndex++;
            }
        }

        #region Error and Warning handling

        /// <summary>
        /// Records an error diagnostic on the shared result instead of throwing, so the caller sees
        /// it only after Deserialize returns.
        /// </summary>
        private void ReportError(string message)
        {
            _result.Diagnostics.Add(Diagnostic.CreateError(message));
        }

        #endregion

        #endregion
    }

    #endregion
}
