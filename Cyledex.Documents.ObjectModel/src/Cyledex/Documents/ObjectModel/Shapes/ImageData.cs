namespace Cyledex.Documents.ObjectModel.Shapes
{
    /// <summary>
    /// Represents the data of an image.
    /// </summary>
    public class ImageData : System.ICloneable
    {
        /// <summary>
        /// The array is kept by reference, never copied, so later changes by the caller show
        /// through in this image.
        /// </summary>
        private byte[] bytes;

        private ImageData()
        {
        }

        /// <summary>
        /// Gets the image data from the specified array of bytes.
        /// </summary>
        /// <param name="bytes">The byte array containing the binary data of the image.</param>
        /// <returns>An <see cref="ImageData"/> instance initialized with the specified binary data.</returns>
        public static ImageData FromBytes(byte[] bytes)
        {
            var imageData = new ImageData();
            imageData.bytes = bytes;
            return imageData;
        }

        /// <summary>
        /// Image data read from a linked (external) image on first use: a file, or a web address.
        /// </summary>
        internal static ImageData FromUri(System.Uri uri)
        {
            var imageData = new ImageData();
            imageData.uri = uri;
            return imageData;
        }

        /// <summary>
        /// The address of a linked image, null for embedded data.
        /// </summary>
        private System.Uri uri;

        internal byte[] GetBytes()
        {
            if (bytes == null && uri != null)
            {
                // A link that cannot be read gives no data (the picture draws as empty).
                try
                {
                    if (uri.IsAbsoluteUri && uri.IsFile)
                        bytes = System.IO.File.ReadAllBytes(uri.LocalPath);
                    else if (uri.IsAbsoluteUri)
                        using (var client = new System.Net.WebClient())
                            bytes = client.DownloadData(uri);
                }
                catch (System.Exception)
                {
                    bytes = null;
                }
            }
            return bytes;
        }

        /// <summary>
        /// The portion that should be cropped from the left.
        /// </summary>
        public double CropLeft { get; set; }

        /// <summary>
        /// The portion that should be cropped from the top.
        /// </summary>
        public double CropTop { get; set; }

        /// <summary>
        /// The portion that should be cropped from the right.
        /// </summary>
        public double CropRight { get; set; }

        /// <summary>
        /// The portion that should be cropped from the bottom.
        /// </summary>
        public double CropBottom { get; set; }

        /// <summary>
        /// The clone shares the same byte array and copies the four crop values. Changing a crop on
        /// one instance does not affect the other.
        /// </summary>
        object System.ICloneable.Clone()
        {
            var imageData = new ImageData();
            imageData.bytes = bytes;
            imageData.uri = uri;
            imageData.CropLeft = CropLeft;
            imageData.CropTop = CropTop;
            imageData.CropRight = CropRight;
            imageData.CropBottom = CropBottom;
            return imageData;
        }
    }
}
