/*
 * Lets the user pick a label for the owning LabelPicker's element from one of three kinds of
 * source: a label typed by code, a custom label section, or a data source schema shown as a tree.
 * OnApplyTemplate fetches the four named template parts and wires the tree and text box handlers,
 * then calls the parameterless OnInitialized. That method builds the source list, preselects a
 * source and label from the element's current value, and fills the tree through RefreshDropDown.
 * Setting EditedSelectedLabelSourceViewModel rebuilds the tree, and selecting a tree item sets
 * EditedSelectedLabelViewModel. Return, double-click or OkCommand commit a LabelValue to the owner
 * when OnCanOk allows it, while Escape or CancelCommand only close the popup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;
using Cyledex.Toolkit.Reporting.TemplateManagement;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// The control template must supply these four named parts, because OnApplyTemplate throws
    /// TemplatePartNotLoadedException when any of them is missing.
    /// </summary>
    [TemplatePart(Name = PART_LabelSourceListBox)]
    [TemplatePart(Name = PART_DataSourceLabelsTreeView)]
    [TemplatePart(Name = PART_LabelCodeTextBox)]
    [TemplatePart(Name = PART_SchemaFilterTextBox)]
    public class LabelPickerPopup : Control
    {
        private const string PART_LabelSourceListBox = "PART_LabelSourceListBox";
        private const string PART_DataSourceLabelsTreeView = "PART_DataSourceLabelsTreeView";
        private const string PART_LabelCodeTextBox = "PART_LabelCodeTextBox";
        private const string PART_SchemaFilterTextBox = "PART_SchemaFilterTextBox";

        /// <summary>
        /// Holds the last collection built by RefreshDropDown. For DxS it keeps the top-level nodes
        /// while the tree shows only their children. It stays null until a custom section or data
        /// source has been refreshed, and the label-code source leaves it unchanged.
        /// </summary>
        private IEnumerable<ILabelViewModel> _labelViewModels;

        #region Dependency properties

        /// <summary>
        /// Registered without a change callback, so the OnPropertyChanged override is what rebuilds
        /// the tree when this value changes.
        /// </summary>
        public static readonly DependencyProperty EditedSelectedLabelSourceViewModelProperty =
           DependencyProperty.Register(nameof(EditedSelectedLabelSourceViewModel), typeof(LabelSourceViewModel), typeof(LabelPickerPopup));

		/// <summary>
		/// Set by the tree selection handler, then read by OnCanOk and CommitSelection to decide
		/// what can be committed.
		/// </summary>
		public static readonly DependencyProperty EditedSelectedLabelViewModelProperty =
           DependencyProperty.Register(nameof(EditedSelectedLabelViewModel), typeof(ILabelViewModel), typeof(LabelPickerPopup));

        #endregion

        #region Constructors

        static LabelPickerPopup()
        {
            // Points the default style key at this type so that the theme style providing the
            // template parts is applied.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LabelPickerPopup), new FrameworkPropertyMetadata(typeof(LabelPickerPopup)));
        }

        /// <summary>
        /// The owner supplies the element being edited and receives the committed value and the
        /// popup close.
        /// </summary>
        public LabelPickerPopup(LabelPicker labelPicker)
        {
            OwnerLabelPicker = labelPicker;
        }
        #endregion

        #region Properties

        public LabelPicker OwnerLabelPicker { get; }

        /// <summary>
        /// Throws a plain Exception whenever the owner has no element, so every caller that reads
        /// Element fails that way rather than getting null.
        /// </summary>
        public LabelElement Element => OwnerLabelPicker.Element ?? throw new Exception("Element is not set.");

        /// <summary>
        /// The element's template must be an OfficeTemplate; any other template type, or none,
        /// throws.
        /// </summary>
        private OfficeTemplate ReportTemplate => Element?.OwnerTemplate as OfficeTemplate ?? throw new Exception("Template is null.");

        /// <summary>
        /// Looked up through AddInSettings on every access; its TemplateController is used to build
        /// all the view models.
        /// </summary>
        private UIServices UIServices => AddInSettings.GetUIServices(this);

        public LabelSourceViewModel EditedSelectedLabelSourceViewModel
        {
            get { return (LabelSourceViewModel)GetValue(EditedSelectedLabelSourceViewModelProperty); }
            set { SetValue(EditedSelectedLabelSourceViewModelProperty, value); }
        }

        public ILabelViewModel EditedSelectedLabelViewModel
        {
            get { return (ILabelViewModel)GetValue(EditedSelectedLabelViewModelProperty); }
            set { SetValue(EditedSelectedLabelViewModelProperty, value); }
        }

        #region TemplateParts

        private ListBox _labelSourceListBox;
        /// <summary>
        /// Each part accessor throws when it is used before OnApplyTemplate has stored the part.
        /// </summary>
        private ListBox LabelSourceListBox => 
            _labelSourceListBox ?? throw new TemplatePartNotLoadedException(PART_LabelSourceListBox);

        private TreeView _dataSourceLabelsTreeView;
        private TreeView DataSourceLabelsTreeView => 
            _dataSourceLabelsTreeView ?? throw new TemplatePartNotLoadedException(PART_DataSourceLabelsTreeView);

        private TextBox _labelCodeTextBox;
        private TextBox LabelCodeTextBox => 
            _labelCodeTextBox ?? throw new TemplatePartNotLoadedException(PART_LabelCodeTextBox);

        private TextBox _schemaFilterTextBox;
        private TextBox SchemaFilterTextBox => 
            _schemaFilterTextBox ?? throw new TemplatePartNotLoadedException(PART_SchemaFilterTextBox);

        #endregion

        #endregion

        #region Overrides

        protected override void OnInitialized(EventArgs e)
        {
            // Marks this control as EndUser mode through AddInSettings before the base class
            // finishes initialization.
            AddInSettings.SetUserExperienceMode(this, UserExperienceMode.EndUser);
            base.OnInitialized(e);
        }

        public override void OnApplyTemplate()
        {
            _labelSourceListBox = (ListBox)GetTemplateChild(PART_LabelSourceListBox) ?? 
                throw new TemplatePartNotLoadedException(PART_LabelSourceListBox);

            _dataSourceLabelsTreeView = (TreeView)GetTemplateChild(PART_DataSourceLabelsTreeView) ?? 
                throw new TemplatePartNotLoadedException(PART_DataSourceLabelsTreeView);
            // Registered on the TreeView itself, so the Selected event bubbling up from any nested
            // TreeViewItem reaches this one handler.
            _dataSourceLabelsTreeView.AddHandler(TreeViewItem.SelectedEvent, new RoutedEventHandler(DataSourceLabelsTreeView_TreeViewItemSelected));
            // Catches double-clicks raised anywhere inside the tree; the handler then checks
            // whether they came from an item.
            _dataSourceLabelsTreeView.AddHandler(MouseDoubleClickEvent, new MouseButtonEventHandler(DataSourceLabelsTreeView_MouseDoubleClick));

            _labelCodeTextBox = (TextBox)GetTemplateChild(PART_LabelCodeTextBox) ?? 
                throw new TemplatePartNotLoadedException(PART_LabelCodeTextBox);
            // Both text boxes take focus when they become visible; see the IsVisibleChanged
            // handlers.
            _labelCodeTextBox.IsVisibleChanged += LabelCodeTextBox_IsVisibleChanged;

            _schemaFilterTextBox = (TextBox)GetTemplateChild(PART_SchemaFilterTextBox) ?? 
                throw new TemplatePartNotLoadedException(PART_SchemaFilterTextBox);
            _schemaFilterTextBox.IsVisibleChanged += SchemaFilterTextBox_IsVisibleChanged;

            base.OnApplyTemplate();

            // Runs only after all parts are stored, because the parameterless OnInitialized reads
            // them through the throwing accessors. Each reapplied template repopulates the popup.
            OnInitialized();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Fires on every change of the source, including the reset to null in OnInitialized;
            // RefreshDropDown does nothing for null.
            if (e.Property.Name == nameof(EditedSelectedLabelSourceViewModel))
            {
                RefreshDropDown();
            }
            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Fills the tree according to the selected source's type. For a label-code source it
        /// leaves the tree and _labelViewModels as they are and only selects and focuses the code
        /// text box.
        /// </summary>
        private void RefreshDropDown()
        {
            if (this.EditedSelectedLabelSourceViewModel != null)
            {
                if (this.EditedSelectedLabelSourceViewModel.Type == LabelSourceViewModelType.CustomLabelSection)
                {
                    _labelViewModels = CustomLabelViewModel.CreateCollection(
                        UIServices.TemplateController, this.EditedSelectedLabelSourceViewModel.Name);
                    DataSourceLabelsTreeView.ItemsSource = _labelViewModels;
                }
                else if (this.EditedSelectedLabelSourceViewModel.Type == LabelSourceViewModelType.DataSource )
                {
                    // The template's scripting language decides which view model family builds the
                    // schema tree. Any other language matches no case, so the tree and
                    // _labelViewModels keep their previous values.
                    ScriptingLanguage scriptingLanguage = this.UIServices.TemplateController.Template.ScriptingLanguage;
                    switch (scriptingLanguage)
                    {
                        case ScriptingLanguage.DxS:
                            _labelViewModels =
                                DxsObjectViewModel.CreateCollectionForDataSource(UIServices.TemplateController,
                                        this.EditedSelectedLabelSourceViewModel.DataSource, true, UserExperienceMode.EndUser).ToArray()
                                    .WithLoadedDescendants();

                            // The tree shows the children of every top-level DxS node flattened
                            // into one array, so the roots themselves are not displayed. The cast
                            // throws if any child is not a DxsObjectViewModel.
                            var allDxsObjectViewModels =
                                _labelViewModels.SelectMany((vm) => ((DxsObjectViewModel)vm).Children.Cast<DxsObjectViewModel>())
                                    .ToArray();

                            DataSourceLabelsTreeView.ItemsSource = allDxsObjectViewModels;
                            break;
                        case ScriptingLanguage.PowerFx:
                            // For PowerFx the root nodes themselves are shown, after
                            // WithLoadedDescendants and Expand.
                            _labelViewModels = PowerFxTypeViewModel.CreateCollectionForDataSource(UIServices.TemplateController,
                                    this.EditedSelectedLabelSourceViewModel.DataSource, true).ToArray()
                                .WithLoadedDescendants()
                                .Expand();
                            DataSourceLabelsTreeView.ItemsSource = _labelViewModels;
                            break;
                    }
                }
                else if (this.EditedSelectedLabelSourceViewModel.Type == LabelSourceViewModelType.UseLabelCode)
                {
                    // Selecting the text before focusing lets typing replace the existing code.
                    LabelCodeTextBox.SelectAll();
                    LabelCodeTextBox.Focus();
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Escape closes without committing, and Return commits only when OnCanOk agrees. The
            // base handler still runs for every key, because e.Handled is not set here.
            if (e.Key == Key.Escape)
            {
                OnCancel();
            }
            else if (e.Key == Key.Return)
            {
                if (this.OnCanOk())
                {
                    OnOk();
                }
            }

            base.OnKeyDown(e);
        }

        #endregion
        #region EventHandlers

        /// <summary>
        /// Resets both text boxes, then returns early when the template has no data sources. In
        /// that case the source list is never assigned.
        /// </summary>
        private void OnInitialized()
        {
            SchemaFilterTextBox.Text = string.Empty;
            LabelCodeTextBox.Text = "";

            if (Element == null) return;

            if (!Element.OwnerTemplate.DataSources.Any()) return;

            ObservableCollection<LabelSourceViewModel> labelSourceItems = LabelSourceViewModel.CreateCollection(this.UIServices.TemplateController);
            LabelSourceListBox.ItemsSource = labelSourceItems;

            // Cleared first so that assigning the same item again below still counts as a change
            // and triggers a refresh.
            EditedSelectedLabelSourceViewModel = null;

            if (Element.Value != null)
            {
                LabelSourceType origin;
                string labelSource, pathToLabelValue;
                // The parse result is not checked; only the out values origin, labelSource and
                // pathToLabelValue are used below.
                LabelValueHelper.TryParseLabelValueOrigin(Element.Value, out origin, out labelSource, out pathToLabelValue);

                switch (origin)
                {
                    case LabelSourceType.SpecifiedByCodeOnly:
                        // First throws if the list contains no label-code item. The code text
                        // comes from the owner's selected label value, or is empty when there is
                        // none.
                        EditedSelectedLabelSourceViewModel = labelSourceItems.First(dsvm =>
                            dsvm.Type == LabelSourceViewModelType.UseLabelCode);
                        LabelCodeTextBox.Text = OwnerLabelPicker.SelectedLabelValueViewModel?.LabelValue.Code ?? "";
                        break;
                    case LabelSourceType.CustomLabelSection:
                        // Prefers the custom section named in the stored value, then the first
                        // custom section, then the label-code entry. For example, a value from a
                        // section "B" that no longer exists, with only section "A" listed, selects
                        // "A".
                        var dsvm = labelSourceItems.FirstOrDefault(dsvm =>
                                   dsvm.Type == LabelSourceViewModelType.CustomLabelSection && dsvm.Name.Equals(labelSource));

                        if (dsvm == null)
                        {
                            dsvm = labelSourceItems.FirstOrDefault(dsvm => dsvm.Type == LabelSourceViewModelType.CustomLabelSection);
                        }

                        EditedSelectedLabelSourceViewModel = dsvm;
                        if (EditedSelectedLabelSourceViewModel != null) break;
                        EditedSelectedLabelSourceViewModel = labelSourceItems.First(dsvm =>
                            dsvm.Type == LabelSourceViewModelType.UseLabelCode);
                        LabelCodeTextBox.Text = OwnerLabelPicker.SelectedLabelValueViewModel?.LabelValue.Code ?? "";
                        break;
                    case LabelSourceType.DataSource:
                        // Matches the data source by name. If no list item ends up selected, the
                        // default block below chooses one.
                        DataSource selectedDataSource = this.ReportTemplate.DataSources.FirstOrDefault(ds => ds.Name.Equals(labelSource));
                        EditedSelectedLabelSourceViewModel = labelSourceItems
                            .FirstOrDefault(dsvm => dsvm.Type == LabelSourceViewModelType.DataSource && dsvm.DataSource == selectedDataSource);
                        break;
                }
            }

            if (EditedSelectedLabelSourceViewModel == null)
            {
                // The default is the data source whose IsPrimary attached value is true, otherwise
                // the first data source of the template. The matching list item is then selected.
                DataSource selectedDataSource = this.ReportTemplate.DataSources.FirstOrDefault(ds => ds.GetAttachedPropertyValue<DataSource, bool>(AttachedProperties.IsPrimary))
                    ?? this.ReportTemplate.DataSources.FirstOrDefault();

                EditedSelectedLabelSourceViewModel = labelSourceItems.FirstOrDefault(dsvm =>
                    dsvm.Type == LabelSourceViewModelType.DataSource && dsvm.DataSource == selectedDataSource);
            }

            // Makes sure the tree holds the items for the final source before the preselection
            // below reads _labelViewModels.
            RefreshDropDown();

            // A label-code source needs no tree selection, because its text box was already filled
            // above.
            if (EditedSelectedLabelSourceViewModel.Type == LabelSourceViewModelType.CustomLabelSection)
            {
                this.SelectCustomLabelSectionLabelTreeViewItem();
            }
            else if (EditedSelectedLabelSourceViewModel.Type == LabelSourceViewModelType.DataSource)
            {
                this.SelectDataSourceLabelTreeViewItem();
            }
        }

        /// <summary>
        /// Builds a LabelValue according to the source type and always hands it to the owner. A
        /// blank code or a missing label passes null, and an unknown type throws.
        /// </summary>
        private void CommitSelection()
        {
            LabelValue labelValue = null;

            if (this.EditedSelectedLabelSourceViewModel != null)
            {
                switch (EditedSelectedLabelSourceViewModel.Type)
                {
                    case LabelSourceViewModelType.UseLabelCode:
                        if (!string.IsNullOrWhiteSpace(LabelCodeTextBox.Text))
                            labelValue = new LabelValue(LabelCodeTextBox.Text);
                        break;
                    case LabelSourceViewModelType.CustomLabelSection:
                        if (this.EditedSelectedLabelViewModel?.Label != null)
                        {
                            // The origin for a custom-section label is composed with neither a
                            // data source nor a path.
                            string labelValueOrigin = LabelValueHelper.ComposeLabelValueOriginFromLegacySerializationParts(false, null, null);
                            labelValue = new LabelValue(this.EditedSelectedLabelViewModel.Label.Code, this.EditedSelectedLabelViewModel.LabelDisplayName, labelValueOrigin);
                        }
                        break;
                    case LabelSourceViewModelType.DataSource:
                        if (this.EditedSelectedLabelViewModel?.Label != null)
                        {
                            string dataPath;
                            // Falls back to an empty path when the selected label is not a schema
                            // node.
                            if (!this.TryGetDataPathForSelectedDataSourceLabel(out dataPath))
                                dataPath = string.Empty;

                            // Inside this case the type is DataSource, so the origin records the
                            // source item's Name.
                            string dataSource = this.EditedSelectedLabelSourceViewModel.Type == LabelSourceViewModelType.DataSource ?
                                this.EditedSelectedLabelSourceViewModel.Name :
                                null;

                            string labelValueOrigin = LabelValueHelper.ComposeLabelValueOriginFromLegacySerializationParts(false, dataSource, dataPath);
                            labelValue = new LabelValue(this.EditedSelectedLabelViewModel.Label.Code, this.EditedSelectedLabelViewModel.LabelDisplayName, labelValueOrigin);
                        }
                        break;
                    default:
                        throw new Exception($"Invalid {nameof(LabelSourceViewModelType)} value '{EditedSelectedLabelSourceViewModel.Type}'");
                }
            }

            OwnerLabelPicker.CommitSelection(labelValue);
        }

        /// <summary>
        /// Returns quietly unless the element has a value with a code and a data source is
        /// selected. Otherwise it parses the stored path and asks the first entry of
        /// _labelViewModels to select it; for DxS that entry is a root not shown in the tree.
        /// </summary>
        private void SelectDataSourceLabelTreeViewItem()
        {
            if (Element.Value == null)
                return;

            if (this.EditedSelectedLabelSourceViewModel == null)
                return;

            if (this.EditedSelectedLabelSourceViewModel.Type != LabelSourceViewModelType.DataSource)
                return;

            if (string.IsNullOrEmpty(Element.Value.Code))
                return;

            if (_labelViewModels == null)
                return;

            LabelSourceType dataSourceType;
            string labelSource, actualPath;
            LabelValueHelper.TryParseLabelValueOrigin(Element.Value, out dataSourceType, out labelSource, out actualPath);

            var labelViewModel = _labelViewModels.FirstOrDefault() as IDataSchemaNodeViewModel;
            if (labelViewModel == null)
                return;

            labelViewModel.SelectSchemaPath(actualPath);
        }

        private void SelectCustomLabelSectionLabelTreeViewItem()
        {
            if (Element.Value == null)
                return;

            // The cast expects a collection built for a custom section. Labels are matched by
            // Code, and when several share a code the first one wins.
            CustomLabelViewModel selectedLabelViewModel = _labelViewModels.Cast<CustomLabelViewModel>()
                .FirstOrDefault(lvm => lvm.Label != null && lvm.Label.Code == Element.Value.Code);

            if (selectedLabelViewModel != null)
                selectedLabelViewModel.IsSelected = true;
        }

        private void DataSourceLabelsTreeView_TreeViewItemSelected(object sender, RoutedEventArgs e)
        {
            // Returns when no TreeViewItem is found on the event route. Items whose DataContext is
            // not an ILabelViewModel leave the previous selection in place.
            if (!UtilityMethods.GetObjectOnRoutedEventBoubbleRoute(e, out TreeViewItem tvi))
                return;

            if (!(tvi.DataContext is ILabelViewModel labelViewModel))
                return;

            this.EditedSelectedLabelViewModel = labelViewModel;
            // Scrolls the selected item into view, which also covers items selected from code
            // during preselection.
            tvi.BringIntoView();
        }

        private void DataSourceLabelsTreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click on any tree item commits when OnCanOk allows it; the item itself is
            // only needed to confirm the click hit one.
            if (!UtilityMethods.GetObjectOnRoutedEventBoubbleRoute(e, out TreeViewItem tvi))
                return;

            if (this.OnCanOk())
            {
                OnOk();
            }
        }

        private void SchemaFilterTextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (SchemaFilterTextBox.IsVisible)
            {
                // Focus is queued on the dispatcher instead of being set inside the visibility
                // change callback.
                this.Dispatcher.BeginInvoke(new Action(() => SchemaFilterTextBox.Focus()));
            }
        }

        private void LabelCodeTextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (LabelCodeTextBox.IsVisible)
            {
                this.Dispatcher.BeginInvoke(new Action(() => LabelCodeTextBox.Focus()));
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Returns the schema path of the selected label when it is a schema node. It returns false
        /// with a null path for any other label.
        /// </summary>
        private bool TryGetDataPathForSelectedDataSourceLabel(out string path)
        {
            if (this.EditedSelectedLabelViewModel is IDataSchemaNodeViewModel labelViewModel)
            {
                path = labelViewModel.GetSchemaPath();
                return true;
            }

            path = null;
            return false;
        }

        /// <summary>
        /// Allows OK only with a selected source. A label-code source needs non-blank text, and
        /// sections or data sources need a selected label whose Label is non-null. Any other type
        /// returns false.
        /// </summary>
        private bool OnCanOk()
        {
            if (this.EditedSelectedLabelSourceViewModel == null)
                return false;

            switch (this.EditedSelectedLabelSourceViewModel.Type)
            {
                case LabelSourceViewModelType.UseLabelCode:
                    return !string.IsNullOrWhiteSpace(LabelCodeTextBox.Text);
                case LabelSourceViewModelType.CustomLabelSection:
                case LabelSourceViewModelType.DataSource:
                    {
                        return this.EditedSelectedLabelViewModel is { Label: not null };
                    }
            }

            return false;
        }

        /// <summary>
        /// Return, double-click and OkCommand all end here, and this only commits.
        /// </summary>
        private void OnOk()
        {
            CommitSelection();
        }

        private void OnCancel()
        {
            // Cancel only closes the popup and commits nothing; the next OnInitialized resets the
            // text boxes and selection.
            OwnerLabelPicker.IsPopupOpen = false;
        }

        #endregion

        #region Commands

        private ICommand _okCommand;
        /// <summary>
        /// Created on first access and reused afterwards, with OnCanOk passed as its can-execute
        /// check.
        /// </summary>
        public ICommand OkCommand => _okCommand ?? (_okCommand = new RelayCommand(OnOk, OnCanOk));

        private ICommand _cancelCommand;
        public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new RelayCommand(OnCancel));

        #endregion
    }
}
