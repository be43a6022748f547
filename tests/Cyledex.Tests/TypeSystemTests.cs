using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.CyledexTypeSystem.Data;
using Cyledex.CyledexTypeSystem.Metadata;
using Cyledex.CyledexTypeSystem.Metadata.Converters;
using Xunit;

namespace Cyledex.Tests
{
    public class Line
    {
        public string Product { get; set; }
    }

    public class Order
    {
        public string Name { get; set; }
        public int Qty { get; set; }
        public List<Line> Lines { get; set; }
    }

    public class Basket
    {
        public IEnumerable<Line> Lines { get; set; }
    }

    public class Box<T>
    {
        public T Content { get; set; }
    }

    public class TypeSystemTests
    {
        private static Order NewOrder()
        {
            return new Order { Name = "A-1", Qty = 3, Lines = new List<Line> { new Line { Product = "Pen" }, new Line { Product = "Ink" } } };
        }

        [Fact]
        public void DotNetTypeBecomesComplexTypeWithTypedFields()
        {
            var tm = new TypeManager();
            ConversionError[] errors;
            var order = (ComplexType)new DotNetToDtsConverter(tm).GetDtsTypeForDotNetType(typeof(Order), out errors);

            Assert.Null(errors);
            Assert.Equal("Cyledex.Tests.Order", order.FullName);
            Assert.Same(tm.SimpleTypeText, order.GetField("Name").FieldType);
            Assert.Same(tm.SimpleTypeNumber, order.GetField("Qty").FieldType);
            var lines = Assert.IsType<ListType>(order.GetField("Lines").FieldType);
            Assert.Equal("List{Cyledex.Tests.Line}", lines.FullName);
            Assert.Same(tm.SimpleTypeText, ((ComplexType)lines.ElementType).GetField("Product").FieldType);
        }

        [Fact]
        public void EnumerablePropertyBecomesListOfItsElementType()
        {
            var tm = new TypeManager();
            ConversionError[] errors;
            var basket = (ComplexType)new DotNetToDtsConverter(tm).GetDtsTypeForDotNetType(typeof(Basket), out errors);

            Assert.Null(errors);
            Assert.Equal("List{Cyledex.Tests.Line}", basket.GetField("Lines").FieldType.FullName);
        }

        [Fact]
        public void ClosedFormsOfOneGenericClassBecomeTypesOfTheirOwn()
        {
            var tm = new TypeManager();
            var converter = new DotNetToDtsConverter(tm);
            ConversionError[] errors;
            var numberBox = (ComplexType)converter.GetDtsTypeForDotNetType(typeof(Box<int>), out errors);
            var textBox = (ComplexType)converter.GetDtsTypeForDotNetType(typeof(Box<string>), out errors);

            Assert.NotSame(numberBox, textBox);
            Assert.Same(tm.SimpleTypeNumber, numberBox.GetField("Content").FieldType);
            Assert.Same(tm.SimpleTypeText, textBox.GetField("Content").FieldType);
        }

        [Fact]
        public void ListAndGroupTypesAreSharedAndHoldTheirItems()
        {
            var tm = new TypeManager();
            ListType list = tm.GetOrAddListType(tm.SimpleTypeText);
            Assert.Same(list, tm.GetOrAddListType(tm.SimpleTypeText));
            Assert.Same(list, tm.GetTypeByFullName("List{Text}"));

            ComplexType item = tm.AddComplexType("Item", "Shop");
            GroupType group = tm.GetGroupTypeForKeyTypeAndItemType(tm.SimpleTypeText, item);
            Assert.Same(group, tm.GetGroupTypeForKeyTypeAndItemType(tm.SimpleTypeText, item));
            Assert.Equal("Grp{Text, Shop.Item}", group.FullName);

            DtsSimpleValue key = tm.SimpleTypeText.CreateInstance("k");
            DtsGroup value = group.CreateInstance(key);
            DtsObject first = item.CreateInstance();
            value.AddItem(first);
            Assert.Same(key, value.KeyFeldValue.Value);
            Assert.Equal(new object[] { first }, value.Cast<object>());
        }

