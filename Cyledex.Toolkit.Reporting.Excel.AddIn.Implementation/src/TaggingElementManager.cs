/*
 * Keeps the template's element tree in step with markers in the Excel workbook. Each tagging
 * element is tied to a hidden sheet-scoped named range or to a picture shape. That link is stored
 * on the element as a worksheet identifier (kept in a worksheet custom property) plus either a
 * range-name fragment or a shape ID. Insertion finds the parent and the enclosed children from
 * named ranges that overlap the target range, places the element among its siblings in sheet
 * order, re-parents the children, and then creates the range or shape. Lookups resolve those
 * stored values back to sheets, names and shapes by scanning the workbook, and removal, cleanup
 * and selection all build on them.
 */
#nullable disable

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Colors = Cyledex.Toolkit.Documents.Colors;
using Cyledex.Toolkit.Reporting.Excel.Model;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn;
using Cyledex.Toolkit.Reporting.Office.Execution;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using Shape = Microsoft.Office.Interop.Excel.Shape;

namespace Cyledex.Toolkit.Reporting.Excel.AddIn
{
    /// <summary>
    /// The only state is the template controller, so every call reads the current workbook and
    /// template through it and sees them as they are at that moment.
    /// </summary>
    internal class TaggingElementManager
    {
        /// <summary>
        /// Adds a tagging element to the template at the location of the given range.
        /// </summary>
        /// <param name="elementType">The type of element to be inserted.</param>
        /// <param name="targetRange">The location where the new element will be added.</param>
        /// <param name="element">The added element.</param>
        public bool AddTaggingElement(ElementType elementType, Microsoft.Office.Interop.Excel.Range targetRange, out Element element)
        {
            // Areas is 1-based and counts the separate blocks of a selection: "A1:A2,C1" has two
            // areas and is rejected before anything changes.
            if (targetRange.Areas.Count != 1)
            {
                throw new Exception(string.Format("Element range contains {0} areas. The location of an element can", targetRange.Areas.Count)
                                    + " only be a range with a single area.");
            }

            // Indexing at 1 takes the first and, after the check above, the only area.
            var targetWorksheet = targetRange.Areas[1].Worksheet;

            // Any false result throws. The multi-area case has already been
            // rejected above.
            if (!TryGetElementInsertionPositionInElementStructure(elementType, targetRange, out var parentElement, out var childElements))
            {
                throw new Exception("Cannot insert an element at this location because the inserted element would overlap with another element, or the parent element is not a composite element, or the target range is a multi-area range.");
            }
            // A null parent here means the element becomes a top-level element of the active
            // sheet's story, as handled inside CreateAndAddTaggingElement.
            element = CreateAndAddTaggingElement(elementType, targetWorksheet, targetRange, (CompositeElement) parentElement, childElements);
            // Runs only after the element already has its named range or shape, because the
            // post-insert step looks that marker up.
            OnTaggingElementAdded(element);
            return true;
        }

        private void OnTaggingElementAdded(Element element)
        {
            // Only VarElement gets initial cell text; other element types leave the cells
            // untouched.
            if (element is VarElement)
            {
                if (!TryGetElementNamedRange(element, out Microsoft.Office.Interop.Excel.Range elementNamedRange))
                {
                    throw new Exception("VarElement doesn't have a corresponding name range.");
                }

                // Writes "(X)" into every cell of the named range so the new variable shows in the
                // sheet.
                elementNamedRange.Value = "(X)";
            }
        }

        private Element CreateAndAddTaggingElement(ElementType elementType, Worksheet worksheet, Microsoft.Office.Interop.Excel.Range targetRange,
            CompositeElement parentElement, ReadOnlyCollection<Element> childElements)
        {
            // The "n" format yields 32 hex digits without hyphens, which keeps the id valid inside
            // the named range name built by GetElementRangeName.
            var newElementId = Guid.NewGuid().ToString("n");
            var elementToInsert = Element.Create(elementType, newElementId);
            ElementCollection parentElementCollection;

            if (parentElement != null)
            {
                parentElementCollection = parentElement.Elements;
            }
            else
            {
                // This also creates the sheet's identifier property and story if they are missing.
                parentElementCollection = GetOrCreateStoryForWorksheet((Worksheet)TemplateController.ExcelWorkbook.ActiveSheet).Elements;
            }
            // The position is computed before the insert, so the new element is never compared
            // with itself.
            var newElementPositionInOwnerCollection = CreateAndPositionNewElement_GetPositionInOwnerCollection(parentElementCollection, worksheet, targetRange);
            parentElementCollection.Insert(newElementPositionInOwnerCollection, elementToInsert);

            // Children are non-empty only when the new element wraps existing elements, and only a
            // composite can hold them.
            if (childElements != null && childElements.Count > 0)
            {
                if (!(elementToInsert is CompositeElement newCompositeElement))
                {
                    throw new Exception("A CompositeElement was expected.");
                }

                // Each child is detached from its current owner first, so it ends up owned only by
                // the new composite.
                foreach (var childElement in childElements)
                {
                    childElement.OwnerCollection.Remove(childElement);
                }

                // Children are appended in reading order, by top row and then left column: ranges
                // starting at B5, A5 and C2 end up as C2, A5, B5.
                var sortedChildElements = childElements.OrderBy(e => GetElementNamedRange(e).Row).ThenBy(e => GetElementNamedRange(e).Column);
                foreach (var childElement in sortedChildElements)
                {
                    newCompositeElement.Elements.Add(childElement);
                }
            }

            // Whether the element is shape-based decides the marker type: a picture shape or a
            // named range.
            if (TaggingElementShape.IsShapeBasedTaggingElement(elementToInsert))
            {
                CreateAndPositionNewElement_CreateAndAssociateShapeWithElement(elementToInsert, worksheet, targetRange);
            }
            else
            {
                CreateAndPositionNewElement_CreateElementNamedRange(elementToInsert, worksheet, targetRange);
            }

            return elementToInsert;
        }

