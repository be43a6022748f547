using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Cyledex.Documents.ObjectModel;
using Cyledex.Word.AddIn.Model;
using Cyledex.Word.AddIn.Model.Data;
using DocumentFormat.OpenXml.Packaging;

namespace Cyledex.Word.AddIn
{
    /// <summary>Edits the XPath of a binding as text; OK keeps the edited copy in <see cref="TempBinding"/>.</summary>
    internal class XPathBindingForm : UserControl
    {
        private readonly TextBox _path = new TextBox { AcceptsReturn = true, TextWrapping = TextWrapping.Wrap };

        public XPathBindingForm()
        {
            var ok = new Button { Content = "OK", IsDefault = true };
            ok.Click += (s, e) =>
            {
                TempBinding.Path = _path.Text;
                Window.GetWindow(this).DialogResult = true;
            };
            var panel = new DockPanel();
            DockPanel.SetDock(ok, Dock.Bottom);
            panel.Children.Add(ok);
            panel.Children.Add(_path);
            Content = panel;
        }

        public IBinding TempBinding { get; private set; }

        public void SetBinding(IBinding binding, IBinding tempBinding, IElement element, bool hasImplicitlySetBindingSource)
        {
            TempBinding = (tempBinding ?? binding).Clone();
            _path.Text = TempBinding.Path;
        }
    }

    /// <summary>The visual format overrides of an element: adding an empty one and removing the selected one.</summary>
    internal class VisualFormatOverrideListForm : UserControl
    {
        public VisualFormatOverrideListForm(IElement element)
        {
            var list = new ListBox { ItemsSource = element.VisualFormatOverrides, DisplayMemberPath = "BindingDescription" };
            var add = new Button { Content = "Add" };
            add.Click += (s, e) => element.VisualFormatOverrides.Add(new VisualFormatOverride(element));
            var remove = new Button { Content = "Remove" };
            remove.Click += (s, e) => element.VisualFormatOverrides.Remove((VisualFormatOverride)list.SelectedItem);
            var buttons = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal, Children = { add, remove } };
            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(list);
            Content = panel;
        }
    }

    internal partial class AddInDocument
    {
        /// <summary>
        /// Preview: the template as it stands (definition written into its part) is generated with the default data
        /// source's preview data into a temporary Word, PDF or XPS file, which is then opened.
        /// </summary>
        public void GenerateDocument(SaveOptions saveOptions)
        {
            OnWordDocumentBeforeSave();
            string templatePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".docx");
            WordprocessingDocument.FromFlatOpcString(WordDocument.WordOpenXML, templatePath, true).Dispose();
            string outputPath = Path.ChangeExtension(templatePath, saveOptions is PdfSaveOptions ? ".pdf" : saveOptions is XpsSaveOptions ? ".xps" : ".preview.docx");
            var result = new Cyledex.Documents.Reporting.DocumentGenerator(DefaultDataSource.PreviewData?.Data).GenerateDocument(templatePath, outputPath);
            foreach (var error in result.Errors)
                NotificationBox.ShowWarning(error.ToString());
            Process.Start(outputPath);
        }
    }
}
