using Cyledex.Word.Model.Data;

namespace Cyledex.Word.Model
{
	/// <summary>
	/// Represents an element of type 'If' in a document.
	/// During document generation, the content of this element will be rendered only if its value is <b>true</b>.
	/// </summary>
	public class IfElement : BindableElement
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="IfElement"/> class.
		/// </summary>
		/// <param name="documentGenerator">The document generator.</param>
		/// <param name="elementDefinition">The base document element definition.</param>
		/// <param name="parent">The parent element of this element instance.</param>
		/// <param name="dataContext">The items context that element is bound to.</param>
		internal IfElement(DocumentGenerator documentGenerator, Definitions.ElementDefinitionBase elementDefinition, 
							ElementBase parent, DataContext dataContext)
			: base(documentGenerator, elementDefinition, parent, dataContext)
		{
		}

		private bool invertField;

		/// <summary>
		/// Gets or sets a value indicating whether the value <c>this.Value</c> should be inverted before using it.
		/// </summary>
		/// <value><c>true</c> if the value will be inverted; otherwise, <c>false</c>.</value>
		public bool Invert
		{
			get { return this.invertField; }
			set { this.invertField = value; }
		}

		/// <summary>
		/// Gets the element value.
		/// </summary>
		/// <value>The value.</value>
		public new bool Value 
		{ 
			get { return (bool)base.Value; }
			set { base.Value = value; } 
		}

		protected override void OnLoadDefinitionData()
		{
			base.OnLoadDefinitionData();
			Definitions.IfElementDefinition ifDef = (Definitions.IfElementDefinition)this.GetDefinition();
			this.Invert = ifDef.Invert;
		}
		
		protected override void OnInitialize()
		{
			// The value is reset first, so every early return below leaves the condition false,
			// with Invert not applied.
			Value = false;
			base.OnInitialize();

			object value = this.GetValueObject() != null ? this.GetValueObject().FinalValue : null;

			if (value != null && value is string)
			{
				bool newValue;
				// bool.TryParse accepts "True" or "False" in any letter case, with surrounding
				// whitespace allowed.
				if (bool.TryParse((string)value, out newValue))
					value = newValue;
				else
				{
					this.GetGenerator().AddError(Severity.Error, string.Format(Resources.ValErrDataOfWrongType, this.ValueBinding, this.ValueBinding.GetResult().ValueObject.ActualTypeDescription));
					return;
				}
			}

			if (value != null && !(value is bool))
			{
				value = null;
				this.GetGenerator().AddError(Severity.Error, string.Format(Resources.ValErrDataOfWrongType, this.ValueBinding, this.ValueBinding.GetResult().ValueObject.ActualTypeDescription));
				return;
			}

			this.Value = value != null ? (bool)value : false;

			// Inversion is applied only on success; a missing value becomes false and is then
			// inverted to true.
			if (Invert)
				Value = !Value;
		}
	}
}
