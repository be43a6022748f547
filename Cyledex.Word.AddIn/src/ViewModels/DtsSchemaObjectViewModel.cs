/*
 * Wraps a parsed schema object for display: its error flag and message, and, when it is not empty,
 * a root type-member tree. The tree is built with depth 0 and fieldTreeOnly set to true.
 */
using Cyledex.CyledexTypeSystem.Metadata;
using Cyledex.Word.AddIn.Model.Data;

namespace Cyledex.Word.AddIn.ViewModels
{
	internal class DtsSchemaObjectViewModel : ViewModelBase
	{
		public DtsSchemaObjectViewModel(SchemaObject schemaObject)
		{
			_isErroneous = schemaObject.IsErroneous;
			_errorMessage = schemaObject.ErrorMessage;

			// Depth 0 leaves the root without child nodes until it is expanded, and empty schemas
			// leave the tree null.
			if (!schemaObject.IsEmpty)
				_dtsTypeMemberViewModel = new DtsTypeMemberViewModel(schemaObject.AsDtsType(), null, 0, true);
		}

		public bool IsErroneous { get { return _isErroneous; } }
		public string ErrorMessage { get { return _errorMessage; } }
		public DtsTypeMemberViewModel DtsTypeMemberViewModel { get { return _dtsTypeMemberViewModel; } }

		private bool _isErroneous;
		private string _errorMessage;
		private DtsTypeMemberViewModel _dtsTypeMemberViewModel;
	}
}
