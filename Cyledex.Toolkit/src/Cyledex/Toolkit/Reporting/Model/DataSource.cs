using System;
using System.Linq;
using System.Runtime.InteropServices;
using Cyledex.Toolkit.Reporting.Model.DataObjects;

namespace Cyledex.Toolkit.Reporting.Model
{
    /// <summary>A named data source of a template and the schema of its data.</summary>
    [ComVisible(true)]
    public class DataSource : ModelObject
    {
        private DataSourceSchema _schema;
        private DataSourceProvider2 _resultProvider;

        public DataSource(string name)
        {
            Name = name;
        }

        internal DataSource(DataSourceModel dataSourceMdo) : base(dataSourceMdo)
        {
            Name = dataSourceMdo.GetName();
            _schema = DataSourceSchema.FromSchemaObject(dataSourceMdo.ValueType);
        }

        public string Name { get; }

        public DataSourceSchema Schema
        {
            get => _schema;
            set
            {
                if (ReferenceEquals(_schema, value))
                    return;
                _schema = value;
                _resultProvider = null;
                OwnerTemplate?.ScriptingEngineArtifacts.ResetScriptingSchema(this);
                OnPropertyChanged(nameof(Schema));
            }
        }

        /// <summary>The value of the data source as the template's scripting language sees it.</summary>
        internal Result Result => (_resultProvider ??= OwnerTemplate.GetResultProviderFactory().CreateDataSourceBinding(this)).Result;

        internal ScriptingEngineDataSourceSchema ScriptingEngineSchema => OwnerTemplate.ScriptingEngineArtifacts.GetScriptingSchema(this);

        public override string ToString() => Name;
    }

    [ComVisible(true)]
    public class DataSourceCollection : ModelObjectCollection<DataSource>
    {
        internal DataSourceCollection(Template template) : base(template)
        {
        }

        public bool TryGet(string name, out DataSource dataSource)
        {
            dataSource = this.FirstOrDefault(d => d.Name == name);
            return dataSource != null;
        }
    }

    /// <summary>Describes the shape of a data source's data.</summary>
    [ComVisible(true)]
    public abstract class DataSourceSchema
    {
        private protected DataSourceSchema(string name)
        {
            Name = name;
        }

        private protected DataSourceSchema(DataSourceBase schemaMdo) : this(schemaMdo.Name)
        {
        }

        public string Name { get; }

        /// <summary>The model schema of a stored schema object; null stays null.</summary>
        internal static DataSourceSchema FromSchemaObject(DataSourceBase schemaMdo)
        {
            return schemaMdo switch
            {
                null => null,
                XmlSchemaSource xmlSchemaSource => new XmlDataSourceSchema(xmlSchemaSource),
                HdmDataSourceSchemaDataObject hdmSchema => new HdmDataSourceSchema(hdmSchema),
                _ => throw new ValueOfUnsupportedTypeException(schemaMdo),
            };
        }
    }
}
