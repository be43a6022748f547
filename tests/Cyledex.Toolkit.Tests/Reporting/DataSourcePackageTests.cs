using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Schema;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Cyledex.Toolkit.Reporting.Data.Hdm;
using Xunit;
using HdmRecordType = Cyledex.Toolkit.Reporting.Data.Hdm.RecordType;
using Record = Cyledex.Toolkit.Reporting.Data.Hdm.Record;

namespace Cyledex.Toolkit.Tests.Reporting
{
    /// <summary>Data-source packages: saving and loading them, and the HDM values of .NET objects.</summary>
    public class DataSourcePackageTests
    {
        public class Line
        {
            public string Product { get; set; }
            public decimal Quantity { get; set; }
        }

        public class Order
        {
            public string Customer { get; set; }
            public DateTime Date { get; set; }
            public bool Paid { get; set; }
            public List<Line> Lines { get; set; }
        }

        private static Order SampleOrder() => new Order
        {
            Customer = "Ada",
            Date = new DateTime(2024, 5, 6),
            Paid = true,
            Lines = new List<Line> { new Line { Product = "Pen", Quantity = 2 }, new Line { Product = "Ink", Quantity = 1.5m } },
        };

        [Fact]
        public void ObjectSchemaAndValueFollowTheClass()
        {
            HdmDataSourceSchema schema = HdmDataSourceSchema.FromObject(typeof(Order));
            var root = Assert.IsType<HdmRecordType>(schema.RootValueType);
            Assert.Equal(new[] { "Customer", "Date", "Lines", "Paid" }, root.Fields.Select(f => f.Name).OrderBy(n => n, StringComparer.Ordinal));
            Assert.IsType<StringType>(root["Customer"].Type);
            Assert.IsType<DateTimeType>(root["Date"].Type);
            Assert.IsType<BooleanType>(root["Paid"].Type);
            var lines = Assert.IsType<CollectionType>(root["Lines"].Type);
            Assert.IsType<DecimalType>(((HdmRecordType)lines.CollectionItemType)["Quantity"].Type);

            HdmDataSourceData data = HdmDataSourceData.FromObject(SampleOrder());
            var record = Assert.IsType<Record>(data.Value);
            Assert.Equal("Ada", ((StringValue)record.GetFieldValue("Customer").Value).Value);
            var items = Assert.IsType<Collection>(record.GetFieldValue("Lines").Value);
            Assert.Equal(2, items.Count());
            Assert.Equal(1.5m, ((DecimalValue)((Record)items.Last()).GetFieldValue("Quantity").Value).Value);
        }

        [Fact]
        public void SavingHdmDataStopsAtItsHiddenNames()
        {
            // The schema is written first; the names of the HDM data elements are hidden strings.
            var package = new DataSourcePackage();
            package.DataSources.Add(new DataSource("Orders", HdmDataSourceSchema.FromObject(typeof(Order)), HdmDataSourceData.FromObject(SampleOrder())));
            HiddenStrings.AssertStops(() => package.Save(new MemoryStream()));
        }

        [Fact]
        public void PackageWithHdmSourceRoundTrips()
        {
            var package = new DataSourcePackage { Culture = CultureInfo.GetCultureInfo("de-DE") };
            package.DataSources.Add(new DataSource("Orders", HdmDataSourceSchema.FromObject(typeof(Order)), null));
            Label label = package.Labels.Add("ORDER", "Order");
            label.Translations.Add(CultureInfo.GetCultureInfo("de-DE"), "Bestellung");
            package.ApplicationProperties.Add("Author", "Tests");
            package.PreviewCultures.Add(CultureInfo.GetCultureInfo("fr-FR"));

            DataSourcePackage loaded = SaveAndLoad(package);

            Assert.Equal(ScriptingLanguage.PowerFx, loaded.ScriptingLanguage);
            Assert.Equal("de-DE", loaded.Culture.Name);
            DataSource source = loaded.DataSources.Single();
            Assert.Equal("Orders", source.Name);
            var root = Assert.IsType<HdmRecordType>(Assert.IsType<HdmDataSourceSchema>(source.Schema).RootValueType);
            Assert.IsType<CollectionType>(root["Lines"].Type);
            Assert.Null(source.Data);

            Label loadedLabel = loaded.Labels.Single();
            Assert.Equal("ORDER", loadedLabel.Code);
            Assert.True(loadedLabel.Translations.TryGetTranslation(CultureInfo.GetCultureInfo("de-DE"), out string translation));
            Assert.Equal("Bestellung", translation);
            Assert.True(loaded.ApplicationProperties.TryGetPropertyValue("Author", out string author));
            Assert.Equal("Tests", author);
            Assert.Equal("fr-FR", loaded.PreviewCultures.Single().Name);
        }

