/*
 * Converts WordprocessingML content into the document object model. ColorResolver turns theme
 * scheme colors into model colors, applying any color scheme mapping from the document settings,
 * and resolves theme fill and line styles by index. BodyConverter walks the children of a body,
 * header, footer or text box and passes each element to a handler chosen by its type. Two stacks
 * hold the current parent element and the collection that new elements go into, so handlers always
 * add to the innermost open container. In body content, sections open lazily and close when
 * pending at top level. After the walk, form fields recorded in formFields have their bookmarks
 * and field content rearranged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Fields;
using Cyledex.Documents.ObjectModel.Shapes;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using A = DocumentFormat.OpenXml.Drawing;
using V = DocumentFormat.OpenXml.Vml;
using W = DocumentFormat.OpenXml.Wordprocessing;

internal sealed partial class DocumentImporter
{
    private sealed partial class ColorResolver
    {
        /// <summary>
        /// Builds schemeColors from the theme's color scheme. Background1/Background2 default to
        /// Light1/Light2 and Text1/Text2 to Dark1/Dark2. If the settings part carries a color
        /// scheme mapping, each attribute it sets overrides one entry. For example, a mapping with
        /// Background1 set to Dark1 makes Background1 resolve to Dark1Color. Each missing settings
        /// part, settings element or mapping returns early and leaves the defaults in place.
        /// </summary>
        private void BuildColorMap()
        {
            schemeColors = new Dictionary<A.SchemeColorValues, A.Color2Type>();
            A.ColorScheme colorScheme = owner.themePart.Theme.ThemeElements.ColorScheme;
            schemeColors.Add(A.SchemeColorValues.Accent1, colorScheme.Accent1Color);
            schemeColors.Add(A.SchemeColorValues.Accent2, colorScheme.Accent2Color);
            schemeColors.Add(A.SchemeColorValues.Accent3, colorScheme.Accent3Color);
            schemeColors.Add(A.SchemeColorValues.Accent4, colorScheme.Accent4Color);
            schemeColors.Add(A.SchemeColorValues.Accent5, colorScheme.Accent5Color);
            schemeColors.Add(A.SchemeColorValues.Accent6, colorScheme.Accent6Color);
            schemeColors.Add(A.SchemeColorValues.Background1, colorScheme.Light1Color);
            schemeColors.Add(A.SchemeColorValues.Background2, colorScheme.Light2Color);
            schemeColors.Add(A.SchemeColorValues.Dark1, colorScheme.Dark1Color);
            schemeColors.Add(A.SchemeColorValues.Dark2, colorScheme.Dark2Color);
            schemeColors.Add(A.SchemeColorValues.FollowedHyperlink, colorScheme.FollowedHyperlinkColor);
            schemeColors.Add(A.SchemeColorValues.Hyperlink, colorScheme.Hyperlink);
            schemeColors.Add(A.SchemeColorValues.Light1, colorScheme.Light1Color);
            schemeColors.Add(A.SchemeColorValues.Light2, colorScheme.Light2Color);
            schemeColors.Add(A.SchemeColorValues.Text1, colorScheme.Dark1Color);
            schemeColors.Add(A.SchemeColorValues.Text2, colorScheme.Dark2Color);

            if (owner.MainPart.DocumentSettingsPart == null)
                return;

            W.Settings settings = owner.MainPart.DocumentSettingsPart.Settings;
            if (settings == null)
                return;

            W.ColorSchemeMapping mapping = settings.GetFirstChild<W.ColorSchemeMapping>();
            if (mapping == null)
                return;

            // Translates the settings mapping's index values into theme colors. Background and
            // text slots have no index values of their own, so they are absent here.
            Dictionary<W.ColorSchemeIndexValues, A.Color2Type> indexColors = new Dictionary<W.ColorSchemeIndexValues, A.Color2Type>();
            indexColors.Add(W.ColorSchemeIndexValues.Accent1, colorScheme.Accent1Color);
            indexColors.Add(W.ColorSchemeIndexValues.Accent2, colorScheme.Accent2Color);
            indexColors.Add(W.ColorSchemeIndexValues.Accent3, colorScheme.Accent3Color);
            indexColors.Add(W.ColorSchemeIndexValues.Accent4, colorScheme.Accent4Color);
            indexColors.Add(W.ColorSchemeIndexValues.Accent5, colorScheme.Accent5Color);
            indexColors.Add(W.ColorSchemeIndexValues.Accent6, colorScheme.Accent6Color);
            indexColors.Add(W.ColorSchemeIndexValues.Dark1, colorScheme.Dark1Color);
            indexColors.Add(W.ColorSchemeIndexValues.Dark2, colorScheme.Dark2Color);
            indexColors.Add(W.ColorSchemeIndexValues.FollowedHyperlink, colorScheme.FollowedHyperlinkColor);
            indexColors.Add(W.ColorSchemeIndexValues.Hyperlink, colorScheme.Hyperlink);
            indexColors.Add(W.ColorSchemeIndexValues.Light1, colorScheme.Light1Color);
            indexColors.Add(W.ColorSchemeIndexValues.Light2, colorScheme.Light2Color);

            // Only attributes that are present and hold a value override a default, so a partial
            // mapping changes just those slots.
            if (mapping.Accent1 != null && mapping.Accent1.HasValue)
                schemeColors[A.SchemeColorValues.Accent1] = indexColors[mapping.Accent1.Value];
            if (mapping.Accent2 != null && mapping.Accent2.HasValue)
                schemeColors[A.SchemeColorValues.Accent2] = indexColors[mapping.Accent2.Value];
            if (mapping.Accent3 != null && mapping.Accent3.HasValue)
                schemeColors[A.SchemeColorValues.Accent3] = indexColors[mapping.Accent3.Value];
            if (mapping.Accent4 != null && mapping.Accent4.HasValue)
                schemeColors[A.SchemeColorValues.Accent4] = indexColors[mapping.Accent4.Value];
            if (mapping.Accent5 != null && mapping.Accent5.HasValue)
                schemeColors[A.SchemeColorValues.Accent5] = indexColors[mapping.Accent5.Value];
            if (mapping.Accent6 != null && mapping.Accent6.HasValue)
                schemeColors[A.SchemeColorValues.Accent6] = indexColors[mapping.Accent6.Value];
            if (mapping.Background1 != null && mapping.Background1.HasValue)
                schemeColors[A.SchemeColorValues.Background1] = indexColors[mapping.Background1.Value];
            if (mapping.Background2 != null && mapping.Background2.HasValue)
                schemeColors[A.SchemeColorValues.Background2] = indexColors[mapping.Background2.Value];
            if (mapping.FollowedHyperlink != null && mapping.FollowedHyperlink.HasValue)
                schemeColors[A.SchemeColorValues.FollowedHyperlink] = indexColors[mapping.FollowedHyperlink.Value];
            if (mapping.Hyperlink != null && mapping.Hyperlink.HasValue)
                schemeColors[A.SchemeColorValues.Hyperlink] = indexColors[mapping.Hyperlink.Value];
            if (mapping.Text1 != null && mapping.Text1.HasValue)
                schemeColors[A.SchemeColorValues.Text1] = indexColors[mapping.Text1.Value];
            if (mapping.Text2 != null && mapping.Text2.HasValue)
                schemeColors[A.SchemeColorValues.Text2] = indexColors[mapping.Text2.Value];
        }

        /// <summary>
        /// Resolves a scheme color reference to a model color. PhColor takes the color from the
        /// supplied element itself rather than from the theme.
        /// </summary>
        public Color GetColor(A.SchemeColorValues schemeColor, OpenXmlElement element)
        {
            // With PhColor and no element there is nothing to read, so the result is Color.Empty.
            if (schemeColor == A.SchemeColorValues.PhColor)
            {
                if (element == null)
                    return Color.Empty;
                return owner.shapeConverter.ReadColor(element, null);
            }

            // Without a theme color scheme, BuildColorMap cannot run, so any scheme color yields
            // Color.Empty.
            if (owner.themePart?.Theme?.ThemeElements?.ColorScheme == null)
                return Color.Empty;

            // The map is built lazily on first use and then reused for later calls.
            if (schemeColors == null)
                BuildColorMap();

            // Only the sixteen keys added in BuildColorMap are present. Any other enum value makes
            // the dictionary indexer throw KeyNotFoundException.
            A.Color2Type color = schemeColors[schemeColor];
            return owner.ReadColor2(color);
        }

        /// <summary>
        /// Returns the brush for a zero-based index into the theme's fill style list, or null when
        /// there is no list or the index is out of range. With three fill styles, indexes 0 to 2
        /// resolve and 3 returns null.
        /// </summary>
        public Brush GetFill(int index, OpenXmlElement element)
        {
            if (fillStyles == null)
                return null;

            if (index < 0 || index > fillStyles.ChildElements.Count - 1)
                return null;

            OpenXmlElement fill = fillStyles.ChildElements[index];
            bool ignored;
            // The out flag from ReadBrush is not needed here and is discarded.
            return owner.shapeConverter.ReadBrush(fill, element, out ignored);
        }

        /// <summary>
        /// Applies the theme line style at a zero-based index to shapeOutline. It does nothing when
        /// the list is absent or the index is out of range.
        /// </summary>
        public void ApplyOutline(int index, OpenXmlElement element, ShapeOutline shapeOutline)
        {
            if (lineStyles == null)
                return;

            if (index < 0 || index > lineStyles.ChildElements.Count - 1)
                return;

            // The cast requires every child of the line style list to be an A.Outline, and it
            // throws InvalidCastException otherwise.
            A.Outline outline = (A.Outline)lineStyles.ChildElements[index];
            owner.shapeConverter.ApplyOutline(outline, element, shapeOutline);
        }
    }

    internal sealed partial class BodyConverter
    {
        private DocumentImporter owner;
        /// <summary>
        /// The part whose content is walked. ProcessContent uses its type to choose the story kind
        /// and the root elements.
        /// </summary>
        private OpenXmlPart CurrentPart;
        /// <summary>
        /// Set by ProcessContent. Section handling runs only for StoryKind.Body.
        /// </summary>
        private StoryKind storyKind;
        /// <summary>
        /// The currently open section of the main body, or null between sections.
        /// </summary>
        private Section section;
        /// <summary>
        /// The model elements currently being filled, innermost on top. When it is empty, the walk
        /// is at the story's top level.
        /// </summary>
        private Stack<Element> elementStack = new Stack<Element>();
        /// <summary>
        /// Target collections for new elements. Every Add goes to the collection on top.
        /// </summary>
        private Stack<ElementCollection> collectionStack = new Stack<ElementCollection>();
        private Stack<PendingBlock> pendingStack = new Stack<PendingBlock>();
        /// <summary>
        /// When set, the current section is closed as soon as the walk returns to top level.
        /// </summary>
        private bool sectionPending;
        /// <summary>
        /// Maps each form field's start marker to its model form field. It stays null unless
        /// populated, in which case ResolveFormFields does nothing.
        /// </summary>
        private Dictionary<FieldStart, FormField> formFields;
        
        /// <summary>
        /// A null collection leaves collectionStack empty. Any handler that calls Peek before a
        /// composite parent is pushed then throws InvalidOperationException.
        /// </summary>
        public BodyConverter(DocumentImporter documentImporter, OpenXmlPart containingPart, ElementCollection collection)
        {
            owner = documentImporter;
            CurrentPart = containingPart;
            if (collection != null)
                collectionStack.Push(collection);
        }

        /// <summary>
        /// Walks one story and then resolves form fields. Resolution comes last because fields must
        /// be complete, with both start and end, before their content can be moved.
        /// </summary>
        public void ProcessContent(OpenXmlCompositeElement textBoxContent)
        {
            IEnumerable<OpenXmlElement> children;
            // Text box content takes priority over the part type, so a text box inside the main
            // document part is still treated as a text box story.
            if (textBoxContent != null)
            {
                storyKind = StoryKind.TextBox;
                children = textBoxContent.ChildElements;
            }
            else
                if (CurrentPart is MainDocumentPart)
                {
                    storyKind = StoryKind.Body;
                    children = ((MainDocumentPart)CurrentPart).Document.Body.ChildElements;
                }
                else if (CurrentPart is HeaderPart)
                {
                    storyKind = StoryKind.HeaderFooter;
                    children = ((HeaderPart)CurrentPart).Header.ChildElements;
                }
                else if (CurrentPart is FooterPart)
                {
                    storyKind = StoryKind.HeaderFooter;
                    children = ((FooterPart)CurrentPart).Footer.ChildElements;
                }
                else
                {
                    throw new Exception(string.Format("Error importing OpenXML. Unsupported part {0}.", CurrentPart.GetType()));
                }

            ProcessChildren(children, null);
            ResolveFormFields();
        }

        /// <summary>
        /// For each recorded form field, it moves bookmarks that the field's content cache reports
        /// out of the field range. Starts go immediately before the run holding the form field and
        /// ends immediately after it. The cache then performs its move.
        /// </summary>
        private void ResolveFormFields()
        {
            if (formFields != null)
            {

                foreach (KeyValuePair<FieldStart, FormField> pair in formFields)
                {
                    Field field = pair.Key.Field;
                    bool disposeMover = false;
                    ContentCache mover = new ContentCache(field.Start, field.End, disposeMover);
                    FormField ff = pair.Value;
                    
                    Run formFieldRun = ff.FindAncestor<Run>();

                    // A text input keeps the field's current result text, or an empty string when
                    // the field has no result range.
                    if (ff is TextInput)
                        ((TextInput) ff).SetCustomTag(field.GetResultRange() != null ? field.GetResultRange().GetText() : string.Empty);
                    
                    var res = mover.ToMoveOut();
                    for (int i = 0; i < res.Count; i++)
                    {
                        if (res[i] is BookmarkStart)
                        {
                            // Each bookmark is removed first so that IndexOf on formFieldRun
                            // reflects the list without it. Inserting at that index puts a start
                            // just before the run, and inserting at index + 1 puts an end just
                            // after it.
                            res[i].GetContainingList().Remove(res[i]);
                            formFieldRun.GetContainingList().Insert(formFieldRun.GetContainingList().IndexOf(formFieldRun), res[i]);
                        }

                        if (res[i] is BookmarkEnd)
                        {
                            res[i].GetContainingList().Remove(res[i]);
                            formFieldRun.GetContainingList().Insert(formFieldRun.GetContainingList().IndexOf(formFieldRun) + 1, res[i]);
                        }
                    }

                    mover.Move();
                }
            }
        }

        /// <summary>
        /// Dispatches one OpenXML element to its handler. Order matters because the checks form a
        /// single if/else chain and the OpenXmlCompositeElement fallback matches any container.
        /// Specific types such as Paragraph or Table must be tested before it. Unmatched leaf
        /// elements produce nothing.
        /// </summary>
        private void ProcessElement(OpenXmlElement el)
        {
            // In the body, the first element after a section closes opens a new section, so no
            // body content is converted outside one.
            if (this.storyKind == StoryKind.Body && section == null)
            {
                BeginSection();
            }
            if (el is W.BookmarkStart)
            {
                ProcessBookmarkStart((W.BookmarkStart)el);
            }
            else if (el is W.DocPartGallery)
            {
                ProcessDocPartGallery((W.DocPartGallery)el);
            }

            else if (el is AlternateContent)
            {
                ProcessAlternateContent((AlternateContent)el);
            }

            else if (el is W.BookmarkEnd)
            {
                ProcessBookmarkEnd((W.BookmarkEnd)el);
            }
            else if (el is W.Break)
            {
                ConvertBreak((W.Break)el);
            }
            else if (el is W.Deleted)
            {
                ProcessDeleted((W.Deleted)el);
            }
            else if (el is W.Drawing)
            {
                WriteDrawing((W.Drawing)el);
            }
            else if (el is V.Shapetype)
            {
                RegisterShapeType((V.Shapetype)el);
            }
            else if (el is V.Shape)
            {
                WriteVmlShape((V.Shape)el);
            }
            else if (el is V.Line)
            {
                WriteVmlLine((V.Line)el);
            }
            else if (el is V.Rectangle)
            {
                WriteVmlRectangle((V.Rectangle)el);
            }
            else if (el is V.RoundRectangle)
            {
                WriteVmlRoundRectangle((V.RoundRectangle)el);
            }
            else if (el is W.Hyperlink)
            {
                WriteHyperlinkField((W.Hyperlink)el);
            }
            else if (el is W.SimpleField)
            {
                WriteSimpleField((W.SimpleField)el);
            }
            else if (el is W.FieldChar)
            {
                WriteFieldChar((W.FieldChar)el);
            }
            else if (el is W.FieldCode)
            {
                WriteFieldCode((W.FieldCode)el);
            }
            else if (el is W.FormFieldData)
            {
                ApplyFormFieldData((W.FormFieldData)el); 
            }
            else if (el is W.Paragraph)
            {
                ProcessParagraph((W.Paragraph)el);
            }
            else if (el is W.ParagraphProperties)
            {
                ApplyParagraphProperties((W.ParagraphProperties)el);
            }
            else if (el is W.PositionalTab)
            {
                ConvertPositionalTab((W.PositionalTab)el);
            }
            else if( el is W.Run)
            {
                ConvertRun((W.Run)el);
            }
            else if (el is W.RunProperties)
            {
                ApplyRunProperties((W.RunProperties)el);
            }
            else if (el is W.SectionProperties)
            {
                ApplySectionProperties((W.SectionProperties)el);
            }
            else if (el is W.SymbolChar)
            {
                ConvertSymbolChar((W.SymbolChar)el);
            }
            else if (el is W.Text)
            {
                ConvertText((W.Text)el);
            }
            else if (el is W.Table)
            {
                ConvertTable((W.Table)el);
            }
            else if (el is W.TableGrid)
            {
                ConvertTableGrid((W.TableGrid)el);
            }
            else if (el is W.TableProperties)
            {
                ApplyTableProperties((W.TableProperties)el);
            }
            else if (el is W.TableRow)
            {
                ConvertTableRow((W.TableRow)el);
            }
            else if (el is W.TableRowProperties)
            {
                ApplyRowProperties((W.TableRowProperties)el);
            }
            else if (el is W.TablePropertyExceptions)
                ApplyRowTableExceptions((W.TablePropertyExceptions) el);
            else if (el is W.TableCell)
            {
                ConvertTableCell((W.TableCell)el);
            }
            else if (el is W.TableCellProperties)
            {
                ApplyCellProperties((W.TableCellProperties)el);
            }
            else if (el is W.TabChar)
            {
                ConvertTabChar((W.TabChar)el);
            }
            else if (el is OpenXmlCompositeElement)
            {
                // Containers with no dedicated handler are flattened: their children are processed
                // into the current parent.
                ProcessCompositeElement((OpenXmlCompositeElement)el);
            }

            // The section closes only at top level (elementStack empty). For example, section
            // properties inside a paragraph can set sectionPending while the paragraph is on the
            // stack. The section then ends after the whole paragraph has been processed.
            if (this.storyKind == StoryKind.Body && sectionPending && elementStack.Count == 0)
            {
                EndSection();
                sectionPending = false;
            }
        }
        
        /// <summary>
        /// When a parent is given, it is pushed for the duration of the loop. Only a
        /// CompositeElement parent also pushes its Elements collection. A non-composite parent
        /// leaves new elements going into the enclosing collection. Pops run in reverse order of
        /// the pushes.
        /// </summary>
        private void ProcessChildren(IEnumerable<OpenXmlElement> children, Element parent)
        {
            if (parent != null)
            {
                elementStack.Push(parent);
                if (parent is CompositeElement)
                    collectionStack.Push(((CompositeElement)parent).Elements);
            }

            foreach (OpenXmlElement child in children)
                ProcessElement(child);

            if (parent != null)
            {
                if (parent is CompositeElement)
                    collectionStack.Pop();

                elementStack.Pop();
            }
        }
        private void AddElement(Element el)
        {
            collectionStack.Peek().Add(el);
        }
        /// <summary>
        /// Opens a new body section. The first one becomes the document's InitialSection. Each
        /// later one is announced by a SectionBreak added to the current collection at the point
        /// where it begins.
        /// </summary>
        private void BeginSection()
        {
            if (storyKind != StoryKind.Body)
                throw new Exception(string.Format("Internal Error. Cannot create main section for part type '{0}'", storyKind));

            section = new Section();
            if (owner.document.InitialSection == null)
            {
                owner.document.InitialSection = section; 
            }
            else
            {
                var sectionBreak = new SectionBreak(section);
                collectionStack.Peek().Add(sectionBreak);
            }
               
        }
        /// <summary>
        /// Clearing section makes the next body element call BeginSection again.
        /// </summary>
        private void EndSection()
        {
            if (storyKind != StoryKind.Body)
                throw new Exception(string.Format("Internal Error. Cannot create main section for part type '{0}'", storyKind));

            section = null;
        }

        /// <summary>
        /// Sets ContainsTocElements only for the exact gallery value shown. Any other value, or a
        /// missing one, leaves the flag unchanged.
        /// </summary>
        private void ProcessDocPartGallery(W.DocPartGallery element)
        {
            if (element.Val == null || element.Val.Value == null) return;

            if (element.Val.Value == "Table of Contents")
            {
                owner.document.ContainsTocElements = true;
            }
        }

        /// <summary>
        /// Only the first Choice branch is converted, and Fallback content is ignored. Its children
        /// attach to the current parent rather than to a new one.
        /// </summary>
        private void ProcessAlternateContent(AlternateContent element)
        {
            AlternateContentChoice choice = (AlternateContentChoice)element.FirstOrDefault(c => c is AlternateContentChoice);
            if (choice != null)
            {
                ProcessChildren(choice.ChildElements, elementStack.Count > 0 ? elementStack.Peek() : null);
            }
        }

        /// <summary>
        /// Content marked as deleted produces no model elements.
        /// </summary>
        private void ProcessDeleted(W.Deleted el)
        {
        }
        /// <summary>
        /// Registers a bookmark start under its id and adds it to the current collection. A missing
        /// name or id throws.
        /// </summary>
        private void ProcessBookmarkStart(W.BookmarkStart element)
        {
            if (element.Name == null || !element.Name.HasValue)
                throw new Exception("Error importing OpenXml. Bookmark name is not specified.");
            
            if (element.Id == null || !element.Id.HasValue)
                throw new Exception("Error importing OpenXml. Bookmark Id is not specified.");

            String name = element.Name;
            String longId = element.Id;

            // Bookmarks with this name are skipped entirely. Because their id is never recorded,
            // ProcessBookmarkEnd also drops the matching end. For example, a start and end sharing
            // id 0 both vanish.
            if (name.Equals("_GoBack"))
                return;

            // A repeated name keeps the first bookmark and silently ignores later ones, along with
            // their ends, since their ids are not recorded either.
            if (owner.bookmarksByName.ContainsKey(name))
                return;

            // The same id with a new name is treated as an error, because ends are matched to
            // names through this id.
            if (owner.linkedStyleIds.ContainsKey(longId))
            {
                throw new Exception(string.Format("Error importing OpenXml. Duplicate bookmark id='{0}' found.", longId));
            }

            owner.linkedStyleIds.Add(longId, name);
            BookmarkStart bookmark = new BookmarkStart(name);
            owner.bookmarksByName.Add(name, bookmark);

            collectionStack.Peek().Add(bookmark);
        }
        /// <summary>
        /// Adds a bookmark end only when its id was recorded by an earlier start. Ends without a
        /// known start are ignored, and a missing id throws.
        /// </summary>
        private void ProcessBookmarkEnd(W.BookmarkEnd element)
        {
            if (element.Id == null || !element.Id.HasValue)
                throw new Exception("Error importing OpenXml. Bookmark Id is not specified.");

            var longId = element.Id.HasValue ? element.Id.Value : null;

            string name;
            if (!owner.linkedStyleIds.TryGetValue(longId, out name))
                return;
       
            BookmarkEnd bookmark = new BookmarkEnd(name);
            collectionStack.Peek().Add(bookmark);
        }
        /// <summary>
        /// Passes the current top parent back into ProcessChildren, which pushes it again and pops
        /// it afterwards. The children therefore land in the same container, and elementStack stays
        /// non-empty during them. At top level the parent is null and nothing is pushed.
        /// </summary>
        private void ProcessCompositeElement(OpenXmlCompositeElement el)
        {
            ProcessChildren(el.ChildElements, elementStack.Count > 0 ? elementStack.Peek() : null);
        }
        
        /// <summary>
        /// The paragraph is added to the current collection before its children are walked, which
        /// keeps it in document order ahead of later siblings. ProcessChildren then pushes it as
        /// parent, so its content goes into its own Elements when it derives from CompositeElement.
        /// </summary>
        private void ProcessParagraph(W.Paragraph el)
        {
            Paragraph paragraph = new Paragraph();

            collectionStack.Peek().Add(paragraph);

            ProcessChildren(el.ChildElements, paragraph);
        }
    }
}
