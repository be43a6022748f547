using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;
using Cyledex.Documents.Reporting.TemplateManagement.Metadata.Xml;

namespace Cyledex.Documents.Reporting.TemplateManagement.Metadata
{
	/// <summary>
	/// Represents a data source associated with a template.
	/// </summary>
	public class DataSource
	{
		private DataKind _dataKind;
		private SchemaBase _schema;
		private string _name;
		private bool _isDefault;

		internal DataSource()
		{
		}

		/// <summary>
		/// Instantiates new instance of this class.
		/// </summary>
		/// <param name="dataKind">Sets the <see cref="DataKind"/> property.</param>
		public DataSource(DataKind dataKind)
		{
			_dataKind = dataKind;
			// Only the single-argument constructor marks the source as default; a default source
			// is written without a name attribute.
			Set_isDefault(true);
		}

		/// <summary>
		/// Instantiates new instance of this class.
		/// </summary>
		/// <param name="dataKind">Sets the <see cref="DataKind"/> property.</param>
		/// <param name="name">Sets the <see cref="Name"/> property.<br></br></param>
		public DataSource(DataKind dataKind, string name)
		{
			_dataKind = dataKind;
			Name = name;
		}

		/// <summary>
		/// An arbitrary name assigned to this data source.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
			}
		}

		/// <summary>
		/// The data kind of this data source.
		/// </summary>
		public DataKind DataKind
		{
			get { return _dataKind; }
			set
			{
				if (_dataKind == value)
					return;

				// Checked against the current schema before the kind changes, so a failing check
				// leaves the old kind in place.
				CheckDataKindAndSchemaCompatibility(value, _schema);

				_dataKind = value;
			}
		}

		/// <summary>
		/// Returns <see lang="true"/> is this is the default data source with which the template is linked to,
		/// otherwise returns <see lang="false"/>.
		/// </summary>
		public bool IsDefault
		{
			get { return _isDefault; }
		}

		private void Set_isDefault(bool value)
		{
			_isDefault = value;
		}

		/// <summary>
		/// Optional. A schema or a data structure associated with this data source.
		/// </summary>
		public SchemaBase Schema
		{
			get { return _schema; }
			set
			{
				if (_schema == value)
					return;

				// A null schema always passes; only an Xml kind restricts the schema type.
				CheckDataKindAndSchemaCompatibility(this.DataKind, value);

				_schema = value;
			}
		}

		private void CheckDataKindAndSchemaCompatibility(DataKind dataKind, SchemaBase schema)
		{
			if (schema == null)
				return;

			// The exact type is compared, so a subclass of Xml.Schema is rejected too.
			if (dataKind == DataKind.Xml && schema.GetType() != typeof(Xml.Schema))
			{
				throw new Exception(string.Format("DataSource with DataKind '{0}' must have schema of type '{1}'", dataKind, typeof(Xml.Schema).FullName));
			}
		}

		internal void WriteXml(XElement owner)
		{
			// The name is written only for non-default sources, and ReadXml reads it back under
			// the same rule.
			if (!IsDefault)
				owner.SetAttribute("name", Name);

			owner.SetAttribute("isDefault", XmlAttributeHelper.FormatBoolean(IsDefault));
			// The kind is stored as its integer value, e.g. Xml is written as "2".
			owner.SetAttribute("type", ((int)DataKind).ToString());

			if (Schema != null)
			{
				XElement schemaElement = owner.GetOrAddElement("schema");
				Schema.WriteSchema(schemaElement);
			}
		}

		internal void ReadXml(XElement source)
		{
			// A missing isDefault attribute reads as false, so such a source is then named.
			Set_isDefault(source.GetBooleanAttribute("isDefault").GetValueOrDefault(false));

			if (!IsDefault)
			{
				Name = source.GetAttributeValue("name");
			}

			// The kind is assigned before the schema is read, so the schema setter checks against
			// the loaded kind.
			DataKind = source.GetAttributeOrDefault<DataKind>("type").Value;

			XElement schemaElement = source.XPathSelectElement("schema");
			if (schemaElement != null)
			{
				SchemaBase schema;

				switch (DataKind)
				{
					// For this kind a stored schema element is skipped and Schema stays null.
					case DataKind.DotNetObject:
						schema = null;
						break;

					case DataKind.Xml:
						schema = new Xml.Schema();
						break;

					case DataKind.DtsObject:
						schema = null;
						break;

					default:
						// An integer with no DataKind member ends up here whenever a schema
						// element is present.
						throw new Exception(string.Format("Unsupported data kind '{0}'", DataKind.ToString()));
				}

				if (schema != null)
				{
					schema.ReadSchema(schemaElement);
					Schema = schema;
				}
			}
		}
	}
}
