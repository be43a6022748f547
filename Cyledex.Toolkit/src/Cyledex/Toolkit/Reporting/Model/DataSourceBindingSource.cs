using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Model
{
    /// <summary>
    /// Describes a binding source that specifies a path to a particular data source.
    /// </summary>
    [ComVisible(true)]
    public record DataSourceBindingSource : IBindingSource
    {
        /// <summary>
        /// The constructor is private, so instances come only from Get. Record equality compares
        /// DataSourceName by ordinal comparison, so two instances with the same name are equal.
        /// </summary>
        private DataSourceBindingSource(string dataSourceName)
        {
            DataSourceName = dataSourceName;
        }

        /// <summary>
        /// Returns a new <see cref="DataSourceBindingSource"/> with the provided <paramref name="dataSourceName"/>.
        /// </summary>
        /// <param name="dataSourceName">The data source name to associate with the resulting <see cref="DataSourceBindingSource"/>.</param>
        /// <returns>A new <see cref="DataSourceBindingSource"/> with the provided <paramref name="dataSourceName"/>.</returns>
        public static DataSourceBindingSource Get(string dataSourceName)
        {
            return new DataSourceBindingSource(dataSourceName);
        }

        /// <summary>
        /// Returns the data source name with which this <see cref="DataSourceBindingSource"/> instance is associated.
        /// </summary>
        public string DataSourceName { get; private set; }

        /// <summary>
        /// Returns a string that represents the current <see cref="IBindingSource"/>.
        /// </summary>
        /// <returns>A string that represents the current <see cref="IBindingSource"/>.</returns>
        public override string ToString()
        {
            // Replaces the record's generated member listing with the bare name. A null name
            // yields null here.
            return DataSourceName;
        }
    }
}
