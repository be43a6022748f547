using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Execution
{
	/// <summary>
	/// This class represents a result of the layout process for an Image element.
	/// </summary>
	[ComVisible(true)]
	public class ImageElementInstance : BindableElementInstance
	{
		internal ImageElementInstance(TemplateExecutionContext parentFactory, ImageElementModel template)
			: base(parentFactory, template)
		{
		}

		internal ImageElementModel ImageNode => (ImageElementModel)(object)GetBoundElement();

		/// <summary>
		/// Null until set by the layout process or by the caller.
		/// </summary>
		private byte[] _resultBinaryData;
		/// <summary>
		/// Null means no width override has been set. Values are Length, so they are held in points
		/// whatever unit created them.
		/// </summary>
		private Length? _placeholderWidthOverride;
		private Length? _placeholderHeightOverride;

		/// <summary> Gets or sets the image binary data evaluated against the data context passed by the parent Context element. </summary>
		/// <remarks>
		/// This is the actual image binary data that will be used during rendering. The value can be modified during the layout process to affect subsequent execution.
		/// </remarks>
		public byte[] ResultBinaryData { get => _resultBinaryData; set => _resultBinaryData = value; }

		/// <summary> Gets or sets (and overrides) the width of the Image element. </summary>
		public Length? PlaceholderWidthOverride { get => _placeholderWidthOverride; set => _placeholderWidthOverride = value; }

		/// <summary> Gets or sets (and overrides) the height of the Image element. </summary>
		public Length? PlaceholderHeightOverride { get => _placeholderHeightOverride; set => _placeholderHeightOverride = value; }

		/// <summary> Overrides the size of the Image element. </summary>
		/// <param name="newWidth">The new width of the Image element.</param>
		/// <param name="newHeight">The new height of the Image element.</param>
		public void OverridePlaceholderSize(Length newWidth, Length newHeight)
		{
			// Both dimensions are replaced together; to override just one, set that property alone
			// and leave the other null.
			PlaceholderWidthOverride = newWidth;
			PlaceholderHeightOverride = newHeight;
		}
	}
}
