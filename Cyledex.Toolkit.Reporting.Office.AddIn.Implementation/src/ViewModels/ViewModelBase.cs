using CommunityToolkit.Mvvm.ComponentModel;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    /// <summary>
    /// Base of the add-in's view models that are neither forms nor tree items: property-change notification.
    /// </summary>
    public abstract class ViewModelBase : ObservableObject
    {
    }
}
