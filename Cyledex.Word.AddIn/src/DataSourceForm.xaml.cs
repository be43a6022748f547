/*
 * Edits one data source in place through WPF data binding and closes the Window that hosts the
 * control when OK or Cancel runs. The kind combo box offers three fixed choices. OK sets Result
 * only after the source reports itself valid and its name is unique among the other sources.
 * Cancel puts back only the original name. Both handlers cast Parent to Window, so the control
 * must be a Window's direct content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cyledex.Word.AddIn.Model.Data;

namespace Cyledex.Word.AddIn
{
    /// <summary>
    /// Interaction logic for DataSourceForm.xaml
    /// </summary>
    internal partial class DataSourceForm : UserControl
    {
        private readonly IEnumerable<DataSource> _dataSources;
        private readonly DataSource _dataSource;
        /// <summary>
        /// Captured before binding so Cancel can restore the name after edits write into the
        /// object.
        /// </summary>
        private readonly string _oldName;

        internal DataSourceForm(IEnumerable<DataSource> dataSources, DataSource dataSource, bool addingNew)
        {
            _dataSources = dataSources;
            _dataSource = dataSource;
            _oldName = _dataSource.Name;

            this.InitializeComponent();

            // For an existing source the Cancel button is hidden, but its command handler is still
            // wired.
            if (!addingNew)
            {
                this.cmd_Cancel.Visibility = Visibility.Hidden;
            }

            this.cmb_Kind.ItemsSource = new[]
                                            {
                                                new DataKindViewModel() {DataKind = DataKind.DotNetObject, Name = ".NET Object"},
                                                new DataKindViewModel() {DataKind = DataKind.Xml, Name = "XML"}, 
                                                new DataKindViewModel() {DataKind = DataKind.DtsObject, Name = "DTS Object"}
                                            };
            // Binding to the object itself means every form edit changes it immediately.
            this.DataContext = _dataSource;
            if (_dataSource.IsDefault)
            {
                this.cmb_Kind.Focus();
            }
            else
            {
                this.txt_Name.Focus();
            }
        }

        /// <summary>
        /// Stays false unless OK passes both checks; Cancel leaves it false.
        /// </summary>
        public bool Result { get; private set; }

        private void cb_Ok_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void cb_Ok_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!_dataSource.IsValid)
            {
                MessageBox.Show("There is a missing value on the form.", "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // The edited object is excluded by reference, so keeping its own name passes. Equals
            // is ordinal and case-sensitive: another "Orders" blocks "Orders" but not "orders".
            if (_dataSources.Where(ds => ds != _dataSource).Any(ds => ds.Name.Equals(_dataSource.Name)))
            {
                MessageBox.Show("Data source names must be unique.", "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            this.Result = true;
            ((Window)Parent).Close();
        }

        private void cb_Cancel_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void cb_Cancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Only the name is reverted; other bound fields keep their edits.
            _dataSource.Name = _oldName;
            ((Window)Parent).Close();
        }

        /// <summary>
        /// Pairs each DataKind value with the label shown in cmb_Kind.
        /// </summary>
        private class DataKindViewModel
        {
            public DataKind DataKind { get; set; }

            public string Name { get; set; }
        }
    }
}
