/*
 * Edits a data source's name in a host window and reports through Result whether the user
 * confirmed. The form binds directly to the passed DataSource, so edits land on that object at
 * once. Ok validates the name and checks it against the other sources. Cancel restores the name
 * captured at construction. Both close the Window that must be this control's Parent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Cyledex.Word.AddIn.Model.Data;

namespace Cyledex.Word.AddIn
{
    /// <summary>
    /// Interaction logic for CloudoxDataSourceForm.xaml
    /// </summary>
    internal partial class CloudoxDataSourceForm : UserControl
    {
        private IEnumerable<DataSource> _dataSources;
        private DataSource _dataSource;
        /// <summary>
        /// Name at construction, restored on Cancel because the binding writes edits into the live
        /// object.
        /// </summary>
        private string _oldName;

        public CloudoxDataSourceForm(IEnumerable<DataSource> dataSources, DataSource dataSource, bool addingNew)
        {
            _dataSources = dataSources;
            _dataSource = dataSource;
            _oldName = _dataSource.Name;

            InitializeComponent();
            if (!addingNew)
            {
                // When an existing source is edited, the Cancel button is hidden and only Ok is
                // offered.
                cmd_Cancel.Visibility = Visibility.Collapsed;
            }

            DataContext = _dataSource;
            txt_Name.Focus();
        }

        public bool Result { get; private set; }

        #region Commands

        private void cb_Ok_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void cb_Ok_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Pushes the typed text into the name now. A TextBox binding normally waits for focus
            // loss, and the command can run while the box still has focus.
            BindingOperations.GetBindingExpression(txt_Name, TextBox.TextProperty).UpdateSource();

            if (!_dataSource.IsValid)
            {
                MessageBox.Show("There is a missing value on the form.", "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Excludes the edited source itself and compares case-sensitively: "Sales" clashes
            // with another "Sales" but not with "sales".
            if (_dataSources.Where(ds => ds != _dataSource).Any(ds => ds.Name.Equals(_dataSource.Name)))
            {
                MessageBox.Show("Data source names must be unique.", "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            Result = true;
            ((Window)Parent).Close();
        }

        private void cb_Cancel_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void cb_Cancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            _dataSource.Name = _oldName;
            ((Window)Parent).Close();
        }

        #endregion
    }
}