        [Fact]
        public void PackageWithXmlSourceRoundTrips()
        {
            var package = new DataSourcePackage { ScriptingLanguage = ScriptingLanguage.XPath };
            package.DataSources.Add(new DataSource("Orders", XmlDataSourceSchema.From(OrdersSchema()), XmlDataSourceData.From(OrdersXml())));

            DataSourcePackage loaded = SaveAndLoad(package);

            Assert.Equal(ScriptingLanguage.XPath, loaded.ScriptingLanguage);
            DataSource source = loaded.DataSources.Single();
            XmlSchemaSet schemaSet = Assert.IsType<XmlDataSourceSchema>(source.Schema).XmlSchemaSet;
            Assert.Contains(schemaSet.GlobalElements.Names.Cast<System.Xml.XmlQualifiedName>(), n => n.Name == "Orders");
            XElement data = Assert.IsType<XmlDataSourceData>(source.Data).XElement;
            Assert.Equal(2, data.Elements("Order").Count());
        }

        [Fact]
        public void LoadingSomethingElseIsRefused()
        {
            var error = Assert.Throws<Exception>(() => DataSourcePackage.Load(new MemoryStream(System.Text.Encoding.UTF8.GetBytes("<Other/>"))));
            Assert.Contains("Data Source Package", error.Message);
        }

        [Fact]
        public void LoadingReportsTheFormatOfTheRoot()
        {
            using (var stream = new MemoryStream())
            {
                new DataSourcePackage().Save(stream);
                stream.Position = 0;
                DataSourcePackage.LoadWithFormat(stream, out LoadFormat saved);
                Assert.Equal(LoadFormat.Terse, saved);
            }
            const string older = "<DataSourcePackage xmlns='http://schemas.cyledex.com/reporting/data-source-package'><Properties/><DataSources/></DataSourcePackage>";
            DataSourcePackage.LoadWithFormat(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(older)), out LoadFormat legacy);
            Assert.Equal(LoadFormat.Legacy, legacy);
        }

        internal static XmlSchemaSet OrdersSchema()
        {
            const string xsd = @"<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'>
  <xs:element name='Orders'>
    <xs:complexType><xs:sequence>
      <xs:element name='Order' maxOccurs='unbounded'>
        <xs:complexType><xs:sequence>
          <xs:element name='Customer' type='xs:string'/>
          <xs:element name='Total' type='xs:decimal'/>
        </xs:sequence><xs:attribute name='id' type='xs:int'/></xs:complexType>
      </xs:element>
    </xs:sequence></xs:complexType>
  </xs:element>
</xs:schema>";
            var set = new XmlSchemaSet();
            set.Add(XmlSchema.Read(new StringReader(xsd), null));
            set.Compile();
            return set;
        }

        internal static XElement OrdersXml() => XElement.Parse(
            "<Orders><Order id='1'><Customer>Ada</Customer><Total>12.5</Total></Order><Order id='2'><Customer>Bob</Customer><Total>7</Total></Order></Orders>");

        private static DataSourcePackage SaveAndLoad(DataSourcePackage package)
        {
            using (var stream = new MemoryStream())
            {
                package.Save(stream);
                stream.Position = 0;
                return DataSourcePackage.Load(stream);
            }
        }
    }
}
