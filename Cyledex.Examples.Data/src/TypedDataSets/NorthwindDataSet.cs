using System.Data;

namespace Cyledex.Examples.Data.TypedDataSets
{
    /// <summary>
    /// The purchase-order tables of the Northwind sample database. The relations link each purchase
    /// order to its details, supplier and employee, and each detail to its product. They make no
    /// constraints, so the tables can be filled in any order.
    /// </summary>
    public class NorthwindDataSet : DataSet
    {
        public NorthwindDataSet()
        {
            DataSetName = "NorthwindDataSet";
            Tables.AddRange(new DataTable[] { Purchase_Orders, Purchase_Order_Details, Suppliers, Products, Employees });
            Relations.Add(new DataRelation("SuppliersPurchase Orders", Suppliers.Columns["ID"], Purchase_Orders.Columns["Supplier ID"], false));
            Relations.Add(new DataRelation("EmployeesPurchase Orders", Employees.Columns["ID"], Purchase_Orders.Columns["Created By"], false));
            Relations.Add(new DataRelation("Purchase OrdersPurchase Order Details", Purchase_Orders.Columns["Purchase Order ID"], Purchase_Order_Details.Columns["Purchase Order ID"], false));
            Relations.Add(new DataRelation("ProductsPurchase Order Details", Products.Columns["ID"], Purchase_Order_Details.Columns["Product ID"], false));
        }

        public Purchase_OrdersDataTable Purchase_Orders { get; } = new Purchase_OrdersDataTable();
        public Purchase_Order_DetailsDataTable Purchase_Order_Details { get; } = new Purchase_Order_DetailsDataTable();
        public SuppliersDataTable Suppliers { get; } = new SuppliersDataTable();
        public ProductsDataTable Products { get; } = new ProductsDataTable();
        public EmployeesDataTable Employees { get; } = new EmployeesDataTable();

        public class Purchase_OrdersDataTable : DataTable
        {
            public Purchase_OrdersDataTable() : base("Purchase Orders")
            {
                Columns.Add("Purchase Order ID", typeof(int));
                Columns.Add("Supplier ID", typeof(int));
                Columns.Add("Created By", typeof(int));
                Columns.Add("Creation Date", typeof(System.DateTime));
                Columns.Add("Shipping Fee", typeof(decimal));
            }
        }

        public class Purchase_Order_DetailsDataTable : DataTable
        {
            public Purchase_Order_DetailsDataTable() : base("Purchase Order Details")
            {
                Columns.Add("ID", typeof(int));
                Columns.Add("Purchase Order ID", typeof(int));
                Columns.Add("Product ID", typeof(int));
                Columns.Add("Quantity", typeof(decimal));
                Columns.Add("Unit Cost", typeof(decimal));
            }
        }

        public class SuppliersDataTable : DataTable
        {
            public SuppliersDataTable() : base("Suppliers")
            {
                Columns.Add("ID", typeof(int));
                Columns.Add("Company", typeof(string));
                Columns.Add("Last Name", typeof(string));
                Columns.Add("First Name", typeof(string));
            }
        }

        public class ProductsDataTable : DataTable
        {
            public ProductsDataTable() : base("Products")
            {
                Columns.Add("ID", typeof(int));
                Columns.Add("Product Code", typeof(string));
                Columns.Add("Product Name", typeof(string));
                Columns.Add("Standard Cost", typeof(decimal));
            }
        }

        public class EmployeesDataTable : DataTable
        {
            public EmployeesDataTable() : base("Employees")
            {
                Columns.Add("ID", typeof(int));
                Columns.Add("Last Name", typeof(string));
                Columns.Add("First Name", typeof(string));
                Columns.Add("Job Title", typeof(string));
            }
        }
    }
}
