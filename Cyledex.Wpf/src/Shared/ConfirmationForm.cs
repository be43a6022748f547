using System.ComponentModel;
using System.Windows.Input;
using Cyledex.ReportingServices.Wpf;

namespace Cyledex.Wpf.Shared
{
    /// <summary>
    /// Use this class as base for dialogs with OK/Cancel buttons.
    /// </summary>
    public class ConfirmationForm : Form
    {
        /// <summary>
        /// Both buttons are shown by default; a derived dialog can hide one after base
        /// construction.
        /// </summary>
        public ConfirmationForm()
        {
            IsOkButtonVisible = true;
            IsCancelButtonVisible = true;
        }

        /// <summary>
        /// This method is called when the form is about to be closed as a result of pressing the Ok button.
        /// </summary>
        /// <param name="e">Event args. Set event arg's Cancel property to true to prevent the execution of Ok operation.</param>
        protected virtual void OnOkExecute(CancelEventArgs e)
        {
        }

        /// <summary>
        /// This method is called when the form is about to be closed as a result of pressing the Cancel button.
        /// </summary>
        /// <param name="e">Event args. Set event arg's Cancel property to true to prevent the execution of Cancel operation.</param>
        protected virtual void OnCancelExecute(CancelEventArgs e)
        {
        }

        /// <summary>
        /// Both commands are always enabled and the overrides are sealed, so a derived dialog that
        /// wants to refuse OK or Cancel must set Cancel in OnOkExecute/OnCancelExecute instead.
        /// </summary>
        protected sealed override void CanExecuteCancel(CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        protected sealed override void CanExecuteOk(CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        protected sealed override void Ok()
        {
            var eventArgs = new CancelEventArgs();
            OnOkExecute(eventArgs);
            // A cancelled OK leaves the dialog open and Result unchanged.
            if (eventArgs.Cancel)
                return;
            Result = FormResult.Ok;
            Close();
        }

        protected sealed override void Cancel()
        {
            var eventArgs = new CancelEventArgs();
            OnCancelExecute(eventArgs);
            // A cancelled Cancel keeps the dialog open, for example after asking the user to
            // confirm discarding changes.
            if (eventArgs.Cancel)
                return;

            Result = FormResult.Cancel;
            Close();
        }
    }
}
