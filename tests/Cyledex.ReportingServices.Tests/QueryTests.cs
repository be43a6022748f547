using System;
using System.Linq;
using System.Security;
using Cyledex.CyledexTypeSystem.Data;
using Cyledex.CyledexTypeSystem.Metadata;
using Cyledex.Dml;
using Cyledex.ReportingServices.Programming;
using Cyledex.ReportingServices.Programming.Commands;
using Cyledex.ReportingServices.Queries;
using MySql.Data.MySqlClient;
using Xunit;

namespace Cyledex.ReportingServices.Tests
{
    public static class Greeter
    {
        public static string Greet(string name)
        {
            return "Hello " + name;
        }
    }

    /// <summary>
    /// A composite node as a program would declare one (the code holds only the abstract base).
    /// </summary>
    public class Steps : CompositeExecution
    {
    }

    public class QueryTests
    {
        // The MariaDB test database on loopback (.ci/run creates it); CYLEDEX_TEST_MYSQL overrides it.
        private static readonly string ConnectionString = Environment.GetEnvironmentVariable("CYLEDEX_TEST_MYSQL")
            ?? "Server=127.0.0.1;Port=3306;Database=cyledex_test;Uid=cyledex;Pwd=cyledex;SslMode=Disabled";

        private static string Metadata()
        {
            var tm = new TypeManager();
            var customer = tm.AddComplexType("Customer", "Shop");
            customer.AddField("Id", tm.SimpleTypeNumber);
            customer.AddField("Name", tm.SimpleTypeText);
            return tm.SerializeToXml().ToString();
        }

        internal static DeserializationResult Read(string program)
        {
            return new QueryDeserializer().Deserialize(
                "<Query xmlns='http://www.cyledex.com/queries'><Query.Metadata><XmlData>" + Metadata() + "</XmlData></Query.Metadata>" +
                "<Query.Program>" + program + "</Query.Program></Query>");
        }

        private static string SqlQuery(string sql)
        {
            return "<SqlQueryCommand DataProvider='MySql' ConnectionString='" + SecurityElement.Escape(ConnectionString) + "' SqlText='" + sql + "'>" +
                "<SqlQueryCommand.Parameters><SqlParameter ParameterName='@minId' DbType='Int32' Direction='Input' Value='1' /></SqlQueryCommand.Parameters>" +
                "<SqlQueryCommand.Results><SqlResult RecordType='Shop.Customer' AutoMap='True' /></SqlQueryCommand.Results></SqlQueryCommand>";
        }

        private static string MethodCall(string method, string parameters)
        {
            return "<DotNetMethodCallCommand AssemblyFileName='" + SecurityElement.Escape(typeof(Greeter).Assembly.Location) + "' " +
                "ClrTypeFullName='" + typeof(Greeter).FullName + "' MethodName='" + method + "'>" +
                "<DotNetMethodCallCommand.Parameters>" + parameters + "</DotNetMethodCallCommand.Parameters>" +
                "<DotNetMethodCallCommand.Result><Result /></DotNetMethodCallCommand.Result></DotNetMethodCallCommand>";
        }

        private static void FillCustomers()
        {
            using (var connection = new MySqlConnection(ConnectionString))
            {
                connection.Open();
                new MySqlCommand("CREATE TABLE IF NOT EXISTS customer (Id INT PRIMARY KEY, Name VARCHAR(50))", connection).ExecuteNonQuery();
                foreach (var row in new[] { Tuple.Create(1, "Ann"), Tuple.Create(2, "Bob"), Tuple.Create(3, "Cid") })
                {
                    var insert = new MySqlCommand("REPLACE INTO customer (Id, Name) VALUES (@id, @name)", connection);
                    insert.Parameters.AddWithValue("@id", row.Item1);
                    insert.Parameters.AddWithValue("@name", row.Item2);
                    insert.ExecuteNonQuery();
                }
            }
        }

