using System;

namespace Cyledex.Word.AddIn.ViewModels
{
	/// <summary>
	/// View-model for format string.
	/// </summary>
	internal class FormatStringViewModel : ViewModelBase
	{
		#region Constructors

		/// <summary>
		/// Creates a new instance of the view-model.
		/// </summary>
		/// <param name="formatStringCategoryViewModel">The parent view-model.</param>
		/// <param name="formattedType">Type of the formatted object.</param>
		/// <param name="pattern">The format pattern.</param>
		/// <param name="description">The description.</param>
		public FormatStringViewModel(FormatStringCategoryViewModel formatStringCategoryViewModel, Type formattedType, string pattern, string description)
		{
			// The category is kept as the parent so a selected format can be traced back to its
			// category.
			this.FormatStringCategoryViewModel = formatStringCategoryViewModel;
			FormattedType = formattedType;
			Pattern = pattern;
			Description = description;
		}

		#endregion // Constructors

		#region Methods

		public override string ToString()
		{
			return Pattern;
		}

		#endregion // Methods

		#region Properties

		/// <summary>
		/// The parent view-model.
		/// </summary>
		public FormatStringCategoryViewModel FormatStringCategoryViewModel { get; private set; }

		/// <summary>
		/// The type of the formatted object
		/// </summary>
		public Type FormattedType { get; private set; }

		/// <summary>
		///The format pattern.
		/// </summary>
		public string Pattern { get; private set; }

		/// <summary>
		/// The description.
		/// </summary>
		public string Description { get; private set; }

		/// <summary>
		/// Gets whether it has description.
		/// </summary>
		public bool HasDescription { get { return !string.IsNullOrEmpty(Description); } }

		/// <summary>
		/// Gets the sample.
		/// </summary>
		public string Sample
		{
			get
			{
				// Samples use fixed values, 123456.789 and 123456, so patterns are comparable; for
				// example "n2" on 123456.789 gives 123,456.79 in an en-US culture.
				if (FormattedType == typeof(decimal))
					return 123456.789.ToString(Pattern);
				else if (FormattedType == typeof(int))
					return 123456.ToString(Pattern);
				else if (FormattedType == typeof(System.DateTime))
					return System.DateTime.Now.ToString(Pattern);

				// Any other formatted type has no sample.
				return null;
			}
		}

		#endregion // Properties
	}
}
