using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Cyledex.Toolkit.Reporting.Execution;
using Cyledex.Toolkit.Reporting.Execution.PowerFx;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.DataObjects;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using Xunit;
using Xunit.Abstractions;
using Hdm = Cyledex.Toolkit.Reporting.Data.Hdm;
using ScriptingLanguage = Cyledex.Toolkit.Reporting.Model.ScriptingLanguage;

namespace Cyledex.Toolkit.Tests.Reporting
{
    /// <summary>
    /// The Power Fx execution engine: data given as HDM values is converted to Power Fx values of
    /// the data source's schema, lists repeat over tables, and bindings are checked and evaluated
    /// by the Power Fx engine. Every name a binding script uses is first compared with the reserved
    /// names of the binding record (ScriptCheckContext.TryGetFieldType), which are hidden strings:
    /// scripts that use any name stop there; scripts without names and empty scripts run.
    /// </summary>
    public class PowerFxExecutionTests
    {
        internal static Hdm.RecordType OrderType()
        {
            var order = new Hdm.RecordType("Order");
            order.AddField(new Hdm.Field("Name", Hdm.StringType.Instance));
            order.AddField(new Hdm.Field("Total", Hdm.DecimalType.Instance));
            return order;
        }

        internal static Hdm.Record Order()
        {
            Hdm.RecordType type = OrderType();
            var record = new Hdm.Record(type);
            record[type["Name"]] = new Hdm.StringValue("A-1");
            record[type["Total"]] = new Hdm.DecimalValue(12.5m);
            return record;
        }

        internal static ReportTemplate PowerFxTemplate(params Cyledex.Toolkit.Reporting.Model.DataObjects.Element[] elements)
        {
            var template = new ReportTemplate("rev", false, ScriptingLanguage.PowerFx, ProductType.Toolkit, new Version(7, 0), new Version(5, 0), new DataSourcePackage(), new UISettings());
            template.GetDocumentDataSources().Add(new DataSourceModel("Order") { ValueType = new HdmDataSourceSchemaDataObject(OrderType()) });
            var names = new Hdm.CollectionType(Hdm.StringType.Instance);
            template.GetDocumentDataSources().Add(new DataSourceModel("Names") { ValueType = new HdmDataSourceSchemaDataObject(names) });
            var story = new StoryDataObject(BodyStoryIdentifier.Instance);
            foreach (var element in elements)
                story.GetElements().Add(element);
            template.GetStories().Add(story);
            return template;
        }

        internal static Dictionary<string, object> Data()
        {
            var names = new Hdm.Collection(new Hdm.CollectionType(Hdm.StringType.Instance));
            names.Add(new Hdm.StringValue("Ada"));
            names.Add(new Hdm.StringValue("Bob"));
            return new Dictionary<string, object> { { "Order", Order() }, { "Names", names } };
        }

        private static TemplateExecutionContext Execute(ReportTemplate template, Dictionary<string, object> data = null)
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            return new PowerFxTemplateExecutionEngine(template, data ?? Data()).Execute();
        }

        [Fact]
        public void ScriptsWithoutNamesAreEvaluated()
        {
            FieldElementModel text = ExecutionTests.Field("1", DataSourceBindingSource.Get("Order"), "Text(12.5, \"0.00\") & \"!\"");
            FieldElementModel sum = ExecutionTests.Field("2", DataSourceBindingSource.Get("Order"), "1 + 2 + 3.5");
            var condition = new IfElementModel("3");
            condition.SetValueBinding(ExecutionTests.Binding("b3", DataSourceBindingSource.Get("Order"), "Len(\"abc\") = 3"));
            TemplateExecutionContext context = Execute(PowerFxTemplate(text, sum, condition));

            Assert.Equal("12.50!", ((FieldElementInstance)context.GetElementInstance(text)).ResultFormattedValue);
            Assert.Equal(6.5m, ((FieldElementInstance)context.GetElementInstance(sum)).ResultValue);
            Assert.True(((IfElementInstance)context.GetElementInstance(condition)).ResultValue);
            Assert.Empty(context.GetDiagnostics());
        }

