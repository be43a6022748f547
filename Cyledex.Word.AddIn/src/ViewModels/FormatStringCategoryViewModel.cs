/*
 * Builds the two fixed categories of format strings, Date/Time and Number/Currency, that a format
 * picker offers. Each entry keeps a reference to its category, the pattern, a description and the
 * type used to render its sample.
 */
using System.Collections.ObjectModel;
using System.Globalization;

namespace Cyledex.Word.AddIn.ViewModels
{
	/// <summary>
	/// View-model for format string.
	/// </summary>
	internal class FormatStringCategoryViewModel : ViewModelBase
	{
		#region Constructors

		/// <summary>
		/// Creates a new instance of the view-model.
		/// </summary>
		private FormatStringCategoryViewModel()
		{

		}

		#endregion // Constructors

		#region Methods

		/// <summary>
		/// Creates list of format strings.
		/// </summary>
		/// <returns>The list of format strings.</returns>
		public static ObservableCollection<FormatStringCategoryViewModel> CreateList()
		{
			var list = new ObservableCollection<FormatStringCategoryViewModel>();

			// The category is created before its entries so that each entry can reference it as
			// its parent. That is why FormatStrings is assigned in a separate step after the
			// object initializer.
			var formatStringCategory = new FormatStringCategoryViewModel()
			{
				Name = "Date/Time"
			};
			formatStringCategory.FormatStrings = new ObservableCollection<FormatStringViewModel>
					{
						new FormatStringViewModel(formatStringCategory, typeof (System.DateTime), "d", "Short date pattern."),
						new FormatStringViewModel(formatStringCategory, typeof (System.DateTime), "D", "Long date pattern."),
						new FormatStringViewModel(formatStringCategory, typeof (System.DateTime), "f", "Full date/time pattern (short time)."),
						new FormatStringViewModel(formatStringCategory, typeof (System.DateTime), "F", "Full date/time pattern (long time)."),
						new FormatStringViewModel(formatStringCategory, typeof (System.DateTime), "g", "General date/time pattern (short time)."),
						new FormatStringViewModel(formatStringCategory, typeof (System.DateTime), "G", "General date/time pattern (long time)."),
						new FormatStringViewModel(formatStringCategory, typeof (System.DateTime), "m", "Month/day pattern."), 
					};

			// The standard date specifiers are followed by every pattern that the current culture
			// reports, so the length and content of this list depend on the user's culture
			// settings.
			foreach (string pattern in DateTimeFormatInfo.CurrentInfo.GetAllDateTimePatterns())
				formatStringCategory.FormatStrings.Add(new FormatStringViewModel(formatStringCategory, typeof(System.DateTime), pattern, "Custom Date/Time format."));

			// The first category is added before the variable is reused for the second one.
			list.Add(formatStringCategory);

			formatStringCategory = new FormatStringCategoryViewModel()
			{
				Name = "Number/Currency"
			};
			// The type decides which sample value an entry renders. The "d" and "x" specifiers are
			// paired with int because they apply only to integral types, and every other number
			// entry uses decimal.
			formatStringCategory.FormatStrings = new ObservableCollection<FormatStringViewModel>
					{
						new FormatStringViewModel(formatStringCategory, typeof (decimal), "n", "Number pattern.\r\nResult: Integral and decimal digits, group separators, and a decimal separator with optional negative sign.\r\nPrecision specifier: Desired number of decimal places."),
						new FormatStringViewModel(formatStringCategory, typeof (decimal), "n0", "Number pattern without decimal digits.\r\nResult: Integral digits, group separators with optional negative sign."),
						new FormatStringViewModel(formatStringCategory, typeof (decimal), "n2", "Number pattern with 2 decimal digits.\r\nResult: Integral and decimal digits, group separators, and a decimal separator with optional negative sign."),
						new FormatStringViewModel(formatStringCategory, typeof (int), "d", "Integer pattern.\r\nResult: Integer digits with optional negative sign.\r\nSupported by: Integral types only.\r\nPrecision specifier: Minimum number of digits."),
						new FormatStringViewModel(formatStringCategory, typeof (decimal), "f", "Fixed point pattern.\r\nResult: Integral and decimal digits with optional negative sign.\r\nPrecision specifier: Number of decimal digits."),
						new FormatStringViewModel(formatStringCategory, typeof (decimal), "g", "General pattern.\r\nResult: The more compact of either fixed-point or scientific notation.\r\nPrecision specifier: Number of significant digits."),
						new FormatStringViewModel(formatStringCategory, typeof (decimal), "p", "Percent pattern.\r\nResult: Number multiplied by 100 and displayed with a percent symbol."),
						new FormatStringViewModel(formatStringCategory, typeof (int), "x", "Hexadecimal pattern.\r\nResult: A hexadecimal string.\r\nResult: A hexadecimal string.\r\nSupported by: Integral types only.\r\nPrecision specifier: Number of digits in the result string."),
						new FormatStringViewModel(formatStringCategory, typeof (decimal), "e", "Exponential pattern.\r\nResult: Exponential notation.\r\nPrecision specifier: Number of decimal digits.\r\nDefault precision specifier: 6."),
						new FormatStringViewModel(formatStringCategory, typeof (decimal), "#.00", "Custom format."),
						new FormatStringViewModel(formatStringCategory, typeof (decimal), "#,#", "Custom format."),
						new FormatStringViewModel(formatStringCategory, typeof (decimal), "0.E+0.0", "Custom format."),
						new FormatStringViewModel(formatStringCategory, typeof (decimal), "0.e+0.0", "Custom format."),
					};
			list.Add(formatStringCategory);

			return list;
		}

		#endregion // Methods

		#region Properties

		public string Name { get; private set; }
		public ObservableCollection<FormatStringViewModel> FormatStrings { get; private set; }

		#endregion // Properties
	}
}
