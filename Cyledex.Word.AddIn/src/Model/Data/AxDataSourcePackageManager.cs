/*
 * Turns an exported data source package XML into the add-in document's data sources, label tables
 * and culture and report settings, and round-trips those settings through project XML. Load reads
 * the package in order: design cultures, system info, labels, then the GeneralData, MainData and
 * Parameters sections, each validated by Load_DataSection and then created or removed in the owner
 * document's data source list through GetOrAddDataSourceForDataSectionType. SerializeToProjectData
 * and DeserializeFromProjectData write and read the same culture, report and label state under a
 * separate namespace, without the sections. Load and DeserializeFromProjectData both end by
 * raising Reloaded.
 */
namespace Cyledex.Word.AddIn.Model.Data {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.Schema;
    using System.Xml.XPath;
    using Cyledex.Utilities;
    using Cyledex.Word.AddIn.Model.Data.Xml;
    using Cyledex.Xml;
    
    /// <summary>
    /// Contains data source package in-memory representation and operations over it.
    /// </summary>
    internal class AxDataSourcePackageManager {
        /// <summary>
        /// These three strings serve twice: as the type attribute value that selects a data section
        /// in the package XML, and as the Name given to the data source created for that section.
        /// </summary>
        private const string GENERAL_DATA_SOURCE_NAME = "GeneralData";
        private const string MAIN_DATA_SOURCE_NAME = "MainData";
        private const string PARAMETERS_DATA_SOURCE_NAME = "Parameters";
        /// <summary>
        /// Owner document whose DataSources collection is searched by the section properties and
        /// whose AdditionalDataSources list gets new section data sources added or removed.
        /// </summary>
        private AddInDocument _addInDocument;
        /// <summary>
        /// Stays null until Load or DeserializeFromProjectData has run; each of those builds a new
        /// dictionary rather than updating the old one.
        /// </summary>
        private Dictionary<string, List<AxLabel>> _sectionToLabelListMappings;
        
        /// <summary>
        /// Occurs when the data source package has been reloaded.
        /// </summary>
        public event EventHandler Reloaded;
        /// <summary>
        /// Keyed by label code and rebuilt from scratch on every load, so a caller holding the
        /// dictionary from the CodeToLabelMappings property keeps the old instance after a reload.
        /// </summary>
        private Dictionary<string, AxLabel> _codeToLabelMappings = new Dictionary<string, AxLabel>();
        
        /// <summary>
        /// Only the owner is stored; every other property stays at its default until a load method
        /// runs.
        /// </summary>
        public AxDataSourcePackageManager(AddInDocument addInDocument) {
            this._addInDocument = addInDocument;
        }
        
        /// <summary>
        /// Gets the owner add-in document.
        /// </summary>
        public AddInDocument OwnerAddInDocument {
            get {
                return this._addInDocument;
            }
        }
        
        /// <summary>
        /// Gets the Dynamics AX default language culture.
        /// </summary>
        public CultureInfo DefaultCulture { get; private set; }
        
        /// <summary>
        /// Gets the SSRS report info.
        /// </summary>
        /// <value>The SSRS report info (if the  package was created with express tools), otherwise null.</value>
        public SsrsReportInfo SsrsReportInfo { get; private set; }
        
        /// <summary>
        /// Gets the package URI.
        /// </summary>
        public Uri PackageUri { get; private set; }
        
        /// <summary>
        /// Gets the parameters data section (if any).
        /// </summary>
        public DataSource ParametersDataSource {
            get {
                // SingleOrDefault returns null when no data source has the Parameters section type
                // and throws if more than one has it, so at most one data source per section type
                // must exist in the document.
                return this._addInDocument.DataSources.SingleOrDefault((ds) => (ds.AxDataSectionType == AxDataSectionType.Parameters));
            }
        }
        
        /// <summary>
        /// Gets the main data section (if any).
        /// </summary>
        public DataSource MainDataSource {
            get {
                return this._addInDocument.DataSources.SingleOrDefault((ds) => (ds.AxDataSectionType == AxDataSectionType.MainData));
            }
        }
        
        /// <summary>
        /// Gets the general data (if any).
        /// </summary>
        public DataSource GeneralDataSource {
            get {
                return this._addInDocument.DataSources.SingleOrDefault((ds) => (ds.AxDataSectionType == AxDataSectionType.GeneralData));
            }
        }
        
        /// <summary>
        /// Gets the culture identifiers of the package designers.
        /// </summary>
        /// <value>
        /// A list with the supported designer cultures. 
        /// </value>
        public List<CultureInfo> DesignTimeSupportedCultures { get; private set; }

        /// <summary>
        /// Gets the code to label mappings from the data package.
        /// </summary>
        public Dictionary<string, AxLabel> CodeToLabelMappings {
            get {
                // Returns the live dictionary, not a copy; changes made through it show up in
                // TryGetLabel and in SerializeToProjectData.
                return this._codeToLabelMappings;
            }
        }
        
