using SixLabors.ImageSharp;
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Shapes
{
    /// <summary>
    /// Holds the image data for a shape with <see cref="ShapeType"/> equal to <see cref="ShapeType.Picture"/>.
    /// </summary>
    [ComVisible(true)]
    public class ImageData : ICloneable
    {
        private readonly byte[] _imageData;
        private readonly bool _isSvg;
        
        // cropping
        private double _cropLeft;
        private double _cropTop;
        private double _cropRight;
        private double _cropBottom;
        
        /// <summary>
        /// The byte array is stored as given, not copied, so later changes to the caller's array
        /// show through.
        /// </summary>
        private ImageData(byte[] imageData, bool isSvg)
        {
            _imageData = imageData;
            _isSvg = isSvg;
        }
        
        /// <summary>
        /// Creates a new <see cref="ImageData"/> object from the specified <paramref name="bytes"/>.
        /// </summary>
        /// <param name="bytes">The image bytes.</param>
        public static ImageData FromBytes(byte[] bytes)
        {
            // Bytes given without a flag are always treated as a non-SVG image.
            return FromBytes(bytes, false);
        }

        /// <summary>
        /// Creates a new <see cref="ImageData"/> object from the specified <paramref name="bytes"/>.
        /// </summary>
        /// <param name="bytes">The image bytes.</param>
        /// <param name="isSvgImage">Indicates that the image is an SVG image.</param>
        public static ImageData FromBytes(byte[] bytes, bool isSvgImage)
        {
            return new ImageData(bytes, isSvgImage);
        }
        
        /// <summary>
        /// Returns null instead of throwing for schemes other than file, http and https and for any
        /// read or download failure, so callers must check for null.
        /// </summary>
        internal static ImageData LoadFromUri(Uri imageUri)
        {
            byte[] bytes;
            try
            {
                switch (imageUri.Scheme)
                {
                    case "file":
                        // LocalPath turns the file URI into a path that File can open.
                        bytes = File.ReadAllBytes(imageUri.LocalPath);
                        break;
                    case "http":
                    case "https":
                        // Disposed right after the download so the connection is released even if
                        // DownloadData throws.
                        using (WebClient wc = new WebClient())
                        {
                            bytes = wc.DownloadData(imageUri);
                        }
                        break;
                    default:
                        return null;
                }
            }
            catch
            {
                return null;
            }

            // Images loaded from a URI are always marked as non-SVG, whatever their content.
            return new ImageData(bytes, false) { };
        }

        internal byte[] GetBytes()
        {
            return _imageData;
        }

        internal bool IsSvgImage()
        {
            return _isSvg;
        }

        /// <summary>
        /// Cropping from the left.
        /// </summary>
        public double CropLeft
        {
            get { return _cropLeft; }
            set { _cropLeft = value; }
        }

        /// <summary>
        /// Cropping from the top.
        /// </summary>
        public double CropTop
        {
            get { return _cropTop; }
            set { _cropTop = value; }
        }

        /// <summary>
        /// Cropping from the right.
        /// </summary>
        public double CropRight
        {
            get { return _cropRight; }
            set { _cropRight = value; }
        }

        /// <summary>
        /// Cropping from the bottom.
        /// </summary>
        public double CropBottom
        {
            get { return _cropBottom; }
            set { _cropBottom = value; }
        }

        /// <summary>
        /// The clone shares the same byte array with this instance; only the crop values are
        /// copied.
        /// </summary>
        object ICloneable.Clone()
        {
            return new ImageData(this.GetBytes(), this.IsSvgImage())
            {
                CropLeft = this.CropLeft,
                CropTop = this.CropTop,
                CropRight = this.CropRight,
                CropBottom = this.CropBottom,
            };
        }
    }
}