        [Fact]
        public void TypesAndValuesRoundTripThroughXml()
        {
            var source = new TypeManager();
            ConversionError[] errors;
            new DotNetToDtsConverter(source).GetDtsTypeForDotNetType(typeof(Order), out errors);
            DtsValueBase value = new DotNetToDtsConverter(source).GetDtsObjectFromClrObject(NewOrder());

            var target = new TypeManager();
            target.DeserializeFromXml(source.SerializeToXml());
            var copy = (DtsObject)XmlSerializer.DeserializeFromXmlString(target, XmlSerializer.SerializeToXmlString(value));

            Assert.Same(target.GetTypeByFullName("Cyledex.Tests.Order"), copy.Type);
            Assert.Equal("A-1", copy.GetFieldValue("Name").Value.ConvertToClrValue());
            Assert.Equal(3m, copy.GetFieldValue("Qty").Value.ConvertToClrValue());
            var lines = ((DtsList)copy.GetFieldValue("Lines").Value).Cast<DtsObject>();
            Assert.Equal(new[] { "Pen", "Ink" }, lines.Select(l => l.GetFieldValue("Product").Value.ConvertToClrValue()));
        }

        [Fact]
        public void UnassignedSimpleValuesRoundTripThroughXml()
        {
            var tm = new TypeManager();
            DtsList numbers = tm.GetOrAddListType(tm.SimpleTypeNumber).CreateInstance(new DtsValueBase[] { tm.SimpleTypeNumber.CreateInstance(), tm.SimpleTypeNumber.CreateInstance(5m) });
            DtsList texts = tm.GetOrAddListType(tm.SimpleTypeText).CreateInstance(new DtsValueBase[] { tm.SimpleTypeText.CreateInstance(), tm.SimpleTypeText.CreateInstance("A") });

            var numbersCopy = (DtsList)XmlSerializer.DeserializeFromXmlString(tm, XmlSerializer.SerializeToXmlString(numbers));
            var textsCopy = (DtsList)XmlSerializer.DeserializeFromXmlString(tm, XmlSerializer.SerializeToXmlString(texts));

            Assert.Equal(new object[] { null, 5m }, numbersCopy.Cast<DtsSimpleValue>().Select(v => v?.ClrValue));
            Assert.Equal(new object[] { "", "A" }, textsCopy.Cast<DtsSimpleValue>().Select(v => v.ClrValue));
        }

        [Fact]
        public void DateTimeKeepsMillisecondsAndKindThroughXml()
        {
            var tm = new TypeManager();
            var when = new DateTime(2024, 5, 6, 7, 8, 9, 123, DateTimeKind.Utc);

            var copy = (DateTime)((DtsSimpleValue)XmlSerializer.DeserializeFromXmlString(tm, XmlSerializer.SerializeToXmlString(tm.SimpleTypeDateTime.CreateInstance(when)))).ClrValue;

            Assert.Equal(when, copy);
            Assert.Equal(DateTimeKind.Utc, copy.Kind);
        }

        [Fact]
        public void FieldAddedAfterWritingTypesIsWrittenNextTime()
        {
            var source = new TypeManager();
            ComplexType item = source.AddComplexType("Item", "Shop");
            item.AddField("Name", source.SimpleTypeText);
            source.SerializeToXml();
            item.AddField("Price", source.SimpleTypeNumber);

            var target = new TypeManager();
            target.DeserializeFromXml(source.SerializeToXml());

            var copy = (ComplexType)target.GetTypeByFullName("Shop.Item");
            Assert.Same(target.SimpleTypeNumber, copy.GetField("Price").FieldType);
        }

        [Fact]
        public void ClrObjectBecomesDtsObjectWithListField()
        {
            var order = (DtsObject)DotNetToDtsConverter.ConvertDotNetValueToDtsValue(NewOrder());

            Assert.Equal(3m, ((DtsSimpleValue)order.GetFieldValue("Qty").Value).ClrValue);
            Assert.Null(order.TryGetFieldValue("Missing"));
            var lines = Assert.IsType<DtsList>(order.GetFieldValue("Lines").Value);
            Assert.Equal(2, lines.Cast<DtsObject>().Count());
            Assert.Throws<Exception>(() => order.ConvertToClrValue());
        }

        [Fact]
        public void ValueOfUnknownTypeIsReportedAsConversionError()
        {
            ConversionError[] errors;
            DtsValueBase value = new DotNetToDtsConverter(new TypeManager()).GetDtsObjectFromClrObject(NewOrder(), out errors);

            Assert.Null(value);
            Assert.Contains("Cyledex.Tests.Order", Assert.Single(errors).Message);
        }
    }
}
