using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Excel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Application = Microsoft.Office.Interop.Excel.Application;
using Range = Microsoft.Office.Interop.Excel.Range;
using Shape = Microsoft.Office.Interop.Excel.Shape;
using ShapeRange = Microsoft.Office.Interop.Excel.ShapeRange;
using Window = Microsoft.Office.Interop.Excel.Window;
using Workbook = Microsoft.Office.Tools.Excel.Workbook;
using Worksheet = Microsoft.Office.Interop.Excel.Worksheet;
using Cyledex.Utilities;
using NativeMethods = Cyledex.Utilities.NativeMethods;
using System.Windows.Threading;
using Cyledex.Toolkit.Reporting.Excel.Execution;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Microsoft.VisualBasic;
using Cyledex.Toolkit.Reporting.Excel.Model;
using Cyledex.Toolkit.Reporting.Excel.Model.TemplateModelData;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Serialization.V2;
using Cyledex.Toolkit.Reporting;
using Cyledex.Toolkit.Reporting.Office.AddIn;
using Cyledex.Toolkit.Reporting.TemplateManagement;

namespace Cyledex.Toolkit.Reporting.Excel.AddIn
{
    /// <summary>
    /// Class for implementing specific application logic for a Cyledex Reporting template opened in Excel.
    /// </summary>
    public sealed class ExcelTemplateController : OfficeTemplateController
    {
        //---------------
        private WorksheetsConfiguration _worksheetsConfiguration = new WorksheetsConfiguration();
        private bool _isOnWorkbookSelectionChangedDisabled;
        private object _previouslySelectedExcelObject;
        //---------------

        internal ExcelTemplateController(Workbook excelWorkbook, ExcelTemplate template)
            : base(excelWorkbook, template)
        {
            // Excel's Worksheets collection is 1-based, so item i + 1 is the worksheet at zero-based
            // position i. Every worksheet gets its story before the name snapshot below is taken.
            for (int i = 0; i < ExcelWorkbook.Worksheets.Count; i++)
                TaggingElementManager.GetOrCreateStoryForWorksheet(ExcelWorkbook.Worksheets[i + 1] as Worksheet);

            // The snapshot records sheet names so that HasWorksheetsConfigurationChanged can later
            // spot renamed, added or moved sheets.
            _worksheetsConfiguration.Update(ExcelWorkbook.Worksheets.Cast<Worksheet>().ToArray());

            ExcelWorkbook.Shutdown += ExcelWorkbook_Shutdown;
            ExcelWorkbook.SheetSelectionChange += ExcelWorkbook_SheetSelectionChange;
            ExcelWorkbook.SheetActivate += ExcelWorkbook_SheetActivate;
            ExcelWorkbook.SheetChange += ExcelWorkbook_SheetChange;
            ExcelWorkbook.WindowActivate += ExcelWorkbook_WindowActivate;
            WindowsMessageMonitor.KeyboardEventOccured += WindowsMessageMonitor_KeyboardEventOccurred;
            WindowsMessageMonitor.MouseEventOccured += WindowsMessageMonitor_MouseEventOccurred;
        }

        /// <inheritdoc />
        protected override IReportEngineService CreateReportEngineService()
        {
            return null;
        }

        //---------------------------------

        /// <summary>
        /// Gets the Excel object model.
        /// </summary>
        /// <value>
        /// A <see cref="Application"/> that represents the Excel object model.
        /// </value>
        public Microsoft.Office.Interop.Excel.Application Application
        {
            get { return ExcelApplicationController.This.Application; }
        }

        /// <inheritdoc />
        public override object DocumentWindow
        {
            get { return Application.ActiveWindow; }
        }

        /// <inheritdoc />
        public override IntPtr DocumentWindowHwnd
        {
            // This is the handle of the application's active window, which is not necessarily the
            // window showing this workbook.
            get { return (IntPtr)Application.ActiveWindow.Hwnd; }
        }

        /// <summary>
        /// Gets the template model object represented by this controller instance.
        /// </summary>
        /// <value>An <see cref="ExcelTemplate"/> instance.</value>
        public new ExcelTemplate Template
        {
            get { return (ExcelTemplate)base.Template; }
        }