        private void CreateAndPositionNewElement_CreateAndAssociateShapeWithElement(Element element, Worksheet worksheet,
            Microsoft.Office.Interop.Excel.Range targetRange)
        {
            // Only ImageElement and BarcodeElement have shape builders; any other shape-based type
            // throws here, after the element is already in the tree.
            Shape elementShape = element switch
            {
                ImageElement imageElement => CreateAndPositionNewElement_CreateImageElementShape(imageElement, targetRange),
                BarcodeElement barcodeElement => CreateAndPositionNewElement_CreateBarcodeElementShape(barcodeElement, targetRange),
                _ => throw new Exception($"Element of type '{element.GetType()}' is not represented by a shape.")
            };

            // Records the sheet identifier and shape ID on the element so later lookups can find
            // the shape.
            AssociateElementWithShape(element, elementShape);
        }

        private Shape CreateAndPositionNewElement_CreateImageElementShape(ImageElement imageElement, Microsoft.Office.Interop.Excel.Range targetRange)
        {
            // The picture goes onto the active sheet, with the target range's position and size in
            // points.
            var worksheet = (Worksheet)TemplateController.ExcelWorkbook.ActiveSheet;
            float pictureLeft = (float)targetRange.Left;
            float pictureTop = (float)targetRange.Top;
            float pictureWidth = (float)targetRange.Width;
            float pictureHeight = (float)targetRange.Height;

            // The embedded resource stream is written to a temp file because Shapes.AddPicture
            // takes a file name, not a stream.
            var resImage = UtilityMethods.GetResourceImage("DummyImage_128.png");
            // GetTempFileName creates an empty file, and OpenWrite writes into it; the using block
            // closes the file before Excel reads it.
            string tempFile = Path.GetTempFileName();
            using (FileStream tempImageFile = File.OpenWrite(tempFile))
            {
                resImage.CopyTo(tempImageFile);
            }

            // LinkToFile msoFalse and SaveWithDocument msoCTrue embed the picture in the workbook,
            // which is why the temp file can be deleted straight after.
            var picture = worksheet.Shapes.AddPicture(tempFile, MsoTriState.msoFalse, MsoTriState.msoCTrue, pictureLeft, pictureTop, pictureWidth, pictureHeight);
            File.Delete(tempFile);

            return picture;
        }

        private Shape CreateAndPositionNewElement_CreateBarcodeElementShape(BarcodeElement barcodeElement, Microsoft.Office.Interop.Excel.Range targetRange)
        {
            var worksheet = (Worksheet)TemplateController.ExcelWorkbook.ActiveSheet;
            float pictureLeft = (float)targetRange.Left;
            float pictureTop = (float)targetRange.Top;
            float pictureWidth = (float)targetRange.Width;
            float pictureHeight = (float)targetRange.Height;

            var sampleBarcodePayload = BarcodeImageGenerator.GenerateSampleBarcodePayload(barcodeElement.Symbology);
            var svgImage = BarcodeImageGenerator.GenerateBarcodeSvgImage(barcodeElement.Symbology, sampleBarcodePayload, Colors.Black, out var hasPreferredAspectRatio, out var preferredAspectRatio);
            // Width over height of the target range: a range 100 by 50 points gives 2.0.
            var elementImageAspectRatio = (double)pictureWidth / pictureHeight;
            // When the generator reports a preferred ratio, the height is kept and the width
            // recomputed. Height 50 with ratio 3 gives width 150, and the (long) cast drops
            // fractions, so 40 × 1.333 gives 53.
            if (hasPreferredAspectRatio && preferredAspectRatio != elementImageAspectRatio)
            {
                pictureWidth = (long)(pictureHeight * preferredAspectRatio);
            }

            var tempFile = Path.GetTempFileName();
            // The .svg extension lets Excel recognise the file format when it adds the picture.
            tempFile = Path.ChangeExtension(tempFile, "svg");
            File.WriteAllText(tempFile, svgImage);

            var picture = worksheet.Shapes.AddPicture(tempFile, MsoTriState.msoFalse, MsoTriState.msoCTrue, pictureLeft, pictureTop, pictureWidth, pictureHeight);
            File.Delete(tempFile);

            // Locking the ratio keeps later resizing in Excel from distorting the barcode
            // proportions.
            if (hasPreferredAspectRatio)
            {
                picture.LockAspectRatio = MsoTriState.msoCTrue;
            }

            return picture;
        }