        [Fact]
        public void SqlQueryWithParameterReadsRecordsFromMariaDb()
        {
            FillCustomers();
            var query = (Query)Read(SqlQuery("SELECT Id, Name FROM customer WHERE Id &gt; @minId ORDER BY Id")).Instance;
            var context = new ExecutionContext();
            query.Execute(context);

            Assert.Empty(context.Errors);
            var customers = ((DtsList)((SqlQueryCommand)query.Program[0]).Results[0].Value).Cast<DtsObject>().ToList();
            Assert.Equal(new object[] { "Bob", "Cid" }, customers.Select(c => c.GetFieldValue("Name").Value.ConvertToClrValue()));
            Assert.Equal(2m, customers[0].GetFieldValue("Id").Value.ConvertToClrValue());
        }

        [Fact]
        public void DotNetMethodCallPassesParametersAndKeepsTheResult()
        {
            var query = (Query)Read(MethodCall("Greet", "<Parameter Name='name' Value='Ann' />")).Instance;
            var context = new ExecutionContext();
            query.Execute(context);

            Assert.Empty(context.Errors);
            Assert.Equal("Hello Ann", ((DotNetMethodCallCommand)query.Program[0]).Result.Value.ConvertToClrValue());
        }

        [Fact]
        public void FailingNodeStopsTheQueryAndIsReportedAlone()
        {
            var query = (Query)Read(MethodCall("Greet", "<Parameter Name='name' Value='Ann' />") +
                SqlQuery("SELECT Id FROM no_such_table") + MethodCall("Missing", "")).Instance;
            var context = new ExecutionContext();

            Assert.Null(query.Execute(context));
            var error = Assert.Single(context.Errors);
            Assert.Equal("SqlQueryCommand", error.ExecutionNode);
            Assert.StartsWith("SQL execution error occurred:", error.Message);
            Assert.DoesNotContain("DotNetMethodCallCommand", error.StackTrace);
            Assert.Null(((DotNetMethodCallCommand)query.Program[2]).Result.Value);

            context = new ExecutionContext();
            ((DotNetMethodCallCommand)query.Program[2]).Execute(context);
            Assert.Contains("does not define method 'Missing'", Assert.Single(context.Errors).Message);
        }

        [Fact]
        public void RelationshipInACompositeLinksParentsAndChildren()
        {
            var tm = new TypeManager();
            var customer = tm.AddComplexType("Customer", "Shop");
            var order = tm.AddComplexType("Order", "Shop");
            customer.AddField("Id", tm.SimpleTypeNumber);
            customer.AddField("Orders", tm.GetOrAddListType(order));
            order.AddField("CustomerId", tm.SimpleTypeNumber);
            order.AddField("Customer", customer);
            Func<ComplexType, string, decimal, DtsObject> create = (type, key, id) =>
            {
                var o = type.CreateInstance();
                o.GetFieldValue(key).Value = tm.SimpleTypeNumber.CreateInstance(id);
                return o;
            };
            var customers = tm.GetOrAddListType(customer).CreateInstance(new[] { create(customer, "Id", 1), create(customer, "Id", 2) });
            var orders = tm.GetOrAddListType(order).CreateInstance(new[] { create(order, "CustomerId", 1), create(order, "CustomerId", 1), create(order, "CustomerId", 3) });
            var relationship = new BuildRelationshipCommand { ParentList = customers, ChildList = orders, ParentNavigationField = "Orders", ChildNavigationField = "Customer" };
            relationship.ParentChildFieldPairs.Add(new ParentChildFieldPair { ParentField = "Id", ChildField = "CustomerId" });
            var query = new Query();
            query.Program.Add(new Steps { Children = new ExecutionNode[] { relationship } });

            var context = new ExecutionContext();
            query.Execute(context);
            Assert.Empty(context.Errors);
            var ann = customers.Cast<DtsObject>().First();
            var allOrders = orders.Cast<DtsObject>().ToList();
            Assert.Equal(allOrders.Take(2), ((DtsList)ann.GetFieldValue("Orders").Value).Cast<DtsObject>());
            Assert.Same(ann, allOrders[1].GetFieldValue("Customer").Value);
            Assert.Null(customers.Cast<DtsObject>().Last().GetFieldValue("Orders").Value);
            Assert.Null(allOrders[2].GetFieldValue("Customer").Value);

            relationship.ParentObject = ann;
            context = new ExecutionContext();
            Assert.Null(query.Execute(context));
            Assert.Contains("not both", Assert.Single(context.Errors).Message);
        }
    }
}
