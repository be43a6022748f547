using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using Cyledex.CyledexTypeSystem.Data;
using Cyledex.CyledexTypeSystem.Metadata;
using Cyledex.Word.Model;
using Cyledex.Word.Model.Data;
using Cyledex.Word.Model.Data.DtsObject;
using Cyledex.Word.Model.Definitions;
using Xunit;

namespace Cyledex.Word.Tests
{
    public class BindingTests
    {
        internal static XmlElement Xml(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc.DocumentElement;
        }

        private static BindingResult Bind(IBindingSource source, string path)
        {
            BindingBase binding = BindingBase.CreateBindingForKind(source.DataKind);
            binding.Source = source;
            binding.Path = path;
            return binding.GetResult();
        }

        [Fact]
        public void DataSourcesAreReadByKindFromTheirDefinition()
        {
            DataSourceBase dotNet = DataSourceFactory.CreateDataSourceFromXml(Xml("<DataSource kind='1' name='main'/>"));
            DataSourceBase dts = DataSourceFactory.CreateDataSourceFromXml(Xml("<DataSource kind='3' name='query'/>"));

            Assert.IsType<Model.Data.DotNetObject.DataSource>(dotNet);
            Assert.Equal("main", dotNet.Name);
            Assert.IsType<Model.Data.DtsObject.DataSource>(dts);
        }

        [Fact]
        public void DotNetBindingWalksMembersAndReportsAMissingOne()
        {
            DataSourceBase source = DataSourceFactory.CreateDataSource(DataKind.DotNetObject);
            source.Value = new Order { Customer = "Ann" };

            Assert.Equal(3, Bind(source, "Customer.Length").ValueObject.Value);
            BindingResult nullLink = Bind(source, "Note.Length");
            Assert.True(nullLink.IsSuccessful);
            Assert.Null(nullLink.ValueObject.Value);
            BindingResult missing = Bind(source, "Customer.Phone");
            Assert.False(missing.IsSuccessful);
            Assert.Contains("does not contain member Phone", missing.ErrorMessage);
            Assert.Contains(typeof(Order).FullName, missing.ErrorMessage);
        }

        [Fact]
        public void DotNetBindingReadsANullCellOfATypedDataRowAsNull()
        {
            var table = new OrderTable();
            table.Rows.Add(table.NewRow());
            DataSourceBase source = DataSourceFactory.CreateDataSource(DataKind.DotNetObject);
            source.Value = table.Rows[0];

            BindingResult amount = Bind(source, "Amount");
            Assert.True(amount.IsSuccessful);
            Assert.Null(amount.ValueObject.Value);
        }

        [Fact]
        public void XmlBindingEvaluatesXPathWithTheNamespacesOfItsDataSource()
        {
            DataSourceBase source = DataSourceFactory.CreateDataSourceFromXml(Xml(
                "<DataSource kind='2' name='orders'><Namespaces><Namespace prefix='o' uri='urn:o'/></Namespaces></DataSource>"));
            source.Value = XDocument.Parse("<o:Orders xmlns:o='urn:o'><o:Order>4</o:Order><o:Order>6</o:Order></o:Orders>");

            Assert.Equal("46", Bind(source, "o:Order").ValueObject.FinalValue);
            Assert.Equal(10.0, Bind(source, "sum(o:Order)").ValueObject.FinalValue);
        }

        [Fact]
        public void XmlBindingOnASourceWithoutNodesGivesAnEmptyResult()
        {
            DataSourceBase source = DataSourceFactory.CreateDataSource(DataKind.Xml);
            source.Value = new XElement[0];

            BindingResult orders = Bind(source, "Order");
            Assert.True(orders.IsSuccessful);
            Assert.Equal("", orders.ValueObject.FinalValue);
        }

        [Fact]
        public void DtsBindingFollowsFieldsAndTheParameterRules()
        {
            var types = new TypeManager();
            ComplexType orderType = types.AddComplexType("Order", "urn:t");
            orderType.AddField("Customer", types.SimpleTypeText);
            orderType.AddField("Previous", orderType);
            DtsObject order = orderType.CreateInstance();
            order.GetFieldValue("Customer").Value = types.SimpleTypeText.CreateInstance("Ann");
            order.GetFieldValue("Previous").Value = orderType.CreateInstance();
            DataSourceBase source = DataSourceFactory.CreateDataSource(DataKind.DtsObject);
            source.Value = new DrsQueryExecutionResult(order, new Dictionary<string, DtsValueBase> { { "p", types.SimpleTypeText.CreateInstance("x") } });

            Assert.Equal("Ann", Bind(source, "Customer").ValueObject.FinalValue);
            Assert.Equal("x", Bind(source, "@p").ValueObject.FinalValue);
            Assert.Null(Bind(source, "Previous.Customer").ValueObject.FinalValue);
            Assert.Contains("Invalid binding path", Bind(source, "Previous..Customer").ErrorMessage);
            Assert.Contains("is not a object type", Bind(source, "Customer.Length").ErrorMessage);
            Assert.Contains("does not contain member Phone", Bind(source, "Phone").ErrorMessage);
            Assert.Contains("is not passed", Bind(source, "@q").ErrorMessage);
            Assert.Contains("first step", Bind(source, "Previous.@p").ErrorMessage);
            Assert.Contains("only allowed", Bind(new DataContext(source, source.ValueObject), "@p").ErrorMessage);
        }

        [Fact]
        public void NamedSourceResolvesToTheCurrentItemOrToTheDataSource()
        {
            var generator = new DocumentGenerator(null);
            DataSourceBase main = DataSourceFactory.CreateDataSourceFromXml(Xml("<DataSource kind='1' name='main'/>"));
            main.Value = new Order { Customer = "root" };
            generator.SetDefaultDataSource(main);
            var item = new DataContext(main, ValueObjectBase.CreateUntyped(new Order { Customer = "item" }, DataKind.DotNetObject));
            ElementBase inList = ElementBase.Create(generator, new FieldElementDefinition(generator), null, item);
            ElementBase atRoot = ElementBase.Create(generator, new FieldElementDefinition(generator), null, null);
            BindingDefinition customer = BindingDefinition.Load(generator, Xml("<F><B kind='1' text='main' path='Customer'/></F>"), "B");
            BindingDefinition unknown = BindingDefinition.Load(generator, Xml("<F><B kind='1' text='other' path='Customer'/></F>"), "B");

            Assert.Equal("item", BindingBase.CreateBinding(inList, customer).GetResult().ValueObject.Value);
            Assert.Equal("root", BindingBase.CreateBinding(atRoot, customer).GetResult().ValueObject.Value);
            Assert.Null(BindingBase.CreateBinding(atRoot, unknown).Source);
            Assert.False(generator.GetResult().Succeeded);
        }

        /// <summary>A typed dataset's table and row, as the dataset designer writes them.</summary>
        public class OrderTable : System.Data.DataTable
        {
            public OrderTable() : base("Order") { Columns.Add("Amount", typeof(int)); }

            protected override Type GetRowType() => typeof(OrderRow);

            protected override System.Data.DataRow NewRowFromBuilder(System.Data.DataRowBuilder builder) => new OrderRow(builder);
        }

        public class OrderRow : System.Data.DataRow
        {
            internal OrderRow(System.Data.DataRowBuilder builder) : base(builder) { }

            public int Amount => (int)this["Amount"];

            public bool IsAmountNull() => IsNull("Amount");
        }

        public class Order
        {
            public string Customer { get; set; }
            public string Note { get; set; }
            public int Amount { get; set; }
        }
    }
}
