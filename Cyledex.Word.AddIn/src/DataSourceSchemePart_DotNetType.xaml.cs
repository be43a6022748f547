/*
 * Shows and edits the schema of a data source whose structure comes from a .NET type. Assigning
 * DataSource moves the SchemaChanged subscription to the new source. It then rebuilds a tree of
 * NetTypeViewModel nodes, or shows the no-schema panel when the source has no schema. Routed
 * commands let the user import a type from a chosen assembly through NetTypeBrowserForm, re-read
 * the schema from its stored assembly path, or remove the schema.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cyledex.Word.AddIn.ViewModels;
using System.Windows.Controls.Primitives;
using Cyledex.ClrTypeSystem.Metadata;
using Cyledex.Word.AddIn.Model.Data.DotNetObject;

namespace Cyledex.Word.AddIn
{
	/// <summary>
	/// Interaction logic for DataSourceSchemePart_DotNetType.xaml
	/// </summary>
	internal partial class DataSourceSchemePart_DotNetType : UserControl, IDataSourceSchemaPart, IDisposable
	{
		#region Fields (2) 

		/// <summary>
		/// Registered with a change callback, so each change of DataSource, including the null set
		/// by Dispose, rewires the SchemaChanged handler and refreshes the view.
		/// </summary>
		public static readonly DependencyProperty DataSourceProperty =
				DependencyProperty.Register("DataSource", typeof(Cyledex.Word.AddIn.Model.Data.DataSource), typeof(DataSourceSchemePart_DotNetType),
						new PropertyMetadata(OnDataSourcePropertyChanged));

		/// <summary>
		/// Root of the displayed member tree; it is rebuilt on every refresh and is null while the
		/// source has no schema.
		/// </summary>
		private NetTypeViewModel _netTypeMemberViewModel;

		#endregion Fields 

		#region Constructors (1) 

		public DataSourceSchemePart_DotNetType()
		{
			InitializeComponent();
		}

		#endregion Constructors 

		#region Properties (2) 

		public Cyledex.Word.AddIn.Model.Data.DataSource DataSource
		{
			get { return (Cyledex.Word.AddIn.Model.Data.DataSource)GetValue(DataSourceProperty); }
			set { SetValue(DataSourceProperty, value); }
		}

		#endregion Properties 

		#region Methods (11) 

		// Private Methods (11) 

		private void SetNetTypeForSelectedDataSource()
		{
			// ShowDialog returns a nullable bool, so a cancelled or closed dialog reads as false
			// and leaves the schema untouched.
			Microsoft.Win32.OpenFileDialog OpenFileDialog = new Microsoft.Win32.OpenFileDialog();
			OpenFileDialog.Filter = ".NET Assemblies|*.dll;*.exe";
			if (!OpenFileDialog.ShowDialog().GetValueOrDefault())
				return;

			AssemblyInfo assembly;
			// Any failure while loading the assembly ends the command with a warning that carries
			// the exception message, before the type browser is shown.
			try
			{
				assembly = AssemblyInfoLoader.LoadFrom(OpenFileDialog.FileName);
			}
			catch (Exception ex)
			{
				NotificationBox.ShowWarning(
					string.Format("The chosen file is locked, is not a valid .NET assembly or one of its dependancies could not be loaded. \r\n\r\nDetails:\r\n{0}", 
						ex.Message));
				return;
			}


			NetTypeBrowserForm form = new NetTypeBrowserForm();
			form.SetAssemblyInfo(assembly);
			UtilityMethods.ShowForm(form, ".NET Type Selection", 400, 500, true, WindowStyle.SingleBorderWindow);
			// Only a selected type replaces the schema; otherwise the current schema stays as it
			// was.
			if (form.SelectedType != null)
			{
				Schema newSchema = Schema.CreateFromAssemblyType(DataSource, form.SelectedType, assembly);
				DataSource.Schema = newSchema;
				RefreshUI();
			}
		}

		private void RefreshUI()
		{
			if (DataSource == null)
				return;

			if (DataSource.Schema != null)
			{
				// All members are shown only when the full-view box is checked and the user
				// experience mode is Developer; a checked box in any other mode still gives the
				// reduced view.
				bool showAllMembers = chk_FullView.IsChecked.Value &&
						AddInSettings.GetUserExperienceMode(this) == UserExperienceMode.Developer;


				_netTypeMemberViewModel = new NetTypeViewModel(((Schema)DataSource.Schema).ResultingNetType, -1, showAllMembers, false);

				// Expand gets 2 rather than 1 when the schema is flagged MakeItList.
				if (((Schema)DataSource.Schema).MakeItList)
					_netTypeMemberViewModel.Expand(2);
				else
					_netTypeMemberViewModel.Expand(1);

				// TreeView.ItemsSource takes a collection, so the single root is wrapped in a list
				// to appear as the top node.
				List<NetTypeViewModel> vmRoot = new List<NetTypeViewModel>
				{
					_netTypeMemberViewModel
				};

				trv_DataStructure.ItemsSource = vmRoot;
				
				grid_ShemaInfo.Visibility = Visibility.Visible;
				grid_NoShemaInfo.Visibility = Visibility.Collapsed;
				gb_SchemaMemberTree.Visibility = Visibility.Visible;
			}
			else
			{
				_netTypeMemberViewModel = null;
				trv_DataStructure.ItemsSource = null;
				grid_ShemaInfo.Visibility = Visibility.Collapsed;
				grid_NoShemaInfo.Visibility = Visibility.Visible;
				gb_SchemaMemberTree.Visibility = Visibility.Collapsed;
			}
		}

		public void Dispose()
		{
			if (DataSource != null)
				DataSource.SchemaChanged -= form.DataSource_SchemaChanged;
			// Setting null runs OnDataSourcePropertyChanged, which detaches the handler from the
			// old source; RefreshUI then returns early on the null source.
			DataSource = null;
		}

		private void AddInDocument_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// RefreshUI reads the user experience mode, so a change of that property alone calls
			// for a rebuild.
			if (e.PropertyName == "UserExperienceMode")
				RefreshUI();
		}

		private void chk_FullView_Click(object sender, RoutedEventArgs e)
		{
			RefreshUI();
		}

		void DataSource_SchemaChanged(object sender, EventArgs e)
		{
			RefreshUI();
		}

		private static void OnDataSourcePropertyChanged(
			DependencyObject sender,
			DependencyPropertyChangedEventArgs e)
		{
			var self = (DataSourceSchemePart_DotNetType)sender;

			// Unsubscribing the old source stops it from refreshing this control after it has been
			// replaced.
			if (e.OldValue != null)
				((Cyledex.Word.AddIn.Model.Data.DataSource)e.OldValue).SchemaChanged -= self.DataSource_SchemaChanged;
			if (e.NewValue != null)
				((Cyledex.Word.AddIn.Model.Data.DataSource)e.NewValue).SchemaChanged += self.DataSource_SchemaChanged;
			
			self.RefreshUI();
		}

		#endregion Methods 

		#region Command handling (10)

		private void ToolBar_Loaded(object sender, RoutedEventArgs e)
		{
			var toolBar = sender as ToolBar;
			// The template part may be absent, so FindName can yield null, and the result is
			// checked before the overflow area is collapsed.
			var overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
			if (overflowGrid != null)
				overflowGrid.Visibility = Visibility.Collapsed;
		}

		private static RoutedUICommand _ImportSchema;
		public static RoutedUICommand ImportSchema
		{
			get
			{
				// Created on first access and then shared by all instances of the control.
				if (_ImportSchema == null)
					_ImportSchema = new RoutedUICommand("Import Schema", "ImportSchema", typeof(DataSourceSchemePart_DotNetType));
				return _ImportSchema;
			}
		}

		private static RoutedUICommand _RefreshSchema;
		public static RoutedUICommand RefreshSchema
		{
			get
			{
				if (_RefreshSchema == null)
					_RefreshSchema = new RoutedUICommand("Refresh Schema", "RefreshSchema", typeof(DataSourceSchemePart_DotNetType));
				return _RefreshSchema;
			}
		}

		private static RoutedUICommand _RemoveSchema;
		public static RoutedUICommand RemoveSchema
		{
			get
			{
				if (_RemoveSchema == null)
					_RemoveSchema = new RoutedUICommand("Remove Schema", "RemoveSchema", typeof(DataSourceSchemePart_DotNetType));
				return _RemoveSchema;
			}
		}

		private void cb_ImportSchema_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = DataSource != null;
		}

		private void cb_ImportSchema_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			SetNetTypeForSelectedDataSource();
			return;
		}

		private void cb_RefreshSchema_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			if (DataSource == null || DataSource.Schema == null)
			{
				e.CanExecute = false;
				return;
			}
						
			e.CanExecute = (DataSource != null && DataSource.Schema != null);
		}

		private void cb_RefreshSchema_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// The stored assembly path is resolved against the document's file path, so a relative
			// path is taken from the document's location.
			string path = UtilityMethods.GetAbsolutePath(((Schema)DataSource.Schema).NetTypeAssemblyPath, DataSource.OwnerAddInDocument.DocumentFilePath);
			// A missing assembly only shows a warning; RefreshSchema is not called and the schema
			// stays unchanged.
			if (!File.Exists(path))
			{
				MessageBox.Show($"The assembly file '{path}' could not be found. The schema has not been updated.", "Schema Refresh", MessageBoxButton.OK, MessageBoxImage.Warning);
				return;
			}

			DataSource.Schema.RefreshSchema();
		}

		private void cb_RemoveSchema_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = (DataSource != null && DataSource.Schema != null);
		}

		private void cb_RemoveSchema_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// Any answer other than No goes on to remove the schema.
			if (MessageBox.Show($"Are you sure you want to remove schema of the data source '{DataSource.Name}'?", 
				"Remove Schema", MessageBoxButton.YesNo) == MessageBoxResult.No)
				return;

			DataSource.RemoveSchema();
		}
		#endregion
	}
}
