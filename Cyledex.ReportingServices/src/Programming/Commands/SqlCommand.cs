/*
 * Runs a SQL statement through an ADO.NET provider factory and turns chosen result tables into DTS
 * lists of complex objects. OnExecute calls ExecuteDbCommand, which opens a connection, binds the
 * Parameters collection, lets the subclass set the command text through PrepareDbCommand, and
 * fills a DataSet. Each SqlResult then picks one table by ResultSetIndex, and every row becomes a
 * new instance of its RecordType whose fields are filled by column name, after provider-specific
 * cleanup in ProcessDataTableCellValue and conversion to DTS values. The finished list is stored
 * in that result's Value, and database failures are reported to the ExecutionContext.
 */
using System;
using System.Linq;
using Cyledex.Dml;
using System.Data.Common;
using System.Data;
using System.Data.SqlTypes;
using Cyledex.ReportingServices.Data;
using Cyledex.CyledexTypeSystem.Data;
using Cyledex.CyledexTypeSystem.Metadata;
using Cyledex.CyledexTypeSystem.Metadata.Converters;

namespace Cyledex.ReportingServices.Programming.Commands
{
    /// <summary>
    /// Base class for SQL commands.
    /// </summary>
    public abstract class SqlCommand : Command
    {
        private ManagedCollection<SqlParameter> _parameters;
        private ManagedCollection<SqlResult> _results;

        /// <summary>
        /// The DML property for the <see cref="ConnectionString"/> property.
        /// </summary>
        public static readonly ManagedProperty<String> ConnectionStringProperty
            = RegisterProperty<SqlCommand, String>(o => o.ConnectionString);

        /// <summary>
        /// The DML property for the <see cref="DataProvider"/> property.
        /// </summary>
        public static readonly ManagedProperty<SqlDataProvider> DataProviderProperty
            = RegisterProperty<SqlCommand, SqlDataProvider>(o => o.DataProvider);

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlCommand"/> class.
        /// </summary>
        public SqlCommand()
        {
            // Both collections are given this command as their owner.
            _parameters = new ManagedCollection<SqlParameter>(this);
            _results = new ManagedCollection<SqlResult>(this);
        }

        /// <summary>
        /// Gets or sets the connection string.
        /// </summary>
        public String ConnectionString
        {
            get { return GetValue(ConnectionStringProperty); }
            set { SetValue(ConnectionStringProperty, value); }
        }

        /// <summary>
        /// Gets or sets the data provider.
        /// </summary>
        public SqlDataProvider DataProvider
        {
            get { return GetValue(DataProviderProperty); }
            set { SetValue(DataProviderProperty, value); }
        }

        /// <summary>
        /// Gets the SQL parameters.
        /// </summary>
        public ManagedCollection<SqlParameter> Parameters
        {
            get { return _parameters; }
        }

        /// <summary>
        /// Gets the results.
        /// </summary>
        public ManagedCollection<SqlResult> Results
        {
            get { return _results; }
        }

