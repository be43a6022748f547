using System.Data;
using System.Linq;
using Cyledex.Examples.Data.Properties;
using Npgsql;

namespace Cyledex.Examples.Data.TypedDataSets.NorthwindDataSetTableAdapters
{
    /// <summary>
    /// Fills a table of NorthwindDataSet from the database the NorthwindConnectionString setting
    /// names: every column of the table from the database column of the same name.
    /// </summary>
    public abstract class NorthwindTableAdapter
    {
        public int Fill(DataTable dataTable)
        {
            string columns = string.Join(", ", dataTable.Columns.Cast<DataColumn>().Select(c => "\"" + c.ColumnName + "\""));
            using (var connection = new NpgsqlConnection(Settings.Default.NorthwindConnectionString))
            using (var adapter = new NpgsqlDataAdapter("SELECT " + columns + " FROM \"" + dataTable.TableName + "\"", connection))
            {
                return adapter.Fill(dataTable);
            }
        }
    }

    public class Purchase_OrdersTableAdapter : NorthwindTableAdapter { }
    public class Purchase_Order_DetailsTableAdapter : NorthwindTableAdapter { }
    public class SuppliersTableAdapter : NorthwindTableAdapter { }
    public class ProductsTableAdapter : NorthwindTableAdapter { }
    public class EmployeesTableAdapter : NorthwindTableAdapter { }
}
