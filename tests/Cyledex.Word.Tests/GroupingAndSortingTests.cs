using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Cyledex.CyledexTypeSystem.Data;
using Cyledex.CyledexTypeSystem.Metadata;
using Cyledex.Word.Model;
using Cyledex.Word.Model.Data;
using Cyledex.Word.Model.Definitions;
using Xunit;
using Order = Cyledex.Word.Tests.BindingTests.Order;

namespace Cyledex.Word.Tests
{
    public class GroupingAndSortingTests
    {
        private readonly DocumentGenerator generator = new DocumentGenerator(null);

        private static BindingBase ItemBinding(DataSourceBase origin, string path)
        {
            BindingBase valueBinding = BindingBase.CreateBindingForKind(origin.DataKind);
            valueBinding.Source = origin;
            BindingBase binding = BindingBase.CreateBindingForKind(origin.DataKind);
            binding.Source = new ListItemBindingSource(new BoundElement { ValueBinding = valueBinding });
            binding.Path = path;
            return binding;
        }

        private sealed class BoundElement : ICollectionBoundElement
        {
            public BindingBase ValueBinding { get; set; }
            public IEnumerable Value { get { return null; } }
        }

        [Fact]
        public void DotNetItemsAreGroupedByKeyAndNullKeysStayApart()
        {
            ValueObjectBase list = ValueObjectBase.CreateUntyped(new[] { new Order { Customer = "b" }, new Order { Customer = "a" },
                new Order { Customer = "b" }, new Order(), new Order() }, DataKind.DotNetObject);

            ValueObjectBase groups = list.GroupByBinding(generator, ItemBinding(DataSourceFactory.CreateDataSource(DataKind.DotNetObject), "Customer"), null);

            Assert.Equal(new[] { 2, 1, 1, 1 }, groups.EnumerateItems().Select(g => ((IList)g.Value).Count));
        }

        [Fact]
        public void GroupingStopsWithAWarningWhenAKeyCannotBeRead()
        {
            ValueObjectBase list = ValueObjectBase.CreateUntyped(new[] { new Order() }, DataKind.DotNetObject);

            Assert.Null(list.GroupByBinding(generator, ItemBinding(DataSourceFactory.CreateDataSource(DataKind.DotNetObject), "Missing"), null));
            Assert.Null(list.GroupByBinding(generator, BindingBase.CreateBindingForKind(DataKind.DotNetObject), null));
            DocumentGenerationResult result = generator.GetResult();
            Assert.True(result.Succeeded);
            Assert.Equal(2, result.Errors.Count());
            Assert.All(result.Errors, e => Assert.Equal(Severity.Warning, e.Severity));
        }

        [Fact]
        public void XmlItemsAreGroupedIntoOnePlaceholderPerKey()
        {
            XElement orders = XElement.Parse("<Orders><Order c='x'/><Order c='y'/><Order c='x'/></Orders>");
            ValueObjectBase list = ValueObjectBase.CreateUntyped(orders.Elements().ToArray(), DataKind.Xml);

            ValueObjectBase groups = list.GroupByBinding(generator, ItemBinding(DataSourceFactory.CreateDataSource(DataKind.Xml), "string(@c)"), null);

            Assert.Equal(new[] { 2, 1 }, groups.EnumerateItems().Select(g => g.EnumerateItems().Count()).ToArray());
        }

        [Fact]
        public void DtsItemsAreGroupedIntoGroupValuesOfTheirTypeSystem()
        {
            var types = new TypeManager();
            ComplexType customerType = types.AddComplexType("Customer", "urn:t");
            ComplexType orderType = types.AddComplexType("Order", "urn:t");
            orderType.AddField("Customer", customerType);
            DtsObject ann = customerType.CreateInstance(), bob = customerType.CreateInstance();
            DtsList orders = types.GetOrAddListType(orderType).CreateInstance(new[] { ann, bob, ann }.Select(customer =>
            {
                DtsObject order = orderType.CreateInstance();
                order.GetFieldValue("Customer").Value = customer;
                return (DtsValueBase)order;
            }));
            ValueObjectBase list = ValueObjectBase.CreateUntyped(orders, DataKind.DtsObject);

            ValueObjectBase groups = list.GroupByBinding(generator, ItemBinding(DataSourceFactory.CreateDataSource(DataKind.DtsObject), "Customer"), null);

            DtsGroup[] result = groups.EnumerateItems().Select(g => (DtsGroup)g.Value).ToArray();
            Assert.Equal(new[] { ann, bob }, result.Select(g => g.KeyFeldValue.Value));
            Assert.Equal(new[] { 2, 1 }, result.Select(g => g.Cast<object>().Count()));
        }

        [Fact]
        public void ListSortsByItsDescriptorsInOrderWithNullItemsFirst()
        {
            var definition = new ListElementDefinition(generator) { SortDescriptors = new List<SortDescriptorDefinition>
            {
                new SortDescriptorDefinition(SortBinding("Customer"), SortDirection.Ascending),
                new SortDescriptorDefinition(SortBinding("Amount"), SortDirection.Descending),
            } };
            var list = (ListElement)ElementBase.Create(generator, definition, null, null);
            list.Value = new[] { new Order { Customer = "b", Amount = 1 }, new Order { Customer = "a", Amount = 1 }, null, new Order { Customer = "a", Amount = 2 } };

            list.Initialize();

            Assert.Equal(new[] { null, "a2", "a1", "b1" }, list.Value.Cast<Order>().Select(o => o == null ? null : o.Customer + o.Amount));
        }

        [Fact]
        public void NullSortKeysComeFirstWhenAscending()
        {
            var definition = new ListElementDefinition(generator) { SortDescriptors = new List<SortDescriptorDefinition>
            {
                new SortDescriptorDefinition(SortBinding("Note"), SortDirection.Ascending),
            } };
            var list = (ListElement)ElementBase.Create(generator, definition, null, null);
            list.Value = new[] { new Order { Customer = "a", Note = "y" }, new Order { Customer = "b" }, new Order { Customer = "c", Note = "x" } };

            list.Initialize();

            Assert.Equal(new[] { "b", "c", "a" }, list.Value.Cast<Order>().Select(o => o.Customer));
        }

        [Fact]
        public void AFailingSortKeyIsReportedAndLeavesTheOrder()
        {
            var definition = new ListElementDefinition(generator) { SortDescriptors = new List<SortDescriptorDefinition>
            {
                new SortDescriptorDefinition(SortBinding("Missing"), SortDirection.Ascending),
            } };
            var list = (ListElement)ElementBase.Create(generator, definition, null, null);
            list.Value = new[] { new Order { Customer = "b" }, new Order { Customer = "a" } };

            list.Initialize();

            Assert.Equal(new[] { "b", "a" }, list.Value.Cast<Order>().Select(o => o.Customer));
            Assert.Contains("Sorting failed", generator.GetResult().Errors.First().Message);
        }

        private BindingDefinition SortBinding(string path)
        {
            return BindingDefinition.Load(generator, BindingTests.Xml("<Sort><SortBinding kind='1' path='" + path + "'/></Sort>"), "SortBinding");
        }
    }
}