        /// <summary>
        /// Gets the Excel workbook document of the template.
        /// </summary>
        /// <value>A <see cref="Workbook"/> instance.</value>
        public Workbook ExcelWorkbook
        {
            get { return (Workbook)OfficeDocument; }
        }

        TaggingElementManager _taggingElementManager;

        internal TaggingElementManager TaggingElementManager
        {
            get
            {
                // The manager is created on first use and then reused. The constructor already
                // relies on this property for the per-sheet stories.
                return _taggingElementManager ??
                    (_taggingElementManager = new TaggingElementManager(this));
            }
        }

        /// <inheritdoc />
        public override bool IsPreviewAvailable
        {
            // This is true when the template has no data sources, because All over an empty
            // sequence is true.
            get { return Template.DataSources.All(ds => Template.PreviewData.TryGetDataSourcePreviewData(ds, out _)); }
        }

        //---------------------------------

        /// <summary>
        /// Gets the Excel range object where the cell cursor currently is.
        /// </summary>
        /// <value>
        /// A <see cref="Range"/> representing the current cell or cells selection.
        /// </value>
        [Obsolete]
        public Range CurrentRange
        {
            get
            {
                if (Application == null || Application.Selection == null)
                    return null;

                return Application.Selection as Range;
            }
        }

        /// <summary>
        /// Gets the currently selected Microsoft Excel object.
        /// </summary>
        /// <value>The Microsoft Excel object of class: <see cref="Range"/> or <see cref="Worksheet"/>, that is currently selected or <b>null</b>.</value>
        public object SelectedExcelObject
        {
            get
            {
                var selection = Application.Selection;

                // TypeName returns the COM class name of the selection. Only pictures and shapes
                // are unwrapped to their first shape; ShapeRange.Item is 1-based.
                switch (Information.TypeName(Application.Selection))
                {
                    case "Picture":
                    case "Shape":
                        dynamic dynSelection = selection;
                        var shapeRange = dynSelection.ShapeRange as ShapeRange;
                        if (shapeRange != null)
                        {
                            try
                            {
                                // With several shapes selected, only the first one is reported.
                                return shapeRange.Item(1);
                            }
                            catch
                            {
                                // If no item can be fetched, the selection is reported as nothing
                                // rather than letting the COM exception escape.
                                return null;
                            }
                        }

                        break;
                }

                //All other cases
                return selection as Range;
            }
        }

        public override IDocumentObjectPropertyProvider DocumentObjectPropertyProvider => ExcelDocumentObjectPropertyProvider.Instance;

        #region User settings

        private void LoadUserSettings()
        {
        }

        #endregion

        internal override IStoryIdentifier GetStoryIdentifierForCurrentRange()
        {
            object selObj = SelectedExcelObject;
            // No selection, or an unsupported one, means there is no story to report.
            if (selObj == null)
                return null;

            Worksheet worksheet;
            switch (selObj)
            {
                case Shape shape:
                    // A shape selected on a worksheet has that worksheet as its parent.
                    worksheet = (Worksheet)shape.Parent;
                    break;
                case Range range:
                    worksheet = range.Worksheet;
                    break;
                default:
                    throw new Exception(string.Format("Unhandled selection object of type '{0}'.", selObj));
            }

            // Every sheet is expected to have a story from the constructor or the configuration
            // check, so a missing story is treated as an error.
            if (!TaggingElementManager.TryGetStoryForWorksheet(worksheet, out Story story))
                throw new Exception("Story is not defined for the given worksheet.");

            return story.Identifier;
        }

        internal override string GetCaptionForStory(Story story)
        {
            return TaggingElementManager.GetWorksheetForStory(story).Name;
        }

        /// <inheritdoc />
        public override void StartCustomUndoRecord(string undoRecordName)
        {
            //Not implemented for Excel as there is no equivalent of Word AddIn ME's StartCustomUndoRecord()
        }

        /// <inheritdoc />
        public override void EndCustomUndoRecord()
        {
            //Not implemented for Excel as there is no equivalent of Word AddIn ME's EndCustomUndoRecord()
        }

        /// <inheritdoc />
        public override string GetDocumentOpenXml()
        {
            return "";
        }