        /// <summary>
        /// Gets the section to list of labels mappings.
        /// </summary>
        /// <value>The section to labels mappings.</value>
        public Dictionary<string, List<AxLabel>> SectionToLabelListMappings {
            get {
                // Holds only labels with a non-empty section; labels without a section are found
                // only through CodeToLabelMappings.
                return this._sectionToLabelListMappings;
            }
        }
        #region Load data package
        
        /// <summary>
        /// Loads the data source package from Dynamics AX Data Package XML.
        /// </summary>
        /// <param name="xDocument">The Dynamics AX data package XML.</param>
        /// <param name="packageUri">The data package URI.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns><c>true</c> if this method passes successfully, <c>false</c> otherwise.</returns>
        public bool Load(XDocument xDocument, Uri packageUri, out string errorMessage) {
            // The prefixes registered here must match the ones XN's XPathName builds, because
            // every XPath query in Load and its helpers resolves its prefixes through this
            // manager.
            XmlNamespaceManager nm = new XmlNamespaceManager(new NameTable());
            nm.AddNamespace("dsp", "http://schemas.cyledex.com/dynamics-ax/data-source-packages");
            nm.AddNamespace("xs", "http://www.w3.org/2001/XMLSchema");
            
            // A missing root element throws instead of returning false with an error message, so
            // callers must handle both ways of failing.
            XElement xDataSourcePackage = xDocument.XPathSelectElement(XN.dsp.dataSourcePackage.XPathName(nm), nm);
            if (xDataSourcePackage == null) {
                throw new Exception("Data Source Package has invalid format.");
            }
            
            // The design element is optional; without it DesignTimeSupportedCultures stays empty
            // and Load_SystemInfo falls back to a null DefaultCulture.
            XElement xDesignTime = xDataSourcePackage.XPathSelectElement(XN.dsp.design.XPathName(nm), nm);
            
            // load supported designer cultures
            this.DesignTimeSupportedCultures = new List<CultureInfo>();
            if (xDesignTime != null) {
                // Reads the languages/language path under the design element; entries with an
                // empty or unrecognised value attribute are skipped without error, so the list may
                // be shorter than the XML.
                foreach (XElement xLanguage in xDesignTime.XPathSelectElements(XN.dsp.languages.XPathName(nm) + "/" + XN.dsp.language.XPathName(nm), nm)) {
                    string lng = xLanguage.GetAttributeString(XN.dsp._value);
                    CultureInfo designerCulture;
                    if (!string.IsNullOrEmpty(lng) && CultureInfoHelper.TryGetCultureInfo(lng, out designerCulture))
                        this.DesignTimeSupportedCultures.Add(designerCulture);
                }
            }
            
            // Must run after the designer cultures are filled in, because Load_SystemInfo accepts
            // the default language only if it is one of DesignTimeSupportedCultures.
            this.Load_SystemInfo(xDataSourcePackage, nm);
            // Culture, report info and labels are replaced before any section is checked, so if a
            // later section check returns false these new values stay in place while the
            // document's data sources keep their old state.
            this.LoadLabels(xDataSourcePackage, nm);

            // select data sections
            XElement xDataSections = xDataSourcePackage.XPathSelectElement(XN.dsp.dataSections.XPathName(nm), nm);
            
            bool generalDataDefined;
            XmlSchemaSet generalDataSchema;
            XElement generalDataPreviewData;
            // Each section is only parsed and validated here; nothing touches the document's data
            // sources until every required section has loaded, so a failure on General or Main
            // data leaves the existing data sources unchanged.
            if (!this.Load_DataSection(AxDataSectionType.GeneralData, xDataSections, nm, out generalDataDefined, out generalDataSchema, out generalDataPreviewData, out errorMessage)) {
                return false;
            }
            
            bool mainDataDefined;
            XmlSchemaSet mainDataSchema;
            XElement mainDataPreviewData;
            // If the MainData section is missing, Load_DataSection still returns true with
            // mainDataDefined false, which the following check turns into a failure.
            if (!this.Load_DataSection(AxDataSectionType.MainData, xDataSections, nm, out mainDataDefined, out mainDataSchema, out mainDataPreviewData, out errorMessage)) {
                return false;
            }
            // MainData is the only section the package must contain; General data and Parameters
            // may be absent.
            if (!mainDataDefined) {
                errorMessage = "Main data section is not defined.";
                return false;
            }
            
            bool parametersDefined;
            XmlSchemaSet parametersSchema;
            XElement parametersPreviewData;
            // The return value is not checked, so a Parameters section that fails to parse leaves
            // parametersDefined false and is handled like an absent section, and its error message
            // is overwritten with null when Load succeeds.
            this.Load_DataSection(AxDataSectionType.Parameters, xDataSections, nm, out parametersDefined, out parametersSchema, out parametersPreviewData, out errorMessage);
            
            // A defined section gets its schema and preview data replaced on the existing data
            // source, or on a new one; a section missing from this package drops the data source
            // left over from an earlier load.
            if (generalDataDefined) {
                DataSource data = this.GetOrAddDataSourceForDataSectionType(AxDataSectionType.GeneralData);
                data.Schema = Cyledex.Word.AddIn.Model.Data.Xml.Schema.CreateFromXsd(data, generalDataSchema);
                data.PreviewData = new PreviewData() { SampleXml = generalDataPreviewData };
            } else { // section does not exist. Remove the data source if it was defined from previous package
                if (this.GeneralDataSource != null) {
                    _addInDocument.AdditionalDataSources.Remove(this.GeneralDataSource);
                }
            }
            
            if (mainDataDefined) {
                DataSource data = this.GetOrAddDataSourceForDataSectionType(AxDataSectionType.MainData);
                data.Schema = Schema.CreateFromXsd(data, mainDataSchema);
                data.PreviewData = new PreviewData { SampleXml = mainDataPreviewData };
            } else { // section does not exist. Remove the data source if it was defined from previous package
                if (this.MainDataSource != null) {
                    _addInDocument.AdditionalDataSources.Remove(this.MainDataSource);
                }
            }
            
            if (parametersDefined) {
                DataSource data = this.GetOrAddDataSourceForDataSectionType(AxDataSectionType.Parameters);
                data.Schema = Schema.CreateFromXsd(data, parametersSchema);
                data.PreviewData = new PreviewData { SampleXml = parametersPreviewData };
            } else { // section does not exist. Remove the data source if it was defined from previous package
                if (this.ParametersDataSource != null) {
                    _addInDocument.AdditionalDataSources.Remove(this.ParametersDataSource);
                }
            }
            
            // PackageUri is assigned only after every section has been applied, so on a false
            // return it still points to the previous package.
            this.PackageUri = packageUri;
            // Subscribers run before Load returns and see the new data sources, labels and
            // cultures.
            this.OnReloaded();
            
            errorMessage = null;
            return true;
        }
        
