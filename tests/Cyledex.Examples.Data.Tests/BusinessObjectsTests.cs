using System.Linq;
using Cyledex.Examples.Data.BusinessObjects;
using Xunit;

namespace Cyledex.Examples.Data.Tests
{
    public class BusinessObjectsTests
    {
        [Fact]
        public void ProductsCategoriesAndStore()
        {
            var products = DataAccess.GetProducts();
            Assert.Equal(80, products.Count);
            Assert.All(products, p => Assert.NotEmpty(p.Image));
            Assert.Equal("0042", DataAccess.GetProductById(42).Code);
            Assert.Null(DataAccess.GetProductById(81));
            Assert.All(DataAccess.GetProductsWithDescription(), p => Assert.False(string.IsNullOrEmpty(p.Description)));

            var categories = DataAccess.GetProductCategories();
            Assert.Equal(7, categories.Count);
            Assert.Equal(80, categories.Sum(c => c.ProductCount));
            Assert.Same(categories[0], products[0].Category);

            Assert.Equal(products, DataAccess.GetStore().Products);
            Assert.Equal("Boston", DataAccess.GetStore().Address.City);
        }

        [Fact]
        public void OrdersWithTheirCustomersAndDetails()
        {
            Assert.Equal(8, DataAccess.GetOrders().Count);
            Assert.Equal(20, DataAccess.GetCustomers().Count);

            var order = DataAccess.GetOrderById(1);
            Assert.Same(DataAccess.GetCustomerById(1), order.Customer);
            Assert.Equal(3, order.OrderDetails.Count);
            Assert.Equal(2697.30M, order.OrderDetails.Sum(d => d.Quantity * d.UnitPrice));
            Assert.Contains(order.OrderDetails[0], DataAccess.GetProductById(1).OrderDetails);
            Assert.Equal(30, DataAccess.GetOrders().Sum(o => o.OrderDetails.Count));
            Assert.Null(DataAccess.GetOrderById(9));
        }
    }
}
