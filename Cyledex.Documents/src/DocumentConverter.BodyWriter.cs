/*
 * Writes one model story, either the main body or a header or footer, into an Open XML element
 * tree. Write sends the story's top-level elements through WriteElements. WriteElements pushes the
 * target container onto containerStack, and WriteElement hands each element to an Append method
 * chosen by its model type. When the story is an ObjectModel.Body, Write then ends the body with
 * the section properties built for the document's last section.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Paragraph = DocumentFormat.OpenXml.Wordprocessing.Paragraph;
using Run = DocumentFormat.OpenXml.Wordprocessing.Run;
using Table = DocumentFormat.OpenXml.Wordprocessing.Table;
using Text = DocumentFormat.OpenXml.Wordprocessing.Text;
using TableRow = DocumentFormat.OpenXml.Wordprocessing.TableRow;
using DocumentFormat.OpenXml;
using ObjectModel = Cyledex.Documents.ObjectModel;

// ReSharper disable once CheckNamespace
// ReSharper disable UseObjectOrCollectionInitializer
// ReSharper disable PartialTypeWithSinglePart
internal sealed partial class DocumentConverter
{
    private sealed partial class BodyWriter
    {
        /// <summary>
        /// Owning converter, through which Write reaches the model document's Sections and calls
        /// CreateSectionProperties.
        /// </summary>
        private readonly DocumentConverter converter;
        private readonly ObjectModel.Story story;
        private readonly OpenXmlPart part;
        private readonly OpenXmlCompositeElement parentElement;
        /// <summary>
        /// Open XML containers that are open for writing. WriteElements pushes one before its
        /// children and pops it after them, so the innermost container is always on top.
        /// </summary>
        private readonly Stack<OpenXmlCompositeElement> containerStack = new Stack<OpenXmlCompositeElement>();


        /// <summary>
        /// Keyed by the model paragraph object, so each model paragraph has at most one Open XML
        /// paragraph here.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<ObjectModel.Paragraph, Paragraph> paragraphMap = new System.Collections.Generic.Dictionary<ObjectModel.Paragraph, Paragraph>();

        /// <summary>
        /// Keyed by the model cell object, so each model cell has at most one Open XML cell here.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<ObjectModel.Tables.TableCell, TableCell> cellMap = new System.Collections.Generic.Dictionary<ObjectModel.Tables.TableCell, TableCell>();

        /// <summary>
        /// part is the package part the story is written into, and parent is the root element that
        /// receives the story's top-level elements.
        /// </summary>
        public BodyWriter(DocumentConverter converter, ObjectModel.Story story, OpenXmlPart part, OpenXmlCompositeElement parent)
        {
            this.converter = converter;
            this.story = story;
            this.part = part;
            parentElement = parent;
        }

        private static readonly Regex LineRegex = new Regex("[\t ]?", RegexOptions.Compiled | RegexOptions.Multiline);

        public void Write()
        {
            // The top-level elements are written with parentElement as the first container on the
            // stack.
            WriteElements(story.Elements, parentElement);

            // Only a Body story gets trailing section properties; any other story ends after its
            // elements.
            ObjectModel.Body body = story as ObjectModel.Body;
            if (body != null)
            {
                // A body's closing section properties describe the last section, so the last entry
                // of Sections is used, and an empty Sections list gives index -1 and throws. The
                // cast requires parentElement to be a Body whenever the story is a Body.
                SectionProperties sectionProps = converter.CreateSectionProperties(converter.document.Sections[converter.document.Sections.Count - 1]);
                ((Body)parentElement).Append(sectionProps);
            }
        }

        /// <summary>
        /// The type tests run in this order and the first match wins, so an element that is also a
        /// subtype of a later type goes to the earlier branch. An element that matches no branch
        /// produces no output.
        /// </summary>
        private void WriteElement(ObjectModel.Element node)
        {
            if (node is ObjectModel.BookmarkEnd)
            {
                AppendBookmarkEnd((ObjectModel.BookmarkEnd)node);
            }
            else if (node is ObjectModel.BookmarkStart)
            {
                AppendBookmarkStart((ObjectModel.BookmarkStart)node);
            }
            else if (node is ObjectModel.Fields.FieldCharacter)
            {
                AppendFieldCharacter((ObjectModel.Fields.FieldCharacter)node);
            }
            else if (node is ObjectModel.Fields.FieldInstructionText)
            {
                AppendFieldInstruction((ObjectModel.Fields.FieldInstructionText)node);
            }
            else if (node is ObjectModel.Fields.FormField)
            {
                AppendFormField((ObjectModel.Fields.FormField)node);
            }
            else if (node is ObjectModel.Paragraph)
            {
                AppendParagraph((ObjectModel.Paragraph)node);
            }
            else if (node is ObjectModel.Run)
            {
                AppendRun((ObjectModel.Run)node);
            }
            else if (node is ObjectModel.SectionBreak)
            {
                AppendSectionBreak((ObjectModel.SectionBreak)node);
            }
            else if (node is ObjectModel.Shapes.ShapeBase)
            {
                AppendShape((ObjectModel.Shapes.ShapeBase)node);
            }
            else if (node is ObjectModel.SpecialCharacter)
            {
                AppendSpecialCharacter((ObjectModel.SpecialCharacter)node);
            }
            else if (node is ObjectModel.Text)
            {
                AppendText((ObjectModel.Text)node);
            }
            else if (node is ObjectModel.Tables.Table)
            {
                AppendTable((ObjectModel.Tables.Table)node);
            }
            else if (node is ObjectModel.Tables.TableRow)
            {
                AppendTableRow((ObjectModel.Tables.TableRow)node);
            }
            else if (node is ObjectModel.Tables.TableCell)
            {
                AppendTableCell((ObjectModel.Tables.TableCell)node);
            }
        }

        /// <summary>
        /// A null container pushes nothing, so the children go into whatever container is already
        /// on top of the stack. Push and pop are paired, so the stack returns to its earlier depth
        /// once all children are written.
        /// </summary>
        private void WriteElements(IEnumerable<ObjectModel.Element> children, OpenXmlCompositeElement container)
        {
            if (container != null)
            {
                containerStack.Push(container);
            }

            foreach (ObjectModel.Element child in children)
            {
                WriteElement(child);
            }

            if (container != null)
            {
                containerStack.Pop();
            }
        }
    }
}