        /// <summary>
        /// Sets DefaultCulture and, for packages that carry report information, SsrsReportInfo; it
        /// reads DesignTimeSupportedCultures and so depends on Load having filled that list first.
        /// </summary>
        private void Load_SystemInfo(XElement dataSourcePackageXElement, XmlNamespaceManager nm) {
            XElement systemInfoXElement = dataSourcePackageXElement.XPathSelectElement(XN.dsp.systemInfo.XPathName(nm), nm);
            if (systemInfoXElement != null) {
                // read default culture
                string defaultLanguage = systemInfoXElement.GetAttributeString(XN.dsp._language);
            CultureInfo defaultCulture;
            // The declared default language is used only when it parses to a culture and is also a
            // designer culture; otherwise the first designer culture is chosen. Example: language
            // "de-DE" with designer cultures [en-US, da-DK] gives en-US, and an empty designer
            // list gives null.
            if (string.IsNullOrEmpty(defaultLanguage) || !CultureInfoHelper.TryGetCultureInfo(defaultLanguage, out defaultCulture) || !this.DesignTimeSupportedCultures.Contains(defaultCulture)) {
                // set the default value
                    defaultCulture = this.DesignTimeSupportedCultures.FirstOrDefault();
                }
                this.DefaultCulture = defaultCulture;
            } else {
                // Without a system info element there is no default culture, even when designer
                // cultures exist.
                this.DefaultCulture = null;
            }
            
            if (systemInfoXElement != null) {
                // ssrs report info
                string dataSourceProviderClassName = systemInfoXElement.GetAttributeString(XN.dsp._dsProviderClassName);
                string erModelMappingGuid = systemInfoXElement.GetAttributeString(XN.dsp._erModelMappingGuid);
                string erModelMappingName = systemInfoXElement.GetAttributeString(XN.dsp._erModelMappingName);
                string erDataModelGuid = systemInfoXElement.GetAttributeString(XN.dsp._erDataModelGuid);
                string erDataModelName = systemInfoXElement.GetAttributeString(XN.dsp._erDataModelName);
                string erSolutionGuid = systemInfoXElement.GetAttributeString(XN.dsp._erSolutionGuid);
                string erSolutionName = systemInfoXElement.GetAttributeString(XN.dsp._erSolutionName);
                // Report info is built only when the flavour attribute equals 1 and a reporting
                // child element exists; in every other case SsrsReportInfo is not assigned here
                // and keeps whatever value it already had.
                int? flavour = systemInfoXElement.GetAttributeInteger(XN.dsp._flavour);
                if (flavour.HasValue && (flavour.Value == 1)) // ssrs report information is available
                {
                    XElement reportingXElement = systemInfoXElement.XPathSelectElement(XN.dsp.reporting.XPathName(nm), nm);
                    if (reportingXElement != null) {
                        string reportId = reportingXElement.GetAttributeString(XN.dsp._reportId);
                        string reportGroupId = reportingXElement.GetAttributeString(XN.dsp._reportGroupId);
                        string dataSourceTypeStr = reportingXElement.GetAttributeString(XN.dsp._dataSourceType);
                        AxDataSourceType dataSourceType;
                        // A missing or unparseable data source type falls back to SSRS.
                        // Enum.TryParse also accepts numeric strings, so "5" parses even when no
                        // member has that value.
                        if (string.IsNullOrEmpty(dataSourceTypeStr) || !Enum.TryParse<AxDataSourceType>(dataSourceTypeStr, out dataSourceType)) {
                            dataSourceType = AxDataSourceType.SSRS; // default Ax data source type if the attribute is missing
                        }
                        this.SsrsReportInfo = new SsrsReportInfo(reportId, reportGroupId, dataSourceProviderClassName, erModelMappingGuid, erModelMappingName, erDataModelGuid, erDataModelName, erSolutionGuid, erSolutionName, dataSourceType);
                    }
                }
            }
        }

