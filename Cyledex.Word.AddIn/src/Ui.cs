using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cyledex.ClrTypeSystem.Metadata;
using Cyledex.ReportingServices.Wpf;
using Cyledex.Word.AddIn.Model;
using Cyledex.Word.AddIn.Model.Data;
using Cyledex.Word.AddIn.Model.Data.Xml;
using Cyledex.Word.AddIn.ProductModel;
using Cyledex.Word.AddIn.ViewModels;

namespace Cyledex.Word.AddIn
{
    /// <summary>The OK and Cancel commands of the add-in's dialogs.</summary>
    public static class FormCommands
    {
        public static RoutedUICommand Ok { get; } = new RoutedUICommand("OK", "Ok", typeof(FormCommands));

        public static RoutedUICommand Cancel { get; } = new RoutedUICommand("Cancel", "Cancel", typeof(FormCommands));
    }

    internal interface IDataSourceSchemaPart : IDisposable
    {
        DataSource DataSource { get; set; }
    }

    internal static class UtilityMethods
    {
        /// <summary>Shows a form in a window; a dialog returns the window's result.</summary>
        public static bool? ShowForm(UserControl form, string title, double width, double height, bool showDialog, WindowStyle windowStyle = WindowStyle.ToolWindow)
        {
            var window = new Window { Title = title, Content = form, Width = width, Height = height, WindowStyle = windowStyle, WindowStartupLocation = WindowStartupLocation.CenterScreen };
            if (!showDialog)
            {
                window.Show();
                return null;
            }
            return window.ShowDialog();
        }

        public static void ShowHelp(string topic)
        {
            System.Diagnostics.Process.Start("http://www.vendor.example/help/" + topic);
        }

        /// <summary>Asks for the DRS server and sign-in; true once connected.</summary>
        public static bool ConnectToDrs() => DrsConnectForm.Show() == FormResult.Ok;

        public static string ConvertBoolToXmlAttributeString(bool value) => value ? "true" : "false";

