using Cyledex.Documents.Reporting.Resources;
using System;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Linq;
using Cyledex.Documents.Reporting.TemplateManagement.Metadata.Xml;

namespace Cyledex.Documents.Reporting.TemplateManagement.Metadata
{
    // <xs:complexType name="dataSourceDefinition">
    //    <xs:all>
    //        <xs:element name="schema" minOccurs="0" maxOccurs="1" type="dataSourceSchemaType"/>
    //        <xs:element name="previewData" minOccurs="0" maxOccurs="1" type="dataSourcePreviewDataType"/>
    //    </xs:all>

    //    <xs:attribute name="name" use="required" type="xs:string"/>
    //    <xs:attribute ref="dataKind" use="required"/>
    //    <xs:attribute name="isDefault" use="optional" type="xs:boolean"/>
    // </xs:complexType>

    /// <summary>
    /// Represents the definition of a data source. A data source is an information structure defined by the template designer
    /// and populated by the caller with the actual data used to generate a document.
    /// </summary>
    [ComVisible(true)]
    public class DataSource
    {
        private string _name;
        private DataKind _dataKind;
        private bool _isDefault = false;
        private SchemaBase _schema=null;
        private IPreviewData _previewData=null;

        /// <summary>
        /// Leaves the name null, IsDefault false and DataKind at its default value, for the caller
        /// to fill in.
        /// </summary>
        internal DataSource() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSource"/> class with the specified data kind.
        /// </summary>
        /// <param name="dataKind">The <see cref="DataKind"/> of the new data source.</param>
        public DataSource(DataKind dataKind)
        {
            // Only this constructor marks a source as default. IsDefault has no public setter, so
            // the flag is fixed at construction.
            _dataKind = dataKind;
            setIsDefault(true);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSource"/> class with the specified data kind and name.
        /// </summary>
        /// <param name="dataKind">The <see cref="DataKind"/> of the new data source.</param>
        /// <param name="name">The name of the new data source.</param>
        public DataSource(DataKind dataKind, string name)
        {
            // A named source is never the default one.
            _dataKind = dataKind;
            Name = name;
        }

        /// <summary>
        /// Gets or sets the name of the data source. 
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="DataKind"/> of the data source.
        /// </summary>
        public DataKind DataKind 
        {
            get
            {
                return _dataKind;
            }
            set
            {
                // When the kind changes, the current schema is validated against the new kind
                // first. If validation throws, the old kind is kept.
                if (_dataKind == value)
                {
                    return;
                }

                validateSchema(value, _schema);
                _dataKind = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this is a default data source.
        /// </summary>
        public bool IsDefault
        {
            get { return _isDefault; }
        }

        private void setIsDefault(bool val)
        {
            _isDefault = val;
        }

        /// <summary>
        /// Gets or sets the <see cref="SchemaBase"/> object associated with the data source.
        /// </summary>
        /// <remarks>
        /// The type of the returned object depends upon the <see cref="DataKind"/> of the data source:
        /// - for data source with DataKind==DataKind.Xml, schema objects are of type Cyledex.Documents.Reporting.TemplateManagement.Metadata.Xml.Schema;
        /// Setting this property to <c>null</c> removes the currently associated schema with the data source.
        /// </remarks>
        public SchemaBase Schema
        {
            get { return _schema; }
            set
            {
                // Validation happens before the assignment, so a rejected schema leaves the
                // previous one in place.
                if (_schema == value)
                {
                    return;
                }

                validateSchema(this.DataKind, value);
                _schema = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="IPreviewData"/> object with the data source's preview data.
        /// </summary>
        /// <remarks>
        /// The type of the returned object depends upon the <see cref="DataKind"/> of the data source:
        /// - for data source with DataKind==DataKind.Xml, schema objects are of type Cyledex.Documents.Reporting.TemplateManagement.Metadata.Xml.PreviewData;
        /// </remarks>
        public IPreviewData PreviewData
        {
            get { return _previewData; }
            set
            {
                if (_previewData == value)
                {
                    return;
                }

                // A rejected object throws before the assignment, so the previous preview data
                // stays.
                validatePreviewData(this.DataKind, value);
                _previewData = value;
            }
        }

        private void validateSchema(DataKind dataKind, SchemaBase schema)
        {
            if (schema == null)
            {
                return;
            }

            // For Xml, the schema's exact runtime type must be Xml.Schema, so subclasses are
            // rejected too. Other kinds accept any schema object.
            if (dataKind == DataKind.Xml && schema.GetType() != typeof(Xml.Schema))
            {
                throw new Exception(string.Format(Errors.SchemaIncorrectObjectTypeFormatStr, dataKind));
            }
        }

        private void validatePreviewData(DataKind dataKind, IPreviewData previewData)
        {
            if (previewData == null)
            {
                return;
            }

            // The same exact-type rule applies to preview data under DataKind.Xml.
            if (dataKind == DataKind.Xml && previewData.GetType() != typeof(Xml.PreviewData))
            {
                throw new Exception(string.Format(Errors.PreviewDataIncorrectObjectTypeFormatStr, dataKind));
            }
        }

        /// <summary>
        /// The name is written only for a non-default source, while isDefault is always written.
        /// </summary>
        internal void SaveToXml(XElement dataSourceXElement)
        {
            if (!IsDefault)
            {
                XmlBuilder.SetAttribute(dataSourceXElement, "name", Name);
            }
            XmlBuilder.SetAttribute(dataSourceXElement, "isDefault", XmlBuilder.ToXmlString(IsDefault));
            // The enum's numeric value is stored, so renaming members does not change saved files,
            // but renumbering them does.
            XmlBuilder.SetAttribute(dataSourceXElement, "dataKind", ((int)DataKind).ToString());
            if (Schema != null)
            {
                XElement schemaXElement = XmlBuilder.AddElement(dataSourceXElement, "schema");
                Schema.WriteToXml(schemaXElement);
            }
            if (PreviewData != null)
            {
                // A preview data failure is rethrown with the source name and the full text of the
                // original exception, and the original exception object is not kept.
                try
                {
                    XElement previewDataXElement = XmlBuilder.AddElement(dataSourceXElement, "previewData");
                    PreviewData.Serialize(previewDataXElement);
                }
                catch(Exception e)
                {
                    throw new Exception(string.Format(Errors.ErrorSerializingPreviewDataFormatStr, Name, e.ToString()));
                }

            }
        }
    }
}
