using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Schema;
using Cyledex.Examples.Data.PlainDataSets;
using Npgsql;
using Xunit;

namespace Cyledex.Examples.Data.Tests
{
    /// <summary>
    /// Loads northwind.sql into the database the library's NorthwindConnectionString names by default.
    /// </summary>
    public class NorthwindDatabase
    {
        public NorthwindDatabase()
        {
            string script = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "northwind.sql"));
            using (var connection = new NpgsqlConnection("Host=localhost;Database=northwind;Username=northwind;Password=northwind"))
            using (var command = new NpgsqlCommand(script, connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }
    }

    public class PurchaseOrdersTests : IClassFixture<NorthwindDatabase>
    {
        [Fact]
        public void TypedDataSetLinksOrdersToTheirRows()
        {
            var orders = Cyledex.Examples.Data.TypedDataSets.DataAccess.LoadPurchaseOrders();

            Assert.Equal(2, orders.Rows.Count);
            DataRow order = orders.Select("[Purchase Order ID] = 11").Single();
            Assert.Equal("Supplier B", order.GetParentRow("SuppliersPurchase Orders")["Company"]);
            Assert.Equal("Ward", order.GetParentRow("EmployeesPurchase Orders")["Last Name"]);
            DataRow[] details = order.GetChildRows("Purchase OrdersPurchase Order Details");
            Assert.Equal(new[] { "Syrup", "Rice" }, details.Select(d => d.GetParentRow("ProductsPurchase Order Details")["Product Name"]));
            Assert.Equal(new DateTime(2011, 3, 2), order["Creation Date"]);
        }

        [Fact]
        public void PlainTableBecomesNestedXml()
        {
            XElement xml = new DataTableToXmlConverter(DataAccess.LoadPurchaseOrders()).GetXml();

            Assert.Equal("Purchase_Orders_Rows", xml.Name.LocalName);
            XElement order = xml.Elements("Purchase_Orders_Row").Single(e => (string)e.Attribute("Purchase_Order_ID") == "11");
            Assert.Equal("Supplier B", (string)order.Element("Supplier_ID_Row").Attribute("Company"));
            Assert.Equal("Ward", (string)order.Element("Created_By_Row").Attribute("Last_Name"));
            var details = order.Element("Purchase_Order_Details_Rows").Elements("Purchase_Order_Details_Row").ToList();
            Assert.Equal(new[] { "Syrup", "Rice" }, details.Select(d => (string)d.Element("Product_ID_Row").Attribute("Product_Name")));
            // The detail does not nest its order again: that relation was taken by the order table.
            Assert.Single(details[0].Elements());
        }

        [Fact]
        public void SchemaDescribesTheNestedXml()
        {
            XmlSchema schema = new DataTableToXmlConverter(DataAccess.LoadPurchaseOrders()).GetXmlSchema();
            var schemas = new XmlSchemaSet();
            schemas.Add(schema);
            schemas.Compile();

            Assert.NotNull(schema.Elements[new System.Xml.XmlQualifiedName("Purchase_Orders_Rows")]);
            var orderType = (XmlSchemaComplexType)schema.SchemaTypes[new System.Xml.XmlQualifiedName("Purchase_Orders")];
            var rowNames = ((XmlSchemaSequence)orderType.ContentTypeParticle).Items.Cast<XmlSchemaElement>().Select(e => e.Name);
            Assert.Equal(new[] { "Supplier_ID_Row", "Created_By_Row", "Purchase_Order_Details_Rows" }, rowNames);
            var creationDate = orderType.AttributeUses.Values.Cast<XmlSchemaAttribute>().Single(a => a.Name == "Creation_Date");
            Assert.Equal(XmlTypeCode.DateTime, creationDate.AttributeSchemaType.TypeCode);
        }

        [Fact]
        public void NestedXmlIsValidAgainstTheSchema()
        {
            var schemas = new XmlSchemaSet();
            schemas.Add(new DataTableToXmlConverter(DataAccess.LoadPurchaseOrders()).GetXmlSchema());
            var xml = new XDocument(new DataTableToXmlConverter(DataAccess.LoadPurchaseOrders()).GetXml());

            xml.Validate(schemas, (sender, e) => Assert.Fail(e.Message));
        }
    }
}
