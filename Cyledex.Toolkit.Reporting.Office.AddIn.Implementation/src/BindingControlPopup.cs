/*
 * Runs the popup for editing one binding: a list of binding sources, a schema tree for the chosen
 * source and a script editor. All three work on a virtual copy of the binding, which is handed
 * back to the owning BindingControl only through OnOk. Once the template is applied, OnInitialized
 * fills the source list, picks a default source for a new binding, builds the editor and the tree,
 * chooses Path or Script mode from the current script and selects the matching tree node. In Path
 * mode, selecting a tree node writes its script into the copy; in Script mode, a 100 ms debounce
 * timer copies the editor text into it. XPath and Power Fx each have their own tree view models,
 * mode detection and path selection, chosen by the control's scripting language.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.PowerFx;
using Cyledex.Toolkit.Reporting.Model.PowerFx.CodeAnalysis;
using Cyledex.Toolkit.Reporting.Model.XPath;
using Cyledex.Toolkit.Reporting.Model.XPath.CyledexXmlSchema;
using Cyledex.Toolkit.Reporting.Office.AddIn.SyntaxEditor.PowerFx;
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;
using Alternet.Editor.Wpf;
using Alternet.Syntax;
using Microsoft.PowerFx;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    using Model = Cyledex.Toolkit.Reporting.Model;
    /// <summary>
    /// The content of a popup, which allows the editing of a binding against the corresponding schema.
    /// </summary>
    [TemplatePart(Name = PART_BindingSourceListBox)]
    [TemplatePart(Name = PART_SchemaTreeView)]
    [TemplatePart(Name = PART_SchemaSearchTextBox)]
    [TemplatePart(Name = PART_ScriptTextBox)]
    internal class BindingControlPopup : Control
    {
        // Constants that represent template parts:
        private const string PART_BindingSourceListBox = "PART_BindingSourceListBox";
        private const string PART_SchemaTreeView = "PART_SchemaTreeView";
        private const string PART_SchemaSearchTextBox = "PART_SchemaSearchTextBox";
        private const string PART_ScriptTextBox = "PART_ScriptTextBox";

        // Constants
        private const string SIMPLE_XML_PATH_PATERN = @"^[@]?[a-zA-Z-_][:a-zA-Z-_0-9]+$";
        /// <summary>
        /// Bit masks tested against the editor's source state in ScriptTextBox_SourceStateChanged.
        /// A state change with either bit set restarts the debounce timer.
        /// </summary>
        private const int SourceStateFlag = 524288;
        private const int BufferStateFlag = 4096;

        // Fields
        private static readonly Regex _simpleXmlPathRegex = new Regex(SIMPLE_XML_PATH_PATERN, RegexOptions.Compiled);
        /// <summary>
        /// Root view models of the XPath schema tree. They are filled only by
        /// RefreshSchemaTreeView, and stay null until a source is set, so
        /// SelectPathInTreeView_XPath returns early before then.
        /// </summary>
        private IEnumerable<DxsObjectViewModel> _bindingSourceDxsNodeViewModels;
        /// <summary>
        /// Root of the Power Fx schema tree, set by RefreshSchemaTreeView. Mode detection and path
        /// selection read its Type as the record type; while it is null, detection gets a null
        /// record type and selection returns early.
        /// </summary>
        private PowerFxTypeViewModel _bindingSourcePowerFxTypeViewModel;
        /// <summary>
        /// Debounces editor changes so that the edited script is updated once typing pauses, not on
        /// every state change.
        /// </summary>
        private DispatcherTimer _statusUpdateTimer;

        // Template parts
        private ListBox _bindingSourceListBox;
        private TreeView _schemaTreeView;
        private TextBox _schemaSearchTextBox;
        private TextEditor _scriptTextBox;

        #region Constructors

        /// <summary>
        /// Overrides the default style key so that the theme style for this type, which must supply
        /// the four named template parts, is applied.
        /// </summary>
        static BindingControlPopup()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BindingControlPopup),
                new FrameworkPropertyMetadata(typeof(BindingControlPopup)));
        }

        /// <summary>
        /// Fails at once when the control has no binding site, because every later step reads the
        /// site. The edited binding is a virtual binding created by the site, so edits stay off the
        /// real binding until CommitEditedBinding. The timer is only configured here; source-state
        /// changes start it.
        /// </summary>
        public BindingControlPopup(BindingControl bindingControl)
        {
            BindingControl = bindingControl;
            BindingSite = BindingControl.BindingSite ?? throw new Exception($"{nameof(BindingSite)} is null");
            EditedBinding = BindingSite.CreateVirtualBinding();

            // Copied into a dependency property so the template can bind to it. OnInitialized and
            // OnBindingSourceChanged read it to decide whether the edited binding's source may be
            // replaced.
            IsBindingSourceFixed = BindingSite.IsBindingSourceFixed;

            _statusUpdateTimer = new DispatcherTimer();
            _statusUpdateTimer.Interval = TimeSpan.FromMilliseconds(100);
            _statusUpdateTimer.Tick += StatusUpdateTimer_Tick;
        }

        #endregion

        #region Template Parts

        /// <summary>
        /// Access the template parts through these getters. They throw
        /// TemplatePartNotLoadedException when used before OnApplyTemplate has stored the part,
        /// whereas code that must tolerate that case, such as RefreshSchemaTreeView, checks the
        /// backing field instead.
        /// </summary>
        private ListBox BindingSourceListBox =>
            _bindingSourceListBox ??
            throw new TemplatePartNotLoadedException(PART_BindingSourceListBox);

        private TreeView SchemaTreeView =>
            _schemaTreeView ?? 
            throw new TemplatePartNotLoadedException(PART_SchemaTreeView);

        private TextBox SchemaSearchTextBox =>
            _schemaSearchTextBox ??
            throw new TemplatePartNotLoadedException(PART_SchemaSearchTextBox);
        private TextEditor ScriptTextBox =>
            _scriptTextBox ??
            throw new TemplatePartNotLoadedException(PART_ScriptTextBox);

        #endregion

        #region Properties

        public BindingControl BindingControl { get; }

        private BindingSite BindingSite { get; }

        private Binding Binding => BindingControl.Binding;

        public VirtualBinding EditedBinding { get; }

        /// <summary>
        /// Compares only the scripts, not the sources, using AreScriptsEqual, so a missing original
        /// binding counts like an empty script. Example: an edited script of "" with no original
        /// binding is reported as unchanged.
        /// </summary>
        public bool IsEditedBindingChanged => !AreScriptsEqual(EditedBinding.Script, Binding?.Script);

        public ScriptingLanguage ScriptingLanguage => BindingControl.ScriptingLanguage;

        private UIServices UIServices => AddInSettings.GetUIServices(this);

        private UserExperienceMode UserExperienceMode => AddInSettings.GetUserExperienceMode(this);

        /// <summary>
        /// Set only by the tree's item-selected handler. In Path mode OnCanOk requires it to be
        /// non-null and selectable.
        /// </summary>
        private IDataSchemaNodeViewModel SelectedDataSchemaNodeViewModel { get; set; }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Identifies the <see cref="IsBindingSourceFixed"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsBindingSourceFixedProperty =
            DependencyProperty.Register(nameof(IsBindingSourceFixed), typeof(bool), typeof(BindingControlPopup));

        public bool IsBindingSourceFixed
        {
            get => (bool)GetValue(IsBindingSourceFixedProperty);
            private set => SetValue(IsBindingSourceFixedProperty, value);
        }

        /// <summary>
        /// Identifies the <see cref="ScriptMode"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ScriptModeProperty =
            DependencyProperty.Register(nameof(ScriptMode), typeof(BindingControlScriptMode), typeof(BindingControlPopup));

        public BindingControlScriptMode ScriptMode
        {
            get => (BindingControlScriptMode)GetValue(ScriptModeProperty);
            set => SetValue(ScriptModeProperty, value);
        }
        #endregion Dependency Properties

        #region Event Listeners

        /// <summary>
        /// Each part is fetched and wired before any logic runs; a missing part throws immediately.
        /// OnInitialized is called last because it fills the list, tree and editor through the
        /// getters above, which need all four parts stored.
        /// </summary>
        public override void OnApplyTemplate()
        {
            _bindingSourceListBox =
                (ListBox)GetTemplateChild(PART_BindingSourceListBox) ??
                throw new TemplatePartNotLoadedException(PART_BindingSourceListBox);

            _bindingSourceListBox.SelectionChanged += BindingSourceListBox_SelectionChanged;

            _schemaTreeView =
                (TreeView)GetTemplateChild(PART_SchemaTreeView) ??
                throw new TemplatePartNotLoadedException(PART_SchemaTreeView);
            
            // AddHandler on the tree catches Selected and MouseDoubleClick as they bubble up from
            // any nested TreeViewItem, so item containers need no handlers of their own.
            _schemaTreeView.AddHandler(TreeViewItem.SelectedEvent, new RoutedEventHandler(SchemaTreeView_TreeViewItemSelected));
            _schemaTreeView.AddHandler(MouseDoubleClickEvent, new MouseButtonEventHandler(SchemaTreeView_MouseDoubleClick));

            _schemaSearchTextBox =
                (TextBox)GetTemplateChild(PART_SchemaSearchTextBox) ??
                throw new TemplatePartNotLoadedException(PART_SchemaSearchTextBox);

            _schemaSearchTextBox.IsVisibleChanged += SchemaSearchTextBox_IsVisibleChanged;

            _scriptTextBox =
                (TextEditor)GetTemplateChild(PART_ScriptTextBox) ??
                throw new TemplatePartNotLoadedException(PART_ScriptTextBox);

            // The editor's visibility hook loads the script when Script mode shows it, and the
            // source-state hook feeds the debounce timer.
            _scriptTextBox.BorderThickness = new Thickness(0);
            _scriptTextBox.IsVisibleChanged += ScriptTextBox_IsVisibleChanged;
            _scriptTextBox.SourceStateChanged += ScriptTextBox_SourceStateChanged;

            base.OnApplyTemplate();
            OnInitialized();
        }

        #endregion

        #region Operations

        /// <summary>
        /// Rebuilds the schema tree for the edited binding's current source. Without a source the
        /// tree keeps whatever it showed before, and the search box is cleared only when a rebuild
        /// happens. The root view model fields filled here are what path selection and Power Fx
        /// mode detection rely on afterwards.
        /// </summary>
        private void RefreshSchemaTreeView()
        {
            if (_schemaTreeView == null)
                return;

            if (EditedBinding.Source != null)
            {
                SchemaSearchTextBox.Text = string.Empty;
                switch (ScriptingLanguage)
                {
                    case ScriptingLanguage.XPath:

                        // For XPath the source result may have several roots. All descendants are
                        // loaded up front, presumably so that path selection can walk Children
                        // without lazy loading.
                        var bindingSourceDxsNode = EditedBinding.GetBindingSourceResult().AsXPath();

                        _bindingSourceDxsNodeViewModels = DxsObjectViewModel.CreateCollectionFromResult(
                                UIServices.TemplateController,
                                bindingSourceDxsNode,
                                false,
                                this.UserExperienceMode)
                            .WithLoadedDescendants();

                        foreach (var dxsNvm in _bindingSourceDxsNodeViewModels)
                        {
                            dxsNvm.IsExpanded = true;
                        }

                        var dataRootNvms = new ObservableCollection<DxsObjectViewModel>(_bindingSourceDxsNodeViewModels);

                        // Setting ItemsSource to null before assigning the new collection makes
                        // the tree drop its current items even when the new collection holds the
                        // same root objects.
                        SchemaTreeView.ItemsSource = null;
                        SchemaTreeView.ItemsSource = dataRootNvms;
                        break;
                    
                    case ScriptingLanguage.PowerFx:

                        var result = EditedBinding.GetBindingSourceResult().AsPowerFx();

                        // Power Fx has a single root type. Besides expanding it, a root with
                        // exactly one field is expanded too, so a lone record field shows its
                        // contents without an extra click.
                        _bindingSourcePowerFxTypeViewModel = PowerFxTypeViewModel.CreateFromResult(
                                UIServices.TemplateController,
                                result,
                                false)
                            .WithLoadedDescendants();

                        var newSource = new ObservableCollection<PowerFxTypeViewModel> { _bindingSourcePowerFxTypeViewModel };
                        _bindingSourcePowerFxTypeViewModel.IsExpanded = true;
                        if (_bindingSourcePowerFxTypeViewModel.Children.Count == 1)
                        {
                            _bindingSourcePowerFxTypeViewModel.Children[0].IsExpanded = true;
                        }

                        SchemaTreeView.ItemsSource = null;
                        SchemaTreeView.ItemsSource = newSource;
                        break;

                    default:
                        // Any scripting language other than XPath or Power Fx is rejected. The
                        // same rule holds in every language switch in this class.
                        throw new InvalidValueException<ScriptingLanguage>(ScriptingLanguage);
                }
            }
        }

        /// <summary>
        /// Builds a fresh TextSource from the edited script each time, so text typed into the
        /// editor but not yet copied by the timer is replaced. XPath gets plain text. Power Fx gets
        /// a parser over the template's RecalcEngine, with the edited binding's record type as
        /// context, so names resolve against the current source; the cast to
        /// PowerFxScriptingEngineArtifacts throws if the template uses another engine.
        /// </summary>
        private void OnRefreshScriptEditor()
        {
            var syntaxEditorSource = new TextSource();
            syntaxEditorSource.Text = EditedBinding.Script;

            switch (ScriptingLanguage)
            {
                case ScriptingLanguage.XPath:
                    break;

                case ScriptingLanguage.PowerFx:
                    var parser = new PowerFxParser(
                        ((PowerFxScriptingEngineArtifacts)BindingSite.OwnerModelObject.OwnerTemplate.ScriptingEngineArtifacts).PowerFxEngine.RecalcEngine);

                    var bindingRecordType = Model.PowerFx.PowerFxRecords.BindingRecordType.CreateForSyntaxEditorBinding(EditedBinding);
                    parser.SetContextRecordType(bindingRecordType);

                    syntaxEditorSource.Lexer = parser;
                    syntaxEditorSource.HighlightReferences = true;
                    break;
            }

            ScriptTextBox.Source = syntaxEditorSource;
        }

        /// <summary>
        /// Decides whether the script can be shown as a tree selection (Path) or must be edited as
        /// text (Script). It is called from OnInitialized after RefreshSchemaTreeView, because the
        /// Power Fx branch needs the tree's root type.
        /// </summary>
        private BindingControlScriptMode DetermineBindingControlScriptMode(string script)
        {
            switch (ScriptingLanguage)
            {
                case ScriptingLanguage.XPath:
                    return DetermineBindingControlScriptMode_XPath(script);

                case ScriptingLanguage.PowerFx:
                    return DetermineBindingControlScriptMode_PowerFx(script);
                
                default:
                    throw new Exception($"Invalid {nameof(ScriptingLanguage)} value '{ScriptingLanguage}'.");
            }
        }

        /// <summary>
        /// Checks an Xml path and determines whether it can be shown as an xml path
        /// or has to been shown as an xslt 'select' expression.
        /// </summary>
        /// <param name="script">The xml path.</param>
        /// <returns>Determiend xml path scripting mode.</returns>
        private BindingControlScriptMode DetermineBindingControlScriptMode_XPath(string script)
        {
            // An empty or blank path maps to the data root, which the tree can show, so it counts
            // as Path mode.
            if (string.IsNullOrWhiteSpace(script))
                return BindingControlScriptMode.Path;

            var pathParts = script.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            // Every segment must be a name with an optional leading "@" and no brackets, functions
            // or operators. Example: "Order/@id" passes on both parts and gives Path, while
            // "Order[1]/Total" fails on "Order[1]" and gives Script.
            if (pathParts.Any(part => !_simpleXmlPathRegex.IsMatch(part)))
            {
                return BindingControlScriptMode.Script;
            }

            return BindingControlScriptMode.Path;
        }

        private BindingControlScriptMode DetermineBindingControlScriptMode_PowerFx(string script)
        {
            // Path mode applies only when the complexity detector can split the script into plain
            // property names against the source record type. The parts it returns are not used
            // here; SelectPathInTreeView_PowerFx asks for them again.
            if(!BindingScriptComplexityDetector.TryGetScriptPropertyPathParts(
                    ((PowerFxScriptingEngineArtifacts)BindingSite.OwnerModelObject.OwnerTemplate.ScriptingEngineArtifacts).PowerFxEngine,
                    _bindingSourcePowerFxTypeViewModel?.Type as RecordType,
                    script,
                    out var pathParts))
                return BindingControlScriptMode.Script;

            return BindingControlScriptMode.Path;
        }
        
        private void SelectPathInTreeView()
        {
            switch (ScriptingLanguage)
            {
                case ScriptingLanguage.XPath:
                    SelectPathInTreeView_XPath();
                    break;
                case ScriptingLanguage.PowerFx:
                    SelectPathInTreeView_PowerFx();
                    break;
                default:
                    throw new InvalidValueException<ScriptingLanguage>(ScriptingLanguage);
            }
        }

        /// <summary>
        /// Walks the tree one path segment at a time, expanding each matched node and selecting the
        /// last one. At the first segment with no match the walk stops, and the nodes expanded so
        /// far stay expanded.
        /// </summary>
        private void SelectPathInTreeView_XPath()
        {
            if (EditedBinding is null)
                throw new Exception($"{nameof(EditedBinding)} should not be null.");

            if (_bindingSourceDxsNodeViewModels == null)
                return;

            // An empty script selects the first root, matching how Path mode treats an empty path
            // as the data root.
            if (EditedBinding.Script == null || string.IsNullOrEmpty(EditedBinding.Script))
            {
                // select the data root if there is no path
                var firstNvm = _bindingSourceDxsNodeViewModels.FirstOrDefault();
                if (firstNvm != null)
                    firstNvm.IsSelected = true;
                return;
            }

            // get the parts of the path
            var parts = EditedBinding.Script.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            // Matching starts at the roots' children, not at the roots themselves. The first
            // segment therefore names a node one level below the data root.
            var currentNnvms = _bindingSourceDxsNodeViewModels
                .SelectMany(dxsnvm => dxsnvm.Children.Cast<DxsObjectViewModel>())
                .ToArray();

            // find the view model which correspond to the path and select it
            for (var i = 0; i < parts.Length; i++)
            {
                var pathPart = parts[i];

                DxsObjectViewModel targetNnvm;
                // The index is safe because RemoveEmptyEntries drops empty segments. A leading "@"
                // switches the match to attributes and is stripped before the names are compared.
                if (pathPart[0] == '@')
                {
                    pathPart = pathPart.Substring(1);
                    targetNnvm = currentNnvms.FirstOrDefault(
                        vm => vm.DxsObject is DxsAttribute && ((DxsNode)vm.DxsObject).QualifiedName.Equals(pathPart));
                }
                else
                {
                    // Elements use SingleOrDefault, which throws when two sibling element view
                    // models share the qualified name; attributes use FirstOrDefault, which takes
                    // the first match.
                    targetNnvm = currentNnvms.SingleOrDefault(
                        vm => vm.DxsObject is DxsElement && ((DxsNode)vm.DxsObject).QualifiedName.Equals(pathPart));
                }

                if (targetNnvm == null)
                    break;

                // A first-level match lies under a root, which is expanded so the selected node is
                // visible even when the roots were not expanded.
                if (i == 0 && targetNnvm.Parent != null)
                {
                    ((DxsObjectViewModel)targetNnvm.Parent).IsExpanded = true;
                }
                if (i == (parts.Length - 1))
                {
                    targetNnvm.IsSelected = true;
                }
                else
                {
                    targetNnvm.IsExpanded = true;
                    currentNnvms = targetNnvm.Children.Cast<DxsObjectViewModel>().ToArray();
                }
            }
        }

        /// <summary>
        /// Mirrors the XPath walk, using field names reported by the complexity detector instead of
        /// split text. A script that is not a plain property path leaves the tree without a
        /// selection.
        /// </summary>
        private void SelectPathInTreeView_PowerFx()
        {
            if (_bindingSourcePowerFxTypeViewModel == null)
                return;

            // An empty script selects the root record itself.
            if (string.IsNullOrEmpty(EditedBinding.Script))
            {
                _bindingSourcePowerFxTypeViewModel.IsSelected = true;
                return;
            }

            // analyze if the script is a simple path and get its parts (if so), otherwise return
            if (!BindingScriptComplexityDetector.TryGetScriptPropertyPathParts(
                    ((PowerFxScriptingEngineArtifacts)BindingSite.OwnerModelObject.OwnerTemplate.ScriptingEngineArtifacts).PowerFxEngine,
                    _bindingSourcePowerFxTypeViewModel.Type as RecordType,
                    EditedBinding.Script,
                    out var pathParts))
            {
                return;
            }

            // find the view model which correspond to the path and select it
            var currentNnvms = _bindingSourcePowerFxTypeViewModel.Children.OfType<PowerFxTypeFieldViewModel>();
            // Example: the parts ["Customer", "Name"] expand the Customer field and select its
            // Name child. If Customer is missing, the loop stops without selecting anything.
            for (var i = 0; i < pathParts.Length; i++)
            {
                var pathPart = pathParts[i];

                var targetNnvm = currentNnvms.SingleOrDefault(
                    vm => vm.FieldName.Equals(pathPart));

                if (targetNnvm == null)
                    break;

                if (i == (pathParts.Length - 1))
                {
                    targetNnvm.IsSelected = true;
                }
                else
                {
                    targetNnvm.IsExpanded = true;
                    currentNnvms = targetNnvm.Children.OfType<PowerFxTypeFieldViewModel>();
                }
            }
        }
        #endregion Operations

        #region Key event overrides

        /// <summary>
        /// Sets the default key bindings to check for dialog confirmations.
        /// </summary>
        /// <param name="e">The arguments for the OnKeyDown event.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Enter commits only when OnCanOk allows it. Escape always cancels. The base handler
            // runs in every case and the event is not marked handled.
            if (e.Key == Key.Escape)
            {
                OnCancel();
            }
            else if (e.Key == Key.Return && OnCanOk())
            {
                OnOk();
            }

            base.OnKeyDown(e);
        }

        #endregion

        #region Event handling methods

        /// <summary>
        /// Reacts to a new selection in the source list. The script is reset unless the new source
        /// equals the original binding's source, in which case the original script is restored. The
        /// editor and tree are then rebuilt, and the path is selected again when a script remains.
        /// </summary>
        private void OnBindingSourceChanged()
        {
            if (BindingSourceListBox.SelectedValue != null)
            {
                var selectedBindingSource = (IBindingSource)BindingSourceListBox.SelectedValue;

                // Choosing an available source removes the unavailable entries from the list by
                // replacing the collection, so they cannot be picked again once left. This applies
                // only when ItemsSource is an ObservableCollection of BindingSourceViewModel.
                if (!((BindingSourceViewModel)BindingSourceListBox.SelectedItem).IsUnavailable)
                {
                    if (BindingSourceListBox.ItemsSource is ObservableCollection<BindingSourceViewModel> itemsSource)
                    {
                        // remove any unavailable virtual binding sources
                        if (itemsSource.Any(bsvm => bsvm.IsUnavailable))
                        {
                            itemsSource = new ObservableCollection<BindingSourceViewModel>(itemsSource.Except(itemsSource.Where(bsvm => bsvm.IsUnavailable)));
                            BindingSourceListBox.ItemsSource = itemsSource;
                        }
                    }
                }

                // refresh the editable conditional binding's binding source if it is not fixed
                if (!IsBindingSourceFixed)
                    EditedBinding.Source = selectedBindingSource;

                // if the path has not been modified from the original, use the original condition
                if (Binding is not null && EditedBinding.Source.Equals(Binding.Source))
                {
                    // Restoring the original script keeps a round trip through another source and
                    // back from losing the user's existing binding.
                    EditedBinding.Script = Binding.Script;
                }
                else
                {
                    EditedBinding.Script = string.Empty;
                }
                // The editor is rebuilt before the tree, and path selection runs after the tree,
                // because selection needs the new root view models.
                OnRefreshScriptEditor();
                RefreshSchemaTreeView();

                // if the path is set, select it in the treeview
                if (!string.IsNullOrWhiteSpace(EditedBinding.Script))
                {
                    SelectPathInTreeView();
                }
            }
        }

        /// <summary>
        /// Toggles between Path and Script. Any value other than Path becomes Path's opposite,
        /// which is Script.
        /// </summary>
        private void OnSwitchScriptMode()
        {
            ScriptMode = ScriptMode == BindingControlScriptMode.Path ?
                BindingControlScriptMode.Script : BindingControlScriptMode.Path;
        }

        /// <summary>
        /// Opens the full XPath or Power Fx editor dialog over the edited binding. The popup is
        /// closed before the dialog opens, and the variable result holds true when the dialog did
        /// not return OK.
        /// </summary>
        private void OnOpenScriptEditor()
        {
            var uiServices = AddInSettings.GetUIServices(this);
            if (uiServices is null)
                throw new Exception($"{nameof(BindingControl)} has no value set for {nameof(UIServices)}.");

            if (EditedBinding is null)
                throw new Exception($"{nameof(EditedBinding)} is null.");

            // Switching to Script mode before the dialog makes OnCanOk return true afterwards, and
            // makes OnOk take the editor text as the script.
            ScriptMode = BindingControlScriptMode.Script;

            BindingControl.IsPopupOpen = false;

            var result = false;
            switch (ScriptingLanguage)
            {
                case ScriptingLanguage.XPath:
                    result = WindowHelpers.ShowDialog(new XPathBindingEditorFormViewModel(EditedBinding, uiServices), "XPath Editor", 900, 500, true, WindowStyle.ToolWindow) != DialogResult.OK;
                    break;

                case ScriptingLanguage.PowerFx:
                    result = WindowHelpers.ShowDialog(new PowerFxBindingEditorFormViewModel(EditedBinding, uiServices), "Power Fx Editor", 900, 500, true, WindowStyle.ToolWindow) != DialogResult.OK;
                    break;

                default:
                    throw new Exception($"Invalid {nameof(ScriptingLanguage)} value '{ScriptingLanguage}'.");
            }

            // Commits only when the dialog returned OK and OK is allowed. The popup was
            // already closed before the dialog opened.
            if (!result && OnCanOk())
            {
                // OnOk in Script mode overwrites the edited script with the editor text, so the
                // editor is first loaded with the script the dialog left on the edited binding.
                ScriptTextBox.Text = EditedBinding.Script;
                OnOk();
            }
        }

        /// <summary>
        /// Serves both as the OK command's can-execute check and as the guard for Enter and
        /// double-click. Path mode needs a selected node that can form a binding path, Script mode
        /// always allows OK, and any other mode value refuses.
        /// </summary>
        private bool OnCanOk()
        {
            if (ScriptMode == BindingControlScriptMode.Path)
            {
                if (SelectedDataSchemaNodeViewModel == null)
                    return false;

                return SelectedDataSchemaNodeViewModel.CanSelectForBindingPath;
            }
            else if (ScriptMode == BindingControlScriptMode.Script)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// In Script mode the editor text is copied first, so edits still waiting on the debounce
        /// timer are not lost. The edited binding is then passed to the owning control.
        /// </summary>
        private void OnOk()
        {
            if (EditedBinding is null)
                throw new Exception($"{nameof(EditedBinding)} is null.");

            if (ScriptMode == BindingControlScriptMode.Script)
            {
                EditedBinding.Script = ScriptTextBox.Text;
            }

            BindingControl.CommitEditedBinding(EditedBinding);
        }

        private void OnCancel()
        {
            // Cancel only closes the popup. The edited binding is dropped without being committed,
            // leaving the real binding untouched.
            BindingControl.IsPopupOpen = false;
        }

        /// <summary>
        /// Initializes the popup.
        /// </summary>
        private void OnInitialized()
        {
            // Get all the applicable implicit conditional data bindings.
            var applicableBindingSources = BindingSite.GetApplicableBindingSources();

            // Get the data root view models.
            var bindingSourceViewModels = BindingSourceViewModel.CreateCollection(BindingSite, applicableBindingSources);

            // When the edited binding's data-context source is not among the applicable sources,
            // it is put at the top of the list as its own entry so that the current source can
            // still be shown.
            var dataContextBindingSources = EditedBinding.Source as DataContextBindingSource;
            if (dataContextBindingSources != null && !applicableBindingSources.Contains(EditedBinding.Source))
            {
                var dataContextBindingSourceVm = new BindingSourceViewModel(
                    EditedBinding.Site,
                    EditedBinding.Source,
                    true);

                bindingSourceViewModels.Insert(0, dataContextBindingSourceVm);
            }

            BindingSourceListBox.ItemsSource = bindingSourceViewModels;

            // If a new binding is being added and the binding source is not fixed,
            // then auto select the data root as the data source
            if (Binding == null && !IsBindingSourceFixed)
            {
                // For a new binding with a free source the choice is made in order: the first
                // data-context source, then the source of the primary view model, then the first
                // applicable source. That last step throws when there are no applicable sources.
                var selectedBindingSource =
                    applicableBindingSources.OfType<DataContextBindingSource>().FirstOrDefault() ??
                    bindingSourceViewModels.FirstOrDefault(bsvm => bsvm.IsPrimary)?.BindingSource ??
                    applicableBindingSources.First();

                EditedBinding.Source = selectedBindingSource;
            }

            // The order matters: the tree must exist before mode detection for Power Fx, and the
            // mode must be set before path selection, since tree selections feed OnCanOk in Path
            // mode.
            OnRefreshScriptEditor();
            RefreshSchemaTreeView();
            ScriptMode = DetermineBindingControlScriptMode(EditedBinding.Script);
            SelectPathInTreeView();
        }

        /// <summary>
        /// Sets the current data setting from the selected tree view item
        /// </summary>
        /// <param name="selectedTreeViewItem">The tree view item the path should be set from.</param>
        private void SetPathFromTreeViewItem(IDataSchemaNodeViewModel selectedTreeViewItem)
        {
            if (BindingSite is null)
                throw new Exception($"{nameof(BindingSite)} is null.");

            if (EditedBinding is null)
                throw new Exception($"{nameof(EditedBinding)} is null.");

            // Nodes that cannot form a binding path leave the script unchanged. The tree still
            // records them as selected, however, so OnCanOk refuses OK.
            if (selectedTreeViewItem.CanSelectForBindingPath)
            {
                EditedBinding.Script = selectedTreeViewItem.GetScriptForCurrentSchemaPath();
            }
        }

        private void ScriptTextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Loads the edited script into the editor each time it appears in Script mode. Focus
            // is queued on the dispatcher so that it runs after layout, when the editor can accept
            // it.
            if (_scriptTextBox.IsVisible && ScriptMode == BindingControlScriptMode.Script)
            {
                ScriptTextBox.Text = EditedBinding.Script;

                // Wait for the layout to update and focus the text box.
                Dispatcher.BeginInvoke(new Action(() => ScriptTextBox.Focus()));
            }
        }

        /// <summary>
        /// Handling of the change of the source state in the <see cref="TextEditor"/> control.
        /// Restarts the timer which updates the edited binding script, see <see cref="StatusUpdateTimer_Tick"/>.
        /// </summary>
        /// <param name="sender">The sender object, the script text box.</param>
        /// <param name="e">The <see cref="Alternet.Editor.Wpf.NotifyEventArgs"/> instance containing the source state value.</param>
        private void ScriptTextBox_SourceStateChanged(object sender, Alternet.Editor.Wpf.NotifyEventArgs e)
        {
            // Each qualifying change stops and restarts the timer, so the script is copied 100 ms
            // after the last change. Example: three keystrokes 50 ms apart produce a single copy.
            if ((((int)e.State & SourceStateFlag) != 0) || (((int)e.State & BufferStateFlag) != 0))
            {
                _statusUpdateTimer.Stop();
                _statusUpdateTimer.Start();
            }
        }

        private void StatusUpdateTimer_Tick(object sender, EventArgs e)
        {
            // The timer stops itself, so each burst of changes gives one update. In Path mode the
            // editor text is ignored, because the script comes from the tree.
            _statusUpdateTimer.Stop();
            if (ScriptMode == BindingControlScriptMode.Script)
            {
                EditedBinding.Script = ScriptTextBox.Text;
            }
        }

        /// <summary>
        /// When the search text box becomes visible (moving from xslt editor to search mode), focus it.
        /// </summary>
        private void SchemaSearchTextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Focus is queued for the same reason as for the script editor: the box is not yet
            // laid out when its visibility changes.
            if (SchemaSearchTextBox.IsVisible && ScriptMode == BindingControlScriptMode.Path)
            {
                // Wait for the layout to update and focus the text box.
                Dispatcher.BeginInvoke(new Action(() => SchemaSearchTextBox.Focus()));
            }
        }

        /// <summary>
        /// Occurs when [binding source list box selection changed].
        /// </summary>
        private void BindingSourceListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes raised while the popup is hidden are ignored, so they cannot reset
            // the edited script to empty.
            if (!IsVisible)
                return;

            OnBindingSourceChanged();
        }

        private void SchemaTreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only double-clicks that land within a TreeViewItem commit; clicks on empty tree
            // space are ignored.
            if (!e.GetObjectOnRoutedEventBoubbleRoute<TreeViewItem>(out _))
                return;

            if (OnCanOk())
            {
                OnOk();
            }
        }

        private void SchemaTreeView_TreeViewItemSelected(object sender, RoutedEventArgs e)
        {
            // The selected item is found on the routed event's route, because the event arrives at
            // the tree rather than at the item.
            if (!e.GetObjectOnRoutedEventBoubbleRoute<TreeViewItem>(out TreeViewItem treeViewItem))
                return;

            // Make sure that we are dealing only with TreeViewItem of IDataSchemaNodeViewModel
            if (!(treeViewItem.DataContext is IDataSchemaNodeViewModel))
                return;

            // Stored before the path is set, so that OnCanOk can see the selection even when it
            // cannot form a binding path.
            SelectedDataSchemaNodeViewModel = treeViewItem.DataContext as IDataSchemaNodeViewModel;
            if (SelectedDataSchemaNodeViewModel is null)
                return;

            SetPathFromTreeViewItem(SelectedDataSchemaNodeViewModel);

            // bring the tree view item into view
            treeViewItem.BringIntoView();
        }

        /// <summary>
        /// Normalizes CRLF to LF and treats null as an empty string before an ordinal comparison.
        /// Example: "a\r\nb" equals "a\nb", and null equals "".
        /// </summary>
        private bool AreScriptsEqual(string script1, string script2)
        {
            // normalize script end-of-lines before comparing
            script1 = script1?.Replace("\r\n", "\n") ?? "";
            script2 = script2?.Replace("\r\n", "\n") ?? "";

            return script1.Equals(script2);
        }

        #endregion Event handling methods

        #region commands 

        /// <summary>
        /// Gets the command called when switching script mode.
        /// </summary>
        public ICommand SwitchScriptModeCommand =>
            _switchScriptModeCommand ?? (_switchScriptModeCommand = new RelayCommand(OnSwitchScriptMode));

        /// <summary>
        /// The commands are created on first access and cached, so every binding in the template
        /// gets the same instance.
        /// </summary>
        private ICommand _switchScriptModeCommand;

        /// <summary>
        /// Gets the command called when opening the script editor in a dialog window.
        /// </summary>
        public ICommand OpenScriptEditorCommand =>
            _openScriptEditorCommand ?? (_openScriptEditorCommand = new RelayCommand(OnOpenScriptEditor));

        private ICommand _openScriptEditorCommand;

        /// <summary>
        /// Gets the command called from the Ok buttons or when the enter is pressed.
        /// </summary>
        public ICommand OkCommand =>
            _okCommand ??
            (_okCommand = new RelayCommand(OnOk, OnCanOk));

        /// <summary>
        /// Created with OnCanOk as its can-execute check, so buttons bound to this command are
        /// disabled whenever OK is not allowed.
        /// </summary>
        private ICommand _okCommand;

        /// <summary>
        /// Gets the command called from the cancel button or when escape is pressed.
        /// </summary>
        public ICommand CancelCommand =>
            _cancelCommand ??
            (_cancelCommand = new RelayCommand(OnCancel));

        private ICommand _cancelCommand;
        #endregion commands
    }
}
