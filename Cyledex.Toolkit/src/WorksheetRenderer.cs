/*
 * Renders a sheet model into an OpenXML worksheet by rebuilding its SheetData row by row and
 * adding pictures to the target drawings part. WriteRows walks the model's items in
 * row-then-column order. For each cell it clones the template row and cell attributes, writes a
 * formula or a typed value, and then writes each image annotation. Each image clones a placeholder
 * anchor from templateAnchors, embeds the image bytes in a new image part and pins the anchor to
 * the cell. It then resizes the image according to the size mode and gives it the next free
 * drawing id from the lastDrawingId counter. Table ranges are updated last so they match the
 * rendered regions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Cyledex.Toolkit.Reporting.Execution;
using Cyledex.Toolkit.Reporting.Model;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing.Spreadsheet;
using DocumentFormat.OpenXml.Office2019.Drawing.SVG;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Blip = DocumentFormat.OpenXml.Drawing.Blip;
using Extents = DocumentFormat.OpenXml.Drawing.Extents;
using Transform2D = DocumentFormat.OpenXml.Drawing.Transform2D;
using Picture = DocumentFormat.OpenXml.Drawing.Spreadsheet.Picture;
using NonVisualDrawingProperties = DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualDrawingProperties;
using FromMarker = DocumentFormat.OpenXml.Drawing.Spreadsheet.FromMarker;
using ToMarker = DocumentFormat.OpenXml.Drawing.Spreadsheet.ToMarker;

internal sealed class WorksheetRenderer
{
	private readonly WorkbookPart 				workbookPart;
	private readonly WorksheetPart 				worksheetPart;
	private readonly ExportContext2 			exportContext;
	private readonly DateCellHandler 			dateCellHandler;
	private readonly TemplateExecutionContext 	executionContext;
	/// <summary>
	/// Placeholder drawing anchors keyed by image element id; WriteImage clones an entry and never
	/// changes the stored one, so one placeholder can serve many images.
	/// </summary>
	private readonly Dictionary<int, OpenXmlCompositeElement> 
	                                  			templateAnchors;
	/// <summary>
	/// Highest non-visual drawing id used so far in the target drawings part; WriteImage
	/// pre-increments it, so ids stay unique within that part.
	/// </summary>
	private int 								lastDrawingId;

	public WorksheetRenderer(WorksheetPart worksheetPart, ExportContext2 exportContext, WorkbookPart workbookPart, DateCellHandler dateCellHandler, TemplateExecutionContext executionContext, Dictionary<int, OpenXmlCompositeElement> templateAnchors)
	{
		this.worksheetPart = worksheetPart;
		this.exportContext = exportContext;
		this.workbookPart = workbookPart;
		this.dateCellHandler = dateCellHandler;
		this.executionContext = executionContext;
		this.templateAnchors = templateAnchors;
		InitializeLastDrawingId();
	}

	/// <summary>
	/// Seeds the id counter from the ids already present in the target sheet's drawings, so new
	/// pictures don't collide with template pictures. With ids 2 and 5 present it becomes 5, and
	/// the next picture gets 6; with no drawings part or no ids it stays 0.
	/// </summary>
	private void InitializeLastDrawingId()
	{
		lastDrawingId = 0;

		WorksheetPart targetWorksheetPart = exportContext.GetTarget().WorksheetPart;
		if (targetWorksheetPart != null && targetWorksheetPart.DrawingsPart != null)
			lastDrawingId = (int) targetWorksheetPart.DrawingsPart.WorksheetDrawing.Descendants<NonVisualDrawingProperties>().Select(p => p.Id?.Value ?? 0U).DefaultIfEmpty(0U).Max();
	}

	/// <summary>
	/// Rendering entry point; returns without doing anything when the worksheet has no SheetData.
	/// </summary>
	public void WriteRows()
	{
		CellModel cellModel;

		SheetData sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();
		if (sheetData == null)
			return;

		// Existing template rows are dropped because every row is rebuilt from the model; the
		// template rows survive only as the clone source reached through each CellModel's cell.
		sheetData.RemoveAllChildren();

		Dictionary<int, Row> rowsDict = new Dictionary<int, Row>();
		// Sorting by row, then column means rows are appended in ascending order and cells within
		// a row in column order, which SpreadsheetML requires. The dictionary maps a zero-based
		// row to the Row already created for it.
		foreach (PositionedItem item in exportContext.GetSheetModel().GetItems().OrderBy(p => p.Anchor.GetRow()).ThenBy(p => p.Anchor.GetColumn()))
		{
			cellModel = item as CellModel;
			if (cellModel == null)
				throw new Exception(string.Format(ResourceStrings2.DecodeString(1197419980), (object) item.GetType().Name, (object) item.Region.GetRow(), (object) item.Region.GetColumn()));

			// An empty cell writes no cell element, but its annotations are still rendered below.
			if (!cellModel.IsEmpty())
				WriteCell(cellModel, sheetData, rowsDict);

			if (cellModel.HasAnnotations())
			{
				foreach (CellAnnotation annotation in cellModel.Annotations)
					WriteImage(cellModel, annotation, exportContext);
			}
		}
		// Runs after all cells are written so each table reference reflects its final region.
		UpdateTableReferences();
	}

	/// <summary>
	/// Finds or creates the Row for the cell's model row, then appends the new cell to it. A
	/// formula takes precedence over a value; with neither, the cell keeps only its reference and
	/// style.
	/// </summary>
	private void WriteCell(CellModel cellModel, SheetData sheetData, Dictionary<int, Row> rowsDict)
	{
		Dictionary<int, Row> rows = rowsDict;
		CellAddress region = cellModel.Region;
		Row row;
		if (!rows.TryGetValue(region.GetRow(), out row))
		{
			// A shallow clone keeps the template row's attributes, such as height or style,
			// without copying its cells; a plain Row is used when there is no template cell.
			row = cellModel.GetCell()?.Parent as Row;
			row = row != null ? (Row) row.CloneNode(false) : new Row();
			Row newRow = row;
			region = cellModel.Region;
			// Model rows are zero-based and RowIndex is one-based, so model row 0 becomes RowIndex
			// 1.
			newRow.RowIndex = (UInt32Value) (uint) (region.GetRow() + 1);
			sheetData.AppendChild<Row>(row);
			Dictionary<int, Row> dictionary = rowsDict;
			region = cellModel.Region;
			dictionary.Add(region.GetRow(), row);
		}
		Cell cell = CreateCell(cellModel);
		row.AppendChild<Cell>(cell);
		if (cellModel.GetFormula() != null)
			cell.CellFormula = new CellFormula(cellModel.GetFormula());
		else if (cellModel.GetValue() != null)
			SetCellValue(cell, cellModel);
	}

	/// <summary>
	/// Shallow-clones the template cell so its attributes carry over, then overwrites the reference
	/// with the model position. The style index is set only when positive; otherwise the cloned
	/// template style, or none, remains.
	/// </summary>
	private Cell CreateCell(CellModel cellModel)
	{
		Cell cell = cellModel.GetCell() != null ? (Cell) cellModel.GetCell().CloneNode(false) : new Cell();
		string columnAndRowIdentifier = RangeParser.FormatAddress(cellModel.Region.GetRow(), cellModel.Region.GetColumn());
		cell.CellReference = (StringValue) columnAndRowIdentifier;
		if (cellModel.GetStyleIndex() > 0U)
			cell.StyleIndex = (UInt32Value) cellModel.GetStyleIndex();
		return cell;
	}

	/// <summary>
	/// The cloned anchor is appended to the target drawings part before its parts are checked. When
	/// the Picture, Blip or non-visual properties are missing, a warning is logged and the clone
	/// stays as copied. Otherwise the image bytes are stored and linked, the anchor is moved to the
	/// cell, and the image is resized and numbered.
	/// </summary>
	private void WriteImage(CellModel cellModel, CellAnnotation annotation, ExportContext2 context)
	{
		OpenXmlCompositeElement openXmlCompositeElement1;
		if (!(annotation is ImageItem imageItem))
			throw new Exception(ResourceStrings2.DecodeString(1197419808));
		// Both the target worksheet part and its drawings part must already exist; this method
		// never creates them.
		DrawingsPart drawingsPart = (context.GetTarget().WorksheetPart ?? throw new Exception(ResourceStrings2.DecodeString(1197419796))).DrawingsPart;
		if (drawingsPart == null)
			throw new Exception(ResourceStrings2.DecodeString(1197419892));
		if (templateAnchors == null)
			throw new Exception(ResourceStrings2.DecodeString(1197413012));
		if (!templateAnchors.TryGetValue(imageItem.GetElementId(), out OpenXmlCompositeElement placeholderOpenXmlElem))
			throw new Exception(string.Format(ResourceStrings2.DecodeString(1197413072), (object) imageItem.GetElementId(), (object) ResourceStrings2.DecodeString(1197412973)));
		openXmlCompositeElement1 = (OpenXmlCompositeElement) placeholderOpenXmlElem.Clone();
		drawingsPart.WorksheetDrawing.AppendChild<OpenXmlCompositeElement>(openXmlCompositeElement1);
		Picture picture = openXmlCompositeElement1.Descendants<Picture>().FirstOrDefault<Picture>();
		if (picture == null)
		{
			executionContext.LogWarning(string.Format(ResourceStrings2.DecodeString(1197412976), (object) typeof (Picture)));
		}
		else
		{
			Blip blip = openXmlCompositeElement1.Descendants<Blip>().FirstOrDefault<Blip>();
			if (blip == null)
			{
				executionContext.LogWarning(string.Format(ResourceStrings2.DecodeString(1197412976), (object) typeof (Blip)));
			}
			else
			{
				NonVisualDrawingProperties nonVisualProps = picture.GetFirstChild<NonVisualPictureProperties>()?.GetFirstChild<NonVisualDrawingProperties>();
				if (nonVisualProps == null)
				{
					executionContext.LogWarning(string.Format(ResourceStrings2.DecodeString(1197412976), (object) typeof (NonVisualDrawingProperties)));
				}
				else
				{
					// Images were turned into PNG (ImageInspector.ToPng); barcodes are SVG.
					PartTypeInfo imagePartType = imageItem.IsSvg() ? ImagePartType.Svg : ImagePartType.Png;
					// Each image gets its own new part; the relationship id returned for it is
					// what the picture's blip refers to.
					ImagePart imagePart = OpenXmlSupportedRelationshipExtensions.AddImagePart<DrawingsPart>(drawingsPart, imagePartType, (string) null);
					string relationshipId = drawingsPart.GetIdOfPart((OpenXmlPart) imagePart);
					if (imageItem.ImageData != null)
						imagePart.FeedData((Stream) new MemoryStream(imageItem.ImageData));
					blip.Embed = (StringValue) relationshipId;
					// An SVG blip extension, when present, must point to the same part as the main
					// blip, or it would keep referring to the placeholder's image.
					SVGBlip svgBlip = blip.Descendants<SVGBlip>().FirstOrDefault<SVGBlip>();
					if (svgBlip != null)
						svgBlip.Embed = (StringValue) relationshipId;
					OneCellAnchor one;
					// Both supported anchor types end up as a OneCellAnchor placed at the cell's
					// anchor, so ResizeImage only has to handle one shape of element.
					if (openXmlCompositeElement1 is OneCellAnchor oneCellAnchor)
						one = PlaceOneCellAnchor(oneCellAnchor, picture, cellModel);
					else if (openXmlCompositeElement1 is TwoCellAnchor twoCellAnchor)
						one = ConvertToOneCellAnchor(twoCellAnchor, picture, cellModel);
					else if (openXmlCompositeElement1 is AbsoluteAnchor)
						throw new NotImplementedException(string.Format(ResourceStrings2.DecodeString(1197419264), (object) typeof (AbsoluteAnchor)));
					else
						throw new Exception(string.Format(ResourceStrings2.DecodeString(1197413278), (object) openXmlCompositeElement1.GetType()));
					if (imageItem.GetInstance() is ImageElementInstance elementInstance)
						ResizeImage(one, imageItem, elementInstance);
					nonVisualProps.Id = (UInt32Value) (uint) ++lastDrawingId;
				}
			}
		}
	}

	/// <summary>
	/// Sets both the anchor's Extent and the picture transform's Extents to the same new size in
	/// EMUs. Nothing changes when there is no image data or the mode keeps the placeholder size.
	/// </summary>
	private void ResizeImage(OneCellAnchor anchor, ImageItem imageItem, ImageElementInstance instance)
	{
		if (imageItem.ImageData == null || instance.ImageNode.GetSizeMode() == ImageSizeMode.UsePlaceholderSize)
			return;
		long imageWidth;
		long imageHeight;
		double imageAspectRatio;
		double horizontalResolution;
		double verticalResolution;
		try
		{
			ImageInspector.GetImageInfo(imageItem.ImageData, out int widthInPixels, out int heightInPixels, out horizontalResolution, out verticalResolution);
			imageWidth = widthInPixels;
			imageHeight = heightInPixels;
			imageAspectRatio = (double) imageWidth / (double) imageHeight;
		}
		catch
		{
			imageWidth = 0L;
			imageHeight = 0L;
			imageAspectRatio = 1d;
			horizontalResolution = 96d;
			verticalResolution = 96d;
			executionContext.LogWarning(string.Concat(ResourceStrings2.DecodeString(1197413375), instance.ImageNode.Id, ResourceStrings2.DecodeString(1197413164)));
		}
		Extent extent = anchor.Descendants<Extent>().FirstOrDefault<Extent>() ?? throw new Exception(ResourceStrings2.DecodeString(1197413151));
		Extents extents = anchor.Descendants<Extents>().FirstOrDefault<Extents>() ?? throw new Exception(ResourceStrings2.DecodeString(1197413233));
		long placeholderWidth = (extents.Cx ?? throw new Exception(ResourceStrings2.DecodeString(1197412520))).Value;
		long placeholderHeight = (extents.Cy ?? throw new Exception(ResourceStrings2.DecodeString(1197412540))).Value;
		// A placeholder of 2000 by 1000 EMU has a ratio of 2.0; comparing it with the image ratio
		// decides which side limits a fit.
		double placeholderAspectRatio = (double) placeholderWidth / (double) placeholderHeight;
		long newWidth;
		long newHeight;
		switch (instance.ImageNode.GetSizeMode())
		{
			case ImageSizeMode.UsePlaceholderSize:
				return;
			case ImageSizeMode.FitPlaceholderWidth:
				newWidth = placeholderWidth;
				newHeight = (long) (placeholderWidth / imageAspectRatio);
				break;
			case ImageSizeMode.FitPlaceholderHeight:
				newWidth = (long) (placeholderHeight * imageAspectRatio);
				newHeight = placeholderHeight;
				break;
			case ImageSizeMode.UseImageSize:
				// Pixels are converted to EMUs at 914400 per inch. For example, 192 px at 96 DPI
				// gives 192 * 914400 / 96 = 1828800 EMU, or 2 inches.
				newWidth = (long) (imageWidth * 914400L / horizontalResolution);
				newHeight = (long) (imageHeight * 914400L / verticalResolution);
				break;
			case ImageSizeMode.FitPlaceholder:
				// A wider image is limited by width. With a placeholder of 2000 by 1000 and an
				// image ratio of 4, the result is 2000 by 500. Otherwise height limits it: with an
				// image ratio of 1, the result is 1000 by 1000.
				if (placeholderAspectRatio < imageAspectRatio)
				{
					newWidth = placeholderWidth;
					newHeight = (long) (newWidth / imageAspectRatio);
					break;
				}
				newHeight = placeholderHeight;
				newWidth = (long) (newHeight * imageAspectRatio);
				break;
			case ImageSizeMode.TryUseImageSizeOrFitPlaceholder:
				newWidth = (long) (imageWidth * 914400L / horizontalResolution);
				newHeight = (long) (imageHeight * 914400L / verticalResolution);
				// Natural size is kept unless it overflows. A wider-than-placeholder image that is
				// too wide is shrunk to the width. Otherwise an image that is too tall is shrunk
				// to the height, keeping its ratio in both cases.
				if (newWidth > placeholderWidth && imageAspectRatio >= placeholderAspectRatio)
				{
					newWidth = placeholderWidth;
					newHeight = (long) (newWidth / imageAspectRatio);
					break;
				}
				if (newHeight > placeholderHeight)
				{
					newHeight = placeholderHeight;
					newWidth = (long) (newHeight * imageAspectRatio);
					break;
				}
				break;
			default:
				throw new Exception(string.Format(ResourceStrings2.DecodeString(1197412480), (object) instance.ImageNode.GetSizeMode()));
		}
		Int64Value int64Value1;
		extents.Cx = int64Value1 = (Int64Value) newWidth;
		extent.Cx = int64Value1;
		extents.Cy = int64Value1 = (Int64Value) newHeight;
		extent.Cy = int64Value1;
	}

	/// <summary>
	/// DrawingML markers are zero-based like the model anchor, so the row and column are written
	/// without the +1 that RowIndex needs. Missing marker elements are created first so the
	/// assignments have a target.
	/// </summary>
	private OneCellAnchor PlaceOneCellAnchor(OneCellAnchor oneCellAnchor, Picture picture, CellModel cellModel)
	{
		if (oneCellAnchor.FromMarker == null)
			oneCellAnchor.FromMarker = new FromMarker();
		if (oneCellAnchor.FromMarker.RowId == null)
			oneCellAnchor.FromMarker.RowId = new RowId();
		if (oneCellAnchor.FromMarker.ColumnId == null)
			oneCellAnchor.FromMarker.ColumnId = new ColumnId();
		oneCellAnchor.FromMarker.RowId.Text = cellModel.Anchor.GetRow().ToString();
		oneCellAnchor.FromMarker.ColumnId.Text = cellModel.Anchor.GetColumn().ToString();
		return oneCellAnchor;
	}

	/// <summary>
	/// Builds a OneCellAnchor in the same parent and moves over every child except the ToMarker.
	/// The new anchor is appended before the old one is removed, because the parent is no longer
	/// reachable after removal.
	/// </summary>
	private OneCellAnchor ConvertToOneCellAnchor(TwoCellAnchor twoCellAnchor, Picture picture, CellModel cellModel)
	{
		OneCellAnchor oneCellAnchor1 = new OneCellAnchor();
		twoCellAnchor.Parent.AppendChild<OneCellAnchor>(oneCellAnchor1);
		twoCellAnchor.Remove();
		foreach (OpenXmlElement openXmlElement in twoCellAnchor.Where<OpenXmlElement>(x => !(x is ToMarker)).ToArray<OpenXmlElement>())
		{
			openXmlElement.Remove();
			oneCellAnchor1.AddChild(openXmlElement);
		}
		OpenXmlCompositeElement openXmlCompositeElement1 = (OpenXmlCompositeElement) oneCellAnchor1;
		// A OneCellAnchor needs an explicit extent; it is copied from the picture's transform size
		// so the picture keeps its placeholder dimensions until ResizeImage runs.
		Extent extent1 = new Extent();
		openXmlCompositeElement1.AddChild((OpenXmlElement) extent1);
		Transform2D transform2D1 = picture.ShapeProperties?.Transform2D;
		if (transform2D1 == null)
			throw new Exception(string.Format(ResourceStrings2.DecodeString(1197412580), (object) typeof (Transform2D)));
		if (transform2D1.Extents == null)
			throw new Exception(string.Format(ResourceStrings2.DecodeString(1197412580), (object) typeof (Extents)));
		extent1.Cx = transform2D1.Extents.Cx;
		extent1.Cy = transform2D1.Extents.Cy;
		if (oneCellAnchor1.FromMarker == null)
			oneCellAnchor1.FromMarker = new FromMarker();
		if (oneCellAnchor1.FromMarker.RowId == null)
			oneCellAnchor1.FromMarker.RowId = new RowId();
		if (oneCellAnchor1.FromMarker.ColumnId == null)
			oneCellAnchor1.FromMarker.ColumnId = new ColumnId();
		RowId rowId = oneCellAnchor1.FromMarker.RowId;
		int num = cellModel.Anchor.GetRow();
		string str1 = num.ToString();
		rowId.Text = str1;
		ColumnId columnId = oneCellAnchor1.FromMarker.ColumnId;
		num = cellModel.Anchor.GetColumn();
		string str2 = num.ToString();
		columnId.Text = str2;
		return oneCellAnchor1;
	}

	/// <summary>
	/// Converts the model value to cell text and a cell data type chosen by the value kind. A kind
	/// outside the four handled ones throws.
	/// </summary>
	private void SetCellValue(Cell cell, CellModel cellModel)
	{
		object value;
		string text;
		CellValues dataType;
		switch (cellModel.GetValueType())
		{
			case CellValueKind.Boolean:
				value = cellModel.GetValue();
				// A non-bool value under the Boolean kind is written with the same text as false.
				text = value is bool flag ? (flag ? ResourceStrings2.DecodeString(1197406676) : ResourceStrings2.DecodeString(1197406684)) : ResourceStrings2.DecodeString(1197406684);
				dataType = CellValues.Boolean;
				break;
			case CellValueKind.Text:
				value = cellModel.GetValue();
				if (value is string stringValue)
					text = stringValue;
				else if (value == null)
					text = string.Empty;
				else
					text = cellModel.GetValue().ToString();
				dataType = CellValues.String;
				break;
			case CellValueKind.Number:
				value = cellModel.GetValue();
				if (value is short || value is ushort || value is int || value is uint || value is long || value is ulong || value is float || value is double || value is decimal)
				{
					// The invariant culture keeps the decimal point fixed, so 1.5 is written as
					// "1.5" whatever the current culture is.
					text = Convert.ToString(cellModel.GetValue(), (IFormatProvider) CultureInfo.InvariantCulture);
					dataType = CellValues.Number;
				}
				else if (value is string numberText && numberText.Equals(string.Empty))
				{
					text = string.Empty;
					dataType = CellValues.Date;
				}
				else if (value == null)
				{
					text = ResourceStrings2.DecodeString(1197412557);
					dataType = CellValues.String;
				}
				else
				{
					text = ResourceStrings2.DecodeString(1197412569);
					dataType = CellValues.String;
				}
				break;
			case CellValueKind.DateTime:
				value = cellModel.GetValue();
				if (value is DateTime dateTime)
				{
					text = dateTime.ToString(ResourceStrings2.DecodeString(1197407185));
					dataType = CellValues.Date;
					// Date cells also get a date number format through the handler, so the stored
					// value is shown as a date.
					dateCellHandler.ApplyDateNumberFormat(cell);
				}
				else if (value is string dateText && dateText.Equals(string.Empty))
				{
					text = string.Empty;
					dataType = CellValues.Date;
				}
				else if (value == null)
				{
					text = ResourceStrings2.DecodeString(1197412557);
					dataType = CellValues.String;
				}
				else
				{
					text = ResourceStrings2.DecodeString(1197412569);
					dataType = CellValues.String;
				}
				break;
			default:
				throw new Cyledex.InvalidValueException<CellValueKind>(cellModel.GetValueType());
		}
		cell.CellValue = new CellValue(text);
		cell.DataType = (EnumValue<CellValues>) dataType;
	}

	/// <summary>
	/// Sets each table's ref attribute to its model region, so a table whose region grew or shrank
	/// during rendering covers the rows actually written.
	/// </summary>
	private void UpdateTableReferences()
	{
		foreach (TableItem tableItem in exportContext.GetSheetModel().GetTables())
		{
			CellAddress region = tableItem.Region;
			string reference = region.ToReference();
			tableItem.GetTablePart().Table.Reference = (StringValue) reference;
		}
	}
}
