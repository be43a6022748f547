/*
 * A WPF control that edits a Power Fx binding on a working copy and writes it back to the original
 * binding only on OK. Whenever DataContext or UIServices changes, OnInitialized fills the
 * binding-source list and creates EditedBinding from the site, copying the original's source and
 * script into it. It then rebuilds the script editor and the schema tree. Selecting another source
 * rebuilds both, while typing reaches EditedBinding.Script through a 100 ms timer that restarts on
 * each change. The function reference list is built once into a static cache and re-filtered into
 * PowerFxFunctions each time FilterText changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Alternet.Editor.Wpf;
using Alternet.Syntax.CodeCompletion;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.PowerFx;
using Cyledex.Toolkit.Reporting.Office.AddIn.SyntaxEditor.PowerFx;
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;
using Microsoft.PowerFx;
using Microsoft.PowerFx.Types;
using System.Windows.Threading;
using ObservableObject = Cyledex.Toolkit.Reporting.Model.ModelObject;
using PowerFxRecords = Cyledex.Toolkit.Reporting.Model.PowerFx.PowerFxRecords;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    internal partial class PowerFxBindingEditor : UserControl
    {
        #region Fields

        public static readonly DependencyProperty IsBindingSourceFixedProperty = DependencyProperty.Register(
            "IsBindingSourceFixed", typeof(bool), typeof(PowerFxBindingEditor));

        /// <summary>
        /// Working copy of the binding; the original in the view model is untouched until OnOk.
        /// </summary>
        public static readonly DependencyProperty EditedBindingProperty = DependencyProperty.Register(
            "EditedBinding", typeof(VirtualBinding), typeof(PowerFxBindingEditor));

        /// <summary>
        /// The empty default matters: IndexOf with an empty string returns 0, so every function
        /// passes the filter until text is entered.
        /// </summary>
        public static readonly DependencyProperty FilterTextProperty = DependencyProperty.Register(
            nameof(FilterText), typeof(string), typeof(PowerFxBindingEditor),
            new PropertyMetadata(string.Empty));

        /// <summary>
        /// Replaced with a new collection on each filter run rather than changed in place.
        /// </summary>
        public static readonly DependencyProperty PowerFxFunctionsProperty = DependencyProperty.Register(
            nameof(PowerFxFunctions), typeof(System.Collections.ObjectModel.ObservableCollection<PowerFxFunctionInfo>), typeof(PowerFxBindingEditor));

        private PowerFxTypeViewModel _bindingSourcePowerFxTypeViewModel;
        private DispatcherTimer _statusUpdateTimer;
        /// <summary>
        /// Static, so it is shared by every editor instance and filled from the engine of the
        /// template that first reaches EnsurePowerFxFunctionInfos.
        /// </summary>
        private static List<PowerFxFunctionInfo> _allPowerFxFunctionInfos;
        
        private ICommand _okCommand;
        private ICommand _cancelCommand;

        #endregion Fields

        /// <summary>
        /// The timer is only configured here; ScriptTextBox_SourceStateChanged starts it.
        /// </summary>
        public PowerFxBindingEditor()
        {
            this.InitializeComponent();
            this.se_PowerFx.SourceStateChanged += this.ScriptTextBox_SourceStateChanged;
            this.se_PowerFx.BorderThickness = new Thickness(0d);
            _statusUpdateTimer = new DispatcherTimer();
            _statusUpdateTimer.Interval = TimeSpan.FromMilliseconds(100);
            _statusUpdateTimer.Tick += StatusUpdateTimer_Tick;
        }

       
        #region Properties

        /// <summary>
        /// Throws when DataContext is missing or of another type, which is why OnInitialized tests
        /// the type before touching anything that reads this.
        /// </summary>
        public PowerFxBindingEditorFormViewModel PowerFxBindingEditorFormViewModel =>
            this.DataContext as PowerFxBindingEditorFormViewModel
            ?? throw new Exception("Data context is null or of a wrong type.");

        public VirtualBinding Binding => this.PowerFxBindingEditorFormViewModel.OriginalEditedBinding;

        /// <summary>
        /// Throws when the original binding has no site; most initialization and refresh steps go
        /// through this.
        /// </summary>
        private BindingSite BindingSite => this.Binding.Site ?? throw new Exception("BindingSite is null");

        public bool IsBindingSourceFixed
        {
            get => (bool)this.GetValue(IsBindingSourceFixedProperty);
            private set => this.SetValue(IsBindingSourceFixedProperty, value);
        }

        public VirtualBinding EditedBinding
        {
            get => (VirtualBinding)this.GetValue(EditedBindingProperty);
            set => this.SetValue(EditedBindingProperty, value);
        }

        private UIServices UIServices => AddInSettings.GetUIServices(this);

        public string FilterText
        {
            get => (string)this.GetValue(FilterTextProperty);
            private set => this.SetValue(FilterTextProperty, value);
        }

        public System.Collections.ObjectModel.ObservableCollection<PowerFxFunctionInfo> PowerFxFunctions
        {
            get => (System.Collections.ObjectModel.ObservableCollection<PowerFxFunctionInfo>)this.GetValue(PowerFxFunctionsProperty);
            set => this.SetValue(PowerFxFunctionsProperty, value);
        }

        /// <summary>
        /// Created lazily once and reused, so bound controls keep the same command instance.
        /// </summary>
        public ICommand OkCommand => this._okCommand ?? (this._okCommand = new RelayCommand(OnOk));

        public ICommand CancelCommand => this._cancelCommand ?? (this._cancelCommand = new RelayCommand(OnCancel));

        #endregion Properties

        #region Listeners

        /// <summary>
        /// Can run several times, once per DataContext or UIServices change, and each run creates a
        /// fresh EditedBinding and subscribes to its PropertyChanged.
        /// </summary>
        private void OnInitialized()
        {
            if (!(this.DataContext is PowerFxBindingEditorFormViewModel))
            {
                return;
            }

            if (this.UIServices == null)
            {
                return;
            }

            this.EnsurePowerFxFunctionInfos();

            // Both stay null when the source is fixed; every later use sits behind the same
            // IsBindingSourceFixed check.
            IEnumerable<IBindingSource> applicableSources = null;
            System.Collections.ObjectModel.ObservableCollection<BindingSourceViewModel> bindingSources = null;

            if (!this.BindingSite.IsBindingSourceFixed)
            {
                applicableSources = this.BindingSite.GetApplicableBindingSources();

                bindingSources = BindingSourceViewModel.CreateCollection(
                    this.BindingSite,
                    applicableSources);

                // Keeps the binding's own DataContext source selectable even when the site no
                // longer lists it, placing it first.
                if (this.Binding.Source is DataContextBindingSource &&
                    !applicableSources.Contains(this.Binding.Source))
                {
                    // It handles the use case when expression has a custom context object specified which is
                    // passed in template when expression is evaluated during rendering.
                    var bindingSource = new BindingSourceViewModel(this.Binding.Site, this.Binding.Source, true);

                    bindingSources.Insert(0, bindingSource);
                }

                lsb_BindingSource.ItemsSource = bindingSources;
            }

            // The source is copied only for a selectable source; a fixed site supplies its own.
            this.EditedBinding = this.BindingSite.CreateVirtualBinding();
            if (!this.BindingSite.IsBindingSourceFixed)
            {
                this.EditedBinding.Source = this.Binding.Source;
            }

            this.EditedBinding.Script = this.Binding.Script;
            // Subscribed after Source and Script are set, so copying them triggers no refresh
            // here.
            this.EditedBinding.PropertyChanged += this.EditedBinding_PropertyChanged;


            // Only a site with no binding yet gets a default. Because the handler is already
            // attached, setting Source below refreshes the editor and tree, and the calls at the
            // end refresh them again. First() throws when applicableSources is empty and neither
            // earlier choice matched.
            if (this.BindingSite.Binding == null && !this.BindingSite.IsBindingSourceFixed)
            {
                // Set default binding source for newly created expressions. Priority is:
                // - DataContext binding source
                // - The last selected binding source
                // - The first binding source from the collection
                IBindingSource bindingSource =
                    applicableSources.OfType<DataContextBindingSource>().FirstOrDefault()
                    ?? bindingSources.FirstOrDefault(bsvm => bsvm.IsPrimary)?.BindingSource
                    ?? applicableSources.First();

                this.EditedBinding.Source = bindingSource;
            }

            // A fixed source hides the source list and its separator by collapsing both grid
            // columns to zero width.
            if (this.BindingSite.IsBindingSourceFixed)
            {
                cd_BindingSourceContainer.Width = new GridLength(0);
                cd_VerticalSeparator.Width = new GridLength(0);
            }

            this.RefreshScriptEditor();
            this.RefreshSchemaTreeView();

            ApplyFilterToPowerFxFunctionInfos();
        }

        /// <summary>
        /// Function infos are grouped by name, so overloads sharing a name become one entry. Every
        /// signature of every info in a group becomes one syntax entry with its description and
        /// parameter names and descriptions. For example, two infos named If with two signatures
        /// each give one If entry with four syntaxes.
        /// </summary>
        private void EnsurePowerFxFunctionInfos()
        {
            if (_allPowerFxFunctionInfos != null)
            {
                return;
            }

            _allPowerFxFunctionInfos = new List<PowerFxFunctionInfo>(
                ((PowerFxScriptingEngineArtifacts)BindingSite.OwnerModelObject.OwnerTemplate.ScriptingEngineArtifacts).PowerFxEngine.RecalcEngine.FunctionInfos.GroupBy(fi => fi.Name).Select(group=> new PowerFxFunctionInfo(
                    group.Key,
                    group.SelectMany(fi => fi.Signatures, (fi, s) => new PowerFxFunctionSyntaxInfo(
                                fi.Name,
                                fi.GetDescription(),
                                s.GetParameters().Select(p => new PowerFxFunctionSyntaxParametersInfo(p.Name, p.Description)).ToArray()))
                            .ToArray()))
                    .ToArray());
        }

        /// <summary>
        /// An entry matches when FilterText appears, ignoring case, in its name or in any syntax
        /// description, and results are sorted by name. For example, filtering on "sum" keeps Sum
        /// by its name, plus any function whose description mentions sums.
        /// </summary>
        private void ApplyFilterToPowerFxFunctionInfos()
        {
            PowerFxFunctions = new System.Collections.ObjectModel.ObservableCollection<PowerFxFunctionInfo>(
                _allPowerFxFunctionInfos
                    .Where(fi => fi.Name.IndexOf(FilterText, StringComparison.OrdinalIgnoreCase) > -1 ||
                                 fi.Syntaxes.Any(s=>s.FunctionDescription.IndexOf(FilterText, StringComparison.OrdinalIgnoreCase) > -1))
                    .OrderBy(fi => fi.Name));
        }

        /// <summary>
        /// The parser's context record type and the schema tree both come from the binding source,
        /// so both must be rebuilt when it changes.
        /// </summary>
        private void OnEditedBindingSourceChanged()
        {
            this.RefreshScriptEditor();
            this.RefreshSchemaTreeView();
        }

        /// <summary>
        /// Matching is by the changed property's name; the base call still runs for every property.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            switch (e.Property.Name)
            {
                case nameof(UIServices):
                case nameof(DataContext):
                    this.OnInitialized();
                    break;
                
                case nameof(FilterText):
                    ApplyFilterToPowerFxFunctionInfos();
                    break;
            }

            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Builds a new TextSource from EditedBinding.Script and replaces the editor's source. The
        /// parser receives the template's engine and a record type built from EditedBinding, so
        /// completion and highlighting follow the currently selected source.
        /// </summary>
        private void RefreshScriptEditor()
        {
            TextSource textSource = new TextSource();
            textSource.Text = this.EditedBinding.Script;

            PowerFxParser powerFxParser = new PowerFxParser(((PowerFxScriptingEngineArtifacts)this.BindingSite.OwnerModelObject.OwnerTemplate
                .ScriptingEngineArtifacts).PowerFxEngine.RecalcEngine);
            PowerFxRecords.BindingRecordType bindingRecordType =
                PowerFxRecords.BindingRecordType.CreateForSyntaxEditorBinding(this.EditedBinding);
            powerFxParser.SetContextRecordType(bindingRecordType);
            textSource.Lexer = powerFxParser;
            textSource.HighlightReferences = true;

            this.se_PowerFx.Source = textSource;
        }

        /// <summary>
        /// Evaluates the source's result as Power Fx and shows its type as a single expanded root
        /// with descendants already loaded; a null source clears the tree.
        /// </summary>
        private void RefreshSchemaTreeView()
        {
            if (this.EditedBinding.Source != null)
            {
                PowerFxResult pfxResult = this.EditedBinding.GetBindingSourceResult().AsPowerFx();
                this._bindingSourcePowerFxTypeViewModel =
                    new PowerFxTypeViewModel(PowerFxBindingEditorFormViewModel.UIServices.TemplateController,
                        pfxResult.Type, false).WithLoadedDescendants();

                IEnumerable<PowerFxTypeViewModel> dataModelItems = new System.Collections.ObjectModel.ObservableCollection<PowerFxTypeViewModel>()
                {
                    this._bindingSourcePowerFxTypeViewModel,
                };

                this._bindingSourcePowerFxTypeViewModel.IsExpanded = true;

                this.trv_Schema.ItemsSource = dataModelItems;
            }
            else
            {
                this.trv_Schema.ItemsSource = null;
            }
        }

        #endregion Listeners

        #region Helper methods

        /// <summary>
        /// Reads the editor text directly, because a pending timer tick may not have copied the
        /// latest edits yet.
        /// </summary>
        private void OnOk()
        {
            this.EditedBinding.Script = this.se_PowerFx.Text;

            // Only a selectable source is written back; a fixed one stays as the site set it.
            if (!BindingSite.IsBindingSourceFixed)
            {
                this.Binding.Source = this.EditedBinding.Source;
            }

            this.Binding.Script = this.EditedBinding.Script;

            // Runs after the original binding is updated, so the view model sees the committed
            // values.
            this.PowerFxBindingEditorFormViewModel.OnOk();
        }

        private void OnCancel()
        {
            this.PowerFxBindingEditorFormViewModel.OnCancel();
        }

        #endregion Helper methods

        #region Event handlers

        /// <summary>
        /// Only Source changes trigger a rebuild; the Script updates made by the timer do not.
        /// </summary>
        private void EditedBinding_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(VirtualBinding.Source))
            {
                this.OnEditedBindingSourceChanged();
            }
        }

        /// <summary>
        /// Stopping then starting resets the interval, so Script updates 100 ms after the last edit
        /// or caret move. Keys typed 50 ms apart give a single update, 100 ms after the final key.
        /// </summary>
        private void ScriptTextBox_SourceStateChanged(object sender, NotifyEventArgs e)
        {
            if ((e.State & SourceState.Text) != 0 ||
                (e.State & SourceState.TextCursorMoved) != 0)
            {
                _statusUpdateTimer.Stop();
                _statusUpdateTimer.Start();
            }
        }

        private void StatusUpdateTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes each restart fire only once.
            _statusUpdateTimer.Stop();
            EditedBinding.Script = se_PowerFx.Text;
        }
        
        /// <summary>
        /// Double-clicking a list item whose DataContext is a CodeSnippet inserts it at the caret;
        /// other items are ignored.
        /// </summary>
        private void lsbi_Function_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListBoxItem functionListBoxItem = sender as ListBoxItem;
            if (functionListBoxItem == null)
            {
                return;
            }
            
            CodeSnippet codeSnippet = functionListBoxItem.DataContext as CodeSnippet;
            if (codeSnippet == null)
            {
                return;
            }

            this.se_PowerFx.InsertCodeSnippet(codeSnippet, this.se_PowerFx.Position);
            // Focus is queued on the dispatcher so it runs after the current mouse event has been
            // handled.
            this.Dispatcher.BeginInvoke(new Action(() => { this.se_PowerFx.Focus(); }));
        }

        #endregion Event handlers
    }
}
