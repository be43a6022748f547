using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Specified the supported image formats
	/// </summary>
	[ComVisible(true)]
	public enum ImageFormat
	{
		/// <summary>
		/// The Windows bitmap format.
		/// </summary>
		Bmp,

		/// <summary>
        /// Enhanced windows metafile format
        /// </summary>
		Emf,

		/// <summary>
		/// Graphics interchange format. This is a highly 
		/// compressed format. 	
		/// </summary>
		Gif,

		/// <summary>
		/// Windows icon format.
		/// </summary>
		Icon,

		/// <summary>
		/// A JPEG image. JPEG has a high compression ratio. 	
		/// </summary>
		Jpeg,

		/// <summary>
		/// The PNG image format. This was created as a 	
		/// Patent free substitute to GIF. Less known than 	
		/// the JPEG version, this still has great advantages 	
		/// over JPEG in text and line art. 	
		/// </summary>
		Png,

		/// <summary>
		/// The TIFF image format. This is actually just a 	
		/// container format and doesn't compress. 	
		/// </summary>
		Tiff
	}
}