        /// <summary>
        /// Builds the same barcode picture as above, but on an explicit sheet with explicit bounds,
        /// and also records the element-to-shape association; UpdateBarcodeElementShape uses it to
        /// rebuild a shape.
        /// </summary>
        private Shape CreateAndAssociateBarcodeElementShape(BarcodeElement barcodeElement, Worksheet worksheet, float pictureLeft, float pictureTop, float pictureWidth, float pictureHeight)
        {
            var sampleBarcodePayload = BarcodeImageGenerator.GenerateSampleBarcodePayload(barcodeElement.Symbology);
            var svgImage = BarcodeImageGenerator.GenerateBarcodeSvgImage(barcodeElement.Symbology, sampleBarcodePayload, Colors.Black, out var hasPreferredAspectRatio, out var preferredAspectRatio);
            var elementImageAspectRatio = (double)pictureWidth / pictureHeight;
            if (hasPreferredAspectRatio && preferredAspectRatio != elementImageAspectRatio)
            {
                pictureWidth = (long)(pictureHeight * preferredAspectRatio);
            }

            var tempFile = Path.GetTempFileName();
            tempFile = Path.ChangeExtension(tempFile, "svg");
            File.WriteAllText(tempFile, svgImage);

            var picture = worksheet.Shapes.AddPicture(tempFile, MsoTriState.msoFalse, MsoTriState.msoCTrue, pictureLeft, pictureTop, pictureWidth, pictureHeight);
            if (hasPreferredAspectRatio)
            {
                picture.LockAspectRatio = MsoTriState.msoCTrue;
            }
            File.Delete(tempFile);

            AssociateElementWithShape(barcodeElement, picture);
            return picture;
        }

        /// <summary>
        /// The parent of a worksheet shape is its Worksheet. That sheet must already carry the
        /// identifier property, or the association cannot be stored.
        /// </summary>
        private void AssociateElementWithShape(Element element, Shape elementShape)
        {
            var worksheet = (Worksheet) elementShape.Parent;
            if (!TryGetWorksheetIdentifier(worksheet, out string wsIdentifier))
            {
                throw new Exception("Worksheet doesn't have the Cyledex mark set.");
            }

            // Only the sheet identifier and shape ID are stored, not the shape object, so every
            // later access resolves the shape again through TryGetElementShape.
            var shapeAssociation = new TaggingElementShape(wsIdentifier, elementShape.ID);
            element.SetAttachedPropertyValue(AttachedProperties.TaggingElementShape, shapeAssociation);
        }

        /// <summary>
        /// Replaces a barcode element's picture with a freshly generated one. The new picture uses
        /// the old shape's bounds, or the selected range's bounds when the element has no shape,
        /// and throws when neither is available.
        /// </summary>
        public void UpdateBarcodeElementShape(BarcodeElement barcodeElement)
        {
            Worksheet barcodeElementShapeParentWorksheet = null;
            float left, top, width, height;
            if (TryGetElementShape(barcodeElement, out var elementShape))
            {
                barcodeElementShapeParentWorksheet = (Worksheet) elementShape.Parent;
                left = elementShape.Left;
                top = elementShape.Top;
                width = elementShape.Width;
                height = elementShape.Height;
                // The bounds are read before deleting; the replacement gets a new shape ID, which
                // the association rewrite stores.
                elementShape.Delete();
            }
            else if (TemplateController.SelectedExcelObject is Microsoft.Office.Interop.Excel.Range range)
            {
                if (barcodeElementShapeParentWorksheet == null)
                {
                    barcodeElementShapeParentWorksheet = range.Worksheet;
                }

                left = (float) range.Left;
                top = (float) range.Top;
                width = (float) range.Width;
                height = (float) range.Height;
            }
            else
            {
                throw new Exception("Invalid situation with the given BarcodeElement having neither its shape nor its range is known.");
            }

            // The width passed in may still change inside, when the symbology reports a preferred
            // aspect ratio.
            elementShape = CreateAndAssociateBarcodeElementShape(barcodeElement, barcodeElementShapeParentWorksheet, left, top, width, height);
        }

        /// <summary>
        /// Determines the position in which a newly inserted element should be added to the
        /// collection of sibling elements based on the position of the new element's named range
        /// compared to those of its siblings.
        /// </summary>
        private int CreateAndPositionNewElement_GetPositionInOwnerCollection(ElementCollection siblingElements, Worksheet worksheet, Microsoft.Office.Interop.Excel.Range elementRange)
        {
            // Returns the index of the first sibling that the new range comes before in
            // declaration order. If the new range is earlier than the third sibling but not the
            // first two, the result is 2.
            int i = 0;
            for (; i < siblingElements.Count; i++)
            {
                var siblingElement = siblingElements[i];
                Microsoft.Office.Interop.Excel.Range siblingElementNamedRange;
                if (TaggingElementShape.IsShapeBasedTaggingElement(siblingElement))
                {
                    if (!TryGetElementShape(siblingElement, out Shape siblingElementShape))
                    {
                        // Siblings whose shape is missing are skipped and have no effect on the
                        // position.
                        continue;
                    }

                    // A shape sibling is compared through the cell under its top-left corner.
                    siblingElementNamedRange = siblingElementShape.TopLeftCell;
                }
                else
                {
                    var namedRangeInfo = siblingElement.GetAttachedPropertyValue(AttachedProperties.TaggingElementNamedRange);

                    // Non-shape siblings are looked up on the new element's sheet; a missing name
                    // throws here, before the new element is inserted.
                    if (!TryGetNamedRangeFromName(worksheet, namedRangeInfo.NamedRangeName, out var tmpNamedRange))
                    {
                        throw new Exception("Named range not found.");
                    }

                    siblingElementNamedRange = tmpNamedRange;
                }

                if (elementRange.IsEarlierInElementDeclarationOrderThan(siblingElementNamedRange))
                {
                    break;
                }
            }

            // When no sibling breaks the loop, i equals Count and the new element is appended at
            // the end.
            return i;
        }