        /// <inheritdoc />
        public override string DocumentFilePath
        {
            get { return ExcelWorkbook.Path; }
        }

        /// <inheritdoc />
        public override bool IsDocumentSaved
        {
            // Setting Saved to true marks the workbook as unchanged without writing anything to
            // disk.
            get { return ExcelWorkbook.Saved; }
            set { ExcelWorkbook.Saved = value; }
        }

        private void ExcelWorkbook_Shutdown(object sender, EventArgs e)
        {
            OnDocumentShutdownTriggered();
        }

        private void ExcelWorkbook_SheetSelectionChange(object sh, Range selectionRange)
        {
            OnWorkbookSelectionChanged();
        }

        private void ExcelWorkbook_SheetActivate(object Sh)
        {
            OnWorkbookSelectionChanged();
        }

        private void WindowsMessageMonitor_KeyboardEventOccurred(object sender, KeyboardEventOccuredEventArgs e)
        {
            if (e.IsKeyDown)
            {
                //No implementation for Excel
            }
        }

        //---------------
        /// <summary>
        /// This event handler is useful when the user clicks on a Shape object on the current sheet with the mouse.
        /// In some cases the click does not lead to a Excel.Workbook.SheetSelectionChange occurrence. 
        /// This happens when the '<see cref="Application.Selection"/>' was and continues to be a Shape. 
        /// In this case we also want to update the new selection state of the EDT elements in the EDT pane.
        /// </summary>
        private void WindowsMessageMonitor_MouseEventOccurred(object sender, Utilities.MouseEventOccuredEventArgs e)
        {
            //Used to detect click-s over shapes on the document surface

            switch (e.Message)
            {
                // A click on a shape while a shape is already selected may not raise
                // SheetSelectionChange. The mouse-up is the only signal for that case.
                case Utilities.NativeMethods.WindowMessages.WM_LBUTTONUP:
                    //left mouse button up
                    if (SelectedExcelObject is Shape shape)
                    {
                        //Currently selected object is a shape
                        if (SelectedExcelObject != _previouslySelectedExcelObject)
                        {
                            //Currently selected object is different from the previously selected one.

                            //Handle the mouse-up only if it was done over a Shape.
                            //Otherwise the OnWorkbookSelectionChanged method will be invoked automatically.

                            //In the following, we select the mouse up over a Shape in a way that 
                            //SHEET_SELECTION_CHANGED is also invoked for the target Shape. Then 
                            //OnWorkbookSelectionChanged will be triggered.

                            //We want to suspend OnWorkbookSelectionChanged from becoming invoked more than once directly
                            //by ourselves.
                            _isOnWorkbookSelectionChangedDisabled = true;

                            //surpress screen updating while changing the selection so it is not flashing                        
                            Application.ScreenUpdating = false;

                            //select different cell first
                            shape.TopLeftCell.Select();
                            //then select the shape
                            //Now we will have SHEET_SELECTION_CHANGED event triggered for the shape.
                            shape.Select(Type.Missing);

                            //restore screen updating
                            Application.ScreenUpdating = true;

                            // The flag is cleared before the call is queued. The queued
                            // OnWorkbookSelectionChanged runs after this handler returns, so it is
                            // not suppressed, and it sees the shape as the final selection.
                            _isOnWorkbookSelectionChangedDisabled = false;
                            //refresh the edit pane
                            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(OnWorkbookSelectionChanged));
                        }
                    }
                    break;
            }
        }

        private void ExcelWorkbook_WindowActivate(Window window)
        {
            OfficeApplicationController.This.RefreshRibbon();
        }
        //---------------

        private void ExcelWorkbook_SheetChange(object sheet, Range target)
        {
            // Any cell edit can overwrite or clear tagged content, so tagging elements on the
            // changed sheet are reconciled before the tree is refreshed.
            TaggingElementManager.CleanUp((Worksheet)sheet);

            NotifyElementTreeChanged();
        }

