extern alias Toolkit;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using A = DocumentFormat.OpenXml.Drawing;
using C = DocumentFormat.OpenXml.Drawing.Charts;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;
using SdtContentHelper = Toolkit::Cyledex.Toolkit.Documents.SdtContentHelper;
using Cyledex.Word.Model;
using Cyledex.Word.Model.Data;
using Cyledex.Word.Model.Definitions;

namespace Cyledex.Word
{
	/// <summary>
	/// Generates a document from a Word template: reads the template's data definition, binds its
	/// elements to the data, writes each element's result into its content control (the one whose
	/// tag is the element's id) and collects the errors met on the way.
	/// </summary>
	public class DocumentGenerator
	{
		private readonly object data;
		private readonly List<Error> errors = new List<Error>();
		private bool isDataDocument;
		private uint pictureCount;

		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentGenerator"/> class.
		/// </summary>
		/// <param name="data">The value of the template's default data source.</param>
		public DocumentGenerator(object data)
		{
			this.data = data;
		}

		/// <summary>Occurs when an element has been created, before it is bound.</summary>
		public event ElementInitializeHandler ElementInitializing;

		/// <summary>Occurs when an element has been bound.</summary>
		public event ElementInitializeHandler ElementInitialized;

		internal WordprocessingDocument XmlTemplate { get; set; }

		internal CustomXmlDataModel ElementDefinitionsXDom { get; private set; }

		internal Dictionary<string, ElementDefinitionBase> ElementDefinitionCollection { get; } = new Dictionary<string, ElementDefinitionBase>();

		internal Dictionary<string, DataSourceBase> DataSourceCollection { get; } = new Dictionary<string, DataSourceBase>();

		internal DataSourceBase DefaultDataSource { get; private set; }

		/// <summary>
		/// Copies the template to the output file and generates the document there.
		/// </summary>
		public DocumentGenerationResult GenerateDocument(string templateFilePath, string outputFilePath)
		{
			File.Copy(templateFilePath, outputFilePath, true);
			using (XmlTemplate = WordprocessingDocument.Open(outputFilePath, true))
			{
				ElementDefinitionsXDom = CustomXmlDataModel.Create(this);
				if (ElementDefinitionsXDom != null)
				{
					CreateElements();
					ElementDefinitionsXDom.Save();
				}
			}
			return GetResult();
		}

		/// <summary>
		/// Creates, binds and writes the elements of the template's root definitions into its main
		/// document.
		/// </summary>
		internal void CreateElements()
		{
			if (DefaultDataSource != null)
				DefaultDataSource.Value = data;
			foreach (ElementDefinitionBase definition in ElementDefinitionCollection.Values.Where(d => d.Parent == null).ToList())
				CreateElement(definition, null, null, new OpenXmlElement[] { XmlTemplate.MainDocumentPart.Document });
		}

		/// <summary>
		/// Creates and binds the element of a definition, then the elements of its children: once
		/// per item of a list (per group of a group element), not at all under a false if element.
		/// The element's controls are looked for in <paramref name="scopes"/>; a list's content is
		/// copied once per item, and the children of each copy are filled from that item.
		/// </summary>
		private void CreateElement(ElementDefinitionBase definition, ElementBase parent, DataContext dataContext, IEnumerable<OpenXmlElement> scopes)
		{
			ElementBase element = ElementBase.Create(this, definition, parent, dataContext);
			ElementInitializing?.Invoke(this, new ElementInitializeEventArgs(element));
			element.Initialize();
			definition.SetProcessed(true);
			List<SdtElement> controls = scopes.SelectMany(s => s.Descendants<SdtElement>())
				.Where(c => c.SdtProperties?.GetFirstChild<Tag>()?.Val?.Value == definition.GetElementId()).ToList();

			IEnumerable<DataContext> childContexts = new[] { dataContext };
			ListElement list = element as ListElement;
			if (list != null)
			{
				ValueObjectBase items = list.Value != null ? list.GetValueObject() : null;
				DataSourceBase origin = list.ValueBinding?.Source?.OriginDataSource;
				if (items != null && list is GroupElement)
					items = items.GroupByBinding(this, ((GroupElement)list).GroupByBinding, origin);
				childContexts = items == null ? Enumerable.Empty<DataContext>() : items.EnumerateItems().Select(item => new DataContext(origin, item));
			}
			else if (element is IfElement && !((IfElement)element).Value)
				childContexts = Enumerable.Empty<DataContext>();

			List<OpenXmlElement> contents = controls.Select(SdtContentHelper.GetSdtContentElement).ToList<OpenXmlElement>();
			List<OpenXmlElement> templates = list != null ? contents.Select(c => c.CloneNode(true)).ToList() : contents;
			if (list != null)
				contents.ForEach(c => c.RemoveAllChildren());
			foreach (DataContext childContext in childContexts.ToList())
			{
				List<OpenXmlElement> copies = list != null ? templates.Select(t => t.CloneNode(true)).ToList() : contents;
				foreach (ElementDefinitionBase child in definition.EnumerateChildren())
					CreateElement(child, element, childContext, copies);
				if (list != null)
					for (int i = 0; i < copies.Count; i++)
						contents[i].Append(copies[i].ChildElements.Select(c => c.CloneNode(true)));
			}
			foreach (SdtElement control in controls)
				WriteElement(element, control);
		}

