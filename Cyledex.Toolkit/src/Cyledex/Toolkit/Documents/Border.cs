using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Represents border properties.
    /// </summary>
    [ComVisible(true)]
    public struct Border
    {
        private readonly BorderStyle _style;

        private readonly Color _color;

        private readonly Length _width;

        /// <summary>
        /// Left non-readonly so the object initializer for _noneWithoutTableBorder can set it; the
        /// shown code only ever sets it to true there.
        /// </summary>
        private bool _isNoBorder;

        private static readonly Border _none = new Border(BorderStyle.None, Documents.Color.Empty, Length.Zero);

        /// <summary>
        /// Same style, color and width as _none; only the flag differs, so equality and ToString
        /// treat the two as different values.
        /// </summary>
        private static readonly Border _noneWithoutTableBorder = new Border(BorderStyle.None, Documents.Color.Empty, Length.Zero) { _isNoBorder = true };

        /// <summary>
        /// Initializes a new instance of the <see cref="Border"/> structure with the specified width.
        /// </summary>
        /// <param name="width"/>
        /// <remarks>
        /// The style and the color of the border will be <c>BorderStyle.Single</c> and <c>Color.Black</c>.
        /// </remarks>
        public Border(Length width)
        {
            // A struct constructor must assign every field before returning.
            _isNoBorder = false;
            _style = BorderStyle.Single;
            _color = Colors.Black;
            _width = width;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Border"/> structure with the specified border style, color and width.
        /// </summary>
        public Border(BorderStyle style, Color color, Length width)
        {
            _isNoBorder = false;
            _style = style;
            _color = color;
            _width = width;
        }

        /// <summary>
        /// Gets a cell border, which is set to none.  Use this field to remove borders for cells.
        /// </summary>
        public static Border None
        {
            get
            {
                return _none;
            }
        }

        /// <summary>
        /// Gets a cell border, which is set to none.  Use this field to remove borders of cells that do not inherit from table borders.
        /// </summary>
        public static Border NoneWithoutTableBorder
        {
            get
            {
                return _noneWithoutTableBorder;
            }
        }

        internal bool IsWithoutTableBorder() { return _isNoBorder; }

        /// <summary>
        /// Visible only when all three are set; a None style, an empty color or a zero width alone
        /// hides the border.
        /// </summary>
        internal bool IsVisible() { return _style != BorderStyle.None && _color != Documents.Color.Empty && _width != Length.Zero; }

        /// <summary>
        /// Gets the border style.
        /// </summary>
        public BorderStyle Style
        {
            get
            {
                return _style;
            }
        }

        /// <summary>
        /// Gets the border color.
        /// </summary>
        public Color Color
        {
            get
            {
                return _color;
            }
        }

        /// <summary>
        /// Gets the border width.
        /// </summary>
        public Length Width
        {
            get
            {
                return _width;
            }
        }

        /// <summary>
        /// Converts this border to its equivalent string representation.
        /// </summary>
        public override string ToString()
        {
            // Checked before the flag because NoneWithoutTableBorder never equals None, so it
            // falls through to the next branch.
            if (this == _none)
            {
                return ResourceStrings2.GetString(1197356900);
            }

            if (_isNoBorder)
            {
                return ResourceStrings2.GetString(1197356915);
            }

            // Width, style and color are joined by the same separator string.
            return _width.ToString() + ResourceStrings2.GetString(1197406310) + _style.ToString() + ResourceStrings2.GetString(1197406310) + _color.ToPrefixedHexString();
        }

        public static bool operator ==(Border value1, Border value2)
        {
            // The flag takes part in equality, so a border with the flag set never equals one
            // without it, even with identical style, color and width.
            return value1._isNoBorder == value2._isNoBorder
                && value1.Style == value2.Style
                && value1.Color == value2.Color
                && value1.Width == value2.Width;
        }

        public static bool operator !=(Border value1, Border value2)
        {
            return !(value1 == value2);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Border))
            {
                return false;
            }

            return this == (Border)obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