        /// <summary>A path kept relative to the document, made absolute; absolute paths and URLs stay as they are.</summary>
        public static string GetAbsolutePath(string path, string documentFilePath)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(documentFilePath) || Path.IsPathRooted(path) || Uri.IsWellFormedUriString(path, UriKind.Absolute))
                return path;
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(documentFilePath), path));
        }

        /// <summary>The path relative to the document's folder when it lies below it; else the path as it is.</summary>
        public static string GetRelativePathFromAbsolute(string path, string documentFilePath)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(documentFilePath) || !Path.IsPathRooted(path))
                return path;
            string folder = Path.GetDirectoryName(documentFilePath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(folder, StringComparison.OrdinalIgnoreCase) ? fullPath.Substring(folder.Length) : path;
        }

        /// <summary>True when the path is already relative (kept against the document's folder); absolute paths and URLs are not.</summary>
        public static bool IsRelativePath(string path, string documentFilePath)
        {
            return !string.IsNullOrEmpty(path) && !Path.IsPathRooted(path) && !Uri.IsWellFormedUriString(path, UriKind.Absolute);
        }
    }

    /// <summary>
    /// Base of the WPF task panes: holds the template document, and hands on the document's selected element and
    /// its property changes and those of its data sources.
    /// </summary>
    internal class TaskPaneControlBase : UserControl
    {
        internal AddInDocument AddInDocument { get; private set; }

        internal void SetAddInDocument(AddInDocument addInDocument)
        {
            AddInDocument = addInDocument;
            AddInSettings.SetUserExperienceMode(this, addInDocument.UserExperienceMode);
            addInDocument.PropertyChanged += AddInDocument_PropertyChanged;
            foreach (var dataSource in addInDocument.DataSources)
                dataSource.PropertyChanged += DataSource_PropertyChanged;
            OnAddInDocumentSet();
        }

        internal void UnsetAddInDocument()
        {
            if (AddInDocument == null)
                return;
            AddInDocument.PropertyChanged -= AddInDocument_PropertyChanged;
            foreach (var dataSource in AddInDocument.DataSources)
                dataSource.PropertyChanged -= DataSource_PropertyChanged;
            OnAddInDocumentUnset();
            AddInDocument = null;
        }

        protected virtual void OnAddInDocumentSet()
        {
        }

        protected virtual void OnAddInDocumentUnset()
        {
        }

        protected virtual void OnSelectedElementChanged(IElement selectedElement)
        {
        }

        protected virtual void OnAdddInDocumentPropertyChanged(string propertyName)
        {
        }

        protected virtual void OnDataSourcePropertyChanged(DataSource dataSource, string propertyName)
        {
        }

        private void AddInDocument_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(AddInDocument.SelectedElement))
                OnSelectedElementChanged(AddInDocument.SelectedElement);
            if (e.PropertyName == nameof(AddInDocument.UserExperienceMode))
                AddInSettings.SetUserExperienceMode(this, AddInDocument.UserExperienceMode);
            if (e.PropertyName == "DataSources")
                foreach (var dataSource in AddInDocument.DataSources)
                {
                    dataSource.PropertyChanged -= DataSource_PropertyChanged;
                    dataSource.PropertyChanged += DataSource_PropertyChanged;
                }
            OnAdddInDocumentPropertyChanged(e.PropertyName);
        }

        private void DataSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnDataSourcePropertyChanged((DataSource)sender, e.PropertyName);
        }
    }

    /// <summary>The AX data sources pane: the package's data sections (read-only) with their XML schemas.</summary>
    internal class AxDataSourcesTaskPaneControl : TaskPaneControlBase
    {
        private readonly ListBox _dataSources = new ListBox();
        private readonly ContentControl _schema = new ContentControl();

        public AxDataSourcesTaskPaneControl()
        {
            var panel = new DockPanel();
            DockPanel.SetDock(_dataSources, Dock.Top);
            panel.Children.Add(_dataSources);
            panel.Children.Add(_schema);
            Content = panel;
            _dataSources.SelectionChanged += (s, e) => _schema.Content = _dataSources.SelectedItem == null ? null
                : new DataSourceSchemePart_Xml { DataSource = (DataSource)_dataSources.SelectedItem };
        }

        protected override void OnAddInDocumentSet() => _dataSources.ItemsSource = AddInDocument.DataSources;

        protected override void OnAdddInDocumentPropertyChanged(string propertyName)
        {
            if (propertyName == "DataSources")
                _dataSources.ItemsSource = AddInDocument.DataSources;
        }

        protected override void OnAddInDocumentUnset() => _dataSources.ItemsSource = null;
    }

    /// <summary>The XML schema of a data source: its element tree, and importing an XSD or inferring one from sample XML.</summary>
    internal class DataSourceSchemePart_Xml : UserControl, IDataSourceSchemaPart
    {
        private readonly TreeView _tree = new TreeView();
        private DataSource _dataSource;
        private AddInDocument _addInDocument;

        public DataSourceSchemePart_Xml()
        {
            var import = new Button { Content = "Import XSD or sample XML..." };
            import.Click += (s, e) => ImportSchema();
            var panel = new DockPanel();
            DockPanel.SetDock(import, Dock.Top);
            panel.Children.Add(import);
            panel.Children.Add(_tree);
            Content = panel;
        }

        public DataSource DataSource
        {
            get { return _dataSource; }
            set
            {
                if (_dataSource != null)
                    _dataSource.SchemaChanged -= DataSource_SchemaChanged;
                _dataSource = value;
                if (_dataSource != null)
                    _dataSource.SchemaChanged += DataSource_SchemaChanged;
                RefreshUI();
            }
        }

        public void SetOwnerAddInDocument(AddInDocument addInDocument) => _addInDocument = addInDocument;

        private void DataSource_SchemaChanged(object sender, EventArgs e) => RefreshUI();

        private void RefreshUI()
        {
            var nodes = _dataSource?.SchemaObject.AsDXS();
            _tree.ItemsSource = nodes == null ? null : DxsNodeViewModel.Create(nodes);
        }

        private void ImportSchema()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "XML Schema or sample XML|*.xsd;*.xml" };
            if (!dialog.ShowDialog().GetValueOrDefault())
                return;
            _dataSource.Schema = dialog.FileName.EndsWith(".xsd", StringComparison.OrdinalIgnoreCase)
                ? Model.Data.Xml.Schema.CreateFromXsd(_dataSource, dialog.FileName)
                : Model.Data.Xml.Schema.CreateFromSampleXml(_dataSource, dialog.FileName);
            (_addInDocument ?? _dataSource.OwnerAddInDocument).MarkAsDirty();
        }

        public void Dispose() => DataSource = null;
    }

    /// <summary>Picks a type of an assembly for a .NET data source.</summary>
    internal class NetTypeBrowserForm : UserControl
    {
        private readonly ListBox _types = new ListBox { DisplayMemberPath = "FullName" };

        public NetTypeBrowserForm()
        {
            var ok = new Button { Content = "OK", IsDefault = true };
            ok.Click += (s, e) =>
            {
                SelectedType = (TypeInfo)_types.SelectedItem;
                Window.GetWindow(this)?.Close();
            };
            var panel = new DockPanel();
            DockPanel.SetDock(ok, Dock.Bottom);
            panel.Children.Add(ok);
            panel.Children.Add(_types);
            Content = panel;
        }

        public TypeInfo SelectedType { get; private set; }

        public void SetAssemblyInfo(AssemblyInfo assembly) => _types.ItemsSource = assembly.Types.Where(t => !t.IsSimple).OrderBy(t => t.FullName).ToArray();
    }

    /// <summary>The user's settings: how much of the data schemas the panes show.</summary>
    internal class SettingsForm : UserControl
    {
        public SettingsForm()
        {
            var mode = new ComboBox { ItemsSource = Enum.GetValues(typeof(UserExperienceMode)), SelectedItem = Enum.Parse(typeof(UserExperienceMode), Properties.Settings.Default.UserExperienceMode) };
            mode.SelectionChanged += (s, e) =>
            {
                Properties.Settings.Default.UserExperienceMode = mode.SelectedItem.ToString();
                Properties.Settings.Default.Save();
            };
            Content = new StackPanel { Children = { new TextBlock { Text = "User experience mode" }, mode } };
        }
    }

    /// <summary>The product's name, version and licence.</summary>
    internal class AboutForm : UserControl
    {
        public AboutForm()
        {
            var license = ProductInfo.This.LicenseRightsManager.License;
            Content = new StackPanel
            {
                Children =
                {
                    new TextBlock { Text = ProductInfo.This.Name, FontWeight = FontWeights.Bold },
                    new TextBlock { Text = "Version " + typeof(AboutForm).Assembly.GetName().Version },
                    new TextBlock { Text = license == null ? "No licence." : "Licensed to " + license.CustomerName + (license.IsEvaluationCopy ? " (evaluation)" : "") }
                }
            };
        }
    }

    internal class AxAboutForm : AboutForm
    {
    }
}

namespace Cyledex.Utilities
{
    internal static class CultureInfoHelper
    {
        /// <summary>The culture of a name such as "en-us"; false for names that are no culture.</summary>
        public static bool TryGetCultureInfo(string name, out CultureInfo culture)
        {
            try
            {
                culture = CultureInfo.GetCultureInfo(name);
                return true;
            }
            catch (CultureNotFoundException)
            {
                culture = null;
                return false;
            }
        }
    }
}
