/*
 * Represents a whole document: it is created empty or filled by a DocumentConverter from a file or
 * stream, and written back either as Word by a DocumentWriter or as PDF or XPS by a
 * DocumentRenderer. Every save first runs two field-update phases. Documents are combined by
 * cloning the first one and appending the others. Objects move between documents through
 * CloneWithContext with a CloneOptions context, and ImportObject sends styles, list levels and
 * sections to their own import routines. A nested builder keeps per-list counters to produce
 * paragraph list-number strings such as "1.2.".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Cyledex.Documents.ObjectModel
{
	
	public class Document : DocumentObject
	{
		
		/// <summary>
		/// Sets the owner to itself before the section, list and style collections are created, and
		/// passes itself as the owner of each collection.
		/// </summary>
		internal Document()
		{
			SetOwnerDocument(this);
			this.m_sections = new DocumentObjectCollection<Section>(this);
			this.m_listCollection = new ListCollection(this);
			this.m_styleList = new StyleList(this);
			this.InitInternal();
		}

		
		/// <summary>
		/// Loads the first stream as the target and appends each later stream to it in array order.
		/// A null entry fails with its index. A load or append failure from index 1 onward is
		/// wrapped with that index. A failure loading index 0 is not wrapped.
		/// </summary>
		public static Document Concatenate(Stream[] documentStreams, ImportOptions importOption)
		{
			if (documentStreams == null)
			{
				throw new ArgumentNullException("documentStreams");
			}
			if (documentStreams.Length < 2)
			{
				throw new ArgumentException("2 or more source documents should be provided.");
			}
			if (documentStreams[0] == null)
			{
				throw new Exception(string.Format("The document stream at index {0} is null.", 0));
			}
			Document document = Document.Load(documentStreams[0]);
			for (int i = 1; i < documentStreams.Length; i++)
			{
				if (documentStreams[i] == null)
				{
					throw new Exception(string.Format("The document stream at index {0} is null.", i));
				}
				try
				{
					Document sourceDocument = Document.Load(documentStreams[i]);
					document.Append(sourceDocument, importOption);
				}
				catch (Exception innerException)
				{
					throw new Exception(string.Format("Could not load document stream at index {0}.", i), innerException);
				}
			}
			return document;
		}

	
		/// <summary>
		/// Works on a clone of the first document and appends each later document to that clone, so
		/// the first array entry is never the target of Append.
		/// </summary>
		public static Document Concatenate(Document[] documents, ImportOptions importOption)
		{
			if (documents == null)
			{
				throw new ArgumentNullException("documents");
			}
			if (documents.Length < 2)
			{
				throw new ArgumentException("2 or more source documents should be provided.");
			}
			if (documents[0] == null)
			{
				throw new Exception(string.Format("The document at index {0} is null.", 0));
			}
			Document document = (Document)documents[0].Clone();
			for (int i = 1; i < documents.Length; i++)
			{
				if (documents[i] == null)
				{
					throw new Exception(string.Format("The document at index {0} is null.", i));
				}
				try
				{
					document.Append(documents[i], importOption);
				}
				catch (Exception innerException)
				{
					throw new Exception(string.Format("Could not load document stream at index {0}.", i), innerException);
				}
			}
			return document;
		}

		
		/// <summary>
		/// Clones document1 and appends document2 to the clone, leaving document1 as the Append
		/// target of nothing.
		/// </summary>
		public static Document Concatenate(Document document1, Document document2, ImportOptions importOption)
		{
			if (document1 == null)
			{
				throw new ArgumentNullException("document1");
			}
			if (document2 == null)
			{
				throw new ArgumentNullException("document2");
			}
			Document document3 = (Document)document1.Clone();
			document3.Append(document2, importOption);
			return document3;
		}

	
		/// <summary>
		/// Wraps the single object in a one-element array, sends it through the shared import loop
		/// and returns the only result.
		/// </summary>
		public T Import<T>(T sourceDocumentObject, ImportOptions options) where T : DocumentObject
		{
			// Each call builds a fresh Importing context, so the imported-object lookups in
			// ImportStyleInternal and ImportListLevelInternal only see objects handled within this
			// call.
			CloneOptions processingContext = new CloneOptions(CopyMode.Importing, this, options);
			return this.ImportDocumentObjectsInternal<T>(new T[]
				{
					sourceDocumentObject
				}, processingContext)[0];
		}

		
		public IEnumerable<T> Import<T>(IEnumerable<T> sourceDocumentObjects, ImportOptions options) where T : DocumentObject
		{
			CloneOptions processingContext = new CloneOptions(CopyMode.Importing, this, options);
			// The list is returned as read-only so callers cannot add to or remove from the
			// imported results.
			return this.ImportDocumentObjectsInternal<T>(sourceDocumentObjects, processingContext).AsReadOnly();
		}

		
		/// <summary>
		/// Clones every source object in order with the same context and casts each result back to
		/// T, so the output has the same order and count as the input.
		/// </summary>
		private List<T> ImportDocumentObjectsInternal<T>(IEnumerable<T> sourceDocumentObjects, CloneOptions processingContext) where T : DocumentObject
		{
			List<T> list = new List<T>();
			foreach (T sourceDocumentObject in sourceDocumentObjects)
			{
				T imported = (T)sourceDocumentObject.CloneWithContext(processingContext);
				list.Add(imported);
			}
			return list;
		}

		
		public void Append(Document sourceDocument)
		{
			this.Append(sourceDocument, new ImportOptions());
		}

		
		/// <summary>
		/// Checks Style first, then ListLevel, then Section. Any other type throws with the runtime
		/// type name in the message.
		/// </summary>
		internal DocumentObject ImportObject(DocumentObject sourceDocumentObject, CloneOptions processingContext)
		{
			if (sourceDocumentObject is Style)
			{
				return this.ImportStyleInternal((Style)sourceDocumentObject, processingContext);
			}
			if (sourceDocumentObject is ListLevel)
			{
				return this.ImportListLevelInternal((ListLevel)sourceDocumentObject, processingContext);
			}
			if (sourceDocumentObject is Section)
			{
				return this.ImportSectionInternal((Section)sourceDocumentObject, processingContext);
			}
			throw new Exception(string.Format("The '{0}' type document object cannot be imported.", sourceDocumentObject.GetType()));
		}

		/// <summary>
		/// If the target has a style with the same name and exactly the same runtime type, and the
		/// mode is UseTargetDocumentStyles, that style is returned. Otherwise the context is
		/// checked for an earlier import of this source. Example: a source CharacterStyle "Heading"
		/// against a target ParagraphStyle "Heading" fails the type test, so the source is cloned.
		/// </summary>
		private Style ImportStyleInternal(Style source, CloneOptions processingContext)
		{
			Style style = this.Styles.FindByName(source.Name);
			if (style != null && style.GetType() == source.GetType() && processingContext.GetImportOptions().ImportStyleMode == ImportStyleMode.UseTargetDocumentStyles)
			{
				return style;
			}
			DocumentObject documentObject;
			if (!processingContext.GetImportedObjects().TryGetValue(source, out documentObject))
			{
				// The clone is renamed through GetUniqueName before Styles.Add, so it can sit
				// beside a target style with the same name.
				Style s = (Style)source.CloneWithContext(processingContext);
				documentObject = s;
				s.Name = this.Styles.GetUniqueName(s.Name);
				this.Styles.Add(s);
			}
			return (Style)documentObject;
		}

	
		private ListLevel ImportListLevelInternal(ListLevel source, CloneOptions processingContext)
		{
			// A level is never imported alone. Its parent List is cloned and added to Lists once
			// per context. The cast throws if the parent is not a List.
			List list = (List)source.GetParent();
			DocumentObject documentObject;
			if (!processingContext.GetImportedObjects().TryGetValue(list, out documentObject))
			{
				List list2 = (List)list.CloneWithContext(processingContext);
				documentObject = list2;
				this.Lists.Add(list2);
			}
			// The returned level is the one at the source's depth inside the imported list. It is
			// not a copy of the source level itself.
			return ((List)documentObject).Levels[source.Depth];
		}

		
		private Section ImportSectionInternal(Section source, CloneOptions processingContext)
		{
			return (Section)source.CloneWithContext(processingContext);
		}

		
		/// <summary>
		/// Collects the Body first, then the headers and footers of every section. Each story is
		/// followed by the content stories of its shapes.
		/// </summary>
		private List<Story> GetAllStories()
		{
			List<Story> list = new List<Story>();
			this.AddStoryAndShapeContent(list, this.Body);
			for (int i = 0; i < this.m_sections.Count; i++)
			{
				foreach (KeyValuePair<HeaderFooterType, HeaderFooter> keyValuePair in this.m_sections[i].HeadersFooters)
				{
					this.AddStoryAndShapeContent(list, keyValuePair.Value);
				}
			}
			return list;
		}

		private void AddStoryAndShapeContent(List<Story> storiesToFill, Story story)
		{
			storiesToFill.Add(story);
			// Only shapes listed directly in the story's Range are examined, and only Shape
			// instances whose Content is non-null and holds at least one element add a story.
			IList<Cyledex.Documents.ObjectModel.Shapes.ShapeBase> shapes = story.Range.Shapes;
			for (int i = 0; i < shapes.Count; i++)
			{
				if (shapes[i] is Cyledex.Documents.ObjectModel.Shapes.Shape)
				{
					if (((Cyledex.Documents.ObjectModel.Shapes.Shape)shapes[i]).Content != null && ((Cyledex.Documents.ObjectModel.Shapes.Shape)shapes[i]).Content.Elements.Count > 0)
					{
						storiesToFill.Add(((Cyledex.Documents.ObjectModel.Shapes.Shape)shapes[i]).Content);
					}
				}
			}
		}
	
		/// <summary>
		/// Bookmarks come out in story order: body, then headers and footers. Within each story
		/// they follow that Range's Bookmarks order.
		/// </summary>
		private List<Bookmark> GetAllBookmarks()
		{
			List<Story> allStories = this.GetAllStories();
			List<Bookmark> list = new List<Bookmark>();
			for (int i = 0; i < allStories.Count; i++)
			{
				list.AddRange(allStories[i].Range.Bookmarks);
			}
			return list;
		}

		
		public static Document New()
		{
			Document document = new Document();
			// A new document gets exactly one section. AddSection would throw on a second call.
			document.AddSection(new Section());
			return document;
		}

		
		public static Document Load(string filePath)
		{
			Document document = new Document();
			document.LoadDocumentStreamInternal(filePath);
			return document;
		}

	
		public static Document Load(Stream stream)
		{
			Document document = new Document();
			document.LoadDocumentStreamInternal(stream);
			return document;
		}

	
		/// <summary>
		/// Stored in the property bag under ProtoDocumentSettings. The key's factory delegate
		/// builds a new DocumentSettings.
		/// </summary>
		public DocumentSettings Settings
		{
			get
			{
				return base.GetValue<DocumentSettings>(Document.ProtoDocumentSettings);
			}
			private set
			{
				base.SetValue(Document.ProtoDocumentSettings, value);
			}
		}

	
		public ListCollection Lists
		{
			get
			{
				return this.m_listCollection;
			}
		}

		
		public Body Body
		{
			get
			{
				return base.GetValue<Body>(Document.ProtoBody);
			}
			private set
			{
				base.SetValue(Document.ProtoBody, value);
			}
		}

		
		public SectionCollection Sections
		{
			get
			{
				// Builds a new SectionCollection wrapper around the same inner list on every get.
				return new SectionCollection(this.m_sections);
			}
		}

		
		public StyleList Styles
		{
			get
			{
				return this.m_styleList;
			}
		}

		
		public CharacterStyle DefaultCharacterStyle
		{
			get
			{
				return base.GetValue<CharacterStyle>(Document.defaultCharacterStyleProperty);
			}
			set
			{
				base.SetValue(Document.defaultCharacterStyleProperty, value);
			}
		}

		
		public ParagraphStyle DefaultParagraphStyle
		{
			get
			{
				return base.GetValue<ParagraphStyle>(Document.defaultParagraphStyleProperty);
			}
			set
			{
				base.SetValue(Document.defaultParagraphStyleProperty, value);
			}
		}

	
		public Cyledex.Documents.ObjectModel.Tables.TableStyle DefaultTableStyle
		{
			get
			{
				return base.GetValue<Cyledex.Documents.ObjectModel.Tables.TableStyle>(Document.defaultTableStyleProperty);
			}
			set
			{
				base.SetValue(Document.defaultTableStyleProperty, value);
			}
		}

		
		public CharacterFormat DefaultCharacterFormat
		{
			get
			{
				return base.GetValue<CharacterFormat>(Document.defaultCharacterFormatProperty);
			}
			set
			{
				base.SetValue(Document.defaultCharacterFormatProperty, value);
			}
		}

	
		public ParagraphFormat DefaultParagraphFormat
		{
			get
			{
				return base.GetValue<ParagraphFormat>(Document.defaultParagraphFormatProperty);
			}
			set
			{
				base.SetValue(Document.defaultParagraphFormatProperty, value);
			}
		}

		
		private void InitInternal()
		{
		}

		
		private void LoadDocumentStreamInternal(Stream stream)
		{
			new DocumentConverter(this).Read(stream);
		}

		
		/// <summary>
		/// The file is opened read-only with FileShare.Read and closed by the using block once the
		/// converter has read it. The Stream overload leaves the caller's stream open.
		/// </summary>
		private void LoadDocumentStreamInternal(string path)
		{
			using (FileStream fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				DocumentConverter documentConverter = new DocumentConverter(this);
				documentConverter.Read(fileStream);
			}
		}

	
		/// <summary>
		/// Fields are prepared before the options type is checked, so this runs even for Word
		/// output or an unsupported type. Only the PDF and XPS paths receive the second-phase
		/// context.
		/// </summary>
		public void Save(Stream stream, SaveOptions savingOptions)
		{
			FieldProcessingContext fieldProcessingContext = this.PrepareFields();
			if (savingOptions is WordSaveOptions)
			{
				this.SaveDocumentStreamInternal(stream);
				return;
			}
			if (savingOptions is PdfSaveOptions)
			{
				this.SavePdfStreamInternal(stream, fieldProcessingContext);
				return;
			}
			if (!(savingOptions is XpsSaveOptions))
			{
				throw new Exception(string.Format("The save option type '{0}' is not supported.", savingOptions.GetType()));
			}
			this.SaveXpsStreamInternal(stream, fieldProcessingContext);
		}

		
		/// <summary>
		/// FileMode.CreateNew makes File.Open throw if the file already exists. The file is created
		/// before the extension is checked. The extension is lowercased, so ".PDF" selects PDF
		/// output. A path without an extension gives an empty string and reaches the throw.
		/// </summary>
		public void Save(string filePath)
		{
			FieldProcessingContext fieldProcessingContext = this.PrepareFields();
			using (FileStream fileStream = File.Open(filePath, FileMode.CreateNew))
			{
				string extension = Path.GetExtension(filePath);
				string text;
				if ((text = extension.ToLower()) != null)
				{
					if (!(text == ".docx"))
					{
						if (!(text == ".pdf"))
						{
							if (!(text == ".xps"))
							{
								throw new Exception(string.Format("The target file extension '{0}' is not care supported (supported types are 'docx, pdf and .xps')", extension.ToLower()));
							}
							this.SaveXpsStreamInternal(fileStream, fieldProcessingContext);
						}
						else
						{
							this.SavePdfStreamInternal(fileStream, fieldProcessingContext);
						}
					}
					else
					{
						this.SaveDocumentStreamInternal(fileStream);
					}
				}
			}
		}

		
		private void SaveDocumentStreamInternal(Stream stream)
		{
			DocumentWriter documentWriter = new DocumentWriter(this);
			documentWriter.Save(stream);
		}

		
		private void SavePdfStreamInternal(Stream stream, FieldProcessingContext context)
		{
			// The renderer gets the caller's stream twice: once wrapped in the format-specific
			// save stream and once directly in Render.
			DocumentRenderer documentRenderer = new DocumentRenderer(this, new PdfSaveStream(stream), context);
			documentRenderer.Render(stream);
		}

		
		private void SaveXpsStreamInternal(Stream stream, FieldProcessingContext context)
		{
			DocumentRenderer documentRenderer = new DocumentRenderer(this, new XpsSaveStream(stream), context);
			documentRenderer.Render(stream);
		}

		
		/// <summary>
		/// Allows only one section through this path. Sections for section breaks are added with
		/// InsertSectionBreak instead.
		/// </summary>
		internal void AddSection(Section section)
		{
			if (this.m_sections.Count > 0)
			{
				throw new Exception("Only one top-level section is supported at this time.");
			}
			this.m_sections.Add(section);
		}

		
		/// <summary>
		/// Scans the Body elements up to the given break and remembers the last SectionBreak seen
		/// before it. Its section goes right after that break's section, or at index 1 when no
		/// earlier break exists. Example: with breaks A and B before it, it is inserted at
		/// IndexOf(B.Section) + 1.
		/// </summary>
		internal void InsertSectionBreak(SectionBreak paragraph)
		{
			SectionBreak sectionBreak = null;
			int i = 0;
			ElementCollection elements;
			for (elements = this.Body.Elements; i < elements.Count; i++)
			{
				SectionBreak sectionBreak2 = elements[i] as SectionBreak;
				if (sectionBreak2 == paragraph)
				{
					break;
				}
				if (sectionBreak2 != null)
				{
					sectionBreak = sectionBreak2;
				}
			}
			int num;
			if (sectionBreak == null)
			{
				num = 1;
			}
			else
			{
				num = this.m_sections.IndexOf(sectionBreak.Section) + 1;
			}
			this.m_sections.Insert(num, paragraph.Section);
		}

		
		internal void RemoveSectionBreak(SectionBreak paragraph)
		{
			this.m_sections.Remove(paragraph.Section);
		}

		
		/// <summary>
		/// Phase one updates only table-of-contents fields. Phase two is built from the phase-one
		/// context and updates hyperlinks, then every field. Both phases walk Body.Range only, and
		/// the returned phase-two context is the one the renderers use.
		/// </summary>
		internal FieldProcessingContext PrepareFields()
		{
			FieldPhaseBuilder firstPhaseBuilder = new FieldPhaseBuilder(this, PageSetupFieldPhase.First, null);
			FieldProcessingContext fieldProcessingContext = firstPhaseBuilder.NextPhaseContextInternal();
			this.UpdateFields(PageSetupFieldPhase.First, this.Body.Range, fieldProcessingContext, null);
			FieldPhaseBuilder secondPhaseBuilder = new FieldPhaseBuilder(this, PageSetupFieldPhase.Second, fieldProcessingContext);
			FieldProcessingContext fieldProcessingContext2 = secondPhaseBuilder.NextPhaseContextInternal();
			this.UpdateFields(PageSetupFieldPhase.Second, this.Body.Range, fieldProcessingContext2, null);
			return fieldProcessingContext2;
		}

		
		internal void UpdateFields(PageSetupFieldPhase pageFieldPhase, Range rangeToProcess, FieldProcessingContext context, ElementPosition? position)
		{
			// The DocumentContext is always built over Body.Range, even when rangeToProcess is a
			// smaller range.
			DocumentContext setupContexts = new DocumentContext(pageFieldPhase, context, this.Body.Range, position);
			IList<Cyledex.Documents.ObjectModel.Fields.Field> fields = rangeToProcess.Fields;
			for (int i = 0; i < fields.Count; i++)
			{
				if (pageFieldPhase == PageSetupFieldPhase.First)
				{
					fields[i].UpdateToc(setupContexts);
				}
				else
				{
					// In the second phase each field's hyperlink is refreshed before its general
					// Update.
					fields[i].UpdateHyperlink(setupContexts);
					fields[i].Update(setupContexts);
				}
			}
		}

	
		public override DocumentObject Clone()
		{
			// Cloning uses DocumentCloning mode with no import options, unlike the Importing
			// contexts built by Import.
			CloneOptions processingContext = new CloneOptions(CopyMode.DocumentCloning, this, null);
			return (Document)this.CloneWithContext(processingContext);
		}

		
		/// <summary>
		/// Replaces the clone's list and style collections with new ones owned by the clone and
		/// fills them with clones made in the same context. Only the first section is copied,
		/// through AddSection, which throws if the clone already holds a section.
		/// </summary>
		internal override void CloneProtosInternal(DocumentObject clone, CloneOptions processingContext)
		{
			Document document = (Document)clone;
			document.m_listCollection = new ListCollection(clone);
			for (int i = 0; i < this.m_listCollection.Count; i++)
			{
				document.m_listCollection.Add((List)this.m_listCollection[i].CloneWithContext(processingContext));
			}
			document.m_styleList = new StyleList(clone);
			for (int j = 0; j < this.m_styleList.Count; j++)
			{
				document.m_styleList.Add((Style)this.m_styleList[j].CloneWithContext(processingContext));
			}
			document.AddSection((Section)this.m_sections[0].CloneWithContext(processingContext));
		}
		
		private void HandleBookmarkDuplicateNames()
		{
			this.ReplaceDuplicateBookmarkNamesWithUniqueInternal();
		}

		
		/// <summary>
		/// Walks all bookmarks in GetAllBookmarks order. The first holder of a name keeps it, and
		/// later duplicates are renamed. The set receives each bookmark's name after any rename, so
		/// renamed names also block later ones.
		/// </summary>
		private void ReplaceDuplicateBookmarkNamesWithUniqueInternal()
		{
			HashSet<string> hashSet = new HashSet<string>();
			List<Bookmark> allBookmarks = this.GetAllBookmarks();
			for (int i = 0; i < allBookmarks.Count; i++)
			{
				this.ReplaceBookmarkNameWithUniqueInternal(hashSet, allBookmarks[i]);
				hashSet.Add(allBookmarks[i].Name);
			}
		}

		
		/// <summary>
		/// Appends "_1" until the name is not in the set. Example: with names "a", "a", "a_1", the
		/// second becomes "a_1", and the third then becomes "a_1_1". The bookmark, its start and
		/// its end all get the new name together.
		/// </summary>
		private void ReplaceBookmarkNameWithUniqueInternal(HashSet<string> namesFirst, Bookmark b)
		{
			string text = b.Name;
			bool flag = false;
			while (namesFirst.Contains(text))
			{
				text += "_1";
				flag = true;
			}
			if (!flag)
			{
				return;
			}
			b.SetName(b.Start.Name = (b.End.Name = text));
		}

	
		internal Dictionary<Paragraph, string> GetParagraphListNumbers()
		{
			Document.ParagraphNumberingBuilder numberCalculator = new Document.ParagraphNumberingBuilder(this);
			return numberCalculator.CollectParagraphNumbers();
		}
		
		/// <summary>
		/// The key pairs the Settings accessor with a factory delegate that builds a new
		/// DocumentSettings. It is a TreeNode kind, like Body and the default formats, while the
		/// default style keys are Reference kinds with no factory.
		/// </summary>
		private static readonly PropertyKey<DocumentSettings> ProtoDocumentSettings = DocumentObject.CreateProperty<Document, DocumentSettings>(x => x.Settings, delegate(Document x)
			{
				return new DocumentSettings();
			}, PropertyKind.TreeNode);

		private ListCollection m_listCollection;

		private static readonly PropertyKey<Body> ProtoBody = DocumentObject.CreateProperty<Document, Body>(x => x.Body, delegate(Document x)
			{
				return new Body();
			}, PropertyKind.TreeNode);

		private DocumentObjectCollection<Section> m_sections;

		private StyleList m_styleList;

		internal static readonly PropertyKey<CharacterStyle> defaultCharacterStyleProperty = DocumentObject.CreateProperty<Document, CharacterStyle>(x => x.DefaultCharacterStyle, PropertyKind.Reference);

		internal static readonly PropertyKey<ParagraphStyle> defaultParagraphStyleProperty = DocumentObject.CreateProperty<Document, ParagraphStyle>(x => x.DefaultParagraphStyle, PropertyKind.Reference);

		internal static readonly PropertyKey<Cyledex.Documents.ObjectModel.Tables.TableStyle> defaultTableStyleProperty = DocumentObject.CreateProperty<Document, Cyledex.Documents.ObjectModel.Tables.TableStyle>(x => x.DefaultTableStyle, PropertyKind.Reference);

		internal static readonly PropertyKey<CharacterFormat> defaultCharacterFormatProperty = DocumentObject.CreateProperty<Document, CharacterFormat>(x => x.DefaultCharacterFormat, delegate(Document x)
			{
				return new CharacterFormat();
			}, PropertyKind.TreeNode);

		internal static readonly PropertyKey<ParagraphFormat> defaultParagraphFormatProperty = DocumentObject.CreateProperty<Document, ParagraphFormat>(x => x.DefaultParagraphFormat, delegate(Document x)
			{
				return new ParagraphFormat();
			}, PropertyKind.TreeNode);
		/// <summary>
		/// Builds number strings for list paragraphs. It keeps one counter array per List and one
		/// table per List that records which levels restart after a given depth.
		/// </summary>
		private sealed class ParagraphNumberingBuilder
		{
			
			public ParagraphNumberingBuilder(Document document)
			{
				this.m_document = document;
			}

			/// <summary>
			/// Each call numbers one more paragraph at this level. Unset counters for shallower
			/// levels take their level's StartAt. This level's counter takes StartAt the first time
			/// and is incremented after that. Example: format "%1.%2." at depth 1 with both starts
			/// at 1 gives "1.1.", and the next call gives "1.2.".
			/// </summary>
			private string CalcNumberInternal(ListLevel listLevel)
			{
				ListLevel listLevel2 = listLevel;
				List list = listLevel2.FindAncestor<List>();
				int[] array = this.GetInts(list);
				for (int i = 0; i <= (int)listLevel2.Depth; i++)
				{
					if ((int)listLevel2.Depth == i)
					{
						if (array[i] == -1)
						{
							array[i] = listLevel2.StartAt;
						}
						else
						{
							array[i]++;
						}
					}
					else if (array[i] == -1)
					{
						array[i] = list.Levels[i].StartAt;
					}
				}
				// Each %N token maps to the counter of level N-1. The paragraph's own level, or
				// any level when this level is not legal, is formatted by that level's
				// NumberStyle. A legal level shows the other levels in plain decimals.
				MatchEvaluator evaluator = (Match m_) => {
					int num2 = int.Parse(m_.Groups["Level"].Value) - 1;
					ListLevel level = list.Levels[num2];
					int num3 = array[num2];
					string text2;
					if ((int)listLevel2.Depth == num2 || !listLevel2.IsLegal)
					{
						switch (level.NumberStyle)
						{
                            case NumberStyle.LowerLetter:
                                text2 = NumberFormatter.ToAlphaRepresentation(num3, true);
                            break;
                            case NumberStyle.UpperLetter:
                                text2 = NumberFormatter.ToAlphaRepresentation(num3, false);
                            break;
						    case NumberStyle.LowerRoman:
                                text2 = NumberFormatter.DecimalToRoman(num3, true);
						    break;
						    case NumberStyle.UpperRoman:
                                text2 = NumberFormatter.DecimalToRoman(num3, false);
						    break;
						    case NumberStyle.DecimalZero:
						        // The "00" format pads to two digits: 5 becomes "05", while 12
						        // stays "12".
						        text2 = num3.ToString("00");
						    break;
						    default:
						        text2 = num3.ToString();
						    break;
						}
					}
					else
					{
						text2 = num3.ToString();
					}
					return text2;
				};
				string result = Document.ParagraphNumberingBuilder.s_levelRegex.Replace(listLevel2.NumberFormat, evaluator);
				// After numbering at this depth, the levels that restart after it are set back to
				// -1, so their next paragraph starts again from StartAt.
				List<int> array2 = this.GetResets(list, (int)listLevel2.Depth);
				if (array2 != null)
				{
					for (int j = 0; j < array2.Count; j++)
					{
						if (array[array2[j]] != -1)
						{
							array[array2[j]] = -1;
						}
					}
				}
				return result;
			}

			/// <summary>
			/// Counters start at -1, meaning not yet numbered. The nine entries match the digits 1
			/// to 9 that the level regex accepts.
			/// </summary>
			private int[] GetInts(List list)
			{
				if (this.m_intsDictionary == null)
				{
					this.m_intsDictionary = new Dictionary<List, int[]>();
				}
				int[] array;
				if (!this.m_intsDictionary.TryGetValue(list, out array))
				{
					array = new int[]
					{
						-1,
						-1,
						-1,
						-1,
						-1,
						-1,
						-1,
						-1,
						-1
					};
					this.m_intsDictionary.Add(list, array);
				}
				return array;
			}

			/// <summary>
			/// Built once per List. It maps each RestartAfterLevel value to the indices of the
			/// levels that restart after it, starting from index 1, so level 0 is never reset. A
			/// level is listed only when its RestartAfterLevel is below its own depth, so some keys
			/// hold empty lists. A depth with no key returns null.
			/// </summary>
			private List<int> GetResets(List list, int depth)
			{
				if (this.m_resetDictionary == null)
				{
					this.m_resetDictionary = new Dictionary<List, Dictionary<int, List<int>>>();
				}
				Dictionary<int, List<int>> dictionary;
				if (!this.m_resetDictionary.TryGetValue(list, out dictionary))
				{
					dictionary = new Dictionary<int, List<int>>();
					this.m_resetDictionary.Add(list, dictionary);
					for (int i = 1; i < list.Levels.Count; i++)
					{
						ListLevel listLevel = list.Levels[i];
						List<int> list2;
						if (!dictionary.TryGetValue((int)listLevel.RestartAfterLevel, out list2))
						{
							list2 = new List<int>();
							dictionary.Add((int)listLevel.RestartAfterLevel, list2);
						}
						if ((int)listLevel.RestartAfterLevel < (int)listLevel.Depth)
						{
							list2.Add(i);
						}
					}
				}
				List<int> list3;
				if (!dictionary.TryGetValue(depth, out list3))
				{
					return null;
				}
				return dictionary[depth];
			}

			
			/// <summary>
			/// Matches a percent sign followed by one digit from 1 to 9, captured in the group
			/// "Level", which the evaluator turns into a zero-based level index.
			/// </summary>
			private static readonly Regex s_levelRegex = new Regex(string.Format("(%)(?<{0}>[1-9])", "Level"), RegexOptions.Compiled);

		
			private Document m_document;

		
			/// <summary>
			/// Created on first use. It keeps counter arrays across calls, so numbering continues
			/// from one paragraph to the next within the same List.
			/// </summary>
			private Dictionary<List, int[]> m_intsDictionary;

			
			private Dictionary<List, Dictionary<int, List<int>>> m_resetDictionary;

			
			internal sealed class ListNumberingState
			{
				public List List;

				public int[] Counters;

				public ListLevel CurrentLevel;
			}
		}
	}
}
