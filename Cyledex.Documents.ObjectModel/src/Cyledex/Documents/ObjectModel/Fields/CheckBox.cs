using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;

namespace Cyledex.Documents.ObjectModel.Fields
{
	/// <summary>
	/// Represents a checkbox field.
	/// </summary>
	public class CheckBox : FormField
	{
		/// <summary>
		/// Unchecked by default.
		/// </summary>
		internal static readonly PropertyKey<bool> IsCheckedKey = DocumentObject.CreateProperty((CheckBox x) => x.IsChecked, false);
		/// <summary>
		/// Off by default, so Size is used as given.
		/// </summary>
		internal static readonly PropertyKey<bool> AutoSizeKey = DocumentObject.CreateProperty((CheckBox x) => x.AutoSize, false);
		/// <summary>
		/// Default size is 10 points, used when AutoSize is off or no size is set.
		/// </summary>
		internal static readonly PropertyKey<Length> SizeKey = DocumentObject.CreateProperty((CheckBox x) => x.Size, Length.FromPoints(10));

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckBox"/> class.
		/// </summary>
		public CheckBox()
		{
		}

		/// <summary>
		/// Gets or sets a value indicating whether the check box is checked
		/// </summary>
		public bool IsChecked
		{
			get { return GetValue(IsCheckedKey); }
			set { SetValue(IsCheckedKey, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the check box should be automatically sized to match the height of the text near it. 
		/// </summary>
		public bool AutoSize
		{
			get { return GetValue(AutoSizeKey); }
			set { SetValue(AutoSizeKey, value); }
		}

		/// <summary>
		/// Gets or sets the size of the check box.
		/// </summary>
		public Length Size
		{
			get { return GetValue(SizeKey); }
			set { SetValue(SizeKey, value); }
		}
	}
}
