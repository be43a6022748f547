using System;
using System.Data;
using System.Data.Common;
using Cyledex.Dml;

namespace Cyledex.ReportingServices.Programming.Commands
{
    /// <summary>
    /// Executes an SQL text query.
    /// </summary>
    public class SqlQueryCommand : SqlCommand
    {
        /// <summary>
        /// The DML property for the <see cref="SqlText"/> property.
        /// </summary>
        public static readonly ManagedProperty<String> SqlTextProperty
            = RegisterProperty<SqlQueryCommand, String>(o => o.SqlText);

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlQueryCommand"/> class.
        /// </summary>
        public SqlQueryCommand()
        {
        }

        /// <summary>
        /// Gets or sets the SQL text of the query.
        /// </summary>
        public String SqlText
        {
            get { return GetValue(SqlTextProperty); }
            set { SetValue(SqlTextProperty, value); }
        }

        /// <summary>
        /// Sets the command type and the command text of the <see cref="DbCommand"/>.
        /// </summary>
        /// <param name="dbCommand">The database command to prepare.</param>
        protected override void PrepareDbCommand(DbCommand dbCommand)
        {
            // Plain text mode: SqlText runs as given, and values should reach it only through
            // named parameters.
            dbCommand.CommandType = CommandType.Text;
            // A null SqlText leaves the command without text, so execution fails and is reported
            // as an SQL error.
            dbCommand.CommandText = SqlText;
        }
    }
}
