using Cyledex.Documents.Reporting.Model.Data;
using Cyledex.Documents.Reporting.Model.Definitions;
using System;
using System.Runtime.InteropServices;

namespace Cyledex.Documents.Reporting.Model
{
	/// <summary>
	/// Represents a Hyperlink element in the document template.
	/// Represents an XML node with the same name in the document-specific template definition.
	/// </summary>
	/// <remarks>This type is not intended to be used by the product users
	///</remarks>
	[ComVisible(true)]
	public class HyperlinkElement : BindableElement
	{
		#region Fields
		private Uri _url;
		#endregion

		#region Constructors
		internal HyperlinkElement(DocumentGenerator reportGenerator, ElementDefinitionBase elementDefinition, ElementBase parent, DataContext dataContext)
			: base(reportGenerator, elementDefinition, parent, dataContext)
		{
		}
		#endregion

		#region Properties

		///	<summary>
		///	Gets or sets a Uri to the target web resource or email message
		///	</summary>
		///	<returns>A Uri to the target web resource or email message</returns>
		public Uri Uri
		{
			get
			{
				return this._url;
			}

			set
			{
				this._url = value;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// For internal use only. This method is not intended to be used by the product users
		/// </summary>
		protected override void OnInitialize()
		{
			base.OnInitialize();
		}

		/// <summary>
		/// For internal use only. This method is not intended to be used by the product users
		/// </summary>
		protected override void OnValueObjectChanged()
		{
			base.OnValueObjectChanged();
			// With no value object, Uri keeps whatever it already held.
			if (_valueObject != null)
			{
				// Only strings are accepted. Any other type adds an error and returns, leaving Uri
				// unchanged.
				if (!(_valueObject.FinalValue is string))
				{
					_container.AddMessage(Severity.Error, string.Format(DataResources.HyperlinkValueShouldBeStringFormat, ValueBinding, _valueObject.GetTypeName(), typeof(string).FullName));
					return;
				}
				string value = _valueObject.FinalValue.ToString();
				Uri uriResult;
				// UriKind.Absolute is required, so a relative value such as "page.html" fails
				// here.
				if (!Uri.TryCreate(value, UriKind.Absolute, out uriResult))
				{
					_container.AddMessage(Severity.Error, string.Format(DataResources.InvalidHyperlinkValueFormat, value));
					// A fallback address is used so the document still gets a link and generation
					// continues after the error message.
					uriResult = new Uri(DataResources.InvalidHyperlinkDummyUrl);
				}
				this.Uri = uriResult;
			}
		}
		#endregion
	}
}
