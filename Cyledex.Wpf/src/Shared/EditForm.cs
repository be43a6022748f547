using System.Windows.Input;
using Cyledex.ReportingServices.Wpf;
using Csla;
using Csla.Core;

namespace Cyledex.Wpf.Shared
{
    /// <summary>
    /// Base class for all dialog windows which require the close operation to automatically rollback unsaved changes.
    /// </summary>
    public abstract class EditForm : Form
    {
        private FormMode _mode;
        private BusinessBase _dataSource;

        /// <summary>
        /// Initializes an instance of the class.
        /// </summary>
        public EditForm() : this(FormMode.Edit)
        {
        }

        /// <summary>
        /// Initializes an instance of the class.
        /// </summary>
        /// <param name="mode"></param>
        public EditForm(FormMode mode)
        {
            _mode = mode;
        }

        /// <summary>
        /// Gets or sets the <see cref="FormMode"/>
        /// </summary>
        public FormMode Mode
        {
            get { return _mode; }
            set
            {
                if (_mode == value)
                    return;
                _mode = value;
            }
        }

        /// <summary>
        /// Gets the data source.
        /// </summary>
        public BusinessBase DataSource
        {
            get
            {
                return _dataSource;
            }
            set
            {
                // The same object becomes the window's DataContext, so bindings follow every
                // change of data source.
                _dataSource = value;
                DataContext = value;
            }
        }

        protected override void CanExecuteCancel(CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        protected override void CanExecuteExit(CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Cancel undoes edits before closing, so handlers running on close see the rolled-back
        /// data.
        /// </summary>
        protected override void Cancel()
        {
            OnCancel();
            Close();
        }

        protected void OnCancel()
        {
            // Only sources that implement ISupportUndo are rolled back. A null source or one
            // without undo support still sets Result to Cancel.
            var ds = DataSource as ISupportUndo;
            if (ds != null)
            {
                ds.CancelEdit();
            }

            Result = FormResult.Cancel;
        }

        /// <summary>
        /// Exit only closes the window. It neither undoes edits nor sets Result, so Result keeps
        /// whatever value it already had.
        /// </summary>
        protected override void Exit()
        {
            Close();
        }
    }
}