        private void OnWorkbookSelectionChanged()
        {
            // This is set only while the mouse handler re-selects a shape, so the selection events
            // that re-selection raises are skipped.
            if (_isOnWorkbookSelectionChangedDisabled)
                return;
            // The current selected element is passed in so the manager can keep it when it still
            // matches the selected Excel object.
            SelectedElement =
                TaggingElementManager.GetSelectedElementCandidateForSelectedExcelObject(SelectedExcelObject, SelectedElement);

            // Reordering stories and detecting renames happen here as a side effect of every
            // selection change. The element tree is only notified when that check reports a
            // difference.
            if (HasWorksheetsConfigurationChanged())
                NotifyElementTreeChanged();

            // This is stored after processing, so the mouse handler can compare the next shape
            // click against what was last handled.
            _previouslySelectedExcelObject = SelectedExcelObject;
            OfficeApplicationController.This.RefreshRibbon();
            Messenger.Send<DocumentSelectionChangedMessage>();
        }

        internal void OnWorksheetBeforeDelete(Worksheet worksheet)
        {
            // Sheets without a story are ignored. Otherwise the story is detached from its owning
            // collection so the template no longer lists the deleted sheet.
            if (TaggingElementManager.TryGetStoryForWorksheet(worksheet, out var story))
            {
                story.OwnerCollection.Remove(story);
                NotifyElementTreeChanged();
            }
        }

        private bool HasWorksheetsConfigurationChanged()
        {
            bool changed = false;
            for (int i = 0; i < ExcelWorkbook.Worksheets.Count; i++)
            {
                var sheet = (Worksheet)ExcelWorkbook.Worksheets[i + 1];

                // The story for the sheet at zero-based position i must end up at index i in
                // Template.Stories. For example, if the sheet in position 2 (i = 1) has its story
                // at index 3, the story is moved to index 1 and the tree is flagged as changed.
                Story story = TaggingElementManager.GetOrCreateStoryForWorksheet(sheet); //creates it if no such story is yet present
                int indexInStories = Template.Stories.IndexOf(story);
                if (indexInStories == -1)
                    throw new Exception("Story does not exist for worksheet '" + sheet.Name + "'.");

                if (indexInStories != i)
                {
                    // Remove comes before Insert so the story appears only once in the list. The
                    // index i is still valid after the removal because earlier positions are
                    // already in order.
                    Template.Stories.Remove(story);
                    Template.Stories.Insert(i, story);
                    changed = true;
                }

                // A sheet that is missing from the snapshot is treated as changed, as is one whose
                // name differs from the snapshot (an ordinal, case-sensitive comparison).
                if (!_worksheetsConfiguration.TryGetWorksheetName(sheet, out var worksheetName) ||
                    !sheet.Name.Equals(worksheetName))
                {
                    changed = true;
                }
            }

            if (changed)
            {
                // The snapshot is refreshed only when something changed. Until then, later calls
                // keep comparing against the last known configuration.
                _worksheetsConfiguration.Update(
                    ExcelWorkbook.Worksheets.Cast<Worksheet>().ToArray());
            }

            return changed;
        }

        protected override void OnDispose()
        {
            ExcelWorkbook.Shutdown -= ExcelWorkbook_Shutdown;
            ExcelWorkbook.SheetSelectionChange -= ExcelWorkbook_SheetSelectionChange;
            ExcelWorkbook.SheetActivate -= ExcelWorkbook_SheetActivate;
            ExcelWorkbook.SheetChange -= ExcelWorkbook_SheetChange;
            ExcelWorkbook.WindowActivate -= ExcelWorkbook_WindowActivate;
            WindowsMessageMonitor.KeyboardEventOccured -= WindowsMessageMonitor_KeyboardEventOccurred;
            WindowsMessageMonitor.MouseEventOccured -= WindowsMessageMonitor_MouseEventOccurred;
            base.OnDispose();
        }

        internal void OnWorkbookBeforeSave(ref bool cancel)
        {
            // Pending edits in the focused WPF control are pushed into the model before the model
            // is serialized.
            UpdateBindingSourceOfCurrentWpfControl(); //because property changed events will not be raised while model data is being serialized

            try
            {
                OnWorkbookBeforeSave_SaveTemplateModelData();
            }
            catch (Exception ex)
            {
                // The full exception text is shown, and then the user decides whether the save
                // proceeds without complete model data.
                NotificationBox.ShowError(string.Format("An error occurred while saving the template model data. Details: {0}", ex));

                //give the user the opportunity to cancel saving
                if (NotificationBox.ShowQuestion(
                    @"If you continue with the save operation, there might be some loss of the tagging element " +
                    @"and binding information. Do you want to continue with the save operation anyway?") == NotificationResult.No)
                    cancel = true;
            }

        }

