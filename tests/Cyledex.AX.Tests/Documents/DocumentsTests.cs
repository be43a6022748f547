using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Cyledex.AX;
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Documents;
using Cyledex.AX.Documents.Word;
using Cyledex.AX.Fonts;
using Cyledex.AX.Framework.ToolkitEngine;
using Cyledex.AX.Licensing;
using Cyledex.AX.Reporting;
using Cyledex.AX.Reporting.Engines;
using Cyledex.AX.Services.Documents;
using Cyledex.AX.Reporting.TemplateManagement;
using Cyledex.AX.Reporting.XPath;
using Cyledex.IsolatedServices;
using Autofac;
using Autofac.Core.Registration;
using DocumentFormat.OpenXml.Packaging;
using Xunit;
using W = DocumentFormat.OpenXml.Wordprocessing;

/// <summary>
/// The document engine jobs of the AX services, on the engine the host's rollout context selects.
/// </summary>
public class DocumentsTests : IDisposable
{
    public DocumentsTests() => Bootstrapper.Reset();

    public void Dispose() => Bootstrapper.Reset();

    [Fact]
    public void The_session_starts_with_the_document_engine_services()
    {
        Assert.True(DocumentsSession.Initialized);
    }

    [Fact]
    public void Generation_is_refused_without_a_licence()
    {
        using (DocumentsSession.Engine(DocEngineType.NextGen))
        {
            byte[] template = Docx("Hello");
            Assert.Throws<DocFullEditionFeatureException>(() => ReportEngineHelper.GenerateDocument("exec-1", template, "<x/>", DocSaveOptions.SaveAsPdf(), null));
            var emf = Assert.Throws<Exception>(() => ReportEngineHelper.GenerateDocumentAsEmfImages("exec-2", template, "<x/>", null, null));
            Assert.IsType<DocFullEditionFeatureException>(emf.InnerException);
        }
    }

    [Fact]
    public void A_single_generated_document_is_not_read_as_a_page_image_list()
    {
        var selection = new GenerationSelection(DocumentsEngineType.NextGen, new TemplateEngineVersionInfo(null, null, null, null, false));
        var result = DocumentGenerationResult.FromOneResult(new Cyledex.AX.Services.Contracts.Documents.DocumentGenerationResultDto(), new byte[] { 37, 80, 68, 70 }, selection);
        Assert.Throws<Exception>(() => result.ResultAsPageImageList);
    }

    /// <summary>
    /// Each engine loads the documents (and appends them) and stops at its first hidden string:
    /// NextGen where it reads and writes run fonts (FontIdentifier), Legacy where it numbers lists
    /// before the layout.
    /// </summary>
    [Theory]
    [InlineData(DocEngineType.NextGen, "FontIdentifier", "FontIdentifier")]
    [InlineData(DocEngineType.Legacy, "ListNumberingCalculator", "ListNumberingCalculator")]
    public void Word_tools_run_into_the_engine_up_to_its_hidden_strings(DocEngineType engine, string renderStop, string writeStop)
    {
        using (DocumentsSession.Engine(engine))
        {
            var source = new MemoryStream(Docx("Hello"));
            Assert.Throws<Exception>(() => DocWordTools.Convert(source, source, DocSaveOptions.SaveAsPdf()));
            // The layout takes the fonts the service gives the engine (NextGen stops while loading them, see its font test).
            Record.Exception(DocFontManager.ReLoadFonts);

            AssertStopsAtHiddenString(renderStop, () => DocWordTools.Convert(new MemoryStream(Docx("Hello PDF")), new MemoryStream(), DocSaveOptions.SaveAsPdf()));
            AssertStopsAtHiddenString(renderStop, () => DocWordTools.ConvertToImage(new MemoryStream(Docx("Hello image")), DocImageSaveOptions.SaveAsPng()));
            AssertStopsAtHiddenString(writeStop, () => DocWordTools.Concatenate(new Stream[] { new MemoryStream(Docx("First")), new MemoryStream(Docx("Second")) }, new MemoryStream()));
        }
    }

    [Theory]
    [InlineData(DocEngineType.NextGen)]
    [InlineData(DocEngineType.Legacy)]
    public void A_plain_document_is_no_template(DocEngineType engine)
    {
        using (DocumentsSession.Engine(engine))
            Assert.False(TemplateHelper.IsTemplateDocument(new MemoryStream(Docx("Plain"))));
    }