		/// <summary>
		/// Writes the element's result into its control, then puts the control's content in the
		/// control's place. A false if element's control is removed with its content; list, group
		/// and true if elements keep the content their children were written into.
		/// </summary>
		private void WriteElement(ElementBase element, SdtElement control)
		{
			OpenXmlElement content = SdtContentHelper.GetSdtContentElement(control);
			if (element is IfElement && !((IfElement)element).Value)
			{
				control.Remove();
				return;
			}
			if (element is FieldElement)
				WriteRun(content, new Text(((FieldElement)element).Text ?? string.Empty) { Space = SpaceProcessingModeValues.Preserve });
			else if (element is HyperlinkElement)
				WriteRun(content, new Text(FieldElement.FormatValue(((HyperlinkElement)element).GetValueObject(), null) ?? string.Empty) { Space = SpaceProcessingModeValues.Preserve });
			else if (element is ImageElement)
				WriteRun(content, ((ImageElement)element).Value != null ? CreatePicture(((ImageElement)element).Value) : null);
			else if (element is SubDocumentElement)
				WriteSubDocument((SubDocumentElement)element, control, content);
			else if (element is ChartElement)
				FillChart((ChartElement)element, content);
			SdtContentHelper.RemoveSdtWrapper(control);
		}

		/// <summary>
		/// Replaces the content by one run holding <paramref name="value"/> (none when it is null),
		/// with the properties of the content's first run, in its first paragraph when it has one.
		/// </summary>
		private static void WriteRun(OpenXmlElement content, OpenXmlElement value)
		{
			Run first = content.Descendants<Run>().FirstOrDefault();
			Paragraph paragraph = content.Descendants<Paragraph>().FirstOrDefault();
			Run run = value == null ? null : new Run(first?.RunProperties?.CloneNode(true), value);
			content.RemoveAllChildren();
			content.AppendChild<OpenXmlElement>(paragraph != null ? new Paragraph(paragraph.ParagraphProperties?.CloneNode(true), run) : run);
		}

