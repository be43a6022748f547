using System.Linq.Expressions;

namespace Cyledex.Documents.ObjectModel.Shapes
{
    /// <summary>
    /// Represents a picture.
    /// </summary>
    public class Picture : ShapeBase
    {
        internal static readonly PropertyKey<ImageData> ImageDataProperty
           = CreateProperty<Picture, ImageData>(obj => obj.ImageData);

        /// <summary>Picture transparency, 0 (opaque) to 1 (invisible); merged from Cyledex.Documents' Picture.</summary>
        internal static readonly PropertyKey<double> TransparencyProperty
           = CreateProperty<Picture, double>(obj => obj.Transparency);

        /// <summary>
        /// Initializes a new instance of the <see cref="Picture"/> class.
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
            this.ImageData = imageData;
        }

        /// <summary>
        /// Gets or sets the image data.
        /// </summary>
        public ImageData ImageData { get { return GetValue<ImageData>(ImageDataProperty); } set { SetValue(ImageDataProperty, value); } }

        /// <summary>
        /// Gets or sets picture transparency.
        /// </summary>
        public double Transparency { get { return GetValue(TransparencyProperty); } set { SetValue(TransparencyProperty, value); } }

        internal Length GetTotalWidth()
        {
            // The outline width counts on both sides: an outline of 2 is doubled to 4, cast to
            // Length and added to Width.
            return Width + (Length)(GetOutlineWidth() * 2);
        }

        internal Length GetTotalHeight()
        {
            return Height + (Length)(GetOutlineWidth() * 2);
        }

        /// <summary>
        /// Returns 0 when the outline is unset, null or has no width. Only then is Outline.Width
        /// read, in points.
        /// </summary>
        internal double GetOutlineWidth()
        {
            if (!HasValue(ShapeBase.OutlineProperty))
                return 0;
            if (Outline == null)
                return 0;
            if (Outline.Width == Length.Zero)
                return 0;
            return Outline.Width.Points;
        }
    }
}
