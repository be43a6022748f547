/*
 * Lets the user pick a report template from the server's template folder tree. On confirmation it
 * loads the template's full details into Template and sets Result. Ok can be triggered by its
 * command or by a double click on the tree. Both Ok and Cancel close the hosting Window, which
 * must be this control's Parent. Callers read Result and Template after the window closes; after
 * Cancel they remain false and null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cyledex.ReportingServices.Client;
using Cyledex.ReportingServices.Client.DrsServiceReference;
using Cyledex.Word.AddIn.ViewModels;

namespace Cyledex.Word.AddIn
{
    public partial class TemplateSelectorForm : UserControl
    {
        /// <summary>
        /// Stays null when loading the folder fails, in which case the tree has no items.
        /// </summary>
        private TemplateFolderInfo _rootTemplateFolderInfo = null;

        /// <summary>
        /// The server is queried synchronously while the form is built. The tree has a single root
        /// node, or none when the server reports a failure.
        /// </summary>
        public TemplateSelectorForm()
        {
            this.InitializeComponent();
            var webServiceClient = DrsWebServiceProxy.Create();
            var getFolderResult = webServiceClient.GetRootTemplateFolder();
            if (!getFolderResult.Successful)
            {
                MessageBox.Show("The list of templates cannot be loaded.", "Cyledex", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            _rootTemplateFolderInfo = getFolderResult.Entity;
            trv_Templates.ItemsSource = new[] { new TemplateItemViewModel(_rootTemplateFolderInfo) };
        }

        public TemplateFullInfo Template { get; private set; }
        public bool Result { get; private set; }

        private void trv_Templates_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Routes through the Ok command, so double-clicking a node without a template does
            // nothing.
            if (FormCommands.Ok.CanExecute(null, this))
            {
                FormCommands.Ok.Execute(null, this);
            }
        }

        private void cb_Ok_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var selectedTemplate = trv_Templates.SelectedItem as TemplateItemViewModel;
            e.CanExecute = selectedTemplate != null && selectedTemplate.Template != null;
        }

        private void cb_Ok_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var selectedTemplate = trv_Templates.SelectedItem as TemplateItemViewModel;

            var template = selectedTemplate.Template;
            var webServiceClient = DrsWebServiceProxy.Create();
            // A second, synchronous server call fetches the full details by the selected
            // template's id.
            var getTemplateInfoResult = webServiceClient.GetTemplateFullInfo(template.Id);
            Template = getTemplateInfoResult.Entity;

            Result = true;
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