    [Theory]
    [InlineData(DocEngineType.NextGen)]
    [InlineData(DocEngineType.Legacy)]
    public void XPath_evaluates_over_the_data_sections_of_a_package(DocEngineType engine)
    {
        using (DocumentsSession.Engine(engine))
        using (var helper = new XPathDdspHelper(Package))
        {
            Assert.Equal("INV-7", helper.ReportId);
            Assert.Equal("2", helper.Evaluate("Main", "count(/Invoice/Line)"));
            Assert.Equal("Pen", helper.Evaluate("Main", "/Invoice/Line[2]/@item"));
            Assert.True(helper.Validate());
            Assert.Equal("schema", helper.GetDataSectionSchema("Main").LocalName);
            Assert.NotEmpty(XPathHelp.FunctionGroups);

            Assert.False(helper.TryEvaluate("Footer", "1", out _, out string missing));
            Assert.Contains("Footer", missing);
            Assert.False(helper.TryEvaluate("Main", "count(", out _, out string syntax));
            Assert.NotNull(syntax);
        }
    }

    [Fact]
    public void Data_that_breaks_its_section_schema_fails_validation()
    {
        using (DocumentsSession.Engine(DocEngineType.NextGen))
        using (var helper = new XPathDdspHelper(Package.Replace("item=\"Pen\"", "item=\"Pen\" price=\"x\"")))
            Assert.False(helper.Validate());
    }

