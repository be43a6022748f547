using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Model
{
    /// <summary>
    /// Represents a model element of type FieldElement in a report template document.
    /// </summary>
    [ComVisible(true)]
	public class FieldElement : BindableElement, ITextPlaceholderElement
	{
		#region Constructors

		public FieldElement(string id) : base(id) {}

		internal FieldElement(FieldElementModel mdo) : base(mdo)
		{
			FormattingInfo = mdo.GetFormattingInfo();
		}
		#endregion

		#region Properties

		internal override ElementType Type => ElementType.Field;
		/// <summary>
		/// Without a value binding, the result is an error produced by the template's scripting
		/// engine. This needs OwnerTemplate to be set.
		/// </summary>
		Result ITextPlaceholderElement.DisplayResult => ValueBinding?.Result ?? OwnerTemplate.ScriptingEngineArtifacts.CreateErroneousResult(Diagnostic.Error(Strings.FieldValueBindingIsNotSpecified));

		/// <summary>
		/// Gets or sets the formatting string that defines the format of the output text.
		/// </summary>
		public IFormattingInfo FormattingInfo
		{
			get => _formattingInfo;
			set
			{
				if (_formattingInfo == value)
					return;

				_formattingInfo = value;
				OnPropertyChanged(nameof(FormattingInfo));
			}
		}

		/// <inheritdoc/>
		/// <remarks>
		/// The <see cref="ElementDisplayInfo"/> of a <see cref="FieldElement"/> element contains the value of the <see cref="IBindableElement.ValueBinding"/> property.
		/// </remarks>
		public override ElementDisplayInfo DisplayInfo
		{
			get
			{
				const string name = "Field element";
				// With no binding, the text shows "NONE", e.g. "Field element: NONE.".
				return new ElementDisplayInfo(name, name + ": " + (ValueBinding?.ToDisplayString() ?? "NONE") + ".");
			}
		}
		#endregion

		private protected override IEnumerable<IValidator> GetValidators()
		{
			foreach (var validator in base.GetValidators())
			{
				yield return validator;
			}
			// The ValidationEnd and PlaceholderElementSource validators are yielded after all base
			// validators.
			yield return new ValidationEnd();
			yield return new PlaceholderElementSource();
		}

		protected override void OnCopyPropertiesFrom(Element sourceElement)
		{
			base.OnCopyPropertiesFrom(sourceElement);
			var sourceFieldElement = (FieldElement)sourceElement;
			// Sets the field directly, so no PropertyChanged is raised during the copy. The
			// formatting info is shared by reference, not copied.
			_formattingInfo = sourceFieldElement._formattingInfo;
		}

		#region Fields

		private IFormattingInfo _formattingInfo;
		#endregion
	}
}