        #region Load data sections
        /// <summary>
        /// Returns false only for a section that exists but is malformed; an absent section returns
        /// true with dataSectionDefined false. The out values are reset first so they are defined
        /// on every return path.
        /// </summary>
        private bool Load_DataSection(AxDataSectionType dataSectionType, XElement dataSectionsXElement, XmlNamespaceManager nm, out bool dataSectionDefined, out XmlSchemaSet xmlSchemaSet, out XElement sampleXml, out string errorMessage) {
            dataSectionDefined = false;
            xmlSchemaSet = null;
            sampleXml = null;
            errorMessage = null;
            
            string dataSectionTypeAttributeValue;
            // Maps the section type to the value expected in the dataSection type attribute, e.g.
            // MainData selects the section whose type attribute is "MainData".
            switch (dataSectionType) {
                case AxDataSectionType.GeneralData:
                    dataSectionTypeAttributeValue = GENERAL_DATA_SOURCE_NAME;
                    break;
                case AxDataSectionType.MainData:
                    dataSectionTypeAttributeValue = MAIN_DATA_SOURCE_NAME;
                    break;
                case AxDataSectionType.Parameters:
                    dataSectionTypeAttributeValue = PARAMETERS_DATA_SOURCE_NAME;
                    break;
                default:
                    errorMessage = string.Format("Invalid DataSectionType value '{0}'.", dataSectionType);
                    return false;
            }
            
            // Builds a predicate query of the form element[@attribute = 'value']; the value comes
            // only from the constants above, so it never contains a quote that would break the
            // expression.
            string xPathStr = string.Format("{0}[@{1} = '{2}']", XN.dsp.dataSection.XPathName(nm), XN.dsp._type.XPathName(nm), dataSectionTypeAttributeValue);
            XElement dataSectionXElement = dataSectionsXElement.XPathSelectElement(xPathStr, nm);
            // A missing section is no error: callers check dataSectionDefined to tell "absent"
            // apart from "present and valid".
            if (dataSectionXElement == null) {
                dataSectionDefined = false;
                return true;
            }
            
            // A section that exists must contain a schema element wrapping an xs:schema; if either
            // is missing the whole section counts as invalid.
            XElement xSchema = dataSectionXElement.XPathSelectElement(XN.dsp.schema.XPathName(nm), nm);
            if (xSchema == null) {
                errorMessage = string.Format("A '{0}' XML element is missing.", XN.dsp.schema.XPathName(nm));
                return false;
            }
            
            XElement actualXsd = xSchema.XPathSelectElement(XN.xs.schema.XPathName(nm), nm);
            if (actualXsd == null) {
                errorMessage = string.Format("A '{0}' XML element is missing.", XN.dsp.schema.XPathName(nm));
                return false;
            }
            
            // The inner xs:schema element is saved on its own into memory so the loader gets a
            // standalone XSD document.
            MemoryStream ms = new MemoryStream();
            actualXsd.Save(ms);
            // Rewinds the stream after Save so the loader reads from the first byte instead of the
            // end of the stream.
            ms.Position = 0;
            try {
                // Passes no extra schema streams, so the XSD must stand alone. Only XmlException
                // becomes a false return; any other exception from the loader reaches the caller
                // of Load.
                xmlSchemaSet = XmlSchemaLoader.Load(ms, new Stream[0]);
            } catch (XmlException ex) {
                errorMessage = string.Format("The provided XML schema under the '{0}' element is invalid (Details: {1}).", XN.dsp.schema.XPathName(nm), ex.Message);
                return false;
            }
            
            // preview data
            XElement xPreviewData = dataSectionXElement.XPathSelectElement(XN.dsp.data.XPathName(nm), nm)?.Elements().FirstOrDefault();
            // Preview data is the first child element under the data element; when the data
            // element or its child is missing the section is still defined, with null sample XML.
            if (xPreviewData != null) {
                sampleXml = xPreviewData;
            }
            dataSectionDefined = true;
            return true;
        }
        