        /// <summary>
        /// Called by <see cref="ExecutionNode.Execute"/> when the node may execute.
        /// </summary>
        /// <param name="context">The execution context.</param>
        protected override void OnExecute(ExecutionContext context)
        {
            // Stays null only when ExecuteDbCommand throws, and the catch returns before it is
            // read.
            DataTable[] resultDts = null;
            try
            {
                // schemaOnly is false, so rows are loaded and not just column metadata.
                resultDts = ExecuteDbCommand(schemaOnly: false); //use the de-facto SqlDataAdapter abstraction for reading data
            }
            catch (Exception ex)
            {
                // Connection, command and factory failures, and an unsupported DataProvider, all
                // end here, so no result receives a value.
                context.AddError(String.Format("SQL execution error occurred: {0}", ex.Message));  //something really bad
                return;
            }

            //no error
            TypeManager dtsTypeManager = GetAncestorOrSelf<IDtsScope>().DtsTypeManager;

            foreach (SqlResult result in Results)
            {
                // An index past the returned tables throws, and Execute reports it as an unknown
                // system error. For example, a batch with two SELECT statements yields tables 0
                // and 1.
                DataTable dataTable = resultDts[result.ResultSetIndex];

                // The list type is looked up or created once per record type in the scope's type
                // manager.
                ListType listType = dtsTypeManager.GetOrAddListType(result.RecordType);
                DtsList dtsList = listType.CreateInstance();
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    DtsObject dtsObject = result.RecordType.CreateInstance();
                    // The object joins the list before its fields are filled, so a row that fails
                    // conversion still leaves a partly filled object in the list.
                    dtsList.AddItem(dtsObject);

                    PopulateDtsObjectFromDataRow(dataRow, dtsObject, dtsTypeManager, result.AutoMap, context);

                    // Checked after each row, so the first row with a conversion error stops the
                    // whole command, and this result and any later ones keep their previous Value.
                    if (context.IsExecutionErroneous)
                    {
                        return;
                    }
                }

                // Reached only when every row of this table converted without error.
                result.Value = dtsList;
            }
        }

        private void PopulateDtsObjectFromDataRow(DataRow dataRow, DtsObject dtsObject, TypeManager dtsTypeManager, bool autoMap, ExecutionContext context)
        {
            // Every column is visited; columns with no field of the same name on the record type
            // are skipped when the lookup returns null.
            foreach (DataColumn dataColumn in dataRow.Table.Columns)
            {
                FieldValue dtsFieldValue;

                if (autoMap)
                {
                    dtsFieldValue = dtsObject.TryGetFieldValue(dataColumn.ColumnName);
                }
                else
                {
                    throw new NotImplementedException("Manual mapping not implemnented yet.");
                }

                if (dtsFieldValue != null)
                {
                    object cellValue = dataRow[dataColumn];
                    // DBNull becomes a plain null before provider processing and conversion.
                    if (cellValue == DBNull.Value)
                    {
                        cellValue = null;
                    }

                    cellValue = ProcessDataTableCellValue(cellValue);

                    // A converter is created for each cell, always bound to the scope's type
                    // manager.
                    DotNetToDtsConverter converter = new DotNetToDtsConverter(dtsTypeManager);
                    ConversionError[] conversionErrors;
                    DtsValueBase convertedValue = converter.GetDtsObjectFromClrObject(cellValue, out conversionErrors);    //Convert the value from the DataTable to DTS

                    // The errors are recorded but the converted value is still assigned below; the
                    // caller stops after the current row.
                    if (conversionErrors != null)
                    {
                        String errors = ConversionError.ConcatenateArrayToString(conversionErrors);
                        context.AddError(String.Format("Execution interupted due to CLR to DTS conversion error:{0}{1}", Environment.NewLine, errors));
                    }

                    dtsFieldValue.Value = convertedValue;   //set the result to the DTS object
                }
            }
        }

        private object ProcessDataTableCellValue(object cellValue)
        {
            // Only SQL Server values get extra processing; Oracle and MySQL values pass through
            // unchanged.
            switch (DataProvider)
            {
                case SqlDataProvider.SqlServer:
                    return ProcessDataTableCellValue_SqlServer(cellValue);
                case SqlDataProvider.Oracle:
                    return cellValue;
                case SqlDataProvider.MySql:
                    return cellValue;
                default:
                    throw new System.Exception(String.Format("DataProvider value '{0}' is invalid or unsupported.", DataProvider));
            }
        }

        /// <summary>
        /// Unwraps System.Data.SqlTypes structures into plain CLR values. For example, a SqlDecimal
        /// holding 12.50 becomes the decimal 12.50, a null SqlDecimal becomes null, and an Int32
        /// passes through unchanged.
        /// </summary>
        private object ProcessDataTableCellValue_SqlServer(object cellValue)
        {
            if (cellValue == null)
            {
                return null;
            }