    [Fact]
    public void Legacy_fonts_reload_with_the_embedded_families_and_fonts_are_checked()
    {
        using (DocumentsSession.Engine(DocEngineType.Legacy))
        {
            DocFontManager.ReLoadFonts();
            Assert.Contains("Times New Roman: Regular", DocFontManager.GetLoadedFontsReport());
            Assert.True(DocFontManager.IsValidFont(File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf")));
            Assert.False(DocFontManager.IsValidFont(Encoding.ASCII.GetBytes("not a font")));
        }
    }

    [Fact]
    public void A_font_source_reads_the_whole_stream_though_it_was_left_at_the_end()
    {
        byte[] font = File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf");
        var stream = new MemoryStream();
        stream.Write(font, 0, font.Length);
        using (var source = new DocMemoryFontSource(stream))
            Assert.Equal(font, source.Bytes);
    }

    [Fact]
    public void NextGen_fonts_reload_up_to_the_hidden_strings_of_the_font_tables()
    {
        using (DocumentsSession.Engine(DocEngineType.NextGen))
            AssertStopsAtHiddenString("HeaderTable", DocFontManager.ReLoadFonts);
    }

    [Fact]
    public void The_dispatcher_starts_only_the_engine_asked_for()
    {
        var builder = new ContainerBuilder();
        builder.RegisterInstance("next");
        using (IContainer container = builder.Build())
        {
            var dispatcher = new EngineDispatcher<Uri, string>(container);
            Assert.Equal("next", dispatcher.Dispatch(DocumentsEngineType.NextGen, legacy => "legacy", nextGen => nextGen));
            Assert.Throws<ComponentNotRegisteredException>(() => dispatcher.Dispatch(DocumentsEngineType.Legacy, legacy => "legacy", nextGen => nextGen));
            Assert.Throws<ArgumentOutOfRangeException>(() => dispatcher.Dispatch((DocumentsEngineType)2, legacy => "legacy", nextGen => nextGen));
        }
    }

    [Fact]
    public void The_rollout_context_chooses_the_engine()
    {
        var resolver = Bootstrapper.GetService<EngineTypeResolver>();
        Assert.Throws<Exception>(() => resolver.ForManipulation());
        using (DocumentsSession.Scope(DocGenerationEngineRolloutPhase.Legacy, DocEngineType.NextGen))
        {
            Assert.Equal(DocumentsEngineType.Legacy, resolver.ForManipulation());
            Assert.Equal(new[] { DocumentsEngineType.Legacy }, resolver.ActiveEngines());
            Assert.Throws<DocEngineTypeConflictException>(() => resolver.ResolveForGeneration(WithPart(Docx("T"), OldTemplateHeader)));
        }
        using (DocumentsSession.Scope(DocGenerationEngineRolloutPhase.TemplateBased, DocEngineType.NextGen))
        {
            Assert.Equal(DocumentsEngineType.NextGen, resolver.ForManipulation());
            Assert.Equal(2, resolver.ActiveEngines().Length);
            Assert.Equal(DocumentsEngineType.NextGen, resolver.ResolveForGeneration(WithPart(Docx("T"), OldTemplateHeader)).Engine);
        }
    }

    private const string OldTemplateHeader = "<ProjectData xmlns='http://Cyledex.org/ProjectData.xml' ProductVersion='2.0'/>";

    private static void AssertStopsAtHiddenString(string where, Action run)
    {
        var stop = Assert.Throws<IsolatedServiceInvocationException>(run);
        Assert.Contains(where, stop.OriginalExceptionDescription);
        Assert.Contains("ResourceStrings2", stop.OriginalExceptionDescription);
    }

    private static byte[] WithPart(byte[] docx, string customXml)
    {
        using (var buffer = new MemoryStream())
        {
            buffer.Write(docx, 0, docx.Length);
            using (WordprocessingDocument document = WordprocessingDocument.Open(buffer, true))
            using (var writer = new StreamWriter(document.MainDocumentPart.AddCustomXmlPart(CustomXmlPartType.CustomXml).GetStream()))
                writer.Write(customXml);
            return buffer.ToArray();
        }
    }

    internal const string Package =
        "<dsp:dataSourcePackage xmlns:dsp='http://schemas.cyledex.com/dynamics-ax/data-source-packages' xmlns:xs='http://www.w3.org/2001/XMLSchema'>" +
        "<dsp:systemInfo><dsp:reporting dsp:reportId='INV-7'/></dsp:systemInfo>" +
        "<dsp:dataSections><dsp:dataSection dsp:type='Main'>" +
        "<dsp:schema><xs:schema><xs:element name='Invoice'><xs:complexType><xs:sequence>" +
        "<xs:element name='Line' maxOccurs='unbounded'><xs:complexType><xs:attribute name='item' type='xs:string'/></xs:complexType></xs:element>" +
        "</xs:sequence></xs:complexType></xs:element></xs:schema></dsp:schema>" +
        "<dsp:data><Invoice><Line item=\"Ink\"/><Line item=\"Pen\"/></Invoice></dsp:data>" +
        "</dsp:dataSection></dsp:dataSections></dsp:dataSourcePackage>";

    internal static byte[] Docx(string text)
    {
        using (var buffer = new MemoryStream())
        {
            using (WordprocessingDocument document = WordprocessingDocument.Create(buffer, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                MainDocumentPart main = document.AddMainDocumentPart();
                main.Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text(text)))));
                main.AddNewPart<StyleDefinitionsPart>().Styles = new W.Styles();
            }
            return buffer.ToArray();
        }
    }
}

/// <summary>
/// The host's session start: once per process, with both engines active, before any test can touch
/// the reporting engine without a rollout context (its start-up runs once and is kept).
/// </summary>
internal static class DocumentsSession
{
    public static bool Initialized { get; private set; }

    [ModuleInitializer]
    internal static void Start()
    {
        SetTelemetry();
        using (Scope(DocGenerationEngineRolloutPhase.TemplateBased, DocEngineType.NextGen))
            Initialized = CyledexAX.Initialize();
        Bootstrapper.Reset();
    }

    /// <summary>Telemetry goes nowhere: a closed port on this machine.</summary>
    public static void SetTelemetry() =>
        Environment.SetEnvironmentVariable("CYLEDEX_AX_TELEMETRY_CONNECTION_STRING",
            "InstrumentationKey=00000000-0000-0000-0000-000000000000;IngestionEndpoint=http://127.0.0.1:9/");

    public static IDisposable Engine(DocEngineType engine) =>
        Scope(engine == DocEngineType.Legacy ? DocGenerationEngineRolloutPhase.Legacy : DocGenerationEngineRolloutPhase.NextGen, engine);

    public static IDisposable Scope(DocGenerationEngineRolloutPhase phase, DocEngineType engine) =>
        new XppRolloutContextScope(new DocEngineRolloutContext(phase, engine));
}
