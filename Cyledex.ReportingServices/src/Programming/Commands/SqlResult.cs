using System;
using Cyledex.CyledexTypeSystem.Metadata;
using Cyledex.ReportingServices.Data;
using Cyledex.CyledexTypeSystem.Data;
using Cyledex.Dml;

namespace Cyledex.ReportingServices.Programming.Commands
{
    /// <summary>
    /// Describes how to map a SQL result to a list of complex objects..
    /// </summary>
    public class SqlResult : VariableBase
    {
        /// <summary>
        /// The DML property for the <see cref="ResultSetIndex"/> property.
        /// </summary>
        public static readonly ManagedProperty<Int32> ResultSetIndexProperty
            = RegisterProperty<SqlResult, Int32>(o => o.ResultSetIndex);

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlResult"/> class.
        /// </summary>
        public SqlResult()
        {
        }

        /// <summary>
        /// Gets or sets the record type.
        /// </summary>
        public ComplexType RecordType { get; set; }

        /// <summary>
        /// Gets or sets the index of the table in the result set.
        /// </summary>
        public Int32 ResultSetIndex
        {
            // Zero-based position of the table among the result sets returned by one command
            // execution.
            get { return GetValue(ResultSetIndexProperty); }
            set { SetValue(ResultSetIndexProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to automatically map record fields by their names
        /// or not automatically map any record fields (in this case specific mapping must be provided).
        /// </summary>
        public Boolean AutoMap { get; set; }
    }
}
