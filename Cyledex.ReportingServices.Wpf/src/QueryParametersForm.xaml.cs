using System.ComponentModel;

namespace Cyledex.ReportingServices.Wpf
{
    /// <summary>
    /// Interaction logic for QueryParametersForm.xaml.
    /// </summary>
    public partial class QueryParametersForm : ConfirmationBaseForm
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QueryParametersForm"/> class.
        /// </summary>
        public QueryParametersForm()
        {
            // The content is supplied afterwards through SetFormContent.
            InitializeComponent();
        }

        /// <summary>
        /// Adds the given content (UI) to the form so that it is displayed to the user.
        /// </summary>
        /// <param name="formContent">Contains the form's content (UI) to be displayed to the user.</param>
        public void SetFormContent(System.Windows.Controls.Control formContent)
        {
            // Each call adds another child to the same grid cell; earlier content is not removed,
            // so repeated calls stack controls on top of each other.
            grid_FormContent.Children.Add(formContent);
        }

        /// <summary>
        /// Occurs when user presses OK button.
        /// </summary>
        /// <param name="e"><see cref="CancelEventArgs"/> object which cancels the form close operation,
        /// if <code>e.Cancel</code> is set to <code>true</code>.</param>
        protected override void OnOkExecute(CancelEventArgs e)
        {
            // Only sets Result; e.Cancel is never set, so OK always closes the dialog without
            // validating the supplied content.
            Result = FormResult.Ok;
        }

        /// <summary>
        /// Occurs after user presses Cancel button.
        /// </summary>
        /// <param name="e"><see cref="CancelEventArgs"/> object which contains additional data
        /// to be sent to the method.</param>
        protected override void OnCancelExecute(CancelEventArgs e)
        {
            // Sets the result explicitly so callers can tell Cancel from OK.
            Result = FormResult.Cancel;
        }
    }
}
