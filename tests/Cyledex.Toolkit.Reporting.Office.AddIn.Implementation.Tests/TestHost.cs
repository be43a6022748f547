using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Cyledex.Toolkit.Reporting.Data.Hdm;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using Cyledex.Toolkit.Reporting.Word.Execution;
using Cyledex.Toolkit.Reporting.Word.Model;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;
using DataSource = Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSource;
using ModelDataSource = Cyledex.Toolkit.Reporting.Model.DataSource;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.Implementation.Tests
{
    /// <summary>
    /// What the Word or Excel host does for the panes: a template controller whose "current range" is the end
    /// of <see cref="Target"/> (the body story unless a test points it elsewhere), and the host's UI artifacts.
    /// </summary>
    internal sealed class TestTemplateController : OfficeTemplateController
    {
        private int _lastId;

        static TestTemplateController()
        {
            _ = new TestUIArtifactProvider();
        }

        private TestTemplateController(WordTemplate template, byte[] document) : base(null, template)
        {
            Document = document;
            template.Stories.Add(new Story(BodyStoryIdentifier.Instance));
            Target = template.Stories[0].Elements;
        }

        /// <summary>
        /// A Power Fx template over one data source "Order" {Customer (label @Cust), Total, Lines [{Product}]},
        /// with preview data, and a document of one paragraph holding a content control per element id given.
        /// </summary>
        public static TestTemplateController Create(params int[] contentControlIds)
        {
            var line = new RecordType("Line");
            line.AddField(new Data.Hdm.Field("Product", StringType.Instance));
            var order = new RecordType("Order");
            order.AddField(new Data.Hdm.Field("Customer", StringType.Instance, new StringFieldMetadata { LabelCode = "@Cust", ContentType = StringContentType.PlainText }));
            order.AddField(new Data.Hdm.Field("Total", DecimalType.Instance, new DecimalFieldMetadata { Precision = 2 }));
            order.AddField(new Data.Hdm.Field("Lines", line.ConstructCollectionType()));
            var value = new Record(order);
            value[order["Customer"]] = new StringValue("Ada");
            value[order["Total"]] = new DecimalValue(12.5m);
            value[order["Lines"]] = new Collection(line.ConstructCollectionType());

            var package = new DataSourcePackage { ScriptingLanguage = Data.DataSourcePackage.ScriptingLanguage.PowerFx };
            package.DataSources.Add(new DataSource("Order", Data.DataSourcePackage.HdmDataSourceSchema.From(order), HdmDataSourceData.From(value)));
            package.Labels.Add("@Cust", "Customer name");

            var document = new MemoryStream();
            using (var word = WordprocessingDocument.Create(document, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                var paragraph = new W.Paragraph(new W.Run(new W.Text("Order:")));
                foreach (int id in contentControlIds)
                    paragraph.Append(new W.SdtRun(new W.SdtProperties(new W.SdtId { Val = id }), new W.SdtContentRun(new W.Run(new W.Text("[" + id + "]")))));
                var main = word.AddMainDocumentPart();
                main.Document = new W.Document(new W.Body(paragraph));
                main.AddNewPart<StyleDefinitionsPart>().Styles = new W.Styles();
            }

            return new TestTemplateController(WordTemplate.New(new MemoryStream(document.ToArray()), package), document.ToArray());
        }

        public byte[] Document { get; }

        /// <summary>Where added elements go.</summary>
        public ElementCollection Target { get; set; }

        public List<Element> AddedViaQuickBuilder { get; } = new List<Element>();

        public T Add<T>(T element) where T : Element
        {
            Target.Add(element);
            return element;
        }

        public string NextId() => (++_lastId).ToString();

        public override object DocumentWindow => null;
        public override IntPtr DocumentWindowHwnd => IntPtr.Zero;
        public override bool IsPreviewAvailable => true;
        public override IDocumentObjectPropertyProvider DocumentObjectPropertyProvider => null;
        public override string DocumentFilePath => null;
        public override bool IsDocumentSaved { get; set; }
        public override bool CanAddElementToCurrentRange(ElementType elementType) => true;
        public override void OnElementAddedViaQuickBuilder(Element addedElement) => AddedViaQuickBuilder.Add(addedElement);
        public override void StartCustomUndoRecord(string undoRecordName) { }
        public override void EndCustomUndoRecord() { }

        public override string GetDocumentOpenXml()
        {
            using (var word = WordprocessingDocument.Open(new MemoryStream(Document), false))
                return word.ToFlatOpcString();
        }

        protected override IReportEngineService CreateReportEngineService() => new TestReportEngineService(this);
        internal override IStoryIdentifier GetStoryIdentifierForCurrentRange() => BodyStoryIdentifier.Instance;
        internal override string GetCaptionForStory(Story story) => story.Identifier.ToString();
        internal override void RemoveElement(Element element) => ((ElementCollection)element.OwnerCollection).Remove(element);
        internal override void RemoveElementWithContent(Element element) => RemoveElement(element);
        internal override string GetContextualDocumentObjectDescription(Element element, IDocumentObject targetDocumentObject) => null;
        internal override IEnumerable<IDocumentObject> GetApplicableDocumentObjectsForElementVisualFormatOverride(Element element) => Enumerable.Empty<IDocumentObject>();
        protected override void SelectTaggingElementPhysicalElement(Element element) { }
        protected override void SetTaggingElementPhysicalElementDisplayText(Element element, string newText, string newPlaceholderText = "Empty") { }
        protected override void UpdateBarcodeDummyShape(BarcodeElement barcodeElement) { }
        protected override FieldElement AddFieldElementToCurrentRange() => Add(new FieldElement(NextId()));
        protected override ListElement AddListElementToCurrentRange() => Add(new ListElement(NextId()));
        protected override GroupElement AddGroupElementToCurrentRange() => Add(new GroupElement(NextId()));
        protected override ImageElement AddImageElementToCurrentRange() => Add(new ImageElement(NextId()));
        protected override IfElement AddIfElementToCurrentRange() => Add(new IfElement(NextId()));
        protected override HyperlinkElement AddHyperlinkElementToCurrentRange() => Add(new HyperlinkElement(NextId()));
        protected override SummaryFieldElement AddSummaryFieldElementToCurrentRange() => Add(new SummaryFieldElement(NextId()));
        protected override BarcodeElement AddBarcodeElementToCurrentRange() => Add(new BarcodeElement(NextId()));
        protected override LabelElement AddLabelElementToCurrentRange() => Add(new LabelElement(NextId()));
        protected override VarElement AddVarElementToCurrentRange() => Add(new VarElement(NextId()));
        protected override ContextElement AddContextElementToCurrentRange() => Add(new ContextElement(NextId()));
    }

    /// <summary>The Word add-in's preview service in short: the template's preview data into the Word generator.</summary>
    internal sealed class TestReportEngineService : IReportEngineService
    {
        private readonly TestTemplateController _controller;

        public TestReportEngineService(TestTemplateController controller) => _controller = controller;

        public ReportGenerationResult GenerateDocument(string flatOpcStringTemplate, Stream outputDocumentStream, Documents.SaveOptions saveOptions)
        {
            var template = (WordTemplate)_controller.Template;
            var values = template.DataSources.Select(ds => (ds.Name, (object)((HdmDataSourceData)template.DataSourcePackage.DataSources[ds.Name].Data).Value)).ToList();
            return new ReportGenerationResult(DocumentGenerator.CreateForPreviewGeneration(template, values)
                .GeneratePreviewDocumentFromFlatOpcString(flatOpcStringTemplate, outputDocumentStream, saveOptions).Diagnostics);
        }

        public bool ValidateAllPreviewDataAvailable(out ModelDataSource dataSourceWithoutPreviewData)
        {
            dataSourceWithoutPreviewData = _controller.Template.DataSources.FirstOrDefault(ds => !_controller.Template.PreviewData.TryGetDataSourcePreviewData(ds, out _));
            return dataSourceWithoutPreviewData == null;
        }
    }

    internal sealed class TestUIArtifactProvider : UIArtifactProvider
    {
        public override Uri TaggingElementTreeStoryView => null;
        public override Uri SharedValuesResource => null;
        public override Uri PropertyGridDataTemplatesResource => null;
        public override T GetService<T>() => throw new NotSupportedException();
        public override IEnumerable<IStoryViewModel> GetStoryViewModels(OfficeTemplate template, UIServices uiServices) => template.Stories.Select(s => CreateStoryViewModel(uiServices, s));
        public override IStoryViewModel CreateStoryViewModel(UIServices uiServices, Story story) => new TestStoryViewModel(uiServices, story);

        public override bool TryProvideElementPropertyGridViewModel(Element element, OfficeTemplateController templateController, out ViewModelBase viewModel)
        {
            viewModel = null;
            return false;
        }
    }

    internal sealed class TestStoryViewModel : TreeViewItemViewModel, IStoryViewModel
    {
        private readonly UIServices _uiServices;

        public TestStoryViewModel(UIServices uiServices, Story story) : base(story) => _uiServices = uiServices;

        public Story Story => (Story)ModelObject;
        public override string Text => Story.Identifier.ToString();
        public int CompareTo(IStoryViewModel other) => 0;
        protected override IEnumerable<TreeViewItemViewModel> OnLoadChildren() => Story.Elements.Select(e => new ElementViewModel(_uiServices, e));
    }
}
