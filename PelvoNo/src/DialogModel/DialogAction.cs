/*
 * Holds a button's visible and enabled flags. The setters notify only on a real change, while
 * SetState followed by RaisePropertyChanged changes both flags and then notifies for both.
 */
namespace PelvoNo.DialogModel
{
    /// <summary>
    /// Encapsulates the state of an action button on a dialog (e.g. "Next", "Back", "Cancel")
    /// </summary>
    public class DialogAction : NotifyPropertyChangedObject
    {
        private bool _isVisible;
        private bool _isEnabled;

        public DialogAction(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                // Skipping equal values avoids redundant notifications to bound views.
                if (_isVisible == value)
                    return;

                _isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                if (_isEnabled == value)
                    return;

                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Writes the fields directly, so no notification is raised; call RaisePropertyChanged
        /// afterwards to refresh bindings.
        /// </summary>
        public void SetState(bool isVisible, bool isEnabled)
        {
            _isVisible = isVisible;
            _isEnabled = isEnabled;
        }
        
        internal void RaisePropertyChanged()
        {
            // Notifies for both flags unconditionally, even when neither changed.
            OnPropertyChanged("IsEnabled");
            OnPropertyChanged("IsVisible");
        }
    }
}
