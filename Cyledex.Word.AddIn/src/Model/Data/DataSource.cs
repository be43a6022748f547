/*
 * Named source of bound data owned by an AddInDocument, holding a data kind, an optional schema
 * and optional preview data. The default data source has a fixed display name and ignores renames.
 * Changing the data kind discards the schema. Replacing the schema or the preview data disposes
 * the old object, moves the PropertyChanged subscription to the new one and raises the matching
 * change event; changes inside either object are forwarded as the same events. Serialize and
 * Deserialize handle the settings plus Schema and PreviewData child elements, picking the concrete
 * schema and preview classes by data kind.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Markup;
using System.Xml.Linq;
using System.ComponentModel;
using System.Xml.XPath;
using Cyledex.Xml;
using Cyledex.Word.AddIn.Model.Data.DotNetObject;
using Cyledex.Word.AddIn.Model;
using System.Windows.Threading;

namespace Cyledex.Word.AddIn.Model.Data
{
    /// <summary>
    /// Defines a data source object
    /// </summary>
    class DataSource : BusinessObject<DataSource>, IBindingSource, IDisposable
    {
        /// <summary>
        /// Written for every data source, because the default source carries no Name attribute.
        /// </summary>
        internal const string ATTRIBUTE_IS_DEFAULT = "IsDefault";
        private const string ATTRIBUTE_NAME = "Name";
        private const string ATTRIBUTE_DATA_KIND = "DataKind";
        private const string NODE_SCHEMA = "Schema";


        private AddInDocument _ownerAddInDocument;
        private string _name;
        private DataKind _dataKind;

        private ISchema _schema;
        private IPreviewData _previewData;

        #region Construction
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ownerAddInDocument"><see cref="AddInDocument"/> to which this data source will belong.</param>
        public DataSource(AddInDocument ownerAddInDocument, bool isDefault)
        {
            _ownerAddInDocument = ownerAddInDocument;

            // IsDefault is set before Validate, so for the default source the name rule sees
            // "(default)" and passes. A new non-default source has no name yet and fails the rule
            // with an error.
            IsDefault = isDefault;

            // New data sources start as DotNetObject until Deserialize or the DataKind setter
            // changes the kind.
            _dataKind = DataKind.DotNetObject;

            Validate();
        }

        #endregion

        #region General Properties

        public AddInDocument OwnerAddInDocument
        {
            get { return _ownerAddInDocument; }
        }

        /// <summary>
        /// Gets the name of the data source
        /// </summary>
        public string Name
        {
            // The default source reports "(default)" whatever _name holds, and assignments to its
            // name are ignored.
            get { return IsDefault ? "(default)" : _name; }
            set
            {
                if (IsDefault)
                {
                    return;
                }

                if (_name == value)
                {
                    return;
                }

                _name = value;
                OnPropertyChanged(ATTRIBUTE_NAME);
            }
        }

        /// <summary>
        /// Gets or sets the data kind of the data source
        /// </summary>
        public DataKind DataKind
        {
            get { return _dataKind; }

            set
            {
                if (_dataKind == value)
                {
                    return;
                }

                _dataKind = value;

                // A change of kind drops the current schema; the Schema setter disposes it and
                // raises SchemaChanged.
                Schema = null;

                OnPropertyChanged(ATTRIBUTE_DATA_KIND);
            }
        }
        #endregion

        #region IBindingSource members
        /// <summary>
        /// Indicates if the binding source represents data from this data source
        /// </summary>
        public bool IsDefault { get; private set; }

        bool IBindingSource.IsDataContext { get { return false; } }

        internal AxDataSectionType AxDataSectionType { get; set; }
        #endregion

        #region Data sources members

        /// <summary>
        /// Raised when the value of the <see cref="Schema"/> property has been changed.
        /// </summary>
        public event EventHandler SchemaChanged;

        /// <summary>
        /// Raised when the value of the <see cref="PreviewData"/> property has been changed.
        /// </summary>
        public event EventHandler PreviewDataChanged;

        /// <summary>
        /// Gets or sets the schema for the data source
        /// </summary>
        public ISchema Schema
        {
            get
            {
                return _schema;
            }

            set
            {
                if (_schema == value)
                {
                    return;
                }

                // The outgoing schema is unsubscribed before it is disposed, so it can no longer
                // raise SchemaChanged on this source.
                if (_schema != null)
                {
                    _schema.PropertyChanged -= Schema_PropertyChanged;
                    _schema.Dispose();
                }

                _schema = value;

                if (_schema != null)
                {
                    _schema.PropertyChanged += Schema_PropertyChanged;
                }

                // Also raised when the schema is set to null.
                OnSchemaChanged();
            }
        }


        public SchemaObject SchemaObject
        {
            get
            {
                // Without a schema, the source returns SchemaObject.Valid built from itself and
                // null instead of SchemaObject.Null.
                if (Schema != null)
                {
                    return Schema.SchemaObject;
                }

                return SchemaObject.Valid(this, null);
            }
        }

        
        public IPreviewData PreviewData
        {
            get
            {
                return _previewData;
            }

            set
            {
                if (_previewData == value)
                {
                    return;
                }

                // The old preview data is detached and disposed before the new one is attached, in
                // the same way as the schema.
                if (_previewData != null)
                {
                    _previewData.PropertyChanged -= PreviewData_PropertyChanged;
                    _previewData.Dispose();
                }

                _previewData = value;

                if (_previewData != null)
                {
                    _previewData.PropertyChanged += PreviewData_PropertyChanged;
                }

                // A new preview data object raises PreviewDataChanged, as do property changes
                // inside the preview data.
                OnPreviewDataChanged();
            }
        }
        #endregion

        #region Operations

        public void RemoveSchema()
        {
            // Clearing the schema through the setter disposes it and raises SchemaChanged before
            // the owner document is marked dirty.
            Schema = null;
            _ownerAddInDocument.MarkAsDirty();
        }

        public void RemovePreviewData()
        {
            PreviewData = null;
            _ownerAddInDocument.MarkAsDirty();
        }

        /// <summary>
        /// Serializes the data source settings
        /// </summary>
        /// <param name="dsXElement">The target <see cref="XElement"/></param>
        public void Serialize(XElement dsXElement)
        {
            // The default source writes no Name because its name is fixed.
            if (!IsDefault)
            {
                dsXElement.AddAttribute(ATTRIBUTE_NAME, Name);
            }
            dsXElement.AddAttribute(ATTRIBUTE_IS_DEFAULT, UtilityMethods.ConvertBoolToXmlAttributeString(IsDefault));

            // The data kind is stored as its integer value, which BindingManager-style readers
            // parse back with GetAttributeEnum.
            dsXElement.AddAttribute(ATTRIBUTE_DATA_KIND, ((int)DataKind).ToString());

            if (Schema != null)
            {
                // A schema failure is rethrown with the data source name and the original
                // exception as the inner exception, so it propagates out of Serialize.
                try
                {
                    XElement schemaXElement = dsXElement.AddElement(NODE_SCHEMA);
                    Schema.Serialize(schemaXElement);
                }
                catch (Exception ex)
                {
                    throw new Exception("Schema of the data source '" + Name + "' could not be saved due to an unknown error. Details: " + ex.ToString(), ex);
                }

            }

            if (PreviewData != null)
            {
                try
                {
                    XElement schemaXElement = dsXElement.AddElement("PreviewData");
                    PreviewData.Serialize(schemaXElement);
                }
                catch (Exception ex)
                {
                    throw new Exception("PreviewData of the data source '" + Name + "' could not be saved due to an unknown error. Details: " + ex.ToString(), ex);
                }
            }

        }

        /// <summary>
        /// Deserializes the data source as part of deserializing the <see cref="AddInDocument"/>
        /// </summary>
        /// <param name="dsXElement">The data source XML element</param>
        public void Deserialize(XElement dsXElement)
        {
            // Only a non-default source reads its name; the default source keeps its fixed one.
            if (!IsDefault)
            {
                Name = dsXElement.GetAttributeString(ATTRIBUTE_NAME);
            }

            // DataKind is read before the schema because setting a different kind clears Schema.
            // Reading the kind afterwards would discard the schema just loaded.
            DataKind = dsXElement.GetAttributeEnum<DataKind>(ATTRIBUTE_DATA_KIND).Value;

            try
            {
                var schemaXElement = dsXElement.XPathSelectElement(NODE_SCHEMA);

                if (schemaXElement != null)
                {
                    ISchema schema;

                    // The schema class must match the data kind; for example, DataKind.Xml builds
                    // an Xml.Schema owned by this source.
                    switch (DataKind)
                    {
                        case DataKind.DotNetObject:
                            schema = new DotNetObject.Schema(this);
                            break;
                        case DataKind.Xml:
                            schema = new Xml.Schema(this);
                            break;
                        case DataKind.DtsObject:
                            schema = new CyledexObject.Schema(this);
                            break;
                        default:
                            throw new Exception(string.Format("Unsupported data source kind '{0}'", DataKind.ToString()));
                    }

                    // The schema is fully loaded before it is assigned, so SchemaChanged fires
                    // once with a loaded schema. If loading throws, Schema keeps its previous
                    // value.
                    schema.Deserialize(schemaXElement);

                    Schema = schema;
                }
            }
            catch (Exception ex)
            {
                // Schema load errors are shown to the user and the document is marked dirty
                // instead of aborting, so the preview data is still attempted.
                NotificationBox.ShowError("The schema was not loaded due to an unknown error: " + ex.ToString());
                _ownerAddInDocument.MarkAsDirty();
            }

            try
            {
                var previewDataXElement = dsXElement.XPathSelectElement("PreviewData");

                if (previewDataXElement != null)
                {
                    IPreviewData previewData;
                    switch (DataKind)
                    {
                        case DataKind.DotNetObject:
                            previewData = null;
                            break;
                        case DataKind.Xml:
                            previewData = new Xml.PreviewData();
                            break;
                        case DataKind.DtsObject:
                            previewData = null;
                            break;
                        default:
                            throw new Exception(string.Format("Unsupported data source kind '{0}'", DataKind.ToString()));
                    }

                    previewData.Deserialize(previewDataXElement);

                    PreviewData = previewData;
                }
            }
            catch (Exception ex)
            {
                // As with the schema, a failure is shown and the document is marked dirty, and
                // PreviewData keeps its previous value.
                NotificationBox.ShowError("The project data was not loaded due to an unknown error: " + ex.ToString());
                _ownerAddInDocument.MarkAsDirty();
            }
        }

        #endregion

        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Disposes the schema, which for schemas derived from SchemaBase also disposes their file
        /// watcher.
        /// </summary>
        public virtual void Dispose()
        {
            if (Schema != null)
            {
                Schema.Dispose();
            }
        }

        #region Event raisers
        /// <summary>
        /// Raises the dedicated event first and then the Schema property notification. It also runs
        /// for every property change inside the schema.
        /// </summary>
        void OnSchemaChanged()
        {
            if (SchemaChanged != null)
            {
                SchemaChanged(this, new EventArgs());
            }

            OnPropertyChanged("Schema");
        }

        void OnPreviewDataChanged()
        {
            if (PreviewDataChanged != null)
            {
                PreviewDataChanged(this, new EventArgs());
            }

            OnPropertyChanged("PreviewData");
        }
        #endregion

        #region Events Handlers
        private void Schema_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnSchemaChanged();
        }

        private void PreviewData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPreviewDataChanged();
        }
        #endregion

        #region Validation Rules
        protected override void SetValidationRules()
        {
            base.SetValidationRules();

            AddValidationRule(ATTRIBUTE_NAME, ValidationRule_Name);
        }

        /// <summary>
        /// Fails with an error when the name is null or empty. The default source always passes
        /// because its Name is "(default)".
        /// </summary>
        private static bool ValidationRule_Name(DataSource target, ValidationContext context)
        {
            if (string.IsNullOrEmpty(target.Name))
            {
                context.Message = "Name property is not set.";
                context.Severity = Severity.Error;
                return false;
            }

            return true;
        }
        #endregion
    }

    /// <summary>
    /// Observable list of data sources that raises collection change notifications when sources are
    /// added or removed.
    /// </summary>
    class DataSourceList : ObservableCollection<DataSource>
    {
        public DataSourceList()
        {
        }
    }
}
