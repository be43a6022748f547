using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Fields
{
    /// <summary>
	/// Represents a check box <see cref="FormField"/> element.
	/// </summary>
	[ComVisible(true)]
    public class CheckBox : FormField
    {
        /// <summary>
        /// Keys under which the check box values are stored through SetValue.
        /// </summary>
        internal static readonly PropertyKey<bool> IsCheckedKey = new PropertyKey<bool>();
        internal static readonly PropertyKey<bool> AutoSizeKey = new PropertyKey<bool>();
        internal static readonly PropertyKey<Length> SizeKey = new PropertyKey<Length>();

        /// <summary>
        /// Creates a new <see cref="CheckBox"/> element.
        /// </summary>
        public CheckBox()
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether the check box is checked.
        /// </summary>
        public bool IsChecked
        {
            get { return GetValue(IsCheckedKey); }
            set { SetValue(IsCheckedKey, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the size of the check box is determined by font being used.
        /// </summary>
        public bool AutoSize
        {
            // When AutoSize is true, the font determines the box size, per the property's own
            // description.
            get { return GetValue(AutoSizeKey); }
            set { SetValue(AutoSizeKey, value); }
        }

        /// <summary>
        /// Gets or sets the size of the check box in fixed units.
        /// </summary>
        public Length Size
        {
            // Size is a Length in fixed units, per the property's own description.
            get { return GetValue(SizeKey); }
            set { SetValue(SizeKey, value); }
        }
    }
}
