using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using Cyledex.Documents.ObjectModel.Shapes.Expressions;

#region Imported types

using Cyledex.Documents.ObjectModel;

#endregion

namespace Cyledex.Documents.ObjectModel.Shapes
{
    /// <summary>
    /// Represents a picture in a shape.
    /// </summary>
    [ComVisible(true)]
    public class Picture : ShapeBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of a <see cref="Picture" /> type.
        /// </summary>
        public Picture()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Picture"/> class.
        /// </summary>
        /// <param name="imageData">Image data.</param>
        public Picture(ImageData imageData)
        {
            // An image that is null, has no bytes or has zero bytes is rejected here, so every
            // picture built from image data has at least one byte to inspect.
            if (imageData == null || imageData.GetImageBytes() == null || imageData.GetImageBytes().Length == 0)
                throw new Exception(Res.ExExceptionInvalidPictureDataArgument);

            ImageData = imageData;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Picture"/> class.
        /// </summary>
        /// <param name="imageData">Image data.</param>
        /// <param name="automaticallySetSize">
        ///     Specifies whether to set the size based on image's bitmap dimensions and resolution (horizontal and
        ///     vertical). Default value is <c>false</c> and if it is not set or set to <c>false</c>, the size in
        ///     <see cref="ShapeBase.Width"/> and <see cref="ShapeBase.Height"/> properties will have initial default values.
        /// </param>
        public Picture(ImageData imageData, bool automaticallySetSize)
        {
            if (imageData == null || imageData.GetImageBytes() == null || imageData.GetImageBytes().Length == 0)
                throw new Exception(Res.ExExceptionInvalidPictureDataArgument);

            ImageData = imageData;
            // Sizing needs ImageData, so it must stay after the assignment above. When the flag is
            // false, Width and Height keep their defaults.
            if (automaticallySetSize) AutomaticallySetSize();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets image data.
        /// </summary>
        public ImageData ImageData
        {
            set { SetValue(ImageDataProperty, value); }
        }

        #endregion
        #region Internal methods

        /// <summary>
        /// The outline is counted on both sides. For example, a 100 pt wide picture with a 3 pt
        /// visible outline gives 106 pt.
        /// </summary>
        internal Length GetExpandedWidth()
        {
            var w = this.Width + (Length)(GetOutlineWidthPoints() * 2);
            return w;
        }

        internal Length GetExpandedHeight()
        {
            var h = this.Height + (Length)(GetOutlineWidthPoints() * 2);
            return h;
        }

        /// <summary>
        /// Returns 0 when no outline is set, it is null, or it is hidden, so the expanded size then
        /// equals the plain size.
        /// </summary>
        internal double GetOutlineWidthPoints()
        {
            if (!IsSet(ShapeBase.OutlineKey) || Outline == null || !Outline.IsVisible()) return 0;

            return Outline.Width.Points;
        }
        #endregion

        #region Nested type: PropertyDescriptors

        internal static readonly PropertyKey<ImageData> ImageDataProperty =
            RegisterProperty<Picture, ImageData>(a => a.ImageData, StringLookup.GetString(1626259864));

        internal static readonly PropertyKey<double> TransparencyProperty =
            RegisterProperty<Picture, double>(a => a.Transparency, StringLookup.GetString(1626259891));

        #endregion
        #region Private methods

        /// <summary>
        /// Automatically sets width and height based on image bitmap dimensions and resolution.
        /// </summary>
        private void AutomaticallySetSize()
        {
            int width, height;
            double resolutionX, resolutionY;
            // Pixel dimensions and resolution are read from the raw bytes. Each axis is converted
            // with its own resolution, so non-square pixels keep their true physical size.
            ImageInspector.ReadImageInfo(ImageData.GetImageBytes(), out width, out height, out resolutionX, out resolutionY);

            Width = Length.FromPixels(width, resolutionX);
            Height = Length.FromPixels(height, resolutionY);
        }
        #endregion

        /// <summary>
        /// Gets or sets picture transparency.
        /// </summary>
        public Double Transparency
        {
            set { SetValue(TransparencyProperty, value); }
        }
    }
}
