/*
 * Edits a template's code, name, description and folder through bindings to the template itself,
 * so the object can change before OK is pressed. The constructor takes a snapshot of those five
 * values. Cancel writes the snapshot back, while OK keeps the edits and sets Result. Both close
 * the parent Window.
 */
using System.ComponentModel;
using Cloudox.Server.Csom.CloudoxServiceReference;
using Cloudox.Server.Csom;
using Cyledex.Word.AddIn.Model;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace Cyledex.Word.AddIn
{
    /// <summary>
    /// Interaction logic for CloudoxTemplatePropertiesForm.xaml
    /// </summary>
    public partial class CloudoxTemplatePropertiesForm : UserControl
    {
        private CloudoxTemplate _template;
        /// <summary>
        /// These snapshot fields are taken at construction and used only by Cancel to restore the
        /// template.
        /// </summary>
        private string _oldCode;
        private string _oldName;
        private string _oldDescription;
        private int? _oldTemplateFolderId;
        private string _oldTemplateFolderPath;

        public CloudoxTemplatePropertiesForm(CloudoxTemplate template)
        {
            InitializeComponent();
            _template = template;

            DataContext = _template;
            _oldCode = _template.Code;
            _oldName = _template.Name;
            _oldDescription = _template.Description;
            _oldTemplateFolderId = _template.FolderId;
            _oldTemplateFolderPath = _template.FolderPath;

            // Focus starts on the code box when the form opens.
            txt_Code.Focus();
        }

        public bool Result { get; private set; }

        #region Form Commands

        private void cb_Ok_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void cb_Ok_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Result = true;
            ((Window)Parent).Close();
        }

        private void cb_Cancel_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void cb_Cancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Every snapshot value is restored, including the folder id and path, so a cancelled
            // folder change is undone as well.
            _template.Code = _oldCode;
            _template.Name = _oldName;
            _template.Description = _oldDescription;
            _template.FolderId = _oldTemplateFolderId;
            _template.FolderPath = _oldTemplateFolderPath;
            ((Window)Parent).Close();
        }

        #endregion
    }
}
