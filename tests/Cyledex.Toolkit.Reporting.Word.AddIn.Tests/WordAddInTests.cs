using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SaveOptions = Cyledex.Toolkit.Documents.SaveOptions;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn;
using Cyledex.Toolkit.Reporting.Word.AddIn.ViewModels;
using Cyledex.Toolkit.Reporting.Word.Model;
using Xunit;
using DataSource = Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSource;
using HdmDataSourceSchema = Cyledex.Toolkit.Reporting.Data.DataSourcePackage.HdmDataSourceSchema;

namespace Cyledex.Toolkit.Reporting.Word.AddIn.Tests
{
    using Word = Microsoft.Office.Interop.Word;

    public class Order
    {
        public string Customer { get; set; }
    }

    /// <summary>
    /// The Word add-in's controllers on the stand-in Word (stubs/Office). The start checks the licence before it
    /// creates <see cref="WordApplicationController"/>; the tests begin behind that check. The task panes, dialogs and
    /// notifications are WPF and are not opened here.
    /// </summary>
    public class WordAddInTests : IDisposable
    {
        private static readonly Word.Application _word = new Word.Application();
        private static readonly Microsoft.Office.Tools.Word.ApplicationFactory _factory = new Microsoft.Office.Tools.Word.ApplicationFactory();
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "w14-" + Guid.NewGuid().ToString("N"));

        static WordAddInTests()
        {
            // one application controller per add-in (it is a singleton)
            new WordApplicationController(_word, _factory, _factory.CreateCustomTaskPaneCollection(null, null, "CustomTaskPanes", "CustomTaskPanes", null), () => { });
        }

        public WordAddInTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose() => Directory.Delete(_folder, true);

        private static DataSourcePackage Package(bool withPreviewData = true)
        {
            var package = new DataSourcePackage();
            package.DataSources.Add(new DataSource("Order", HdmDataSourceSchema.FromObject(typeof(Order)), withPreviewData ? HdmDataSourceData.FromObject(new Order { Customer = "Ada" }) : null));
            return package;
        }

        /// <summary>A new document with the text, saved, made a template with the package (as the ribbon's template toggle does after the package is chosen).</summary>
        private WordTemplateController NewTemplate(string text, DataSourcePackage package = null)
        {
            Word.Document document = _word.Documents.Add();
            document.Range().Text = text;
            return new WordTemplateController(_factory.GetVstoObject(document), WordTemplate.New(new MemoryStream(File.ReadAllBytes(Save(document))), package ?? Package()));
        }

        private string Save(Word.Document document)
        {
            string path = Path.Combine(_folder, Guid.NewGuid().ToString("N") + ".docx");
            document.SaveAs2(path);
            return path;
        }

        private static Element Add(WordTemplateController controller, ElementType type, int start, int end)
        {
            controller.WordDocument.InnerObject.Range(start, end).Select();
            return controller.AddElementToCurrentRange(type);
        }

        private static Element AddAtEnd(WordTemplateController controller, ElementType type)
        {
            int end = controller.WordDocument.InnerObject.Range().End;
            return Add(controller, type, end, end);
        }

        private static Word.ContentControl ControlOf(WordTemplateController controller, Element element)
        {
            Assert.True(controller.TaggingElementManager.TryGetContentControlForElement(element, out Word.ContentControl control));
            return control;
        }

        [Fact]
        public void TheStartRefusesWithoutALicence()
        {
            Assert.Throws<LicenseException>(() => LicenseManager.Validate(typeof(WordApplicationController)));
        }

        [Fact]
        public void EachElementTypeIsAddedAsATaggedContentControl()
        {
            WordTemplateController controller = NewTemplate("Dear customer,");
            var types = new[] { ElementType.Field, ElementType.If, ElementType.Label, ElementType.Context, ElementType.Var, ElementType.Hyperlink, ElementType.Image, ElementType.SubDocument, ElementType.List, ElementType.Group };
            var elements = types.Select((t, i) => i == 0 ? Add(controller, t, 5, 13) : AddAtEnd(controller, t)).ToList();
            var field = elements[0];

            Assert.Equal(types.Select(t => t + "Element"), controller.Template.Body.Elements.Select(e => e.GetType().Name));
            Assert.Equal(types.Select(t => t.ToString()), elements.Select(e => ControlOf(controller, e).Title));
            Assert.Equal("customer", ControlOf(controller, field).Range.Text);
            Assert.Contains("(X)", controller.WordDocument.WordOpenXML);
            Assert.Equal(1, ControlOf(controller, elements[5]).Range.Hyperlinks.Count);
            Assert.Equal(1, ControlOf(controller, elements[6]).Range.InlineShapes.Count);
            Assert.Equal(1, ControlOf(controller, elements[7]).Range.InlineShapes.Count);
            // outside tables a list repeats its content
            var grid = new ListElementPropertyGridViewModel((ListElement)elements[8], controller);
            Assert.Same(RepeatMode.ArbitraryContent, grid.SelectedRepeatMode);
            Assert.Equal(new[] { "Arbitrary content" }, grid.RepeatModeViewModels.Select(m => m.Name));
        }