        private void CreateAndPositionNewElement_CreateElementNamedRange(Element element, Worksheet worksheet, Microsoft.Office.Interop.Excel.Range targetRange)
        {
            var elementNamedRange = targetRange;
            // The name joins the element type and id with an underscore.
            var namedRangeName = GetElementRangeName(element.Type, element.Id);
            // Adding through the worksheet's Names makes the name sheet-scoped, so its Name reads
            // back with a sheet prefix; that is why the fragment is parsed out below.
            var namedRange = worksheet.Names.Add(namedRangeName, elementNamedRange);
            namedRange.Comment = $"This is the named range for the {element.Type} tagging element with id '{element.Id}'.";
            // Hidden so the marker does not show in Excel's name lists.
            namedRange.Visible = false;

            var fullNamedRangeName = namedRange.Name;
            if (string.IsNullOrEmpty(fullNamedRangeName))
            {
                throw new Exception("A named range expected.");
            }

            // Only the fragment after the sheet prefix is stored; TryGetNamedRangeFromName
            // rebuilds the full name from the sheet's current name at lookup time.
            if (!TaggingElementNamedRangeName.TryGetNamedRangeNameFromFullName(fullNamedRangeName, out var namedRangeNameFragment))
            {
                throw new Exception("The given range name '" + fullNamedRangeName + "' has invalid format.");
            }

            if (!TryGetWorksheetIdentifier(worksheet, out string wsIdentifier))
            {
                throw new Exception("Worksheet with name '" + worksheet.Name + "' has no id.");
            }

            var elementNamedRangeAttachedData = new TaggingElementNamedRange(wsIdentifier, namedRangeNameFragment);
            element.SetAttachedPropertyValue(AttachedProperties.TaggingElementNamedRange, elementNamedRangeAttachedData);
        }

        /// <summary>
        /// Finds where a new element of the given type would sit: the parent is the innermost
        /// element whose range contains the target, and the children are the elements inside the
        /// target that share that parent. Returns false for a multi-area range, a partial overlap,
        /// a non-composite container, or a non-composite type wrapped around existing elements.
        /// </summary>
        public bool TryGetElementInsertionPositionInElementStructure(ElementType insertingElementType, Microsoft.Office.Interop.Excel.Range targetRange, out Element parentElement, out ReadOnlyCollection<Element> childElements)
        {
            if (targetRange.Areas.Count != 1)
            {
                parentElement = null;
                childElements = null;

                return false;
            }

            // A null result, rather than an empty one, means no element name on the sheet overlaps
            // the target.
            var overlappedOrAdjacentElements = GetElementsOverlappingWithRange(targetRange);
            if (overlappedOrAdjacentElements == null)
            {
                parentElement = null;
                childElements = null;
                // True with both outputs null means a top-level insertion with nothing to wrap.
                return true; // nothing to do
            }

            // Every overlapping range must nest with the target one way or the other: an element
            // at A1:B2 and a target of B2:C3 overlap without containment, so the call fails.
            if (overlappedOrAdjacentElements.Select(e => GetElementNamedRange(e)).Any(r => !r.Contains(targetRange) && !targetRange.Contains(r)))
            {
                parentElement = null;
                childElements = null;

                return false; // cannot tag the selected range because it overlaps with an already tagged region
            }

            // These are elements whose range contains the target; an element with exactly the
            // target's range counts as both container and contained.
            var candidateParentElements = overlappedOrAdjacentElements.Select<Element, (Element, Microsoft.Office.Interop.Excel.Range)>(e => (e, GetElementNamedRange(e)))
                                                     .Where(o => o.Item2.Contains(targetRange))
                                                     .Select(r => r.Item1)
                                                     .ToList();
            if (candidateParentElements.Count > 0)
            {
                // Picks the innermost container, meaning the first candidate that is not the
                // parent of another candidate. If X at A1:D10 holds Y at B2:C5 and the target is
                // B3, both contain it, X is Y's parent, so Y is chosen.
                var candidateParentElementParentElements = candidateParentElements.Select(e => e.ParentElement).Where(e => e != null).ToList();
                parentElement = candidateParentElements.First(e => !candidateParentElementParentElements.Contains(e));

                if (!(parentElement is CompositeElement))
                {
                    // A non-composite element can only be wrapped exactly: the ranges must match
                    // and the new type must be composite. The new element then sits in the old
                    // one's parent, with the old one as its only child.
                    if (GetElementNamedRange(parentElement).SameAs(targetRange) && Element.IsCompositeElementType(insertingElementType))
                    {
                        childElements = new ReadOnlyCollection<Element>(new[] {parentElement});
                        parentElement = parentElement.ParentElement;

                        return true;
                    }

                    parentElement = null;
                    childElements = null;

                    return false; // target range is contained in a region tagged with an element that is not a composite element
                }
            }
            else
            {
                parentElement = null;
            }

            // Copied to a local because C# lambdas cannot capture out parameters.
            var tmpParentElement = parentElement;
            // Only direct children of the chosen parent are taken; deeper descendants inside the
            // target stay under their own parents.
            childElements = overlappedOrAdjacentElements.Select<Element, (Element, Microsoft.Office.Interop.Excel.Range)>(e => (e, GetElementNamedRange(e)))
                                                  .Where(o => targetRange.Contains(o.Item2))
                                                  .Select(r => r.Item1)
                                                  .Where(e => e.ParentElement == tmpParentElement)
                                                  .ToReadOnlyCollection();
            // A leaf element cannot hold children, so wrapping existing elements requires a
            // composite type.
            if (childElements.Count > 0 && !Element.IsCompositeElementType(insertingElementType))
            {
                parentElement = null;
                childElements = null;

                return false; // cannot insert a non-composite element (containing no elements) around other tagging elements
            }

            return true;
        }

