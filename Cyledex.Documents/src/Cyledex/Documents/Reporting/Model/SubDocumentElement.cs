using Cyledex.Documents.Reporting.Model.Data;
using Cyledex.Documents.Reporting.Model.Definitions;
using System;
using System.Runtime.InteropServices;

namespace Cyledex.Documents.Reporting.Model
{
	/// <summary>
	/// Represents a SubDocument element in the document template.
	/// Represents an XML node with the same name in the document-specific template definition.
	/// </summary>
	/// <remarks>This type is not intended to be used by the product users
	///</remarks>
	[ComVisible(true)]
	public class SubDocumentElement : BindableElement
	{
		#region Fields
		private SubDocumentFormat _documentFormat;
		#endregion

		#region Constructors
		internal SubDocumentElement(DocumentGenerator reportGenerator, ElementDefinitionBase elementDefinition, ElementBase parent, DataContext dataContext)
			: base(reportGenerator, elementDefinition, parent, dataContext)
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the format of the sub document.
		/// </summary>
		/// <value>
		/// The format of the sub document.
		/// The value of this property may change to any of <see cref="SubDocumentFormat"/> enum's values.
		/// In case of word processor applications,
		/// the sub-document is inserted as a different section with its own page layout
		/// </value>
		public SubDocumentFormat DocumentFormat
		{
			get
			{
				return _documentFormat;
			}

			set
			{
				_documentFormat = value;
			}
		}

		/// <summary>
		/// Gets or sets the raw bytes of the sub document.
		/// </summary>
		/// <value>
		/// The raw bytes of the sub document. This property should point to valid docx file
		/// or plain text (RTF) file of any length.
		/// </value>
		public byte[] Value
		{
			get
			{
				return (byte[])base.Value;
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

			SubDocumentElementDefinition subDocumentElementDefinition = (SubDocumentElementDefinition)this._elementDefinition;
			// The format is copied from the definition once, at load time.
			this.DocumentFormat = subDocumentElementDefinition.DocumentFormat;
		}

		/// <summary>
		/// For internal use only. This method is not intended to be used by the product users
		/// </summary>
		protected override void OnInitialize()
		{
			base.OnInitialize();

			object result = _valueObject != null ? _valueObject.FinalValue : null;
			// String values are taken as Base64 document content. XML node arrays are not checked
			// here, unlike ImageElement.
			if (result != null && result is string)
			{
				try
				{
					result = Convert.FromBase64String((string)result);
				}
				catch
				{
					// On a decoding failure Value is not set, so it keeps whatever base
					// initialization left instead of being cleared.
					_container.AddMessage(Severity.Error, string.Format(DataResources.BindingResultValueIsNotValidBase64EncodedStringFormat, ValueBinding, _valueObject.GetTypeName()));
					return;
				}
			}

			// Only a byte array, or a string that decoded to one, gets past this check. Other
			// types add an error and leave Value untouched.
			if (result != null && !(result is byte[]))
			{
				_container.AddMessage(Severity.Error, string.Format(DataResources.BindingResultValueIsNoStringOrByteArray, ValueBinding, result.GetType()));
				return;
			}

			// A null result stores null without a message.
			this.Value = (byte[])result;
		}
		#endregion
	}
}
