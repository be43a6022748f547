using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Cyledex.Word.AddIn.Model;
using Cyledex.Word.AddIn.Model.Data;
using Cyledex.Word.AddIn.ProductModel;
using Cyledex.Word.AddIn.Properties;
using Cyledex.Xml;

namespace Cyledex.Word.AddIn
{
    using Word = Microsoft.Office.Interop.Word;

    /// <summary>
    /// A Word document used as a template: its data sources, its elements (content controls titled with an element
    /// kind, nested as the controls are) and their definitions, which are kept in a custom XML part of the document
    /// and written back before each save; also the task panes the add-in shows for it.
    /// </summary>
    internal partial class AddInDocument : INotifyPropertyChanged, IDisposable
    {
        internal const string TemplateNamespace = Cyledex.Word.Shared.Constants.NAMESPACE_URI_CYLEDEX;
        private static readonly XName TemplateRoot = XName.Get("Template", TemplateNamespace);

        private readonly Dictionary<string, IElement> _elementsById = new Dictionary<string, IElement>();
        private Dictionary<string, XElement> _elementDefinitions = new Dictionary<string, XElement>();
        private IElement _selectedElement;
        private UserExperienceMode _userExperienceMode;
        private bool _areElementContentControlTagsShown;
        private Microsoft.Office.Tools.CustomTaskPane _dataSourcesTaskPane;
        private Microsoft.Office.Tools.CustomTaskPane _elementBuilderTaskPane;
        private bool _isCustomTaskPaneVisible;
        private bool _isLivePreviewTaskPaneVisible;

        /// <summary>Makes a new template of the product from an ordinary document.</summary>
        public AddInDocument(Word.Document wordDocument, ProductId productId)
            : this(wordDocument)
        {
            ProductId = productId;
            MarkAsDirty();
        }