        /// <summary>
        /// Scans every name on the first area's sheet and keeps the elements whose named range
        /// overlaps the given range. Names with broken references, or with no matching element, are
        /// skipped, and shape-based elements are never found here. Returns null when nothing
        /// matches.
        /// </summary>
        private ReadOnlyCollection<Element> GetElementsOverlappingWithRange(Microsoft.Office.Interop.Excel.Range referenceRange)
        {
            List<Element> result = null;
            var worksheet = referenceRange.Areas[1].Worksheet;
            foreach (Name worksheetName in worksheet.Names)
            {
                if (TryGetReferencedRangeFromNameObject(worksheetName, out var nameRange) && nameRange.OverlapsWith(referenceRange))
                {
                    if (TryGetElementFromNamedRange(worksheetName.Name, out var element))
                    {
                        if (result == null)
                        {
                            result = new List<Element>();
                        }
                        result.Add(element);
                    }
                }
            }

            if (result == null)
            {
                return null;
            }
            return new ReadOnlyCollection<Element>(result);
        }

        public TaggingElementManager(ExcelTemplateController templateController) => TemplateController = templateController;

        private ExcelTemplateController TemplateController { get; }

        private string GetElementRangeName(ElementType elementType, string elementId)
        {
            return $"{elementType}_{elementId}";
        }

        private bool TryGetReferencedRangeFromNameObject(Name nameObject, [NotNullWhen(true)] out Microsoft.Office.Interop.Excel.Range range)
        {
            // A name whose target cells were deleted has a value ending in "#REF!"; that case and
            // a null RefersToRange both give false.
            if (nameObject.Value.EndsWith("#REF!") || nameObject.RefersToRange is not { } r)
            {
                range = null;
                return false;
            }

            range = r;
            return true;
        }

        private bool TryGetElementFromNamedRange(string rangeName, [NotNullWhen(true)] out Element element)
        {
            // Elements are matched against the name's full, sheet-qualified name.
            return TemplateController.Template.TryGetElementFromNamedRangeFullName(rangeName, out element);
        }

        private bool TryGetNamedRangeFromName(Worksheet worksheet, string namedRangeName, [NotNullWhen(true)] out Microsoft.Office.Interop.Excel.Range namedRange)
        {
            // The full name is rebuilt as the escaped current sheet name, "!" and the stored
            // fragment.
            var nameRangeFullName = WorksheetHelpers.EscapeWorksheetName(worksheet.Name) + "!" + namedRangeName;
            // string.Equals is ordinal and case-sensitive, so the rebuilt name must match Excel's
            // spelling exactly.
            var nameObject = worksheet.Names.Cast<Name>().FirstOrDefault(n => n.Name.Equals(nameRangeFullName));
            if (nameObject == null)
            {
                namedRange = null;
                return false;
            }

            return TryGetReferencedRangeFromNameObject(nameObject, out namedRange);
        }

        private Microsoft.Office.Interop.Excel.Range GetElementNamedRange(Element element)
        {
            if (!TryGetElementNamedRange(element, out Microsoft.Office.Interop.Excel.Range elementRange))
            {
                throw new Exception("Named range not found.");
            }

            return elementRange;
        }

        /// <summary>
        /// Throws when the stored worksheet identifier matches no sheet; returns false only when
        /// the sheet exists but the name is missing or broken.
        /// </summary>
        private bool TryGetElementNamedRange(Element element, [NotNullWhen(true)]out Microsoft.Office.Interop.Excel.Range elementRange)
        {
            var namedRangeInfo = element.GetAttachedPropertyValue(AttachedProperties.TaggingElementNamedRange);
            if (!TryGetWorksheetByIdentifier(namedRangeInfo.WorksheetIdentifier, out var targetWorksheet))
            {
                throw new Exception("Worksheet with id '" + namedRangeInfo.WorksheetIdentifier + "' was not found.");
            }
            return TryGetNamedRangeFromName(targetWorksheet, namedRangeInfo.NamedRangeName, out elementRange);
        }

