using System;
using System.Runtime.InteropServices;
using Cyledex.Toolkit.Documents.Shapes.Expressions;
using SixLabors.ImageSharp;

namespace Cyledex.Toolkit.Documents.Shapes
{
    /// <summary>
    /// Represents an shape with <see cref="ShapeType"/> equal to <see cref="ShapeType.Picture"/>.
    /// </summary>
    [ComVisible(true)]
    public class Picture : ShapeBase
    {
        internal static readonly PropertyKey<ImageData> ImageDataKey = new PropertyKey<ImageData>();
        internal static readonly PropertyKey<double> TransparencyKey = new PropertyKey<double>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Picture"/> class.
        /// </summary>
        public Picture()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Picture"/> class with <see cref="ShapeType"/> equal to <see cref="ShapeType.Picture"/>.
        /// </summary>
        /// <param name="imageData">The image data.</param>
        /// <exception cref="System.Exception">
        /// Parameter <paramref name="imageData"/> must not be <c>null</c> nor a zero-length array.
        /// </exception>
        public Picture(ImageData imageData)
        {
            // GetBytes returns the stored array, so both a null array and an empty one are
            // rejected here.
            if (imageData == null || imageData.GetBytes() == null || imageData.GetBytes().Length == 0)
            {
                throw new System.Exception("Parameter 'imageData' must not be null nor a zero-length array.");
            }

            ImageData = imageData;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Picture"/> class with <see cref="ShapeType"/> equal to <see cref="ShapeType.Picture"/>.
        /// </summary>
        /// <param name="imageData">The image data.</param>
        /// <param name="automaticallySetSize">If true, the size of the picture is automatically set based on the size of the image.</param>
        /// <exception cref="System.Exception">
        /// Parameter <paramref name="imageData"/> must not be <c>null</c> nor a zero-length array.
        /// </exception>
        public Picture(ImageData imageData, bool automaticallySetSize)
        {
            if (imageData == null || imageData.GetBytes() == null || imageData.GetBytes().Length == 0)
            {
                throw new System.Exception("Parameter 'imageData' must not be null nor a zero-length array.");
            }

            ImageData = imageData;

            if (automaticallySetSize)
            {
                // Runs only after ImageData has been assigned, because the size is read from those
                // bytes.
                SetSizeByImageData();
            }
        }

        /// <summary>
        /// <see cref="ImageData"/> object holding image bytes for the current view of the document.
        /// </summary>
        public ImageData ImageData
        {
            get { return GetValue(ImageDataKey); }
            set => SetValue(ImageDataKey, value);
        }

        internal Length OutlinedWidth()
        {
            // Outline width is added on both sides, e.g. a 100 pt width with a 2 pt outline gives
            // 104 pt.
            return Width + (Length)(GetOutlineWidth() * 2);
        }

        internal Length OutlinedHeight()
        {
            return Height + (Length)(GetOutlineWidth() * 2);
        }

        internal double GetOutlineWidth()
        {
            // Zero unless an outline is set, present and visible; the width is taken in points.
            return IsValueSet(ShapeBase.OutlineProperty) && Outline != null && Outline.HasVisibleOutline() ? Outline.Width.Points : .0;
        }

        /// <summary>
        /// Transparency of the shape's fill. Specified in percent (e.g. 0.25 means 25%)
        /// </summary>
        public double Transparency
        {
            // Stored as a fraction, e.g. 0.25 for 25 percent; no range check is made here.
            get { return GetValue(TransparencyKey); }
            set => SetValue(TransparencyKey, value);
        }

        private void SetSizeByImageData()
        {
            // Each axis uses its own DPI, so images with unequal horizontal and vertical
            // resolution keep their true physical aspect ratio.
            ImageInspector.GetImageSize(ImageData.GetBytes(), out int width, out int height, out double horizontalDpi, out double verticalDpi);
            this.Width = Length.FromRatioToPoints(width, horizontalDpi);
            this.Height = Length.FromRatioToPoints(height, verticalDpi);
        }

    }
}