        [Fact]
        public void ListsRepeatOverTheConvertedTable()
        {
            var list = new ListElementModel("L");
            list.SetValueBinding(ExecutionTests.Binding("bL", DataSourceBindingSource.Get("Names"), ""));
            FieldElementModel item = ExecutionTests.Field("F", DataContextBindingSource.Get(), "");
            list.GetElements().Add(item);
            TemplateExecutionContext context = Execute(PowerFxTemplate(list));

            var listInstance = (ListElementInstance)context.GetElementInstance(list);
            Assert.Equal(2, listInstance.ResultCollectionCount);
            var items = new List<object>();
            using (context.EnterElementInstance(listInstance))
            {
                foreach (object row in listInstance.ResultCollection)
                {
                    // the data context is the row (a record with the string); an empty script passes
                    // it through, and a record prints as empty text
                    var field = (FieldElementInstance)context.GetElementInstance(item);
                    Assert.Equal(string.Empty, field.ResultFormattedValue);
                    items.Add(row);
                }
            }
            Assert.Equal(2, items.Count);
            Assert.Empty(context.GetDiagnostics());
        }

        [Fact]
        public void ADataContextBindingOutsideAListIsReported()
        {
            FieldElementModel item = ExecutionTests.Field("F", DataContextBindingSource.Get(), "");
            TemplateExecutionContext context = Execute(PowerFxTemplate(item));
            Assert.Equal(string.Empty, ((FieldElementInstance)context.GetElementInstance(item)).ResultFormattedValue);
            Assert.Contains(context.GetDiagnostics(), d => d.ToString().Contains("Missing data context"));
        }

        [Fact]
        public void MissingOrXmlDataIsReported()
        {
            var data = new Dictionary<string, object> { { "Order", System.Xml.Linq.XElement.Parse("<Order/>") } };
            TemplateExecutionContext context = Execute(PowerFxTemplate(), data);
            Assert.Contains(context.GetDiagnostics(), d => d.ToString().Contains("XML"));
            Assert.Contains(context.GetDiagnostics(), d => d.ToString().Contains("No value is given for the data source 'Names'"));
        }

        [Fact]
        public void Gs1DataPrintsInFieldsAndEncodesInBarcodes()
        {
            const string script = "Gs1Data(Gs1Element(\"01\", \"09506000134352\", true), Gs1Element(\"10\", \"ABC\"))";
            FieldElementModel field = ExecutionTests.Field("1", DataSourceBindingSource.Get("Order"), script);
            var barcode = new BarcodeElementModel("2");
            barcode.SetBarcodeSymbology(BarcodeSymbology.Gs1Code128);
            barcode.SetValueBinding(ExecutionTests.Binding("b2", DataSourceBindingSource.Get("Order"), script));
            var wrong = new BarcodeElementModel("3");
            wrong.SetBarcodeSymbology(BarcodeSymbology.Gs1Code128);
            wrong.SetValueBinding(ExecutionTests.Binding("b3", DataSourceBindingSource.Get("Order"), "Gs1Element(\"01\", \"09506000134353\")"));
            TemplateExecutionContext context = Execute(PowerFxTemplate(field, barcode, wrong));

            Assert.Equal("(01)09506000134352(10)ABC", ((FieldElementInstance)context.GetElementInstance(field)).ResultFormattedValue);
            Assert.Equal("\u00F10109506000134352\u001D10ABC", ((BarcodeElementInstance)context.GetElementInstance(barcode)).ResultText);
            Assert.Empty(context.GetDiagnostics());
            Assert.Null(((BarcodeElementInstance)context.GetElementInstance(wrong)).ResultText);
            Assert.Contains(context.GetDiagnostics(), d => d.ToString().Contains("check digit"));
        }

        private static GroupRepeaterElement Group(string id, string keyScript)
        {
            var group = new GroupRepeaterElement(id);
            group.SetValueBinding(ExecutionTests.Binding("b" + id, DataSourceBindingSource.Get("Names"), ""));
            if (keyScript != null)
                group.GetDataObjects().Add(new GroupByBindingModel { Name = "Key", Binding = ExecutionTests.Binding("k" + id, DataContextBindingSource.Get(), keyScript) });
            return group;
        }

