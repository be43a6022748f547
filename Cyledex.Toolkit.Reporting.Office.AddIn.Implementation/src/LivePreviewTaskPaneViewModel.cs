using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Pagination;
using Cyledex.Toolkit.Reporting.Execution;
using Cyledex.Toolkit.Reporting.Model.DataObjects;
using Cyledex.Utilities;
using Element = Cyledex.Toolkit.Reporting.Model.DataObjects.Element;


// ReSharper disable HeuristicUnresolvedReference

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// The view model for the task pane used for previewing the generated document.
    /// </summary>
    internal class LivePreviewTaskPaneViewModel : WindowFormViewModel, IDisposable,
        IRecipient<TaskPaneVisibilityChangedMessage>, IRecipient<PreviewCultureChangedMessage>
    {
        private readonly object _syncLock;
        private Thread _previewExecutionThread;
        private bool _isDocumentContentChanged;
        private bool _endPreviewExecutionLoop;
        private bool _isPreviewGenerationEnabled;
        private DispatcherTimer _signalDelayTimer;
        private bool _isDisposed;


        /// <summary>
        /// Initializes a new instance of the <see cref="LivePreviewTaskPaneViewModel"/> class.
        /// </summary>
        /// <param name="uiServices">A reference to the add-in <see cref="UIServices"/>.</param>
        public LivePreviewTaskPaneViewModel(UIServices uiServices)
            : base(uiServices)
        {
            _syncLock = new object();

            WindowsMessageMonitor.KeyboardEventOccured += OnWindowsMessageMonitorKeyboardEventOccurred;
            WindowsMessageMonitor.MouseEventOccured += OnWindowsMessageMonitorMouseEventOccurred;

            TemplateController.Template.TemplateChanged += OnTemplateTemplateChanged;

            _autoSizeToFitViewer = true;

            _signalDelayTimer = new DispatcherTimer();
            _signalDelayTimer.Interval = TimeSpan.FromMilliseconds(10);
            _signalDelayTimer.Tick += OnSignalDelayTimerTick;

            _previewExecutionThread = new Thread(ExecutePreviewGenerationLoop);
            _previewExecutionThread.IsBackground = true;
            _previewExecutionThread.Name = "LivePreviewThread";
            _previewExecutionThread.Start();
        }

        private DocumentViewerPayload _documentViewerPayload;

        /// <summary>
        /// Gets or sets the paginated document to be displayed in a document viewer.
        /// </summary>
        public DocumentViewerPayload DocumentViewerPayload
        {
            get => _documentViewerPayload;
            private set => SetProperty(ref _documentViewerPayload, value);
        }

        /// <summary>
        /// Gets whether preview generation should be enabled.
        /// </summary>
        private bool IsPreviewGenerationEnabled => _isPreviewGenerationEnabled || _isWindowed;

        private bool _isWindowed;

        /// <summary>
        /// Gets or sets whether the live preview is displayed in a window.
        /// </summary>
        public bool IsWindowed
        {
            get => _isWindowed;
            set => SetProperty(ref _isWindowed, value);
        }

        private bool _autoSizeToFitViewer;

        /// <summary>
        /// Gets or sets whether the preview is auto sized to fit the viewer.
        /// </summary>
        public bool AutoSizeToFitViewer
        {
            get => _autoSizeToFitViewer;
            set => SetProperty(ref _autoSizeToFitViewer, value);
        }

        private bool _showMeasurementGrid;

        /// <summary>
        /// Gets or sets whether the measurement grid is displayed.
        /// </summary>
        public bool ShowMeasurementGrid
        {
            get => _showMeasurementGrid;
            set => SetProperty(ref _showMeasurementGrid, value);
        }

        private bool _isInErroneousState;

        /// <summary>
        /// Gets or sets whether the control is in an error state.
        /// </summary>
        public bool IsInErroneousState
        {
            get => _isInErroneousState;
            private set => SetProperty(ref _isInErroneousState, value);
        }

        private List<ExecutionDiagnosticViewModel> _documentGenerationDiagnostics;
        /// <summary>
        /// Gets the current document's generation diagnostics.
        /// </summary>
        public List<ExecutionDiagnosticViewModel> DocumentGenerationDiagnostics
        {
            get => _documentGenerationDiagnostics;
            private set => SetProperty(ref _documentGenerationDiagnostics, value);
        }

        private bool _hasDocumentGenerationDiagnostics;
        /// <summary>
        /// Gets whether DocumentGenerationDiagnostics is not empty.
        /// </summary>
        public bool HasDocumentGenerationDiagnostics
        {
            get => _hasDocumentGenerationDiagnostics;
            private set => SetProperty(ref _hasDocumentGenerationDiagnostics, value);
        }


        #region Document rendering

        /// <summary>
        /// Runs on the background thread started by the constructor until Dispose sets
        /// _endPreviewExecutionLoop. Each pass waits for a pending change while generation is
        /// enabled, reads the template XML, generates and paginates the report, then marshals the
        /// result, diagnostics and error state to the UI thread.
        /// </summary>
        private void ExecutePreviewGenerationLoop()
        {
            _isDocumentContentChanged = false;
            _endPreviewExecutionLoop = false;

            while (true)
            {
                if (_endPreviewExecutionLoop)
                    break;

                lock (_syncLock)
                {
                    if (!_isDocumentContentChanged || !IsPreviewGenerationEnabled)
                    {
                        // Wait releases the lock until OnSignalRegeneratePreview or Dispose pulses
                        // it. The flags are checked only once, so any pulse, including the one
                        // from Dispose, lets the loop go on to the checks below.
                        Monitor.Wait(_syncLock);
                    }
                }

                if (_endPreviewExecutionLoop)
                    break;

                // The flag is cleared before the XML is read, so an edit that arrives during
                // generation sets it again and causes one more pass instead of being lost.
                _isDocumentContentChanged = false;

                string reportDocumentXml;

                // Reading the template XML can fail while the word processor is busy. The read is
                // retried about once a second, and each retry can be cut short by a pulse, until
                // it succeeds or disposal is requested.
                while (true)
                {
                    try
                    {
                        reportDocumentXml = UIServices.TemplateController.GetDocumentOpenXml();
                    }
                    catch
                    {
                        lock (_syncLock)
                        {
                            Monitor.Wait(_syncLock, 1000);
                        }

                        if (_endPreviewExecutionLoop)
                        {
                            // The variable is assigned here only so that it is definitely
                            // assigned. The check after the loop exits before it is used.
                            reportDocumentXml = null;
                            break;
                        }
                        else
                            continue;
                    }

                    break;
                }

                if (_endPreviewExecutionLoop)
                    break;

                // When preview data is missing, only the error state is set. The previous payload
                // and diagnostics stay visible, and the loop waits for the next change.
                if (!TemplateController.ReportEngineService.ValidateAllPreviewDataAvailable(out var dataSource))
                {
                    UIServices.InvokeMethodOnUiThread(new Action<bool>(SetIsInErroneousState), true);
                    continue;
                }

                ReportGenerationResult reportGenerationResult;

                try
                {
                    var memoryStream = new MemoryStream();
                    var saveOptions = new WordSaveOptions();
                    // Linked files are embedded so that the in-memory document holds everything
                    // needed to load and paginate it without the original file locations.
                    saveOptions.LinkedFilesHandling.AutoEmbedMode = LinkedFileEmbedMode.Embed;
                    reportGenerationResult = TemplateController.ReportEngineService.GenerateDocument(
                        reportDocumentXml, memoryStream, saveOptions);

                    #region Render preview image

                    // The generated bytes are copied into a fresh stream. The stream the engine
                    // wrote to is left at its end position, and loading starts from the beginning
                    // of the copy.
                    var generatedDocument = Document.Load(new MemoryStream(memoryStream.ToArray()));
                    generatedDocument.Paginate(SaveOptions.Word, out var layoutingResult, out var flatFormatProvider, out var paragraphToBulletTextMappings);

                    // Pagination runs on this thread. Only assigning the payload happens on the UI
                    // thread, because it raises property change notifications that bindings
                    // observe.
                    UIServices.InvokeMethodOnUiThread(
                        new Action<Document, LayoutingResult, FlatFormatProvider, Dictionary<Paragraph, string>>(RenderGeneratedXpsDocument),
                        generatedDocument, layoutingResult, flatFormatProvider, paragraphToBulletTextMappings);

                    #endregion
                }
                catch
                {
                    // Any failure clears the diagnostics list and flags the error state. The last
                    // good preview stays on screen.
                    UIServices.InvokeMethodOnUiThread(new Action<List<Diagnostic>>(SetDocumentGenerationDiagnostics), new List<Diagnostic>());
                    UIServices.InvokeMethodOnUiThread(new Action<bool>(SetIsInErroneousState), true);

                    continue;
                }

                UIServices.InvokeMethodOnUiThread(new Action<List<Diagnostic>>(SetDocumentGenerationDiagnostics), reportGenerationResult.Diagnostics.ToList());
                UIServices.InvokeMethodOnUiThread(new Action<bool>(SetIsInErroneousState), false);

                if (_endPreviewExecutionLoop)
                    break;
            }
        }

        /// <summary>
        /// Every mouse, keyboard or template event restarts the 10 ms timer. A burst of events in
        /// one dispatcher cycle therefore produces a single signal.
        /// </summary>
        private void SignalRegeneratePreviewDeferred()
        {
            _signalDelayTimer.Start();
        }

        private void OnSignalRegeneratePreview()
        {
            // The timer is stopped first so that it fires once per burst rather than every 10 ms.
            _signalDelayTimer.Stop();
            lock (_syncLock)
            {
                // While the pane is hidden and not windowed, no change is recorded. Showing the
                // pane again calls Receive, which triggers a fresh signal.
                if (IsPreviewGenerationEnabled)
                {
                    _isDocumentContentChanged = true;
                    Monitor.Pulse(_syncLock);
                }
            }
        }

        private void OnSignalDelayTimerTick(object sender, EventArgs e)
        {
            OnSignalRegeneratePreview();
        }

        private void RenderGeneratedXpsDocument(Document generatedDocument,
            LayoutingResult layoutingResult, FlatFormatProvider flatFormatProvider, Dictionary<Paragraph, string> paragraphToBulletTextMappings)
        {
            DocumentViewerPayload = new DocumentViewerPayload(generatedDocument, layoutingResult,
                flatFormatProvider, paragraphToBulletTextMappings);
        }


        private void SetIsInErroneousState(bool newValue)
        {
            IsInErroneousState = newValue;
        }

        private void SetDocumentGenerationDiagnostics(List<Diagnostic> diagnostics)
        {
            // Diagnostics are grouped on related object and message together, and only the first
            // of each group is kept. Identical messages for the same object appear once.
            DocumentGenerationDiagnostics = diagnostics.GroupBy(
                d => new
                {
                    d.RelatedObject,
                    d.Message
                }).Select(d => new ExecutionDiagnosticViewModel(d.First())).ToList();

            HasDocumentGenerationDiagnostics = DocumentGenerationDiagnostics.Count > 0;
        }

        #endregion


        #region Commands

        private void OnDiagnosticSelected(ExecutionDiagnosticViewModel diagnosticViewModel)
        {
            // A diagnostic with no Element ancestor cannot be navigated to and is ignored.
            if (!diagnosticViewModel.RelatedObject.TryGetAncestorOrSelf<Element>(out var ancestorElement))
                return;

            // The element is looked up again by Id in the registered template elements, so the one
            // selected is the registered instance rather than the object held by the diagnostic.
            if (!TemplateController.Template.TryGetRegisteredElement(ancestorElement.Id, out var element))
            {
                throw new Exception($"Element {ancestorElement.Id} does not exist.");
            }

            if (!element.IsAttachedToTemplate)
                throw new Exception($"Element {element.Id} is not attached to the template.");

            TemplateController.SelectedElement = element;
        }

        private void OnCopyDiagnosticsToClipboard()
        {
            // A null message becomes an empty line, so each diagnostic keeps exactly one line in
            // the copied text.
            var diagnostics = string.Join("\r\n", DocumentGenerationDiagnostics.Select(d => d.Message ?? ""));
            Clipboard.SetText(diagnostics);
        }

        #endregion


        #region Window management: Docking and Undocking

        private void OnOpenInWindow()
        {
            // The windowed copy is its own view model, with its own background thread and event
            // subscriptions. Setting _isWindowed keeps its generation enabled no matter what
            // visibility messages arrive.
            LivePreviewTaskPaneViewModel viewModel = new LivePreviewTaskPaneViewModel(UIServices) {_isWindowed = true};

            WindowHelpers.Show(viewModel, 
                "Cyledex - Live Preview", 
                600, 700, true, WindowStyle.SingleBorderWindow, false);

            // The window gets an immediate first render without waiting for an edit or input
            // event.
            viewModel.OnSignalRegeneratePreview();

            // The docked pane is closed after the window is shown. OnWindowClosed opens it again
            // when the window goes away.
            TemplateController.LivePreviewTaskPaneManager.IsOpen = false;
        }

        private void OnDockAsTaskPane()
        {
            // Closing the window raises OnWindowClosed, which reopens the docked pane. That is the
            // whole of docking.
            WindowAction = WindowAction.Close;
        }

        protected override void OnWindowClosed()
        {
            TemplateController.LivePreviewTaskPaneManager.IsOpen = true;
        }
        #endregion


        #region Event handling

        private void OnWindowsMessageMonitorMouseEventOccurred(object sender, MouseEventOccuredEventArgs e)
        {
            // Events while a modal form is open, or while the pointer is over one of the add-in's
            // own panes, are not document edits and would only cause needless regeneration.
            if (ApplicationUIServices.This.ModalWindowFormViewModels.Any() ||
                UIServices.TemplateController.DataSourcesTaskPaneManager.IsMouseOver ||
                UIServices.TemplateController.ElementsTaskPaneManager.IsMouseOver ||
                UIServices.TemplateController.LivePreviewTaskPaneManager.IsMouseOver)
            {
                return;
            }

            SignalRegeneratePreviewDeferred();
        }

        /// <summary>
        /// Unlike the mouse handler, this handler does not check for open modal forms.
        /// </summary>
        private void OnWindowsMessageMonitorKeyboardEventOccurred(object sender, KeyboardEventOccuredEventArgs e)
        {
            if (UIServices.TemplateController.DataSourcesTaskPaneManager.IsMouseOver ||
                UIServices.TemplateController.ElementsTaskPaneManager.IsMouseOver ||
                UIServices.TemplateController.LivePreviewTaskPaneManager.IsMouseOver)
            {
                return;
            }

            SignalRegeneratePreviewDeferred();
        }

        private void OnTemplateTemplateChanged(object sender, EventArgs e)
        {
            SignalRegeneratePreviewDeferred();
        }

        #endregion


        #region IDisposable Implementation

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed)
                return;

            WindowsMessageMonitor.KeyboardEventOccured -= OnWindowsMessageMonitorKeyboardEventOccurred;
            WindowsMessageMonitor.MouseEventOccured -= OnWindowsMessageMonitorMouseEventOccurred;

            TemplateController.Template.TemplateChanged -= OnTemplateTemplateChanged;

            // The flag is set before the pulse, so the thread sees it right after waking from
            // either wait.
            _endPreviewExecutionLoop = true;

            lock (_syncLock)
                Monitor.Pulse(_syncLock);

            // The thread gets 500 ms to finish its current pass. A generation still running after
            // that is aborted.
            if (!_previewExecutionThread.Join(500))
            {
                _previewExecutionThread.Abort();
            }

            _isDisposed = true;
        }

        #endregion


        #region IRecipient<TaskPaneVisibilityChangedMessage> Implementation

        public void Receive(TaskPaneVisibilityChangedMessage message)
        {
            // Every instance receives this message. Only the one owned by the pane whose
            // visibility changed reacts.
            if (!ReferenceEquals(message.TaskPaneManager.TaskPaneViewModel, this))
                return;

            _isPreviewGenerationEnabled = message.TaskPaneManager.IsOpen;
            if (_isPreviewGenerationEnabled)
                SignalRegeneratePreviewDeferred();
        }

        #endregion


        #region IRecipient<PreviewCultureChangedMessage>

        public void Receive(PreviewCultureChangedMessage message)
        {
            SignalRegeneratePreviewDeferred();
        }

        #endregion


        #region ICommand Properties

        private ICommand _openInWindowCommand;
        /// <summary>
        /// Gets a command that displays the live preview task pane in a window.
        /// </summary>
        public ICommand OpenInWindowCommand => _openInWindowCommand ??
                                               (_openInWindowCommand = new RelayCommand(OnOpenInWindow));


        private ICommand _dockAsTaskPaneCommand;
        /// <summary>
        /// Gets a command that closes the live preview window so that the preview is docked as a task pane again.
        /// </summary>
        public ICommand DockAsTaskPaneCommand => _dockAsTaskPaneCommand ??
                                                  (_dockAsTaskPaneCommand = new RelayCommand(OnDockAsTaskPane));


        private ICommand _diagnosticSelectedCommand;
        /// <summary>
        /// Gets a command that handles selection of an execution diagnostics message.
        /// </summary>
        public ICommand DiagnosticSelectedCommand => _diagnosticSelectedCommand ??
                                                  (_diagnosticSelectedCommand = new RelayCommand<ExecutionDiagnosticViewModel>(o =>
                                                  {
                                                      OnDiagnosticSelected(o);
                                                  }));

        private ICommand _copyDiagnosticsToClipboardCommand;
        /// <summary>
        /// Gets a command that copies the execution diagnostics messages to the clipboard.
        /// </summary>
        public ICommand CopyDiagnosticsToClipboardCommand => _copyDiagnosticsToClipboardCommand ??
                                                          (_copyDiagnosticsToClipboardCommand = new RelayCommand(OnCopyDiagnosticsToClipboard));

        #endregion
    }
}
