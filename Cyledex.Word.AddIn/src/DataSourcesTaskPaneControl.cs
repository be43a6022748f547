/*
 * Lists a document's data sources in a WPF task pane and shows a schema view for the selected one.
 * A change of SelectedDataSource goes through the property callback to
 * OnSelectedDataSourceChanged. That method builds a schema control that fits the source's DataKind
 * the first time the source is shown and caches it by source, so later selections reuse it. A
 * change to a source's DataKind drops the cached control and builds a new one. Routed commands
 * add, edit and remove entries in the document's AdditionalDataSources, and then reselect a
 * source, reassign the list's ItemsSource and mark the document dirty.
 */
using System;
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
    /// Interaction logic for DataSourcesTaskPaneControl.xaml
    /// </summary>
    internal partial class DataSourcesTaskPaneControl : TaskPaneControlBase
    {
        public DataSourcesTaskPaneControl()
		{
			this.InitializeComponent();
		}

		#region SelectedDataSource property

		/// <summary>
		/// The callback runs whenever the value changes, including when code here assigns it, so
		/// setting SelectedDataSource is the way to show a source's schema.
		/// </summary>
		public static readonly DependencyProperty SelectedDataSourceProperty =
			DependencyProperty.Register("SelectedDataSource", typeof(DataSource), typeof(DataSourcesTaskPaneControl), new PropertyMetadata(SelectedDataSource_Changed));

		public DataSource SelectedDataSource
		{
			get { return (DataSource)GetValue(SelectedDataSourceProperty); }
			set { SetValue(SelectedDataSourceProperty, value); }
		}

		#endregion

		protected override void OnAddInDocumentSet()
		{
			this.DataContext = AddInDocument;
		    // Picks the first source, which through the property callback builds and displays its
		    // schema view.
		    this.SelectedDataSource = this.AddInDocument.DataSources.FirstOrDefault();
            this.lst_DataSources.ItemsSource = this.AddInDocument.DataSources;
        }

		protected override void OnAddInDocumentUnset()
		{
		    // Disposes every cached schema view through IDataSourceSchemaPart; the dictionary
		    // itself keeps its entries.
		    foreach (KeyValuePair<DataSource, UserControl> pair in this._dataSourceToSchemaPartMappings)
				((IDataSourceSchemaPart)pair.Value).Dispose();
		}

		/// <summary>
		/// Works on the current SelectedDataSource, not on the argument: it creates and caches a
		/// view only on a cache miss, then displays whatever is cached.
		/// </summary>
		private void OnSelectedDataSourceChanged(DataSource oldSelectedDataSource)
		{
			if (!_dataSourceToSchemaPartMappings.ContainsKey(this.SelectedDataSource))
			{
				// A null placeholder is stored first, and the switch below replaces it with the
				// real control.
				this._dataSourceToSchemaPartMappings.Add(this.SelectedDataSource, null);

				var dataKind = this.SelectedDataSource.DataKind;
				switch (dataKind)
				{
					case DataKind.DotNetObject:
						this._dataSourceToSchemaPartMappings[this.SelectedDataSource] = new DataSourceSchemePart_DotNetType();
						((DataSourceSchemePart_DotNetType)this._dataSourceToSchemaPartMappings[this.SelectedDataSource]).DataSource = this.SelectedDataSource;
                        break;
					case DataKind.Xml:
						this._dataSourceToSchemaPartMappings[this.SelectedDataSource] = new DataSourceSchemePart_Xml();
						((DataSourceSchemePart_Xml)this._dataSourceToSchemaPartMappings[this.SelectedDataSource]).SetOwnerAddInDocument(this.AddInDocument);
						((DataSourceSchemePart_Xml)this._dataSourceToSchemaPartMappings[this.SelectedDataSource]).DataSource = this.SelectedDataSource;
						break;
					case DataKind.DtsObject:
						this._dataSourceToSchemaPartMappings[this.SelectedDataSource] = new DataSourceSchemePart_DtsType();
						((DataSourceSchemePart_DtsType)this._dataSourceToSchemaPartMappings[this.SelectedDataSource]).AddInDocument = this.AddInDocument;
						((DataSourceSchemePart_DtsType)this._dataSourceToSchemaPartMappings[this.SelectedDataSource]).DataSource = this.SelectedDataSource;
						break;
					default:
						// Any DataKind other than the three handled kinds is rejected here.
						throw new Exception(string.Format("Unsupported data source kind '{0}'", dataKind.ToString()));
				}
			}
            
			this.cc_Schema.Content = this._dataSourceToSchemaPartMappings[this.SelectedDataSource];
		}

		/// <summary>
		/// For a DataKind change, the stale view is detached by clearing its DataSource and removed
		/// from the cache, and then the selected source's view is shown again. If the changed
		/// source is not the selected one, only its cache entry is cleared. All other property
		/// names are ignored.
		/// </summary>
		protected override void OnDataSourcePropertyChanged(DataSource dataSource, string propertyName)
		{
			switch (propertyName)
			{
				case "DataKind":
					if (this._dataSourceToSchemaPartMappings.ContainsKey(dataSource))
					{
						((IDataSourceSchemaPart)this._dataSourceToSchemaPartMappings[dataSource]).DataSource = null;
						this._dataSourceToSchemaPartMappings.Remove(dataSource);
					}

					OnSelectedDataSourceChanged(dataSource);
					break;
			}
		}

		private static void SelectedDataSource_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			((DataSourcesTaskPaneControl)sender).OnSelectedDataSourceChanged((DataSource)e.OldValue);
		}

		/// <summary>
		/// Cache of schema views keyed by data source. Its values are cast to IDataSourceSchemaPart
		/// when they are detached or disposed.
		/// </summary>
		private Dictionary<DataSource, UserControl> _dataSourceToSchemaPartMappings = new Dictionary<DataSource, UserControl>();

		#region Handling commands

		/// <summary>
		/// Created lazily on first access and then shared through the static field.
		/// </summary>
		private static RoutedUICommand _AddDataSource = null;
		public static RoutedUICommand AddDataSource
		{
			get
			{
				if (_AddDataSource == null)
				{
					_AddDataSource = new RoutedUICommand("Add", "AddDataSource", typeof(DataSourcesTaskPaneControl));
				}
				return _AddDataSource;
			}
		}

		private static RoutedUICommand _EditDataSource = null;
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

		private static RoutedUICommand _RemoveDataSource = null;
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

		private void cb_AddDataSource_CanExecute(object sender, CanExecuteRoutedEventArgs e) 
		{ 
			e.CanExecute = true; 
		}
		private void cb_AddDataSource_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// The new source is built before the dialog opens and is added only if the dialog
			// returns a positive Result, so cancelling discards it.
			DataSource ds = new DataSource(this.AddInDocument, false);
			var form = new DataSourceForm(this.AddInDocument.AdditionalDataSources, ds, true);
			UtilityMethods.ShowForm(form, "Data Source", 350, 155, true, WindowStyle.SingleBorderWindow);
			if (!form.Result)
				return;
			this.AddInDocument.AdditionalDataSources.Add(ds);
			// Selecting the new source builds and shows its schema view.
			this.SelectedDataSource = ds;
            this.lst_DataSources.ItemsSource = this.AddInDocument.DataSources;
			this.AddInDocument.MarkAsDirty();
		}

		private void cb_EditDataSource_CanExecute(object sender, CanExecuteRoutedEventArgs e) 
		{
			e.CanExecute = (this.SelectedDataSource != null); 
		}
		private void cb_EditDataSource_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// The edited source is taken from the list's SelectedItem, while CanExecute tests
			// SelectedDataSource.
			DataSource ds = (DataSource)this.lst_DataSources.SelectedItem;
			var form = new DataSourceForm(this.AddInDocument.AdditionalDataSources, ds, false);
			UtilityMethods.ShowForm(form, "Data Source", 350, 155, true, WindowStyle.SingleBorderWindow);
			if (!form.Result)
				return;
			this.SelectedDataSource = ds;
			this.lst_DataSources.ItemsSource = this.AddInDocument.DataSources;
			// After an edit the document's element tree is invalidated, which adding a source does
			// not do.
			this.AddInDocument.InvalidateElementTree();
			this.AddInDocument.MarkAsDirty();
		}

		private void cb_RemoveDataSource_CanExecute(object sender, CanExecuteRoutedEventArgs e) 
		{
			// Default sources can never be removed.
			e.CanExecute = (this.SelectedDataSource != null) && (!this.SelectedDataSource.IsDefault); 
		}
		private void cb_RemoveDataSource_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// Counts bindable elements in the region tree whose ValueBinding points at the
			// selected source. For example, two bound fields give "used by 2 element(s)" and block
			// removal.
			int count = this.AddInDocument.Regions.GetTreeElements().OfType<IBindableElement>().Count(elm => elm.ValueBinding != null && elm.ValueBinding.Source != null && elm.ValueBinding.Source == SelectedDataSource);
			if (count > 0)
			{
				MessageBox.Show(string.Format("The data source can't be removed because it is used by {0} element(s).", count), 
					"Templating",  MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return;
			}

			// Drops the removed source's cached schema view.
			if (_dataSourceToSchemaPartMappings.ContainsKey(this.SelectedDataSource))
				_dataSourceToSchemaPartMappings.Remove(SelectedDataSource);
			this.AddInDocument.AdditionalDataSources.Remove(SelectedDataSource);
			// Falls back to the first remaining source.
			this.SelectedDataSource = this.AddInDocument.DataSources.FirstOrDefault();
			this.lst_DataSources.ItemsSource = this.AddInDocument.DataSources;
			this.AddInDocument.MarkAsDirty();
		}
		#endregion
	}
}
