/*
 * Contract for a bindable tree node: edit, expansion and selection flags with change notification.
 */
using System.ComponentModel;

namespace Cyledex.ReportingServices.Wpf.ViewModels
{
    public interface ITreeNodeModelView : INotifyPropertyChanged
    {
        bool CanEdit { get; set; }

        bool IsInEditMode { get; set; }

        bool IsExpanded { get; set; }

        bool IsSelected { get; set; }

        /// <summary>
        /// The wrapped object, read-only to callers.
        /// </summary>
        object Model { get; }
    }
}
