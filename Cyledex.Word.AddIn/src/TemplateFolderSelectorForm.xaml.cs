/*
 * Shows the server's template folder tree so a folder can be chosen, and builds a slash-separated
 * path for the chosen folder. The constructor loads the root folder once. Ok is enabled only when
 * the selected node has a TemplateFolder; it stores that folder and sets Result.
 * TemplateFolderPath flattens the loaded tree into a dictionary keyed by id, then walks parent ids
 * upward from the chosen folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cyledex.ReportingServices.Client;
using Cyledex.ReportingServices.Client.DrsServiceReference;
using Cyledex.Word.AddIn.ViewModels;

namespace Cyledex.Word.AddIn
{
	/// <summary>
	/// Interaction logic for TemplateFolderSelectorForm.xaml
	/// </summary>
	public partial class TemplateFolderSelectorForm : UserControl
	{
		private TemplateFolderInfo _rootTemplateFolderInfo;

		public TemplateFolderSelectorForm()
		{
			InitializeComponent();

			CyledexServiceClient client = DrsWebServiceProxy.Create();

			TemplateFolderInfoResult result = client.GetRootTemplateFolder();
			if (!result.Successful)
			{
				MessageBox.Show("The list of template folders cannot be loaded.", "Cyledex", MessageBoxButton.OK, MessageBoxImage.Warning);
				return;
			}
			_rootTemplateFolderInfo = result.Entity;

			trv_Templates.ItemsSource = new object[] { new TemplateItemViewModel(_rootTemplateFolderInfo) };
		}

		public TemplateFolderInfo TemplateFolder { get; private set; }

		public string TemplateFolderPath
		{
			get
			{
				// Null until Ok has stored a folder.
				if (TemplateFolder == null)
					return null;

				// The dictionary is rebuilt from the root on each read of this property.
				Dictionary<int, TemplateFolderInfo> flatTemplatesHierarchy = FlattenTemplateFolders();

				List<string> reportNameParts = new List<string>();
				TemplateFolderInfo folder = this.TemplateFolder;
				// The root has no ParentId, so its name never enters the path; for root(1) >
				// Sales(2) > Invoices(5), choosing Invoices adds "Invoices" then "Sales", stops at
				// the root and returns "/Sales/Invoices", while choosing the root gives "/".
				while (folder != null && folder.ParentId.HasValue)
				{
					reportNameParts.Add(folder.Name);
					// Inside the loop ParentId always has a value, so the lookup always runs and
					// throws KeyNotFoundException if that parent is not in the loaded tree.
					folder = folder.ParentId == null ? null : flatTemplatesHierarchy[folder.ParentId.Value];
				}
				reportNameParts.Reverse();
				return @"/" + String.Join(@"/", reportNameParts);
			}
		}

		public Dictionary<int, TemplateFolderInfo> FlattenTemplateFolders()
		{
			Dictionary<int, TemplateFolderInfo> entries = new Dictionary<int, TemplateFolderInfo>();
			FlattenTemplateFolders_Private(entries, _rootTemplateFolderInfo);
			return entries;
		}

		public void FlattenTemplateFolders_Private(Dictionary<int, TemplateFolderInfo> entries, TemplateFolderInfo templateFolder)
		{
			// Depth-first, parent before children; Dictionary.Add throws ArgumentException if an
			// id appears twice.
			entries.Add(templateFolder.Id, templateFolder);

			foreach (TemplateFolderInfo subTemplateFolderInfo in templateFolder.SubTemplateFolders)
			{
				FlattenTemplateFolders_Private(entries, subTemplateFolderInfo);
			}
		}


		public bool Result { get; private set; }

		private void trv_Templates_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (FormCommands.Ok.CanExecute(null, this))
				FormCommands.Ok.Execute(null, this);
		}

		private void cb_Ok_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			TemplateItemViewModel item = trv_Templates.SelectedItem as TemplateItemViewModel;

			e.CanExecute = item != null && item.TemplateFolder != null;
		}

		private void cb_Ok_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// A direct cast is enough because CanExecute has already checked the selection type.
			TemplateItemViewModel item = (TemplateItemViewModel)trv_Templates.SelectedItem;

			this.TemplateFolder = item.TemplateFolder;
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
