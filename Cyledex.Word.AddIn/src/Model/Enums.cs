/*
 * Enumerations for the document model: image sizing, list render mode, region, severity, sort
 * direction, sub-document format and target Word object type.
 */
namespace Cyledex.Word.AddIn.Model
{
	internal enum ImageSizeMode
	{
		UsePlaceholderSize = 0,
		FitPlaceholderWidth = 1,
		FitPlaceholderHeight = 2,
		UseImageSize = 3,
		FitPlaceholder = 4,
		TryUseImageSizeOrFitPlaceholder = 5
	}

	internal enum ListRenderMode
	{
		Unknown = 0,
		ArbitraryContent = 1,
		TableRow = 2,
		TableCell = 3
	}

	public enum RegionType
	{
		Body = 0,
		Header = 1,
		Footer = 2
	}

	internal enum Severity
	{
		Error = 0,
		Warning = 1
	}

	/// <summary>
	/// Starts at 1, so default(SortDirection) is neither direction.
	/// </summary>
	internal enum SortDirection
	{
		Ascending = 1,
		Descending = 2
	}

	internal enum SubDocumentFormat
	{
		/// <summary>
		/// There is no member 2: DocX is 1 and Html is 3.
		/// </summary>
		DocX = 1,
		Html = 3
	}

	public enum TargetWordObjectType
	{
		None = 0,
		Text = 1,
		/// <summary>
		/// The table kinds take 20 to 50 and Shape takes 100, so the values are not consecutive.
		/// </summary>
		Table = 20,
		TableRow = 30,
		TableCell = 40,
		TableColumn = 50,
		Shape = 100
	}
}