        private void OnWorkbookBeforeSave_SaveTemplateModelData()
        {
            Template.UISettings.ElementsTaskPaneSettings =
                ElementsTaskPaneManager.GetCurrentTaskPaneSettings();
            Template.UISettings.DataSourcesTaskPaneSettings =
                DataSourcesTaskPaneManager.GetCurrentTaskPaneSettings();
            Template.UISettings.QuickBuilderTaskPaneSettings =
                QuickBuilderTaskPaneManager.GetCurrentTaskPaneSettings();
            Template.UISettings.LivePreviewTaskPaneSettings =
                LivePreviewTaskPaneManager.GetCurrentTaskPaneSettings();

            Template.UpdateModifiedProductVersion();

            // Serialization runs before the old parts are deleted. If it throws, the existing
            // model data stays in the workbook, and the exception reaches the catch in
            // OnWorkbookBeforeSave.
            XDocument serializedData = CreateModelDataSerializer().Serialize();

            DeleteTemplateModelDataCustomXmlPart(); //need to remove any pre-existing model data

            ExcelWorkbook.CustomXMLParts.Add(serializedData.ToString()); //Important!!! This should be the last thing done here! This is because of the subscription for events like Microsoft.Office.Core._CustomXMLPart::DocumentBeforeSave, which makes the references to the template instance outdated.
        }

        private IModelDataSerializer CreateModelDataSerializer()
        {
            return ExcelModelData.CreateSerializer(
                Template
                , ModelDataFormat.Compact
                );
        }

        /// <summary>
        /// Deletes the template model data custom XML parts. This will remove all Cyledex.Reporting-related
        /// attributes (tags) from the underlying Excel document.
        /// </summary>
        internal void DeleteTemplateModelDataCustomXmlPart()
        {
            //For compatibility with EDM version 1
            foreach (CustomXMLPart part in
                ExcelWorkbook.CustomXMLParts.SelectByNamespace("http://Cyledex.org/ProjectData.xml"))
                part.Delete();

            //For compatibility with EDM version 2 
            foreach (CustomXMLPart part in
                ExcelWorkbook.CustomXMLParts.SelectByNamespace(XN.md.NS.NamespaceName))
                part.Delete();
        }

        //-----------------Tagging elements

        /// <inheritdoc />
        protected override FieldElement AddFieldElementToCurrentRange()
        {
            if (LicenseCheckAndReportIfCyledexElementUnallowed(ElementType.Field))
                return null;

            return (FieldElement)AddElementToCurrentRange_Common(ElementType.Field);
        }

        /// <inheritdoc />
        protected override ListElement AddListElementToCurrentRange()
        {
            if (LicenseCheckAndReportIfCyledexElementUnallowed(ElementType.List))
                return null;

            return (ListElement)AddElementToCurrentRange_Common(ElementType.List);
        }

        /// <inheritdoc />
        protected override GroupElement AddGroupElementToCurrentRange()
        {
            if (LicenseCheckAndReportIfCyledexElementUnallowed(ElementType.Group))
                return null;

            return (GroupElement)AddElementToCurrentRange_Common(ElementType.Group);
        }

        /// <inheritdoc />
        protected override ImageElement AddImageElementToCurrentRange()
        {
            if (LicenseCheckAndReportIfCyledexElementUnallowed(ElementType.Image))
                return null;

            return (ImageElement)AddElementToCurrentRange_Common(ElementType.Image);
        }

        /// <inheritdoc />
        protected override IfElement AddIfElementToCurrentRange()
        {
            if (LicenseCheckAndReportIfCyledexElementUnallowed(ElementType.If))
                return null;

            return (IfElement)AddElementToCurrentRange_Common(ElementType.If);
        }

        /// <inheritdoc />
        protected override HyperlinkElement AddHyperlinkElementToCurrentRange()
        {
            return null;
        }

