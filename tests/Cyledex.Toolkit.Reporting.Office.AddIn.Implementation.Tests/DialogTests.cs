using System.Linq;
using System.Xml.Linq;
using System.Xml.Schema;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;
using DataSource = Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSource;
using Xunit;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.Implementation.Tests
{
    /// <summary>
    /// The dialogs' view models as their windows drive them (the windows and the file dialogs are WPF). The chart
    /// series dialog stops at a hidden string when a series is added.
    /// </summary>
    public class DialogTests
    {
        [Fact]
        public void Sorting_and_grouping_dialogs_edit_the_elements_lists()
        {
            var controller = TestTemplateController.Create();
            var list = controller.Add(new ListElement("1"));
            var sorting = new SortingFormViewModel(controller.UIServices, list);
            sorting.AddItemCommand.Execute(null);
            sorting.AddItemCommand.Execute(null);
            var second = sorting.SelectedSortDescriptorViewModel;
            Assert.False(sorting.MoveDownItemCommand.CanExecute(null));
            sorting.MoveUpItemCommand.Execute(null);
            Assert.Same(second.SortDescriptor, list.SortDescriptors[0]);
            Assert.Same(second, sorting.SortDescriptorViewModels[0]);

            var group = controller.Add(new GroupElement("2"));
            var grouping = new GroupByKeyListFormViewModel(controller.UIServices, group);
            grouping.AddItemCommand.Execute(null);
            grouping.AddItemCommand.Execute(null);
            grouping.MoveUpItemCommand.Execute(null);
            Assert.Equal(new[] { "1", "2" }, grouping.GroupByKeyViewModels.Select(k => k.OrderNumberText));
            Assert.Same(grouping.SelectedGroupByKeyViewModel.GroupByKey, group.GroupByKeys[0]);

            grouping.OkCommand.Execute(null);
            Assert.Equal(DialogResult.OK, grouping.DialogResult);
            Assert.Equal(WindowAction.Close, grouping.WindowAction);
        }

        [Fact]
        public void Number_format_dialog_keeps_a_custom_pattern_and_gives_the_chosen_format()
        {
            var controller = TestTemplateController.Create();

            var dialog = new NumberOrDateTimeFormattingInfoFormViewModel(controller.UIServices, FormattedValueTypeCategory.Number, new NumberFormattingInfo("0.000"));
            Assert.Same(dialog.FormattingInfoViewModels[1], dialog.SelectedFormattingInfoViewModel);
            Assert.Equal("0.000", ((NumberFormattingInfo)dialog.SelectedFormattingInfo).FormatString);

            dialog.SelectedFormattingInfoViewModel = dialog.FormattingInfoViewModels.Single(f => f.Pattern == "#,##0.00");
            Assert.Equal("#,##0.00", Assert.IsType<NumberFormattingInfo>(dialog.SelectedFormattingInfo).FormatString);
            dialog.SelectedFormattingInfoViewModel = dialog.FormattingInfoViewModels[0];
            Assert.Null(dialog.SelectedFormattingInfo);
        }

        [Fact]
        public void Label_picker_reads_where_a_label_comes_from()
        {
            var controller = TestTemplateController.Create();

            Assert.Equal(new[] { "Enter label code", "Order" }, LabelSourceViewModel.CreateCollection(controller).Select(s => s.Name));
            Assert.Equal(LabelSourceViewModelType.DataSource, new LabelValueViewModel(controller, new LabelValue("@Cust", null, "#Order:/Customer")).LabelSourceViewModelType);
            var custom = new LabelValueViewModel(controller, new LabelValue("@Cust", null, "!:"));
            Assert.Equal(LabelSourceViewModelType.CustomLabelSection, custom.LabelSourceViewModelType);
            Assert.True(custom.IsLabelDefined);
            Assert.Equal(LabelSourceViewModelType.UseLabelCode, new LabelValueViewModel(controller, new LabelValue("@Other")).LabelSourceViewModelType);
        }

        [Fact]
        public void Data_source_dialog_drops_the_schema_when_another_format_is_chosen()
        {
            var controller = TestTemplateController.Create();
            var dataSource = controller.Template.DataSources.Single();
            var dialog = new DataSourceFormViewModel(controller.UIServices, new DataSourceViewModel(dataSource, controller));
            Assert.Null(dialog.SchemaViewModel);

            dialog.SelectedUserFormat = DataSourceUserFormat.Xml;

            Assert.IsType<DataSourceFormViewModel.XmlSchemaViewModel>(dialog.SchemaViewModel);
            Assert.Null(dataSource.Schema);
        }

        /// <summary>
        /// An XML data source's preview data; an HDM one's is written as XML by a serializer that stops at a hidden string.
        /// </summary>
        [Fact]
        public void Preview_data_editor_shows_the_data_under_its_schema_and_stores_the_edit()
        {
            var controller = TestTemplateController.Create();
            var xml = XElement.Parse("<Invoice No=\"7\"><Line>Tea</Line></Invoice>");
            var schemas = new XmlSchemaInference().InferSchema(xml.CreateReader());
            controller.Template.DataSourcePackage.DataSources.Add(new DataSource("Invoice", Data.DataSourcePackage.XmlDataSourceSchema.From(schemas), XmlDataSourceData.From(xml)));
            var dataSource = new Reporting.Model.DataSource("Invoice") { Schema = Reporting.Model.XmlDataSourceSchema.CreateFromXsd(schemas) };
            controller.Template.DataSources.Add(dataSource);

            var editor = new XmlEditorFormViewModel(dataSource, controller.UIServices);
            Assert.Same(schemas, editor.XmlSchemaSet);
            editor.Xml = new XElement(editor.Xml);
            editor.Xml.SetAttributeValue("No", "8");
            editor.OnOk();

            Assert.Equal(DialogResult.OK, editor.DialogResult);
            Assert.Equal("8", ((XmlDataSourceData)controller.Template.DataSourcePackage.DataSources["Invoice"].Data).XElement.Attribute("No").Value);
        }

        [Fact]
        public void XPath_help_lists_the_operators_and_functions_by_group()
        {
            var groups = XPathHelp.FunctionGroups.Select(g => g.Name).ToList();
            Assert.Equal(groups.OrderBy(g => g), groups);
            var concat = XPathHelp.FunctionGroups.SelectMany(g => g.Items).Single(i => i.Name == "concat");
            Assert.Equal(XPathHelpItemType.Function, concat.Type);
            Assert.Contains(XPathHelp.OperatorGroups.SelectMany(g => g.Items), i => i.Snippet == " and ");
        }
    }
}