        /// <summary>Opens the template a document holds (its template part).</summary>
        public AddInDocument(Word.Document wordDocument)
        {
            WordDocument = wordDocument;
            WpfDispatcher = Dispatcher.CurrentDispatcher;
            ProductId = ProductInfo.This.Id;
            Enum.TryParse(Settings.Default.UserExperienceMode, out _userExperienceMode);
            if (_userExperienceMode == 0)
                _userExperienceMode = UserExperienceMode.Developer;
            DefaultDataSource = new DataSource(this, true);
            AdditionalDataSources = new DataSourceList();
            AdditionalDataSources.CollectionChanged += (s, e) => OnPropertyChanged("DataSources");
            AxDataSourcePackageManager = new AxDataSourcePackageManager(this);
            Regions = new RegionList { new BodyRegion(this) };

            var part = FindTemplatePart(wordDocument);
            if (part != null)
                Load(XDocument.Parse(part.XML).Root);
            RebuildElementTree();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Word.Document WordDocument { get; private set; }

        public Word.Application WordApplication => WordDocument.Application;

        public ProductId ProductId { get; private set; }

        public Dispatcher WpfDispatcher { get; private set; }

        /// <summary>The document's file; relative paths of schema files are kept against it.</summary>
        public string DocumentFilePath => string.IsNullOrEmpty(WordDocument.Path) ? null : Path.Combine(WordDocument.Path, WordDocument.Name);

        public bool IsDirty { get; private set; }

        public bool IsTemplateEditingAllowed => true;

        public CultureInfo DesignCulture => AxDataSourcePackageManager.DefaultCulture;

        public AxDataSourcePackageManager AxDataSourcePackageManager { get; private set; }

        public DataSource DefaultDataSource { get; private set; }

        public DataSourceList AdditionalDataSources { get; private set; }

        /// <summary>The AX templates take their data sources from the package only; the others also have the default one.</summary>
        public bool IsDefaultDataSourceUsed => ProductId != ProductId.CyledexAx;

        public IEnumerable<DataSource> DataSources => (IsDefaultDataSourceUsed ? new[] { DefaultDataSource } : new DataSource[0]).Concat(AdditionalDataSources).ToArray();

        public RegionList Regions { get; private set; }

        public UserExperienceMode UserExperienceMode
        {
            get { return _userExperienceMode; }
            set
            {
                if (_userExperienceMode == value)
                    return;
                _userExperienceMode = value;
                OnPropertyChanged(nameof(UserExperienceMode));
            }
        }

        /// <summary>The innermost element holding the current selection.</summary>
        public IElement SelectedElement
        {
            get { return _selectedElement; }
            private set
            {
                if (_selectedElement == value)
                    return;
                _selectedElement = value;
                OnPropertyChanged(nameof(SelectedElement));
            }
        }

        public Word.Range CurrentRange => WordApplication.Selection?.Range;

        public DataSource GetDataSourceByName(string name) => DataSources.FirstOrDefault(ds => ds.Name == name);

        public void MarkAsDirty()
        {
            IsDirty = true;
            WordDocument.Saved = false;
        }

        #region Elements

        internal Word.ContentControl FindContentControl(string id)
        {
            if (id == null)
                return null;
            return WordDocument.StoryRanges[Word.WdStoryType.wdMainTextStory].ContentControls.Cast<Word.ContentControl>().FirstOrDefault(cc => cc.ID == id);
        }

        private IElement FindElementForControl(Word.ContentControl control)
        {
            IElement element;
            return control != null && _elementsById.TryGetValue(control.ID, out element) ? element : null;
        }

        public bool GetIsCurrentRangeInRange(Word.Range range)
        {
            var current = CurrentRange;
            return current != null && current.InRange(range);
        }

        /// <summary>
        /// Rebuilds the regions' element trees from the content controls: a control titled with an element kind is an
        /// element (its definition read from the template part the first time), nested in the element of its nearest
        /// enclosing element control.
        /// </summary>
        public void RebuildElementTree()
        {
            var seen = new HashSet<string>();
            foreach (IRegion region in Regions)
            {
                region.Elements.Clear();
                var controls = region.ContentControlContainer.AllContentControls.ToArray();
                foreach (var control in controls)
                {
                    IElement element;
                    if (!_elementsById.TryGetValue(control.ID, out element))
                    {
                        element = ModelHelper.CreateElementForElementControl(control, this);
                        _elementsById[control.ID] = element;
                        XElement definition;
                        if (_elementDefinitions.TryGetValue(control.ID, out definition))
                            element.Deserialize(definition);
                        else
                            element.Validate();
                    }
                    seen.Add(control.ID);
                    element.Children.Clear();
                }
                foreach (var control in controls)
                {
                    var element = _elementsById[control.ID];
                    Word.ContentControl parentControl = control.ParentContentControl;
                    while (parentControl != null && FindElementForControl(parentControl) == null)
                        parentControl = parentControl.ParentContentControl;
                    element.OwnerRegion = region;
                    element.ParentElement = FindElementForControl(parentControl);
                    (element.ParentElement == null ? region.Elements : element.ParentElement.Children).Add(element);
                }
            }
            foreach (var id in _elementsById.Keys.Where(id => !seen.Contains(id)).ToArray())
                _elementsById.Remove(id);
            foreach (var element in Regions.GetTreeElements())
            {
                element.RepairBindings();
                element.Validate();
            }
            InvalidateElementTree();
        }

        /// <summary>Tells the views that the element tree changed.</summary>
        public void InvalidateElementTree()
        {
            OnPropertyChanged(nameof(Regions));
        }

        /// <summary>Elements may only be put where no simple element (one that holds no others) encloses the range.</summary>
        public bool CanAddElementToCurrentRange(ElementType elementType)
        {
            var range = CurrentRange;
            if (range == null || !Regions.Any(r => r.IsActive))
                return false;
            var enclosing = FindElementForControl(range.ParentContentControl);
            if (enclosing == null)
                return true;
            switch (enclosing.Type)
            {
                case ElementType.List:
                case ElementType.Group:
                case ElementType.If:
                case ElementType.Context:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>Wraps the current range in a new content control titled with the kind, and makes its element.</summary>
        public IElement AddElementToCurrentRange(ElementType elementType)
        {
            if (!CanAddElementToCurrentRange(elementType))
                return null;
            var range = CurrentRange;
            WordApplication.UndoRecord.StartCustomRecord("Add " + elementType + " element");
            try
            {
                var control = range.ContentControls.Add(Word.WdContentControlType.wdContentControlRichText, range);
                control.Title = elementType.ToString();
                control.SetPlaceholderText(Text: elementType.ToString());
                control.Appearance = _areElementContentControlTagsShown ? Word.WdContentControlAppearance.wdContentControlTags : Word.WdContentControlAppearance.wdContentControlBoundingBox;
                RebuildElementTree();
                MarkAsDirty();
                var element = FindElementForControl(control);
                SelectedElement = element;
                return element;
            }
            finally
            {
                WordApplication.UndoRecord.EndCustomRecord();
            }
        }

        /// <summary>Puts text at the current selection.</summary>
        public void InsertText(string text)
        {
            var range = CurrentRange;
            if (range == null)
                return;
            range.Text = text;
            MarkAsDirty();
        }

        public void OnElementSelected(IElement element)
        {
            SelectedElement = element;
        }

        internal void OnWordDocumentSelectionChange(Word.Range range)
        {
            foreach (IRegion region in Regions)
                region.RefreshIsActive();
            SelectedElement = range == null ? null : FindElementForControl(range.ParentContentControl);
        }

        public bool AreElementContentControlTagsShown
        {
            get { return _areElementContentControlTagsShown; }
            set
            {
                _areElementContentControlTagsShown = value;
                foreach (var element in Regions.GetTreeElements())
                {
                    var control = element.ElementControl;
                    if (control != null)
                        control.Appearance = value ? Word.WdContentControlAppearance.wdContentControlTags : Word.WdContentControlAppearance.wdContentControlBoundingBox;
                }
                OnPropertyChanged(nameof(AreElementContentControlTagsShown));
            }
        }

        /// <summary>Design mode is a Word command (before Word 2013 it shows the content control tags).</summary>
        public bool IsInDesignMode
        {
            get { return WordDocument.FormsDesign; }
            set
            {
                if (WordDocument.FormsDesign != value)
                    WordApplication.CommandBars.ExecuteMso("DesignMode");
            }
        }

        #endregion

        #region Task panes

        public bool IsDataSourcesTaskPaneVisible
        {
            get { return _dataSourcesTaskPane != null && _dataSourcesTaskPane.Visible; }
            set
            {
                if (value && _dataSourcesTaskPane == null)
                {
                    var host = new DataSourcesTaskPaneHostControl();
                    host.SetAddInDocument(this);
                    _dataSourcesTaskPane = Globals.ThisAddIn.CustomTaskPanes.Add(host, ProductId == ProductId.CyledexAx ? "Data Source" : "Data Sources", WordDocument.ActiveWindow);
                }
                if (_dataSourcesTaskPane != null)
                    _dataSourcesTaskPane.Visible = value;
            }
        }

        public bool IsElementBuilderTaskPaneVisible
        {
            get { return _elementBuilderTaskPane != null && _elementBuilderTaskPane.Visible; }
            set
            {
                if (value && _elementBuilderTaskPane == null)
                {
                    var host = new ElementBuilderTaskPaneHostControl();
                    host.SetAddInDocument(this);
                    _elementBuilderTaskPane = Globals.ThisAddIn.CustomTaskPanes.Add(host, "Quick Builder", WordDocument.ActiveWindow);
                }
                if (_elementBuilderTaskPane != null)
                    _elementBuilderTaskPane.Visible = value;
            }
        }

        /// <summary>The structure pane's control is not in the sources; the add-in keeps its state.</summary>
        public bool IsCustomTaskPaneVisible
        {
            get { return _isCustomTaskPaneVisible; }
            set { _isCustomTaskPaneVisible = value; }
        }

        /// <summary>The live preview pane's control is not in the sources; the add-in keeps its state.</summary>
        public bool IsLivePreviewTaskPaneVisible
        {
            get { return _isLivePreviewTaskPaneVisible; }
            set { _isLivePreviewTaskPaneVisible = value; }
        }

        public void RemoveCustomTaskPanes()
        {
            if (_dataSourcesTaskPane != null)
            {
                ((DataSourcesTaskPaneHostControl)_dataSourcesTaskPane.Control).UnsetAddInDocument();
                Globals.ThisAddIn.CustomTaskPanes.Remove(_dataSourcesTaskPane);
                _dataSourcesTaskPane = null;
            }
            if (_elementBuilderTaskPane != null)
            {
                ((ElementBuilderTaskPaneHostControl)_elementBuilderTaskPane.Control).UnsetAddInDocument();
                Globals.ThisAddIn.CustomTaskPanes.Remove(_elementBuilderTaskPane);
                _elementBuilderTaskPane = null;
            }
        }

        #endregion

        #region Data source package

        /// <summary>Asks for an AX data source package file and loads it; false when cancelled or invalid.</summary>
        public bool LoadDataSourcePackage()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "Data Source Package|*.xml;*.dsp|All files|*.*" };
            if (!dialog.ShowDialog().GetValueOrDefault())
                return false;
            string errorMessage;
            if (!AxDataSourcePackageManager.Load(XDocument.Load(dialog.FileName), new Uri(dialog.FileName), out errorMessage))
            {
                NotificationBox.ShowError(errorMessage);
                return false;
            }
            RebuildElementTree();
            MarkAsDirty();
            OnPropertyChanged("DataSources");
            return true;
        }

        #endregion

        #region Template part

        internal static Microsoft.Office.Core.CustomXMLPart FindTemplatePart(Word.Document document)
        {
            return document.CustomXMLParts.SelectByNamespace(TemplateNamespace).Cast<Microsoft.Office.Core.CustomXMLPart>().FirstOrDefault();
        }

        private void Load(XElement root)
        {
            ProductId = root.GetAttributeEnum<ProductId>("ProductId") ?? ProductInfo.This.Id;
            foreach (XElement dsElement in root.XPathSelectElements("DataSources/DataSource"))
            {
                bool isDefault = dsElement.GetAttributeBoolean(DataSource.ATTRIBUTE_IS_DEFAULT) ?? false;
                var dataSource = isDefault ? DefaultDataSource : new DataSource(this, false);
                dataSource.AxDataSectionType = dsElement.GetAttributeEnum<AxDataSectionType>(XN.axt._dataSectionType) ?? AxDataSectionType.None;
                dataSource.Deserialize(dsElement);
                if (!isDefault)
                    AdditionalDataSources.Add(dataSource);
            }
            XElement packageElement = root.Element(XN.axt.dataSourcePackage);
            if (packageElement != null)
            {
                var nm = new XmlNamespaceManager(new NameTable());
                nm.AddNamespace("axt", XN.axt.NS);
                AxDataSourcePackageManager.DeserializeFromProjectData(packageElement, nm);
            }
            _elementDefinitions = root.XPathSelectElements("Elements/Element").ToDictionary(e => e.GetAttributeString("Id"));
            IsDirty = false;
        }

        /// <summary>The template's definition: product, data sources, package and each element's definition.</summary>
        internal XElement Serialize()
        {
            var root = new XElement(TemplateRoot, new XAttribute(XNamespace.Xmlns + Cyledex.Word.Shared.Constants.NAMESPACE_PREFIX_CYLEDEX, TemplateNamespace));
            root.AddAttribute("ProductId", (int)ProductId);
            XElement dataSourcesElement = root.AddElement("DataSources");
            foreach (var dataSource in DataSources)
            {
                XElement dsElement = dataSourcesElement.AddElement("DataSource");
                dataSource.Serialize(dsElement);
                if (dataSource.AxDataSectionType != AxDataSectionType.None)
                    dsElement.AddAttribute(XN.axt._dataSectionType, (int)dataSource.AxDataSectionType);
            }
            if (AxDataSourcePackageManager.PackageUri != null)
                AxDataSourcePackageManager.SerializeToProjectData(root.AddElement(XN.axt.dataSourcePackage));
            XElement elementsElement = root.AddElement("Elements");
            foreach (var element in Regions.GetTreeElements())
                element.Serialize(elementsElement.AddElement("Element"));
            return root;
        }

        /// <summary>Writes the definition into the template part (replacing the old one) before Word saves.</summary>
        internal void OnWordDocumentBeforeSave()
        {
            RemoveTemplatePart(WordDocument);
            WordDocument.CustomXMLParts.Add(Serialize().ToString());
            IsDirty = false;
        }

        internal static void RemoveTemplatePart(Word.Document document)
        {
            foreach (Microsoft.Office.Core.CustomXMLPart part in document.CustomXMLParts.SelectByNamespace(TemplateNamespace))
                part.Delete();
        }

        #endregion

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Dispose()
        {
            RemoveCustomTaskPanes();
            foreach (var dataSource in DataSources)
                dataSource.Dispose();
        }
    }
}
