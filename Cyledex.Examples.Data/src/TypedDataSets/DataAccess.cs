/*
 * Fills the purchase order, purchase order detail, supplier, product and employee tables of one
 * typed dataset through their generated table adapters, then returns only the purchase orders
 * table. The other tables stay in the same dataset, so related rows remain reachable through the
 * dataset's relations.
 */
using Cyledex.Examples.Data.TypedDataSets.NorthwindDataSetTableAdapters;

namespace Cyledex.Examples.Data.TypedDataSets
{
    public static class DataAccess
    {
        /// <summary>
        /// Loads the Purchase Orders and all related entities into a DataSet.
        /// </summary>
        /// <returns>The requested Purchase Orders and all related entities in a dataset.</returns>
        public static NorthwindDataSet.Purchase_OrdersDataTable LoadPurchaseOrders()
        {
            NorthwindDataSet ds = new NorthwindDataSet();

            Purchase_OrdersTableAdapter purchaseOrdersTableAdapter = new Purchase_OrdersTableAdapter();
            // Each Fill call loads its adapter's query results into the matching table of the
            // shared dataset.
            purchaseOrdersTableAdapter.Fill(ds.Purchase_Orders);

            Purchase_Order_DetailsTableAdapter purchaseOrderDetailsTableAdapter = new Purchase_Order_DetailsTableAdapter();
            purchaseOrderDetailsTableAdapter.Fill(ds.Purchase_Order_Details);

            SuppliersTableAdapter suppliersTableAdapter = new SuppliersTableAdapter();
            suppliersTableAdapter.Fill(ds.Suppliers);

            ProductsTableAdapter productsTableAdapter = new ProductsTableAdapter();
            productsTableAdapter.Fill(ds.Products);

            EmployeesTableAdapter employeesTableAdapter = new EmployeesTableAdapter();
            employeesTableAdapter.Fill(ds.Employees);

            return ds.Purchase_Orders;
        }
    }
}
