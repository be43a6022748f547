/*
 * Builds object-model shapes from VML elements for the importer. Every CreateShape overload passes
 * its element and that element's Style to BuildShape. Rectangles flagged as horizontal then get
 * their position and wrapping overridden. Shape types are kept by id in a dictionary that is
 * created on the first registration.
 */
using System.Collections.Generic;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Vml;
using Shapes = Cyledex.Documents.ObjectModel.Shapes;

// ReSharper disable once CheckNamespace
internal sealed partial class DocumentImporter
{
	private sealed partial class VmlShapeConverter
	{
		private readonly DocumentImporter importer;
		/// <summary>
		/// Stays null until a shape type with an id is registered.
		/// </summary>
		private Dictionary<string, Shapetype> shapeTypes;

		public VmlShapeConverter(DocumentImporter documentImporter)
		{
			importer = documentImporter;
		}

		internal Shapes.ShapeBase CreateShape(OpenXmlPart part, Shape shape)
		{
			return BuildShape(part, shape, shape.Style);
		}

		internal Shapes.ShapeBase CreateShape(OpenXmlPart part, Line line)
		{
			return BuildShape(part, line, line.Style);
		}

		internal Shapes.ShapeBase CreateShape(OpenXmlPart part, Rectangle rectangle)
		{
			var shape = BuildShape(part, rectangle, rectangle.Style);
			// The override applies only when Horizontal is explicitly true. A missing or false
			// flag keeps the positioning from BuildShape.
			if (rectangle.Horizontal != null && rectangle.Horizontal.HasValue && rectangle.Horizontal.Value)
			{
				// This behavior has been discovered for Open XML. This implementation change is due to the fact that for Word the Rectangle is an entire line that has inside our rectangle.
				shape.HorizontalPosition = Shapes.HorizontalPosition.Aligned(Shapes.HorizontalPositionAlignment.Center,
					Shapes.HorizontalPositionPositioningBase.Column);
				shape.VerticalPosition = Shapes.VerticalPosition.AbsoluteOffset(0, Shapes.VerticalPositionPositioningBase.Line);
				shape.TextWrappingStyle = Shapes.TextWrappingStyle.TopAndBottom;
			}

			return shape;
		}

		internal Shapes.ShapeBase CreateShape(OpenXmlPart part, RoundRectangle roundRectangle)
		{
			return BuildShape(part, roundRectangle, roundRectangle.Style);
		}

		internal void RegisterShapeType(Shapetype shapeType)
		{
			// Shape types without an id are ignored, since they could not be stored by key.
			if (!shapeType.Id.HasValue)
			{
				return;
			}
			if (shapeTypes == null)
			{
				shapeTypes = new Dictionary<string, Shapetype>();
			}

			// The indexer replaces any earlier shape type with the same id, so the last
			// registration wins.
			shapeTypes[shapeType.Id] = shapeType;
		}
	}
}
