/*
 * Edits a template's properties by binding the form directly to the template, so edits take effect
 * on it immediately. The constructor snapshots code, name, description, folder id and folder path
 * so that Cancel can restore them. Choosing a folder makes sure a server connection exists, opens
 * TemplateFolderSelectorForm and copies the chosen folder's id and path onto the template. Ok
 * keeps the changes and sets Result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cyledex.ReportingServices.Client;
using Cyledex.Word.AddIn.Model;

namespace Cyledex.Word.AddIn
{
	/// <summary>
	/// Interaction logic for TemplatePropertiesForm.xaml
	/// </summary>
	public partial class TemplatePropertiesForm : UserControl
	{
		/// <summary>
		/// Snapshot of the five values Cancel restores; other template properties are not saved.
		/// </summary>
		DrsTemplate _template;
		string _oldCode;
		string _oldName;
		string _oldDescription;
		int? _oldTemplateFolderId;
		string _oldTemplateFolderPath;

		public TemplatePropertiesForm(DrsTemplate template)
		{
			InitializeComponent();

			_template = template;
			// Bound edits write straight into the template, which is why the snapshot is needed.
			this.DataContext = _template;

			_oldCode = _template.Code;
			_oldName = _template.Name;
			_oldDescription = _template.Description;
			_oldTemplateFolderId = _template.TemplateFolderId;
			_oldTemplateFolderPath = _template.TemplateFolderPath;

			txt_Name.Focus();
		}

		public bool Result { get; private set; }

		private void cmd_SelectTemplateFolder_Click(object sender, RoutedEventArgs e)
		{
			// is there any open drs connection already
			if (DrsConnectionInfo.Current == null)
			{
				// if not, try to open one
				if (!UtilityMethods.ConnectToDrs())
					return;
			}

			TemplateFolderSelectorForm form = new TemplateFolderSelectorForm();
			UtilityMethods.ShowForm(form, "Select Template Folder", 300, 400, true);

			// Cancelled selection leaves the folder untouched.
			if (!form.Result)
				return;

			// Id and path are set together so they describe the same folder.
			_template.TemplateFolderId = form.TemplateFolder.Id;
			_template.TemplateFolderPath = form.TemplateFolderPath;
		}

		private void cb_Ok_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private void cb_Ok_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			Result = true;
			((Window)this.Parent).Close();
		}

		private void cb_Cancel_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private void cb_Cancel_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// Restores all five snapshot values, including any folder chosen through the selector
			// during this session.
			_template.Code = _oldCode;
			_template.Name = _oldName;
			_template.Description = _oldDescription;
			_template.TemplateFolderId = _oldTemplateFolderId;
			_template.TemplateFolderPath = _oldTemplateFolderPath;
			((Window)this.Parent).Close();
		}
	}
}