        /// <inheritdoc />
        protected override SummaryFieldElement AddSummaryFieldElementToCurrentRange()
        {
            if (LicenseCheckAndReportIfCyledexElementUnallowed(ElementType.SummaryField))
                return null;

            return (SummaryFieldElement)AddElementToCurrentRange_Common(ElementType.SummaryField);
        }

        /// <inheritdoc />
        protected override BarcodeElement AddBarcodeElementToCurrentRange()
        {
            if (LicenseCheckAndReportIfCyledexElementUnallowed(ElementType.Barcode))
                return null;

            return (BarcodeElement)AddElementToCurrentRange_Common(ElementType.Barcode);
        }

        /// <inheritdoc />
        protected override LabelElement AddLabelElementToCurrentRange()
        {
            if (LicenseCheckAndReportIfCyledexElementUnallowed(ElementType.Label))
                return null;

            return (LabelElement)AddElementToCurrentRange_Common(ElementType.Label);
        }

        /// <inheritdoc />
        protected override VarElement AddVarElementToCurrentRange()
        {
            if (LicenseCheckAndReportIfCyledexElementUnallowed(ElementType.Var))
                return null;

            var varElement = (VarElement)AddElementToCurrentRange_Common(ElementType.Var);
            if (varElement == null)
                return null;

            return varElement;
        }

        /// <inheritdoc />
        protected override ContextElement AddContextElementToCurrentRange()
        {
            if (LicenseCheckAndReportIfCyledexElementUnallowed(ElementType.Context))
                return null;

            return (ContextElement)AddElementToCurrentRange_Common(ElementType.Context);
        }

        private Element AddElementToCurrentRange_Common(ElementType elementType)
        {
            if (SelectedExcelObject is not Range targetRange)
                return null;

            if (!AddElementToCurrentRange_ValidateRange(elementType, targetRange))
                return null;

            // This fails when the element type has no valid insertion position for the selected
            // range.
            if (!CanAddElementToCurrentRange(elementType)) return null;

            //Determine the position in element hierarchy
            if (!TaggingElementManager.AddTaggingElement(elementType, targetRange, out Element newTaggingElement))
                return null;

            // Shape-based elements get their new shape selected. The handler is called directly so
            // the pane and ribbon reflect the new selection at once.
            if (TaggingElementShape.IsShapeBasedTaggingElement(newTaggingElement) && TaggingElementManager.TryGetElementShape(newTaggingElement, out Shape elementShape))
            {
                //select the new tagging element
                elementShape.Select(Type.Missing);
                OnWorkbookSelectionChanged();
            }

            // This is subscribed on add and unsubscribed in RemoveElement_Implementation. Keep the
            // two paired so removed elements do not keep raising events here.
            newTaggingElement.PropertyChanged += OnElementPropertyChanged;

            // This is assigned after the possible OnWorkbookSelectionChanged call above, so the
            // new element is the selected one regardless of what that call chose.
            SelectedElement = newTaggingElement;

            NotifyElementTreeChanged();

            return newTaggingElement;
        }

        private bool AddElementToCurrentRange_ValidateRange(ElementType elementType, Range targetRange)
        {
            //check if range does not contain Areas
            if (targetRange.Areas.Count != 1)
            {
                NotificationBox.ShowWarning(@"Cannot add a tagging element because the cell range contains multiple areas.");
                return false;
            }

            return true;
        }

        /// <inheritdoc />
        public override bool CanAddElementToCurrentRange(ElementType elementType)
        {
            // Elements can be inserted only into cell ranges. A selected shape or an empty
            // selection means no insertion is possible.
            if (SelectedExcelObject is not Range targetRange)
                return false;

            return TaggingElementManager.TryGetElementInsertionPositionInElementStructure(elementType, targetRange, out _, out _);
        }

        internal override void RemoveElement(Element element)
        {
            RemoveElement_Implementation(element, false);
        }

        internal override void RemoveElementWithContent(Element element)
        {
            RemoveElement_Implementation(element, true);
        }

        private void RemoveElement_Implementation(Element element, bool removeWithContent)
        {
            element.PropertyChanged -= OnElementPropertyChanged;
            TaggingElementManager.RemoveTaggingElement(element, removeWithContent);
            NotifyElementTreeChanged();
        }