        [Fact]
        public void AChartNeedsWordsChartCommandAndABarcodeGetsAPicture()
        {
            WordTemplateController controller = NewTemplate("Sales");
            // the stand-in cannot run Word's chart command: the control is removed and no element stays
            Assert.Null(AddAtEnd(controller, ElementType.Chart));
            Assert.Empty(controller.TaggingElementManager.GetContentControls());
            Assert.Empty(controller.Template.GetElements());

            var barcode = AddAtEnd(controller, ElementType.Barcode);
            Assert.Equal(1, ControlOf(controller, barcode).Range.InlineShapes.Count);
        }

        [Fact]
        public void TheSelectionMapsToTheInnermostElementAndDecidesWhatCanBeAdded()
        {
            WordTemplateController controller = NewTemplate("Items: name, end");
            var list = Add(controller, ElementType.List, 0, 11);
            // inside the list's control the text has moved one position on
            var field = Add(controller, ElementType.Field, 8, 12);
            Word.Document document = controller.WordDocument.InnerObject;

            document.Range(10, 10).Select();
            controller.OnWordDocumentSelectionChange(controller.CurrentRange);
            Assert.Same(field, controller.SelectedElement);
            Assert.False(controller.CanAddElementToCurrentRange(ElementType.Field));
            document.Range(3, 3).Select();
            controller.OnWordDocumentSelectionChange(controller.CurrentRange);
            Assert.Same(list, controller.SelectedElement);
            Assert.True(controller.CanAddElementToCurrentRange(ElementType.Field));
            document.Range(17, 17).Select();
            controller.OnWordDocumentSelectionChange(controller.CurrentRange);
            Assert.Null(controller.SelectedElement);
            Assert.Same(list, field.ParentElement);
        }

        [Fact]
        public void ShowingTheTagsChangesEveryElementControl()
        {
            WordTemplateController controller = NewTemplate("Items: name");
            Add(controller, ElementType.List, 0, 11);
            Add(controller, ElementType.Field, 8, 12);
            var controls = controller.TaggingElementManager.GetContentControls().ToList();

            controller.AreElementContentControlTagsShown = true;
            Assert.All(controls, c => Assert.Equal(Word.WdContentControlAppearance.wdContentControlTags, c.Appearance));
            Assert.Equal(new[] { Word.WdColor.wdColorPink, Word.WdColor.wdColorAutomatic }, controls.Select(c => c.Color).ToArray());
            controller.AreElementContentControlTagsShown = false;
            Assert.All(controls, c => Assert.Equal(Word.WdContentControlAppearance.wdContentControlBoundingBox, c.Appearance));
        }

        [Fact]
        public void ThePreviewFillsTheTemplateInThePreviewCulture()
        {
            WordTemplateController controller = NewTemplate("Total: amount");
            var field = (FieldElement)Add(controller, ElementType.Field, 7, 13);
            field.ValueBinding = new Binding { Source = DataSourceBindingSource.Get("Order"), Script = "Text(12.5, \"0.00\")" };
            controller.PreviewCulture = CultureInfo.GetCultureInfo("de-DE");
            CultureInfo culture = CultureInfo.CurrentCulture;

            var output = new MemoryStream();
            var result = controller.ReportEngineService.GenerateDocument(controller.WordDocument.WordOpenXML, output, SaveOptions.Word);

            Assert.Empty(result.Diagnostics);
            Assert.Same(culture, CultureInfo.CurrentCulture);
            _word.Documents.Open(WriteFile(output));
            Assert.Equal("Total: 12,50", _word.ActiveDocument.Range().Text);
            Assert.Equal(0, _word.ActiveDocument.Range().ContentControls.Count);
        }

        [Fact]
        public void APreviewNeedsPreviewDataForEveryDataSource()
        {
            WordTemplateController controller = NewTemplate("Total", Package(withPreviewData: false));

            Assert.False(controller.IsPreviewAvailable);
            var error = Assert.Throws<Exception>(() => controller.ReportEngineService.GenerateDocument(controller.WordDocument.WordOpenXML, new MemoryStream(), SaveOptions.Word));
            Assert.StartsWith("Data source 'Order' has no preview data.", error.Message);
        }

        private string WriteFile(MemoryStream stream)
        {
            string path = Path.Combine(_folder, Guid.NewGuid().ToString("N") + ".docx");
            File.WriteAllBytes(path, stream.ToArray());
            return path;
        }

