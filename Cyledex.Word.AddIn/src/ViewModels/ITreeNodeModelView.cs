/*
 * Contract for a tree-node view model: edit, edit-mode, expanded and selected flags, the wrapped
 * model object, and PropertyChanged notice.
 */
using System.ComponentModel;

namespace Cyledex.Word.AddIn.ViewModels
{
	public interface ITreeNodeModelView : INotifyPropertyChanged
	{
		bool CanEdit { get; set; }

		bool IsInEditMode { get; set; }

		bool IsExpanded { get; set; }

		bool IsSelected { get; set; }

		object ModelObject { get; }
	}
}