        public override void OnElementAddedViaQuickBuilder(Element addedElement)
        {
            //nothing to do
        }

        protected override void SelectTaggingElementPhysicalElement(Element element)
        {
            TaggingElementManager.SelectTaggingElementPhysicalElement(element);
        }

        internal override string GetContextualDocumentObjectDescription(Element element, IDocumentObject targetDocumentObject)
        {
            // A single cell and a multi-cell range are described differently. A range reporting
            // zero cells falls through to "Unknown".
            return SelectedExcelObject switch
            {
                Shape => "Shape",
                Range range => range.Cells.Count switch
                {
                    1 => "Cell",
                    > 1 => "Cells",
                    _ => "Unknown",
                },
                _ => "Unknown",
            };
        }

        internal override IEnumerable<IDocumentObject> GetApplicableDocumentObjectsForElementVisualFormatOverride(Element element)
        {
            // Only cell ranges offer a visual format override target. Shapes and other selections
            // yield an empty sequence.
            switch (SelectedExcelObject)
            {
                case Shape:
                    yield break;
                case Range:
                    yield return ExcelDocumentObjectPropertyProvider.Instance.GetDocumentObjectByCode(ExcelDocumentObjectCode.CellRange);
                    yield break;
            }
        }

        protected override void SetTaggingElementPhysicalElementDisplayText(Element element, string newText, string newPlaceholderText = "Empty")
        {
            TaggingElementManager.SetTaggingElementPhysicalElementDisplayText(element, newText);
        }

        protected override void UpdateBarcodeDummyShape(BarcodeElement barcodeElement)
        {
            TaggingElementManager.UpdateBarcodeElementShape(barcodeElement);
        }

        /// <summary>
        /// Highlights the tagging element whose shape is currently selected.
        /// The shape (if Microsoft.Office.Interop.Excel.Shape) is highlighted as well as the collabsible group 
        /// elements (if <see cref="MarkerLink"/>) corresponsing to the tagging element. 
        /// </summary>
        public void HighlightTaggingElement()
        {
            TaggingElementManager.HighlightTaggingElement();
        }

        /// <summary>
        /// Generates a spreadsheet draft based on the current template and outputs it in a new Excel document.
        /// </summary>
        public void GenerateSpreadsheet()
        {
            if (ExcelApplicationController.This.IsInCellEditMode())
            {
                NotificationBox.ShowInformation(@"Preview is not available because a cell is being edited. Please exit the cell you are currently editing and then try again.");
                return;
            }

            // The model data custom XML part is refreshed in the workbook before its file is read.
            // If the user cancels after a serialization error, the preview stops.
            bool cancelSave = false;
            OnWorkbookBeforeSave(ref cancelSave);
            if (cancelSave) return;

            //Try to get the physical workook file.
            //If the workbook has no file path, silently save the template to a temp file, use this filename and delegate the removal of this file to OS-level.
            //Will not do the same for the preview "Excel Document", which is produced by the spreadsheet generation.
            if (!ExcelApplicationController.This.TryGetWorkbookFilePath(ExcelWorkbook, out string templateFilePath, out bool wasTempFile, out string message))
            {
                NotificationBox.ShowWarning("Cannot generate a preview. " + message);
                return;
            }

            //Get the output file
            string outputDocumentFilePath = Path.GetTempPath() + string.Format(@"Spreadsheet_{0}.xlsx", Guid.NewGuid());

            //We cannot use the normal file share mode, because Excel itself will have the template file opened and will not allow deletion of that file if the
            //controller is disposed and it deletes the temp file. To achieve file opening share with Excel, we could use FileShare.ReadWrite. If we use FileShare.Delete,
            //we would run into FileAccessException while attempting to open the file. We need FileShare.ReadWrite in order to be able to delete the temp file. 

            using (var fsTemplate = File.Open(templateFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var fsOutput = File.Create(outputDocumentFilePath))
            {
                // Both streams are disposed when this block ends, before the temporary template
                // file is deleted below.
                var spreadsheetGenerator = CreateSpreadsheetGenerator();
                GenerateSpreadsheet_Core(spreadsheetGenerator, fsTemplate, fsOutput);
            }

            // Only a template file that was created just for this preview is deleted. The user's
            // own workbook file is left alone.
            if (wasTempFile)
                File.Delete(templateFilePath);

            //Generate preview
            try
            {
                //we need to launch the synchronous version
                Application.Workbooks.Open(outputDocumentFilePath, Type.Missing, Type.Missing
                    , Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing
                    , Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing
                    , Type.Missing, Type.Missing);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(@"Could not open the preview Excel file. Details: {0}", ex));
            }
        }