        /// <summary>Template model data (version 2) of a legacy template with one field, its tags shown.</summary>
        private static XDocument LegacyModelData(string fieldId)
        {
            XNamespace md = "urn:cyledex/toolkit/2012/reporting-template-definition", wd = "urn:cyledex/toolkit/2012/word-reporting-content-definition";
            var package = new MemoryStream();
            Package(withPreviewData: false).Save(package);
            package.Position = 0;
            return new XDocument(new XElement(md + "Template", new XAttribute(XNamespace.Xmlns + "word", wd.NamespaceName),
                new XAttribute("ModifiedProductVersion", "6.1"), new XAttribute("MinProductVersion", "5.0"), new XAttribute("LegacyCompatibilityProductVersion", "6.1"),
                new XAttribute("RevisionId", "r1"), new XAttribute("ScriptingLanguage", "PowerFx"),
                new XElement(md + "DataSourcePackage", XElement.Load(package)),
                new XElement(md + "UISettings", new XAttribute("ElementAppearanceType", "tag")),
                new XElement(md + "DataSources", new XElement(md + "DataSource", new XAttribute("DataSourceName", "Order"))),
                new XElement(md + "Stories", new XElement(md + "Story", new XAttribute(wd + "StoryIdentifier", "body"),
                    new XElement(md + "Elements", new XElement(md + "Field", new XAttribute("ElementId", fieldId)))))));
        }

        /// <summary>
        /// A document with template model data, loaded as opening it does (WordApplicationController's own load stops
        /// at once at the add-in console, a WPF window).
        /// </summary>
        [Fact]
        public void ALegacyTemplateIsUpgradedWhenItOpensAndShowsTheTagsItWasSavedWith()
        {
            Word.Document document = _word.Documents.Add();
            document.Range().Text = "Dear customer";
            Word.ContentControl control = document.Range(5, 13).ContentControls.Add();
            control.Title = "Field";
            control.Tag = "saved";
            document.CustomXMLParts.Add(LegacyModelData(control.ID).ToString());
            Assert.True(WordApplicationController.TryGetTemplateModelData(document, out _));

            var controller = new WordTemplateController(_factory.GetVstoObject(document), WordTemplate.Load(new MemoryStream(File.ReadAllBytes(Save(document)))));

            Assert.Equal(control.ID, controller.Template.Body.Elements.Single().Id);
            Assert.True(controller.AreElementContentControlTagsShown);
            // no legacy group sorting: upgraded at once, nothing left to upgrade
            Assert.Equal("This template is not in the legacy compatibility mode.", Assert.Throws<Exception>(() => controller.UpgradeLegacyTemplate()).Message);
        }

        [Fact]
        public void TheSectionRepeatDialogSetsTheElementsModeAndClosesWithOk()
        {
            var list = new ListElement("1");
            var dialog = new RepeaterElementAdvancedPropertiesViewModel(list);

            dialog.SelectedSectionRepeatMode = SectionRepeatMode.ExitSection;
            dialog.OkCommand.Execute(null);

            Assert.Equal(SectionRepeatMode.ExitSection, new RepeaterElementAdvancedPropertiesViewModel(list).SelectedSectionRepeatMode);
            Assert.Equal(new[] { SectionRepeatMode.EntrySection, SectionRepeatMode.ExitSection }, dialog.SectionRepeatModeViewModels.Select(m => m.SectionRepeatMode).ToArray());
            Assert.Equal((DialogResult.OK, WindowAction.Close), (dialog.DialogResult, dialog.WindowAction));
        }

        [Fact]
        public void AnElementThatHoldsNoOthersHandsItsNestedElementsToItsParent()
        {
            WordTemplateController controller = NewTemplate("Items: name");
            var list = (ListElement)Add(controller, ElementType.List, 0, 11);
            var outer = Add(controller, ElementType.Field, 8, 12);
            // a field in a field (the ribbon's check is bypassed): the inner one goes to the list, the outer one out of the tree
            var inner = Add(controller, ElementType.Field, 10, 12);

            Assert.Equal(new[] { inner }, list.Elements);
            Assert.False(outer.IsAttachedToTemplate);
            Assert.Equal(2, controller.TaggingElementManager.GetContentControls().Count());
            Assert.Equal(3, controller.WordDocument.InnerObject.Range().ContentControls.Count);
        }

        [Fact]
        public void HeaderElementsFormAStoryAnchoredAfterTheBodyElements()
        {
            WordTemplateController controller = NewTemplate("Body");
            Add(controller, ElementType.Field, 0, 4);
            Word.Range header = controller.WordDocument.Sections[1].Headers[Word.WdHeaderFooterIndex.wdHeaderFooterPrimary].Range;
            header.Text = "Page title";
            header.Select();
            var field = controller.AddElementToCurrentRange(ElementType.Field);

            Story story = controller.Template.Body.ChildStories.Single();
            Assert.Equal(new SideStoryIdentifier(StoryType.HeaderDefault, 0), story.Identifier);
            Assert.Equal(new[] { field }, story.Elements);
            var viewModel = new StoryViewModel(controller.UIServices, story);
            Assert.Equal(("Header (Default)", true), (viewModel.Caption, viewModel.IsHeader));
        }
    }
}
