/*
 * Lets the user pick a query from the server's query folder tree and, on confirmation, fetches
 * that query's metadata to build a schema for the data source passed in, then renames that data
 * source after the query. The constructor loads the root folder once and wraps it in a single
 * view-model node. A double-click goes through the same Ok command as the button, and Ok is
 * enabled only when the selected node carries a query. Result stays false unless Ok completes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cyledex.ReportingServices.Client;
using Cyledex.ReportingServices.Client.DrsServiceReference;
using Cyledex.Word.AddIn.Model;
using Cyledex.Word.AddIn.Model.Data;
using Cyledex.Word.AddIn.ViewModels;
using Schema = Cyledex.Word.AddIn.Model.Data.CyledexObject.Schema;

namespace Cyledex.Word.AddIn
{
	/// <summary>
	/// Interaction logic for CyledexQuerySelectorForm.xaml
	/// </summary>
	internal partial class CyledexQuerySelectorForm : UserControl
	{
		/// <summary>
		/// The caller's data source, changed in place (Schema, then Name) only when Ok succeeds.
		/// </summary>
		DataSource _dataSource;
		QueryFolderInfo _rootQueryFolderInfo;
		
		public CyledexQuerySelectorForm(IEnumerable<DataSource> dataSources, DataSource dataSource, bool addingNew)
		{
			InitializeComponent();

			_dataSource = dataSource;

			CyledexServiceClient client = DrsWebServiceProxy.Create();

			QueryFolderInfoResult result = client.GetRootQueryFolder();
			// On failure the tree is left with no items, so Ok can never be enabled and only
			// Cancel remains.
			if (!result.Successful)
			{
				MessageBox.Show("The list of queries cannot be loaded.", "Cyledex", MessageBoxButton.OK, MessageBoxImage.Warning);
				return;
			}
			_rootQueryFolderInfo = result.Entity;

			// A one-element array makes the root folder itself the single top node of the tree.
			trv_CyledexQueries.ItemsSource = new object[] { new QueryItemViewModel(_rootQueryFolderInfo) };
		}
		
		public bool Result { get; private set; }

		private void trv_CyledexQueries_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Reusing the Ok command keeps one enablement rule, so double-clicking a folder node
			// without a query does nothing.
			if (FormCommands.Ok.CanExecute(null, this))
				FormCommands.Ok.Execute(null, this);
		}

		private void cb_Ok_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			QueryItemViewModel item = trv_CyledexQueries.SelectedItem as QueryItemViewModel;

			// Folder nodes have no Query, so only query nodes enable Ok.
			e.CanExecute = item != null && item.Query != null;
		}

		private void cb_Ok_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			QueryItemViewModel item = trv_CyledexQueries.SelectedItem as QueryItemViewModel;
			QueryInfo drsQueryInfo = item.Query;

			CyledexServiceClient client = DrsWebServiceProxy.Create();

			// Metadata is fetched by the query's id at confirmation time, in a second call to the
			// server.
			QueryMetadataResult result = client.GetQueryMetadata(drsQueryInfo.Id);

			// On failure the error text is shown and the form stays open with the data source
			// untouched, so another query can be chosen.
			if (!result.Successful)
			{
				MessageBox.Show(String.Format("The selected query cannot be used as a data source for the template due to the following reason: {0}", result.Error.Message), "Cyledex", MessageBoxButton.OK, MessageBoxImage.Warning);
				return;
			}

			Schema schema = Schema.CreateFromDrsQueryInfo(_dataSource, result.Entity);
			_dataSource.Schema = schema;

			_dataSource.Name = drsQueryInfo.Name;
			// Set before closing so the caller, reading Result once the window is closed, sees the
			// choice; closing assumes the Parent is a Window.
			this.Result = true;
			((Window)this.Parent).Close();
		}

		private void cb_Cancel_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private void cb_Cancel_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			((Window)this.Parent).Close();
		}
	}
}
