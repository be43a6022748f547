using System.Collections.Generic;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.DataSources.DotNetObject;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    /// <summary>
    /// The format a user gives a data source's schema in.
    /// </summary>
    public class DataSourceUserFormat
    {
        public static readonly DataSourceUserFormat Xml = new DataSourceUserFormat("XML");
        public static readonly DataSourceUserFormat DotNetObject = new DataSourceUserFormat(".NET Object");
        public static readonly DataSourceUserFormat Unknown = new DataSourceUserFormat("Unknown");

        private DataSourceUserFormat(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>
        /// The formats a user can choose.
        /// </summary>
        public static IEnumerable<DataSourceUserFormat> All { get; } = new[] { Xml, DotNetObject };

        /// <summary>
        /// The format of the data source's schema; null while it has none.
        /// </summary>
        public static DataSourceUserFormat Get(DataSource dataSource) => dataSource.Schema switch
        {
            XmlDataSourceSchema => Xml,
            DotNetObjectDataSourceSchema => DotNetObject,
            _ => null,
        };

        public override string ToString() => Name;
    }
}
