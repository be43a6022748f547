/*
 * Converts Open XML word-processing and drawing markup into the Cyledex document model.
 * DrawingConverter turns a DrawingML color reference into a Color, applying luminance, shade and
 * tint children in that order, and wraps solid fills in brushes. ColorResolver maps theme scheme
 * color names onto the theme's color scheme and picks entries from the theme fill and line style
 * lists. BodyConverter walks a part's element tree and dispatches each element by type. Its stacks
 * of open parent elements and target collections decide where each new model element is added, and
 * in body parts sections are opened lazily and closed at top level. Form field ranges are
 * collapsed once the whole tree has been converted.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Cyledex.Documents.ObjectModel;
using System;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Linq;

internal sealed partial class DocumentConverter
{
    private sealed partial class DrawingConverter
    {
        /// <summary>
        /// Only scheme and hex RGB references produce a color; any other element, or one whose Val
        /// is missing, returns Color.Empty before any modifier is read. The base color is then
        /// adjusted by the reference's own children in a fixed order: luminance modulation with
        /// offset, then shade, then tint. Only the first child of each kind counts, and each step
        /// is skipped when its child or value is absent.
        /// </summary>
        public Color ResolveColor(OpenXmlElement reference, OpenXmlElement context)
        {
            Color result;

            if (reference is DocumentFormat.OpenXml.Drawing.SchemeColor)
            {
                DocumentFormat.OpenXml.Drawing.SchemeColor schemeColor = (DocumentFormat.OpenXml.Drawing.SchemeColor)reference;

                if (schemeColor.Val == null || !schemeColor.Val.HasValue)
                    return Color.Empty;

                // The context element is passed along because the placeholder scheme color
                // resolves against it rather than against the theme.
                result = owner.colorResolver.ResolveSchemeColor(schemeColor.Val, context);
            }
            else if (reference is DocumentFormat.OpenXml.Drawing.RgbColorModelHex)
            {
                DocumentFormat.OpenXml.Drawing.RgbColorModelHex rgb = (DocumentFormat.OpenXml.Drawing.RgbColorModelHex)reference;
                if (rgb.Val == null || !rgb.Val.HasValue)
                    return Color.Empty;

                result = Color.FromHex(rgb.Val);
            }
            else
                return Color.Empty;

            // Modifiers are read from the children of the color reference itself, not from the
            // enclosing fill.
            DocumentFormat.OpenXml.Drawing.LuminanceModulation lum =
                reference.GetFirstChild<DocumentFormat.OpenXml.Drawing.LuminanceModulation>();
            DocumentFormat.OpenXml.Drawing.LuminanceOffset lumOffset =
                reference.GetFirstChild<DocumentFormat.OpenXml.Drawing.LuminanceOffset>();

            // The luminance change is applied when the modulation is present. A missing offset
            // counts as zero.
            if (lum != null && lum.Val != null && lum.Val.HasValue)
            {
                float h, l, s;
                // The out arguments are passed as hue, saturation and lightness, whatever order
                // the locals were declared in.
                result.ToHsl(out h, out s, out l);

                // Values are in thousandths of a percent, so 100000 means 1.0. With a modulation
                // of 75000, an offset of 25000 and a lightness of 0.4, the result is 0.4 * 0.75 +
                // 0.25 = 0.55. Nothing is clamped here; the value goes straight to Color.FromHsl.
                float newL = (lumOffset != null && lumOffset.Val != null && lumOffset.Val.HasValue) ? lumOffset.Val / 100000.0f : 0f;
                float newD = lum.Val / 100000.0f;

                l = l * newD + newL;

                result = Color.FromHsl(h, s, l);
            }

            DocumentFormat.OpenXml.Drawing.Shade luminanceModulationElement = reference.GetFirstChild<DocumentFormat.OpenXml.Drawing.Shade>();
            if (luminanceModulationElement != null && luminanceModulationElement.Val != null && luminanceModulationElement.Val.HasValue)
            {
                // The shade value is scaled from 0..100000 onto 0..255, and the cast truncates.
                // For example, 50000 gives 0.5 * 255 = 127.5, which becomes 127. The product only
                // fits a byte when the value is at most 100000.
                byte percent = (byte)((luminanceModulationElement.Val / 100000.0) * 255);
                result = ApplyShade(result, percent);
            }

            DocumentFormat.OpenXml.Drawing.Tint luminanceOffsetElement = reference.GetFirstChild<DocumentFormat.OpenXml.Drawing.Tint>();
            if (luminanceOffsetElement != null && luminanceOffsetElement.Val != null && luminanceOffsetElement.Val.HasValue)
            {
                // The tint is scaled the same way as the shade, so 100000 maps to 255 and leaves
                // the color unchanged in ApplyTint.
                byte percent = (byte)((luminanceOffsetElement.Val / 100000.0) * 255);
                result = ApplyTint(result, percent);
            }

            return result;
        }

        /// <summary>
        /// Darkens by scaling HSL lightness by percent / 255 and keeps hue and saturation. A
        /// percent of 255 leaves the color as it is, 0 drives lightness to zero, and 127 roughly
        /// halves it.
        /// </summary>
        private Color ApplyShade(Color color, byte percent)
        {
            float h, l, s;
            color.ToHsl(out h, out s, out l);

            float p = percent / 255.0f;
            l *= p;

            color = Color.FromHsl(h, s, l);

            return color;
        }

        /// <summary>
        /// Lightens by moving each RGB channel toward 255 by the fraction (255 - percent) / 255,
        /// and alpha is kept. A percent of 255 gives weight 0 and no change, while 0 gives white.
        /// For example, R = 100 with percent 127 gives weight 128/255 ≈ 0.502, so 155 * 0.502 + 100
        /// ≈ 177.8, which truncates to 177.
        /// </summary>
        private Color ApplyTint(Color color, byte percent)
        {
            double weight = (255 - percent) / 255.0;
            return Color.FromArgb(color.A, (byte)((255 - color.R) * weight + color.R),
                    (byte)((255 - color.G) * weight + color.G),
                    (byte)((255 - color.B) * weight + color.B));
        }

        /// <summary>
        /// Only solid fills become brushes, and the fill's first child is taken as the color
        /// reference. Gradient, pattern, picture and other fills, a solid fill with no child, and a
        /// color that resolves empty all return null, so callers must handle a missing brush.
        /// </summary>
        public Brush CreateBrush(OpenXmlElement fill, OpenXmlElement context)
        {
            if (fill is DocumentFormat.OpenXml.Drawing.SolidFill)
            {
                DocumentFormat.OpenXml.Drawing.SolidFill sfill = (DocumentFormat.OpenXml.Drawing.SolidFill)fill;

                if (sfill.FirstChild == null)
                    return null;

                Color color = ResolveColor(sfill.FirstChild, context);

                if (color.IsEmpty)
                    return null;

                return new SolidColorBrush(color);
            }

            return null;
        }

        /// <summary>
        /// The lookup table is built on the first call and reused. It pairs every declared preset
        /// value with the GeometryType of the same numeric value, so it depends on the two enums
        /// sharing numbering. Every declared value is added, so only an undeclared numeric value
        /// would miss the map and make the indexer throw KeyNotFoundException.
        /// </summary>
        private Cyledex.Documents.ObjectModel.Shapes.GeometryType GetGeometryType(DocumentFormat.OpenXml.Drawing.ShapeTypeValues presetType)
        {
            if (GeometryMap == null)
            {
                GeometryMap = new Dictionary<DocumentFormat.OpenXml.Drawing.ShapeTypeValues, Cyledex.Documents.ObjectModel.Shapes.GeometryType>();
                foreach (DocumentFormat.OpenXml.Drawing.ShapeTypeValues e in Enum.GetValues(typeof(DocumentFormat.OpenXml.Drawing.ShapeTypeValues)))
                    GeometryMap.Add(e, (Cyledex.Documents.ObjectModel.Shapes.GeometryType)e);
            }

            return GeometryMap[presetType];
        }

        /// <summary>
        /// The type tests below only classify elements by their concrete Open XML class; they do
        /// not look at attributes or children.
        /// </summary>
        private static bool IsPictureElement(OpenXmlElement e)
        {
            return e is DocumentFormat.OpenXml.Drawing.Pictures.BlipFill ||
                e is DocumentFormat.OpenXml.Drawing.Pictures.Picture ||
                e is DocumentFormat.OpenXml.Office2010.Word.DrawingShape.WordprocessingShape;
        }

        private static bool IsFillElement(OpenXmlElement e)
        {
            return e is DocumentFormat.OpenXml.Drawing.SolidFill ||
                e is DocumentFormat.OpenXml.Drawing.GradientFill ||
                e is DocumentFormat.OpenXml.Drawing.PatternFill ||
                e is DocumentFormat.OpenXml.Drawing.BlipFill;

        }

        private static bool IsOutlineElement(OpenXmlElement e)
        {
            return e is DocumentFormat.OpenXml.Drawing.Outline;
        }

        private static bool IsTextBoxInfo(OpenXmlElement e)
        {
            return e is DocumentFormat.OpenXml.Office2010.Word.DrawingShape.TextBoxInfo2;
        }

        private static bool IsTextBodyProperties(OpenXmlElement e)
        {
            return (e is DocumentFormat.OpenXml.Office2010.Word.DrawingShape.TextBodyProperties);
        }

        private static bool IsWrapElement(OpenXmlElement e)
        {
            return
                e is DocumentFormat.OpenXml.Drawing.Wordprocessing.WrapSquare ||
                e is DocumentFormat.OpenXml.Drawing.Wordprocessing.WrapTopBottom ||
                e is DocumentFormat.OpenXml.Drawing.Wordprocessing.WrapTight ||
                e is DocumentFormat.OpenXml.Drawing.Wordprocessing.WrapThrough ||
                e is DocumentFormat.OpenXml.Drawing.Wordprocessing.WrapNone ||
                e is DocumentFormat.OpenXml.Drawing.Wordprocessing.WrapPolygon;
        }

        /// <summary>
        /// Accepts the same four fill types as IsFillElement.
        /// </summary>
        private static bool IsBrushElement(OpenXmlElement e)
        {
            return (e is DocumentFormat.OpenXml.Drawing.SolidFill ||
                e is DocumentFormat.OpenXml.Drawing.GradientFill ||
                e is DocumentFormat.OpenXml.Drawing.PatternFill ||
                e is DocumentFormat.OpenXml.Drawing.BlipFill);
        }

        private static bool IsLineJoinElement(OpenXmlElement e)
        {
            return (e is DocumentFormat.OpenXml.Drawing.Miter ||
                e is DocumentFormat.OpenXml.Drawing.Round ||
                e is DocumentFormat.OpenXml.Drawing.LineJoinBevel);
        }

        private static bool IsPresetDashElement(OpenXmlElement e)
        {
            return e is DocumentFormat.OpenXml.Drawing.PresetDash;
        }
    }

    /// <summary>
    /// Resolves scheme colors and theme style-list entries, always going back to the owner for the
    /// theme and for the resolver that builds brushes and outlines.
    /// </summary>
    private sealed class ColorResolver
    {
        public Color ResolveSchemeColor(DocumentFormat.OpenXml.Drawing.SchemeColorValues value, OpenXmlElement reference)
        {
            // The color scheme is read from the owner's theme part on every call, so that part,
            // its theme and its theme elements must be loaded first.
            DocumentFormat.OpenXml.Drawing.ColorScheme colorScheme = owner.themePart.Theme.ThemeElements.ColorScheme;

            switch (value)
            {
                case DocumentFormat.OpenXml.Drawing.SchemeColorValues.Accent1:
                    return owner.ToColor(colorScheme.Accent1Color);
                case DocumentFormat.OpenXml.Drawing.SchemeColorValues.Accent2:
                    return owner.ToColor(colorScheme.Accent2Color);
                case DocumentFormat.OpenXml.Drawing.SchemeColorValues.Accent3:
                    return owner.ToColor(colorScheme.Accent3Color);
                case DocumentFormat.OpenXml.Drawing.SchemeColorValues.Accent4:
                    return owner.ToColor(colorScheme.Accent4Color);
                case DocumentFormat.OpenXml.Drawing.SchemeColorValues.Accent5:
                    return owner.ToColor(colorScheme.Accent5Color);
                case DocumentFormat.OpenXml.Drawing.SchemeColorValues.Accent6:
                    return owner.ToColor(colorScheme.Accent6Color);
                // Text colors share the dark slots and background colors share the light slots, so
                // Text1 and Dark1 give the same result, as do Background2 and Light2.
                case DocumentFormat.OpenXml.Drawing.SchemeColorValues.Text1:
                case DocumentFormat.OpenXml.Drawing.SchemeColorValues.Dark1:
                    return owner.ToColor(colorScheme.Dark1Color);
                case DocumentFormat.OpenXml.Drawing.SchemeColorValues.Text2:
                case DocumentFormat.OpenXml.Drawing.SchemeColorValues.Dark2:
                    return owner.ToColor(colorScheme.Dark2Color);
                case DocumentFormat.OpenXml.Drawing.SchemeColorValues.FollowedHyperlink:
                    return owner.ToColor(colorScheme.FollowedHyperlinkColor);
                case DocumentFormat.OpenXml.Drawing.SchemeColorValues.Hyperlink:
                    return owner.ToColor(colorScheme.Hyperlink);
                case DocumentFormat.OpenXml.Drawing.SchemeColorValues.Background1:
                case DocumentFormat.OpenXml.Drawing.SchemeColorValues.Light1:
                    return owner.ToColor(colorScheme.Light1Color);
                case DocumentFormat.OpenXml.Drawing.SchemeColorValues.Background2:
                case DocumentFormat.OpenXml.Drawing.SchemeColorValues.Light2:
                    return owner.ToColor(colorScheme.Light2Color);
                // The placeholder color has no theme slot. The context element is resolved as a
                // color with no further context, and Color.Empty is returned when there is none.
                case DocumentFormat.OpenXml.Drawing.SchemeColorValues.PhColor:
                    if (reference == null)
                        return Color.Empty;

                    return owner.resourceResolver.ResolveColor(reference, null);
                // Any scheme value not listed above resolves to Color.Empty.
                default:
                    return Color.Empty;
            }
        }

        /// <summary>
        /// Index is zero-based into the children of the fill style list. With three children,
        /// indexes 0 to 2 produce a brush and 3 returns null, as do negative indexes and a missing
        /// list.
        /// </summary>
        public Brush GetFillBrush(int index, OpenXmlElement context)
        {
            if (fillStyles == null)
                return null;

            if (index < 0 || index > fillStyles.ChildElements.Count - 1)
                return null;

            OpenXmlElement fillEl = fillStyles.ChildElements[index];
            return owner.resourceResolver.CreateBrush(fillEl, context);
        }

        /// <summary>
        /// Uses the same bounds rules as GetFillBrush and changes the supplied outline in place
        /// rather than returning one. The chosen child is cast to Outline, so any other element
        /// type at that index throws InvalidCastException.
        /// </summary>
        public void ApplyLineStyle(int index, OpenXmlElement context, Cyledex.Documents.ObjectModel.Shapes.ShapeOutline outline)
        {
            if (lineStyles == null)
                return;

            if (index < 0 || index > lineStyles.ChildElements.Count - 1)
                return;

            DocumentFormat.OpenXml.Drawing.Outline path = (DocumentFormat.OpenXml.Drawing.Outline)lineStyles.ChildElements[index];
            owner.resourceResolver.ApplyOutlineFormat(path, context, outline);
        }
    }

    internal sealed partial class BodyConverter
    {
        /// <summary>
        /// The model elements whose children are being converted; the innermost one is on top.
        /// </summary>
        private Stack<Element> elementStack = new Stack<Element>();
        /// <summary>
        /// The collections that new model elements go into, and AddElement and the Convert methods
        /// always add to the top one. An element only pushes a collection here when it is a
        /// CompositeElement.
        /// </summary>
        private Stack<ElementCollection> collectionStack = new Stack<ElementCollection>();
        private Stack<ElementScope> scopeStack = new Stack<ElementScope>();

        private DocumentConverter owner;
        private OpenXmlPart part;
        private ContainerKind containerKind;
        private Section currentSection;

        /// <summary>
        /// Set when a section should close. It only takes effect after an element finishes at top
        /// level, with elementStack empty.
        /// </summary>
        private bool sectionPending = false;

        /// <summary>
        /// Pairs each field start with its form field so that SyncFormFieldRanges can rework them
        /// after conversion.
        /// </summary>
        private Dictionary<Cyledex.Documents.ObjectModel.Fields.FieldStart, Cyledex.Documents.ObjectModel.Fields.FormField> formFields;

        /// <summary>
        /// The given collection becomes the base target. When it is null nothing is pushed, so
        /// adding an element before another collection is pushed makes Peek throw
        /// InvalidOperationException.
        /// </summary>
        public BodyConverter(DocumentConverter instance, OpenXmlPart part, ElementCollection elements)
        {
            owner = instance;
            this.part = part;

            if (elements != null)
                collectionStack.Push(elements);
        }

        /// <summary>
        /// A text box takes priority over the part type; otherwise the part decides both the
        /// container kind and which child list is walked. A part that is not a main document,
        /// header or footer throws.
        /// </summary>
        public void Convert(OpenXmlCompositeElement textbox)
        {
            IEnumerable<OpenXmlElement> elements;
            if (textbox != null)
            {
                containerKind = ContainerKind.TextBox;
                elements = textbox.ChildElements;
            }
            else if (part is MainDocumentPart)
            {
                containerKind = ContainerKind.Body;
                elements = ((MainDocumentPart)part).Document.Body.ChildElements;
            }
            else if (part is HeaderPart)
            {
                containerKind = ContainerKind.HeaderFooter;
                elements = ((HeaderPart)part).Header.ChildElements;
            }
            else if (part is FooterPart)
            {
                containerKind = ContainerKind.HeaderFooter;
                elements = ((FooterPart)part).Footer.ChildElements;
            }
            else
            {
                throw new Exception(string.Format(@"DOC: Found unknown main part in package: '{0}'", part.GetType()));
            }

            ConvertChildren(elements, null);

            // This runs only after the whole tree has been converted, because field ranges and
            // their result text need both field ends in place.
            SyncFormFieldRanges();
        }

        /// <summary>
        /// For each form field, the elements between its field start and end are taken as a range.
        /// A text input first receives the text of the field result. Bookmark starts in the range
        /// are moved just before the run that holds the form field, and bookmark ends just after
        /// it, so they survive when the rest of the range is removed. A form field that is not
        /// inside a run leaves run null, and moving a bookmark then throws.
        /// </summary>
        private void SyncFormFieldRanges()
        {
            if (formFields != null)
            {
                int i;
                foreach (KeyValuePair<Cyledex.Documents.ObjectModel.Fields.FieldStart, Cyledex.Documents.ObjectModel.Fields.FormField> kvp in formFields)
                {
                    Cyledex.Documents.ObjectModel.Fields.Field field = kvp.Key.Field;

                    Cyledex.Documents.ObjectModel.Range range = new Cyledex.Documents.ObjectModel.Range(field.Start, field.End, false);

                    Cyledex.Documents.ObjectModel.Fields.FormField ff = kvp.Value;

                    Cyledex.Documents.ObjectModel.Run run = ff.FindAncestor<Cyledex.Documents.ObjectModel.Run>();

                    if (ff is Cyledex.Documents.ObjectModel.Fields.TextInput)
                        ((Cyledex.Documents.ObjectModel.Fields.TextInput)ff).SetText(field.GetResultRange().GetText());

                    List<Cyledex.Documents.ObjectModel.Element> els = range.GetElements();
                    for (i = 0; i < els.Count; i++)
                    {
                        if (els[i] is Cyledex.Documents.ObjectModel.BookmarkStart)
                        {
                            els[i].GetContainingList().Remove(els[i]);
                            // Each start is inserted at the run's current index, so several starts
                            // keep their order ahead of the run.
                            run.GetContainingList().Insert(run.GetContainingList().IndexOf(run), els[i]);
                        }
                        if (els[i] is Cyledex.Documents.ObjectModel.BookmarkEnd)
                        {
                            els[i].GetContainingList().Remove(els[i]);
                            // Each end goes directly after the run, so later ends land in front of
                            // earlier ones: ends E1 and E2 come out as run, E2, E1.
                            run.GetContainingList().Insert(run.GetContainingList().IndexOf(run) + 1, els[i]);
                        }
                    }

                    // Everything still in the range, including the field markers, is removed after
                    // the bookmarks have been moved out.
                    range.RemoveElements();
                }
            }
        }

        /// <summary>
        /// In a body part, a section is opened before any element whenever none is open. The type
        /// chain then picks the first matching handler, so specific composite types such as
        /// Paragraph and Table must stay above the OpenXmlCompositeElement catch-all. Leaf elements
        /// that match nothing are ignored.
        /// </summary>
        private void ConvertElement(OpenXmlElement e)
        {
            if (containerKind == ContainerKind.Body && currentSection == null)
                StartSection();

            if (e is DocumentFormat.OpenXml.Wordprocessing.BookmarkStart)
                ConvertBookmarkStart((DocumentFormat.OpenXml.Wordprocessing.BookmarkStart)e);
            else if (e is AlternateContent)
                ConvertAlternateContent((AlternateContent)e);
            else if (e is DocumentFormat.OpenXml.Wordprocessing.BookmarkEnd)
                ConvertBookmarkEnd((DocumentFormat.OpenXml.Wordprocessing.BookmarkEnd)e);
            else if (e is DocumentFormat.OpenXml.Wordprocessing.Break)
                ImportBreak((DocumentFormat.OpenXml.Wordprocessing.Break)e);
            else if (e is DocumentFormat.OpenXml.Wordprocessing.Deleted)
                ConvertDeleted((DocumentFormat.OpenXml.Wordprocessing.Deleted)e);
            else if (e is DocumentFormat.OpenXml.Wordprocessing.Drawing)
                ConvertDrawing((DocumentFormat.OpenXml.Wordprocessing.Drawing)e);
            else if (e is DocumentFormat.OpenXml.Vml.Shape)
                ConvertVmlShape((DocumentFormat.OpenXml.Vml.Shape)e);
            else if (e is DocumentFormat.OpenXml.Vml.Line)
                ConvertVmlLine((DocumentFormat.OpenXml.Vml.Line)e);
            else if (e is DocumentFormat.OpenXml.Vml.Rectangle)
                ConvertVmlRectangle((DocumentFormat.OpenXml.Vml.Rectangle)e);
            else if (e is DocumentFormat.OpenXml.Wordprocessing.Hyperlink)
                ImportHyperlink((DocumentFormat.OpenXml.Wordprocessing.Hyperlink)e);
            else if (e is DocumentFormat.OpenXml.Wordprocessing.SimpleField)
                ConvertSimpleField((DocumentFormat.OpenXml.Wordprocessing.SimpleField)e);
            else if (e is DocumentFormat.OpenXml.Wordprocessing.FieldChar)
                ConvertFieldChar((DocumentFormat.OpenXml.Wordprocessing.FieldChar)e);
            else if (e is DocumentFormat.OpenXml.Wordprocessing.FieldCode)
                ConvertFieldCode((DocumentFormat.OpenXml.Wordprocessing.FieldCode)e);
            else if (e is DocumentFormat.OpenXml.Wordprocessing.FormFieldData)
                ConvertFormFieldData((DocumentFormat.OpenXml.Wordprocessing.FormFieldData)e);
            else if (e is DocumentFormat.OpenXml.Wordprocessing.Paragraph)
                ConvertParagraph((DocumentFormat.OpenXml.Wordprocessing.Paragraph)e);
            else if (e is DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties)
                ApplyParagraphProperties((DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties)e);
            else if (e is DocumentFormat.OpenXml.Wordprocessing.Run)
                ImportRun((DocumentFormat.OpenXml.Wordprocessing.Run)e);
            else if (e is DocumentFormat.OpenXml.Wordprocessing.RunProperties)
                ApplyRunProperties((DocumentFormat.OpenXml.Wordprocessing.RunProperties)e);
            else if (e is DocumentFormat.OpenXml.Wordprocessing.SectionProperties)
                ApplySectionProperties((DocumentFormat.OpenXml.Wordprocessing.SectionProperties)e);
            else if (e is DocumentFormat.OpenXml.Wordprocessing.SymbolChar)
                ImportSymbolChar((DocumentFormat.OpenXml.Wordprocessing.SymbolChar)e);
            else if (e is DocumentFormat.OpenXml.Wordprocessing.Text)
                ImportText((DocumentFormat.OpenXml.Wordprocessing.Text)e);
            else if (e is DocumentFormat.OpenXml.Wordprocessing.Table)
                ImportTable((DocumentFormat.OpenXml.Wordprocessing.Table)e);
            else if (e is DocumentFormat.OpenXml.Wordprocessing.TableGrid)
                ImportTableGrid((DocumentFormat.OpenXml.Wordprocessing.TableGrid)e);
            else if (e is DocumentFormat.OpenXml.Wordprocessing.TableProperties)
                ApplyTableProperties((DocumentFormat.OpenXml.Wordprocessing.TableProperties)e);
            else if (e is DocumentFormat.OpenXml.Wordprocessing.TableRow)
                ImportTableRow((DocumentFormat.OpenXml.Wordprocessing.TableRow)e);
            else if (e is DocumentFormat.OpenXml.Wordprocessing.TableRowProperties)
                ApplyTableRowProperties((DocumentFormat.OpenXml.Wordprocessing.TableRowProperties)e);
            else if (e is DocumentFormat.OpenXml.Wordprocessing.TablePropertyExceptions)
                ApplyTableFormatOverrides((DocumentFormat.OpenXml.Wordprocessing.TablePropertyExceptions)e);
            else if (e is DocumentFormat.OpenXml.Wordprocessing.TableCell)
                ImportTableCell((DocumentFormat.OpenXml.Wordprocessing.TableCell)e);
            else if (e is DocumentFormat.OpenXml.Wordprocessing.TableCellProperties)
                ApplyTableCellProperties((DocumentFormat.OpenXml.Wordprocessing.TableCellProperties)e);
            else if (e is DocumentFormat.OpenXml.Wordprocessing.TabChar)
                ImportTab((DocumentFormat.OpenXml.Wordprocessing.TabChar)e);
            else if (e is OpenXmlCompositeElement)
                ConvertCompositeElement((OpenXmlCompositeElement)e);

            // A pending section closes only once the element returns to top level, never inside a
            // nested paragraph or table. The next top-level element then reopens a section through
            // StartSection, which adds a SectionBreak.
            if (containerKind == ContainerKind.Body && sectionPending && elementStack.Count == 0)
            {
                EndSection();
                sectionPending = false;
            }
        }

        /// <summary>
        /// A null element leaves the stacks unchanged, so the children go into the current
        /// collection. A non-composite element is pushed only onto the element stack, and its
        /// children still go into the enclosing collection. Pops mirror the pushes in reverse
        /// order.
        /// </summary>
        private void ConvertChildren(IEnumerable<OpenXmlElement> col, Element element)
        {
            if (element != null)
            {
                elementStack.Push(element);

                if(element is CompositeElement)
                    collectionStack.Push(((CompositeElement)element).Elements);
            }

            foreach (OpenXmlElement e in col)
                ConvertElement(e);

            if (element != null)
            {
                if(element is CompositeElement)
                    collectionStack.Pop();

                elementStack.Pop();
            }
        }

        private void AddElement(Element element)
        {
            collectionStack.Peek().Add(element);
        }

        /// <summary>
        /// The document's first section is added to the document directly. Each later one is
        /// represented by a SectionBreak that carries the new section and is placed in the current
        /// collection. Only body parts may hold sections.
        /// </summary>
        private void StartSection()
        {
            if (containerKind != ContainerKind.Body)
                throw new Exception(string.Format(@"Invalid part position '{0}' for s:Section", containerKind));

            currentSection = new Section();
            if (owner.document.Sections.Count == 0)
                owner.document.AddSection(currentSection);
            else
            {
                SectionBreak sectionBreak = new SectionBreak(currentSection);
                collectionStack.Peek().Add(sectionBreak);
            }
        }

        private void EndSection()
        {
            if (containerKind != ContainerKind.Body)
                throw new Exception(string.Format(@"Invalid part position '{0}' for s:Section", containerKind));

            // Clearing the current section makes the next body element open a new one.
            currentSection = null;
        }

        /// <summary>
        /// Only the first Choice branch is converted, and Fallback content is ignored. Its children
        /// go into the current parent; pushing that same parent again keeps the stacks balanced.
        /// When there is no Choice, nothing is added.
        /// </summary>
        private void ConvertAlternateContent(AlternateContent alternateContent)
        {
            AlternateContentChoice choice = (AlternateContentChoice)alternateContent.FirstOrDefault(x => x is AlternateContentChoice);
            if (choice != null)
                ConvertChildren(choice.ChildElements, elementStack.Count() > 0 ? elementStack.Peek() : null);
        }

        /// <summary>
        /// Adds nothing, so deleted revision content does not appear in the model.
        /// </summary>
        private void ConvertDeleted(DocumentFormat.OpenXml.Wordprocessing.Deleted deleted)
        {
        }

        /// <summary>
        /// A bookmark needs both a name and an id, and a missing one throws. The owner's string
        /// cache maps id to name, so it outlives this converter, and a repeated id throws. The
        /// _GoBack bookmark is skipped before it is registered, so its matching end is dropped too.
        /// </summary>
        private void ConvertBookmarkStart(DocumentFormat.OpenXml.Wordprocessing.BookmarkStart bookmarkStart)
        {
            if (bookmarkStart.Name == null || !bookmarkStart.Name.HasValue)
                throw new Exception(@"Section part: Bookmark without name found");

            if (bookmarkStart.Id == null || !bookmarkStart.Id.HasValue)
                throw new Exception(@"Section part: Bookmark without id found");

            string name = bookmarkStart.Name;
            string id = bookmarkStart.Id;

            if (name.Equals(@"_GoBack"))
                return;

            if (owner.stringCache.ContainsKey(id))
                throw new Exception(string.Format("Bookmark id='{0}' already exists", id));

            owner.stringCache.Add(id, name);

            Cyledex.Documents.ObjectModel.BookmarkStart bmkStart = new Cyledex.Documents.ObjectModel.BookmarkStart(name);
            collectionStack.Peek().Add(bmkStart);
        }

        /// <summary>
        /// An end whose id was never registered, such as the one for the skipped _GoBack bookmark,
        /// is ignored silently. The id stays in the cache afterwards, so a later start with the
        /// same id would throw.
        /// </summary>
        private void ConvertBookmarkEnd(DocumentFormat.OpenXml.Wordprocessing.BookmarkEnd bookmarkEnd)
        {
            if (bookmarkEnd.Id == null || !bookmarkEnd.Id.HasValue)
                throw new Exception(@"Word main part: BookmarkEnd witout id found");

            string id = bookmarkEnd.Id.Value;

            string name;
            if (!owner.stringCache.TryGetValue(id, out name))
                return;

            Cyledex.Documents.ObjectModel.BookmarkEnd referenceElement = new Cyledex.Documents.ObjectModel.BookmarkEnd(name);
            collectionStack.Peek().Add(referenceElement); 
        }

        /// <summary>
        /// Wrapper elements with no model counterpart are flattened: their children are converted
        /// into the current parent.
        /// </summary>
        private void ConvertCompositeElement(OpenXmlCompositeElement composite)
        {
            ConvertChildren(composite.ChildElements, elementStack.Count() > 0 ? elementStack.Peek() : null);
        }

        /// <summary>
        /// A paragraph marked with a deletion revision id is skipped along with all its content.
        /// Otherwise the new paragraph is added first and then becomes the target for its
        /// properties, runs and other children.
        /// </summary>
        private void ConvertParagraph(DocumentFormat.OpenXml.Wordprocessing.Paragraph paragraph)
        {
            if (paragraph.RsidParagraphDeletion != null)
                return;

            Cyledex.Documents.ObjectModel.Paragraph docParagraph = new Cyledex.Documents.ObjectModel.Paragraph();
            collectionStack.Peek().Add(docParagraph);

            ConvertChildren(paragraph.ChildElements, docParagraph);
        }
    }
}
