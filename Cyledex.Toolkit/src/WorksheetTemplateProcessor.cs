/*
 * Fills one worksheet from a story of report elements. The constructor collects the picture
 * anchors of image and barcode elements and the sheet's sorted tables, builds an ExportContext2
 * over the worksheet, and gives every element's named range template cells. Process walks the
 * top-level elements and sends each execution instance to a filler that writes values, styles or
 * image annotations into a cell selection. Lists, groups, ifs and contexts recurse into their
 * children through a repeater, a section or the same selection. ApplyChanges then renders the
 * context that Process completed, and RemoveUnusedDrawings strips the collected template anchors
 * and their image parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Drawing.Spreadsheet;
using Drawing = DocumentFormat.OpenXml.Spreadsheet.Drawing;
using Execution = Cyledex.Toolkit.Reporting.Execution;
using ExcelModel = Cyledex.Toolkit.Reporting.Excel.Model;
using ReportingModel = Cyledex.Toolkit.Reporting.Model;

internal sealed class WorksheetTemplateProcessor
{
  private readonly WorkbookPart workbookPart;
  private readonly SharedStringTable sharedStringTable;
  private readonly DateCellHandler dateCellHandler;
  private readonly WorksheetPart worksheetPart;
  private readonly StoryDataObject story;
  private readonly TemplateExecutionContext executionContext;
  /// <summary>
  /// Keyed by element Id. A top-level element without an entry makes Process throw, while a nested
  /// one is skipped silently.
  /// </summary>
  private readonly System.Collections.Generic.Dictionary<string, NamedRangeEntry> elementRanges;
  /// <summary>
  /// Keyed by picture shape id. It stays null when the story holds no image or barcode element, and
  /// both the renderer and RemoveUnusedDrawings receive it that way.
  /// </summary>
  private readonly System.Collections.Generic.Dictionary<int, OpenXmlCompositeElement> drawingAnchors;
  private readonly System.Collections.Generic.List<TableItem> tables;
  private readonly ExportContext2 exportContext;

  public WorksheetTemplateProcessor(WorksheetPart worksheetPart, StoryDataObject story, WorkbookPart workbookPart, TemplateExecutionContext executionContext, SharedStringTable sharedStringTable, DateCellHandler dateCellHandler, System.Collections.Generic.Dictionary<string, NamedRangeEntry> elementRanges)
  {
    this.worksheetPart = worksheetPart;
    this.story = story;
    this.workbookPart = workbookPart;
    this.workbookPart = workbookPart;
    this.executionContext = executionContext;
    this.sharedStringTable = sharedStringTable;
    this.dateCellHandler = dateCellHandler;
    this.elementRanges = elementRanges;
    // Runs in the constructor, so a tagged shape with no matching picture, or a sheet with no
    // drawings part, throws before anything is written.
    drawingAnchors = CollectDrawingAnchors();
    tables = GetTables();
    // The tables must exist before the context, because Create receives them.
    exportContext = ExportContext2.Create(this.worksheetPart.Worksheet, this.sharedStringTable, tables);
    // Every cell of every element's range gets a model before anything moves, so repeaters copy
    // them and fields find them wherever they end up.
    foreach (ReportingModel.DataObjects.Element element in EnumerateElements(story.GetElements()))
    {
      // An element without a named range gets no template cells here.
      if (this.elementRanges.TryGetValue(element.Id, out NamedRangeEntry elementRange))
        exportContext.EnsureTemplateCells(elementRange.ToRegion());
    }
  }

  /// <summary>
  /// Walks nested elements too. It returns null rather than an empty map when no image or barcode
  /// element exists, and Dictionary.Add throws if two elements carry the same shape id.
  /// </summary>
  private System.Collections.Generic.Dictionary<int, OpenXmlCompositeElement> CollectDrawingAnchors()
  {
    System.Collections.Generic.Dictionary<int, OpenXmlCompositeElement> anchors = null;
    foreach (ReportingModel.DataObjects.Element element in EnumerateElements(story.GetElements()))
    {
      if (element is ImageElementModel || element is BarcodeElementModel)
      {
        int shapeId = element.GetAttachedPropertyValue<ReportingModel.Element, ExcelModel.TaggingElementShape>(ExcelModel.AttachedProperties.TaggingElementShape).ShapeId;
        var anchor = FindDrawingAnchor(shapeId);
        if (anchors == null) anchors = new System.Collections.Generic.Dictionary<int, OpenXmlCompositeElement>();
        anchors.Add(shapeId, anchor);
      }
    }

    return anchors;
  }

  /// <summary>The elements and all their descendants, parents first.</summary>
  private static IEnumerable<ReportingModel.DataObjects.Element> EnumerateElements(IEnumerable<ReportingModel.DataObjects.Element> elements)
  {
    foreach (ReportingModel.DataObjects.Element element in elements)
    {
      yield return element;
      // Recursion is depth first, so for A containing B containing C, followed by D, the order is
      // A, B, C, D.
      if (element is ChildCollectionHolder container)
      {
        foreach (ReportingModel.DataObjects.Element child in EnumerateElements(container.GetElements()))
          yield return child;
      }
    }
  }

  private System.Collections.Generic.List<TableItem> GetTables()
  {
    // With no table parts an empty list is returned, so the context never receives null.
    if (worksheetPart.TableDefinitionParts == null)
      return new System.Collections.Generic.List<TableItem>();
    // Sorts by anchor row, then column. Anchors C5, A10 and B5 come out as B5, C5, A10.
    return worksheetPart.TableDefinitionParts.Select(part => new TableItem(part)).OrderBy(table => table.Anchor.GetRow()).ThenBy(table => table.Anchor.GetColumn()).ToList();
  }

  /// <summary>
  /// Scans the drawing's top-level anchors in document order and returns the first one whose
  /// picture has a non-visual drawing property id equal to shapeId. Anchors without a picture, or
  /// without that id, are passed over, and finding no match throws.
  /// </summary>
  private OpenXmlCompositeElement FindDrawingAnchor(int shapeId)
  {
    var drawingsPart = worksheetPart.DrawingsPart;
    if (drawingsPart == null)
      throw new Exception(ResourceStrings2.DecodeString(1197418938));
    foreach (OpenXmlCompositeElement anchor in drawingsPart.WorksheetDrawing)
    {
      Picture picture = anchor.GetFirstChild<Picture>();
      if (picture != null)
      {
        NonVisualDrawingProperties drawingProperties = picture.GetFirstChild<NonVisualPictureProperties>()?.GetFirstChild<NonVisualDrawingProperties>();
        if (drawingProperties != null)
        {
          uint? id = drawingProperties.Id?.Value;
          if (id.HasValue)
          {
            int pictureId = (int)drawingProperties.Id.Value;
            if (shapeId == pictureId) return anchor;
          }
        }
      }
    }

    throw new Exception(ResourceStrings2.DecodeString(1197418896));
  }

  /// <summary>
  /// Each top-level element is placed against the root selection. Only top-level elements are
  /// required to have a named range.
  /// </summary>
  public ExportContext2 Process()
  {
    foreach (ReportingModel.DataObjects.Element element in story.GetElements())
    {
      NamedRangeEntry range = null;
      if (!elementRanges.TryGetValue(element.Id, out range))
        throw new Exception(ResourceStrings2.DecodeString(1197419000) + element.Id + ResourceStrings2.DecodeString(1197418944));
      ProcessElement(element, exportContext.GetRootSelection());
    }

    // Complete runs once, after all elements are placed.
    exportContext.Complete();
    return exportContext;
  }

  /// <summary>
  /// The renderer works from the context that Process filled and completed, together with the
  /// anchor map, which may be null.
  /// </summary>
  public void ApplyChanges()
  {
    var renderer = new WorksheetRenderer(worksheetPart, exportContext, workbookPart, dateCellHandler, executionContext, drawingAnchors);
    renderer.WriteRows();
  }

  /// <summary>
  /// Removes every anchor collected in the constructor, not only those left without data, along
  /// with the parts their blips embed. Nothing happens when the map is null.
  /// </summary>
  public void RemoveUnusedDrawings()
  {
    var drawingsPart = worksheetPart.DrawingsPart;
    if (drawingsPart == null)
      return;
    if (drawingAnchors != null)
    {
      foreach (var anchor in drawingAnchors.Values)
      {
        anchor.Remove();
        // The anchor is already detached at this point, but its own subtree can still be searched
        // for blips.
        var blip = anchor.Descendants<DocumentFormat.OpenXml.Drawing.Blip>().FirstOrDefault();
        if (blip != null)
        {
          if (blip.Embed?.Value != null)
            DeleteRelatedPart(drawingsPart, blip.Embed.Value);
          // The SVG blip is looked up only when a regular blip was found.
          var svgBlip = anchor.Descendants<DocumentFormat.OpenXml.Office2019.Drawing.SVG.SVGBlip>().FirstOrDefault();
          if (svgBlip != null)
          {
            if (svgBlip.Embed?.Value != null)
              DeleteRelatedPart(drawingsPart, svgBlip.Embed.Value);
          }
        }
      }

      // Once the drawing holds no anchors at all, the worksheet's relationship to the drawing part
      // and its Drawing element are both removed. This happens only when a relationship id is
      // present.
      if (!drawingsPart.WorksheetDrawing.Elements().Any())
      {
        var drawing = worksheetPart.Worksheet.OfType<Drawing>().FirstOrDefault();
        var relationshipId = drawing?.Id?.Value;
        if (relationshipId != null)
        {
          worksheetPart.DeletePart(relationshipId);
          drawing.Remove();
        }
      }
    }
  }

  /// <summary>
  /// An unknown relationship id is ignored. A part that an earlier call already deleted no longer
  /// resolves, so a part shared by two anchors is deleted only once.
  /// </summary>
  private void DeleteRelatedPart(OpenXmlPart owingPart, string relationshipId)
  {
    if (owingPart.TryGetPartById(relationshipId, out OpenXmlPart part))
      owingPart.DeletePart(part);
  }

  /// <summary>
  /// Looks up the element's execution instance and skips it when its element has no named range. It
  /// then builds the element's position inside the selection, checks that position against the
  /// parent, and fills it inside the instance's scope.
  /// </summary>
  private void ProcessElement(ReportingModel.DataObjects.Element element, CellSelection rendererSelectionForElement)
  {
    var instance = executionContext.GetElementInstance(element);
    NamedRangeEntry range = null;
    if (!elementRanges.TryGetValue(instance.GetElement().Id, out range))
      return;
    var anchor = GetAnchor(range);
    // The position is relative to the enclosing repeater's origin when there is one, otherwise to
    // the default origin, CellAddress2.Zero().
    var address = GetRelativeAddress(anchor, rendererSelectionForElement);
    // The third argument is the column count and the fourth is the row count. For example, B3:D4
    // inside a repeater whose origin is row 2, column 2 gives address (1, 0), width 3 and height
    // 2.
    var position = new CellAddress(address.GetRow(), address.GetColumn(), range.LastColumn - range.FirstColumn + 1, range.LastRow - range.FirstRow + 1);
    // An element outside its parent's area logs a warning and gets neither overrides nor content.
    if (!IsInsideParent(element, position, rendererSelectionForElement))
      return;

    using (executionContext.EnterElementInstance(instance))
    {
      // Overrides are applied to the cells before the filler writes any values.
      ApplyPropertyOverrides(instance, position, rendererSelectionForElement);
      switch (instance)
      {
        case Execution.FieldElementInstance fieldInstance:
          FillField(fieldInstance, position, rendererSelectionForElement);
          break;
        case Execution.ListElementInstance listInstance:
          FillList(listInstance, anchor, position, rendererSelectionForElement);
          break;
        case Execution.GroupElementInstance groupInstance:
          FillGroup(groupInstance, anchor, position, rendererSelectionForElement);
          break;
        case Execution.ImageElementInstance imageInstance:
          FillImage(imageInstance, position, rendererSelectionForElement);
          break;
        case Execution.IfElementInstance ifInstance:
          FillIf(ifInstance, anchor, position, rendererSelectionForElement);
          break;
        case Execution.SummaryFieldElementInstance summaryFieldInstance:
          FillSummaryField(summaryFieldInstance, position, rendererSelectionForElement);
          break;
        case Execution.BarcodeElementInstance barcodeInstance:
          FillBarcode(barcodeInstance, position, rendererSelectionForElement);
          break;
        case Execution.LabelElementInstance labelInstance:
          FillLabel(labelInstance, position, rendererSelectionForElement);
          break;
        case Execution.VarElementInstance varInstance:
          FillVar(varInstance, position, rendererSelectionForElement);
          break;
        case Execution.ContextElementInstance contextInstance:
          ProcessContext(contextInstance, position, rendererSelectionForElement);
          break;
        // Any instance type not listed here throws, naming the type.
        default:
          throw new Exception(ResourceStrings2.DecodeString(1197418806) + instance.GetType().Name + ResourceStrings2.DecodeString(1197418775));
      }
    }
  }

  /// <summary>
  /// Top-level elements are never checked. Any other element must fit inside a rectangle that
  /// starts at zero and has the size of the selection it is placed into.
  /// </summary>
  private bool IsInsideParent(ReportingModel.DataObjects.Element element, CellAddress position, CellSelection rendererSelectionForElement)
  {
    if (element.ParentElement != null)
    {
      var parentArea = new CellAddress(CellAddress2.Zero(), rendererSelectionForElement.GetSize());
      if (!parentArea.Contains(position))
      {
        executionContext.LogWarning(string.Format(ResourceStrings2.DecodeString(1197418869), element.DisplayInfo, element.ParentElement.DisplayInfo) + ResourceStrings2.DecodeString(1197420215), element);
        return false;
      }
    }

    return true;
  }

  /// <summary>
  /// Every cell of the range gets the same value. The kind is set only when the binding has a data
  /// type, and a null style there falls back to the kind of the value.
  /// </summary>
  private void FillField(Execution.FieldElementInstance instance, CellAddress position, CellSelection rendererSelectionForElement)
  {
    foreach (CellModel cell in rendererSelectionForElement.GetCellsIn(position))
    {
      cell.SetValue(instance.ResultValue);
      if (instance.GetFieldNode().GetValueBinding()?.DataType != null)
        ApplyValueKind(cell, instance.GetFieldNode().GetValueBinding()?.DataType.GetStyle());
    }
  }

  /// <summary>
  /// Direction and mode come from the list node's attached properties, and the element's original
  /// anchor becomes the repeater's offset. Each item opens a child scope, takes the next item
  /// selection and processes every child against it. Complete is called even when the collection is
  /// empty.
  /// </summary>
  private void FillList(Execution.ListElementInstance instance, CellAddress2 offset, CellAddress position, CellSelection rendererSelectionForElement)
  {
    var direction = instance.GetListNode().GetAttachedPropertyValue<ReportingModel.RepeaterElement, ExcelModel.RepeatDirection>(ExcelModel.AttachedProperties.RepeatDirection).Code;
    var mode = instance.GetListNode().GetAttachedPropertyValue<ReportingModel.RepeaterElement, ExcelModel.RepeatMode>(ExcelModel.AttachedProperties.RepeatMode).Code;
    var repeater = rendererSelectionForElement.CreateRepeater(position.GetAnchor(), position.GetSize(), offset, direction, mode);
    foreach (object item in instance.ResultCollection)
    {
      using (instance.StartChildren())
      {
        var itemSelection = repeater.NextItem();
        foreach (ReportingModel.DataObjects.Element child in instance.GetListNode().GetElements())
        {
          ProcessElement(child, itemSelection);
        }
      }
    }
    repeater.Complete();
  }

  /// <summary>
  /// Follows the same flow as FillList, but reads the group node's properties and children.
  /// </summary>
  private void FillGroup(Execution.GroupElementInstance instance, CellAddress2 offset, CellAddress position, CellSelection rendererSelectionForElement)
  {
    var direction = instance.GetGroupNode().GetAttachedPropertyValue<ReportingModel.RepeaterElement, ExcelModel.RepeatDirection>(ExcelModel.AttachedProperties.RepeatDirection).Code;
    var mode = instance.GetGroupNode().GetAttachedPropertyValue<ReportingModel.RepeaterElement, ExcelModel.RepeatMode>(ExcelModel.AttachedProperties.RepeatMode).Code;
    var repeater = rendererSelectionForElement.CreateRepeater(position.GetAnchor(), position.GetSize(), offset, direction, mode);
    foreach (object item in instance.ResultCollection)
    {
      using (instance.StartChildren())
      {
        var itemSelection = repeater.NextItem();
        foreach (ReportingModel.DataObjects.Element child in instance.GetGroupNode().GetElements())
          ProcessElement(child, itemSelection);
      }
    }
    repeater.Complete();
  }

  /// <summary>
  /// The PNG conversion is written back to ResultBinaryData, so any later reader of the instance
  /// sees PNG bytes. The annotation goes only on the anchor cell.
  /// </summary>
  private void FillImage(Execution.ImageElementInstance instance, CellAddress position, CellSelection rendererSelectionForElement)
  {
    var cell = rendererSelectionForElement.GetCell(position.GetAnchor());
    instance.ResultBinaryData = ImageInspector.ToPng(instance.ResultBinaryData);
    var item = new ImageItem(instance.ImageNode.GetAttachedPropertyValue<ReportingModel.Element, ExcelModel.TaggingElementShape>(ExcelModel.AttachedProperties.TaggingElementShape).ShapeId, instance, instance.ResultBinaryData, false);
    cell.Annotations.Add(item);
  }

  private void FillIf(Execution.IfElementInstance instance, CellAddress2 offset, CellAddress position, CellSelection rendererSelectionForElement)
  {
    if (instance == null)
      throw new ArgumentNullException(ResourceStrings2.DecodeString(1197420070));
    // The section is created before the test so that a false condition can clear it.
    var section = rendererSelectionForElement.CreateSection(position.GetAnchor(), position.GetSize(), offset);
    if (instance.ResultValue)
    {
      using (instance.StartChildren())
      {
        foreach (ReportingModel.DataObjects.Element child in instance.GetIfNode().GetElements())
        {
          ProcessElement(child, section);
        }
      }
    }
    else
    {
      section.Clear();
    }
  }

  /// <summary>
  /// ApplyValueKind always runs here. A missing result type makes the kind follow the value.
  /// </summary>
  private void FillSummaryField(Execution.SummaryFieldElementInstance instance, CellAddress position, CellSelection rendererSelectionForElement)
  {
    foreach (CellModel cell in rendererSelectionForElement.GetCellsIn(position))
    {
      cell.SetValue(instance.ResultValue);
      ApplyValueKind(cell, instance.GetSummaryWrapper().GetResultType()?.GetStyle());
    }
  }

  /// <summary>
  /// Renders the text as SVG and stores it as UTF-8 bytes without a byte order mark. A null text,
  /// or a generator exception, which logs the symbology and the message, leaves the data null, but
  /// the annotation is still added.
  /// </summary>
  private void FillBarcode(Execution.BarcodeElementInstance instance, CellAddress position, CellSelection rendererSelectionForElement)
  {
    byte[] imageData;
    var cell = rendererSelectionForElement.GetCell(position.GetAnchor());
    if (instance.ResultText != null)
    {
      try
      {
        var svg = Cyledex.Toolkit.Reporting.Office.Execution.BarcodeImageGenerator.GenerateBarcodeSvgImage(instance.BarcodeNode.GetBarcodeSymbology(), instance.ResultText, Cyledex.Toolkit.Documents.Colors.Black, out bool _, out double _);
        imageData = new System.Text.UTF8Encoding(false).GetBytes(svg);
      }
      catch (Exception exception)
      {
        executionContext.LogWarning(string.Format(ResourceStrings2.DecodeString(1197420093), instance.BarcodeNode.DisplayInfo) + string.Format(ResourceStrings2.DecodeString(1197420132), instance.BarcodeNode.GetBarcodeSymbology(), exception.Message));
        imageData = null;
      }
    }
    else
    {
      imageData = null;
    }

    var item = new ImageItem(instance.BarcodeNode.GetAttachedPropertyValue<ReportingModel.Element, ExcelModel.TaggingElementShape>(ExcelModel.AttachedProperties.TaggingElementShape).ShapeId, instance, imageData, true);
    cell.Annotations.Add(item);
  }

  private void FillLabel(Execution.LabelElementInstance instance, CellAddress position, CellSelection rendererSelectionForElement)
  {
    foreach (CellModel cell in rendererSelectionForElement.GetCellsIn(position))
    {
      cell.SetValue(instance.ResultText);
      // A label's translation is always text.
      ApplyValueKind(cell, ResultStyle.String);
    }
  }

  /// <summary>
  /// Every cell of the range is set to null, and its kind is left unchanged.
  /// </summary>
  private void FillVar(Execution.VarElementInstance instance, CellAddress position, CellSelection rendererSelectionForElement)
  {
    foreach (CellModel cell in rendererSelectionForElement.GetCellsIn(position))
    {
      cell.SetValue(null);
    }

  }

  /// <summary>
  /// Children share the context's selection, so their positions use the same origin and parent area
  /// as the context itself.
  /// </summary>
  private void ProcessContext(Execution.ContextElementInstance instance, CellAddress position, CellSelection rendererSelectionForElement)
  {
    using (instance.StartChildren())
    {
      foreach (ReportingModel.DataObjects.Element child in instance.ContextNode.GetElements())
      {
        ProcessElement(child, rendererSelectionForElement);
      }
    }
  }

  /// <summary>
  /// Only a RepeaterSelection ancestor shifts the origin. For example, anchor (10, 3) with origin
  /// (8, 1) gives (2, 2); with no repeater, the anchor stays as it is.
  /// </summary>
  private CellAddress2 GetRelativeAddress(CellAddress2 anchor, CellSelection rendererSelectionForElement)
  {
    var origin = CellAddress2.Zero();
    if (rendererSelectionForElement.TryFindAncestor<RepeaterSelection>(out RepeaterSelection repeater))
      origin = repeater.GetOrigin();
    var offset = anchor - origin;
    return new CellAddress2(offset.GetRow(), offset.GetColumn());
  }

  /// <summary>
  /// The top-left cell of the range, row first.
  /// </summary>
  private CellAddress2 GetAnchor(NamedRangeEntry range)
  {
    return new CellAddress2(range.FirstRow, range.FirstColumn);
  }

  /// <summary>
  /// The cell is written as the kind of its result type; without one (or for a type with no
  /// simple kind) the kind follows the value itself.
  /// </summary>
  private void ApplyValueKind(CellModel outputCell, ResultStyle? resultStyle)
  {
    CellValueKind valueKind;
    switch (resultStyle)
    {
      case ResultStyle.String:
        valueKind = CellValueKind.Text;
        break;
      case ResultStyle.Number:
        valueKind = CellValueKind.Number;
        break;
      case ResultStyle.Boolean:
        valueKind = CellValueKind.Boolean;
        break;
      case ResultStyle.DateTime:
        valueKind = CellValueKind.DateTime;
        break;
      // A null style, or any style not listed above, falls through to the kind of the value.
      default:
        valueKind = GetValueKind(outputCell.GetValue());
        break;
    }

    outputCell.SetValueType(valueKind);
  }

  /// <summary>
  /// Null, strings, char and any other unlisted type become Text. For example, 3.5m gives Number
  /// and null gives Text.
  /// </summary>
  private static CellValueKind GetValueKind(object value)
  {
    switch (value)
    {
      case bool _:
        return CellValueKind.Boolean;
      case DateTime _:
        return CellValueKind.DateTime;
      case short _: case ushort _: case int _: case uint _: case long _: case ulong _: case float _: case double _: case decimal _: case byte _: case sbyte _:
        return CellValueKind.Number;
      default:
        return CellValueKind.Text;
    }
  }

  /// <summary>
  /// Each cell starts a format from its current style index and applies the overrides in order.
  /// Only overrides whose target object is a cell have any effect here.
  /// </summary>
  private void ApplyPropertyOverrides(Execution.ElementInstance instance, CellAddress position, CellSelection rendererSelectionForElement)
  {
    IReadOnlyCollection<Execution.DocumentObjectPropertyOverrideValue> overrideValues = instance.DocumentObjectPropertyOverrideValues;
    if (overrideValues == null || overrideValues.Count == 0)
      return;
    foreach (CellModel cell in rendererSelectionForElement.GetCellsIn(position))
    {
      var propertyValues = new CellFormatDescription(cell.GetStyleIndex());
      foreach (Execution.DocumentObjectPropertyOverrideValue overrideValue in overrideValues)
      {
        // A null target object throws. A target that is not an ExcelDocumentObject fails the cast.
        switch (((ExcelModel.ExcelDocumentObject)overrideValue.GetProperty().TargetObject ?? throw new Exception(ResourceStrings2.DecodeString(1197420118))).Code)
        {
          case ExcelModel.ExcelDocumentObjectCode.Cell:
            ApplyCellPropertyOverride(cell, propertyValues, position, rendererSelectionForElement, overrideValue);
            break;
        }
      }

      // The handler is called only when something was set, which avoids a new style for cells
      // that were left as they were.
      if (propertyValues.HasChanges())
        dateCellHandler.ApplyStyle(cell, propertyValues);
    }
  }

  /// <summary>
  /// A color that is not a Color logs a warning and leaves the property untouched. A failed bold,
  /// italic, underline or size conversion logs a warning and still sets false or 0.0. A null target
  /// property throws, and unlisted property codes are ignored.
  /// </summary>
  private void ApplyCellPropertyOverride(CellModel outputCell, CellFormatDescription documentObjectPropertyValues, CellAddress position, CellSelection rendererSelectionForElement, Execution.DocumentObjectPropertyOverrideValue documentObjectUpdateParameter)
  {
    var property = (ExcelModel.ExcelDocumentObjectProperty)documentObjectUpdateParameter.GetProperty().TargetProperty;
    if (property == null)
      throw new Exception(ResourceStrings2.DecodeString(1197420465));
    switch (property.Code)
    {
      case ExcelModel.ExcelDocumentObjectPropertyCode.TextColor:
        if (documentObjectUpdateParameter.Value is Cyledex.Toolkit.Documents.Color textColor)
        {
          documentObjectPropertyValues.SetFontColor(textColor);
        }
        else
        {
          executionContext.LogWarning(ResourceStrings2.DecodeString(1197420438));
        }
        break;
      case ExcelModel.ExcelDocumentObjectPropertyCode.Bold:
        if (!TryConvertToBoolean(documentObjectUpdateParameter.Value, out bool bold))
          executionContext.LogWarning(ResourceStrings2.DecodeString(1197420350));
        documentObjectPropertyValues.SetFontBold(bold);
        break;
      case ExcelModel.ExcelDocumentObjectPropertyCode.Italic:
        if (!TryConvertToBoolean(documentObjectUpdateParameter.Value, out bool italic))
          executionContext.LogWarning(ResourceStrings2.DecodeString(1197420357));
        documentObjectPropertyValues.SetFontItalics(italic);
        break;
      case ExcelModel.ExcelDocumentObjectPropertyCode.Underline:
        if (!TryConvertToBoolean(documentObjectUpdateParameter.Value, out bool underline))
          executionContext.LogWarning(ResourceStrings2.DecodeString(1197419750));
        documentObjectPropertyValues.SetFontUnderline(underline);
        break;
      case ExcelModel.ExcelDocumentObjectPropertyCode.FontSize:
        if (!TryConvertToDouble(documentObjectUpdateParameter.Value, out double fontSize))
          executionContext.LogWarning(ResourceStrings2.DecodeString(1197419526));
        documentObjectPropertyValues.SetFontSizePoints(fontSize);
        break;
      case ExcelModel.ExcelDocumentObjectPropertyCode.CellBackgroundColor:
        if (documentObjectUpdateParameter.Value is Cyledex.Toolkit.Documents.Color backgroundColor)
        {
          documentObjectPropertyValues.SetFillColor(backgroundColor);
        }
        else
        {
          executionContext.LogWarning(ResourceStrings2.DecodeString(1197419950));
        }
        break;
    }
  }

  /// <summary>
  /// Null returns false with 0.0. A bool converts, so true gives 1.0. Only InvalidCastException and
  /// FormatException are caught; anything else propagates.
  /// </summary>
  private bool TryConvertToDouble(object valueToConvert, out double convertedValue)
  {
    if (valueToConvert == null)
    {
      convertedValue = 0.0;
      return false;
    }

    try
    {
      convertedValue = Convert.ToDouble(valueToConvert);
      return true;
    }
    catch (Exception exception) when (exception is InvalidCastException || exception is FormatException)
    {
      convertedValue = 0.0;
      return false;
    }
  }

  /// <summary>
  /// Null returns false. Numbers convert as nonzero means true, so 2 gives true. Strings must read
  /// "true" or "false", ignoring case, otherwise a FormatException yields false.
  /// </summary>
  private bool TryConvertToBoolean(object valueToConvert, out bool convertedValue)
  {
    if (valueToConvert == null)
    {
      convertedValue = false;
      return false;
    }

    try
    {
      convertedValue = Convert.ToBoolean(valueToConvert);
      return true;
    }
    catch (Exception exception) when (exception is InvalidCastException || exception is FormatException)
    {
      convertedValue = false;
      return false;
    }
  }
}
