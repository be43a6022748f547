using System.Data;
using Cyledex.Examples.Data.TypedDataSets;

namespace Cyledex.Examples.Data.PlainDataSets
{
    public static class DataAccess
    {
        /// <summary>
        /// Loads the Purchase Orders and all related entities into a DataSet.
        /// </summary>
        /// <returns>The requested Purchase Orders and all related entities in a dataset.</returns>
        public static DataTable LoadPurchaseOrders()
        {
            // The typed table is a DataTable, so callers get the same data without depending on
            // typed dataset types.
            return Cyledex.Examples.Data.TypedDataSets.DataAccess.LoadPurchaseOrders();
        }
    }
}