        [Fact]
        public void ConditionsCanBeInverted()
        {
            var invert = new IfElementModel("1");
            invert.SetInvert(true);
            invert.SetValueBinding(ExecutionTests.Binding("b1", DataSourceBindingSource.Get("Order"), "1 > 2"));
            TemplateExecutionContext context = Execute(PowerFxTemplate(invert));
            Assert.True(((IfElementInstance)context.GetElementInstance(invert)).ResultValue);
        }

        [Fact]
        public void GroupsNeedPrimitiveKeys()
        {
            GroupRepeaterElement noKeys = Group("1", null);
            GroupRepeaterElement recordKey = Group("2", "");
            GroupRepeaterElement constantKey = Group("3", "\"all\"");
            TemplateExecutionContext context = Execute(PowerFxTemplate(noKeys, recordKey, constantKey));

            Assert.Equal(0, ((GroupElementInstance)context.GetElementInstance(noKeys)).ResultCollectionCount);
            Assert.Contains(context.GetDiagnostics(), d => d.ToString().Contains("At least one group by key binding is required"));
            Assert.Equal(0, ((GroupElementInstance)context.GetElementInstance(recordKey)).ResultCollectionCount);
            Assert.Contains(context.GetDiagnostics(), d => d.ToString().Contains("must be a primitive type"));
            // one key value for every row: one group
            Assert.Equal(1, ((GroupElementInstance)context.GetElementInstance(constantKey)).ResultCollectionCount);
        }

        [Fact]
        public void ListsNeedATableAndKeepTheirRowsWhenSorted()
        {
            var notTable = new ListElementModel("1");
            notTable.SetValueBinding(ExecutionTests.Binding("b1", DataSourceBindingSource.Get("Order"), ""));
            var sorted = new ListElementModel("2");
            sorted.SetValueBinding(ExecutionTests.Binding("b2", DataSourceBindingSource.Get("Names"), ""));
            var sort = new SortDescriptor2();
            sort.SetDirection(SortDirection.Descending);
            sort.SetBinding(ExecutionTests.Binding("s2", DataContextBindingSource.Get(), "1"));
            sorted.GetSortDescriptors().Add(sort);
            TemplateExecutionContext context = Execute(PowerFxTemplate(notTable, sorted));

            Assert.Equal(0, ((ListElementInstance)context.GetElementInstance(notTable)).ResultCollectionCount);
            Assert.Contains(context.GetDiagnostics(), d => d.ToString().Contains("must be a collection of items"));
            Assert.Equal(2, ((ListElementInstance)context.GetElementInstance(sorted)).ResultCollectionCount);
            Assert.Single(context.GetDiagnostics());
        }

        [Fact]
        public void TheAverageOfManyPresentDayDatesIsTheirDate()
        {
            // sixteen dates of today add up to more ticks than a long holds
            var summary = new SummaryFieldModel("S");
            summary.SetValueBinding(ExecutionTests.Binding("bS", DataSourceBindingSource.Get("Names"), ""));
            summary.SetAggregateBy(ExecutionTests.Binding("aS", DataContextBindingSource.Get(), "Date(2024, 5, 6)"));
            summary.SetAggregateFunction(AggregateFunction.Average);
            var names = new Hdm.Collection(new Hdm.CollectionType(Hdm.StringType.Instance));
            for (int i = 0; i < 16; i++)
                names.Add(new Hdm.StringValue("N" + i));
            Dictionary<string, object> data = Data();
            data["Names"] = names;
            TemplateExecutionContext context = Execute(PowerFxTemplate(summary), data);

            object result = ((SummaryFieldElementInstance)context.GetElementInstance(summary)).ResultValue;
            Assert.Equal(new DateTime(2024, 5, 6), ((Microsoft.PowerFx.Types.DateTimeValue)result).GetConvertedValue(null));
        }

        [Fact]
        public void ScriptsUsingNamesStopAtTheReservedBindingNames()
        {
            FieldElementModel name = ExecutionTests.Field("1", DataSourceBindingSource.Get("Order"), "Name");
            TemplateExecutionContext context = Execute(PowerFxTemplate(name));
            Exception stop = HiddenStrings.AssertStops(() => context.GetElementInstance(name));
            Assert.Contains("ScriptCheckContext.TryGetFieldType", stop.StackTrace);
        }
    }
}
