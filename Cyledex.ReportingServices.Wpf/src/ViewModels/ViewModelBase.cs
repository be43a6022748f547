using System.ComponentModel;
using Csla.Rules;

namespace Cyledex.ReportingServices.Wpf.ViewModels
{
  /// <summary>
  /// Represents an abstract class for a view model.
  /// </summary>
  public abstract class ViewModelBase : INotifyPropertyChanged
  {
  	public event PropertyChangedEventHandler PropertyChanged;

  	private object _model;

    /// <summary>
    /// Model associated with this
    /// </summary>
    public object Model
  	{
  		get
  		{
  			return _model;
  		}
  		set
  		{
  			// Reference comparison, so reassigning the same instance raises no notification.
  			if (_model == value) return;
  			_model = value;
  			OnPropertyChanged("Model");
  		}
  	}

  	protected virtual void OnPropertyChanged(string propertyName)
  	{
  		// Checked because no handler may be subscribed.
  		if (PropertyChanged != null)
  			PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
  	}
  }
}
