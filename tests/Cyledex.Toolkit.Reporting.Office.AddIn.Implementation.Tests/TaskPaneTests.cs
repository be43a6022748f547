using System.IO;
using System.Linq;
using Cyledex.Toolkit.Documents;
using CommunityToolkit.Mvvm.Messaging;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;
using Xunit;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.Implementation.Tests
{
    /// <summary>
    /// The task panes' view models driven through the template controller, as the panes' buttons and trees drive them.
    /// </summary>
    public class TaskPaneTests
    {
        [Fact]
        public void Elements_pane_shows_the_tree_selects_into_the_property_grid_and_removes()
        {
            var controller = TestTemplateController.Create();
            var field = controller.Add(new FieldElement("1") { ValueBinding = new Binding { Source = DataSourceBindingSource.Get("Order"), Script = "Customer" } });
            var pane = new ElementsTaskPaneViewModel(controller.UIServices);
            // Its answer to a selection made in the document ends in WPF's CommandManager, which Mono lacks.
            controller.Messenger.Unregister<SelectedElementChangedMessage>(pane);

            var story = Assert.Single(pane.StoryViewModels);
            Assert.True(story.IsActive);
            var item = Assert.IsType<ElementViewModel>(Assert.Single(story.Children));
            Assert.Equal("Customer", item.Text);

            pane.SelectedElementsTreeViewItem = item;
            Assert.Same(field, controller.SelectedElement);
            Assert.IsType<FieldElementPropertyGridViewModel>(pane.PropertyGridViewModel);

            pane.RemoveElementCommand.Execute(null);
            controller.NotifyElementTreeChanged();
            Assert.Empty(story.Children);
        }

        [Fact]
        public void Data_sources_pane_inserts_the_label_of_the_selected_schema_field()
        {
            var controller = TestTemplateController.Create();
            var pane = new D365DataSourcesTaskPaneViewModel(controller.UIServices);
            var source = Assert.Single(pane.DataSourceViewModels);
            var customer = Assert.Single(source.Children).Children.Single(c => c.Text == "Customer");

            pane.SchemaTreeViewSelectedItemChangedCommand.Execute(customer);
            Assert.True(pane.EditPreviewDataCommand.CanExecute(null));
            pane.InsertLabelCommand.Execute(null);

            var label = Assert.IsType<LabelElement>(Assert.Single(controller.Template.GetElements()));
            Assert.Equal("@Cust", label.Value.Code);
            Assert.Equal("Customer name", label.Value.Name);
            Assert.Equal("#Order:/Customer", label.Value.Origin);
        }

        [Fact]
        public void Data_sources_pane_follows_the_user_experience_mode_setting()
        {
            var controller = TestTemplateController.Create();
            var pane = new D365DataSourcesTaskPaneViewModel(controller.UIServices);
            var shown = pane.DataSourceViewModels;

            controller.UserExperienceMode = UserExperienceMode.EndUser;

            Assert.NotSame(shown, pane.DataSourceViewModels);
            Assert.True(Assert.Single(pane.DataSourceViewModels).IsExpanded);
        }

        /// <summary>
        /// The pane itself lists its binding sources with WPF colours (PresentationCore), which Mono lacks: its
        /// source result and schema tree, which give the added element its script, run here.
        /// </summary>
        [Fact]
        public void Quick_builder_gives_the_picked_schema_field_its_script()
        {
            var controller = TestTemplateController.Create();

            var result = QuickBuilderTaskPaneViewModel.GetBindingSourceResult(null, DataSourceBindingSource.Get("Order"), controller.Template);
            var fields = PowerFxTypeViewModel.CreateFromResult(controller, (Reporting.Model.PowerFx.PowerFxResult)result, false).Children;
            Assert.Equal("Total", ((IDataSchemaNodeViewModel)fields.Single(f => f.Text == "Total")).GetScriptForCurrentSchemaPath());
            Assert.True(((IDataSchemaNodeViewModel)fields.Single(f => f.Text == "Lines")).CanSelectForBindingPath);

            var missing = QuickBuilderTaskPaneViewModel.GetBindingSourceResult(null, DataSourceBindingSource.Get("Nope"), controller.Template);
            Assert.Contains("'Nope' does not exist", Assert.Single(missing.Diagnostics).Message);
        }

        /// <summary>
        /// One pass of the live preview's generation thread up to the pagination, whose font reading stops at a
        /// hidden string (the thread itself hands its results over with Dispatcher.Invoke(Delegate, object[]),
        /// which Mono's WindowsBase does not implement), then a diagnostic picked in the pane. A script naming a
        /// data-source field stops at a hidden string, so the scripts are literals.
        /// </summary>
        [Fact]
        public void Live_preview_generates_the_document_and_leads_from_a_diagnostic_to_its_element()
        {
            var controller = TestTemplateController.Create(1, 2);
            controller.Add(new FieldElement("1") { ValueBinding = new Binding { Source = DataSourceBindingSource.Get("Order"), Script = "\"Ada\"" } });
            controller.Add(new ChartElement("2"));
            Assert.True(controller.ReportEngineService.ValidateAllPreviewDataAvailable(out _));

            var output = new MemoryStream();
            var result = controller.ReportEngineService.GenerateDocument(controller.GetDocumentOpenXml(), output, new WordSaveOptions());
            var document = Document.Load(new MemoryStream(output.ToArray()));

            Assert.StartsWith("Order:Ada", document.Body.ContentRange.GetText());
            using (var pane = new LivePreviewTaskPaneViewModel(controller.UIServices))
            {
                pane.DiagnosticSelectedCommand.Execute(new ExecutionDiagnosticViewModel(result.Diagnostics.First()));
                Assert.Equal("2", controller.SelectedElement.Id);
            }
        }
    }
}