        /// <summary>
        /// Creates the data source for a section type only if none exists, then returns it by
        /// looking it up again through the matching property, so an existing data source keeps its
        /// identity across reloads.
        /// </summary>
        private DataSource GetOrAddDataSourceForDataSectionType(AxDataSectionType dataSectionType) {
            switch (dataSectionType) {
                case AxDataSectionType.GeneralData:
                    if (this.GeneralDataSource == null) {
                        // The new data source is an XML data source named after the section
                        // constant; it is added to AdditionalDataSources, and the property read
                        // below finds it through the document's DataSources.
                        DataSource dataSource = new DataSource(this._addInDocument, false) { Name = GENERAL_DATA_SOURCE_NAME, AxDataSectionType = dataSectionType, DataKind = DataKind.Xml };
                        this._addInDocument.AdditionalDataSources.Add(dataSource);
                    }
                    return this.GeneralDataSource;
                case AxDataSectionType.MainData:
                    if (this.MainDataSource == null) {
                        DataSource dataSource = new DataSource(this._addInDocument, false) { Name = MAIN_DATA_SOURCE_NAME, AxDataSectionType = dataSectionType, DataKind = DataKind.Xml };
                        this._addInDocument.AdditionalDataSources.Add(dataSource);
                    }
                    return this.MainDataSource;
                case AxDataSectionType.Parameters:
                    if (this.ParametersDataSource == null) {
                        DataSource dataSource = new DataSource(this._addInDocument, false) { Name = PARAMETERS_DATA_SOURCE_NAME, AxDataSectionType = dataSectionType, DataKind = DataKind.Xml };
                        this._addInDocument.AdditionalDataSources.Add(dataSource);
                    }
                    return this.ParametersDataSource;
                default:
                    // Only the three section types handled above are accepted; Load passes nothing
                    // else, so reaching this point means a new enum value was added without a case
                    // here.
                    throw new Exception(string.Format("Invalid DataSectionType value '{0}'", dataSectionType));
            }
        }
        #endregion
        #region Load labels

        /// <summary>
        /// Replaces both label tables with what the package's labels/label elements hold; labels
        /// from an earlier load are not kept.
        /// </summary>
        private void LoadLabels(XElement dataSourcePackageXElement, XmlNamespaceManager nm) {
            IEnumerable<XElement> labelsXElements = dataSourcePackageXElement.XPathSelectElements(XN.dsp.labels.XPathName(nm) + "/" + XN.dsp.label.XPathName(nm), nm);
            this._codeToLabelMappings = new Dictionary<string, AxLabel>();
            foreach (XElement labelXElement  in labelsXElements) {
                AxLabel label = this.LoadDataSectionLabels_CreateLabel(labelXElement, nm);
                // When two labels share a code, the first one in document order wins and later
                // ones are dropped silently.
                if (!this._codeToLabelMappings.ContainsKey(label.Code)) {
                    this._codeToLabelMappings.Add(label.Code, label);
                }
            }
            
            // Groups labels by section, leaving out null or empty sections. Example: A in "S1", B
            // in "S1" and C with no section give one entry, "S1" mapping to [A, B].
            this._sectionToLabelListMappings = this._codeToLabelMappings.Values.Where(l => !string.IsNullOrEmpty(l.Section)).GroupBy(l => l.Section, l => l).ToDictionary((IGrouping<string, AxLabel> g) => g.Key, (IGrouping<string, AxLabel> g) => g.ToList());
        }
        
        /// <summary>
        /// Builds a label from its code, name and section attributes and its text children; texts
        /// are collected in document order and handed to AxLabel as one list.
        /// </summary>
        private AxLabel LoadDataSectionLabels_CreateLabel(XElement labelXElement, XmlNamespaceManager nm) {
            string labelCode = labelXElement.GetAttributeString(XN.dsp._code);
            string labelName = labelXElement.GetAttributeString(XN.dsp._name);
            string labelSection = labelXElement.GetAttributeString(XN.dsp._section);
            
            // create the label object
            List<AxLabelText> labelTexts = new List<AxLabelText>();
            // Only direct children named dsp text count; any other child element is ignored.
            foreach (XElement textXElement in labelXElement.Elements()) {
                if (textXElement.Name.Equals(XN.dsp.text)) {
                    string language = textXElement.GetAttributeString(XN.dsp._language);
                CultureInfo labelCulture;
                // A text whose language is empty or does not parse to a culture is skipped. The
                // value is added even when the attribute is missing, unlike
                // DeserializeFromProjectData, which skips null values.
                if (!string.IsNullOrEmpty(language) && CultureInfoHelper.TryGetCultureInfo(language, out labelCulture)) {
                        string textValue = textXElement.GetAttributeString(XN.dsp._value);
                        labelTexts.Add(new AxLabelText(labelCulture, textValue));
                    }
                }
            }
            
            return new AxLabel(labelCode, labelName, labelSection, labelTexts);
        }
        #endregion
        #endregion
        
