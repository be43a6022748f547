using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Execution
{
	/// <summary>
	/// A container class for a document object property override value.
	/// </summary>
    [ComVisible(true)]
    public class DocumentObjectPropertyOverrideValue
	{
		private readonly DocumentObjectPropertyOverride2 documentObjectPropertyOverride;
		private readonly object value;

		/// <summary>
		/// The value is stored as given, with no check against the override's expected type.
		/// </summary>
		internal DocumentObjectPropertyOverrideValue(DocumentObjectPropertyOverride2 documentObjectPropertyOverride, object value)
		{
			this.documentObjectPropertyOverride = documentObjectPropertyOverride;
			this.value = value;
		}

		internal DocumentObjectPropertyOverride2 GetProperty()
		{
			return documentObjectPropertyOverride;
		}

		/// <summary>
		/// Gets the document object property override value.
		/// </summary>
		public object Value
		{
			get { return value; }
		}
	}
}
