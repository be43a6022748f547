/*
 * Copies DrawingML outline and effect settings onto the toolkit's shape model, and turns
 * WordprocessingML story content (body, header, footer or a text-box container) into toolkit
 * document elements. The drawing converter writes each value that the source element carries. For
 * a missing value it writes a default only when the target property reports nothing set, so values
 * already present survive. The story importer keeps parallel stacks of open elements and their
 * collections, so each converted element lands in the innermost open collection. For body content,
 * ConvertElement opens a section lazily and closes it after section formatting has been applied at
 * top level. Form fields gathered during the walk are finalized only after every child has been
 * converted.
 */
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;

internal sealed partial class OpenXmlConverter {
	private sealed partial class DrawingElementConverter {
		/// <summary>
		/// Handles width, fill, line join, dash and compound type in that order, each
		/// independently. When the outline element carries a property it overwrites the target.
		/// When it does not, the default is written only if IsValueSet is false, so calling this
		/// again with a sparser outline keeps earlier values. The context element is passed through
		/// to the fill helper.
		/// </summary>
		public void ApplyOutline(DocumentFormat.OpenXml.Drawing.Outline outline, OpenXmlElement context, Cyledex.Toolkit.Documents.Shapes.ShapeOutline shapeOutline) {
			if (outline.Width != null && outline.Width.HasValue) {
				// Width is in EMU at 12700 per point, so 9525 EMU becomes 0.75 pt, the same as the
				// default below.
				shapeOutline.Width = Cyledex.Toolkit.Documents.Length.FromEmu(outline.Width.Value);
			}
			else if (!shapeOutline.IsValueSet(Cyledex.Toolkit.Documents.Shapes.ShapeOutline.WidthProperty)) {
				shapeOutline.Width = Cyledex.Toolkit.Documents.Length.FromPoints(0.75);
			}
			// Only the first fill child in document order is used; the test covers the same five
			// fill types as DelegateCache.IsFillElement.
			OpenXmlElement fillElement = outline.FirstOrDefault(element => element is DocumentFormat.OpenXml.Drawing.SolidFill || element is DocumentFormat.OpenXml.Drawing.GradientFill || element is DocumentFormat.OpenXml.Drawing.PatternFill || element is DocumentFormat.OpenXml.Drawing.BlipFill || element is DocumentFormat.OpenXml.Drawing.NoFill);
			if (fillElement != null) {
				bool forceAssign;
				Cyledex.Toolkit.Documents.Brush brush = owner.documentHelper.DrawingML.CreateFillBrush(fillElement, context, out forceAssign);
				// The non-short-circuit | evaluates both sides; a null brush is still assigned
				// when the helper sets forceAssign, replacing any brush already on the outline.
				if (brush != null | forceAssign) {
					shapeOutline.Brush = brush;
				}
			}
			else if (!shapeOutline.IsValueSet(Cyledex.Toolkit.Documents.Shapes.ShapeOutline.BrushProperty)) {
				// With no fill child and no brush yet set, the outline defaults to transparent and
				// draws nothing.
				shapeOutline.Brush = Cyledex.Toolkit.Documents.Brushes.Transparent;
			}
			// The first join child in document order decides; with none, Miter is the default
			// unless a join type is already set.
			OpenXmlElement joinElement = outline.FirstOrDefault(element => element is DocumentFormat.OpenXml.Drawing.Miter || element is DocumentFormat.OpenXml.Drawing.Round || element is DocumentFormat.OpenXml.Drawing.LineJoinBevel);
			if (joinElement is DocumentFormat.OpenXml.Drawing.Miter) {
				shapeOutline.JointType = Cyledex.Toolkit.Documents.Shapes.ShapeBorderJointType.Miter;
			}
			else if (joinElement is DocumentFormat.OpenXml.Drawing.Round) {
				shapeOutline.JointType = Cyledex.Toolkit.Documents.Shapes.ShapeBorderJointType.Round;
			}
			else if (joinElement is DocumentFormat.OpenXml.Drawing.LineJoinBevel) {
				shapeOutline.JointType = Cyledex.Toolkit.Documents.Shapes.ShapeBorderJointType.Bevel;
			}
			else if (!shapeOutline.IsValueSet(Cyledex.Toolkit.Documents.Shapes.ShapeOutline.JointTypeProperty)) {
				shapeOutline.JointType = Cyledex.Toolkit.Documents.Shapes.ShapeBorderJointType.Miter;
			}
			// FirstOrDefault returns null when there is no preset dash child, and the cast of null
			// succeeds, so the null check below covers absence.
			DocumentFormat.OpenXml.Drawing.PresetDash presetDash = (DocumentFormat.OpenXml.Drawing.PresetDash)outline.FirstOrDefault(element => element is DocumentFormat.OpenXml.Drawing.PresetDash);
			if (presetDash != null && presetDash.Val != null && presetDash.Val.HasValue) {
				DocumentFormat.OpenXml.Drawing.PresetLineDashValues dash = presetDash.Val.Value;
				// System variants fold into the matching plain styles: SystemDashDot becomes
				// DashDot, and SystemDot, like Dot, becomes RoundDot. SystemDash alone maps to
				// SquareDot. Any preset value not listed falls to Solid.
				if (dash == DocumentFormat.OpenXml.Drawing.PresetLineDashValues.Dash) {
					shapeOutline.DashType = Cyledex.Toolkit.Documents.Shapes.ShapeBorderDashType.Dash;
				}
				else if (dash == DocumentFormat.OpenXml.Drawing.PresetLineDashValues.DashDot || dash == DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDashDot) {
					shapeOutline.DashType = Cyledex.Toolkit.Documents.Shapes.ShapeBorderDashType.DashDot;
				}
				else if (dash == DocumentFormat.OpenXml.Drawing.PresetLineDashValues.Dot || dash == DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDot) {
					shapeOutline.DashType = Cyledex.Toolkit.Documents.Shapes.ShapeBorderDashType.RoundDot;
				}
				else if (dash == DocumentFormat.OpenXml.Drawing.PresetLineDashValues.LargeDash) {
					shapeOutline.DashType = Cyledex.Toolkit.Documents.Shapes.ShapeBorderDashType.LongDash;
				}
				else if (dash == DocumentFormat.OpenXml.Drawing.PresetLineDashValues.LargeDashDot) {
					shapeOutline.DashType = Cyledex.Toolkit.Documents.Shapes.ShapeBorderDashType.LongDashDot;
				}
				else if (dash == DocumentFormat.OpenXml.Drawing.PresetLineDashValues.LargeDashDotDot || dash == DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDashDotDot) {
					shapeOutline.DashType = Cyledex.Toolkit.Documents.Shapes.ShapeBorderDashType.LongDashDotDot;
				}
				else if (dash == DocumentFormat.OpenXml.Drawing.PresetLineDashValues.Solid) {
					shapeOutline.DashType = Cyledex.Toolkit.Documents.Shapes.ShapeBorderDashType.Solid;
				}
				else if (dash == DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDash) {
					shapeOutline.DashType = Cyledex.Toolkit.Documents.Shapes.ShapeBorderDashType.SquareDot;
				}
				else {
					shapeOutline.DashType = Cyledex.Toolkit.Documents.Shapes.ShapeBorderDashType.Solid;
				}
			}
			else if (!shapeOutline.IsValueSet(Cyledex.Toolkit.Documents.Shapes.ShapeOutline.DashTypeProperty)) {
				shapeOutline.DashType = Cyledex.Toolkit.Documents.Shapes.ShapeBorderDashType.Solid;
			}
			// Every branch returns, so the default at the end runs only when the attribute is
			// absent; a present but unlisted value becomes Single.
			if (outline.CompoundLineType != null && outline.CompoundLineType.HasValue) {
				DocumentFormat.OpenXml.Drawing.CompoundLineValues compound = outline.CompoundLineType.Value;
				if (compound == DocumentFormat.OpenXml.Drawing.CompoundLineValues.Double) {
					shapeOutline.CompoundType = Cyledex.Toolkit.Documents.Shapes.ShapeBorderCompoundType.Double;
					return;
				}
				if (compound == DocumentFormat.OpenXml.Drawing.CompoundLineValues.Single) {
					shapeOutline.CompoundType = Cyledex.Toolkit.Documents.Shapes.ShapeBorderCompoundType.Single;
					return;
				}
				if (compound == DocumentFormat.OpenXml.Drawing.CompoundLineValues.ThickThin) {
					shapeOutline.CompoundType = Cyledex.Toolkit.Documents.Shapes.ShapeBorderCompoundType.ThickThin;
					return;
				}
				if (compound == DocumentFormat.OpenXml.Drawing.CompoundLineValues.ThinThick) {
					shapeOutline.CompoundType = Cyledex.Toolkit.Documents.Shapes.ShapeBorderCompoundType.ThinThick;
					return;
				}
				if (compound == DocumentFormat.OpenXml.Drawing.CompoundLineValues.Triple) {
					shapeOutline.CompoundType = Cyledex.Toolkit.Documents.Shapes.ShapeBorderCompoundType.Triple;
					return;
				}
				shapeOutline.CompoundType = Cyledex.Toolkit.Documents.Shapes.ShapeBorderCompoundType.Single;
				return;
			}
			if (!shapeOutline.IsValueSet(Cyledex.Toolkit.Documents.Shapes.ShapeOutline.CompoundTypeProperty)) {
				shapeOutline.CompoundType = Cyledex.Toolkit.Documents.Shapes.ShapeBorderCompoundType.Single;
			}
		}
		/// <summary>
		/// Only outer shadows and glows are read; any other effect child is skipped. A later
		/// duplicate replaces the earlier one, because each Apply call attaches a new effect
		/// object.
		/// </summary>
		public void ApplyEffectList(DocumentFormat.OpenXml.Drawing.EffectList effectList, Cyledex.Toolkit.Documents.Shapes.ShapeEffects effects) {
			foreach (OpenXmlElement child in effectList.ChildElements) {
				if (child is DocumentFormat.OpenXml.Drawing.OuterShadow) {
					ApplyOuterShadow((DocumentFormat.OpenXml.Drawing.OuterShadow)child, effects);
				}
				else if (child is DocumentFormat.OpenXml.Drawing.Glow) {
					ApplyGlow((DocumentFormat.OpenXml.Drawing.Glow)child, effects);
				}
			}
		}
		/// <summary>
		/// The new effect is attached before any attribute is read. Attributes that are missing
		/// leave the effect's own defaults in place, and any earlier shadow on effects is replaced.
		/// </summary>
		public void ApplyOuterShadow(DocumentFormat.OpenXml.Drawing.OuterShadow shadow, Cyledex.Toolkit.Documents.Shapes.ShapeEffects effects) {
			Cyledex.Toolkit.Documents.Shapes.OuterShadowEffect shadowEffect = new Cyledex.Toolkit.Documents.Shapes.OuterShadowEffect();
			effects.OuterShadow = shadowEffect;
			if (shadow.Direction != null && shadow.Direction.HasValue) {
				// Direction is in 60000ths of a degree, so 5400000 becomes an angle of 90.
				shadowEffect.Angle = shadow.Direction.Value / 60000d;
			}
			if (shadow.BlurRadius != null && shadow.BlurRadius.HasValue) {
				shadowEffect.BlurRadius = Cyledex.Toolkit.Documents.Length.FromEmu(shadow.BlurRadius.Value);
			}
			// The colour comes from the first child element. An empty result leaves the effect's
			// default colour untouched.
			Cyledex.Toolkit.Documents.Color color = owner.documentHelper.DrawingML.ReadElementColor(shadow.FirstChild, null);
			if (!color.IsEmpty) {
				shadowEffect.Color = color;
			}
			if (shadow.Distance != null && shadow.Distance.HasValue) {
				shadowEffect.Distance = Cyledex.Toolkit.Documents.Length.FromEmu(shadow.Distance.Value);
			}
			if (shadow.HorizontalRatio != null && shadow.HorizontalRatio.HasValue) {
				// The ratio is in thousandths of a percent, so 100000 gives 1.0 and 50000 gives
				// 0.5; only the horizontal ratio feeds Size.
				shadowEffect.Size = shadow.HorizontalRatio.Value / 100000d;
			}
		}
		/// <summary>
		/// Follows the same pattern as ApplyOuterShadow: a new glow replaces any earlier one, and
		/// only the colour and the radius attributes are copied.
		/// </summary>
		public void ApplyGlow(DocumentFormat.OpenXml.Drawing.Glow glow, Cyledex.Toolkit.Documents.Shapes.ShapeEffects effects) {
			Cyledex.Toolkit.Documents.Shapes.GlowEffect glowEffect = new Cyledex.Toolkit.Documents.Shapes.GlowEffect();
			effects.Glow = glowEffect;
			Cyledex.Toolkit.Documents.Color color = owner.documentHelper.DrawingML.ReadElementColor(glow.FirstChild, null);
			if (!color.IsEmpty) {
				glowEffect.Color = color;
			}
			if (glow.Radius != null && glow.Radius.HasValue) {
				// Radius is in EMU, so 12700 EMU becomes a 1 pt glow size.
				glowEffect.Size = Cyledex.Toolkit.Documents.Length.FromEmu(glow.Radius.Value);
			}
		}
		/// <summary>
		/// Groups element-type predicates for picture, fill, outline, geometry and wrap children,
		/// and holds static Func fields of the same shape. Instance is one shared object created at
		/// type initialization.
		/// </summary>
		[System.Serializable]
		internal sealed class DelegateCache {
			public static System.Func<OpenXmlElement, bool> PictureTest;
			public static System.Func<OpenXmlElement, bool> FillTest;
			public static System.Func<OpenXmlElement, bool> OutlineTest;
			public static System.Func<OpenXmlElement, bool> GeometryTest;
			public static System.Func<OpenXmlElement, bool> WrapTest;
			public static System.Func<OpenXmlElement, bool> ShadowTest;
			public static System.Func<OpenXmlElement, bool> GlowTest;
			public static System.Func<OpenXmlElement, bool> EffectListTest;
			public static System.Func<OpenXmlElement, bool> DrawingTest;
			public static System.Func<OpenXmlElement, bool> ShapeTest;
			public static System.Func<OpenXmlElement, bool> LineTest;
			public static readonly DelegateCache Instance = new DelegateCache();
			public DelegateCache() {
			}
			internal bool IsPictureElement(OpenXmlElement element) {
				// Matches picture blip fills and pictures, and also Word 2010 shapes, groups and
				// canvases and chart references, so all of these count as picture content.
				return element is DocumentFormat.OpenXml.Drawing.Pictures.BlipFill || element is DocumentFormat.OpenXml.Drawing.Pictures.Picture || element is DocumentFormat.OpenXml.Office2010.Word.DrawingShape.WordprocessingShape || element is DocumentFormat.OpenXml.Office2010.Word.DrawingGroup.WordprocessingGroup || element is DocumentFormat.OpenXml.Office2010.Word.DrawingCanvas.WordprocessingCanvas || element is DocumentFormat.OpenXml.Drawing.Charts.ChartReference;
			}
			internal bool IsFillElement(OpenXmlElement element) {
				return element is DocumentFormat.OpenXml.Drawing.SolidFill || element is DocumentFormat.OpenXml.Drawing.GradientFill || element is DocumentFormat.OpenXml.Drawing.PatternFill || element is DocumentFormat.OpenXml.Drawing.BlipFill || element is DocumentFormat.OpenXml.Drawing.NoFill;
			}
			internal bool IsOutlineElement(OpenXmlElement element) {
				return element is DocumentFormat.OpenXml.Drawing.Outline;
			}
			internal bool IsGeometryElement(OpenXmlElement element) {
				return element is DocumentFormat.OpenXml.Drawing.PresetGeometry || element is DocumentFormat.OpenXml.Drawing.CustomGeometry;
			}
			internal bool IsWrapElement(OpenXmlElement element) {
				// Matches each of the wrap elements of a Wordprocessing anchor, including a wrap
				// polygon itself.
				return element is DocumentFormat.OpenXml.Drawing.Wordprocessing.WrapSquare || element is DocumentFormat.OpenXml.Drawing.Wordprocessing.WrapTopBottom || element is DocumentFormat.OpenXml.Drawing.Wordprocessing.WrapTight || element is DocumentFormat.OpenXml.Drawing.Wordprocessing.WrapThrough || element is DocumentFormat.OpenXml.Drawing.Wordprocessing.WrapNone || element is DocumentFormat.OpenXml.Drawing.Wordprocessing.WrapPolygon;
			}
		}
	}
	internal sealed partial class StoryContentImporter {
		private OpenXmlConverter owner;
		private OpenXmlPart CurrentPart;
		private StoryKind location;
		private Cyledex.Toolkit.Documents.Section CurrentSection;
		/// <summary>
		/// Toolkit elements whose children are being converted; ConvertChildren pushes and pops
		/// them. A count of zero means the walk is at the top level of the story.
		/// </summary>
		private Stack<Cyledex.Toolkit.Documents.Element> elementStack = new Stack<Cyledex.Toolkit.Documents.Element>();
		/// <summary>
		/// Innermost collection receiving new elements. It is seeded by the constructor, and it
		/// must be non-empty whenever AddToCurrent or BeginSection peeks, because Stack.Peek throws
		/// on an empty stack.
		/// </summary>
		private Stack<Cyledex.Toolkit.Documents.ElementCollection> collectionStack = new Stack<Cyledex.Toolkit.Documents.ElementCollection>();
		private Stack<TableContext> tableStack = new Stack<TableContext>();
		/// <summary>
		/// When true after an element at the body's top level, ConvertElement ends the current
		/// section and clears this flag.
		/// </summary>
		private bool sectionFormatApplied;
		/// <summary>
		/// Maps each field start to its form field. It stays null until an entry is added, and
		/// ApplyFormFields skips it when null.
		/// </summary>
		private Dictionary<Cyledex.Toolkit.Documents.Fields.FieldStart, Cyledex.Toolkit.Documents.Fields.FormField> formFields;
		/// <summary>
		/// A null target collection leaves the collection stack empty, so content can be added only
		/// once a composite parent has been pushed.
		/// </summary>
		public StoryContentImporter(OpenXmlConverter converter, OpenXmlPart part, Cyledex.Toolkit.Documents.ElementCollection targetCollection) {
			owner = converter;
			CurrentPart = part;
			if (targetCollection != null) {
				collectionStack.Push(targetCollection);
			}
		}
		/// <summary>
		/// A non-null container means text-box content; otherwise the part type picks the body,
		/// header or footer children. Headers and footers share one story kind. Any other part type
		/// throws.
		/// </summary>
		public void Convert(OpenXmlCompositeElement container) {
			IEnumerable<OpenXmlElement> children;
			if (container != null) {
				location = StoryKind.TextBox;
				children = container.ChildElements;
			}
			else if (CurrentPart is MainDocumentPart) {
				location = StoryKind.Body;
				children = ((MainDocumentPart)CurrentPart).Document.Body.ChildElements;
			}
			else if (CurrentPart is HeaderPart) {
				location = StoryKind.HeaderFooter;
				children = ((HeaderPart)CurrentPart).Header.ChildElements;
			}
			else if (CurrentPart is FooterPart) {
				location = StoryKind.HeaderFooter;
				children = ((FooterPart)CurrentPart).Footer.ChildElements;
			}
			else {
				throw new System.Exception(string.Format(ResourceStrings2.DecodeString(1197451891), CurrentPart.GetType()));
			}
			// A null parent pushes nothing, so top-level children go to the collection given to
			// the constructor.
			ConvertChildren(children, null);
			// Runs last, so each recorded field already has both its start and its end converted.
			ApplyFormFields();
		}
		/// <summary>
		/// For each recorded field, the bookmark boundaries inside the field range are moved around
		/// the run that holds the form field, and then the whole field range is removed. A text
		/// input first takes its value from the field's result text.
		/// </summary>
		private void ApplyFormFields() {
			if (formFields != null) {
				foreach (KeyValuePair<Cyledex.Toolkit.Documents.Fields.FieldStart, Cyledex.Toolkit.Documents.Fields.FormField> entry in formFields) {
					Cyledex.Toolkit.Documents.Fields.Field field = entry.Key.Field;
					// Spans from the field's start element to its end element.
					ElementRange range = new ElementRange((Cyledex.Toolkit.Documents.Element)field.Start, (Cyledex.Toolkit.Documents.Element)field.End, false);
					Cyledex.Toolkit.Documents.Fields.FormField formField = entry.Value;
					Cyledex.Toolkit.Documents.Run run = formField.GetAncestor<Cyledex.Toolkit.Documents.Run>();
					// The result text has to be read here, before RemoveElements below deletes the
					// elements that hold it.
					if (formField is Cyledex.Toolkit.Documents.Fields.TextInput) {
						((Cyledex.Toolkit.Documents.Fields.TextInput)formField).SetTextValue(field.GetResultRange().GetText());
					}
					// The elements are copied into a list up front, so moving bookmarks out of
					// their parents doesn't change what this loop visits.
					List<Cyledex.Toolkit.Documents.Element> rangeElements = range.GetElements();
					for (int index = 0; index < rangeElements.Count; index++) {
						Cyledex.Toolkit.Documents.Element current = rangeElements[index];
						if (current is Cyledex.Toolkit.Documents.BookmarkStart) {
							current.GetParentList().Remove((object)current);
							// Inserting at the run's own index puts the start directly before the
							// run. Several starts keep their order, because each one lands between
							// the previous ones and the run.
							run.GetParentList().Insert(run.GetParentList().IndexOf((object)run), (object)current);
						}
						if (current is Cyledex.Toolkit.Documents.BookmarkEnd) {
							current.GetParentList().Remove((object)current);
							// Index plus one puts the end directly after the run. With several
							// ends, each insert pushes the previous one right, so they end up in
							// reverse order.
							run.GetParentList().Insert(run.GetParentList().IndexOf((object)run) + 1, (object)current);
						}
					}
					// The bookmarks have already been moved out, so only the field's own elements
					// are deleted here.
					range.RemoveElements();
				}
			}
		}
		/// <summary>
		/// Dispatches on element type, and the first matching test wins. Paragraphs, runs, tables
		/// and the like are composites, so their tests must stay above the generic composite
		/// fallback. A leaf element that matches no test produces nothing.
		/// </summary>
		private void ConvertElement(OpenXmlElement element) {
			// The body opens its first section lazily, on the first element converted, and opens a
			// new one after each section end.
			if (location == StoryKind.Body && CurrentSection == null) {
				BeginSection();
			}
			if (element is DocumentFormat.OpenXml.Wordprocessing.BookmarkStart) {
				AddBookmarkStart((DocumentFormat.OpenXml.Wordprocessing.BookmarkStart)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.DocPartGallery) {
				ApplyDocPartGallery((DocumentFormat.OpenXml.Wordprocessing.DocPartGallery)element);
			}
			else if (element is AlternateContent) {
				ConvertAlternateContent((AlternateContent)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.BookmarkEnd) {
				AddBookmarkEnd((DocumentFormat.OpenXml.Wordprocessing.BookmarkEnd)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.Break) {
				ImportBreak((DocumentFormat.OpenXml.Wordprocessing.Break)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.Deleted) {
				ConvertDeleted((DocumentFormat.OpenXml.Wordprocessing.Deleted)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.Drawing) {
				ImportDrawing((DocumentFormat.OpenXml.Wordprocessing.Drawing)element);
			}
			else if (element is DocumentFormat.OpenXml.Vml.Shapetype) {
				ImportShapeType((DocumentFormat.OpenXml.Vml.Shapetype)element);
			}
			else if (element is DocumentFormat.OpenXml.Vml.Shape) {
				ImportShape((DocumentFormat.OpenXml.Vml.Shape)element);
			}
			else if (element is DocumentFormat.OpenXml.Vml.Line) {
				ImportLine((DocumentFormat.OpenXml.Vml.Line)element);
			}
			else if (element is DocumentFormat.OpenXml.Vml.Rectangle) {
				ImportRectangle((DocumentFormat.OpenXml.Vml.Rectangle)element);
			}
			else if (element is DocumentFormat.OpenXml.Vml.RoundRectangle) {
				ImportRoundRectangle((DocumentFormat.OpenXml.Vml.RoundRectangle)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.Hyperlink) {
				ImportHyperlink((DocumentFormat.OpenXml.Wordprocessing.Hyperlink)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.SimpleField) {
				ImportSimpleField((DocumentFormat.OpenXml.Wordprocessing.SimpleField)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.FieldChar) {
				ImportFieldChar((DocumentFormat.OpenXml.Wordprocessing.FieldChar)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.FieldCode) {
				ImportFieldCode((DocumentFormat.OpenXml.Wordprocessing.FieldCode)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.FormFieldData) {
				ImportFormFieldData((DocumentFormat.OpenXml.Wordprocessing.FormFieldData)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.Paragraph) {
				ConvertParagraph((DocumentFormat.OpenXml.Wordprocessing.Paragraph)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties) {
				ImportParagraphProperties((DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.PositionalTab) {
				ConvertPositionalTab((DocumentFormat.OpenXml.Wordprocessing.PositionalTab)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.Run) {
				ConvertRun((DocumentFormat.OpenXml.Wordprocessing.Run)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.RunProperties) {
				ImportRunProperties((DocumentFormat.OpenXml.Wordprocessing.RunProperties)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.SectionProperties) {
				ImportSectionProperties((DocumentFormat.OpenXml.Wordprocessing.SectionProperties)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.SymbolChar) {
				ImportSymbolChar((DocumentFormat.OpenXml.Wordprocessing.SymbolChar)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.Text) {
				ConvertText((DocumentFormat.OpenXml.Wordprocessing.Text)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.Table) {
				ConvertTable((DocumentFormat.OpenXml.Wordprocessing.Table)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.TableGrid) {
				ConvertTableGrid((DocumentFormat.OpenXml.Wordprocessing.TableGrid)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.TableProperties) {
				ImportTableProperties((DocumentFormat.OpenXml.Wordprocessing.TableProperties)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.TableRow) {
				ConvertTableRow((DocumentFormat.OpenXml.Wordprocessing.TableRow)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.TableRowProperties) {
				ApplyRowProperties((DocumentFormat.OpenXml.Wordprocessing.TableRowProperties)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.TablePropertyExceptions) {
				ImportTableRowProperties((DocumentFormat.OpenXml.Wordprocessing.TablePropertyExceptions)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.TableCell) {
				ImportTableCell((DocumentFormat.OpenXml.Wordprocessing.TableCell)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.TableCellProperties) {
				ImportTableCellProperties((DocumentFormat.OpenXml.Wordprocessing.TableCellProperties)element);
			}
			else if (element is DocumentFormat.OpenXml.Wordprocessing.TabChar) {
				ImportTab((DocumentFormat.OpenXml.Wordprocessing.TabChar)element);
			}
			else if (element is OpenXmlCompositeElement) {
				ConvertCompositeElement((OpenXmlCompositeElement)element);
			}
			// Ends the section only at the body's top level. Section properties met inside a
			// nested element take effect once the stack has emptied after a later top-level
			// element.
			if (location == StoryKind.Body && sectionFormatApplied && elementStack.Count == 0) {
				EndSection();
				sectionFormatApplied = false;
			}
		}
		/// <summary>
		/// A parent that is not a CompositeElement is pushed onto the element stack only. Its
		/// converted children then go into the enclosing collection rather than into the parent
		/// itself. The pops mirror the pushes in reverse order.
		/// </summary>
		private void ConvertChildren(IEnumerable<OpenXmlElement> children, Cyledex.Toolkit.Documents.Element parent) {
			if (parent != null) {
				elementStack.Push(parent);
				if (parent is Cyledex.Toolkit.Documents.CompositeElement) {
					collectionStack.Push(((Cyledex.Toolkit.Documents.CompositeElement)parent).Elements);
				}
			}
			foreach (OpenXmlElement child in children) {
				ConvertElement(child);
			}
			if (parent != null) {
				if (parent is Cyledex.Toolkit.Documents.CompositeElement) {
					collectionStack.Pop();
				}
				elementStack.Pop();
			}
		}
		private void AddToCurrent(Cyledex.Toolkit.Documents.Element element) {
			collectionStack.Peek().Add(element);
		}
		/// <summary>
		/// Valid only in the body. The first section becomes the document's FirstSection. Each
		/// later one is recorded by adding a SectionBreak to the current collection at the point
		/// where it begins.
		/// </summary>
		private void BeginSection() {
			if (location != StoryKind.Body) {
				throw new System.Exception(string.Format(ResourceStrings2.DecodeString(1197452197), location));
			}
			CurrentSection = new Cyledex.Toolkit.Documents.Section();
			if (owner.document.FirstSection == null) {
				owner.document.FirstSection = CurrentSection;
			}
			else {
				Cyledex.Toolkit.Documents.SectionBreak sectionBreak = new Cyledex.Toolkit.Documents.SectionBreak(CurrentSection);
				collectionStack.Peek().Add((Cyledex.Toolkit.Documents.Element)sectionBreak);
			}
		}
		/// <summary>
		/// Clearing CurrentSection makes the next body element open a fresh section through
		/// BeginSection.
		/// </summary>
		private void EndSection() {
			if (location != StoryKind.Body) {
				throw new System.Exception(string.Format(ResourceStrings2.DecodeString(1197452197), location));
			}
			CurrentSection = null;
		}
		/// <summary>
		/// The document flag is set only when the gallery value equals one specific resource
		/// string. A missing value returns early.
		/// </summary>
		private void ApplyDocPartGallery(DocumentFormat.OpenXml.Wordprocessing.DocPartGallery gallery) {
			if (gallery.Val?.Value == null) {
				return;
			}
			if (gallery.Val?.Value == ResourceStrings2.DecodeString(1197452259)) {
				owner.document.HasDocPartGallery = true;
			}
		}
		/// <summary>
		/// Only the first Choice branch is converted, and any Fallback is ignored. Its children
		/// join the element currently being filled, or the top-level collection when no element is
		/// open.
		/// </summary>
		private void ConvertAlternateContent(AlternateContent alternateContent) {
			AlternateContentChoice choice = (AlternateContentChoice)alternateContent.FirstOrDefault(e => e is AlternateContentChoice);
			if (choice != null) {
				ConvertChildren(choice.ChildElements, elementStack.Count() > 0 ? elementStack.Peek() : null);
			}
		}
		private void ConvertDeleted(DocumentFormat.OpenXml.Wordprocessing.Deleted deleted) {
		}
	}
}