            if (cellValue is SqlDecimal)
            {
                SqlDecimal sqlDecimal = (SqlDecimal)cellValue;
                if (sqlDecimal.IsNull)
                {
                    return null;
                }
                else
                {
                    return sqlDecimal.Value;
                }
            }
            else if (cellValue is SqlDouble)
            {
                SqlDouble sqlDouble = (SqlDouble)cellValue;
                if (sqlDouble.IsNull)
                {
                    return null;
                }
                else
                {
                    return sqlDouble.Value;
                }
            }
            else if (cellValue.GetType().Name.Equals("SqlGeography"))
            {
            	// Values whose runtime type is named SqlGeography, matched by simple type name
            	// only, are replaced by null.
            	return null;
            }
            else
            {
                return cellValue;
            }
        }

        /// <summary>
        /// Executes the <see cref="DbCommand"/> on the <see cref="DbConnection"/>.
        /// </summary>
        /// <param name="schemaOnly">If <c>true</c>, executes the command in schema-only mode.</param>
        /// <returns>The tables of the result set.</returns>
        protected DataTable[] ExecuteDbCommand(Boolean schemaOnly)
        {
            // The provider invariant name selects which registered DbProviderFactory builds the
            // connection, command and adapter.
            String invariantName;
            switch (DataProvider)
            {
                case SqlDataProvider.SqlServer:
                    invariantName = "System.Data.SqlClient";
                    break;
                case SqlDataProvider.Oracle:
                    throw new NotImplementedException();
                case SqlDataProvider.MySql:
                    invariantName = "MySql.Data.MySqlClient";
                    break;
                default:
                    throw new System.Exception(String.Format("DataProvider value '{0}' is invalid or unsupported.", DataProvider));
            }

            // Throws when no factory is registered under that name; OnExecute catches this and
            // records it as an SQL execution error.
            DbProviderFactory factory = DbProviderFactories.GetFactory(invariantName);
            using (DbConnection dbConnection = factory.CreateConnection())
            {
                dbConnection.ConnectionString = ConnectionString;
                dbConnection.Open();

                DbCommand dbCommand = dbConnection.CreateCommand();

                foreach (SqlParameter parameter in Parameters)
                {
                    DbParameter dbParameter = dbCommand.CreateParameter();
                    // Each SqlParameter is copied onto a new provider parameter. A null DTS value
                    // is sent as DBNull, because ADO.NET treats a null parameter Value as not
                    // supplied instead of SQL NULL.
                    dbCommand.Parameters.Add(dbParameter);
                    dbParameter.ParameterName = parameter.ParameterName;
                    dbParameter.DbType = parameter.DbType;
                    dbParameter.Direction = parameter.Direction;
                    dbParameter.Value = (parameter.Value != null) ? parameter.Value.ConvertToClrValue() : DBNull.Value;      //Value converter needed
                }

                // Runs after the parameters are bound, so the subclass only has to set the command
                // type and text.
                PrepareDbCommand(dbCommand);

                DbDataAdapter dataAdapter = factory.CreateDataAdapter();
                dataAdapter.SelectCommand = dbCommand;

                // Fill adds one table per result set in the order the statement returns them,
                // which is the order ResultSetIndex refers to.
                DataSet ds = new DataSet();
                if (schemaOnly)
                {
                    // FillSchema with SchemaType.Source loads only column metadata, so the
                    // returned tables have no rows.
                    dataAdapter.FillSchema(ds, SchemaType.Source);
                }
                else
                {
                    dataAdapter.Fill(ds);
                }

                dbConnection.Close();

                // The tables are returned as an array in DataSet order; the using block disposes
                // the connection even if Fill throws.
                return ds.Tables.Cast<DataTable>().ToArray();
            }
        }

        /// <summary>
        /// Called each time the <see cref="DbCommand"/> is executed - sets the command text and initiates execution.
        /// </summary>
        /// <param name="dbCommand">The database command to prepare.</param>
        protected abstract void PrepareDbCommand(DbCommand dbCommand);
    }
}
