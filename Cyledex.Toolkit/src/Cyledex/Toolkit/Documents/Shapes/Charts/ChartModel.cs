using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Shapes.Charts
{
	/// <summary>
	/// The character formatting of chart text (titles).
	/// </summary>
	[ComVisible(true)]
	public class ChartCharacterFormat : CharacterFormat
	{
	}

	/// <summary>
	/// The text of a chart title: chart paragraphs.
	/// </summary>
	[ComVisible(true)]
	public class TextBlock : CompositeElement
	{
		public TextBlock()
			: base(ElementQueries.ChartParagraphTypes)
		{
		}

		public TextBlock(string text)
			: this()
		{
			ChartRun run = new ChartRun();
			run.Elements.Add(new ChartText(text));
			ChartParagraph paragraph = new ChartParagraph();
			paragraph.Elements.Add(run);
			Elements.Add(paragraph);
		}
	}

	/// <summary>
	/// A paragraph of chart text, holding chart runs.
	/// </summary>
	[ComVisible(true)]
	public class ChartParagraph : CompositeElement
	{
		internal static readonly PropertyKey<ChartCharacterFormat> DefaultCharacterFormatProperty = new PropertyKey<ChartCharacterFormat>();

		public ChartParagraph()
			: base(ElementQueries.ChartRunTypes)
		{
		}

		public ChartCharacterFormat DefaultCharacterFormat
		{
			get { return GetValue(DefaultCharacterFormatProperty); }
			set { SetValue(DefaultCharacterFormatProperty, value); }
		}
	}

	/// <summary>
	/// A run of chart text, holding chart texts.
	/// </summary>
	[ComVisible(true)]
	public class ChartRun : CompositeElement
	{
		public ChartRun()
			: base(ElementQueries.ChartTextTypes)
		{
		}
	}

	/// <summary>
	/// A piece of chart text.
	/// </summary>
	[ComVisible(true)]
	public class ChartText : TextBase
	{
		public ChartText()
			: base(string.Empty)
		{
		}

		public ChartText(string value)
			: base(value)
		{
		}
	}

	/// <summary>
	/// A data series of a chart with its own outline and fill.
	/// </summary>
	[ComVisible(true)]
	public class Series : DocumentObject, ChartElement2
	{
		internal static readonly PropertyKey<string> NameProperty = new PropertyKey<string>();
		internal static readonly PropertyKey<ShapeOutline> OutlineProperty = new PropertyKey<ShapeOutline>();
		internal static readonly PropertyKey<Brush> FillProperty = new PropertyKey<Brush>();

		public string Name
		{
			get { return GetValue(NameProperty); }
			set { SetValue(NameProperty, value); }
		}

		public ShapeOutline Outline
		{
			get { return GetValue(OutlineProperty); }
			set { SetValue(OutlineProperty, value); }
		}

		public Brush Fill
		{
			get { return GetValue(FillProperty); }
			set { SetValue(FillProperty, value); }
		}
	}

	/// <summary>
	/// The series of a chart.
	/// </summary>
	[ComVisible(true)]
	public class SeriesCollection : DocumentObjectCollection<Series>
	{
		internal SeriesCollection(DocumentObject owner)
			: base(owner)
		{
		}
	}

	/// <summary>
	/// The chart's data table: series names, category labels and values by category and series
	/// index.
	/// </summary>
	internal sealed class ChartData
	{
		private readonly Dictionary<int, string> seriesNames = new Dictionary<int, string>();
		private readonly Dictionary<int, string> categories = new Dictionary<int, string>();
		private readonly Dictionary<(int, int), decimal> values = new Dictionary<(int, int), decimal>();

		internal void SetSeriesName(int seriesIndex, string name) => seriesNames[seriesIndex] = name;

		internal void SetCategory(int categoryIndex, string category) => categories[categoryIndex] = category;

		internal void SetValue(int categoryIndex, int seriesIndex, decimal value) => values[(categoryIndex, seriesIndex)] = value;
	}

	/// <summary>
	/// The chart style; it holds the chart's data table.
	/// </summary>
	internal sealed class ChartStyle : DocumentObject
	{
		private readonly ChartData data = new ChartData();

		internal ChartData GetData() => data;
	}

	/// <summary>
	/// The placement of the chart's legend.
	/// </summary>
	internal sealed class DefaultPlaceholder : DocumentObject
	{
	}

	/// <summary>
	/// The format of the chart's plot area.
	/// </summary>
	internal sealed class PlotAreaFormat : DocumentObject
	{
	}
}
