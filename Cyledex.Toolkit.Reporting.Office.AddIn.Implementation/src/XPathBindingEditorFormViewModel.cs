/*
 * Drives the XPath binding editor dialog by editing a separate VirtualBinding copy of the binding
 * passed in, and writes the script and source back to the original only when OK runs. Choosing a
 * binding source updates the copy and rebuilds a tree of nodes from that source's XPath result,
 * which the user can expand. Commands insert node paths and function or operator snippets into the
 * script editor through ScriptSyntaxEditorActionRelay. OK and Cancel set DialogResult first and
 * then WindowAction, which closes the window.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.XPath;
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    internal class XPathBindingEditorFormViewModel : WindowFormViewModel
    {
        public SyntaxEditorActionRelay ScriptSyntaxEditorActionRelay { get; } = new SyntaxEditorActionRelay();

        public XPathBindingEditorFormViewModel(VirtualBinding editedBinding, UIServices uiServices) : base(uiServices)
        {
            OriginalEditedBinding = editedBinding;

            // Builds a fresh binding on the same site so that edits made in the dialog leave the
            // original untouched until OK.
            EditedBinding = new VirtualBinding(OriginalEditedBinding.Site);

            // Note: OriginalEditedBinding.Source may be null if between choosing "Add binding contextually" and now, a new DataContextBindingSource of
            // the site has been removed from the template. If we subsequently update the EditedBinding.Source to this non-existing BS (i.e. this.SelectedBindingSource) down the code,
            // it will be added back to the list of BindingSource in the template,
            // and we'd end up with a regular Binding instead of VirtualBinding as the end result.
            if (!EditedBinding.Site.IsBindingSourceFixed)
            {
                EditedBinding.Source = OriginalEditedBinding.Source;
            }

            EditedBinding.Script = OriginalEditedBinding.Script;
            SyntaxEditorText = EditedBinding.Script;

            var applicableBindingSources = editedBinding.Site.GetApplicableBindingSources();
            BindingSourceViewModels = BindingSourceViewModel.CreateCollection(OriginalEditedBinding.Site,
                applicableBindingSources);

            // Picks a default source in three steps: the first DataContextBindingSource among the
            // applicable sources, then the source of the view model marked primary, then the first
            // applicable source. First throws if the site has no applicable sources at all.
            if (EditedBinding.Source == null && !IsBindingSourceFixed)
            {
                var bindingSource = applicableBindingSources.OfType<DataContextBindingSource>().FirstOrDefault() ??
                    BindingSourceViewModels.FirstOrDefault(bsvm => bsvm.IsPrimary)?.BindingSource ??
                    applicableBindingSources.First();
                EditedBinding.Source = bindingSource;
            }

            // Setting this triggers OnBindingSourceChanged through OnPropertyChanged, which builds
            // the node tree. SetProperty raises nothing when the value is unchanged, so a null
            // source here leaves the tree null.
            SelectedBindingSource = EditedBinding.Source;
        }

        public VirtualBinding OriginalEditedBinding { get; }

        public VirtualBinding EditedBinding { get; }

        public bool IsBindingSourceFixed => EditedBinding.Site.IsBindingSourceFixed;

        public ObservableCollection<BindingSourceViewModel> BindingSourceViewModels { get; }

        #region ViewModel properties

        private IBindingSource _selectedBindingSource;

        public IBindingSource SelectedBindingSource
        {
            get => _selectedBindingSource;
            set => SetProperty(ref _selectedBindingSource, value);
        }

        private string _syntaxEditorText;

        public string SyntaxEditorText
        {
            get => _syntaxEditorText;
            set => SetProperty(ref _syntaxEditorText, value);
        }

        private ObservableCollection<DxsObjectViewModel> _bindingSourceDxsNodeViewModels;

        public ObservableCollection<DxsObjectViewModel> BindingSourceDxsNodeViewModels
        {
            get => _bindingSourceDxsNodeViewModels;
            private set => SetProperty(ref _bindingSourceDxsNodeViewModels, value);
        }

        #endregion ViewModel properties

        #region ViewModel Property Change Event Handlers

        /// <summary>
        /// The tree is rebuilt before base raises PropertyChanged, so listeners for
        /// SelectedBindingSource already see the new BindingSourceDxsNodeViewModels.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectedBindingSource))
            {
                OnBindingSourceChanged();
            }

            base.OnPropertyChanged(e);
        }

        private void OnBindingSourceChanged()
        {
            // On a fixed site the selection does not replace the source, and the tree is still
            // built from the source the binding already has.
            if (!EditedBinding.Site.IsBindingSourceFixed)
            {
                EditedBinding.Source = SelectedBindingSource;
            }

            if (EditedBinding.Source != null)
            {
                var result = EditedBinding.GetBindingSourceResult().AsXPath();

                BindingSourceDxsNodeViewModels =
                    DxsObjectViewModel.CreateCollectionFromResult(TemplateController, result, false, UserExperienceMode.Developer);
                // Expands every top-level node so the first level of the source's structure shows
                // without extra clicks.
                foreach (var node in BindingSourceDxsNodeViewModels)
                {
                    node.IsExpanded = true;
                }
            }
            else
            {
                BindingSourceDxsNodeViewModels = null;
            }
        }

        #endregion ViewModel Property Change Event Handlers

        #region Commands

        private ICommand _syntaxEditorUserInterfaceUpdateCommand;

        public ICommand SyntaxEditorUserInterfaceUpdateCommand =>
            _syntaxEditorUserInterfaceUpdateCommand ??= new RelayCommand(OnSyntaxEditorUserInterfaceUpdate);

        /// <summary>
        /// Copies the editor text into the edited binding so that EditedBinding.Script follows what
        /// the user has typed.
        /// </summary>
        private void OnSyntaxEditorUserInterfaceUpdate()
        {
            EditedBinding.Script = SyntaxEditorText;
        }

        private ICommand _insertXmlNodeCommand;

        public ICommand InsertXmlNodeCommand =>
            _insertXmlNodeCommand ??= new RelayCommand<DxsObjectViewModel>(OnInsertXmlNode);

        private void OnInsertXmlNode(DxsObjectViewModel selectedItem)
        {
            ScriptSyntaxEditorActionRelay.InsertTextAtCurrentPosition(selectedItem.GetSchemaPath());
            ScriptSyntaxEditorActionRelay.Focus();
        }

        private ICommand _insertFunctionOrOperatorCommand;

        public ICommand InsertFunctionOrOperatorCommand =>
            _insertFunctionOrOperatorCommand ??= new RelayCommand<object>(OnInsertFunctionOrOperator);

        private void OnInsertFunctionOrOperator(object item)
        {
            if (!(item is XPathHelpItem xPathHelpItem))
            {
                return;
            }

            ScriptSyntaxEditorActionRelay.InsertTextAtCurrentPosition(xPathHelpItem.Snippet);
            // Moves the cursor back by the item's Parameters count from the end of the inserted
            // snippet. For example, with Parameters = 2 it moves two positions left, and with 0 it
            // stays at the end.
            ScriptSyntaxEditorActionRelay.MoveCursorPosition(-xPathHelpItem.Parameters);
            ScriptSyntaxEditorActionRelay.Focus();
        }

        private ICommand _okCommand;

        public ICommand OkCommand => _okCommand ??= new RelayCommand(OnOk);

        private void OnOk()
        {
            // Copies the editor text again so that edits made after the last interface update are
            // not lost.
            EditedBinding.Script = SyntaxEditorText;

            if (!IsBindingSourceFixed)
            {
                OriginalEditedBinding.Source = EditedBinding.Source;
            }

            OriginalEditedBinding.Script = EditedBinding.Script;

            // DialogResult is set before WindowAction, so it already holds OK when the close
            // action is broadcast.
            DialogResult = DialogResult.OK;
            WindowAction = WindowAction.Close;
        }

        private ICommand _cancelCommand;

        public ICommand CancelCommand => _cancelCommand ??= new RelayCommand(OnCancel);

        private void OnCancel()
        {
            // Leaves OriginalEditedBinding as it was, which discards every change made in the
            // dialog.
            DialogResult = DialogResult.Cancel;
            WindowAction = WindowAction.Close;
        }

        private ICommand _helpCommand;

        public ICommand HelpCommand => _helpCommand ??= new RelayCommand(OnHelp);

        private void OnHelp()
        {
            // Passes a web address to Process.Start to open the XPath help page.
            Process.Start("https://help.example/how-to-manuals/template-design/ax-template-designer/xpath-expressions/");
        }

        #endregion Commands
    }
}
