namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Represents a document border.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public struct Border
    {
        /// <summary>
        /// No member shown writes these fields after construction, so a Border behaves as a fixed
        /// value.
        /// </summary>
        BorderStyle style;
        Color color;
        Length width;
        bool forceBorderNone;

        /// <summary>
        /// Initializes a new instance of the <see cref="Border"/>.
        /// </summary>
        /// <param name="width">
        /// The width to be used by the new instance of <see cref="Border"/>. The 
        /// <see cref="Border.Style"/> and <see cref="Border.Color"/> values will have 
        /// the default values.
        /// </param>
        public Border(Length width)
        {
            // Neither public constructor sets the flag; only noneWithoutTableBorder carries it.
            this.forceBorderNone = false; //"zero" value
            // A width-only border is a single black line.
            this.style = BorderStyle.Single;
            this.color = Colors.Black;
            this.width = width;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Border"/>.
        /// </summary>
        /// <param name="style">The style to be used by the new instance of <see cref="Border"/>.</param>
        /// <param name="color">The color to be used by the new instance of <see cref="Border"/>.</param>
        /// <param name="width">The width to be used by the new instance of <see cref="Border"/>.</param>
        public Border(BorderStyle style, Color color, Length width)
        {
            this.forceBorderNone = false; //"zero" value
            this.style = style;
            this.color = color;
            this.width = width;
        }

        static readonly Border none = new Border(BorderStyle.None, 
                                                 Color.Empty, 
                                                 Length.Zero);

        /// <summary>
        /// This has the same values as none and differs only in the flag. The initializer can set
        /// the private field because it runs inside the struct.
        /// </summary>
        static readonly Border noneWithoutTableBorder = new Border(BorderStyle.None,
                                                               Color.Empty,
                                                               Length.Zero) { forceBorderNone = true };

        /// <summary>
        /// Represents the <see cref="Border.None"/> document border.
        /// </summary>
        public static Border None
        {
            get
            {
                return none;
            }
        }

        /// <summary>
        /// Represents the <see cref="Border.NoneWithoutTableBorder"/> document border, which, when applied to table cells overrides border settings of the table and the borders of the cell are not rendered.
        /// This pseudo-value is equivalent to <see cref="TableCellBorders"/> value 'Zero'.
        /// </summary>
        public static Border NoneWithoutTableBorder
        {
            get
            {
                return noneWithoutTableBorder;
            }
        }

        internal bool IsTableBorderSuppressed()
        {
            return forceBorderNone;
        }

        /// <summary>
        /// The suppression flag plays no part here. NoneWithoutTableBorder is invisible only
        /// because its style is None.
        /// </summary>
        /// <summary>
        /// True when the border was given a value (it is not the default, never-set border).
        /// </summary>
        internal bool IsInitialized()
        {
            return style != default(BorderStyle) || color != Color.Empty || width != Length.Zero || forceBorderNone;
        }

        internal bool IsVisible()
        {
            // A None style hides the border whatever its colour or width. Otherwise both a
            // non-empty colour and a non-zero width are needed, so Single, Black with Length.Zero
            // is not visible.
            if (this.style == BorderStyle.None)
                return false;

            return this.color != Color.Empty && this.width != Length.Zero;
        }

        /// <summary>
        /// Gets the style of this <see cref="Border"/>.
        /// </summary>
        public BorderStyle Style
        {
            get
            {
                return this.style;
            }
        }

        /// <summary>
        /// Gets the color of this <see cref="Border"/>.
        /// </summary>
        public Color Color
        {
            get
            {
                return this.color;
            }
        }

        /// <summary>
        /// Gets the width of this <see cref="Border"/>.
        /// </summary>
        public Length Width
        {
            get
            {
                return this.width;
            }
        }

        /// <summary>
        /// Returns text representation of this instance of the <see cref="Border"/>.
        /// </summary>
        /// <returns>Text representation of this instance of the <see cref="Border"/>.</returns>
        public override string ToString()
        {
            // None is tested first. NoneWithoutTableBorder fails this test only because of its
            // flag, so it falls through to the next check.
            if (this == Border.None)
                return "[NONE]";

            if (this.forceBorderNone)
                return "[FORCE BORDER NONE]";

            return this.width.ToString() + " " + this.style.ToString() + " " + this.color.ToHexString();
        }

        /// <summary>
        /// Indicates whether the specified <see cref="Border"/> have the same values.
        /// </summary>
        /// <param name="value1">The first <see cref="Border"/> structure.</param>
        /// <param name="value2">The second <see cref="Border"/> structure.</param>
        /// <returns>true if both <see cref="Border"/> structures have the same <b>Style</b>, <b>Color</b> and <b>Width</b>; otherwise, false.</returns>
        public static bool operator ==(Border value1, Border value2)
        {
            // The flag takes part in equality, so None and NoneWithoutTableBorder compare unequal
            // even though their style, colour and width match.
            return value1.forceBorderNone == value2.forceBorderNone && 
                value1.Style == value2.Style && 
                value1.Color == value2.Color && 
                value1.Width == value2.Width;
        }

        /// <summary>
        /// Indicates whether the specified <b>Border</b> have the different values.
        /// </summary>
        /// <param name="value1">The first <b>Border</b> structure.</param>
        /// <param name="value2">The second <b>Border</b> structure.</param>
        /// <returns>true if both <b>Border</b> structures have the different <b>Style</b>, <b>Color</b> or <b>Width</b>; otherwise, false.</returns>
        public static bool operator !=(Border value1, Border value2)
        {
            return !(value1 == value2);
        }

        public override bool Equals(object obj)
        {
            // Null or any other type gives false. A boxed Border is unboxed and compared with ==,
            // including its flag.
            if( !(obj is Border) )
                return false;

            return this == (Border)obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