        /// <summary>
        /// Read-only counterpart of GetOrAddDataSourceForDataSectionType: returns null both for
        /// unknown section types and for sections not currently loaded.
        /// </summary>
        public DataSource GetDataSourceFromDataSectionType(AxDataSectionType dataSectionType) {
            switch (dataSectionType) {
                case AxDataSectionType.Parameters:
                    return this.ParametersDataSource;
                case AxDataSectionType.MainData:
                    return this.MainDataSource;
                case AxDataSectionType.GeneralData:
                    return this.GeneralDataSource;
                default:
                    return null;
            }
        }
        
        /// <summary>
        /// Try get a label by its code.
        /// </summary>
        /// <param name="labelCode">The label code.</param>
        /// <param name="label">The resultant label.</param>
        /// <returns>True if a label with the specific code is found.</returns>
        public bool TryGetLabel(string labelCode, out AxLabel label) {
            // Looks up by exact code in the dictionary built by the last load; a null code makes
            // Dictionary.TryGetValue throw ArgumentNullException.
            return this._codeToLabelMappings.TryGetValue(labelCode, out label);
        }
        
        /// <summary>
        /// Try to get a label text for the current UI culture for a specific label.
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="labelText">The resultant label text if a label for the current UI culture is defined.</param>
        /// <returns>True if a label text is found for the current UI culture.</returns>
        public bool TryGetLabelText(AxLabel label, out AxLabelText labelText) {
            // The document's design culture takes precedence; the thread's current UI culture is
            // used only when no design culture is set.
            CultureInfo labelCulture = this.OwnerAddInDocument.DesignCulture ?? CultureInfo.CurrentUICulture;
            return this.TryGetLabelText(label, labelCulture, out labelText);
        }
        
        /// <summary>
        /// Try to get a label text for a specific culture for a specific label.
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="labelText">The resultant label text if a label for the current UI culture is defined.</param>
        /// <param name="language">The language.</param>
        /// <returns>True if a label text is found for current culture.</returns>
        public bool TryGetLabelText(AxLabel label, CultureInfo language, out AxLabelText labelText) {
            // The lookup needs an exact culture match and does not fall back to a parent culture,
            // so a label that only has "en" text returns false when asked for "en-US".
            if (label.LanguageToTexts.TryGetValue(language, out labelText))
                return true;
            return false;
        }
        
        private void OnReloaded() {
            // The null check keeps raising the event harmless when nobody has subscribed.
            if (this.Reloaded != null) {
                this.Reloaded.Invoke(this, new EventArgs());
            }
        }
        
