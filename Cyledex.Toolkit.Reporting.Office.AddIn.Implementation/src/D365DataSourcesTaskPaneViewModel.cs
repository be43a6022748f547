/*
 * Backs a task pane that shows the template's data sources as a schema tree. From it the user can
 * insert label elements, open preview data and save the data source package. RefreshUI rebuilds
 * the tree, the schema-view visibility flag and the package tooltip from
 * TemplateController.Template. It runs in the constructor and again whenever a
 * DataSourcesChangedMessage or UserExperienceModeChangedMessage is received. The tree reports its
 * selection through SchemaTreeViewSelectedItemChangedCommand into SelectedSchemaViewModel, and the
 * insert-label and edit-preview-data commands read that property to find the selected node and its
 * owning DataSourceViewModel.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;

using Microsoft.Win32;

using CommunityToolkit.Mvvm.Messaging;

using Word = Microsoft.Office.Interop.Word;

using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;

using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;
using DataSource = Cyledex.Toolkit.Reporting.Model.DataSource;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
	class D365DataSourcesTaskPaneViewModel
		: FormViewModel
		, IRecipient<DataSourcesChangedMessage>
		, IRecipient<UserExperienceModeChangedMessage>
	{
		/// <summary>
		/// Replaced wholesale by RefreshUI; null while the template has no data sources.
		/// </summary>
		private ObservableCollection<DataSourceViewModel> _dataSourceViewModels;
		/// <summary>
		/// Last item reported by the schema tree, typed as object, so each consumer casts it with
		/// as and returns early when the cast yields null.
		/// </summary>
		private object _selectedSchemaViewModel;
		private bool _isSchemaViewVisible;
		/// <summary>
		/// Package tooltip text: null with no data sources, an empty string when no application
		/// property qualifies.
		/// </summary>
		private string _ddspInfo;

		public D365DataSourcesTaskPaneViewModel(UIServices uiServices)
			: base(uiServices)
		{
			// Runs before any message can arrive, so the pane starts populated from the current
			// template.
			RefreshUI();
		}

		public ObservableCollection<DataSourceViewModel> DataSourceViewModels
		{
			get { return _dataSourceViewModels; }
			private set { SetProperty(ref _dataSourceViewModels, value); }
		}

		public object SelectedSchemaViewModel
		{
			get { return _selectedSchemaViewModel; }
			private set { SetProperty(ref _selectedSchemaViewModel, value); }
		}

		public bool IsSchemaViewVisible
		{
			get { return _isSchemaViewVisible; }
			private set { SetProperty(ref _isSchemaViewVisible, value); }
		}

		public string DdspInfo
		{
			get { return _ddspInfo; }
			private set { SetProperty(ref _ddspInfo, value); }
		}

		private void RefreshUI()
		{
			// Only the data source count decides between the populated and the empty state; the
			// package tooltip is built only in the populated branch.
			if (TemplateController.Template.DataSources.Count > 0)
			{
				DataSourceViewModels = DataSourceViewModel.Create(TemplateController);

				// Prefers the data source whose IsPrimary attached property is true, else the
				// first one: with A and B where only B is primary, B is picked; with neither
				// primary, A is picked. The null-conditional below covers an empty collection from
				// Create.
				var primaryDataSource =
					_dataSourceViewModels
						.FirstOrDefault(dsvm => dsvm.DataSource.GetAttachedPropertyValue<DataSource, bool>(AttachedProperties.IsPrimary))
						??
					_dataSourceViewModels
						.FirstOrDefault();

				primaryDataSource?.Expand(2);

				IsSchemaViewVisible = true;
				DdspInfo = RefreshUI_GetPackageTooltipText();
			}
			else
			{
				// Clearing the collection and hiding the schema view leaves the pane empty once
				// the last data source is gone.
				DataSourceViewModels = null;
				IsSchemaViewVisible = false;
				DdspInfo = null;
			}
		}

		/// <summary>
		/// Lists the package's application properties as "Name: Value", one per line, with no
		/// trailing newline. Entries whose name starts with "cyledex:" or whose value is null or
		/// empty are left out. For example, properties a=1, cyledex:x=2 and b="" give just "a: 1".
		/// If nothing qualifies, the result is an empty string, not null.
		/// </summary>
		private string RefreshUI_GetPackageTooltipText()
		{
			var builder = new StringBuilder();
			bool first = true;
			foreach (ApplicationProperty ap in TemplateController.Template.DataSourcePackage.ApplicationProperties)
			{
				// StartsWith(string) is case-sensitive, so only the lowercase "cyledex:" prefix is
				// filtered out.
				if (!ap.Name.StartsWith("cyledex:") && !string.IsNullOrEmpty(ap.Value))
				{
					if (!first)
						builder.AppendLine();

					builder.Append(ap.Name).Append(": ").Append(ap.Value);

					first = false;
				}
			}

			return builder.ToString();
		}

		/// <summary>
		/// Enabled only when the selection is a schema node with a non-blank LabelCode and the
		/// controller allows a label element at the current range.
		/// </summary>
		private bool OnCanInsertLabel()
		{
			var dcsvm = SelectedSchemaViewModel as IDataSchemaNodeViewModel;
			if (dcsvm == null)
				return false;

			if (string.IsNullOrWhiteSpace(dcsvm.LabelCode))
				return false;

			try
			{
				if (!TemplateController.CanAddElementToCurrentRange(ElementType.LabelElement))
					return false;
			}
			catch (Exception)
			{ }

			return true;
		}

		/// <summary>
		/// The selection must be both a schema node and a tree item with a DataSourceViewModel at
		/// or above it; if any check fails, nothing is inserted and no message is shown.
		/// </summary>
		private void OnInsertLabel()
		{
			var dsnvm = SelectedSchemaViewModel as IDataSchemaNodeViewModel;
			if (dsnvm == null)
				return;

			var selectedTreeItem = SelectedSchemaViewModel as TreeViewItemViewModel;
			if (selectedTreeItem == null)
				return;

			var dsvm = selectedTreeItem.GetAncestorOrSelf<DataSourceViewModel>();
			if (dsvm == null)
				return;

			// The element is added to the document before its value is built; when the controller
			// returns null the user is warned and no value is assigned.
			var element = (LabelElement)TemplateController.AddElementToCurrentRange(ElementType.LabelElement);
			if (element == null)
			{
				NotificationBox.ShowWarning("A " + Element.GetElementTypeName(ElementType.LabelElement) + " tagging element could not be created at the current location.");
				return;
			}

			var startSchemaPart = dsnvm.GetSchemaPath();
			// The origin path joins the owning data source's Text with the node's schema path and
			// is stored in the LabelValue beside the code and display name.
			var legacyFullPath = LabelValueHelper.ComposeLabelValueOriginFromLegacySerializationParts(false, dsvm.Text, startSchemaPart);

			element.Value = new LabelValue(dsnvm.LabelCode, dsnvm.LabelDisplayName, legacyFullPath);
		}

		/// <summary>
		/// Enabled only if the template already holds preview data for the data source owning the
		/// selected node; OnEditPreviewData relies on this and does not check it again.
		/// </summary>
		private bool OnCanEditPreviewData()
		{
			var selectedTreeItem = SelectedSchemaViewModel as TreeViewItemViewModel;
			if (selectedTreeItem == null)
				return false;

			var dsvm = selectedTreeItem.GetAncestorOrSelf<DataSourceViewModel>();
			if (dsvm == null)
				return false;

			if (!TemplateController.Template.PreviewData.TryGetDataSourcePreviewData(dsvm.DataSource, out _))
				return false;

			return true;
		}

		private void OnEditPreviewData()
		{
			var selectedTreeItem = SelectedSchemaViewModel as TreeViewItemViewModel;
			if (selectedTreeItem == null)
				return;

			var dsvm = selectedTreeItem.GetAncestorOrSelf<DataSourceViewModel>();
			if (dsvm == null)
				return;

			TemplateController.EditDataSourcePreviewData(dsvm.DataSource);
		}

		/// <summary>
		/// Writes the template's data source package to a .ddsp file the user picks.
		/// </summary>
		private void OnDownloadDdsp()
		{
			var dlg = new SaveFileDialog { Filter = "Cyledex Data Source Package|*.ddsp" };
			if(dlg.ShowDialog() == false)
				return;

			// File.OpenWrite does not truncate an existing file, so deleting it first stops the
			// tail of a longer old file from surviving after the new content.
			if(File.Exists(dlg.FileName))
				File.Delete(dlg.FileName);

			var dsPackage = TemplateController.Template.GetDataSourcePackage();

			using(var stream = File.OpenWrite(dlg.FileName))
			{
				// Template information is included in the package only for the
				// ReportsToolkitForD365 product type.
				var includeTemplateInfo = (TemplateController.Template.ProductType == ProductType.ReportsToolkitForD365);
				dsPackage.Save(stream, includeTemplateInfo, false);
			}
		}

		private void OnSchemaTreeViewSelectedItemChanged(object selectedItem)
		{
			SelectedSchemaViewModel = selectedItem;
		}

		protected override void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);
		}

		/// <summary>
		/// Both messages lead to a full rebuild of the tree; RefreshUI itself does not reset
		/// SelectedSchemaViewModel.
		/// </summary>
		public void Receive(DataSourcesChangedMessage message)
		{
			RefreshUI();
		}

		public void Receive(UserExperienceModeChangedMessage message)
		{
			RefreshUI();
		}

		#region Commands
		private ICommand _insertLabelCommand;
		/// <summary>
		/// Each command is created on first access and cached, so bindings see one instance; the
		/// insert-label and edit-preview-data commands get can-execute predicates, the download
		/// command does not.
		/// </summary>
		public ICommand InsertLabelCommand
		{
			get { return _insertLabelCommand ?? (_insertLabelCommand = new RelayCommand(OnInsertLabel, OnCanInsertLabel)); }
		}

		private ICommand _editPreviewDataCommand;
		public ICommand EditPreviewDataCommand
		{
			get { return _editPreviewDataCommand ?? (_editPreviewDataCommand = new RelayCommand(OnEditPreviewData, OnCanEditPreviewData)); }
		}

		private ICommand _downloadDdspCommand;
		public ICommand DownloadDdspCommand
		{
			get { return _downloadDdspCommand ?? (_downloadDdspCommand = new RelayCommand(OnDownloadDdsp)); }
		}

		private ICommand _schemaTreeViewSelectedItemChangedCommand;
		/// <summary>
		/// Receives the tree's selected item as the command parameter and stores it as
		/// SelectedSchemaViewModel.
		/// </summary>
		public ICommand SchemaTreeViewSelectedItemChangedCommand
		{
			get
			{
				return _schemaTreeViewSelectedItemChangedCommand ?? (_schemaTreeViewSelectedItemChangedCommand = new RelayCommand<object>(OnSchemaTreeViewSelectedItemChanged));
			}
		}
		#endregion
	}
}