        /// <summary>
        /// Scans all template elements and compares only shape-based ones, by shape ID alone; the
        /// stored worksheet identifier is not checked here.
        /// </summary>
        public bool TryGetElementFromShape(Shape shape, [NotNullWhen(true)] out Element element)
        {
            element = TemplateController.Template.GetElements().FirstOrDefault(e =>
            {
                if (!TaggingElementShape.IsShapeBasedTaggingElement(e))
                {
                    return false;
                }

                var taggingElementShape = e.GetAttachedPropertyValue(AttachedProperties.TaggingElementShape);
                return taggingElementShape.ShapeId.Equals(shape.ID);
            });
            return element != null;
        }

        private Shape GetElementShape(Element element)
        {
            if (!TryGetElementShape(element, out Shape elementShape))
            {
                throw new Exception("Named range not found.");
            }

            return elementShape;
        }

        /// <summary>
        /// Throws for a non-shape element or an unknown sheet identifier; returns false only when
        /// the sheet has no shape with the stored ID.
        /// </summary>
        public bool TryGetElementShape(Element element, [NotNullWhen(true)] out Shape elementShape)
        {
            if (!TaggingElementShape.IsShapeBasedTaggingElement(element))
            {
                throw new Exception("A shape-based element was expected.");
            }

            var taggingElementShape = element.GetAttachedPropertyValue(AttachedProperties.TaggingElementShape);
            if (!TryGetWorksheetByIdentifier(taggingElementShape.WorksheetIdentifier, out var targetWorksheet))
            {
                throw new Exception("Workshit with identifier '" + taggingElementShape.WorksheetIdentifier + "' does not exist.");
            }

            // Enumerates every shape on the sheet to find the stored ID.
            elementShape = targetWorksheet.Shapes.OfType<Shape>().FirstOrDefault(s => s.ID == taggingElementShape.ShapeId);
            return elementShape != null;
        }

        /// <summary>
        /// A shape element is represented by the cell under the shape's top-left corner, any other
        /// element by its whole named range; both paths throw if the marker is gone.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Range GetElementLayoutRange(Element element)
        {
            return TaggingElementShape.IsShapeBasedTaggingElement(element) ? GetElementShape(element).TopLeftCell : GetElementNamedRange(element);
        }

        public void SetTaggingElementPhysicalElementDisplayText(Element element, string newText)
        {
            var namedRange = GetElementNamedRange(element);
            // Setting Value on a multi-cell range writes the same text into every cell.
            namedRange.Value = newText;
        }

        /// <summary>
        /// Ensures the sheet has an identifier, adding a new 32-digit GUID custom property when
        /// missing, and a story keyed by it. A missing story is added to the template's top-level
        /// stories, with the sheet's Index recorded only at creation. Callers that only read still
        /// cause these writes.
        /// </summary>
        public Story GetOrCreateStoryForWorksheet(Worksheet worksheet)
        {
            if (!TryGetWorksheetIdentifier(worksheet, out string wsId))
            {
                wsId = Guid.NewGuid().ToString("N");
                worksheet.CustomProperties.Add("__CYLEDEX__ID__", wsId);
            }

            if (!TryGetStoryForWorksheetIdentifier(wsId, out var wsStory))
            {
                wsStory = new Story(new SheetStoryIdentifier(wsId, worksheet.Index));
                TemplateController.Template.Stories.Add(wsStory);
            }
            return wsStory;
        }

        public bool TryGetStoryForWorksheet(Worksheet worksheet, [NotNullWhen(true)] out Story story)
        {
            if (TryGetWorksheetIdentifier(worksheet, out string wsId) && TryGetStoryForWorksheetIdentifier(wsId, out story))
            {
                return true;
            }

            story = null;
            return false;
        }

        private bool TryGetStoryForWorksheetIdentifier(string worksheetIdentifier, [NotNullWhen(true)] out Story story)
        {
            // Searches descendant stories as well as top-level ones, matching the identifier
            // string exactly.
            story = TemplateController.Template.Stories.GetDescendantStories()
                                      .FirstOrDefault(s => s.Identifier is SheetStoryIdentifier sheetStoryIdentifier && sheetStoryIdentifier.Identifier.Equals(worksheetIdentifier));
            return story != null;
        }

        internal Worksheet GetWorksheetForStory(Story story)
        {
            // Calls GetOrCreateStoryForWorksheet on each sheet until a match, so earlier sheets
            // without an identifier or story get both as a side effect.
            foreach (Worksheet worksheet in TemplateController.ExcelWorkbook.Worksheets)
            {
                if (story == GetOrCreateStoryForWorksheet(worksheet))
                {
                    return worksheet;
                }
            }

            // Reached when no sheet's story equals the given one, for example when its sheet was
            // deleted.
            throw new Exception(string.Format("Worksheet does not exist for {0} {1}.", nameof(Story), story));
        }

        private bool TryGetWorksheetIdentifier(Worksheet worksheet, [NotNullWhen(true)] out string worksheetIdentifier)
        {
            // SingleOrDefault throws if a sheet has more than one property with this name.
            var worksheetIdentifierCustomProperty = worksheet.CustomProperties.Cast<CustomProperty>().SingleOrDefault(cp => cp.Name.Equals("__CYLEDEX__ID__"));
            if (worksheetIdentifierCustomProperty != null)
            {
                // A property whose value is not a string counts as having no identifier.
                worksheetIdentifier = worksheetIdentifierCustomProperty.Value as string;
                if (worksheetIdentifier == null)
                {
                    return false;
                }

                return true;
            }

            worksheetIdentifier = null;
            return false;
        }