        private ReportGenerationResult GenerateSpreadsheet_Core(SpreadsheetGenerator spreadsheetGenerator, Stream templateStream, Stream outputDocumentStream)
        {
            //Set the preview culture to the current culture and revert it back to the original one at the end.
            //They culture will most probably be different in case running on a specific machine for a different user different from the current one,
            //OR by using localhost (running server and client on the same machine)!
            CultureInfo preCultureInfo = null, preUiCultureInfo = null;
            // The thread culture is switched only when a preview culture is set. The previous
            // values are kept so they can be restored.
            if (PreviewCulture != null)
            {
                preCultureInfo = CultureInfo.CurrentCulture;
                System.Threading.Thread.CurrentThread.CurrentCulture = PreviewCulture;
                preUiCultureInfo = CultureInfo.CurrentUICulture;
                System.Threading.Thread.CurrentThread.CurrentUICulture = PreviewCulture;
            }

            try
            {
                var reportGenResult = spreadsheetGenerator.GenerateSpreadsheet(templateStream, outputDocumentStream);
                return new ReportGenerationResult(reportGenResult.Diagnostics);
            }
            finally
            {
                // Each culture is restored only if it was captured, so the thread culture is
                // untouched when no preview culture was applied.
                if (preCultureInfo != null)
                    System.Threading.Thread.CurrentThread.CurrentCulture = preCultureInfo;
                if (preUiCultureInfo != null)
                    System.Threading.Thread.CurrentThread.CurrentUICulture = preUiCultureInfo;
            }
        }

        private SpreadsheetGenerator CreateSpreadsheetGenerator()
        {
            var spreadsheetGen = new SpreadsheetGenerator();
            spreadsheetGen.LabelResolve += OnSpreadsheetGeneratorLabelResolve;

            foreach (var ds in Template.DataSources)
            {
                // Data sources without preview data get no value on the generator.
                // IsPreviewAvailable reports whether all of them have it.
                if (Template.PreviewData.TryGetDataSourcePreviewData(ds, out var previewDataObj))
                {
                    // Preview data of any type other than HDM or XML stops generation with an
                    // exception.
                    object value = previewDataObj switch
                    {
                        HdmDataSourceData hdmDataSourceData => GetPreviewDataValue_Hdm(hdmDataSourceData),
                        XmlDataSourceData xmlDataSourceData => GetPreviewDataValue_Xml(xmlDataSourceData),
                        _ => throw new Exception($"Invalid or unsupported object of type {previewDataObj.GetType()}."),
                    };
                    spreadsheetGen.SetDataSourceValue(ds.Name, value);
                }
            }

            return spreadsheetGen;
        }

        private void OnSpreadsheetGeneratorLabelResolve(object sender, Toolkit.Reporting.Execution.LabelResolveEventArgs eventArgs)
        {
            // A missing translation is reported as null rather than leaving whatever value the
            // generator had set.
            if (Template.PreviewData.TryGetLabelTranslation(eventArgs.LabelCode, eventArgs.CultureInfo, out string translation))
                eventArgs.LabelTranslation = translation;
            else
                eventArgs.LabelTranslation = null;
        }

        private Toolkit.Reporting.Data.Hdm.IValue GetPreviewDataValue_Hdm(HdmDataSourceData hdmDataSourceData)
        {
            return hdmDataSourceData.Value;
        }

        private object GetPreviewDataValue_Xml(XmlDataSourceData xmlDataSourceData)
        {
            return xmlDataSourceData.XElement;
        }

        private bool LicenseCheckAndReportIfCyledexElementUnallowed(ElementType elementType)
        {
            return false;
        }
    }
}
