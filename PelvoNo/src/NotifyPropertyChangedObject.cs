/*
 * Base class that gives models a PropertyChanged event, which subclasses raise by name through
 * OnPropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace PelvoNo
{
    public abstract class NotifyPropertyChangedObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers, raising does nothing.
            if(PropertyChanged!=null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