        private bool TryGetWorksheetByIdentifier(string worksheetIdentifier, [NotNullWhen(true)] out Worksheet worksheet)
        {
            foreach (Worksheet tmpWorksheet in TemplateController.ExcelWorkbook.Worksheets)
            {
                // The first sheet with a matching identifier wins; sheets without one are skipped.
                if (TryGetWorksheetIdentifier(tmpWorksheet, out string tmpWorksheetIdentifier) && worksheetIdentifier.Equals(tmpWorksheetIdentifier))
                {
                    worksheet = tmpWorksheet;
                    return true;
                }
            }

            worksheet = null;
            return false;
        }

        /// <summary>
        /// Selects the union of every element marker on the active sheet, walked in structural
        /// order, so they all highlight at once. Nothing is selected when the sheet has no
        /// elements, and its story is created if it was missing.
        /// </summary>
        public void HighlightTaggingElement()
        {
            var allTaggingElementNamedRanges = new List<Microsoft.Office.Interop.Excel.Range>();

            // A shape-based element is represented by the top-left cell of its shape.
            // GetElementLayoutRange throws for an element whose shape or named range is gone.
            var taggingElements = GetOrCreateStoryForWorksheet((Worksheet)TemplateController.ExcelWorkbook.ActiveSheet).Elements.GetDescendantElementsInStructuralOrder();
            foreach (var taggingElement in taggingElements)
            {
                var taggingElementNamedRange = GetElementLayoutRange(taggingElement);
                allTaggingElementNamedRanges.Add(taggingElementNamedRange);
            }

            if (allTaggingElementNamedRanges.Count > 0)
            {
                var rangeReferringToAllElementStartMarkers = allTaggingElementNamedRanges[0];
                for (int i = 1; i < allTaggingElementNamedRanges.Count; i++)
                {
                    // Union is folded one range at a time, starting from the first marker.
                    rangeReferringToAllElementStartMarkers = ExcelApplicationController.This.Application.Union(rangeReferringToAllElementStartMarkers, allTaggingElementNamedRanges[i]);
                }

                rangeReferringToAllElementStartMarkers.Select();
            }
        }

        /// <summary>
        /// With removeWithContent false, a composite's children move up into its slot in the parent
        /// collection, keeping their order. With true they are removed along with it, and a named
        /// range element's cells are cleared.
        /// </summary>
        public void RemoveTaggingElement(Element element, bool removeWithContent)
        {
            if (!removeWithContent)
            {
                if (element is CompositeElement compositeElement)
                {
                    var childElements = compositeElement.Elements.ToArray();
                    var elementParentCollection = (ElementCollection)element.OwnerCollection;
                    var elementIndexInItsCollection = elementParentCollection.IndexOf(element);
                    // Going backwards and inserting each child at the same index keeps the order:
                    // with the element at 4, C3, C2, C1 inserted in turn end up as C1, C2, C3 at 4
                    // to 6, and the element moves to 7.
                    for (int i = childElements.Length - 1; i >= 0; i--)
                    {
                        var childElement = childElements[i];
                        childElement.OwnerCollection.Remove(childElement);
                        elementParentCollection.Insert(elementIndexInItsCollection, childElement);
                    }
                }
            }

            // The sheet is resolved while the element is still attached to its story.
            var worksheet = GetWorksheetForStory(element.Story);
            element.OwnerCollection.Remove(element);

            if (TaggingElementShape.IsShapeBasedTaggingElement(element))
            {
                if (TryGetElementShape(element, out Shape elementShape))
                {
                    elementShape.Delete();
                }
            }
            else
            {
                // The named range stays in place here; CleanUp below deletes names whose element
                // the template can no longer find.
                var elementNamedRange = GetElementNamedRange(element);
                if (removeWithContent)
                {
                    // Cell text is cleared only when content goes too; otherwise the values stay
                    // in the sheet.
                    elementNamedRange.Value = string.Empty;
                }
            }

            CleanUp(worksheet);
        }

        /// <summary>
        /// A story with no elements is detached from its owner collection.
        /// </summary>
        private void RemoveStoryIfEmpty(Story story)
        {
            if (story.Elements.Count == 0)
            {
                story.OwnerCollection.Remove(story);
            }
        }

        /// <summary>
        /// Runs three passes. It deletes this sheet's element-style names that have no template
        /// element or no live range, then drops every template element on any sheet whose shape or
        /// named range cannot be resolved, and finally removes the sheet's story if it is empty.
        /// </summary>
        public void CleanUp(Worksheet worksheet)
        {
            // ToList snapshots the names so deleting inside the loop does not disturb the
            // enumeration.
            foreach (Name name in worksheet.Names.Cast<Name>().ToList())
            {
                if (TaggingElementNamedRangeName.TryGetNamedRangePartsFromFullName(name.Name, out var _, out string senderId)
                    && (!TemplateController.Template.TryGetElementFromNamedRangeFullName(name.Name, out var tmpElement) || !TryGetReferencedRangeFromNameObject(name, out var nameRange)))
                {
                    name.Delete();
                }
            }

            // Snapshotted as well, because elements are removed while iterating.
            var allSheetsElements = TemplateController.Template.GetElements().ToList();
            foreach (var element in allSheetsElements)
            {
                if (TaggingElementShape.IsShapeBasedTaggingElement(element))
                {
                    if (!TryGetElementShape(element, out Shape _))
                    {
                        element.OwnerCollection.Remove(element);
                    }
                }
                else
                {
                    // The lookup throws, rather than returning false, when an element's sheet
                    // identifier matches no sheet, and that ends the cleanup.
                    if (!TryGetElementNamedRange(element, out Microsoft.Office.Interop.Excel.Range _))
                    {
                        element.OwnerCollection.Remove(element);
                    }
                }
            }

            if (TryGetStoryForWorksheet(worksheet, out var existingStory))
            {
                RemoveStoryIfEmpty(existingStory);
            }
        }

