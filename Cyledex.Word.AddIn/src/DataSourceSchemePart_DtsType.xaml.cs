/*
 * Shows and edits the schema of a data source whose structure is a DTS type. Assigning DataSource
 * moves the SchemaChanged subscription to the new source. It then rebuilds a tree of
 * DtsTypeMemberViewModel nodes, or shows the no-schema panel. Routed commands load a schema from a
 * .dds file, save the current schema to one, or remove it. Another command builds a schema from a
 * CLR type picked out of a .NET assembly, converted by ClrToDtsConverter. Each successful load or
 * import ends in RefreshUI.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cyledex.ClrTypeSystem.Metadata;
using Cyledex.Word.AddIn.ViewModels;
using System.Windows.Controls.Primitives;
using Cyledex.Word.AddIn.Model.Data.CyledexObject;
using Cyledex.CyledexTypeSystem.Metadata;
using Cyledex.ClrTypeSystem.Metadata.Converters;

namespace Cyledex.Word.AddIn
{
	/// <summary>
	/// Interaction logic for DataSourceSchemePart_DtsType.xaml
	/// </summary>
	internal partial class DataSourceSchemePart_DtsType : UserControl, IDataSourceSchemaPart, IDisposable
	{
		#region Fields (2) 

		/// <summary>
		/// Registered with a change callback, so each change of DataSource, including the null set
		/// by Dispose, rewires the SchemaChanged handler and refreshes the view.
		/// </summary>
		public static readonly DependencyProperty DataSourceProperty =
				DependencyProperty.Register("DataSource", typeof(Cyledex.Word.AddIn.Model.Data.DataSource), typeof(DataSourceSchemePart_DtsType),
						new PropertyMetadata(OnDataSourcePropertyChanged));

		/// <summary>
		/// Root of the displayed member tree; it is rebuilt on every refresh and is null while the
		/// source has no schema.
		/// </summary>
		private DtsTypeMemberViewModel _dtsTypeMemberViewModel;

		#endregion Fields 

		#region Constructors (1) 

		public DataSourceSchemePart_DtsType()
		{
			InitializeComponent();
		}

		#endregion Constructors 

		#region Properties (2) 

		internal AddInDocument AddInDocument { get; set; }
		public Cyledex.Word.AddIn.Model.Data.DataSource DataSource
		{
			get { return (Cyledex.Word.AddIn.Model.Data.DataSource)GetValue(DataSourceProperty); }
			set { SetValue(DataSourceProperty, value); }
		}

		#endregion Properties 

		#region Methods (11) 

		// Private Methods (11) 

		private void LoadDtsSchema()
		{
			Microsoft.Win32.OpenFileDialog OpenFileDialog = new Microsoft.Win32.OpenFileDialog();
			OpenFileDialog.Filter = "DTS Data Source Schema|*.dds";
			// ShowDialog returns a nullable bool, so a cancelled or closed dialog reads as false
			// and nothing is loaded.
			if (!OpenFileDialog.ShowDialog().GetValueOrDefault())
				return;

			// The whole file is read into memory and handed to Schema.CreateFromDdsFormat. The
			// result replaces any schema the source already has.
			byte[] data = File.ReadAllBytes(OpenFileDialog.FileName);
			Schema schema = Schema.CreateFromDdsFormat(DataSource, data);
			DataSource.Schema = schema;
			RefreshUI();
		}

		private void SaveDtsSchema()
		{
			Microsoft.Win32.SaveFileDialog SaveFileDialog = new Microsoft.Win32.SaveFileDialog();
			SaveFileDialog.Filter = "DTS Data Source Schema|*.dds";
			if (!SaveFileDialog.ShowDialog().GetValueOrDefault())
				return;

			// The current schema is serialized to .dds bytes first; only the file write is guarded
			// by the handlers below.
			byte[] data = ((Schema)DataSource.Schema).SaveToDdsFormat();

			try
			{
				File.WriteAllBytes(SaveFileDialog.FileName, data);
			}
			catch (UnauthorizedAccessException ex)
			{
				NotificationBox.ShowError($"Cannont save to the file. {ex.Message}");
			}
			catch (Exception)
			{
				NotificationBox.ShowError($"Unknown error occurred while trying to save the schema.");
			}
		}

		private void ImportSchemaFromNetType()
		{
			Microsoft.Win32.OpenFileDialog OpenFileDialog = new Microsoft.Win32.OpenFileDialog();
			OpenFileDialog.Filter = ".NET Assemblies|*.dll;*.exe";
			if (!OpenFileDialog.ShowDialog().GetValueOrDefault())
				return;

			AssemblyInfo assembly;
			try
			{
				assembly = AssemblyInfoLoader.LoadFrom(OpenFileDialog.FileName);
			}
			catch
			{
				MessageBox.Show("The chosen file is locked, is not a valid .NET assembly or doesn't exist.", "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return;
			}

			NetTypeBrowserForm form = new NetTypeBrowserForm();
			form.SetAssemblyInfo(assembly);
			UtilityMethods.ShowForm(form, ".NET Type Selection", 400, 500, true, WindowStyle.SingleBorderWindow);
			// Only a selected type replaces the schema; otherwise the current schema stays as it
			// was.
			if (form.SelectedType != null)
			{
				// The chosen CLR type is first mapped to a DTS TypeBase, and the schema is then
				// built from that converted type.
				TypeBase dtsType = ClrToDtsConverter.MapFromClrTypeInfo(form.SelectedType);
				Schema newSchema = Schema.CreateFromDotNetAssemblyType(DataSource, dtsType);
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
				// The root node is built from the schema's ResultingDtsType.
				_dtsTypeMemberViewModel = new DtsTypeMemberViewModel(((Schema)DataSource.Schema).ResultingDtsType, null, 0, false);

				// Expand gets 2 rather than 1 when the schema is flagged MakeItList.
				if (((Schema)DataSource.Schema).MakeItList)
					_dtsTypeMemberViewModel.Expand(2);
				else
					_dtsTypeMemberViewModel.Expand(1);

				// TreeView.ItemsSource takes a collection, so the single root is wrapped in a list
				// to appear as the top node.
				List<DtsTypeMemberViewModel> vmRoot = new List<DtsTypeMemberViewModel>
				{
					_dtsTypeMemberViewModel
				};

				trv_DataStructure.ItemsSource = vmRoot;

				grid_ToolkitShemaInfo.Visibility = Visibility.Visible;
				grid_NoShemaInfo.Visibility = Visibility.Collapsed;
				gb_SchemaMemberTree.Visibility = Visibility.Visible;
			}
			else
			{
				_dtsTypeMemberViewModel = null;
				trv_DataStructure.ItemsSource = null;
				grid_ToolkitShemaInfo.Visibility = Visibility.Collapsed;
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
			var self = (DataSourceSchemePart_DtsType)sender;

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

		private static RoutedUICommand _LoadSchema;
		public static RoutedUICommand LoadSchema
		{
			get
			{
				// Created on first access and then shared by all instances of the control.
				if (_LoadSchema == null)
					_LoadSchema = new RoutedUICommand("Load Schema", "LoadSchema", typeof(DataSourceSchemePart_DtsType));
				return _LoadSchema;
			}
		}

		private static RoutedUICommand _SaveSchema;
		public static RoutedUICommand SaveSchema
		{
			get
			{
				if (_SaveSchema == null)
					_SaveSchema = new RoutedUICommand("Save Schema", "SaveSchema", typeof(DataSourceSchemePart_DtsType));
				return _SaveSchema;
			}
		}

		private static RoutedUICommand _ImportSchemaFromDotNet;
		public static RoutedUICommand ImportSchemaFromDotNet
		{
			get
			{
				if (_ImportSchemaFromDotNet == null)
					_ImportSchemaFromDotNet = new RoutedUICommand("Import Schema", "ImportSchema", typeof(DataSourceSchemePart_DtsType));
				return _ImportSchemaFromDotNet;
			}
		}

		private static RoutedUICommand _RefreshSchema;
		public static RoutedUICommand RefreshSchema
		{
			get
			{
				if (_RefreshSchema == null)
					_RefreshSchema = new RoutedUICommand("Refresh Schema", "RefreshSchema", typeof(DataSourceSchemePart_DtsType));
				return _RefreshSchema;
			}
		}

		private static RoutedUICommand _RemoveSchema;
		public static RoutedUICommand RemoveSchema
		{
			get
			{
				if (_RemoveSchema == null)
					_RemoveSchema = new RoutedUICommand("Remove Schema", "RemoveSchema", typeof(DataSourceSchemePart_DtsType));
				return _RemoveSchema;
			}
		}

		private void cb_LoadSchema_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Loading and importing need only a data source, while saving, refreshing and removing
			// also need an existing schema.
			e.CanExecute = DataSource != null;
		}

		private void cb_LoadSchema_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			LoadDtsSchema();
			return;
		}

		private void cb_SaveSchema_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = (DataSource != null && DataSource.Schema != null);
		}

		private void cb_SaveSchema_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			SaveDtsSchema();
			return;
		}

		private void cb_ImportSchemaFromDotNet_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = DataSource != null;
		}

		private void cb_ImportSchemaFromDotNet_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			ImportSchemaFromNetType();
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
