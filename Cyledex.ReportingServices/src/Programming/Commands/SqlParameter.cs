using System;
using System.Data;
using Cyledex.ReportingServices.Data;

namespace Cyledex.ReportingServices.Programming.Commands
{
    /// <summary>
    /// Describes an SQL parameter.
    /// </summary>
    public class SqlParameter : VariableBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SqlParameter"/> class.
        /// </summary>
        public SqlParameter()
        {
        }

        /// <summary>
        /// Gets or sets the name of the parameter.
        /// </summary>
        public String ParameterName { get; set; }

        /// <summary>
        /// Gets or sets the data type of the parameter.
        /// </summary>
        public DbType DbType { get; set; }

        /// <summary>
        /// Gets or sets the direction of the parameter.
        /// </summary>
        public ParameterDirection Direction { get; set; }
    }
}