		/// <summary>
		/// Adds the image as a part of the main document and makes an inline picture of it in its
		/// own size.
		/// </summary>
		private Drawing CreatePicture(byte[] bytes)
		{
			using (System.Drawing.Image image = System.Drawing.Image.FromStream(new MemoryStream(bytes)))
			{
				string contentType = System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders().First(c => c.FormatID == image.RawFormat.Guid).MimeType;
				ImagePart part = XmlTemplate.MainDocumentPart.AddImagePart(contentType);
				part.FeedData(new MemoryStream(bytes));
				long cx = (long)(image.Width * 914400L / image.HorizontalResolution), cy = (long)(image.Height * 914400L / image.VerticalResolution);
				uint id = ++pictureCount;
				string name = "Picture " + id;
				return new Drawing(new DW.Inline(
					new DW.Extent { Cx = cx, Cy = cy },
					new DW.DocProperties { Id = id, Name = name },
					new A.Graphic(new A.GraphicData(new PIC.Picture(
						new PIC.NonVisualPictureProperties(new PIC.NonVisualDrawingProperties { Id = 0U, Name = name }, new PIC.NonVisualPictureDrawingProperties()),
						new PIC.BlipFill(new A.Blip { Embed = XmlTemplate.MainDocumentPart.GetIdOfPart(part) }, new A.Stretch(new A.FillRectangle())),
						new PIC.ShapeProperties(new A.Transform2D(new A.Offset { X = 0L, Y = 0L }, new A.Extents { Cx = cx, Cy = cy }), new A.PresetGeometry { Preset = A.ShapeTypeValues.Rectangle })))
					{ Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" })));
			}
		}

		/// <summary>
		/// Imports the sub-document (.docx or .rtf) in the control's place: the content of a block
		/// control, after the paragraph of a run control.
		/// </summary>
		private void WriteSubDocument(SubDocumentElement element, SdtElement control, OpenXmlElement content)
		{
			content.RemoveAllChildren();
			if (element.Value == null)
				return;
			AlternativeFormatImportPart part = XmlTemplate.MainDocumentPart.AddAlternativeFormatImportPart(
				element.DocumentFormat == Model.DocumentFormat.Rtf ? AlternativeFormatImportPartType.Rtf : AlternativeFormatImportPartType.WordprocessingML);
			part.FeedData(new MemoryStream(element.Value));
			AltChunk chunk = new AltChunk { Id = XmlTemplate.MainDocumentPart.GetIdOfPart(part) };
			if (content is SdtContentRun)
				control.Ancestors<Paragraph>().First().InsertAfterSelf(chunk);
			else
				content.AppendChild(chunk);
		}

		/// <summary>
		/// Fills the chart the control holds: one series per chart series (a copy of the chart's
		/// first series), named after it, with the category and value of each bound item.
		/// </summary>
		private void FillChart(ChartElement element, OpenXmlElement content)
		{
			C.ChartReference reference = content.Descendants<C.ChartReference>().FirstOrDefault();
			if (reference == null || element.GetValueObject() == null)
				return;
			ChartPart part = (ChartPart)XmlTemplate.MainDocumentPart.GetPartById(reference.Id);
			OpenXmlElement template = part.ChartSpace.Descendants().FirstOrDefault(e => e.LocalName == "ser");
			if (template == null)
				return;
			ValueObjectBase[] items = element.GetValueObject().EnumerateItems().ToArray();
			foreach (OpenXmlElement old in template.Parent.ChildElements.Where(e => e.LocalName == "ser" && e != template).ToList())
				old.Remove();
			for (int i = 0; i < element.SeriesList.Count; i++)
			{
				OpenXmlElement series = template.CloneNode(true);
				series.Elements<C.Index>().First().Val = (uint)i;
				series.Elements<C.Order>().First().Val = (uint)i;
				ReplaceChild(series, new C.SeriesText(new C.NumericValue(element.SeriesList[i].Name)));
				if (element.CategoryBinding != null)
					ReplaceChild(series, new C.CategoryAxisData(new C.StringLiteral(GetPoints(element.CategoryBinding, items,
						(v, j) => new C.StringPoint(new C.NumericValue(v)) { Index = j }))));
				ReplaceChild(series, new C.Values(new C.NumberLiteral(GetPoints(element.SeriesList[i].Binding, items,
					(v, j) => new C.NumericPoint(new C.NumericValue(v)) { Index = j }))));
				template.InsertBeforeSelf(series);
			}
			template.Remove();
		}

		private static void ReplaceChild(OpenXmlElement parent, OpenXmlElement child)
		{
			OpenXmlElement old = parent.ChildElements.FirstOrDefault(e => e.LocalName == child.LocalName);
			if (old != null)
				parent.ReplaceChild(child, old);
		}

		/// <summary>
		/// Evaluates a binding of a collection-bound element on each item, as the element's own item
		/// bindings are evaluated, and makes the point count and a point of each value that is not null.
		/// </summary>
		private static IEnumerable<OpenXmlElement> GetPoints(BindingBase binding, ValueObjectBase[] items, Func<string, uint, OpenXmlElement> createPoint)
		{
			yield return new C.PointCount { Val = (uint)items.Length };
			for (int i = 0; i < items.Length; i++)
			{
				((ListItemBindingSource)binding.Source).SetValueObject(items[i]);
				binding.ResetResult();
				object value = binding.GetResult().ValueObject?.FinalValue;
				if (value != null)
					yield return createPoint(Convert.ToString(value, CultureInfo.InvariantCulture), (uint)i);
			}
		}

		internal DocumentGenerationResult GetResult()
		{
			return new DocumentGenerationResult(!errors.Any(e => e.Severity == Severity.Error), errors);
		}

		internal void AddError(Severity severity, string message)
		{
			errors.Add(new Error(severity, message));
		}

		internal void OnElementInitialize(ElementInitializeEventArgs args)
		{
			ElementInitialized?.Invoke(this, args);
		}

		internal bool IsDataDocument()
		{
			return isDataDocument;
		}

		internal void SetDataDocument(bool value)
		{
			isDataDocument = value;
		}

		internal void SetDefaultDataSource(DataSourceBase dataSource)
		{
			DefaultDataSource = dataSource;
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
			if (DataSourceCollection.TryGetValue(name, out dataSource))
				return dataSource;
			AddError(Severity.Error, string.Format("The template has no data source {0}.", name));
			return null;
		}
	}
}
