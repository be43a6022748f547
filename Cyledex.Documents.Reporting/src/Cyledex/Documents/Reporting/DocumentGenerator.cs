using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Cyledex.Documents.ObjectModel;
using SdtContentHelper = Cyledex.Toolkit.Documents.SdtContentHelper;
using A = DocumentFormat.OpenXml.Drawing;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Cyledex.Documents.Reporting
{
    using Cyledex.Documents.Reporting.Model;
    using Cyledex.Documents.Reporting.Model.Data;
    using Cyledex.Documents.Reporting.Model.Definitions;
    /// <summary>
    /// Generates a document from a Word template and a data object: reads the template's definition
    /// (<see cref="CustomXmlPartManager"/>), binds its elements to the data, writes each element's
    /// result in place of its content control (the control whose tag is the element's id), collects
    /// the errors met on the way and saves the result in the format of the output file's extension
    /// (written from Cyledex.Word's generator).
    /// </summary>
    public class DocumentGenerator
    {
        private readonly object data;
        private readonly List<Error> errors = new List<Error>();
        private bool isClassicReport;
        private CustomXmlPartManager customXmlPartManager;
        private XmlObjectModel xmlObjectModel;

        /// <summary>The template being generated.</summary>
        internal WordprocessingDocument document;

        /// <summary>The element definitions of the template by their keys.</summary>
        internal Dictionary<string, ElementDefinitionBase> elementDefinitions = new Dictionary<string, ElementDefinitionBase>();

        /// <param name="data">The value of the template's default data source.</param>
        public DocumentGenerator(object data)
        {
            this.data = data;
        }

        /// <summary>Occurs when an element has been created, before it is bound.</summary>
        public event ElementInitializeHandler ElementInitializing;

        /// <summary>Occurs when an element has been bound.</summary>
        public event ElementInitializeHandler ElementInitialized;

        /// <summary>Occurs when a label element asks for the text of its label code.</summary>
        public event LabelRequestHandler LabelRequest;

        internal DataSourceBase DefaultDataSource { get; private set; }

        internal Dictionary<string, DataSourceBase> NamedDataSources { get; } = new Dictionary<string, DataSourceBase>();

        /// <summary>
        /// Generates the document from the template and saves it to <paramref name="outputPath"/>
        /// (.docx, .pdf or .xps by its extension). The template file is left unchanged.
        /// </summary>
        public DocumentGenerationResult GenerateDocument(string templatePath, string outputPath)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (FileStream template = File.OpenRead(templatePath))
                    template.CopyTo(stream);
                using (document = WordprocessingDocument.Open(stream, true))
                {
                    customXmlPartManager = CustomXmlPartManager.Create(this);
                    if (customXmlPartManager == null)
                        return GetResult();
                    if (DefaultDataSource != null)
                        DefaultDataSource.Value = data;
                    CreateElements();
                    customXmlPartManager.SaveDocument();
                }
                stream.Position = 0;
                Document.Load(stream).Save(outputPath);
            }
            return GetResult();
        }

        /// <summary>
        /// Creates the elements of the top-level definitions, each in the body, header or footer
        /// that holds its control, and writes their results into the document.
        /// </summary>
        internal void CreateElements()
        {
            MainDocumentPart main = document.MainDocumentPart;
            List<OpenXmlElement> stories = new OpenXmlElement[] { main.Document }.Concat(main.HeaderParts.Select(p => p.Header)).Concat(main.FooterParts.Select(p => p.Footer)).ToList();
            foreach (ElementDefinitionBase definition in elementDefinitions.Values.Where(d => d.Parent == null).ToList())
                CreateElement(definition, null, null, stories.FirstOrDefault(story => FindControl(story, definition.GetKey()) != null));
        }

        /// <summary>
        /// Creates and binds the element of a definition, then the elements of its children: once
        /// per item of a list (per group of a group element), each in its own copy of the list
        /// control's content; not at all under a false if element; under the value of a context
        /// element. Then writes the element's result in place of its control in
        /// <paramref name="scope"/> (none: the element has no control there).
        /// </summary>
        private void CreateElement(ElementDefinitionBase definition, Model.ElementBase parent, DataContext dataContext, OpenXmlElement scope)
        {
            Model.ElementBase element = Model.ElementBase.Create(this, definition, parent, dataContext);
            ElementInitializing?.Invoke(this, new ElementInitializeEventArgs(element));
            element.Initialize();
            definition.SetResolved(true);
            W.SdtElement control = FindControl(scope, definition.GetKey());
            OpenXmlElement content = control == null ? null : SdtContentHelper.GetSdtContentElement(control);

            IEnumerable<DataContext> childContexts = new[] { dataContext };
            BindableElement bindable = element as BindableElement;
            DataSourceBase origin = bindable?.ValueBinding?.Source?.OriginDataSource;
            if (element is ListElement)
            {
                ValueObjectBase items = bindable.GetValueObject();
                if (items != null && element is GroupElement && ((GroupElement)element).GroupByBindings != null)
                    items = items.GroupItems(this, ((GroupElement)element).GroupByBindings, dataContext, origin);
                childContexts = items == null || !items.IsEnumerable() ? Enumerable.Empty<DataContext>() : items.EnumerateValues().Select(item => new DataContext(origin, item));
            }
            else if (element is IfElement && !((IfElement)element).Value)
                childContexts = Enumerable.Empty<DataContext>();
            else if (element is ContextElement && bindable.GetValueObject() != null)
                childContexts = new[] { new DataContext(origin, bindable.GetValueObject()) };

            foreach (DataContext childContext in childContexts.ToList())
            {
                OpenXmlElement childScope = element is ListElement && content != null ? control.InsertBeforeSelf(content.CloneNode(true)) : content;
                foreach (ElementDefinitionBase child in definition.EnumerateChildren())
                    CreateElement(child, element, childContext, childScope);
                if (childScope != content)
                    Unwrap(childScope, childScope);
            }
            if (control != null)
                WriteElement(element, control, content);
        }

        /// <summary>
        /// Writes the result of an element into its control's content, then puts the content in
        /// place of the control; a list (its copies are already in place) or a false if leaves
        /// nothing.
        /// </summary>
        private void WriteElement(Model.ElementBase element, W.SdtElement control, OpenXmlElement content)
        {
            switch (element)
            {
                case FieldElement field:
                    SetText(content, field.Text);
                    break;
                case LabelElement label:
                    SetText(content, label.Text);
                    break;
                case HyperlinkElement _:
                case VarElement _:
                    SetText(content, FieldElement.FormatValue(((BindableElement)element).GetValueObject(), null));
                    break;
                case ImageElement image:
                    SetPicture(content, image.Value, false);
                    break;
                case BarcodeElement barcode:
                    byte[] svg = null;
                    try
                    {
                        if (barcode.Text != null)
                            svg = Encoding.UTF8.GetBytes(Cyledex.Toolkit.Reporting.Office.Execution.BarcodeImageGenerator.GenerateBarcodeSvgImage((Cyledex.Toolkit.Reporting.Model.BarcodeSymbology)barcode.Symbology, barcode.Text, Cyledex.Toolkit.Documents.Colors.Black, out _, out _));
                    }
                    catch (Exception e)
                    {
                        AddMessage(Severity.Error, string.Format("The barcode of element {0} could not be drawn: {1}", element.Name, e.Message));
                    }
                    SetPicture(content, svg, true);
                    break;
                case SubDocumentElement subDocument:
                    // An alternative-format chunk holds the sub-document; it stands only in place
                    // of a block control in the body.
                    content.RemoveAllChildren();
                    if (subDocument.Value != null && control is W.SdtBlock && control.Ancestors<W.Body>().Any())
                    {
                        AlternativeFormatImportPart chunk = document.MainDocumentPart.AddAlternativeFormatImportPart(subDocument.DocumentFormat == SubDocumentFormat.Html ? AlternativeFormatImportPartType.Html : AlternativeFormatImportPartType.WordprocessingML);
                        chunk.FeedData(new MemoryStream(subDocument.Value));
                        content.AppendChild(new W.AltChunk { Id = document.MainDocumentPart.GetIdOfPart(chunk) });
                    }
                    break;
            }
            if (element is ListElement || element is IfElement && !((IfElement)element).Value)
                control.Remove();
            else
                Unwrap(control, content);
        }

        /// <summary>
        /// The first control in <paramref name="scope"/> whose tag names the element id: the id
        /// itself, or Cyledex.Word.AddIn's global id "document-id", read as the definition reader reads ids.
        /// </summary>
        private static W.SdtElement FindControl(OpenXmlElement scope, string id)
        {
            return scope?.Descendants<W.SdtElement>().FirstOrDefault(control =>
            {
                string tag = control.SdtProperties?.GetFirstChild<W.Tag>()?.Val?.Value;
                uint tagId;
                return tag != null && uint.TryParse(tag.Substring(tag.LastIndexOf('-') + 1), out tagId) && ((int)tagId).ToString(CultureInfo.InvariantCulture) == id;
            });
        }

        /// <summary>Puts the children of <paramref name="content"/> in place of <paramref name="wrapper"/>.</summary>
        private static void Unwrap(OpenXmlElement wrapper, OpenXmlElement content)
        {
            foreach (OpenXmlElement child in content?.ChildElements.ToList() ?? new List<OpenXmlElement>())
            {
                child.Remove();
                wrapper.InsertBeforeSelf(child);
            }
            wrapper.Remove();
        }

        /// <summary>
        /// Puts <paramref name="text"/> in the first text of the content (keeping that run's
        /// format) and drops the other texts; line breaks become breaks.
        /// </summary>
        private static void SetText(OpenXmlElement content, string text)
        {
            W.Text first = content.Descendants<W.Text>().FirstOrDefault()
                ?? (content.Descendants<W.Paragraph>().FirstOrDefault() ?? content).AppendChild(new W.Run()).AppendChild(new W.Text());
            foreach (W.Text other in content.Descendants<W.Text>().Where(t => t != first).ToList())
                other.Remove();
            string[] lines = (text ?? string.Empty).Replace("\r\n", "\n").Split('\n');
            first.Text = lines[0];
            first.Space = SpaceProcessingModeValues.Preserve;
            OpenXmlElement last = first;
            foreach (string line in lines.Skip(1))
                last = last.InsertAfterSelf(new W.Break()).InsertAfterSelf(new W.Text(line) { Space = SpaceProcessingModeValues.Preserve });
        }

        /// <summary>
        /// Points the first picture of the content to <paramref name="data"/> (an SVG image when
        /// <paramref name="svg"/>); no data removes the picture.
        /// </summary>
        private static void SetPicture(OpenXmlElement content, byte[] data, bool svg)
        {
            W.Drawing drawing = content.Descendants<W.Drawing>().FirstOrDefault();
            A.Blip blip = drawing?.Descendants<A.Blip>().FirstOrDefault();
            string id;
            if (data == null)
                drawing?.Remove();
            else if (blip != null && SdtContentHelper.AddImageToPart(content.Ancestors<OpenXmlPartRootElement>().First().OpenXmlPart, data, svg, out id))
                blip.Embed = id;
        }

        internal DocumentGenerationResult GetResult()
        {
            return new DocumentGenerationResult(!errors.Any(e => e.Severity == Severity.Error), errors);
        }

        /// <summary>The one place where generation records an error or a warning.</summary>
        internal void AddMessage(Severity severity, string message)
        {
            errors.Add(new Error(severity, message));
        }

        internal void OnElementInitialize(ElementInitializeEventArgs args)
        {
            ElementInitialized?.Invoke(this, args);
        }

        internal void OnLabelRequest(ObjectModel.Reporting.LabelRequestEventArgs args)
        {
            LabelRequest?.Invoke(this, args);
        }

        internal CustomXmlPartManager GetCustomXmlPartManager()
        {
            return customXmlPartManager;
        }

        internal bool GetIsClassicReport()
        {
            return isClassicReport;
        }

        internal void SetIsClassicReport(bool value)
        {
            isClassicReport = value;
        }

        internal void SetDefaultDataSource(DataSourceBase dataSource)
        {
            DefaultDataSource = dataSource;
        }

        internal XmlObjectModel GetXmlObjectModel()
        {
            return xmlObjectModel ?? (xmlObjectModel = new XmlObjectModel(this));
        }

        /// <summary>
        /// Finds the source a binding names: the current data context when it comes from that data
        /// source, else the data source itself.
        /// </summary>
        internal IBindingSource GetDataSource(string name, DataContext dataContext)
        {
            if (dataContext != null && ((IBindingSource)dataContext).OriginDataSource?.Name == name)
                return dataContext;
            if (DefaultDataSource != null && DefaultDataSource.Name == name)
                return DefaultDataSource;
            DataSourceBase dataSource;
            if (NamedDataSources.TryGetValue(name, out dataSource))
                return dataSource;
            AddMessage(Severity.Error, string.Format("The template has no data source {0}.", name));
            return null;
        }
    }
}
