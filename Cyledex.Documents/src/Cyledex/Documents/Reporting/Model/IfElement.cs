using Cyledex.Documents.Reporting.Model.Data;
using Cyledex.Documents.Reporting.Model.Definitions;
using System.Runtime.InteropServices;

namespace Cyledex.Documents.Reporting.Model
{
	/// <summary>
	/// Represents an If element in the document template.
	/// Represents an XML node with the same name in the document-specific template definition.
	/// </summary>
	/// <remarks>This type is not intended to be used by the product users
	///</remarks>
	[ComVisible(true)]
	public class IfElement : BindableElement
	{
		#region Fields
		private bool _invert;
		#endregion

		#region Constructors
		internal IfElement(DocumentGenerator reportGenerator, ElementDefinitionBase elementDefinition, ElementBase parent, DataContext dataContext)
			: base(reportGenerator, elementDefinition, parent, dataContext)
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets a value indicating whether to invert the result of the evaluated expression
		/// assigned to this element using the data.
		/// </summary>
		/// <value>
		/// True if the evaluated expression must be inverted, false otherwise
		/// </value>
		public bool Invert
		{
			get
			{
				return _invert;
			}

			set
			{
				_invert = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this If element should be included or excluded from the
		/// final document.
		/// </summary>
		/// <value>
		/// True if the result of the evaluation of the data expression is True, or
		/// the result of the evaluation of the data expression is False and <see cref="Invert"/> is True
		/// False otherwise.
		/// </value>
		public bool Value
		{
			get
			{
				return (bool)base.Value;
			}

			set
			{
				base.Value = value;
			}

		}
		#endregion

		#region Methods
		/// <summary>
		/// For internal use only. This method is not intended to be used by the product users
		/// </summary>
		protected override void OnLoadDefinitionData()
		{
			base.OnLoadDefinitionData();
			IfElementDefinition ifElementDefinition = (IfElementDefinition)_elementDefinition;
			Invert = ifElementDefinition.Invert;
		}

		/// <summary>
		/// For internal use only. This method is not intended to be used by the product users
		/// </summary>
		protected override void OnInitialize()
		{
			// Value starts false so that every early error return leaves the section excluded,
			// whatever Invert says.
			Value = false;

			base.OnInitialize();

			object result = _valueObject != null ? _valueObject.FinalValue : null;

			if (result != null && !(result is bool))
			{
				// a more lenient approach is needed to be able to use MailMerge fields from MS Word
				if (result is string)
				{
					// The Constants.True and Constants.False strings are checked first. Other
					// strings go to bool.TryParse, which ignores case and surrounding whitespace,
					// so " TRUE " counts as true.
					if (result.Equals(Constants.True))
						result = true;
					else if (result.Equals(Constants.False))
						result = false;
					else
					{
						bool boolRes;
						if (bool.TryParse((string)result, out boolRes))
						{
							result = boolRes;
						}
						else
						{
							// Error paths return before the inversion step, so the section stays
							// excluded even when Invert is true.
							_container.AddMessage(Severity.Error, string.Format(DataResources.BindingResultValueIsNotOfTypeFormat, ValueBinding, ValueBinding.GetResult(DataContext).ValueObject.GetTypeName()));
							Value = false;
							return;
						}
					}
				}
				else
				{
					_container.AddMessage(Severity.Error, string.Format(DataResources.BindingResultValueIsNotOfTypeFormat, ValueBinding, ValueBinding.GetResult(DataContext).ValueObject.GetTypeName()));
					Value = false;
					return;
				}
			}

			// in case of a nullable bool set the value to defaul - false
			if (result != null && result is bool? && (bool?)result == null)
				result = false;

			if (result != null && !(result is bool))
			{
				result = null;
				_container.AddMessage(Severity.Error, string.Format(DataResources.BindingResultValueIsNotNullnleBoolFormat, ValueBinding, ValueBinding.GetResult(DataContext).ValueObject.GetTypeName()));
				return;
			}

			// A null result counts as false, so with Invert set a missing value includes the
			// section.
			Value = result != null ? (bool)result : false;
			// The inversion is applied as XOR: true with Invert gives false, and false with Invert
			// gives true.
			Value = Value ^ Invert; // apply inversion
		}
		#endregion
	}
}
