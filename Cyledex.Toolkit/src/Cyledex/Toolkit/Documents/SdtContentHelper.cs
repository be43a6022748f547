using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using A = DocumentFormat.OpenXml.Drawing;
using Pic = DocumentFormat.OpenXml.Drawing.Pictures;
using Wp = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using Wps = DocumentFormat.OpenXml.Office2010.Word.DrawingShape;
using Svg = DocumentFormat.OpenXml.Office2019.Drawing.SVG;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Word utility methods
	/// </summary>
	internal static class SdtContentHelper
	{
		/// <summary>
		/// Clones the specified elements
		/// </summary>
		/// <param name="arg">Elements to clone</param>
		/// <returns>Cloned elements</returns>
		public static OpenXmlElement[] CloneElements(IEnumerable<OpenXmlElement> arg)
		{
			return arg.Select(a => (OpenXmlElement) a.Clone()).ToArray();
		}

		/// <summary>
		/// Returns container element (table cell) which contains the specified SDT element and depth of its nesting.
		/// Only the first SDT or table cell child of the SDT content is inspected.
		/// </summary>
		/// <param name="sdt"> SDT to find container element of.</param>
		/// <param name="nestingLevel">Container element nesting level </param>
		/// <returns></returns>
		public static TableCell FindNestedTableCell(SdtElement sdt, out int nestingLevel) 
		{
			// Counts SDT layers down to the cell: a cell directly in this SDT's content gives 1, a
			// cell one SDT deeper gives 2. It stays 1 when no cell is found, so check the result
			// for null before using the level.
			nestingLevel = 1;
			// Every branch of the loop returns, so only the first child that is an SDT or a cell
			// is ever examined. Later siblings are ignored, even when the first SDT holds no cell.
			foreach (var e in GetSdtContentElement(sdt).Elements().Where(a => a is SdtElement || a is TableCell))
			{
				if (e is TableCell cell)
				{
					return cell;
				}

				var sourceCell = FindNestedTableCell((SdtElement)e, out var childNestingLevel);
				if (sourceCell != null)
				{
					nestingLevel = childNestingLevel + 1;
				}

				return sourceCell;
			}
            
			return null;
		}
        
		/// <summary>
		/// Returns SDT element content.
		/// </summary>
		/// <param name="sdt">SDT element to get content from.</param>
		/// <returns>SDT element content.</returns>
		public static OpenXmlCompositeElement GetSdtContentElement(SdtElement sdt)
		{
			return sdt.Elements().FirstOrDefault(
				b => b is SdtContentBlock || b is SdtContentCell || 
				     b is SdtContentRow || b is SdtContentRun || b is SdtContentRunRuby) as OpenXmlCompositeElement;
		}

		/// <summary>
		/// Adds child elements to SDT element.
		/// </summary>
		/// <param name="sdt">SDT element to add children to.</param>
		/// <param name="children">Child elements to add.</param>
		public static void AppendToSdtContent(SdtElement sdt, IEnumerable<OpenXmlElement> children)
		{
			var container = GetSdtContentElement(sdt);

			foreach (var child in children)
			{
				container.AppendChild(child);
			}
		}

		/// <summary>
		/// Drops SDT containers
		/// </summary>
		/// <param name="sdt">SDT element to drop containers of.</param>
		/// <returns>SDT element which acts as a container. </returns>
		public static SdtElement UnwrapNestedSdt(SdtElement sdt)
		{
			if (sdt.SdtProperties == null || PropertyLookup.FindChild(sdt.SdtProperties, XmlNames10.DefaultName) == null)
			{
				return sdt;
			}

			// This takes the first SDT descendant in document order at any depth, not only a
			// direct child.
			var wrappingSdt = sdt.Descendants<SdtElement>().FirstOrDefault();
			if (wrappingSdt == null)
			{
				return sdt;
			}

			if (wrappingSdt.SdtProperties == null || PropertyLookup.FindChild(wrappingSdt.SdtProperties, XmlNames10.SecondaryName) == null)
			{
				return sdt;
			}

			// The outer SDT is replaced by its content, so the inner SDT found above takes its
			// place in the tree.
			RemoveSdtWrapper(sdt);

			return wrappingSdt;
		}

		/// <summary>
		/// Drops SDT element wrapper.
		/// </summary>
		/// <param name="sdt">SDT element to drop wrapper of.</param>
		public static void RemoveSdtWrapper(SdtElement sdt)
		{
			var wrapper = GetSdtContentElement(sdt);
			// The children are copied to an array before removal. Open XML will not insert an
			// element that still has a parent, and ChildElements changes while nodes are moved.
			var children = wrapper.ChildElements.ToArray();

			wrapper.RemoveAllChildren();
			// Each child goes in front of the SDT in turn, so the original order is kept. If the
			// SDT has no recognised content element, the wrapper is null and this call throws.
			foreach (var child in children)
			{
				sdt.InsertBeforeSelf(child);
			}
			sdt.Remove();
		}

		/// <summary>
		/// Moves the table cell content (except its properties) before the cell and removes the cell.
		/// </summary>
		/// <param name="cell">Table cell to drop.</param>
		public static void UnwrapTableCell(TableCell cell)
		{
			//remove everything except TableCellProperties
			var elements = cell.ChildElements.Where(e => !(e is TableCellProperties)).ToArray();

			PropertyLookup.Detach(elements);

			foreach (var element in elements)
			{
				cell.InsertBeforeSelf(element);
			}

			cell.Remove();
		}
        
		/// <summary>
		/// Wraps SdtElement into TableCell
		/// </summary>
		/// <typeparam name="CT"><see cref="TableCell"/> or <see cref="TableRow"/></typeparam>
		/// <typeparam name="CPT"><see cref="TableCellProperties"/> or <see cref="TableRowProperties"/></typeparam>
		/// <param name="sdt">SDT element to wrap.</param>
		public static void WrapSdtInChild<CT, CPT>(SdtElement sdt)
			where CT : OpenXmlElement 
			where CPT : OpenXmlCompositeElement
		{
			var content = (OpenXmlElement)GetSdtContentElement(sdt);
			var cell = content.GetFirstChild<CT>();
			if (cell == null)
			{
				throw new Exception(String.Format(Strings.SdtWrapperFirstChildMissing, typeof(CT)));
			}

			// Only the properties stay on the cell. Everything else is detached now and later put
			// inside the SDT content, in the cell's former place.
			var cellProperties = DetachChildrenExcept<CPT>(cell);

			// The cell must be detached before InsertAfterSelf, and the SDT before AppendChild.
			// Open XML rejects elements that already have a parent.
			cell.Remove();
			sdt.InsertAfterSelf(cell);
			sdt.Remove();
            
			cell.AppendChild(sdt);
			// The content element now sits inside the cell, through the SDT. The result is cell >
			// properties, SDT > content > the cell's former children.
			content.Append(cellProperties);
		}

		/// <summary>
		/// Wraps SdtElement into its first descendant TableCell
		/// </summary>
		/// <typeparam name="DT"><see cref="TableCell"/> or <see cref="TableRow"/></typeparam>
		/// <typeparam name="DPT"><see cref="TableCellProperties"/> or <see cref="TableRowProperties"/></typeparam>
		/// <param name="sdt">SDT element to wrap.</param>
		public static void WrapSdtInDescendant<DT, DPT>(SdtElement sdt)
			where DT : OpenXmlElement 
			where DPT : OpenXmlCompositeElement
		{
			var cell = sdt.Descendants<DT>().FirstOrDefault();
			if (cell == null)
			{
				throw new Exception(String.Format(Strings.SdtUnwrapperFirstParentMissing, typeof(DT)));
			}

			// The parent is captured before the cell is removed. It may be nested deeper than the
			// SDT content element, and the cell's children return there.
			var content = (OpenXmlCompositeElement)cell.Parent;
			var cellProperties = DetachChildrenExcept<DPT>(cell);

			cell.Remove();
			sdt.InsertAfterSelf(cell);
			sdt.Remove();

			cell.AppendChild(sdt);
			content.Append(cellProperties);
		}

		/// <summary>
		/// Unwrap content control in-place, if it is located within <see cref="TableCell"/>
		/// </summary>
		/// <param name="sdt">The content control to unwrap.</param>
		public static void MoveCellSdtIntoTableCell(SdtElement sdt)
		{
			if (!(sdt is SdtCell))
			{
				return;
			}

			var cell = FindFirstCellParent(GetSdtContentElement(sdt));
			if (cell == null)
			{
				return;
			}

			var parent = (OpenXmlCompositeElement)cell.Parent;
			var cellProperties = DetachChildrenExcept<TableCellProperties>(cell);

			cell.Remove();
			sdt.InsertAfterSelf(cell);
			sdt.Remove();

			cell.AppendChild(sdt);
			parent.Append(cellProperties);
		}

		/// <summary>
		/// Recursively searches for the first <see cref="TableCell"/> among the specified element children
		/// </summary>
		/// <param name="element">The element to search within</param>
		/// <returns>The first <see cref="TableCell"/> among the specified element children.</returns>
		private static TableCell FindFirstCellParent(OpenXmlElement element)
		{
			foreach (var child in element)
			{
				switch (child)
				{
					case TableCell tableCell:
						return tableCell;
					
					// The search stops at a nested table, so the cells of an inner table are never
					// chosen. It is depth-first, and the first cell found wins.
					case Table _:
						return null;
				}

				if (!(child is OpenXmlCompositeElement composite))
				{
					continue;
				}
				
				var cell = FindFirstCellParent(composite);
				if (cell != null)
				{
					return cell;
				}
			}

			return null;
		}

		/// <summary>
		/// Replaces the specified element with the SDT element (dropping its wrapper) and moves the element into the SDT content.
		/// </summary>
		/// <param name="source">SDT element to use as a replacement.</param>
		/// <param name="template">Element to replace.</param>
		public static void ReplaceElementWithSdt(SdtElement source, OpenXmlElement template)
		{
			// This detaches the source and leaves its content empty, which InsertAfterSelf
			// requires. The former content stays in place of the source's old position.
			RemoveSdtWrapper(source);

			template.InsertAfterSelf(source);
			template.Remove();

			AppendToSdtContent(source, new[] { template });
		}

		/// <summary>
		/// Replaces the specified table cell with element supporting block level SDT and adds all child elements 
		/// of the specified <see cref="SdtElement"/> to this element (after all other child elements) preserving their
		/// order.
		/// </summary>
		/// <param name="template">Table cell to replace with.</param>
		/// <param name="sdtElement">SDT element to add children of.</param>
		public static void MoveSdtContentIntoCell(TableCell template, SdtElement sdtElement)
		{
			// After this the template is detached and holds only its properties. Its other
			// children now sit where the cell was.
			UnwrapTableCell(template);
			// This snapshot is taken before the template is appended, so the template is not moved
			// into itself. The SDT's old content ends up after the cell properties.
			var sdtElements = GetSdtContentElement(sdtElement).Elements().ToArray();
			PropertyLookup.Detach(sdtElements);
			AppendToSdtContent(sdtElement, new[] {template});

			foreach (var element in sdtElements)
			{
				template.AppendChild(element);
			}
		}

		/// <summary>
		/// Returns clones of the specified element children whose type differs from <typeparamref name="ET"/>.
		/// </summary>
		/// <param name="element">The element to search within.</param>
		/// <returns>Clones of the specified element children whose type differs from <typeparamref name="ET"/>.</returns>
		public static IEnumerable<OpenXmlElement> CloneChildrenExcept<ET>(OpenXmlElement element) 
			where ET : OpenXmlElement
		{
			return CloneChildrenExcept(typeof(ET), element);
		}

		/// <summary>
		/// Returns clones of the specified element children whose type differs from the specified type.
		/// </summary>
		/// <param name="type">The type to skip.</param>
		/// <param name="element">The element to search within.</param>
		/// <returns>Clones of the specified element children whose type differs from the specified type.</returns>
		public static IEnumerable<OpenXmlElement> CloneChildrenExcept(Type type, OpenXmlElement element)
		{
			// This is a lazy iterator, and nothing is cloned until it is enumerated. The type
			// match is exact, so subclasses of the skipped type are still cloned.
			foreach (var child in element.ChildElements.ToArray())
			{
				if (child.GetType() != type)
				{
					yield return child.CloneNode(true);
				}
			}
		}

		/// <summary>
		/// Removes all children of the specified element whose type differs from <typeparamref name="ET"/>.
		/// </summary>
		/// <param name="element">The element to search within.</param>
		/// <returns>The removed elements.</returns>
		public static IEnumerable<OpenXmlElement> DetachChildrenExcept<ET>(OpenXmlElement element) 
			where ET : OpenXmlElement
		{
			return DetachChildrenExcept(typeof(ET), element);
		}

		/// <summary>
		/// Removes all children of the specified element whose type differs from the specified type.
		/// </summary>
		/// <param name="type">The type to keep.</param>
		/// <param name="element">The element to search within.</param>
		/// <returns>The removed elements.</returns>
		public static IEnumerable<OpenXmlElement> DetachChildrenExcept(Type type, OpenXmlElement element)
		{
			// This runs eagerly, so children are removed even if the caller ignores the result.
			// The type comparison is exact.
			var notNull = (from child in element.ChildElements where child.GetType() != type select child).ToArray();
			foreach (var child in notNull)
			{
				child.Remove();
			}
			return notNull;
		}

		/// <summary>
		/// Puts <paramref name="other"/> in place of its parent <paramref name="element"/>, makes 
		/// <paramref name="element"/> its child and moves the children of <paramref name="other"/> 
		/// whose type differs from <typeparamref name="CPT"/> to <paramref name="element"/>.
		/// </summary>
		/// <param name="element">The parent element.</param>
		/// <param name="other">The child element to put in place of the parent.</param>
		public static void ReparentElement<CPT>(OpenXmlElement element, OpenXmlElement other)
			where CPT : OpenXmlElement
		{
			// Only a direct parent and child pair can be swapped this way.
			if (other.Parent != element)
			{
				throw new ArgumentException(Strings.SdtSingleLevelInvalidOperation);
			}

			var cellProperties = DetachChildrenExcept<CPT>(other);

			other.Remove();
			element.InsertAfterSelf(other);
			element.Remove();

			other.AppendChild(element);
			element.Append(cellProperties);
		}

		public static string GetCustomXmlPropertyValue(CustomXmlElement source, string propertyName, bool trimWhiteSpace)
		{
			if (source.CustomXmlProperties == null)
			{
				return null;
			}

			// SingleOrDefault throws when two properties share the same name.
			var attribute = source.CustomXmlProperties.ChildElements.SingleOrDefault(cp => cp.GetAttributes().Any(a => a.LocalName == "name" && a.Value == propertyName));

			string result = null;
			if (attribute != null)
			{
				result = attribute.GetAttributes().SingleOrDefault(a => a.LocalName == "val").Value;
			}

			// Trimming happens only on request, and a missing property still yields null.
			if (!trimWhiteSpace || result == null)
			{
				return result;
			}

			return result.Trim();
		}

		/// <summary>
		/// Creates inline Drawing element with size 100x50pt containing a picture
		/// </summary>
		/// <returns></returns>
		public static Drawing CreateInlineDrawing()
		{
			var inline1 = new Wp.Inline()
			{
				Extent = new Wp.Extent()
				{
					Cx = (long)Length.FromPoints(100).ToEmu(), Cy = (long)Length.FromPoints(50).ToEmu()
				},
				DocProperties = new Wp.DocProperties() {Id = 30U, Name = "Drawing1"},
				NonVisualGraphicFrameDrawingProperties = new Wp.NonVisualGraphicFrameDrawingProperties(
					new A.GraphicFrameLocks() {NoChangeAspect = true}), 
				Graphic = new A.Graphic(CreateGraphicData())
			};

			return new Drawing(inline1);
		}

		public static A.GraphicData CreateGraphicData() 
		{
			var data = new A.GraphicData(CreatePictureElement(0)){ Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture"};

			return data;
		}

		public static Pic.Picture CreatePictureElement(int rotation)
		{
			var pic = new Pic.Picture(
				new Pic.NonVisualPictureProperties(
					new Pic.NonVisualDrawingProperties()
					{
						Id = (UInt32Value) 231321346u, Name = "", Description = ""
					}, new Pic.NonVisualPictureDrawingProperties()),
				new Pic.BlipFill(
					CreateBlip(true),
					new A.Stretch(new A.FillRectangle())),
				new Pic.ShapeProperties(new A.Transform2D(
                        new A.Offset() { X = 0L, Y = 0L },
                        new A.Extents() { Cx = 999999L, Cy = 999999L }) 
                    { Rotation = rotation },
                    new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle }));

			return pic;
		}
		
		public static A.Blip CreateBlip(bool withSvg)
		{
			var blip = new A.Blip();
			if (withSvg)
			{
				blip.AppendChild(new A.BlipExtensionList(
					new A.Extension(new Svg.SVGBlip()) { Uri = "{96DAC541-7B7A-43D3-8B79-37D633B846F1}" }));
			}

			return blip;
		}

		public static void ConvertWordShapeToPicture(A.GraphicData data)
		{
			// A picture is already present, so calling this again does nothing.
			if (data.GetFirstChild<Pic.Picture>() != null)
			{
				return;
			}

			var wordShape = data.GetFirstChild<Wps.WordprocessingShape>();
			if (wordShape != null)
			{
				// The URI is switched together with the content, so the graphic data is read as a
				// picture.
				data.Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture";
				// The shape's rotation is carried over to the new picture. It defaults to 0 when
				// the shape has no transform.
				var rotation = wordShape.GetFirstChild<Wps.ShapeProperties>()
					?.GetFirstChild<A.Transform2D>()?.Rotation?.Value ?? 0;
				data.RemoveAllChildren();
				data.AppendChild(CreatePictureElement(rotation));
			}
			else
				throw new Exception(Strings.UnhandledCase);
		}

        public static void UnwrapDrawingFromAlternateContent(Drawing source)
        {
	        // This only applies when the drawing is in a Choice branch. The Fallback branch is
	        // discarded together with the AlternateContent.
	        if (!(source.Parent is AlternateContentChoice choice))
	        {
		        return;
	        }

	        if (!(choice.Parent is AlternateContent alternate))
	        {
		        throw new Exception(Strings.UnhandledCase);
	        }

	        // The drawing is detached before insertion, because elements with a parent cannot be
	        // inserted.
	        source.Remove();
	        alternate.InsertAfterSelf(source);
			alternate.Remove();
        }
        
		public static bool AddImageToPart(OpenXmlPart part, byte[] data, bool svg, [NotNullWhen(true)] out string relationshipId)
		{
			// Empty or null data creates no part and no relationship.
			if (data == null || data.Length == 0)
			{
				relationshipId = null;
				return false;
			}

			// Any data that is not SVG is stored as a JPEG part, whatever its real format.
			var partType = svg ? ImagePartType.Svg : ImagePartType.Jpeg;
			ImagePart imagePart;
			// AddImagePart is declared separately on each part type rather than on OpenXmlPart,
			// which is why each type needs its own case.
			switch (part)
			{
				case MainDocumentPart documentPart:
					imagePart = documentPart.AddImagePart(partType);
					break;
				case HeaderPart documentPart:
					imagePart = documentPart.AddImagePart(partType);
					break;
				case FooterPart documentPart:
					imagePart = documentPart.AddImagePart(partType);
					break;
				case EndnotesPart documentPart:
					imagePart = documentPart.AddImagePart(partType);
					break;
				case FootnotesPart documentPart:
					imagePart = documentPart.AddImagePart(partType);
					break;
				default:
					throw new Exception(string.Format(Strings.DocumentPartUnhandled, part.GetType()));
			}

			// The relationship already exists once the part is added, so the id can be read before
			// any data is written.
			relationshipId = part.GetIdOfPart(imagePart);
			imagePart.FeedData(new MemoryStream(data));
			return true;
		}
    }
}
