/*
 * Task pane that lists a document's data sources, lets the user add, edit and remove them through
 * routed commands, and shows a schema panel for the selected one. SetAddInDocument must be called
 * first, because every command and the DataSources property read the stored document. Changing
 * SelectedDataSource runs a callback that swaps in a schema panel. The panel is created on a
 * source's first selection and cached per source for reuse. Add and edit open a query selector
 * form and act only when it returns a positive Result. Dispose disposes every cached panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cyledex.Word.AddIn.Model;
using Cyledex.Word.AddIn.Model.Data;

namespace Cyledex.Word.AddIn
{
    /// <summary>
    /// Interaction logic for DrsDataSourcesTaskPaneControl.xaml
    /// </summary>
    internal partial class DrsDataSourcesTaskPaneControl : UserControl, IDisposable
    {
        private AddInDocument _addInDocument;
        /// <summary>
        /// Schema panels keyed by data source, so that re-selecting a source shows the same panel
        /// instead of a new one. Entries are removed only when their source is removed.
        /// </summary>
        private readonly Dictionary<DataSource, UserControl> _dataSourceToSchemaPartMappings = new Dictionary<DataSource, UserControl>();

        public DrsDataSourcesTaskPaneControl()
        {
            InitializeComponent();
        }

        public AddInDocument AddInDocument
        {
            get { return _addInDocument; }
        }

        public IEnumerable<DataSource> DataSources
        {
            // Reads the stored document, so SetAddInDocument must have run first.
            get { return _addInDocument.DataSources; }
        }

        /// <summary>
        /// The callback runs only when the value actually changes, so assigning the current source
        /// again neither rebuilds nor swaps the panel.
        /// </summary>
        public static readonly DependencyProperty SelectedDataSourceProperty =
            DependencyProperty.Register("SelectedDataSource", typeof(DataSource), typeof(DrsDataSourcesTaskPaneControl), new PropertyMetadata(SelectedDataSource_Changed));

        public DataSource SelectedDataSource
        {
            get { return (DataSource)GetValue(SelectedDataSourceProperty); }
            set { SetValue(SelectedDataSourceProperty, value); }
        }
        
        public void SetAddInDocument(AddInDocument addInDocument)
        {
            _addInDocument = addInDocument;

            DataContext = _addInDocument;
            // The selection is set after the document is stored because the change callback reads
            // DataSources.
            SelectedDataSource = _addInDocument.DataSources.FirstOrDefault();
            lst_DataSources.ItemsSource = DataSources;
        }

        private void OnSelectedDataSourceChanged(DataSource oldSelectedDataSource)
        {
            if (SelectedDataSource != null)
            {
                // A source's first selection builds its panel and hands it the document and the
                // source. Later selections reuse that panel.
                if (!_dataSourceToSchemaPartMappings.ContainsKey(SelectedDataSource))
                {
                    _dataSourceToSchemaPartMappings.Add(SelectedDataSource, null);
                    _dataSourceToSchemaPartMappings[SelectedDataSource] = new DrsDataSourceSchemePart_DtsType();
                    ((DrsDataSourceSchemePart_DtsType)_dataSourceToSchemaPartMappings[SelectedDataSource]).AddInDocument = _addInDocument;
                    ((DrsDataSourceSchemePart_DtsType)_dataSourceToSchemaPartMappings[SelectedDataSource]).DataSource = SelectedDataSource;
                }
                
                cc_Schema.Content = _dataSourceToSchemaPartMappings[SelectedDataSource];
            }
            else
            {
                cc_Schema.Content = null;
            }

            // The placeholder shows only when the document has no data sources at all, regardless
            // of the selection.
            if (DataSources.Any())
            {
                grid_NoDataSource.Visibility = Visibility.Collapsed;
            }
            else
            {
                grid_NoDataSource.Visibility = Visibility.Visible;
            }
        }

        private static void SelectedDataSource_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((DrsDataSourcesTaskPaneControl)sender).OnSelectedDataSourceChanged((DataSource)e.OldValue);
        }

        private static RoutedUICommand _AddDataSource;
        /// <summary>
        /// Created on first access and then shared by every instance.
        /// </summary>
        public static RoutedUICommand AddDataSource
        {
            get
            {
                if (_AddDataSource == null)
                {
                    _AddDataSource = new RoutedUICommand("Add", "AddDataSource", typeof(DrsDataSourcesTaskPaneControl));
                }
                return _AddDataSource;
            }
        }

        private static RoutedUICommand _EditDataSource;
        public static RoutedUICommand EditDataSource
        {
            get
            {
                if (_EditDataSource == null)
                {
                    _EditDataSource = new RoutedUICommand("Edit", "EditDataSource", typeof(DataSourcesTaskPaneControl));
                }
                return _EditDataSource;
            }
        }

        private static RoutedUICommand _RemoveDataSource;
        public static RoutedUICommand RemoveDataSource
        {
            get
            {
                if (_RemoveDataSource == null)
                {
                    _RemoveDataSource = new RoutedUICommand("Remove", "RemoveDataSource", typeof(DrsDataSourcesTaskPaneControl));
                }
                return _RemoveDataSource;
            }
        }

        private void cb_AddDataSource_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void cb_AddDataSource_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // New sources are not default and are fixed to the DtsObject kind. The object stays
            // out of the document until the form confirms.
            var dataSource = new DataSource(_addInDocument, isDefault: false) {DataKind=DataKind.DtsObject };
            var form = new CyledexQuerySelectorForm(_addInDocument.AdditionalDataSources, dataSource, addingNew: true);

            UtilityMethods.ShowForm(form, "Select the Query for this Data Source", 300, 400, true);
            // A cancelled form discards the new source and leaves the document unchanged.
            if (!form.Result)
            {
                return;
            }

            _addInDocument.AdditionalDataSources.Add(dataSource);
            SelectedDataSource = dataSource;
            lst_DataSources.ItemsSource = DataSources;
        }

        private void cb_EditDataSource_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (SelectedDataSource != null);
        }

        private void cb_EditDataSource_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // No copy is made here; the form receives the listed object itself.
            var dataSource = (DataSource)lst_DataSources.SelectedItem;
            var form = new CyledexQuerySelectorForm(_addInDocument.AdditionalDataSources, dataSource, addingNew: false);

            UtilityMethods.ShowForm(form, "Select the Query for this Data Source", 300, 400, true);
            if (!form.Result)
            {
                return;
            }

            SelectedDataSource = dataSource;
            lst_DataSources.ItemsSource = DataSources;
            // The element tree is rebuilt only after a confirmed edit, not after an add or a
            // remove.
            _addInDocument.RebuildElementTree();
        }

        private void cb_RemoveDataSource_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command stays disabled for the default source.
            e.CanExecute = SelectedDataSource != null && !SelectedDataSource.IsDefault;
        }

        private void cb_RemoveDataSource_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Counts every bindable element in the document's regions whose value binding points
            // at this exact source object. For example, two bound fields block removal with a
            // message naming 2 element(s).
            var usesCount = _addInDocument.Regions.GetTreeElements().OfType<IBindableElement>().Count(elm => elm.ValueBinding != null && elm.ValueBinding.Source != null && elm.ValueBinding.Source == SelectedDataSource);
            if (usesCount > 0)
            {
                MessageBox.Show(string.Format("The data source can't be removed because it is used by {0} element(s).", usesCount), "Templating", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (_dataSourceToSchemaPartMappings.ContainsKey(SelectedDataSource))
            {
                _dataSourceToSchemaPartMappings.Remove(SelectedDataSource);
            }
            _addInDocument.AdditionalDataSources.Remove(SelectedDataSource);
            // Falls back to the first remaining source. When none is left the value is null, which
            // clears the schema area and shows the placeholder.
            SelectedDataSource = _addInDocument.DataSources.FirstOrDefault();
            lst_DataSources.ItemsSource = DataSources;
        }

        public void Dispose()
        {
            // Each cached panel must implement IDataSourceSchemaPart, or the cast throws.
            foreach (var mapping in _dataSourceToSchemaPartMappings)
            {
                ((IDataSourceSchemaPart)mapping.Value).Dispose();
            }
        }
    }
}
