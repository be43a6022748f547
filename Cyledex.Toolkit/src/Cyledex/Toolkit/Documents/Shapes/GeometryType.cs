using System;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Shapes
{
	/// <summary>
	/// The geometry of a <see cref="Shape"/>: a DrawingML preset (named by its
	/// <see cref="GeometryNameAttribute"/> in PresetGeometry.xml), a custom geometry, or none.
	/// </summary>
	[ComVisible(true)]
	public enum GeometryType
	{
		None,
		Custom,
		[GeometryName("line")]
		Line,
		[GeometryName("rect")]
		Rectangle,
		[GeometryName("roundRect")]
		RoundRectangle,
	}

	/// <summary>
	/// The DrawingML preset name of a <see cref="GeometryType"/> member.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	internal sealed class GeometryNameAttribute : Attribute
	{
		public GeometryNameAttribute(string definitionFileName)
		{
			DefinitionFileName = definitionFileName;
		}

		public string DefinitionFileName { get; }
	}
}
