using System;
using Cyledex.Word.Model.Data;

namespace Cyledex.Word.Model
{
	/// <summary>
	/// Represents an element of type 'Hyperlink' in  document.
	/// </summary>
	public class HyperlinkElement : BindableElement
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="HyperlinkElement"/> class.
		/// </summary>
		/// <param name="documentGenerator">The document generator.</param>
		/// <param name="elementDefinition">The base document element definition.</param>
		/// <param name="parent">The parent element of this element instance.</param>
		/// <param name="dataContext">The items context that element is bound to.</param>
		internal HyperlinkElement(DocumentGenerator documentGenerator, Definitions.ElementDefinitionBase elementDefinition, 
			ElementBase parent, DataContext dataContext)
			: base(documentGenerator, elementDefinition, parent, dataContext)
		{
		}

		private Uri uriField;
	    /// <summary>
	    /// Gets the URL of the element.
	    /// </summary>
	    /// <value>The URL.</value>
	    public Uri Uri
	    {
		    get { return this.uriField; }
		    set { this.uriField = value; }
	    }

		protected override void OnInitialize()
		{
			base.OnInitialize();
		}
 
  		protected override void OnValueObjectChanged()
		{
			base.OnValueObjectChanged();
 
 			if (GetValueObject() == null) 
 				return;

 			// A value that is not a string is reported, but the URI parse below still runs and
 			// then fails because the value is not a string.
 			if (!(GetValueObject().FinalValue is string))
 				this.GetGenerator().AddError(Severity.Error, string.Format(Resources.ValErrHyperlinkNotString, this.ValueBinding, this.GetValueObject().ActualTypeDescription, typeof(string).FullName));

 			Uri uri;
 			if (!Uri.TryCreate(this.Value as string, UriKind.Absolute, out uri))
 			{
 				this.GetGenerator().AddError(Severity.Error, string.Format(Resources.ValErrInvalidHyperLinkValue, this.Value));
 				// A placeholder URI is used so Uri is never null after a value change, even when
 				// the value is invalid.
 				uri = new Uri("local://invalid");
 			}

			this.Uri = uri;
		}
	}
}
