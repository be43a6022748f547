using System;
using System.CodeDom.Compiler;

namespace Cyledex.Word.Model
{
	/// <summary>
	/// Represents an element of type 'Image' in a document.
	/// </summary>
	public class ImageElement : BindableElement
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ImageElement"/> class.
		/// </summary>
		/// <param name="documentGenerator">The document generator.</param>
		/// <param name="elementDefinition">The base document element definition.</param>
		/// <param name="parent">The parent element of this element instance.</param>
		/// <param name="dataContext">The items context that element is bound to.</param>
		internal ImageElement(DocumentGenerator documentGenerator, Definitions.ElementDefinitionBase elementDefinition,
							ElementBase parent, Data.DataContext dataContext)
			: base(documentGenerator, elementDefinition, parent, dataContext)
		{
		}

		#region Properties
		
		/// <summary>
		/// Gets the element value as a collection of bytes
		/// </summary>
		/// <value>The value.</value>
		public new byte[] Value 
		{ 
			get { return (byte[])base.Value; }
			set { base.Value = value; }
		}

		#endregion Properties
		
		protected override void OnInitialize()
		{
			base.OnInitialize();

			object value = this.GetValueObject() != null ? this.GetValueObject().FinalValue : null;

			if (value != null && value is string)
			{
				try
				{
					// A string value is treated as Base64 image data; on a parse failure, Value
					// remains unset.
					byte[] bytes = System.Convert.FromBase64String((string)value);
					value = bytes;
				}
				catch
				{
					GetGenerator().AddError(Severity.Error, string.Format(Resources.ValErrImageBase64Invalid, this.ValueBinding, this.GetValueObject().ActualTypeDescription));
					return;
				}
			}

			// Values that are neither bytes nor a string are reported and leave Value unset; a
			// null value sets Value to null.
			if (value != null && (!(value is byte[])))
			{
				GetGenerator().AddError(Severity.Error, string.Format(Resources.ValErrDataOfWrongType, this.ValueBinding, value.GetType()));
				return;
			}

			Value = (byte[])value;
		}
	}
}
