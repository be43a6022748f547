/*
 * Lists a document's data sources and shows a schema view for the selected one, building each view
 * on first selection and caching it per source. SetAddInDocument must be called before anything
 * else: it binds the control to the document, subscribes to changes on the sources, and selects
 * the first source. Any change to the SelectedDataSource dependency property goes through the
 * static callback into OnSelectedDataSourceChanged, which looks up or creates the view for the new
 * selection. The add, edit and remove commands change the document's additional sources through a
 * modal form, refresh the list and mark the document dirty. Dispose unsubscribes from the
 * additional sources and the collection, and disposes the cached views.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using Cyledex.Word.AddIn.Model;
using Cyledex.Word.AddIn.Model.Data;

namespace Cyledex.Word.AddIn
{
    /// <summary>
    /// Interaction logic for CloudoxDataSourcesTaskPaneControl.xaml
    /// </summary>
    internal partial class CloudoxDataSourcesTaskPaneControl : UserControl, System.IDisposable
    {
        /// <summary>
        /// Because the metadata carries a change callback, every assignment that changes the value,
        /// including to null, runs SelectedDataSource_Changed. Assigning the instance already
        /// selected does not raise it.
        /// </summary>
        public static readonly DependencyProperty SelectedDataSourceProperty = DependencyProperty.Register(
            "SelectedDataSource", typeof(DataSource), typeof(CloudoxDataSourcesTaskPaneControl), new PropertyMetadata(SelectedDataSource_Changed));

        /// <summary>
        /// Holds one schema view per data source instance. An entry is added on first selection and
        /// dropped when that source's DataKind changes or the source is removed.
        /// </summary>
        private Dictionary<DataSource, UserControl> _dataSourceToSchemaPartMappings = new Dictionary<DataSource, UserControl>();
        private AddInDocument _addInDocument;

        public CloudoxDataSourcesTaskPaneControl()
        {
            InitializeComponent();
        }

        public AddInDocument AddInDocument
        {
            get { return _addInDocument; }
        }

        public IEnumerable<DataSource> DataSources
        {
            // Reading this before SetAddInDocument throws, because _addInDocument is still null.
            get { return _addInDocument.DataSources; }
        }

        public DataSource SelectedDataSource
        {
            get { return (DataSource)GetValue(SelectedDataSourceProperty); }
            set { SetValue(SelectedDataSourceProperty, value); }
        }

        /// <summary>
        /// The default source is watched only while the document uses it. Additional sources are
        /// watched individually, and the collection is watched so that later adds and removes keep
        /// those subscriptions in step.
        /// </summary>
        public void SetAddInDocument(AddInDocument addInDocument)
        {
            _addInDocument = addInDocument;
            DataContext = _addInDocument;

            if (_addInDocument.IsDefaultDataSourceUsed)
                _addInDocument.DefaultDataSource.PropertyChanged += DataSource_PropertyChanged;

            foreach (var dataSource in _addInDocument.AdditionalDataSources)
                dataSource.PropertyChanged += DataSource_PropertyChanged;

            _addInDocument.AdditionalDataSources.CollectionChanged += AdditionalDataSources_CollectionChanged;

            // With no sources this yields null, which clears the schema area instead of building a
            // view.
            SelectedDataSource = DataSources.FirstOrDefault();
            lst_DataSources.ItemsSource = DataSources;
        }

        /// <summary>
        /// Only Xml sources get a view. For example, selecting an Xml source for the first time
        /// caches a new DataSourceSchemePart_Xml bound to it, and later selections reuse that
        /// instance; any other kind throws.
        /// </summary>
        private void OnSelectedDataSourceChanged(DataSource oldSelectedDataSource)
        {
            if (SelectedDataSource == null)
            {
                cc_Schema.Content = null;
                return;
            }

            // A null placeholder is added before the view is built; an unsupported kind removes it
            // again before throwing, so no null entry is left for this source.
            if (!_dataSourceToSchemaPartMappings.ContainsKey(SelectedDataSource))
            {
                _dataSourceToSchemaPartMappings.Add(SelectedDataSource, null);

                switch (SelectedDataSource.DataKind)
                {
                    case DataKind.Xml:
                        _dataSourceToSchemaPartMappings[SelectedDataSource] = new DataSourceSchemePart_Xml { DataSource = SelectedDataSource };
                        break;

                    default:
                        _dataSourceToSchemaPartMappings.Remove(SelectedDataSource);
                        throw new System.Exception(
                            string.Format("Unsupported data source kind '{0}'", SelectedDataSource.DataKind.ToString()));
                }
            }

            cc_Schema.Content = _dataSourceToSchemaPartMappings[SelectedDataSource];
        }


        #region Primary Control Logic

        /// <summary>
        /// Forwards the change from the static dependency-property callback to the instance that
        /// owns the property.
        /// </summary>
        private static void SelectedDataSource_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((CloudoxDataSourcesTaskPaneControl)sender).OnSelectedDataSourceChanged((DataSource)e.OldValue);
        }

        /// <summary>
        /// Unsubscribing removed sources and subscribing added ones keeps the handler attached only
        /// to sources still in the collection. Afterwards the document's selection handling runs
        /// again for its currently selected element.
        /// </summary>
        private void AdditionalDataSources_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (DataSource dataSource in e.OldItems)
                    dataSource.PropertyChanged -= DataSource_PropertyChanged;
            }

            if (e.NewItems != null)
            {
                foreach (DataSource dataSource in e.NewItems)
                    dataSource.PropertyChanged += DataSource_PropertyChanged;
            }

            _addInDocument.OnElementSelected(_addInDocument.SelectedElement);
        }

        /// <summary>
        /// Only a DataKind change matters, since the view type depends on it. The cached view is
        /// detached from its source and dropped, and then the view for the current selection is
        /// resolved again, which rebuilds the view if the changed source is the selected one.
        /// </summary>
        private void DataSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DataKind")
            {
                DataSource dataSource = (DataSource)sender;

                if (_dataSourceToSchemaPartMappings.ContainsKey(dataSource))
                {
                    ((IDataSourceSchemaPart)_dataSourceToSchemaPartMappings[dataSource]).DataSource = null;
                    _dataSourceToSchemaPartMappings.Remove(dataSource);
                }

                OnSelectedDataSourceChanged(dataSource);
            }
        }

        #endregion

        #region Form Commands

        /// <summary>
        /// Add data source.
        /// </summary>
        public static RoutedUICommand AddDataSource
        {
            get
            {
                // Created lazily on first access; the instance is then shared by every control,
                // because the field is static.
                if (_AddDataSource == null)
                {
                    _AddDataSource = new RoutedUICommand("Add", "AddDataSource", typeof(DataSourcesTaskPaneControl));
                }
                return _AddDataSource;
            }
        }

        /// <summary>
        /// Edit data source.
        /// </summary>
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

        /// <summary>
        /// Remove data source.
        /// </summary>
        public static RoutedUICommand RemoveDataSource
        {
            get
            {
                if (_RemoveDataSource == null)
                {
                    _RemoveDataSource = new RoutedUICommand("Remove", "RemoveDataSource", typeof(DataSourcesTaskPaneControl));
                }
                return _RemoveDataSource;
            }
        }

        private static RoutedUICommand _AddDataSource;
        private static RoutedUICommand _EditDataSource;
        private static RoutedUICommand _RemoveDataSource;

        private void cb_AddDataSource_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void cb_AddDataSource_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The new source is not in the document until the form reports success. Cancelling
            // leaves it unreferenced and changes nothing.
            DataSource dataSource = new DataSource(_addInDocument, false) { DataKind = DataKind.Xml };

            var form = new CloudoxDataSourceForm(_addInDocument.AdditionalDataSources, dataSource, addingNew:true);
            UtilityMethods.ShowForm(form, "Data Source", 350, 125, showDialog:true);
            if (!form.Result)
                return;

            _addInDocument.AdditionalDataSources.Add(dataSource);

            // Selecting the new source builds its Xml schema view. Reassigning ItemsSource
            // refreshes the list.
            SelectedDataSource = dataSource;
            lst_DataSources.ItemsSource = DataSources;
            _addInDocument.MarkAsDirty();
        }

        private void cb_EditDataSource_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SelectedDataSource != null;
        }

        private void cb_EditDataSource_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The form edits the source in place. If it is cancelled, the method returns before
            // the element tree is rebuilt or the document is marked dirty.
            DataSource ds = (DataSource)lst_DataSources.SelectedItem;

            var form = new CloudoxDataSourceForm(_addInDocument.AdditionalDataSources, ds, addingNew:false);
            UtilityMethods.ShowForm(form, "Data Source", 350, 125, showDialog: true);
            if (!form.Result)
                return;

            SelectedDataSource = ds;
            lst_DataSources.ItemsSource = DataSources;
            // The element tree is rebuilt because an edited source can change what the document's
            // elements resolve against.
            _addInDocument.RebuildElementTree();
            _addInDocument.MarkAsDirty();
        }

        private void cb_RemoveDataSource_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The default source can never be removed; only additional sources qualify.
            e.CanExecute = SelectedDataSource != null && !SelectedDataSource.IsDefault;

        }

        private void cb_RemoveDataSource_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Counts the elements whose value binding points at the selected source. For example,
            // if two elements are bound to it, the warning reads "used by 2 element(s)" and
            // nothing is removed.
            int boundElementCount =
                    _addInDocument.Regions.GetTreeElements().
                                   OfType<IBindableElement>().
                                   Count(elm => elm.ValueBinding != null && elm.ValueBinding.Source != null && elm.ValueBinding.Source == SelectedDataSource);
            if (boundElementCount > 0)
            {
                MessageBox.Show(string.Format("The data source can't be removed because it is used by {0} element(s).", boundElementCount), "Templating", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // The cached view is dropped first, so that re-adding the same instance later builds a
            // fresh view.
            if (_dataSourceToSchemaPartMappings.ContainsKey(SelectedDataSource))
                _dataSourceToSchemaPartMappings.Remove(SelectedDataSource);

            _addInDocument.AdditionalDataSources.Remove(SelectedDataSource);
            // After removal the first remaining source is selected, or null if none remain.
            SelectedDataSource = DataSources.FirstOrDefault();
            lst_DataSources.ItemsSource = DataSources;
            _addInDocument.MarkAsDirty();
        }
        #endregion

        public void Dispose()
        {
            foreach (var dataSource in _addInDocument.AdditionalDataSources)
                dataSource.PropertyChanged -= DataSource_PropertyChanged;

            _addInDocument.AdditionalDataSources.CollectionChanged -= AdditionalDataSources_CollectionChanged;
            foreach (var dataSourceToSchemaPartMapping in _dataSourceToSchemaPartMappings)
                ((IDataSourceSchemaPart)dataSourceToSchemaPartMapping.Value).Dispose();
        }
    }
}
