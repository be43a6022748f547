/*
 * Rebuilds a report template from a V1 project-data XML document and gathers the template and
 * error diagnostics in one result object held in a field. Deserialize reads the header and checks
 * the minimum version, then builds a data source package from languages, labels and report
 * properties. A subclass creates the template from these and the UI settings, and each data source
 * is added both to the model and to the package. Flat element records linked by id references are
 * then rebuilt into a tree inside one body story. Subclasses supply template creation, the body
 * story identifier, attached properties, visual format override targets and an optional id
 * rewrite.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.DataObjects;
using Cyledex.Toolkit.Reporting.Model.DataSources.DotNetObject.SchemaDescription;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using Cyledex.Xml;
using ScriptingLanguage = Cyledex.Toolkit.Reporting.Model.ScriptingLanguage;
using XmlDataSourceSchema = Cyledex.Toolkit.Reporting.Data.DataSourcePackage.XmlDataSourceSchema;
using Element = Cyledex.Toolkit.Reporting.Model.DataObjects.Element;

namespace Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Serialization.V1
{
    /// <summary>
    /// _result is replaced at the start of every Deserialize call and read by the helpers, so an
    /// instance serves one deserialization at a time. Helpers that read _result.Template, such as
    /// data source and result type reading, must run after CreateTemplate has assigned it.
    /// </summary>
    internal abstract class ModelDataDeserializer : IModelDataDeserializer
    {
        /// <summary>
        /// Holds the output of the current call: format tag, revision id, template and diagnostics.
        /// ReportError appends to its diagnostics, so non-fatal problems are collected while fatal
        /// ones throw.
        /// </summary>
        private ModelDataDeserializationResult _result;
        
        /// <summary>
        /// When loadHeaderOnly is true, only the header is read and the result carries the revision
        /// id and any diagnostics but no template. Malformed content outside the checked cases
        /// surfaces as exceptions rather than diagnostics.
        /// </summary>
        public ModelDataDeserializationResult Deserialize(XDocument modelDataXDocument, bool loadHeaderOnly)
        {
            // Setup:
            _result = new ModelDataDeserializationResult(ModelDataFormat.V1);

            // Resolve compatibility:
            XElement projectDataXElement = modelDataXDocument.Element(TemplateXmlNames.ProjectDataNames.projectData);
            // A missing root element is the one structural problem that ends the call early with a
            // diagnostic instead of an exception; the returned result then has no template.
            if (projectDataXElement == null)
            {
                ReportError(string.Format(Strings.TestData_Deserialization_ProjectDataElementRequiredSynthax, TemplateXmlNames.ProjectDataNames.projectData));
                // Nothing else is read, so even the revision id stays unset in this case.
                return _result;
            }

            // Deserialize document info and metrics:
            DeserializeHeader(projectDataXElement, 
                out ProductType productType,
                out Version modifiedProductVersion, 
                out Version minimumProductVersion, 
                out bool legacyCompatibilityMode, 
                out string revisionId, 
                out ScriptingLanguage scriptingLanguage);
            
            // The running toolkit assembly's version is the yardstick for the minimum version the
            // file asks for.
            Version storyProcessorToolkitVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version ?? throw new Exception("Failed to load version of calling assembly " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".");
            if (minimumProductVersion > new Version(storyProcessorToolkitVersion.Major, storyProcessorToolkitVersion.Minor))
            {
                // The mismatch is recorded but not fatal: deserialization continues, and the
                // caller decides from the diagnostics.
                ReportError(string.Format(Strings.Deserializer_ErrorInvalidProcessorVersion, storyProcessorToolkitVersion) + string.Format(Strings.Deserializer_ErrorVersionsNotMatching, minimumProductVersion));
            }

            // Set before the header-only exit, so both modes report the revision id.
            _result.RevisionId = revisionId;

            // Header-only mode still runs the scripting language detection inside
            // DeserializeHeader. A file lacking both the scripting language attribute and a usable
            // first data source therefore throws even here.
            if (loadHeaderOnly)
            {
                // The template stays null on this path.
                return _result;
            }

            // Load the Data Source Package
            DataSourcePackage dataSourcePackageDsp = new DataSourcePackage(false);

            // The package element is optional. Without it, the empty package built above reaches
            // CreateTemplate with no languages, labels or application properties.
            XElement dataSourcePackageXElement = projectDataXElement.Element(TemplateXmlNames.DynamicsAxTemplateNames.dataSourcePackage);
            if (dataSourcePackageXElement != null)
            {
                // The package's own scripting language is set to XPath whenever the package
                // element is present, independent of the scripting language read from the header.
                dataSourcePackageDsp.ScriptingLanguage = Cyledex.Toolkit.Reporting.Data.DataSourcePackage.ScriptingLanguage.XPath;

                // Report info, languages and labels only fill the package and do not touch the
                // template, so they can run before CreateTemplate.
                DeserializeReportInfo(dataSourcePackageXElement, dataSourcePackageDsp);
                
                XElement languagesXElement = dataSourcePackageXElement.Element(TemplateXmlNames.DynamicsAxTemplateNames.languages);
                if (languagesXElement != null)
                {
                    // Languages are optional; without them the package keeps its preview cultures
                    // and culture as constructed.
                    DeserializeLanguages(languagesXElement, dataSourcePackageDsp);
                }

                XElement labelsXElement = dataSourcePackageXElement.Element(TemplateXmlNames.DynamicsAxTemplateNames.labels);
                if (labelsXElement != null)
                {
                    // Labels are optional; individual bad labels are skipped with a diagnostic
                    // rather than aborting.
                    DeserializeLabels(labelsXElement, dataSourcePackageDsp);
                }
            }

            // Load the config info needed to construct the template itself
            var uiSettingsXElement = projectDataXElement.Element(TemplateXmlNames.UI_UISettings) ?? throw new Exception(String.Format(Strings.Deserializer_ErrorRootNodeShouldHaveChildNode, TemplateXmlNames.UI_UISettings));
            // The UI settings element is mandatory: the line above throws when it is missing,
            // unlike the optional package element.
            Cyledex.Toolkit.Reporting.TemplateManagement.UISettings uisettings = DeserializeUISettings(uiSettingsXElement);

            // Reconstruct the template
            _result.Template = CreateTemplate(revisionId, legacyCompatibilityMode, scriptingLanguage, productType, modifiedProductVersion, minimumProductVersion, dataSourcePackageDsp, uisettings);

            // Reconstruct the data sources
            List<DataSourceModel> dataSources = new List<DataSourceModel>();
            // Records each model's section type so AddDataSourcesToResult can pick sources by
            // section. Keys are the models created in this loop, so they cannot collide.
            Dictionary<DataSourceModel, DataSectionType> dataSourceToDataSectionTypeMappings = new Dictionary<DataSourceModel, DataSectionType>();
            // Zero-based position among all data source elements, used as the icon color index for
            // non-Ax products.
            int index = 0;
            // This loop must come after CreateTemplate, because DeserializeDataSource checks the
            // template's product type and reconstruction adds to the template's data package.
            foreach (XElement dataSourceXElement in projectDataXElement.Elements(TemplateXmlNames.DS_DataSources).Elements(TemplateXmlNames.DS_DataSource))
            {
                (DataSourceModel dataSource, IDataSourceData dataSourceDataDSP, DataSectionType dataSectionType, int dataSourceIconColorIndex) = DeserializeDataSource(dataSourceXElement, index);

                // Every data source goes into this list and into the package below, including
                // those that AddDataSourcesToResult later leaves out of the document list.
                dataSources.Add(dataSource);
                dataSourceToDataSectionTypeMappings.Add(dataSource, dataSectionType);

                // Mirrors the model data source as a package data source with matching name,
                // section, schema, preview data and icon color.
                ReconstructDataSourcePackageDataSource(dataSource, dataSourceDataDSP, dataSectionType, dataSourceIconColorIndex);
                index++;
            }

            // Add to Result
            AddDataSourcesToResult(dataSources, dataSourceToDataSectionTypeMappings);

            // Deserialize the project data elements 
            DeserializeElements(projectDataXElement);
            // Called only after the data sources and the full element tree are attached to the
            // template.
            _result.Template.ResolveBindingAmbiguities();

            // Diagnostics may hold a version mismatch or skipped labels even when a template is
            // returned.
            return _result;
        }
        
        /// <summary>
        /// Chooses which model data sources become document data sources. For the Ax product, only
        /// one source per section is kept, in the fixed order Parameters, Main, General, whatever
        /// the file order. Other products keep every source in file order.
        /// </summary>
        private void AddDataSourcesToResult(List<DataSourceModel> dataSources, Dictionary<DataSourceModel, DataSectionType> dataSourceToDataSectionTypeMappings)
        {
            // Example: Ax sources stored as Main, General, Parameters end up ordered Parameters,
            // Main, General. A second Main source is left out of the document list, though it
            // stays in the package.
            if (_result.Template.ProductType == ProductType.CyledexAx)
            {
                DataSourceModel dataSource;

                // FirstOrDefault over key/value pairs yields a default pair with a null Key when
                // no section matches, which the null check below catches.
                KeyValuePair<DataSourceModel, DataSectionType> pair = dataSourceToDataSectionTypeMappings.FirstOrDefault(kvp => kvp.Value == DataSectionType.Parameters);
                dataSource = pair.Key;
                if (dataSource != null)
                {
                    _result.Template.GetDocumentDataSources().Add(dataSource);
                }

                pair = dataSourceToDataSectionTypeMappings.FirstOrDefault(kvp => kvp.Value == DataSectionType.Main);
                dataSource = pair.Key;
                if (dataSource != null)
                {
                    _result.Template.GetDocumentDataSources().Add(dataSource);
                }

                pair = dataSourceToDataSectionTypeMappings.FirstOrDefault(kvp => kvp.Value == DataSectionType.General);
                dataSource = pair.Key;
                if (dataSource != null)
                {
                    _result.Template.GetDocumentDataSources().Add(dataSource);
                }
            }
            else
            {
                // dataSources keeps file order, so document data sources follow it here.
                foreach (DataSourceModel dataSource in dataSources)
                {
                    _result.Template.GetDocumentDataSources().Add(dataSource);
                }
            }
        }

        /// <summary>
        /// Reads header attributes with defaults for older files and derives the scripting
        /// language. Only malformed versions, an unknown scripting language or an undeterminable
        /// fallback format throw.
        /// </summary>
        private void DeserializeHeader(XElement projectDataXElement, out ProductType productType, out Version modifiedProductVersion, out Version minimumProductVersion, out bool legacyCompatibilityMode, out string revisionId, out ScriptingLanguage scriptingLanguage)
        {
            // A missing product attribute falls back to the enum's default value, which later
            // decides between the Ax and the general paths.
            productType = projectDataXElement.GetAttributeEnum<ProductType>(TemplateXmlNames._ProductId) ?? default(ProductType);
            // Files without a modified version are treated as 1.3, which is below 7.0 and so
            // forces legacy mode. Version.Parse throws on a malformed string.
            modifiedProductVersion = projectDataXElement.GetAttributeString(TemplateXmlNames._ModifiedProductVersion) is string modifiedProductVersionString ? Version.Parse(modifiedProductVersionString) : new Version(1, 3);
            // When the attribute is absent, the version check in Deserialize compares against this
            // default of 7.0.
            minimumProductVersion = projectDataXElement.GetAttributeString(TemplateXmlNames._MinProductVersion) is string minimumProductVersionString ? Version.Parse(minimumProductVersionString) : new Version(7, 0);
            // Example: a file modified with 6.5 is always legacy. One modified with 7.1 is legacy
            // only if it carries the legacy compatibility attribute.
            if(modifiedProductVersion < new Version(7, 0))
            {
                legacyCompatibilityMode = true;
            }
            else
            {
                // Only the attribute's presence counts; its value is not read, so even an empty
                // value turns legacy mode on.
                legacyCompatibilityMode = (projectDataXElement.GetAttributeString(TemplateXmlNames._LegacyCompatibilityProductVersion) != null);
            }
            // May be null when the attribute is absent; it is passed on unchanged.
            revisionId = projectDataXElement.GetAttributeString(TemplateXmlNames._RevisionId);
            // An explicit scripting language attribute takes precedence over detection from data
            // sources.
            if (projectDataXElement.GetAttributeString(TemplateXmlNames._ScriptingLanguage) is string scriptingLanguageString)
            {
                scriptingLanguage = GetScriptingLanguageFromString(scriptingLanguageString);
            }
            else
            {
                // The file is saved before the introduction of the scripting language attribute, fallback to figuring out the scripting language from the data format
                var schemaFormat = (projectDataXElement.Elements(TemplateXmlNames.DS_DataSources).Elements(TemplateXmlNames.DS_DataSource).FirstOrDefault() ?? throw new Exception(Strings.Deserializer_Error_NoDataSourceToDetermineScriptingLanguage)).GetAttributeString(TemplateXmlNames._DS_DataSource_SchemaFormat) ?? string.Empty;
                // The expression above throws when there is no data source, and only the first
                // data source is consulted. A first data source without a format attribute gives
                // an empty string, which GetDataFormatFromString rejects with an exception.
                var dataFormat = GetDataFormatFromString(schemaFormat);
                // Json data implies PowerFx and Xml data implies XPath.
                scriptingLanguage = dataFormat switch
                {
                    DataFormat.Json => ScriptingLanguage.PowerFx,
                    DataFormat.Xml => ScriptingLanguage.XPath,
                    _ => throw new InvalidValueException<DataFormat>(dataFormat),
                };
            }
        }

        /// <summary>
        /// Builds one model data source from its XML. Alongside it, returns the pieces the package
        /// copy needs: preview data, section type and icon color index. _result.Template must
        /// already be set, because the product type decides how section and color are chosen.
        /// </summary>
        private (DataSourceModel DataSource, IDataSourceData DataSourceDataDSP, DataSectionType DataSectionType, int DataSourceIconColorIndex) DeserializeDataSource(XElement dataSourceXElement, int dataSourceIndex)
        {
            // A missing IsDefault attribute counts as false.
            bool isDefault = dataSourceXElement.GetAttributeBoolean(TemplateXmlNames._DS_DataSource_IsDefault) ?? false;
            string name = dataSourceXElement.GetAttributeString(TemplateXmlNames._DS_DataSource_Name) ?? string.Empty;
            // Only an unnamed default source gets the localized primary name; an unnamed
            // non-default source keeps the empty name.
            if (string.IsNullOrEmpty(name) && isDefault)
                name = Reporting.Resources.Strings.Model_PrimaryDataSource_Name;

            DataSourceModel dataSource = new DataSourceModel(name);

            // Primary status comes from exact, case-sensitive equality with the main section name,
            // not from the IsDefault flag.
            bool isPrimary = name.Equals(Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourceInfo.MainSectionName);
            dataSource.SetAttachedPropertyValue(AttachedProperties.IsPrimary, isPrimary);

            // The format attribute is needed in practice: an absent one becomes an empty string,
            // and GetDataFormatFromString throws on it.
            string format = dataSourceXElement.GetAttributeString(TemplateXmlNames._DS_DataSource_SchemaFormat) ?? string.Empty;
            DataFormat dataFormat = GetDataFormatFromString(format);

            // Without a schema element, ValueType is not assigned here.
            XElement dataSourceSchemaXElement = dataSourceXElement.Element(TemplateXmlNames.DS_Schema);
            if (dataSourceSchemaXElement != null)
            {
                // A missing schema id gets a fresh GUID in the hyphenated "D" form, so that id
                // differs on every load.
                string schemaId = dataSourceSchemaXElement.GetAttributeString(TemplateXmlNames._DS_Schema_Id) ?? Guid.NewGuid().ToString("D");
                // This reader supports only XML schemas; a JSON-format source with a schema
                // element throws.
                dataSource.ValueType = dataFormat switch
                {
                    DataFormat.None => null,
                    DataFormat.Json => throw new Exception(Strings.Deserializer_Error_JSONDataSourcePackageFormatNotSupportedHere),
                    DataFormat.Xml => DeserializeDataSourceSchema_Xml(dataSourceSchemaXElement, schemaId),
                    _ => throw new InvalidValueException<DataFormat>(dataFormat)
                };
            }

            // Stays None for non-Ax products, which later gives the package source a null section
            // name.
            DataSectionType dataSectionType = DataSectionType.None;
            int dataSourceIconColorIndex;
            // The Ax product requires each data source to declare its section type, and that type
            // fixes its icon color.
            if (_result.Template.ProductType == ProductType.CyledexAx)
            {
                // A missing or unparsable attribute is first recorded as a diagnostic. The switch
                // below then throws for any value other than Parameters, Main or General.
                if (!dataSourceXElement.TryGetAttributeEnum(TemplateXmlNames.DynamicsAxTemplateNames._dataSectionType, out dataSectionType))
                {
                    ReportError(string.Format(Strings.Deserializer_Error_DataSectionTypeAttributeMissing, name, TemplateXmlNames.DynamicsAxTemplateNames._dataSectionType));
                }

                // Fixed colors per section: Main 0, Parameters 1, General 2, so Ax icon colors do
                // not depend on file order.
                dataSourceIconColorIndex = dataSectionType switch
                {
                    DataSectionType.Parameters => 1,
                    DataSectionType.Main => 0,
                    DataSectionType.General => 2,
                    _ => throw new InvalidValueException<DataSectionType>(dataSectionType),
                };
            }
            else
            {
                // Example: the third data source in the file gets color index 2.
                dataSourceIconColorIndex = dataSourceIndex;
            }
            // The same index is converted again by a different provider method for the package
            // copy, so model and package colors both derive from one index.
            Color iconColor = DataSourceIconColorProvider.GetColorByIndex(dataSourceIconColorIndex);
            dataSource.SetAttachedPropertyValue(AttachedProperties.IconColor, iconColor);
            
            IDataSourceData dataSourceDataDSP = null;
            // Preview data is optional; without it the package source gets null data.
            XElement previewDataXElement = dataSourceXElement.Element(TemplateXmlNames.DS_PreviewData);

            if (previewDataXElement != null)
            {
                // Only XML preview data is read, and preview data on a JSON source throws.
                // DeserializeDataSourcePreviewData_Xml may itself return null when its sample
                // element is missing.
                var previewData = dataFormat switch
                {
                    DataFormat.Xml => DeserializeDataSourcePreviewData_Xml(previewDataXElement),
                    _ => throw new InvalidValueException<DataFormat>(dataFormat)
                };
                dataSourceDataDSP = previewData;
            }
            return (dataSource, dataSourceDataDSP, dataSectionType, dataSourceIconColorIndex);
        }

        /// <summary>
        /// Creates the package-side counterpart of a model data source and adds it to the
        /// template's data package, so it must run after CreateTemplate.
        /// </summary>
        private void ReconstructDataSourcePackageDataSource(DataSourceModel dataSource, IDataSourceData dataSourceDataDSP, DataSectionType? dataSectionType, int dataSourceIconColorIndex)
        {
            // Maps the section type to the package's section name; None, null or any other value
            // yields null.
            string sectionName = dataSectionType switch
            {
                DataSectionType.Parameters => Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourceInfo.ParametersSectionName,
                DataSectionType.Main => Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourceInfo.MainSectionName,
                DataSectionType.General => Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourceInfo.GeneralSectionName,
                _ => null
            };
            
            // Converts the model schema into a package schema built from the compiled
            // XmlSchemaSet. A null ValueType gives no schema, and any non-XML schema type throws.
            var dataSourceSchemaDSP = dataSource.ValueType switch
            {
                null => null,
                XmlSchemaSource xmlSchemaSource => XmlDataSourceSchema.From(xmlSchemaSource.GetSchemaSet()),
                _ => throw new Exception(string.Format(Strings.Deserializer_Error_UnexpectedDataSourceDescriptionData, dataSource.ValueType.GetType()))
            };
            
            // The last argument marks only the Main section's source. For non-Ax products the
            // section type is None, so no source is marked.
            Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSource dataSourcePackageDS = new Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSource(dataSource.GetName(), sectionName, dataSourceSchemaDSP, dataSourceDataDSP, DataSourceIconColorProvider.GetDataSourceIconColorFromIndex(dataSourceIconColorIndex), dataSectionType == DataSectionType.Main);
            _result.Template.GetDataPackage().DataSources.Add(dataSourcePackageDS);
        }

        /// <summary>
        /// Pairs the compiled schema set with the schema id, whether it was read from the file or
        /// generated.
        /// </summary>
        private XmlSchemaSource DeserializeDataSourceSchema_Xml(XElement schemaXElement, string id)
        {
            var xmlSchemaSet = DeserializeDataSourceSchema_DeserializeXsd(schemaXElement);
            return new XmlSchemaSource(id, xmlSchemaSet);
        }
        /// <summary>
        /// Writes the XSD documents embedded in the schema element into memory streams and lets
        /// XmlSchemaLoader compile them into one set.
        /// </summary>
        private System.Xml.Schema.XmlSchemaSet DeserializeDataSourceSchema_DeserializeXsd(XElement schemaXElement)
        {
            // Load main (source) .xsd
            var mainXsdMemoryStream = new MemoryStream();
            {
                // Each XSD gets its own in-memory stream, so the loader can read it as a
                // standalone document.
                var xmlWriter = XmlWriter.Create(mainXsdMemoryStream);
                // Only the first XSD list element is searched for the main XSD, and its absence
                // throws.
                XElement mainXsdXElement = schemaXElement.Element(TemplateXmlNames.DS_XmlSchema_XsdList)?.Element(TemplateXmlNames.DS_XmlSchema_MainXsd)
                                           ?? throw new Exception(string.Format(Strings.Deserializer_Error_DataSourceSchemaMissingXsdElements, TemplateXmlNames.DS_XmlSchema_XsdList, TemplateXmlNames.DS_XmlSchema_MainXsd));
                // WriteContentTo writes the child nodes, not the wrapper element itself, so the
                // stream holds the schema document stored inside.
                mainXsdXElement.WriteContentTo(xmlWriter);
                // Flush pushes the writer's buffered output into the stream; without it the stream
                // may be incomplete.
                xmlWriter.Flush();
                // Rewinds to the start; otherwise the loader would begin reading at the end and
                // see nothing.
                mainXsdMemoryStream.Position = 0;
            }

            // Load any referenced .xsd (includes and imports)
            var referencedXsdXElements = schemaXElement.Elements(TemplateXmlNames.DS_XmlSchema_XsdList).Elements(TemplateXmlNames.DS_XmlSchema_ReferencedXsd).ToArray();
            // Unlike the main XSD, referenced XSDs are collected from every XSD list element. If
            // there are none, the array is empty and the loader gets no extra streams.
            var referencedXsdMemoryStreams = new MemoryStream[referencedXsdXElements.Length];
            for (int i = 0; i < referencedXsdXElements.Length; i++)
            {
                referencedXsdMemoryStreams[i] = new MemoryStream();
                var xmlWriter = XmlWriter.Create(referencedXsdMemoryStreams[i]);
                // The same write, flush and rewind steps as for the main XSD.
                referencedXsdXElements[i].WriteContentTo(xmlWriter);
                xmlWriter.Flush();
                referencedXsdMemoryStreams[i].Position = 0;
            }

            // Now compile an XmlSchemaSet from it all
            return XmlSchemaLoader.Load(mainXsdMemoryStream, referencedXsdMemoryStreams);
        }

        /// <summary>
        /// Returns null when there is no sample XML element, and throws when the sample element
        /// exists but has no child element.
        /// </summary>
        private XmlDataSourceData DeserializeDataSourcePreviewData_Xml(XElement previewDataXElement)
        {
            XElement sampleXmlXElement = previewDataXElement.Element(TemplateXmlNames.DS_PreviewData_SampleXml);
            if (sampleXmlXElement == null)
            {
                // No preview data
                return null;
            }

            // The first child of the sample XML element is the root of the preview data
            XElement previewDataRootXElement = sampleXmlXElement.Elements().FirstOrDefault();
            // FirstOrDefault above ignores any further sibling elements; an empty sample element
            // counts as an error rather than absent data.
            if (previewDataRootXElement == null)
            {
                throw new Exception(Strings.Deserializer_Error_MissingSampleXmlRootNode);
            }

            return XmlDataSourceData.From(previewDataRootXElement);
        }
    
        /// <summary>
        /// Rebuilds one .NET type descriptor from its XML. Required attributes throw when absent,
        /// while namespace and assembly names are optional. Each member element becomes a member
        /// definition tied to the same type manager. The collection item type and member types are
        /// stored as integers and passed on unchanged.
        /// </summary>
        private DataTypeDescriptor DeserializeDataSourceSchema_DotNetObject_Type(XElement typeXElement, NetTypeManager typeManager)
        {
            // 1. Load type attributes
            int typeId = typeXElement.GetAttributeIntegerOrThrow(TemplateXmlNames._DS_DnoSchema_Type_Id);
            TypeKind kind = typeXElement.GetAttributeEnumOrThrow<TypeKind>(TemplateXmlNames._DS_DnoSchema_Type_Kind);
            string name = typeXElement.GetAttributeStringOrThrow(TemplateXmlNames._DS_DnoSchema_Type_Name);
            string fullName = typeXElement.GetAttributeStringOrThrow(TemplateXmlNames._DS_DnoSchema_Type_FullName);
            string @namespace = typeXElement.GetAttributeString(TemplateXmlNames._DS_DnoSchema_Type_Namespace);
            string assemblyName = typeXElement.GetAttributeString(TemplateXmlNames._DS_DnoSchema_Type_AssemblyName);
            string assemblyFullName = typeXElement.GetAttributeString(TemplateXmlNames._DS_DnoSchema_Type_AssemblyFullName);
            bool isSimpleType =typeXElement.GetAttributeBooleanOrThrow(TemplateXmlNames._DS_DnoSchema_Type_IsSimpleType);
            bool isCollection =typeXElement.GetAttributeBooleanOrThrow(TemplateXmlNames._DS_DnoSchema_Type_IsCollection);
            int collectionItemType = typeXElement.GetAttributeIntegerOrThrow(TemplateXmlNames._DS_DnoSchema_Type_CollectionItemType);

            // 2. Deserialize Type Members
            var members = new List<DotNetObjectSchemaMember>();
            // The members container is required even for a type without members; an empty
            // container yields an empty member list.
            XElement membersXElement = typeXElement.Element(TemplateXmlNames.DS_DnoSchema_Members);
            if (membersXElement == null)
            {
                throw new Exception(Strings.Deserializer_Error_DataSourceSchemaMissing_DnoSchema_Type_MembersXElement);
            }
            foreach(XElement memberXElement in membersXElement.Elements(TemplateXmlNames.DS_DnoSchema_Member))
            {
                DotNetObjectSchemaMember member = DeserializeDataSourceSchema_DotNetObject_TypeMembers(memberXElement, typeManager);
                members.Add(member);
            }

            // 3. Create the type descriptor
            return DataTypeDescriptor.ConstructPreParsedNetTypeDefinition(typeManager, typeId, kind, name, fullName, @namespace, assemblyName, assemblyFullName, isSimpleType, isCollection, collectionItemType, members);
        }
        /// <summary>
        /// All three member attributes are required and throw when missing.
        /// </summary>
        private DotNetObjectSchemaMember DeserializeDataSourceSchema_DotNetObject_TypeMembers(XElement memberXElement, NetTypeManager typeManager)
        {
            string name = memberXElement.GetAttributeStringOrThrow(TemplateXmlNames._DS_DnoSchema_Member_Name);
            int type = memberXElement.GetAttributeIntegerOrThrow(TemplateXmlNames._DS_DnoSchema_Member_Type);
            MemberKind kind = memberXElement.GetAttributeEnumOrThrow <MemberKind>(TemplateXmlNames._DS_DnoSchema_Member_Kind);

            return DotNetObjectSchemaMember.ConstructPreParsedNetTypeMemberDefinition(typeManager, name, type, kind);
        }

        /// <summary>
        /// Rebuilds the element tree. Elements are stored flat, with child references by id, so a
        /// first pass indexes them. Each element that is no one's child then becomes a top-level
        /// element of a new body story and is built recursively.
        /// </summary>
        private void DeserializeElements(XElement projectDataXElement)
        {
            IEnumerable<XElement> modelObjectXElements = projectDataXElement.Elements(TemplateXmlNames.ELM_Elements).Elements(TemplateXmlNames.ELM_Element);

            // Prepare caches for QOL purposes
            var elementIdToElementXElementMappings = new Dictionary<string, XElement>();
            // Maps each child id to its single parent; an element listed as a child anywhere is
            // never treated as top-level.
            var elementIdToParentElementIdMappings = new Dictionary<string, string>();
            // Only elements with at least one child reference get an entry, since each list is
            // created lazily on the first child.
            var elementIdToChildElementIdsMappings = new Dictionary<string, List<string>>();

            // Prepare caches:
            foreach (XElement elementXElement in modelObjectXElements)
            {
                // A missing id throws, and a duplicate id makes Dictionary.Add throw
                // ArgumentException.
                string elementId = elementXElement.GetAttributeStringOrThrow(TemplateXmlNames._ELM_Element_Id);
                elementIdToElementXElementMappings.Add(elementId, elementXElement);

                List<string> childElementIds = null;
                foreach (XElement childElementXElement in elementXElement.Elements(TemplateXmlNames.ELM_ChildElements).Elements(TemplateXmlNames.ELM_ElementRef))
                {
                    string childElementId = childElementXElement.GetAttributeStringOrThrow(TemplateXmlNames._ELM_ElementRef_Id);

                    if (childElementIds == null)
                    {
                        childElementIds = new List<string>();
                    }
                    childElementIds.Add(childElementId);

                    // A child referenced by two parents, or twice by one parent, makes this Add
                    // throw, so each element has at most one parent.
                    elementIdToParentElementIdMappings.Add(childElementId, elementId);
                }

                if (childElementIds != null)
                {
                    elementIdToChildElementIdsMappings.Add(elementId, childElementIds);
                }
            }
            
            {
                // The subclass decides which story this is; all top-level elements go into this
                // single story.
                StoryDataObject bodyStory = new StoryDataObject(GetBodyStoryIdentifier());
                _result.Template.GetStories().Add(bodyStory);

                // For each top level element (children are reconstructed by the recursive process):
                foreach (KeyValuePair<string, XElement> kvp in elementIdToElementXElementMappings)
                {
                    // Elements that only reference each other in a loop all have parents, so they
                    // are never attached. Because each element has at most one parent, no
                    // top-level element can reach such a loop.
                    if (elementIdToParentElementIdMappings.ContainsKey(kvp.Key) == false)
                    {
                        XElement elementXElement = kvp.Value;
                        Element element = DeserializeElements_CreateElement(elementXElement,
                            elementIdToElementXElementMappings,
                            elementIdToChildElementIdsMappings,
                            elementIdToParentElementIdMappings);
                        bodyStory.GetElements().Add(element);
                    }
                }
            }
        }
        /// <summary>
        /// Builds an element and then its children, depth first, in the order they are listed. The
        /// maps are keyed by the raw id attribute, not by an id rewritten in
        /// OnElementIdDeserialized.
        /// </summary>
        private Element DeserializeElements_CreateElement(XElement elementXElement,
            Dictionary<string, XElement> elementIdToElementXElementMappings,
            Dictionary<string, List<string>> elementIdToChildElementIdsMappings,
            Dictionary<string, string> elementIdToParentElementIdMappings)
        {
            // Create the current element:
            Element element = DeserializeElement(elementXElement);

            // If it has children, create them recursively, and add them to its child model objects.
            if (element is ChildCollectionHolder compositeBindableElement
                && elementIdToChildElementIdsMappings.TryGetValue(elementXElement.GetAttributeString(TemplateXmlNames._ELM_Element_Id), out List<string> childElementIds))
            {
                // Reached only for ChildCollectionHolder elements that have child references.
                // Child references on other element kinds are ignored, and those children are
                // never created, because having a parent keeps them off the top level.
                foreach (string childElementId in childElementIds)
                {
                    // A child id with no matching element record throws rather than being skipped.
                    if(!elementIdToElementXElementMappings.TryGetValue(childElementId, out XElement childElementXElement))
                    {
                        throw new Exception(Strings.Deserializer_Error_ChildModelObjectElementIdNotFound + childElementId + Strings.Deserializer_Error_AmongExistingModelObjectElements);
                    }
                    Element childElement = DeserializeElements_CreateElement(childElementXElement, 
                        elementIdToElementXElementMappings,
                        elementIdToChildElementIdsMappings,
                        elementIdToParentElementIdMappings);
                    compositeBindableElement.GetElements().Add(childElement);
                }
            }

            return element;
        }

        /// <summary>
        /// Maps the type attribute to an element class, creates the element with its id, fills the
        /// type-specific data, and then lets the subclass read attached properties.
        /// </summary>
        private Element DeserializeElement(XElement elementXElement)
        {
            // The id is required here too; the hook below may replace it before it is given to the
            // new element.
            string id = elementXElement.GetAttributeString(TemplateXmlNames._ELM_Element_Id) ?? throw new Exception(Strings.Deserializer_Error_ModelObjectElementMissingIdAttribute);
            OnElementIdDeserialized(ref id);
            // The type must be one of the known value strings, matched exactly and
            // case-sensitively.
            string elementType = elementXElement.GetAttributeString(TemplateXmlNames._ELM_Element_Type);
            if (string.IsNullOrEmpty(elementType))
                throw new Exception(Strings.Deserializer_Error_MissingModelObjectElementTypeAttribute);
            ElementType modelObjectType = elementType switch
            {
                TemplateXmlNames.Values.Field => ElementType.Field,
                TemplateXmlNames.Values.List => ElementType.List,
                TemplateXmlNames.Values.Group => ElementType.Group,
                TemplateXmlNames.Values.Image => ElementType.Image,
                TemplateXmlNames.Values.SubDocument => ElementType.SubDocument,
                TemplateXmlNames.Values.If => ElementType.If,
                TemplateXmlNames.Values.Chart => ElementType.Chart,
                TemplateXmlNames.Values.Hyperlink => ElementType.Hyperlink,
                TemplateXmlNames.Values.SummaryField => ElementType.SummaryField,
                TemplateXmlNames.Values.Barcode => ElementType.Barcode,
                TemplateXmlNames.Values.Label => ElementType.Label,
                TemplateXmlNames.Values.Var => ElementType.Var,
                TemplateXmlNames.Values.Context => ElementType.Context,
                null => throw new Exception(Strings.Deserializer_Error_MissingModelObjectElementTypeAttribute),
                _ => throw new Exception(Strings.Deserializer_Error_UnknownModelObjectElementTypeAttributeValue + elementType + Strings.Deserializer_Error_UnknownModelObjectElementTypeAttributeValueSuffix),
            };

            // Each enum value has its own class; the fallback arm throws for any enum value
            // without a case here.
            Element element = modelObjectType switch
            {
                ElementType.Field => new FieldElementModel(id),
                ElementType.List => new ListElementModel(id),
                ElementType.Group => new GroupRepeaterElement(id),
                ElementType.Image => new ImageElementModel(id),
                ElementType.SubDocument => new SubDocumentElementModel(id),
                ElementType.If => new IfElementModel(id),
                ElementType.Chart => new ChartModel(id),
                ElementType.Hyperlink => new HyperlinkElementModel(id),
                ElementType.SummaryField => new SummaryFieldModel(id),
                ElementType.Barcode => new BarcodeElementModel(id),
                ElementType.Label => new LabelDataObject(id),
                ElementType.Var => new VarDataObject(id),
                ElementType.Context => new ContextElementModel(id),
                _ => throw new Exception(string.Format(Strings.Deserializer_Error_DeserializationLogicMissingForModelObjectElementType, TemplateXmlNames.ELM_Element, modelObjectType)),
            };

            // Cases are tested top to bottom, so if one of these classes derived from a class
            // listed earlier, the earlier branch would take it.
            switch (element)
            {
                case FieldElementModel fieldElement:
                    DeserializeElement_FieldElement(fieldElement, elementXElement);
                    break;
                case ListElementModel forEachElement:
                    DeserializeElement_ListElement(forEachElement, elementXElement);
                    break;
                case GroupRepeaterElement groupWorkaroundElement:
                    DeserializeElement_GroupElement(groupWorkaroundElement, elementXElement);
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
                    throw new Exception(string.Format(Strings.Deserializer_Error_UnhandledModelObjectElementType, element.GetType()));
            }

            // Runs after the type-specific data is filled in, so the subclass gets a complete
            // element.
            DeserializeModelObjectAttachedProperties(element, elementXElement);

            return element;
        }

        /// <summary>
        /// Hook for subclasses to change an element id as it is read; the default leaves it
        /// unchanged. Only the created element receives the changed id.
        /// </summary>
        protected virtual void OnElementIdDeserialized(ref string elementId)
        { }

        /// <summary>
        /// Reads the name, visual overrides and value binding, then the formatting info, which may
        /// be null.
        /// </summary>
        private void DeserializeElement_FieldElement(FieldElementModel fieldElement, XElement elementXElement)
        {
            DeserializeElement_BindableElement(fieldElement, elementXElement);
            fieldElement.SetFormattingInfo(DeserializeFormattingInfo(elementXElement));
        }

        private void DeserializeElement_ListElement(ListElementModel listElement, XElement elementXElement)
        {
            DeserializeElement_RepeaterElement(listElement, elementXElement);
        }

        /// <summary>
        /// Reads the repeater data, then each group-by binding in file order. index is the position
        /// among group-by elements and names keys that have no stored name.
        /// </summary>
        private void DeserializeElement_GroupElement(GroupRepeaterElement groupElement, XElement elementXElement)
        {
            DeserializeElement_RepeaterElement(groupElement, elementXElement);

            int index = 0;
            foreach (XElement groupByKeyXElement in elementXElement.Elements(TemplateXmlNames.ELM_Group_GroupByBinding))
            {
                GroupByBindingModel groupByKey = DeserializeGroupByKey(groupByKeyXElement, index);
                groupElement.GetDataObjects().Add(groupByKey);
                index++;
            }
        }

        /// <summary>
        /// The aggregate function and the ignore-null flag are required and throw when missing or
        /// unparsable; the aggregate binding and the result type are optional.
        /// </summary>
        private void DeserializeElement_SummaryFieldElement(SummaryFieldModel summaryFieldElement, XElement elementXElement)
        {
            DeserializeElement_BindableElement(summaryFieldElement, elementXElement);

            XElement aggregateByBindingXElement = elementXElement.Element(TemplateXmlNames.ELM_SummaryField_AggregateBinding);
            if (aggregateByBindingXElement != null)
            {
                // An empty source attribute on the aggregate binding resolves to the aggregate-by
                // source rather than throwing.
                summaryFieldElement.SetAggregateBy(DeserializeBinding(aggregateByBindingXElement, AggregateByBindingSource.Get()));
            }
            summaryFieldElement.SetAggregateFunction(elementXElement.GetAttributeEnum<AggregateFunction>(TemplateXmlNames._ELM_SummaryField_AggregateFunction) ?? throw new Exception(string.Format(Strings.Deserializer_Error_ValueTakenFromAttributeNotParsableToSerializedEnumValue, TemplateXmlNames._ELM_SummaryField_AggregateFunction)));
            summaryFieldElement.SetFormattingInfo(DeserializeFormattingInfo(elementXElement));
            summaryFieldElement.SetIgnoreNullValues(elementXElement.GetAttributeBoolean(TemplateXmlNames._ELM_SummaryField_IgnoreNullValues) ?? throw new Exception(string.Format(Strings.Deserializer_Error_ValueTakenFromAttributeNotParsableToSerializedEnumValue, TemplateXmlNames._ELM_SummaryField_IgnoreNullValues)));
            string typeString = elementXElement.GetAttributeString(TemplateXmlNames._ELM_SummaryField_ResultDataType);
            if(typeString != null)
            {
                // DeserializeResultType reads the template's scripting language; for XPath, a type
                // name that cannot be resolved gives null.
                summaryFieldElement.SetResultType(DeserializeResultType(typeString));
            }
        }

        private void DeserializeElement_IfElement(IfElementModel ifElement, XElement elementXElement)
        {
            DeserializeElement_BindableElement(ifElement, elementXElement);
            // A missing invert attribute means the condition is not inverted.
            ifElement.SetInvert(elementXElement.GetAttributeBoolean(TemplateXmlNames._ELM_If_Invert) ?? false);
        }

        private void DeserializeElement_ImageElement(ImageElementModel imageElement, XElement elementXElement)
        {
            DeserializeElement_BindableElement(imageElement, elementXElement);
            // When the size mode is absent, the image fits its placeholder.
            imageElement.SetSizeMode(elementXElement.GetAttributeEnum<ImageSizeMode>(TemplateXmlNames._ELM_Image_SizeMode) ?? ImageSizeMode.FitPlaceholder);
        }

        private void DeserializeElement_VarElement(VarDataObject varElement, XElement elementXElement)
        {
            DeserializeElement_BindableElement(varElement, elementXElement);
        }

        private void DeserializeElement_ContextElement(ContextElementModel contextElement, XElement elementXElement)
        {
            DeserializeElement_BindableElement(contextElement, elementXElement);
        }

        private void DeserializeElement_ChartElement(ChartModel chartElement, XElement elementXElement)
        {
            DeserializeElement_BindableElement(chartElement, elementXElement);
            
            XElement categoryBindingXElement = elementXElement.Element(TemplateXmlNames.ELM_Chart_CategoryBinding);
            // Chart bindings get no ambient source, so an empty source attribute on the category
            // binding throws.
            if (categoryBindingXElement != null)
            {
                chartElement.CategoryBinding = DeserializeBinding(categoryBindingXElement, null);
            }

            // Series are added in file order, and each series binding resolves an empty source to
            // the group-by key source.
            foreach (XElement chartSeriesXElement in elementXElement.Elements(TemplateXmlNames.ELM_Chart_SeriesList).Elements(TemplateXmlNames.ELM_Chart_Series))
            {
                ChartColumnModel chartSeries = DeserializeChartSeries(chartSeriesXElement);
                chartElement.GetSeries().Add(chartSeries);
            }
        }

        private void DeserializeElement_HyperlinkElement(HyperlinkElementModel hyperlinkElement, XElement elementXElement)
        {
            DeserializeElement_BindableElement(hyperlinkElement, elementXElement);
        }

        private void DeserializeElement_SubDocumentElement(SubDocumentElementModel subDocumentElement, XElement elementXElement)
        {
            DeserializeElement_BindableElement(subDocumentElement, elementXElement);
            // The document format is required; a missing or unparsable value throws.
            subDocumentElement.SetDocumentFormat(elementXElement.GetAttributeEnum<SubDocumentFormat>(TemplateXmlNames._ELM_SubDocument_DocumentFormat) ?? throw new Exception(string.Format(Strings.Deserializer_Error_ValueTakenFromAttributeNotParsableToSerializedEnumValue, TemplateXmlNames._ELM_SubDocument_DocumentFormat)));
        }
        
        private void DeserializeElement_BarcodeElement(BarcodeElementModel barcodeElement, XElement elementXElement)
        {
            DeserializeElement_BindableElement(barcodeElement, elementXElement);
            // The symbology is required in the same way.
            barcodeElement.SetBarcodeSymbology(elementXElement.GetAttributeEnum<BarcodeSymbology>(TemplateXmlNames._ELM_Barcode_Symbology) ?? throw new Exception(string.Format(Strings.Deserializer_Error_ValueTakenFromAttributeNotParsableToSerializedEnumValue, TemplateXmlNames._ELM_Barcode_Symbology)));
        }

        /// <summary>
        /// Labels have no value binding: only the base element data and an optional label value are
        /// read.
        /// </summary>
        private void DeserializeElement_LabelElement(LabelDataObject labelElement, XElement elementXElement)
        {
            DeserializeElement_Element(labelElement, elementXElement);

            XElement labelValueXElement = elementXElement.Element(TemplateXmlNames.ELM_Label_Value);
            if (labelValueXElement != null)
            {
                string labelCode = labelValueXElement.GetAttributeString(TemplateXmlNames._ELM_Label_Value_LabelCode);
                string labelName = labelValueXElement.GetAttributeString(TemplateXmlNames._ELM_Label_Value_LabelName);
                string origin = labelValueXElement.GetAttributeString(TemplateXmlNames._ELM_Label_Value_Origin);
                // Older files store the origin as separate parts, which are combined into one
                // origin value here; a missing manual flag counts as false.
                if (origin == null)
                {
                    bool manualDefinition = labelValueXElement.GetAttributeBoolean(TemplateXmlNames._ELM_Label_Value_IsCodeManuallyEntered) ?? false;
                    string selectionDataSection = labelValueXElement.GetAttributeString(TemplateXmlNames._ELM_Label_Value_SelectionDataSection);
                    string selectionPath = labelValueXElement.GetAttributeString(TemplateXmlNames._ELM_Label_Value_SelectionPath);

                    origin = LabelValueHelper.ComposeLabelValueOriginFromLegacySerializationParts(manualDefinition, selectionDataSection, selectionPath);
                }

                // A blank code drops the whole label value, even if a name and an origin were
                // read.
                if (!string.IsNullOrWhiteSpace(labelCode))
                {
                    labelElement.SetLabelValue(new LabelValue(labelCode, labelName, origin));
                }
            }
        }   

        /// <summary>
        /// Base data for every element: the name, which may be null, and each visual format
        /// override. The subclass resolves the override target, and the optional binding has no
        /// ambient source.
        /// </summary>
        private void DeserializeElement_Element(Element element, XElement elementXElement)
        {
            element.Name = elementXElement.GetAttributeString(TemplateXmlNames._ELM_Element_Name);
            foreach (XElement visualFormatOverrideXElement in elementXElement.Elements(TemplateXmlNames.ELM_VisualFormatOverrides).Elements(TemplateXmlNames.ELM_VisualFormatOverride))
            {
                DocumentObjectPropertyOverride2 visualFormatOverride = new DocumentObjectPropertyOverride2();
                DeserializeVisualFormatOverrideTargetDocumentObjectAndProperty(visualFormatOverride, visualFormatOverrideXElement);
                XElement visualFormatXElement = visualFormatOverrideXElement.Element(TemplateXmlNames.ELM_VisualFormatOverride_Binding);
                if (visualFormatXElement != null)
                {
                    visualFormatOverride.Binding = DeserializeBinding(visualFormatXElement, null);
                }
                // Overrides are added in file order, even those without a binding.
                element.DocumentObjectPropertyOverrides.Add(visualFormatOverride);
            }
        }

        /// <summary>
        /// Value bindings have no ambient source, so an empty source attribute throws; a missing
        /// binding element leaves the element unbound.
        /// </summary>
        private void DeserializeElement_BindableElement(ValueBoundElement element, XElement elementXElement)
        {
            DeserializeElement_Element(element, elementXElement);

            XElement valueBindingXElement = elementXElement.Element(TemplateXmlNames.ELM_Bindable_ValueBinding);
            if (valueBindingXElement != null)
            {
                element.SetValueBinding(DeserializeBinding(valueBindingXElement, null));
            }
        }

        /// <summary>
        /// Picks one formatting kind by precedence: a format string attribute on the element, then
        /// number, date-time and HTML child elements. Only the first kind present is considered.
        /// </summary>
        private static IFormattingInfo DeserializeFormattingInfo(XElement elementXElement)
        {
            string formatString = elementXElement.GetAttributeString(TemplateXmlNames._ELM_Field_FormatString);
            if (formatString != null)
            {
                return new GenericFormatString(formatString);
            }

            XElement numberFormattingInfoXElement = elementXElement.Element(TemplateXmlNames.ELM_Field_NumberFormattingInfo);
            // Example: a number formatting element without a format string returns null even if a
            // date-time element follows, because the search stops at the first kind found.
            if (numberFormattingInfoXElement != null)
            {
                formatString = numberFormattingInfoXElement.GetAttributeString(TemplateXmlNames._ELM_Field_NumberFormattingInfo_FormatString);
                if (formatString != null)
                {
                    return new NumberFormattingInfo(formatString);
                }
                return null;
            }

            XElement dateTimeFormattingInfoXElement = elementXElement.Element(TemplateXmlNames.ELM_Field_DateTimeFormattingInfo);
            if (dateTimeFormattingInfoXElement != null)
            {
                formatString = dateTimeFormattingInfoXElement.GetAttributeString(TemplateXmlNames._ELM_Field_DateTimeFormattingInfo_FormatString);
                if (formatString != null)
                {
                    return new DateTimeFormattingInfo(formatString);
                }
                return null;
            }

            XElement htmlFormattingInfoXElement = elementXElement.Element(TemplateXmlNames.ELM_Field_HtmlFormattingInfo);
            if (htmlFormattingInfoXElement != null)
            {
                // HTML formatting carries no format string; the element's presence alone selects
                // it.
                return new HtmlFormattingInfo();
            }

            return null;
        }

        private void DeserializeElement_CompositeBindableElement(ChildCollectionHolder element, XElement elementXElement)
        {
            DeserializeElement_BindableElement(element, elementXElement);
        }
        
        /// <summary>
        /// Reads the bindable data, then the sort descriptors, which are added in file order.
        /// </summary>
        private void DeserializeElement_RepeaterElement(RepeaterElementModel element, XElement elementXElement)
        {
            DeserializeElement_CompositeBindableElement(element, elementXElement);

            foreach (XElement sortDescriptorXElement in elementXElement.Elements(TemplateXmlNames.ELM_Repeater_SortDescriptors).Elements(TemplateXmlNames.ELM_Repeater_SortDescriptor))
            {
                SortDescriptor2 sortDescriptor = DeserializeSortDescriptor(sortDescriptorXElement);
                element.GetSortDescriptors().Add(sortDescriptor);
            }
        }

        /// <summary>
        /// Builds a binding from its id, source, path and result type. The source attribute has
        /// four cases. Absent leaves the source null, and the data-context value picks the data
        /// context. An empty string takes the ambient source passed in and throws when there is
        /// none. Any other value names a data source.
        /// </summary>
        private BindingModel DeserializeBinding(XElement bindingXElement, IBindingSource ambientalBindingSource)
        {
            // A missing id gets a new GUID, so such a binding gets a different id on each load.
            string bindingId = bindingXElement.GetAttributeString(TemplateXmlNames._ELM_Binding_Id) ?? Guid.NewGuid().ToString("D");
            string bindingSourceString = bindingXElement.GetAttributeString(TemplateXmlNames._ELM_Binding_Source);

            IBindingSource bindingSource = null;
            if (bindingSourceString != null)
            {
                bindingSource = bindingSourceString switch
                {
                    TemplateXmlNames.Values.DataContext => DataContextBindingSource.Get(),
                    "" => ambientalBindingSource ?? throw new Exception(Strings.Deserializer_Error_UnableToDetermineContextualBindingSource),
                    _ => DataSourceBindingSource.Get(bindingSourceString)
                };
            }
            
            // A missing path becomes an empty script rather than null.
            string path = bindingXElement.GetAttributeString(TemplateXmlNames._ELM_Binding_Path) ?? string.Empty;
            string resultTypeString = bindingXElement.GetAttributeString(TemplateXmlNames._ELM_Binding_ResultDataType);
            // Result types depend on the template's scripting language, so bindings can only be
            // read after CreateTemplate.
            ResultType resultType = DeserializeResultType(resultTypeString);

            var valueBinding = new BindingModel(bindingId);
            valueBinding.BindingSource = bindingSource;
            valueBinding.BindingScript = path;
            valueBinding.DataType = resultType;
            return valueBinding;
        }

        /// <summary>
        /// Returns null for null, empty or whitespace strings. PowerFx templates throw on any
        /// non-blank type, and XPath templates resolve a CLR type name.
        /// </summary>
        private ResultType DeserializeResultType(string resultTypeString)
        {
            if (string.IsNullOrWhiteSpace(resultTypeString))
            {
                return null;
            }

            ResultType resultType = _result.Template.GetScriptingLanguage() switch
            {
                ScriptingLanguage.XPath => DeserializeResultType_XPath(resultTypeString),
                ScriptingLanguage.PowerFx => throw new Exception(Strings.Deserializer_Error_CannotDeserializeBindingInJSonSchemaForDataSource),
                _ => throw new InvalidValueException<ScriptingLanguage>(_result.Template.GetScriptingLanguage()),
            };
            
            return resultType;
        }

        private XPathResultType2 DeserializeResultType_XPath(string resultTypeString)
        {
            // Type.GetType resolves the stored name. A name it cannot resolve yields null rather
            // than an error, which leaves the binding untyped.
            Type clrType = Type.GetType(resultTypeString);
            if (clrType == null)
            {
                return null;
            }

            return XPathResultType2.Of(clrType);
        }

        /// <summary>
        /// The sort direction is required; the optional binding resolves an empty source to the
        /// sort descriptor source.
        /// </summary>
        private SortDescriptor2 DeserializeSortDescriptor(XElement sortDescriptorXElement)
        {
            SortDirection sortDirection = sortDescriptorXElement.GetAttributeEnum<SortDirection>(TemplateXmlNames._ELM_Repeater_SortDescriptor_SortDirection) ?? throw new Exception(string.Format(Strings.Deserializer_Error_ValueTakenFromAttributeNotParsableToSerializedEnumValue, TemplateXmlNames._ELM_Repeater_SortDescriptor_SortDirection));

            XElement bindingXElement = sortDescriptorXElement.Element(TemplateXmlNames.ELM_Repeater_SortDescriptor_Binding);
            BindingModel valueBinding = bindingXElement != null ? DeserializeBinding(bindingXElement, SortDescriptorBindingSource.Get()) : null;
            var sortDescriptor = new SortDescriptor2();
            sortDescriptor.SetDirection(sortDirection);
            sortDescriptor.SetBinding(valueBinding);
            return sortDescriptor;
        }

        private GroupByBindingModel DeserializeGroupByKey(XElement groupByKeyXElement, int index)
        {
            // Example: an unnamed first group-by key gets a name generated from index 0.
            string groupByKeyName = groupByKeyXElement.GetAttributeString(TemplateXmlNames._ELM_Group_GroupByBinding_GroupByKeyName) ?? Cyledex.Toolkit.Reporting.Model.XPath.GroupByKeyNameGenerator.Generate(index, null);

            // Unlike sort descriptors and series, which nest a binding element, the group-by
            // element carries the binding attributes itself.
            BindingModel valueBinding = DeserializeBinding(groupByKeyXElement, GroupByKeyBindingSource.Get());

            var groupByKey = new GroupByBindingModel();
            groupByKey.Name = groupByKeyName;
            groupByKey.Binding = valueBinding;
            return groupByKey;
        }

        private ChartColumnModel DeserializeChartSeries(XElement chartSeriesXElement)
        {
            // A missing name leaves the header null.
            string name = chartSeriesXElement.GetAttributeString(TemplateXmlNames._ELM_Chart_Series_Name);
            XElement bindingXElement = chartSeriesXElement.Element(TemplateXmlNames.ELM_Chart_Series_Binding);
            BindingModel valueBinding = bindingXElement != null ? DeserializeBinding(bindingXElement, GroupByKeyBindingSource.Get()) : null;

            var chartSeries = new ChartColumnModel();
            chartSeries.Header = name;
            chartSeries.Binding = valueBinding;
            return chartSeries;
        }

        /// <summary>
        /// Adds each language's culture to the preview cultures in file order, and sets the package
        /// culture only when a default is given. An unknown culture name makes GetCultureInfo throw
        /// CultureNotFoundException.
        /// </summary>
        private void DeserializeLanguages(XElement languagesXElement, DataSourcePackage dataSourcePackage)
        {
            foreach (var languageXElement in languagesXElement.Elements(TemplateXmlNames.DynamicsAxTemplateNames.language))
            {
                // The value attribute is required on every language element.
                var previewCulture = System.Globalization.CultureInfo.GetCultureInfo(languageXElement.GetAttributeStringOrThrow(TemplateXmlNames.DynamicsAxTemplateNames._value));
                dataSourcePackage.PreviewCultures.Add(previewCulture);
            }

            {
                var defaultPreviewCultureName = languagesXElement.GetAttributeString(TemplateXmlNames.DynamicsAxTemplateNames._defaultLanguage);
                if (defaultPreviewCultureName != null)
                {
                    dataSourcePackage.Culture = System.Globalization.CultureInfo.GetCultureInfo(defaultPreviewCultureName);
                }
            }
        }

        /// <summary>
        /// Every child element of the labels element is treated as a label, whatever its name.
        /// Labels without a code are skipped with a diagnostic and do not stop the load.
        /// </summary>
        private void DeserializeLabels(XElement labelsXElement, DataSourcePackage dataSourcePackage)
        {
            foreach (var labelXElement in labelsXElement.Elements())
            {
                if (!TryDeserializeLabel(labelXElement, out Label labelDSP))
                {
                    ReportError(Strings.Deserializer_ErrorLabelUnnamedOrMissingCode);
                    continue;
                }
                // Translations are read after the label is added and go into the label object
                // itself.
                dataSourcePackage.Labels.Add(labelDSP);
                DeserializeLabelTranslations(labelXElement, labelDSP);
            }
        }

        /// <summary>
        /// A code that is null, empty or whitespace fails; the name and section may be null.
        /// </summary>
        private bool TryDeserializeLabel(XElement labelXElement, out Label labelDSP)
        {
            string code = labelXElement.GetAttributeString(TemplateXmlNames.DynamicsAxTemplateNames._code);
            if (code == null || string.IsNullOrWhiteSpace(code))
            {
                ReportError(Strings.Deserializer_ErrorLabelUnnamedOrMissingCode);
                labelDSP = default;
                return false;
            }

            string name = labelXElement.GetAttributeString(TemplateXmlNames.DynamicsAxTemplateNames._name);
            string sectionName = labelXElement.GetAttributeString(TemplateXmlNames.DynamicsAxTemplateNames._section);

            labelDSP = new Label(code, name, sectionName);

            return true;
        }
        /// <summary>
        /// Only text children are read, and each must carry a language and a value.
        /// </summary>
        private void DeserializeLabelTranslations(XElement labelXElement, Label labelDSP)
        {
            foreach (var textXElement in labelXElement.Elements(TemplateXmlNames.DynamicsAxTemplateNames.text))
            {
                if (TryDeserializeLabelTranslation(textXElement, labelDSP, out System.Globalization.CultureInfo cultureInfo, out string translationText))
                {
                    labelDSP.Translations.Add(cultureInfo, translationText);
                }
            }
        }

        /// <summary>
        /// Never returns false: missing attributes throw, and an unknown culture name makes
        /// GetCultureInfo throw.
        /// </summary>
        private bool TryDeserializeLabelTranslation(XElement textXElement, Label labelDSP, out System.Globalization.CultureInfo cultureInfo, out string translationText)
        {
            var cultureName = textXElement.GetAttributeStringOrThrow(TemplateXmlNames.DynamicsAxTemplateNames._language);
            cultureInfo = System.Globalization.CultureInfo.GetCultureInfo(cultureName);

            translationText = textXElement.GetAttributeStringOrThrow(TemplateXmlNames.DynamicsAxTemplateNames._value);

            return true;
        }
        
        /// <summary>
        /// Each child element describes one task pane. Recognized names go to their slots, and
        /// unknown names are read but discarded. A repeated name overwrites the earlier one.
        /// </summary>
        private Cyledex.Toolkit.Reporting.TemplateManagement.UISettings DeserializeUISettings(XElement uiSettingsXElement)
        {
            var ret = new Cyledex.Toolkit.Reporting.TemplateManagement.UISettings();
            // A missing appearance type falls back to the enum default.
            ret.ElementAppearanceType = uiSettingsXElement.GetAttributeEnum<ElementAppearanceType>(TemplateXmlNames._UI_UISettings_ElementAppearanceType) ?? default;

            foreach (var paneXElement in uiSettingsXElement.Elements())
            {
                // Missing pane values default to docking right, 300 wide, 100 high and closed.
                var paneDockPosition = paneXElement.GetAttributeEnum<TaskPaneDockPosition>(TemplateXmlNames._UI_UISettings_DockPosition) ?? TaskPaneDockPosition.Right;
                int paneWidth = paneXElement.GetAttributeInteger(TemplateXmlNames._UI_UISettings_Width) ?? 300;
                int paneHeight = paneXElement.GetAttributeInteger(TemplateXmlNames._UI_UISettings_Height) ?? 100;
                bool paneIsVisible = paneXElement.GetAttributeBoolean(TemplateXmlNames._UI_UISettings_IsVisible) ?? false;

                var paneSettings = new TaskPaneSettings { DockPosition = paneDockPosition, Width = paneWidth, Height = paneHeight, IsOpen = paneIsVisible };
                if (paneXElement.Name == TemplateXmlNames.UI_UISettings_ElementsPane)
                {
                    ret.ElementsTaskPaneSettings = paneSettings;
                }
                else if (paneXElement.Name == TemplateXmlNames.UI_UISettings_DataSourcesPane)
                {
                    ret.DataSourcesTaskPaneSettings = paneSettings;
                }
                else if (paneXElement.Name == TemplateXmlNames.UI_UISettings_ElementBuilderPane)
                {
                    ret.QuickBuilderTaskPaneSettings = paneSettings;
                }
                else if(paneXElement.Name == TemplateXmlNames.UI_UISettings_LivePreviewPane)
                {
                    ret.LivePreviewTaskPaneSettings = paneSettings;
                }
            }
            
            return ret;
        }

        /// <summary>
        /// Copies eleven optional report-info attributes into application properties under
        /// localized names; without the report-info element nothing is added.
        /// </summary>
        private void DeserializeReportInfo(XElement dataSourcePackageXElement, DataSourcePackage dataSourcePackage)
        {
            XElement ssrsReportInfoXElement = dataSourcePackageXElement.Element(TemplateXmlNames.DynamicsAxTemplateNames.ssrsReportInfo);
            if (ssrsReportInfoXElement != null)
            {
                DeserializeReportInfo_TryAddApplicationProperty(Reporting.Resources.Strings.DataSourcePackage_AppProp_ReportIdName, TemplateXmlNames.DynamicsAxTemplateNames._reportId, ssrsReportInfoXElement, dataSourcePackage);
                DeserializeReportInfo_TryAddApplicationProperty(Reporting.Resources.Strings.DataSourcePackage_AppProp_ReportGroupIdName, TemplateXmlNames.DynamicsAxTemplateNames._reportGroupId, ssrsReportInfoXElement, dataSourcePackage);
                DeserializeReportInfo_TryAddApplicationProperty(Reporting.Resources.Strings.DataSourcePackage_AppProp_DsProviderClassName, TemplateXmlNames.DynamicsAxTemplateNames._dsProviderClassName, ssrsReportInfoXElement, dataSourcePackage);
                DeserializeReportInfo_TryAddApplicationProperty(Reporting.Resources.Strings.DataSourcePackage_AppProp_DataSourceProviderClassName, TemplateXmlNames.DynamicsAxTemplateNames._dataSourceProviderClassName, ssrsReportInfoXElement, dataSourcePackage);
                DeserializeReportInfo_TryAddApplicationProperty(Reporting.Resources.Strings.DataSourcePackage_AppProp_ErModelMappingGuidName, TemplateXmlNames.DynamicsAxTemplateNames._erModelMappingGuid, ssrsReportInfoXElement, dataSourcePackage);
                DeserializeReportInfo_TryAddApplicationProperty(Reporting.Resources.Strings.DataSourcePackage_AppProp_ErModelMappingName, TemplateXmlNames.DynamicsAxTemplateNames._erModelMappingName, ssrsReportInfoXElement, dataSourcePackage);
                DeserializeReportInfo_TryAddApplicationProperty(Reporting.Resources.Strings.DataSourcePackage_AppProp_ErDataModelGuidName, TemplateXmlNames.DynamicsAxTemplateNames._erDataModelGuid, ssrsReportInfoXElement, dataSourcePackage);
                DeserializeReportInfo_TryAddApplicationProperty(Reporting.Resources.Strings.DataSourcePackage_AppProp_ErDataModelName, TemplateXmlNames.DynamicsAxTemplateNames._erDataModelName, ssrsReportInfoXElement, dataSourcePackage);
                DeserializeReportInfo_TryAddApplicationProperty(Reporting.Resources.Strings.DataSourcePackage_AppProp_ErSolutionGuidName, TemplateXmlNames.DynamicsAxTemplateNames._erSolutionGuid, ssrsReportInfoXElement, dataSourcePackage);
                DeserializeReportInfo_TryAddApplicationProperty(Reporting.Resources.Strings.DataSourcePackage_AppProp_ErSolutionName, TemplateXmlNames.DynamicsAxTemplateNames._erSolutionName, ssrsReportInfoXElement, dataSourcePackage);
                DeserializeReportInfo_TryAddApplicationProperty(Reporting.Resources.Strings.DataSourcePackage_AppProp_DataSourceType, TemplateXmlNames.DynamicsAxTemplateNames._dataSourceType, ssrsReportInfoXElement, dataSourcePackage);
            }
        }

        /// <summary>
        /// Absent attributes are skipped, so only stored values appear; an empty attribute value is
        /// still added.
        /// </summary>
        private void DeserializeReportInfo_TryAddApplicationProperty(string propertyName, XName propertyXName, XElement ssrsReportInfoXElement, DataSourcePackage dataSourcePackage)
        {
            var value = ssrsReportInfoXElement.GetAttributeString(propertyXName);
            if (value != null)
            {
                dataSourcePackage.ApplicationProperties.Add(propertyName, value);
            }
        }

        /// <summary>
        /// Errors are collected, not thrown, so callers must check the diagnostics to tell a
        /// partial load from a complete one.
        /// </summary>
        private void ReportError(string message)
        {
            _result.Diagnostics.Add(Diagnostic.CreateError(message));
        }

        /// <summary>
        /// Only the Json and Xml value strings are accepted; anything else, including an empty
        /// string, throws.
        /// </summary>
        private DataFormat GetDataFormatFromString(string dataFormatString)
        {
            DataFormat dataFormat = dataFormatString switch
            {
                TemplateXmlNames.Values.Json => DataFormat.Json,
                TemplateXmlNames.Values.Xml => DataFormat.Xml,
                _ => throw new Exception(Strings.Deserializer_Error_UnknownSchemaFormatAttributeValue + dataFormatString + Strings.Deserializer_Error_RequestToSupportNewFormat),
            };
            return dataFormat;
        }
    
        /// <summary>
        /// The Xml value string selects XPath, the same value that marks the Xml data format; any
        /// value other than it or the PowerFx value throws.
        /// </summary>
        private ScriptingLanguage GetScriptingLanguageFromString(string scriptingLanguageString)
        {
            ScriptingLanguage scriptingLanguage = scriptingLanguageString switch
            {
                TemplateXmlNames.Values.Xml => ScriptingLanguage.XPath,
                TemplateXmlNames.Values.PowerFx => ScriptingLanguage.PowerFx,
                _ => throw new Exception(Strings.Deserializer_Error_UnknownScriptingLanguageAttributeValue + scriptingLanguageString + Strings.Deserializer_Error_RequestToSupportNewFormat),
            };
            return scriptingLanguage;
        }

        /// <summary>
        /// Called for each element after its type-specific data is read.
        /// </summary>
        protected abstract void DeserializeModelObjectAttachedProperties(ModelDataObject modelDataObject, XElement elementXElement);

        /// <summary>
        /// Fills in the override's target object and property before its binding is read.
        /// </summary>
        protected abstract void DeserializeVisualFormatOverrideTargetDocumentObjectAndProperty(DocumentObjectPropertyOverride2 documentObjectPropertyOverride, XElement visualFormatOverrideXElement);

        /// <summary>
        /// Called once per full load, after the package and UI settings are read and before the
        /// data sources and elements, which rely on the template it returns.
        /// </summary>
        protected abstract ReportTemplate CreateTemplate(string revisionId, bool legacyCompatibilityMode, ScriptingLanguage scriptingLanguage, ProductType productType, Version modifiedProductVersion, Version minimumProductVersion, DataSourcePackage dataSourcePackage, UISettings uISettings);

        /// <summary>
        /// Identifies the single story that receives all top-level elements.
        /// </summary>
        protected abstract IStoryIdentifier GetBodyStoryIdentifier();
    }
}
