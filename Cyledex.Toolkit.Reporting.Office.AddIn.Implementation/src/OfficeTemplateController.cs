using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Messaging;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn.DataSources;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using Microsoft.Win32;
using Color = Cyledex.Toolkit.Documents.Color;
using DataSource = Cyledex.Toolkit.Reporting.Model.DataSource;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// Drives one template open in the host (a Word document or an Excel workbook): its task panes, the selected
    /// element, the preview culture and data, and the elements added through the panes. The host-specific work
    /// (the document's ranges, content controls, shapes) is done by the derived Word and Excel controllers.
    /// </summary>
    public abstract class OfficeTemplateController : IDisposable
    {
        private Element _selectedElement;
        private CultureInfo _previewCulture;
        private UserExperienceMode _userExperienceMode = UserExperienceMode.Developer;
        private IReportEngineService _reportEngineService;
        private bool _isDisposed;

        protected OfficeTemplateController(object officeDocument, OfficeTemplate template)
        {
            OfficeDocument = officeDocument;
            Template = template;
            UIServices = new UIServices(this);
            DisplayTextProvider = new XPathTaggingElementDisplayTextProvider(this);
            Template.TemplateChanged += Template_TemplateChanged;
        }

        public object OfficeDocument { get; }

        public OfficeTemplate Template { get; }

        public UIServices UIServices { get; }

        /// <summary>
        /// Carries the messages between this template's panes and forms.
        /// </summary>
        public WeakReferenceMessenger Messenger { get; } = new WeakReferenceMessenger();

        public IReportEngineService ReportEngineService => _reportEngineService ??= CreateReportEngineService();

        internal ProductType ProductType => Template.ProductType;

        public TaskPaneManager ElementsTaskPaneManager { get; private set; }

        public TaskPaneManager DataSourcesTaskPaneManager { get; private set; }

        public TaskPaneManager QuickBuilderTaskPaneManager { get; private set; }

        public TaskPaneManager LivePreviewTaskPaneManager { get; private set; }

        /// <summary>
        /// While entered, element property changes are not handled as user edits.
        /// </summary>
        public ChangeSuppressor ElementPropertyChangedSuppressor { get; } = new ChangeSuppressor();

        private TaggingElementDisplayTextProvider DisplayTextProvider { get; }

        public Element SelectedElement
        {
            get => _selectedElement;
            set
            {
                if (ReferenceEquals(_selectedElement, value))
                    return;

                _selectedElement = value;
                if (value != null)
                    SelectTaggingElementPhysicalElement(value);
                Messenger.Send(new SelectedElementChangedMessage(value));
            }
        }

        /// <summary>
        /// The cultures the data source package offers for previews.
        /// </summary>
        public IEnumerable<CultureInfo> PreviewCultures => Template.DataSourcePackage.PreviewCultures;

        /// <summary>
        /// The culture previews are generated in; null for the current culture.
        /// </summary>
        public CultureInfo PreviewCulture
        {
            get => _previewCulture;
            set
            {
                if (Equals(_previewCulture, value))
                    return;

                _previewCulture = value;
                Messenger.Send(new PreviewCultureChangedMessage());
            }
        }

        public UserExperienceMode UserExperienceMode
        {
            get => _userExperienceMode;
            set
            {
                if (_userExperienceMode == value)
                    return;

                _userExperienceMode = value;
                Messenger.Send(new UserExperienceModeChangedMessage());
            }
        }

        public abstract object DocumentWindow { get; }

        public abstract IntPtr DocumentWindowHwnd { get; }

        public abstract bool IsPreviewAvailable { get; }

        public abstract IDocumentObjectPropertyProvider DocumentObjectPropertyProvider { get; }

        public abstract string DocumentFilePath { get; }

        public abstract bool IsDocumentSaved { get; set; }

        /// <summary>
        /// Creates the task panes (each opens as the template's settings last left it) and starts following the
        /// template's elements.
        /// </summary>
        public void Run()
        {
            var settings = Template.UISettings;
            ElementsTaskPaneManager = new TaskPaneManager(this, "Elements", settings.ElementsTaskPaneSettings, new ElementsTaskPaneViewModel(UIServices));
            DataSourcesTaskPaneManager = new TaskPaneManager(this, "Data Sources", settings.DataSourcesTaskPaneSettings, new D365DataSourcesTaskPaneViewModel(UIServices));
            QuickBuilderTaskPaneManager = new TaskPaneManager(this, "Quick Builder", settings.QuickBuilderTaskPaneSettings, new QuickBuilderTaskPaneViewModel(UIServices));
            LivePreviewTaskPaneManager = new TaskPaneManager(this, "Live Preview", settings.LivePreviewTaskPaneSettings, new LivePreviewTaskPaneViewModel(UIServices));

            foreach (var element in Template.GetElements())
                element.PropertyChanged += OnElementPropertyChanged;

            ElementsTaskPaneManager.IsOpen = settings.ElementsTaskPaneSettings.IsOpen;
            DataSourcesTaskPaneManager.IsOpen = settings.DataSourcesTaskPaneSettings.IsOpen;
            QuickBuilderTaskPaneManager.IsOpen = settings.QuickBuilderTaskPaneSettings.IsOpen;
            LivePreviewTaskPaneManager.IsOpen = settings.LivePreviewTaskPaneSettings.IsOpen;
        }

        /// <summary>
        /// Adds an element of the given type at the current position in the document; null when it cannot be added.
        /// </summary>
        public Element AddElementToCurrentRange(ElementType elementType)
        {
            return elementType switch
            {
                ElementType.Field => AddFieldElementToCurrentRange(),
                ElementType.List => AddListElementToCurrentRange(),
                ElementType.Group => AddGroupElementToCurrentRange(),
                ElementType.Image => AddImageElementToCurrentRange(),
                ElementType.If => AddIfElementToCurrentRange(),
                ElementType.Chart => AddChartElementToCurrentRange(),
                ElementType.Hyperlink => AddHyperlinkElementToCurrentRange(),
                ElementType.SummaryField => AddSummaryFieldElementToCurrentRange(),
                ElementType.SubDocument => AddSubDocumentElementToCurrentRange(),
                ElementType.Barcode => AddBarcodeElementToCurrentRange(),
                ElementType.Label => AddLabelElementToCurrentRange(),
                ElementType.Var => AddVarElementToCurrentRange(),
                ElementType.Context => AddContextElementToCurrentRange(),
                _ => throw new InvalidValueException<ElementType>(elementType),
            };
        }

        public abstract bool CanAddElementToCurrentRange(ElementType elementType);

        public abstract void OnElementAddedViaQuickBuilder(Element addedElement);

        public abstract void StartCustomUndoRecord(string undoRecordName);

        public abstract void EndCustomUndoRecord();

        public abstract string GetDocumentOpenXml();

        /// <summary>
        /// Asks for a data source package file (.ddsp); false when the user cancels.
        /// </summary>
        public static bool BrowseForDdspFile(out string ddspFilePath)
        {
            var dialog = new OpenFileDialog { Filter = "Cyledex Data Source Package|*.ddsp" };
            ddspFilePath = dialog.ShowDialog() == true ? dialog.FileName : null;
            return ddspFilePath != null;
        }

        /// <summary>
        /// Replaces the template's data sources with those of a package the user picks.
        /// </summary>
        public void LoadDataSourcePackage()
        {
            if (!BrowseForDdspFile(out var ddspFilePath))
                return;

            DataSourcePackage dataSourcePackage;
            try
            {
                dataSourcePackage = DataSourcePackage.Load(ddspFilePath);
            }
            catch (Exception e)
            {
                NotificationBox.ShowError(e.Message);
                return;
            }

            Template.ApplyDataSourcePackage(dataSourcePackage);
            Messenger.Send(new DataSourcesChangedMessage());
            NotifyElementTreeChanged(true);
        }

        /// <summary>
        /// Opens the preview data of a data source in the XML editor; the data is replaced when the editor is left with OK.
        /// </summary>
        public void EditDataSourcePreviewData(DataSource dataSource)
        {
            WindowHelpers.ShowDialog(new XmlEditorFormViewModel(dataSource, UIServices), $"Preview Data - {dataSource.Name}", 800, 600);
        }

        public Color GetDataSourceIconColor(DataSource dataSource) =>
            dataSource.GetAttachedPropertyValue<DataSource, Color>(AttachedProperties.IconColor);

        public void NotifyElementTreeChanged(bool needsRebuildViewModels = false)
        {
            Messenger.Send(new ElementTreeRebuiltMessage(needsRebuildViewModels));
        }

        public void NotifyTaskPaneVisibilityChanged(TaskPaneManager taskPaneManager)
        {
            Messenger.Send(new TaskPaneVisibilityChangedMessage(taskPaneManager));
        }

        /// <summary>
        /// Writes the text being edited in the focused text box to its source, as WPF would when the box loses focus.
        /// </summary>
        public void UpdateBindingSourceOfCurrentWpfControl()
        {
            if (Keyboard.FocusedElement is TextBox textBox)
                BindingOperations.GetBindingExpression(textBox, TextBox.TextProperty)?.UpdateSource();
        }

        public void Dispose()
        {
            if (_isDisposed)
                return;

            _isDisposed = true;
            OnDispose();
        }

        protected virtual void OnDispose()
        {
            Template.TemplateChanged -= Template_TemplateChanged;
            ElementsTaskPaneManager?.Dispose();
            DataSourcesTaskPaneManager?.Dispose();
            QuickBuilderTaskPaneManager?.Dispose();
            LivePreviewTaskPaneManager?.Dispose();
        }

        /// <summary>
        /// The host closed the document.
        /// </summary>
        protected void OnDocumentShutdownTriggered() => Dispose();

        /// <summary>
        /// Follows the edits of an element: the document shows a leaf element's binding or label, and a barcode its symbology.
        /// </summary>
        protected void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (ElementPropertyChangedSuppressor.IsEntered)
                return;

            var element = (Element)sender;
            switch (e.PropertyName)
            {
                case nameof(BindableElement.ValueBinding):
                case nameof(LabelElement.Value):
                    // A list, group, if or context keeps its content (a var its marker), an image or barcode its picture
                    // (in Excel a shape, without a named range): only the other leaf kinds show the text.
                    if (element.Type is ElementType.Field or ElementType.Hyperlink or ElementType.SummaryField or ElementType.SubDocument or ElementType.Chart or ElementType.Label)
                        SetTaggingElementPhysicalElementDisplayText(element, DisplayTextProvider.GetDisplayText(element));
                    break;
                case nameof(BarcodeElement.Symbology):
                    UpdateBarcodeDummyShape((BarcodeElement)element);
                    break;
            }
        }

        protected abstract IReportEngineService CreateReportEngineService();

        internal abstract IStoryIdentifier GetStoryIdentifierForCurrentRange();

        internal abstract string GetCaptionForStory(Story story);

        internal abstract void RemoveElement(Element element);

        internal abstract void RemoveElementWithContent(Element element);

        internal abstract string GetContextualDocumentObjectDescription(Element element, IDocumentObject targetDocumentObject);

        internal abstract IEnumerable<IDocumentObject> GetApplicableDocumentObjectsForElementVisualFormatOverride(Element element);

        protected abstract void SelectTaggingElementPhysicalElement(Element element);

        protected abstract void SetTaggingElementPhysicalElementDisplayText(Element element, string newText, string newPlaceholderText = "Empty");

        protected abstract void UpdateBarcodeDummyShape(BarcodeElement barcodeElement);

        protected abstract FieldElement AddFieldElementToCurrentRange();

        protected abstract ListElement AddListElementToCurrentRange();

        protected abstract GroupElement AddGroupElementToCurrentRange();

        protected abstract ImageElement AddImageElementToCurrentRange();

        protected abstract IfElement AddIfElementToCurrentRange();

        protected abstract HyperlinkElement AddHyperlinkElementToCurrentRange();

        protected abstract SummaryFieldElement AddSummaryFieldElementToCurrentRange();

        protected abstract BarcodeElement AddBarcodeElementToCurrentRange();

        protected abstract LabelElement AddLabelElementToCurrentRange();

        protected abstract VarElement AddVarElementToCurrentRange();

        protected abstract ContextElement AddContextElementToCurrentRange();

        /// <summary>
        /// Hosts without charts in tagging elements add none.
        /// </summary>
        protected virtual ChartElement AddChartElementToCurrentRange() => null;

        /// <summary>
        /// Hosts without sub-documents add none.
        /// </summary>
        protected virtual SubDocumentElement AddSubDocumentElementToCurrentRange() => null;

        private void Template_TemplateChanged(object sender, EventArgs e)
        {
            Messenger.Send(new TemplateChangedMessage(sender));
        }

        /// <summary>
        /// Counts nested entries; Enter returns the handle that leaves again.
        /// </summary>
        public class ChangeSuppressor
        {
            private int _depth;

            public bool IsEntered => _depth > 0;

            public IDisposable Enter()
            {
                _depth++;
                return new Exit(this);
            }

            private sealed class Exit : IDisposable
            {
                private ChangeSuppressor _owner;

                public Exit(ChangeSuppressor owner) => _owner = owner;

                public void Dispose()
                {
                    if (_owner != null)
                        _owner._depth--;
                    _owner = null;
                }
            }
        }
    }
}
