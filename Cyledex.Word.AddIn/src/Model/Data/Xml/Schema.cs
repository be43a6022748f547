/*
 * Holds the XML schema of an XML data source, built from an XSD file, from a ready XmlSchemaSet,
 * or by inferring an XSD from a sample XML file. Every route ends with an XmlSchemaSet in XsdSet.
 * DxsManager turns that set into the namespace manager and the root elements that SchemaObject
 * exposes, and the file watch then starts. The public factories show load problems in a message
 * box and return null, while a restore through Deserialize throws instead. Serialize stores the
 * origin, the source path and every schema of the set inline, so Deserialize can rebuild the set
 * without reading the source files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Cyledex.Word.AddIn.Properties;
using System.Windows;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.XPath;
using Cyledex.Xml;
using System.IO;

namespace Cyledex.Word.AddIn.Model.Data.Xml
{
    class Schema : SchemaBase<Schema>, IDisposable
    {
        #region Fields

        // Constants
        private const string ATTRIBUTE_SCHEMA_ORIGIN = "Origin";
        private const string ATTRIBUTE_SCHEMA_XSD_FILE_PATH = "XsdFilePath";
        private const string ATTRIBUTE_SCHEMA_SAMPLE_XML_FILE_PATH = "SampleXmlFilePath";

        private const string NODE_SCHEMA_XSD_LIST = "XsdList";
        private const string NODE_SCHEMA_MAIN_XSD = "MainXsd";
        private const string NODE_SCHEMA_REFERENCED_XSD = "ReferencedXsd";
        private const string NODE_SCHEMA_SAMPLE_XML = "SampleXml";
        private const string ELEMENT_SCHEMA_XML_NAMESPACE_MAPPING_LIST = "XmlNamespaceMappings";
        private const string ELEMENT_SCHEMA_XML_NAMESPACE_MAPPING = "XmlNamespaceMapping";
        private const string ATTRIBUTE_SCHEMA_XML_NAMESPACE_MAPPING_PREFIX = "Prefix";
        private const string ATTRIBUTE_SCHEMA_XML_NAMESPACE_MAPPING_NAME = "Name";

        /// <summary>
        /// Taken from DxsManager on each successful load and read by Serialize for the saved prefix
        /// mappings; it stays null until a load has succeeded.
        /// </summary>
        XmlNamespaceManager _xmlNamespaceManager;

        #endregion

        #region Constructors

        internal Schema(DataSource ownerDataSource)
            : base(ownerDataSource)
        {
        }

        #endregion

        #region Properties

        public override SchemaObject SchemaObject
        {
            // Reports Valid for whatever RootDxsElements holds, even before any load has set it.
            get { return SchemaObject.Valid(OwnerDataSource, RootDxsElements); }
        }

        public XmlNamespaceManager XmlNamespaceManager
        {
            get { return _xmlNamespaceManager; }
        }

        public IEnumerable<DxsElement> RootDxsElements { get; private set; }

        public SchemaOrigin Origin { get; private set; }

        public string XsdFilePath { get; private set; }
        public string SampleXmlFilePath { get; private set; }

        public XmlSchemaSet XsdSet { get; private set; }

        public override string InputSchemaFilePath
        {
            // Only the path that matches Origin is meaningful, because each load route sets the
            // other one to null.
            get { return Origin == SchemaOrigin.SampleXml ? SampleXmlFilePath : XsdFilePath; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns null when loading fails, and by then ImportSchema has already shown the reason
        /// to the user.
        /// </summary>
        public static Schema CreateFromXsd(DataSource ownerDataSource, string xsdFileName)
        {
            var result = new Schema(ownerDataSource);
            if (!result.ImportSchema(xsdFileName))
                return null;
            return result;
        }

        /// <summary>
        /// The set is taken as given, with no compile or check here. The set overload of
        /// ImportSchema always returns true, and XsdFilePath stays unset.
        /// </summary>
        public static Schema CreateFromXsd(DataSource ownerDataSource, XmlSchemaSet xmlSchemaSet)
        {
            var result = new Schema(ownerDataSource);
            if (!result.ImportSchema(xmlSchemaSet))
                return null;
            return result;
        }

        /// <summary>
        /// The string is the sample XML file path. If the file cannot be read, InferSchema shows a
        /// message and this returns null, while errors raised during inference itself propagate.
        /// </summary>
        public static Schema CreateFromSampleXml(DataSource ownerDataSource, string xsdFileName)
        {
            var result = new Schema(ownerDataSource);
            if (!result.InferSchema(xsdFileName))
                return null;
            return result;
        }

        private bool ImportSchema(string xsdFileName)
        {
            // The path is stored relative to the document where possible and turned back into an
            // absolute path for loading, so the stored form is what Serialize later writes.
            XsdFilePath = UtilityMethods.GetRelativePathFromAbsolute(xsdFileName, OwnerDataSource.OwnerAddInDocument.DocumentFilePath);
            SampleXmlFilePath = null;

            XmlSchemaSet set = null;

            try
            {
                List<string> errors;
                set = XmlSchemaLoader.Load(UtilityMethods.GetAbsolutePath(XsdFilePath, OwnerDataSource.OwnerAddInDocument.DocumentFilePath), out errors);
                // Compile messages of warning severity are collected as well, so a schema that
                // raises only warnings is still rejected here.
                if (errors != null && errors.Count > 0)
                {
                    string stringError = "";
                    // Example: two messages A and B give "\r\n\r\n1) A\r\n\r\n2) B", which is
                    // appended after the warning text.
                    for (int i = 0; i < errors.Count; i++)
                    {
                        stringError += String.Format("\r\n\r\n{0}) {1}", i + 1, errors[i]);
                    }
                    NotificationBox.ShowWarning(string.Format("The schema is not valid or dependencies are missing. Check the errors below:{1}", OwnerDataSource.Name, stringError));
                    return false;
                }
                if (set == null)
                {
                    NotificationBox.ShowWarning(string.Format("Error occurred while importing XML Schema of the data source '{0}'. The schema is not valid.", OwnerDataSource.Name));
                    return false;
                }
                else if (set.GlobalElements.Count == 0)
                {
                    // A set without global elements offers no root element to bind to, so it is
                    // refused even though it compiled.
                    NotificationBox.ShowWarning("The imported schema is valid but it does not define any root (global) elements.");
                    return false;
                }
            }
            catch (IOException)
            {
                MessageBox.Show("The chosen file is locked, is not a valid Xsd schema or doesn't exist.", "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }
            catch (UnauthorizedAccessException exc)
            {
                MessageBox.Show(string.Format("The file could not be loaded. {0}", exc.Message), "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }
            catch (Exception exc)
            {
                // Read errors thrown as plain Exception by the loader's SchemaValidationCallback
                // land in this catch, after the more specific file-access cases.
                MessageBox.Show(string.Format("XML Schema of the data source '{0}' could not be loaded because it is invalid: {1}", OwnerDataSource.Name, exc.ToString()), "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }

            // Only a successfully loaded set reaches the shared set-up in the other overload.
            return ImportSchema(set);
        }


        private bool ImportSchema(XmlSchemaSet xmlSchemaSet)
        {
            // XsdFilePath is left as it was, so a schema created straight from a set has no source
            // path.
            Origin = SchemaOrigin.Xsd;
            SampleXmlFilePath = null;

            this.XsdSet = xmlSchemaSet;


            // The namespace manager and the root elements are replaced together, so both always
            // describe the current XsdSet.
            var dxsManager = new DxsManager(this.XsdSet);
            this._xmlNamespaceManager = dxsManager.XmlNamespaceManager;
            this.RootDxsElements = dxsManager.GeRootDxsElements();


            StartWatchingForAssemblyFileChange();

            OwnerDataSource.OwnerAddInDocument.MarkAsDirty();
            return true;
        }

        private bool InferSchema(string sampleXmlFilePath)
        {
            // Origin and the cleared XsdFilePath are set before the file is read, so they stay
            // changed even when loading fails below.
            Origin = SchemaOrigin.SampleXml;
            XsdFilePath = null;
            SampleXmlFilePath = UtilityMethods.GetRelativePathFromAbsolute(sampleXmlFilePath, OwnerDataSource.OwnerAddInDocument.DocumentFilePath);

            XDocument sample;
            try
            {
                // Loading through XDocument checks that the sample is well-formed XML and reports
                // read problems before inference starts.
                sample = XDocument.Load(UtilityMethods.GetAbsolutePath(SampleXmlFilePath, OwnerDataSource.OwnerAddInDocument.DocumentFilePath));
            }
            catch (XmlException exc)
            {
                MessageBox.Show(string.Format("The chosen file is not a valid XML file: {0}", exc.Message), "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }
            catch (IOException)
            {
                MessageBox.Show("The chosen file is locked or doesn't exist.", "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }
            catch (UnauthorizedAccessException exc)
            {
                MessageBox.Show(string.Format("The file could not be loaded. {0}", exc.Message), "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }
            catch (Exception exc)
            {
                MessageBox.Show(string.Format("XML Schema of the data source '{0}' could not be loaded due to an error. Details: {1}", OwnerDataSource.Name, exc.ToString()), "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }

            // The parsed document is saved into memory and rewound so that XsdInference reads a
            // fresh stream. Exceptions from inference fall outside the try above and reach the
            // caller.
            MemoryStream stream = new MemoryStream();
            sample.Save(stream);
            stream.Position = 0;
            XsdSet = XsdInference.Infer(stream);

            if (XsdSet == null)
            {
                MessageBox.Show(string.Format("Error occurred while inferring XML Schema for the data source '{0}'.", OwnerDataSource.Name));
                return false;
            }

            var dxsManager = new DxsManager(this.XsdSet);
            this._xmlNamespaceManager = dxsManager.XmlNamespaceManager;
            this.RootDxsElements = dxsManager.GeRootDxsElements();

            StartWatchingForAssemblyFileChange();

            OwnerDataSource.OwnerAddInDocument.MarkAsDirty();
            return true;
        }

        /// <summary>
        /// Restores the schema from saved project data. The source path is taken as stored, and the
        /// set is built from the embedded schema streams rather than from the source file. Failures
        /// throw instead of showing messages, and unlike the load routes this method does not mark
        /// the document dirty.
        /// </summary>
        private void PopulateFromProjectData(SchemaOrigin origin, string sourceFilePath, Stream mainXsdStream, IEnumerable<Stream> referencedXsdStreams)
        {
            Origin = origin;

            if (Origin == SchemaOrigin.SampleXml)
            {
                XsdFilePath = null;
                SampleXmlFilePath = sourceFilePath;
            }
            else
            {
                XsdFilePath = sourceFilePath;
                SampleXmlFilePath = null;
            }

            // The stream overload of the loader throws on any schema error, so the null check
            // below handles only a loader that returned no set.
            XsdSet = XmlSchemaLoader.Load(mainXsdStream, referencedXsdStreams);

            if (XsdSet == null)
            {
                throw new Exception(string.Format("XML Schema of the data source '{0}' could not be loaded due to unknown error.", OwnerDataSource.Name));
            }

            var dxsManager = new DxsManager(this.XsdSet);
            this._xmlNamespaceManager = dxsManager.XmlNamespaceManager;
            this.RootDxsElements = dxsManager.GeRootDxsElements();

            StartWatchingForAssemblyFileChange();
        }

        /// <summary>
        /// Reloads from the source file. A non-empty SampleXmlFilePath selects inference plus a
        /// fresh PreviewData; otherwise the XSD is imported again.
        /// </summary>
        public override void RefreshSchema()
        {
            try
            {
                if (!string.IsNullOrEmpty(SampleXmlFilePath))
                {
                    InferSchema(InputSchemaFilePath);

                    if (OwnerDataSource != null)
                    {
                        // The preview is built only when OwnerDataSource is set, and its sample is
                        // loaded again from the same resolved path.
                        var previewData = new PreviewData
                        {
                            SampleXml = System.Xml.Linq.XElement.Load(UtilityMethods.GetAbsolutePath(SampleXmlFilePath, OwnerDataSource.OwnerAddInDocument.DocumentFilePath)),
                            SampleXmlUrl = UtilityMethods.GetRelativePathFromAbsolute(InputSchemaFilePath, OwnerDataSource.OwnerAddInDocument.DocumentFilePath)
                        };
                        OwnerDataSource.PreviewData = previewData;
                    }
                }
                else
                {
                    ImportSchema(InputSchemaFilePath);
                }
            }
            catch
            {
                // Any exception, including one from inference or from loading the preview, ends up
                // here and skips the change notification. A false return from the load methods
                // still reaches the notification.
                MessageBox.Show("The chosen file is locked, is not a valid Xsd schema or doesn't exist.", "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // An empty property name follows the INotifyPropertyChanged convention that all
            // properties have changed.
            OnPropertyChanged("");
        }

        #endregion

        #region ProjectData serialization

        /// <summary>
        /// An absolute source path is converted first. An existing local file becomes relative to
        /// the document, while a path with a host part, or one that does not exist, is kept as it
        /// is. A string that new Uri cannot parse leaves isLocalFile false, so that string is kept
        /// unchanged too.
        /// </summary>
        public override void Serialize(XElement schemaXElement)
        {
            if (UtilityMethods.IsRelativePath(InputSchemaFilePath, OwnerDataSource.OwnerAddInDocument.DocumentFilePath) == false)
            {
                bool isLocalFile = false;
                try
                {
                    isLocalFile = String.IsNullOrEmpty(new Uri(InputSchemaFilePath).Host);
                }
                catch { } //This is to handle non-Url file names

                if (isLocalFile && System.IO.File.Exists(InputSchemaFilePath))
                {
                    // Writing back to the property that InputSchemaFilePath reads from leaves the
                    // other path untouched.
                    if (Origin == SchemaOrigin.SampleXml)
                    {
                        SampleXmlFilePath = UtilityMethods.GetRelativePathFromAbsolute(InputSchemaFilePath, OwnerDataSource.OwnerAddInDocument.DocumentFilePath);
                    }
                    else
                    {
                        XsdFilePath = UtilityMethods.GetRelativePathFromAbsolute(InputSchemaFilePath, OwnerDataSource.OwnerAddInDocument.DocumentFilePath);
                    }
                }
                else
                {
                    if (Origin == SchemaOrigin.SampleXml)
                    {
                        SampleXmlFilePath = InputSchemaFilePath;
                    }
                    else
                    {
                        XsdFilePath = InputSchemaFilePath;
                    }
                }
                OnPropertyChanged("");
            }

            // Add new data to the schema.

            schemaXElement.AddAttribute(ATTRIBUTE_SCHEMA_ORIGIN, (int)Origin);
            // Origin goes out just above as an integer. Deserialize later uses it, together with
            // these two path attributes, to pick the source path.
            schemaXElement.AddAttribute(ATTRIBUTE_SCHEMA_XSD_FILE_PATH, XsdFilePath);
            schemaXElement.AddAttribute(ATTRIBUTE_SCHEMA_SAMPLE_XML_FILE_PATH, SampleXmlFilePath);

            var xsdListRoot = schemaXElement.AddElement(NODE_SCHEMA_XSD_LIST);

            var mainSchema = xsdListRoot.AddElement(NODE_SCHEMA_MAIN_XSD);
            var mainSchemaStream = new MemoryStream();
            // The first schema the set enumerates is stored as MainXsd and every other one as
            // ReferencedXsd, and Deserialize feeds them back in that split. Each schema is written
            // to a memory stream and rewound before XElement.Load reads it.
            XsdSet.Schemas().Cast<XmlSchema>().First().Write(mainSchemaStream);
            mainSchemaStream.Position = 0;
            mainSchema.Add(XElement.Load(mainSchemaStream));

            foreach (var cs in XsdSet.Schemas().Cast<XmlSchema>().Skip(1))
            {
                var child = xsdListRoot.AddElement(NODE_SCHEMA_REFERENCED_XSD);
                var s = new MemoryStream();
                cs.Write(s);
                s.Position = 0;
                child.Add(XElement.Load(s));
            }

            var xmlNamespaceMappings = schemaXElement.AddElement(ELEMENT_SCHEMA_XML_NAMESPACE_MAPPING_LIST);
            // Prefix mappings come from the namespace manager, without the reserved xml prefix.
            foreach (var kvp in XmlNamespaceManager.GetNamespacesInScope(XmlNamespaceScope.ExcludeXml))
            {
                var mapping = xmlNamespaceMappings.AddElement(ELEMENT_SCHEMA_XML_NAMESPACE_MAPPING);
                mapping.AddAttribute(ATTRIBUTE_SCHEMA_XML_NAMESPACE_MAPPING_PREFIX, kvp.Key);
                mapping.AddAttribute(ATTRIBUTE_SCHEMA_XML_NAMESPACE_MAPPING_NAME, kvp.Value);
            }
        }

        public override void Deserialize(XElement schemaXElement)
        {
            // When the Origin attribute is absent, a non-empty sample XML path means SampleXml and
            // anything else means Xsd.
            SchemaOrigin? versionMytrSchemaAdaptorType = schemaXElement.GetAttributeEnum<SchemaOrigin>(ATTRIBUTE_SCHEMA_ORIGIN);
            if (versionMytrSchemaAdaptorType == null)
            {
                var xsdFilePath = schemaXElement.GetAttributeString(ATTRIBUTE_SCHEMA_XSD_FILE_PATH);
                var sampleXmlFilePath = schemaXElement.GetAttributeString(ATTRIBUTE_SCHEMA_SAMPLE_XML_FILE_PATH);
                if (!string.IsNullOrEmpty(sampleXmlFilePath))
                    versionMytrSchemaAdaptorType = SchemaOrigin.SampleXml;
                else
                    versionMytrSchemaAdaptorType = SchemaOrigin.Xsd;
            }

            string source;
            if (versionMytrSchemaAdaptorType.Value == SchemaOrigin.SampleXml)
            {
                source = schemaXElement.GetAttributeString(ATTRIBUTE_SCHEMA_SAMPLE_XML_FILE_PATH);
            }
            else
            {
                source = schemaXElement.GetAttributeString(ATTRIBUTE_SCHEMA_XSD_FILE_PATH);
            }

            var mainSchemaStream = new MemoryStream();
            var writer = XmlWriter.Create(mainSchemaStream);
            // WriteContentTo writes the schema inside MainXsd without its wrapper element. Flush
            // is needed before rewinding, or buffered content would be missing from the stream. If
            // MainXsd is absent, the selection is null and this line throws.
            schemaXElement.XPathSelectElement("XsdList/MainXsd").WriteContentTo(writer);
            writer.Flush();
            mainSchemaStream.Position = 0;

            // With no ReferencedXsd elements the array is empty, and only the main schema is
            // loaded.
            var referencedSchemaElements = schemaXElement.XPathSelectElements("XsdList/ReferencedXsd").ToArray();
            var refrencedSchemaStreams = new MemoryStream[referencedSchemaElements.Length];
            for (int index = 0; index < referencedSchemaElements.Length; index++)
            {
                refrencedSchemaStreams[index] = new MemoryStream();
                writer = XmlWriter.Create(refrencedSchemaStreams[index]);
                referencedSchemaElements[index].WriteContentTo(writer);
                writer.Flush();
                refrencedSchemaStreams[index].Position = 0;
            }

            PopulateFromProjectData(versionMytrSchemaAdaptorType.Value, source, mainSchemaStream, refrencedSchemaStreams);
        }

        #endregion
    }
}