        /// <summary>
        /// Serializes the package to the project XML data.
        /// </summary>
        internal void SerializeToProjectData(XElement dataSourcePackageXElement) {
            // Needs PackageUri to have been set by Load or DeserializeFromProjectData. Relative
            // URIs are written through OriginalString because Uri.AbsoluteUri throws on a relative
            // URI, and DeserializeFromProjectData reads both forms back with
            // UriKind.RelativeOrAbsolute.
            string absoluteUri = this.PackageUri.IsAbsoluteUri ? this.PackageUri.AbsoluteUri : this.PackageUri.OriginalString;
            dataSourcePackageXElement.AddAttribute(XN.axt._uri, absoluteUri);
            
            // The report element is written only when report info exists, and each string
            // attribute only when it is non-empty, so reading it back gives null where nothing was
            // written.
            if (this.SsrsReportInfo != null) {
                XElement ssrsReportInfoXElement = dataSourcePackageXElement.AddElement(XN.axt.ssrsReportInfo);
                if (!string.IsNullOrEmpty(this.SsrsReportInfo.ReportId)) {
                    ssrsReportInfoXElement.AddAttribute(XN.axt._reportId, this.SsrsReportInfo.ReportId);
                }
                if (!string.IsNullOrEmpty(this.SsrsReportInfo.ReportGroupId)) {
                    ssrsReportInfoXElement.AddAttribute(XN.axt._reportGroupId, this.SsrsReportInfo.ReportGroupId);
                }
                if (!string.IsNullOrEmpty(this.SsrsReportInfo.DataSourceProviderClassName)) {
                    ssrsReportInfoXElement.AddAttribute(XN.axt._dataSourceProviderClassName, this.SsrsReportInfo.DataSourceProviderClassName);
                }
                if (!string.IsNullOrEmpty(this.SsrsReportInfo.ErModelMappingGuid)) {
                    ssrsReportInfoXElement.AddAttribute(XN.axt._erModelMappingGuid, this.SsrsReportInfo.ErModelMappingGuid);
                }
                if (!string.IsNullOrEmpty(this.SsrsReportInfo.ErModelMappingName)) {
                    ssrsReportInfoXElement.AddAttribute(XN.axt._erModelMappingName, this.SsrsReportInfo.ErModelMappingName);
                }
                if (!string.IsNullOrEmpty(this.SsrsReportInfo.ErDataModelGuid)) {
                    ssrsReportInfoXElement.AddAttribute(XN.axt._erDataModelGuid, this.SsrsReportInfo.ErDataModelGuid);
                }
                if (!string.IsNullOrEmpty(this.SsrsReportInfo.ErDataModelName)) {
                    ssrsReportInfoXElement.AddAttribute(XN.axt._erDataModelName, this.SsrsReportInfo.ErDataModelName);
                }
                if (!string.IsNullOrEmpty(this.SsrsReportInfo.ErSolutionGuid)) {
                    ssrsReportInfoXElement.AddAttribute(XN.axt._erSolutionGuid, this.SsrsReportInfo.ErSolutionGuid);
                }
                if (!string.IsNullOrEmpty(this.SsrsReportInfo.ErSolutionName)) {
                    ssrsReportInfoXElement.AddAttribute(XN.axt._erSolutionName, this.SsrsReportInfo.ErSolutionName);
                }
                // A data source type cast from a number that matches no enum member is written as
                // SSRS, which keeps the written text parseable by Enum.TryParse when read back.
                if (Enum.GetValues(typeof(AxDataSourceType)).Cast<AxDataSourceType>().Contains(this.SsrsReportInfo.DataSourceType)) {
                    ssrsReportInfoXElement.AddAttribute(XN.axt._dataSourceType, this.SsrsReportInfo.DataSourceType.ToString());
                } else { // set the default type
                    ssrsReportInfoXElement.AddAttribute(XN.axt._dataSourceType, AxDataSourceType.SSRS.ToString());
                }
            }
            
            // The languages element is always written, even with no cultures, so deserialising
            // this output always takes the branch that computes DefaultCulture from its list.
            XElement languagesXElement = dataSourcePackageXElement.AddElement(XN.axt.languages);
            if (this.DefaultCulture != null) {
                languagesXElement.AddAttribute(XN.axt._defaultLanguage, this.DefaultCulture.Name);
            }
            foreach (CultureInfo designerCulture in this.DesignTimeSupportedCultures) {
                XElement languageXElement = languagesXElement.AddElement(XN.axt.language);
                languageXElement.AddAttribute(XN.axt._value, designerCulture.Name);
            }
            
            // Writes every label from the code dictionary with all of its texts; texts are keyed
            // by culture, so at most one text per language is written for a label.
            XElement labelsXElement = dataSourcePackageXElement.AddElement(XN.axt.labels);
            foreach (AxLabel label in this._codeToLabelMappings.Values) {
                XElement labelXElement = labelsXElement.AddElement(XN.axt.label);
                labelXElement.AddAttribute(XN.axt._name, label.Name);
                labelXElement.AddAttribute(XN.axt._code, label.Code);
                labelXElement.AddAttribute(XN.axt._section, label.Section);
                foreach (AxLabelText text in label.LanguageToTexts.Values) {
                    XElement textXElement = labelXElement.AddElement(XN.axt.text);
                    textXElement.AddAttribute(XN.axt._language, text.Language.Name);
                    textXElement.AddAttribute(XN.axt._value, text.Value);
                }
            }
        }
        
