namespace Cyledex.Documents.Reporting.Model.Definitions
{
	/// <summary>
	/// Specifies how an image is sized relative to its placeholder.
	/// </summary>
	public enum ImageSizeMode
	{
		/// <summary>
		/// UsePlaceholderSize is the zero value.
		/// </summary>
		UsePlaceholderSize = 0,
		FitPlaceholderWidth = 1,
		FitPlaceholderHeight = 2,
		UseImageSize = 3,
		FitPlaceholder = 4,
	}
}