        /// <summary>
        /// Decides which element a selection refers to. A shape maps to its element or null, and
        /// any object that is neither a shape nor a range keeps the current element. A range gives
        /// the innermost containing element only when it equals that element's marker or is a
        /// single cell.
        /// </summary>
        public Element GetSelectedElementCandidateForSelectedExcelObject(object currentlySelectedExcelObject, Element currentlySelectedElement)
        {
            if (currentlySelectedExcelObject is Shape selectedShape)
            {
                if (TryGetElementFromShape(selectedShape, out var elementFromShape))
                {
                    return elementFromShape;
                }

                return null;
            }

            if (currentlySelectedExcelObject is not Microsoft.Office.Interop.Excel.Range range)
            {
                return currentlySelectedElement;
            }

            if (!TryGetSelectionCandidateElementForRange(range, out Element candidateElement))
            {
                return null;
            }

            // && binds tighter than ||: a single cell inside an element picks it, while a 2x2
            // block matching no element's marker gives null.
            if (GetElementLayoutRange(candidateElement).SameAs(range) || range.Rows.Count == 1 && range.Columns.Count == 1)
            {
                if (currentlySelectedElement != null)
                {
                    var elementNamedRange = GetElementLayoutRange(currentlySelectedElement);
                    var candidateElementNamedRange = GetElementLayoutRange(candidateElement);
                    // The current element is kept when its marker is the same range as the
                    // candidate's, so an element and an exact wrapper around it do not swap on
                    // each call.
                    if (!elementNamedRange.SameAs(candidateElementNamedRange))
                    {
                        return candidateElement;
                    }

                    return currentlySelectedElement;
                }

                return candidateElement;
            }

            return null;
        }

        /// <summary>
        /// Applies the same nesting checks as the insertion logic and returns the innermost element
        /// whose named range contains the range. Returns false for multi-area ranges, no overlap,
        /// partial overlaps, or no container.
        /// </summary>
        public bool TryGetSelectionCandidateElementForRange(Microsoft.Office.Interop.Excel.Range referenceRange, [NotNullWhen(true)] out Element element)
        {
            if (referenceRange.Areas.Count != 1)
            {
                element = null;
                return false;
            }

            var overlappedOrAdjacentElements = GetElementsOverlappingWithRange(referenceRange);
            if (overlappedOrAdjacentElements == null)
            {
                element = null;
                return false; // nothing to do
            }

            if (overlappedOrAdjacentElements.Select(e => GetElementNamedRange(e)).Any(r => !r.Contains(referenceRange) && !referenceRange.Contains(r)))
            {
                element = null;
                return false; // cannot tag the selected range because it overlaps with an already tagged region
            }

            var candidateElements = overlappedOrAdjacentElements.Select<Element, (Element, Microsoft.Office.Interop.Excel.Range)>(e => (e, GetElementNamedRange(e)))
                                                      .Where(o => o.Item2.Contains(referenceRange))
                                                      .Select(r => r.Item1)
                                                      .ToList();
            if (candidateElements.Count > 0)
            {
                var candidateElementParentElements = candidateElements.Select(e => e.ParentElement).Where(e => e != null).ToList();
                // The first candidate that is not a parent of another candidate is the innermost
                // one.
                element = candidateElements.First(e => !candidateElementParentElements.Contains(e));
                
                return true;
            }

            element = null;
            return false;
        }

        /// <summary>
        /// A shape element whose shape is missing is reported and removed through the controller.
        /// Otherwise the shape's sheet is activated and the shape selected, while a range element
        /// activates its sheet and selects its named range.
        /// </summary>
        public void SelectTaggingElementPhysicalElement(Element element)
        {
            if (TaggingElementShape.IsShapeBasedTaggingElement(element))
            {
                if (!TryGetElementShape(element, out Shape elementShape))
                {
                    NotificationBox.ShowWarning($"The {element.DisplayInfo.Name} tagging element has no corresponding shape object in the worksheet, hence it is erroneous. The tagging element will be removed.");
                    TemplateController.RemoveElement(element);

                    return;
                }

                ((Worksheet)elementShape.Parent).Activate();
                elementShape.Select();

                return;
            }

            var elementNamedRange = GetElementNamedRange(element);

            elementNamedRange.Worksheet.Activate();
            // The range is reselected only when a shape, or a different range, is currently
            // selected; any other selected object leaves the selection unchanged.
            if (TemplateController.SelectedExcelObject is Shape || TemplateController.SelectedExcelObject is Microsoft.Office.Interop.Excel.Range selectedRange && !selectedRange.SameAs(elementNamedRange))
            {
                elementNamedRange.Select();
            }
        }
    }
}
