/*
 * Base property-grid view model for elements that carry a value binding. If the element has no
 * value binding when the view model is built, a 100 ms DispatcherTimer starts. Its first tick
 * stops the timer and sets AutoOpenValueBindingPopup to true. A view bound to that flag sees it
 * switch on only after the short delay, not during construction.
 */
using System;
using System.Windows.Threading;

using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    internal abstract class BindableElementPropertyGridViewModel<E> : ElementPropertyGridViewModel<E>
        where E : BindableElement
    {
        /// <summary>
        /// Null when the element already had a value binding at construction; only the tick handler
        /// uses it, and that handler is attached only when the timer exists.
        /// </summary>
        private DispatcherTimer _autoOpenValueBindingPopupDelayTimer;

        private bool _autoOpenValueBindingPopup;


        public BindableElementPropertyGridViewModel(E element, OfficeTemplateController templateController)
            :
            base(element, templateController)

        {
            // Checked once, here; a binding removed later does not start the timer.
            if (element.ValueBinding == null)
            {
                _autoOpenValueBindingPopupDelayTimer = new DispatcherTimer();
                _autoOpenValueBindingPopupDelayTimer.Interval = TimeSpan.FromMilliseconds(100);
                _autoOpenValueBindingPopupDelayTimer.Tick += AutoOpenValueBindingPopupDelayTimer_Tick;
                // DispatcherTimer ticks on the dispatcher of the thread that created it, so the
                // flag changes on that thread.
                _autoOpenValueBindingPopupDelayTimer.Start();
            }
        }

        public BindingSite ValueBindingSite
        {
            get { return Element.ValueBindingSite; }
        }

        public bool AutoOpenValueBindingPopup
        {
            get => _autoOpenValueBindingPopup;
            private set
            {
                // Skips notification when the value is unchanged, so repeated sets raise no extra
                // PropertyChanged.
                if (_autoOpenValueBindingPopup == value)
                {
                    return;
                }

                _autoOpenValueBindingPopup = value;

                OnPropertyChanged(nameof(AutoOpenValueBindingPopup));
            }
        }

        private void AutoOpenValueBindingPopupDelayTimer_Tick(object? sender, EventArgs e)
        {
            // Stopping first makes the timer fire only once.
            _autoOpenValueBindingPopupDelayTimer.Stop();
            AutoOpenValueBindingPopup = true;
        }
    }
}