        /// <summary>
        /// Deserializes the data package from project XML data.
        /// </summary>
        internal void DeserializeFromProjectData(XElement dataSourcePackageXElement, XmlNamespaceManager xmlNamespaceManager) {
            // The stored URI may be relative or absolute, matching the two forms
            // SerializeToProjectData writes.
            this.PackageUri = new Uri(dataSourcePackageXElement.GetAttributeString(XN.axt._uri), UriKind.RelativeOrAbsolute);
            
            // ssrs report info
            XElement ssrsReportInfoXElement = dataSourcePackageXElement.XPathSelectElement(XN.axt.ssrsReportInfo.XPathName(xmlNamespaceManager), xmlNamespaceManager);
            // SsrsReportInfo is assigned only when the report element is present; without it the
            // property keeps its previous value.
            if (ssrsReportInfoXElement != null) {
                string reportId = ssrsReportInfoXElement.GetAttributeString(XN.axt._reportId);
                string reportGroupId = ssrsReportInfoXElement.GetAttributeString(XN.axt._reportGroupId);
                string dataSourceProviderClassName = ssrsReportInfoXElement.GetAttributeString(XN.axt._dataSourceProviderClassName);
                string erModelMappingGuid = ssrsReportInfoXElement.GetAttributeString(XN.axt._erModelMappingGuid);
                string erModelMappingName = ssrsReportInfoXElement.GetAttributeString(XN.axt._erModelMappingName);
                string erDataModelGuid = ssrsReportInfoXElement.GetAttributeString(XN.axt._erDataModelGuid);
                string erDataModelName = ssrsReportInfoXElement.GetAttributeString(XN.axt._erDataModelName);
                string erSolutionGuid = ssrsReportInfoXElement.GetAttributeString(XN.axt._erSolutionGuid);
                string erSolutionName = ssrsReportInfoXElement.GetAttributeString(XN.axt._erSolutionName);
                string dataSourceTypeStr = ssrsReportInfoXElement.GetAttributeString(XN.axt._dataSourceType);
            	AxDataSourceType dataSourceType;
            	if (string.IsNullOrEmpty(dataSourceTypeStr) || !Enum.TryParse<AxDataSourceType>(dataSourceTypeStr, out dataSourceType)) {
                	dataSourceType = AxDataSourceType.SSRS; // default Ax data source type if the attribute is missing
            	}
                this.SsrsReportInfo = new SsrsReportInfo(reportId, reportGroupId, dataSourceProviderClassName, erModelMappingGuid, erModelMappingName, erDataModelGuid, erDataModelName, erSolutionGuid, erSolutionName, dataSourceType);
            }

            // languages
            this.DesignTimeSupportedCultures = new List<CultureInfo>();
            // Designer cultures must be read before the default language, because the default is
            // accepted only if it is in this list; otherwise the first listed culture, or null, is
            // used, as in Load_SystemInfo.
            XElement languagesXElement = dataSourcePackageXElement.XPathSelectElement(XN.axt.languages.XPathName(xmlNamespaceManager), xmlNamespaceManager);
            if (languagesXElement != null) {
                foreach (XElement languageXElement in languagesXElement.XPathSelectElements(XN.axt.language.XPathName(xmlNamespaceManager), xmlNamespaceManager)) {
                    string lng = languageXElement.GetAttributeString(XN.axt._value);
                    CultureInfo designerCulture;
                    if (!string.IsNullOrEmpty(lng) && CultureInfoHelper.TryGetCultureInfo(lng, out designerCulture)) {
                        this.DesignTimeSupportedCultures.Add(designerCulture);
                    }
                }
                string defaultLanguage = languagesXElement.GetAttributeString(XN.axt._defaultLanguage);
                CultureInfo defaultCulture;
                if (string.IsNullOrEmpty(defaultLanguage) || !CultureInfoHelper.TryGetCultureInfo(defaultLanguage, out defaultCulture) || !this.DesignTimeSupportedCultures.Contains(defaultCulture)) {
                    // set the default value
                    defaultCulture = this.DesignTimeSupportedCultures.FirstOrDefault();
                }
                this.DefaultCulture = defaultCulture;
            } else {
                this.DefaultCulture = null;
            }
            
            // labels
            this._codeToLabelMappings = new Dictionary<string, AxLabel>();
            // Rebuilds the label tables from the labels/label path in project XML using the same
            // rules as LoadLabels: texts with an unparseable language are skipped and the first
            // label with a given code wins.
            foreach (XElement labelXElement in dataSourcePackageXElement.XPathSelectElements(XN.axt.labels.XPathName(xmlNamespaceManager) + "/" + XN.axt.label.XPathName(xmlNamespaceManager), xmlNamespaceManager)) {
                string name = labelXElement.GetAttributeString(XN.axt._name);
                string code = labelXElement.GetAttributeString(XN.axt._code);
                string section = labelXElement.GetAttributeString(XN.axt._section);

                // create an AxLabel object
                List<AxLabelText> texts = new List<AxLabelText>();
                foreach (XElement textXElement in labelXElement.XPathSelectElements(XN.axt.text.XPathName(xmlNamespaceManager), xmlNamespaceManager)) {
                    string language = textXElement.GetAttributeString(XN.axt._language);
                    CultureInfo textCulture;
                    if (!string.IsNullOrEmpty(language) && CultureInfoHelper.TryGetCultureInfo(language, out textCulture)) {
                        string textValue = textXElement.GetAttributeString(XN.axt._value);
                        // Texts without a value attribute are dropped here, while a package load
                        // keeps them with a null value.
                        if (textValue != null) {
                            texts.Add(new AxLabelText(textCulture, textValue));
                        }
                    }
                }
                if (!this._codeToLabelMappings.ContainsKey(code)) {
                    this._codeToLabelMappings.Add(code, new AxLabel(code, name, section, texts));
                }
            }

            // Same section grouping as LoadLabels, so labels with an empty section are only
            // reachable through CodeToLabelMappings.
            this._sectionToLabelListMappings = this._codeToLabelMappings.Values.Where(l => !string.IsNullOrEmpty(l.Section)).GroupBy(l => l.Section, l => l).ToDictionary((IGrouping<string, AxLabel> g) => g.Key, (IGrouping<string, AxLabel> g) => g.ToList());
            // Raises Reloaded even though no data sources were touched; subscribers get the
            // restored labels and cultures, while the section data sources keep whatever the
            // document already holds.
            this.OnReloaded();
        }
    }
}
