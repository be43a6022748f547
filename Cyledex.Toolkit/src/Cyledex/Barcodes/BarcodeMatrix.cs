using System.Xml.Linq;
using ZXing;
using ZXing.Common;
using ZXing.Rendering;

namespace Cyledex.Barcodes
{
	/// <summary>
	/// Renders a barcode as a DrawingML path list: one closed rectangle per run of dark modules in a
	/// row, in a path whose w/h are the module counts.
	/// </summary>
	internal sealed class BarcodeMatrix : IBarcodeRenderer<BarcodeMatrix.PathList>
	{
		private static readonly XNamespace A = "http://schemas.openxmlformats.org/drawingml/2006/main";

		public int Width { get; private set; }

		public int Height { get; private set; }

		public PathList Render(BitMatrix matrix, BarcodeFormat format, string content)
		{
			return Render(matrix, format, content, null);
		}

		public PathList Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
		{
			Width = matrix.Width;
			Height = matrix.Height;
			var path = new XElement(A + "path", new XAttribute("w", Width), new XAttribute("h", Height));
			for (int y = 0; y < Height; y++)
			{
				for (int x = 0; x < Width; x++)
				{
					if (!matrix[x, y])
						continue;
					int start = x;
					while (x < Width && matrix[x, y])
						x++;
					path.Add(new XElement(A + "moveTo", Point(start, y)),
						new XElement(A + "lnTo", Point(x, y)),
						new XElement(A + "lnTo", Point(x, y + 1)),
						new XElement(A + "lnTo", Point(start, y + 1)),
						new XElement(A + "close"));
				}
			}
			var pathList = new XElement(A + "pathLst", new XAttribute(XNamespace.Xmlns + "a", A.NamespaceName), path);
			return new PathList { Content = pathList.ToString(SaveOptions.DisableFormatting) };
		}

		private static XElement Point(int x, int y)
		{
			return new XElement(A + "pt", new XAttribute("x", x), new XAttribute("y", y));
		}

		internal sealed class PathList
		{
			public string Content { get; set; }
		}
	}

	/// <summary>
	/// ZXing writer whose renderer is the DrawingML <see cref="BarcodeMatrix"/>.
	/// </summary>
	internal sealed class BarcodeWriter : BarcodeWriter<BarcodeMatrix.PathList>
	{
		public BarcodeWriter()
		{
			Renderer = new BarcodeMatrix();
		}
	}
}
