/*
 * Keeps one template controller per open Excel workbook and routes Excel application events to it.
 * The constructor subscribes to the workbook-open, activate, deactivate, before-save and
 * sheet-before-delete events. When a workbook that carries the template model custom XML part
 * opens, its template is read from the workbook's file and a controller is created, registered in
 * the workbook dictionary and started. For unsaved or web-hosted workbooks the file is a saved
 * temporary copy. Save and sheet-delete events go to the registered controller, and converting a
 * template to an ordinary workbook removes its tagging elements, its custom XML part and its
 * registration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;

using Cyledex.Toolkit.Licensing.Toolkit;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Cyledex.Toolkit.Reporting.Excel.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn;
using Cyledex.Toolkit.Reporting.Office.Model;

namespace Cyledex.Toolkit.Reporting.Excel.AddIn
{
    using Office = Microsoft.Office.Core;
    using Excel = Microsoft.Office.Interop.Excel;
    using Vsto = Microsoft.Office.Tools.Excel;

    /// <summary>
    /// Provides global functionality for the Excel Toolkit Reporting VSTO add-in. For example, obtain references to the <see cref="ExcelTemplateController"/> instance managing a particular Excel Template document opened in a Microsoft Excel window.
    /// </summary>
    [LicenseProvider(typeof(CyledexToolkitLicenseProvider))]
    public sealed class ExcelApplicationController : OfficeApplicationController
    {
        /// <summary>
        /// Entries are added when a template is created from a spreadsheet or loaded on open, and
        /// removed only by RemoveExcelTemplateController. Dictionary.Add throws on a duplicate key,
        /// so a workbook can have at most one controller.
        /// </summary>
        private Dictionary<Excel.Workbook, ExcelTemplateController> _workbookToTemplateControllerMappings = new Dictionary<Excel.Workbook, ExcelTemplateController>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelApplicationController"/> class.
        /// </summary>
        /// <param name="application">The Excel application.</param>
        /// <param name="applicationFactory">Represents the <see cref="Vsto.ApplicationFactory"/> having access to Excel VSTO wrapper objects.</param>
        /// <param name="customTaskPanes">The task panes collection.</param>
        /// <param name="refreshRibbonCallback">Callback method that can be used to invalidate the visual appearance of the aded-in ribbon.</param>
        public ExcelApplicationController(Excel.Application application, Vsto.ApplicationFactory applicationFactory, Microsoft.Office.Tools.CustomTaskPaneCollection customTaskPanes, Action refreshRibbonCallback) : base(customTaskPanes, refreshRibbonCallback)
        {
            Application = application;
            ApplicationFactory = applicationFactory;
            // Opening a workbook triggers template detection, activation changes only refresh the
            // ribbon, and save and sheet deletion are forwarded to the workbook's controller.
            Application.WorkbookOpen += Application_WorkbookOpen;
            Application.WorkbookActivate += Application_WorkbookActivate;
            Application.WorkbookDeactivate += Application_WorkbookDeactivate;
            Application.WorkbookBeforeSave += Application_WorkbookBeforeSave;
            Application.SheetBeforeDelete += Application_SheetBeforeDelete;
        }

        /// <summary>
        /// Gets a singleton <see cref="ExcelApplicationController"/> instance.
        /// </summary>
        /// <value>
        /// The <see cref="ExcelApplicationController"/> instance.
        /// </value>
        public static new ExcelApplicationController This => (ExcelApplicationController)OfficeApplicationController.This;

        /// <summary>
        /// Gets the add-in for an Excel template.
        /// </summary>
        /// <value>
        /// The value <see cref="AddInType.Excel"/>.
        /// </value>
        public override AddInType AddInType => AddInType.Excel;

        /// <summary>
        /// Gets an <see cref="Excel.Application"/> instance for the Excel object model.
        /// </summary>
        /// <value>
        /// An <see cref="Excel.Application"/> instance.
        /// </value>
        public Excel.Application Application { get; }

        /// <summary>
        /// Gets an <see cref="Vsto.ApplicationFactory"/> instance having access to Excel VSTO wrapper objects.
        /// </summary>
        public Vsto.ApplicationFactory ApplicationFactory { get; }

        /// <summary>
        /// This is a live view of the dictionary values rather than a copy, so adding or removing a
        /// controller while it is being enumerated throws.
        /// </summary>
        internal IEnumerable<ExcelTemplateController> TemplateDocuments => _workbookToTemplateControllerMappings.Values;

        /// <summary>
        /// Gets the current <see cref="ExcelTemplateController"/> instance.
        /// </summary>
        /// <value>
        /// The <see cref="ExcelTemplateController"/> instance.
        /// </value>
        public new ExcelTemplateController? ActiveTemplateController => (ExcelTemplateController?)GetActiveTemplateController();

        /// <summary>
        /// Gets an <see cref="Excel.Workbook"/> instance representing the active Excel window at the time of the last notification from the Excel application.
        /// </summary>
        /// <value>
        /// An <see cref="Excel.Workbook"/> instance for the Excel object model.
        /// </value>
        public Excel.Workbook? ActiveWorkbook => Application.ActiveWorkbook;

        /// <summary>
        /// Gets the window handle that uniquely identifies the workbook window.
        /// </summary>
        /// <value>
        /// The window handle that identifies the window.
        /// </value>
        public override IntPtr ActiveDocumentWindowHwnd => new IntPtr(Application.ActiveWindow.Hwnd);

        /// <summary>
        /// Gets the active <see cref="MeasurementUnit"/>.
        /// </summary>
        /// <value>
        /// The value <see cref="MeasurementUnit.Points"/>.
        /// </value>
        public override MeasurementUnit MeasurementUnit => MeasurementUnit.Points;

        /// <inheritdoc/>
        protected override void CreateUIArtifactProvider() => new ExcelUIArtifactProvider();

        /// <inheritdoc/>
        protected override OfficeTemplateController? GetActiveTemplateController()
        {
            // Any COM failure while reading the workbook collection or the active workbook yields
            // null instead of propagating, so callers see it as "no active template".
            try
            {
                // With no workbooks open there is nothing to look up.
                if (Application.Workbooks.Count == 0)
                {
                    return null;
                }

                if (Application.ActiveWorkbook == null)
                {
                    return null;
                }

                // A workbook that is open but not registered, that is an ordinary workbook, gives
                // null.
                return _workbookToTemplateControllerMappings.TryGetValue(Application.ActiveWorkbook, out ExcelTemplateController? controller) ? controller : null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Loads an Excel workbook using the supplied ".ddsp" data source package.
        /// </summary>
        /// <param name="workbookEXCEL">The Excel Workbook to load.</param>
        public ExcelTemplateController? CreateTemplateFromSpreadsheet(Excel.Workbook workbookEXCEL)
        {
            // If the user cancels the file dialog, null is returned and nothing is registered.
            if (!OfficeTemplateController.BrowseForDdspFile(out string ddspPath)) return null;

            DataSourcePackage dataSourcePackage;
            try
            {
                dataSourcePackage = DataSourcePackage.Load(ddspPath);
            }
            catch (Exception ex)
            {
                // A package that fails to load is reported to the user, and the workbook stays an
                // ordinary workbook.
                NotificationBox.ShowError(ex.Message);
                return null;
            }

            // The template model is built from a saved copy of the workbook rather than the live
            // object; the temporary file is deleted after the stream is closed.
            string tempPath = Path.GetTempFileName();
            workbookEXCEL.SaveCopyAs(tempPath);
            ExcelTemplate template;
            using (FileStream stream = File.OpenRead(tempPath))
            {
                template = ExcelTemplate.New(stream, dataSourcePackage);
            }
            File.Delete(tempPath);

            // The new controller wraps the VSTO host object for the workbook, is registered under
            // the interop workbook and then started, and both task panes are opened.
            var excelTemplateController = new ExcelTemplateController(ApplicationFactory.GetVstoObject(workbookEXCEL), template);
            _workbookToTemplateControllerMappings.Add(workbookEXCEL, excelTemplateController);
            excelTemplateController.Run();
            excelTemplateController.ElementsTaskPaneManager.IsOpen = true;
            excelTemplateController.DataSourcesTaskPaneManager.IsOpen = true;

            return excelTemplateController;
        }

        /// <summary>
        /// Returns the already registered controller when there is one, so a workbook is never
        /// added twice. Otherwise it loads the template from the workbook's file; on failure it
        /// shows the message and returns false with a null controller.
        /// </summary>
        private bool TryAddExistingTemplateController(Excel.Workbook workbook, [NotNullWhen(true)] out ExcelTemplateController? templateWorkbook)
        {
            if (_workbookToTemplateControllerMappings.TryGetValue(workbook, out templateWorkbook))
            {
                return true;
            }

            if (!TryLoadExcelTemplateForExistingWorkbook(workbook, out ExcelTemplate? excelTemplate, out string? message))
            {
                NotificationBox.ShowError(message);
                templateWorkbook = null;
                return false;
            }

            Vsto.Workbook workbookVsto = ApplicationFactory.GetVstoObject(workbook);
            templateWorkbook = new ExcelTemplateController(workbookVsto, excelTemplate);
            _workbookToTemplateControllerMappings.Add(workbook, templateWorkbook);
            templateWorkbook.Run();
            // The ribbon is refreshed after registration so that it reflects the newly loaded
            // template.
            RefreshRibbon();
            return true;
        }

        private bool TryLoadExcelTemplateForExistingWorkbook(Excel.Workbook workbook,
            [NotNullWhen(true)] out ExcelTemplate? excelTemplate, [NotNullWhen(false)] out string? message)
        {
            if (!TryGetWorkbookFilePath(workbook, out string? filePath, out bool isTemporaryFile,
                    out message))
            {
                excelTemplate = null;
                message = $"File path '{workbook.Path}' has invalid format.";
                return false;
            }

            // Sharing ReadWrite lets the file be opened for reading even while another handle on
            // it is open for writing.
            using (FileStream stream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                if (!ExcelTemplate.TryLoad(stream, out excelTemplate, out var diagnostics))
                {
                    // Uses the first diagnostic's message, or a generic text when the load
                    // produced no diagnostics.
                    message = diagnostics.FirstOrDefault()?.Message ?? "The template was not loaded successfully.";
                    return false;
                }
            }

            // Only copies flagged as temporary are deleted here; a local file path is left
            // untouched.
            if (isTemporaryFile)
            {
                File.Delete(filePath);
            }

            message = null;
            return true;
        }

        /// <summary>
        /// Overload for interop workbooks: it wraps the workbook in its VSTO object and delegates.
        /// </summary>
        internal bool TryGetWorkbookFilePath(Excel.Workbook workbook,
            [NotNullWhen(true)] out string? filePath, out bool isTemporaryFile,
            [NotNullWhen(false)] out string? message)
        {
            Vsto.Workbook workbookVsto = ApplicationFactory.GetVstoObject(workbook);
            return TryGetWorkbookFilePath(workbookVsto, out filePath, out isTemporaryFile, out message);
        }

        internal bool TryGetWorkbookFilePath(Vsto.Workbook workbook,
            [NotNullWhen(true)] out string? filePath, out bool isTemporaryFile,
            [NotNullWhen(false)] out string? message)
        {
            // A workbook that has never been saved has an empty Path, so a copy is saved to a
            // temporary file to have something to read.
            if (string.IsNullOrEmpty(workbook.Path))
            {
                filePath = Path.GetTempFileName();
                workbook.SaveCopyAs(filePath);
                isTemporaryFile = false;
                message = null;
                return true;
            }

            // Parsing with RelativeOrAbsolute turns a local folder such as "C:\Reports" into an
            // absolute URI with the scheme "file", and a web location into http or https.
            if (!Uri.TryCreate(workbook.Path, UriKind.RelativeOrAbsolute, out var uri))
            {
                filePath = null;
                isTemporaryFile = false;
                message = $"File path '{workbook.Path}' has invalid format.";
                return false;
            }

            message = null;
            // The scheme is lower-cased so that the comparison ignores case.
            switch (uri.Scheme.ToLower())
            {
                case "file":
                    // For example, Path "C:\Reports" and Name "Sales.xlsx" give
                    // "C:\Reports\Sales.xlsx".
                    filePath = Path.Combine(workbook.Path, workbook.Name);
                    isTemporaryFile = false;
                    return true;
                case "http":
                case "https":
                    // A web location cannot be opened with the File API, so a local copy is saved
                    // and flagged as temporary so that the caller deletes it after reading.
                    filePath = Path.GetTempFileName();
                    workbook.SaveCopyAs(filePath);
                    isTemporaryFile = true;
                    return true;
                // Any other scheme is rejected with a message naming the path.
                default:
                    filePath = null;
                    isTemporaryFile = false;
                    message = $"Invalid or unsupported file path '{workbook.Path}'.";
                    return false;
            }
        }

        /// <summary>
        /// Reports whether Excel is in cell edit mode. Writing Application.Interactive fails while
        /// a cell is being edited, so an exception is taken to mean edit mode. Otherwise the value
        /// is written back unchanged and false is returned.
        /// </summary>
        internal bool IsInCellEditMode()
        {
            try
            {
                bool temp = Application.Interactive;
                Application.Interactive = true;
                Application.Interactive = temp;
                return false;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// This method should not be called by user
        /// </summary>
        public void ConvertToOrdinaryWorkbook(Excel.Workbook doc)
        {
            // Without an active template there is nothing to convert, so an error is shown and
            // nothing changes.
            if (ActiveTemplateController == null)
            {
                NotificationBox.ShowError("ConvertToOrdinaryWorkbook: ActiveTemplateController is null.");
                return;
            }

            // Confirmation is only asked for when the template has tagging elements; an empty
            // template is converted without asking.
            int numTaggingElements = ActiveTemplateController.Template.GetElements().Count();
            if (numTaggingElements > 0)
            {
                if (NotificationBox.ShowQuestion(
                        $"You are about to convert this template into an ordinary workbook. This template contains {numTaggingElements} tagging elements" +
                        " which will all be deleted. Do you want to proceed?") != NotificationResult.Yes)
                {
                    // If the user declines, no elements are removed and the controller stays
                    // registered.
                    RefreshRibbon();
                    return;
                }

                // ToArray takes a snapshot, so removing elements does not alter the sequence being
                // iterated.
                foreach (var taggingElement in ActiveTemplateController.Template.GetElements().ToArray())
                    ActiveTemplateController.TaggingElementManager.RemoveTaggingElement(taggingElement, false);
            }

            // After its elements are gone, the active workbook's controller is unregistered.
            RemoveExcelTemplateController(Application.ActiveWorkbook);
            RefreshRibbon();
        }

        private void RemoveExcelTemplateController(Excel.Workbook workbook)
        {
            // The indexer throws KeyNotFoundException for an unregistered workbook, so only
            // registered workbooks may be passed. The custom XML part is deleted before disposal,
            // and without it the workbook is no longer detected as a template when it is opened
            // again.
            ExcelTemplateController excelTemplateController = _workbookToTemplateControllerMappings[workbook];
            excelTemplateController.DeleteTemplateModelDataCustomXmlPart();
            excelTemplateController.Dispose();
            _workbookToTemplateControllerMappings.Remove(workbook);
        }

        private void Application_WorkbookOpen(Excel.Workbook workbook)
        {
            try
            {
                // Only workbooks that carry the template model custom XML part are loaded as
                // templates; all others remain ordinary workbooks.
                if (TryGetTemplateDocumentModelDataCustomXmlPart(workbook.CustomXMLParts, out _))
                {
                    TryAddExistingTemplateController(workbook, out _);
                }
            }
            catch (Exception ex)
            {
                // The exception is caught here because this runs as an Excel event handler; the
                // error is shown to the user instead of propagating into Excel.
                NotificationBox.ShowSystemError(ex, "An unknown error has occurred during template loading.");
            }
        }

        private void Application_WorkbookActivate(Excel.Workbook Wb)
        {
            RefreshRibbon();
        }

        private void Application_WorkbookDeactivate(Excel.Workbook Wb)
        {
            RefreshRibbon();
        }

        private void Application_WorkbookBeforeSave(Excel.Workbook workbook, bool saveAsUI, ref bool cancel)
        {
            // Workbooks without a controller are saved normally. cancel is passed by reference, so
            // whatever the controller writes to it decides whether Excel continues the save.
            if (_workbookToTemplateControllerMappings.TryGetValue(workbook, out ExcelTemplateController? controller))
            {
                controller.OnWorkbookBeforeSave(ref cancel);
            }
        }

        private void Application_SheetBeforeDelete(object sheet)
        {
            // Sheets that are not worksheets, such as chart sheets, are ignored.
            if (!(sheet is Excel.Worksheet worksheet)) return;
            // A worksheet's Parent is its workbook, which is the key used to find the controller.
            var parentWorkbook = (Excel.Workbook)worksheet.Parent;
            if (_workbookToTemplateControllerMappings.TryGetValue(parentWorkbook, out var controller))
            {
                controller.OnWorksheetBeforeDelete(worksheet);
            }
        }
    }
}
