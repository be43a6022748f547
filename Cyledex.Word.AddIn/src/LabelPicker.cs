/*
 * A WPF control that displays the label held by a bound element and, while IsEditing is true, lets
 * the user pick a replacement from label sections, data-section schema trees, or a typed code.
 * Setting Element copies Element.Value into LabelValue, and every LabelValue change reruns
 * RefreshBase to fill LabelCode and LabelName. Turning IsEditing on builds the section list,
 * preselects a section from the current value, fills the drop-down and selects the matching tree
 * node. Turning it off either writes a new LabelValue back to Element.Value or, when
 * _isEditingCanceled is set, only refreshes the display. OK, Enter and double-click clear that
 * flag before closing; Escape and Cancel set it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Cyledex.Word.AddIn.Model;
using Cyledex.Word.AddIn.Model.Data;
using Cyledex.Word.AddIn.Model.Data.Xml;
using Cyledex.Word.AddIn.ViewModels;
using Cyledex.Wpf.Shared;

namespace Cyledex.Word.AddIn
{
    internal partial class LabelPicker : UserControl
    {
        /// <summary>
        /// Top-level view models built by the last RefreshDropDown for a label or data section, and
        /// searched by SelectPathInTreeView; choosing the typed-code section does not reassign
        /// them.
        /// </summary>
        IEnumerable<AxLabelViewModel> _axLabelViewModels;
        /// <summary>
        /// Read when IsEditing turns false, where true discards the pending pick. Editing sets it
        /// to true on open, so any close that does not pass through a commit path is discarded.
        /// </summary>
        bool _isEditingCanceled;
        /// <summary>
        /// True only while OnIsEditingPropertyChanged rebuilds the section list and preselects a
        /// section, so OnSectionChanged does not clear the pending label or rebuild the drop-down
        /// mid-setup.
        /// </summary>
        bool _isSelectedSectionChangedSuppressed;

        /// <summary>
        /// Its change callback copies Element.Value into LabelValue, or clears LabelValue when
        /// Element is null.
        /// </summary>
        public static readonly DependencyProperty ElementProperty =
            DependencyProperty.Register("Element", typeof(LabelElement), typeof(LabelPicker), new PropertyMetadata(OnElementPropertyChanged));
        /// <summary>
        /// Binds two-way by default, and every change reruns RefreshBase.
        /// </summary>
        public static readonly DependencyProperty LabelValueProperty =
            DependencyProperty.Register("LabelValue", typeof(LabelValue), typeof(LabelPicker), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnLabelValuePropertyChanged));
        /// <summary>
        /// Display output written by RefreshBase; it is null for manually entered codes.
        /// </summary>
        public static readonly DependencyProperty LabelNameProperty =
            DependencyProperty.Register("LabelName", typeof(string), typeof(LabelPicker));
        /// <summary>
        /// Display output written by RefreshBase: the resolved code, the typed code, "???" or an
        /// empty string.
        /// </summary>
        public static readonly DependencyProperty LabelCodeProperty =
            DependencyProperty.Register("LabelCode", typeof(string), typeof(LabelPicker));
        /// <summary>
        /// Has no change callback; section changes reach this control through the list's
        /// SelectionChanged handler instead.
        /// </summary>
        public static readonly DependencyProperty SelectedSectionViewModelProperty =
            DependencyProperty.Register("SelectedSectionViewModel", typeof(AxLabelSourceViewModel), typeof(LabelPicker));
        public static readonly DependencyProperty SelectedLabelViewModelProperty =
            DependencyProperty.Register("SelectedLabelViewModel", typeof(AxLabelViewModel), typeof(LabelPicker));
        /// <summary>
        /// Its callback does all the work of opening an edit session and of committing or
        /// discarding it.
        /// </summary>
        public static readonly DependencyProperty IsEditingProperty =
          DependencyProperty.Register("IsEditing", typeof(bool), typeof(LabelPicker), new PropertyMetadata(OnIsEditingPropertyChanged));

        public LabelPicker()
        {
            InitializeComponent();

            // Makes the control its own focus scope, so keyboard focus inside it is tracked apart
            // from the host window's focus.
            FocusManager.SetIsFocusScope(this, true);
            // IsEditing is still false here, so this only hides both drop-down panels.
            RefreshDropDown();
            DropDownPopup.Opened += Popup_Opened;
            DropDownPopup.Closed += Popup_Closed;
            DropDownPopup.IsKeyboardFocusWithinChanged += Popup_IsKeyboardFocusWithinChanged;
            IsEnabledChanged += BindingControl_IsEnabledChanged;
        }

        public LabelElement Element
        {
            get { return (LabelElement)GetValue(ElementProperty); }
            set { SetValue(ElementProperty, value); }
        }

        public LabelValue LabelValue
        {
            get { return (LabelValue)GetValue(LabelValueProperty); }
            set { SetValue(LabelValueProperty, value); }
        }

        public string LabelName
        {
            get { return (string)GetValue(LabelNameProperty); }
            set { SetValue(LabelNameProperty, value); }
        }

        public string LabelCode
        {
            get { return (string)GetValue(LabelCodeProperty); }
            set { SetValue(LabelCodeProperty, value); }
        }

        public AxLabelSourceViewModel SelectedSectionViewModel
        {
            get { return (AxLabelSourceViewModel)GetValue(SelectedSectionViewModelProperty); }
            set { SetValue(SelectedSectionViewModelProperty, value); }
        }

        public AxLabelViewModel SelectedLabelViewModel
        {
            get { return (AxLabelViewModel)GetValue(SelectedLabelViewModelProperty); }
            set { SetValue(SelectedLabelViewModelProperty, value); }
        }

        public bool IsEditing
        {
            get { return (bool)GetValue(IsEditingProperty); }
            set { SetValue(IsEditingProperty, value); }
        }

        /// <summary>
        /// The pending label belonged to the previous section, so it is cleared before the
        /// drop-down is rebuilt for the newly chosen one.
        /// </summary>
        void OnSectionChanged()
        {
            if(_isSelectedSectionChangedSuppressed)
                return;
            var selectedSectionViewModel = lsb_LabelSource.SelectedValue as AxLabelSourceViewModel;
            if(selectedSectionViewModel == null)
                return;
            SelectedLabelViewModel = null;
            RefreshDropDown();
        }

        void RefreshBase()
        {
            // The note is shown only for codes the user typed, since those have no name attached.
            lbl_NoLabelName.Visibility = (LabelValue != null && LabelValue.IsCodeManuallyEntered) ? Visibility.Visible : Visibility.Collapsed;
            // Hidden rather than Collapsed keeps the display area's layout space when no value is
            // set.
            if(LabelValue != null)
                grid_Display.Visibility = Visibility.Visible;
            else
                grid_Display.Visibility = Visibility.Hidden;

            if(LabelValue != null)
            {
                // A typed code is shown exactly as entered and has no name.
                if(LabelValue.IsCodeManuallyEntered)
                {
                    LabelCode = LabelValue.Code;
                    LabelName = null;
                }
                else
                {
                    // A stored code is shown only if the package manager still resolves it;
                    // otherwise "???" appears. The name always comes from the stored value, not
                    // from the looked-up label.
                    AxLabel label;
                    if(!string.IsNullOrEmpty(LabelValue.Code) && Element.OwnerAddInDocument.AxDataSourcePackageManager.TryGetLabel(LabelValue.Code, out label))
                        LabelCode = label.Code;
                    else
                        LabelCode = "???";
                    LabelName = LabelValue.LabelName;
                }
            }
            else
            {
                // With no value, both outputs become empty strings rather than null.
                LabelCode = "";
                LabelName = "";
            }
        }

        void RefreshDropDown()
        {
            // Both panels are hidden first, so at most the one matching the section type is
            // visible, and none is shown outside editing.
            trv_Labels.Visibility = Visibility.Hidden;
            grid_UseLabelCode.Visibility = Visibility.Hidden;
            if(IsEditing && SelectedSectionViewModel != null)
            {
                // The section type is read from the list's SelectedItem, although the guard above
                // tests SelectedSectionViewModel.
                var selectedSectionVM = (AxLabelSourceViewModel)lsb_LabelSource.SelectedItem;
                if(selectedSectionVM.Type == AxLabelSourceViewModelType.LabelSection)
                {
                    _axLabelViewModels = AxLabelViewModel.CreateLabelSection(Element.OwnerAddInDocument.AxDataSourcePackageManager, selectedSectionVM.LabelSource);
                    trv_Labels.ItemsSource = _axLabelViewModels;
                    trv_Labels.Visibility = Visibility.Visible;
                }
                else if(selectedSectionVM.Type == AxLabelSourceViewModelType.DataSection)
                {
                    _axLabelViewModels = AxLabelViewModel.CreateDataSection(Element.OwnerAddInDocument.AxDataSourcePackageManager, selectedSectionVM.DataSectionType.Value);
                    // The tree shows the children of the data-section roots, not the roots
                    // themselves; SelectPathInTreeView flattens the same way, so its first path
                    // step is matched at this level.
                    IEnumerable<AxLabelViewModel> allNodesByLevelOrder = _axLabelViewModels.SelectMany(vm => vm.Children.Cast<AxLabelViewModel>()).ToArray();
                    trv_Labels.ItemsSource = allNodesByLevelOrder;
                    trv_Labels.Visibility = Visibility.Visible;
                }
                else if(selectedSectionVM.Type == AxLabelSourceViewModelType.UseLabelCode)
                {
                    // The box is prefilled with the current code and fully selected, so typing
                    // replaces it.
                    txt_LabelCode.Text = LabelCode;
                    grid_UseLabelCode.Visibility = Visibility.Visible;
                    txt_LabelCode.SelectAll();
                    txt_LabelCode.Focus();
                }
            }
        }

        void SelectPathInTreeView()
        {
            if(LabelValue == null)
                return;

            if(SelectedSectionViewModel.Type == AxLabelSourceViewModelType.LabelSection)
            {
                var selectedVm = _axLabelViewModels.FirstOrDefault(lvm => lvm.Label != null && lvm.Label.Code == LabelValue.Code);
                if(selectedVm != null)
                    selectedVm.IsSelected = true;
            }
            else if(!string.IsNullOrEmpty(LabelValue.DataXPath))
            {
                if(_axLabelViewModels == null)
                    return;

                var xPathParts = LabelValue.DataXPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                IEnumerable<AxLabelViewModel> allNodesByLevelOrder = _axLabelViewModels.SelectMany(dxsnvm => dxsnvm.Children.Cast<AxLabelViewModel>()).ToArray();

                for(var i = 0; i < xPathParts.Length; i++)
                {
                    var pathPart = xPathParts[i];
                    AxLabelViewModel matchingVm;
                    // A leading '@' marks an attribute step; it is stripped before comparing with
                    // QualifiedName, and only DxsAttribute nodes are considered.
                    if(pathPart[0] == '@')
                    {
                        pathPart = pathPart.Substring(1);
                        matchingVm = allNodesByLevelOrder.SingleOrDefault(vm => vm.DxsNode is DxsAttribute && vm.DxsNode.QualifiedName.Equals(pathPart));
                    }
                    else
                    {
                        matchingVm = allNodesByLevelOrder.SingleOrDefault(vm => vm.DxsNode is DxsElement && vm.DxsNode.QualifiedName.Equals(pathPart));
                    }

                    if(matchingVm == null)
                        return;

                    if(i == xPathParts.Length - 1)
                    {
                        matchingVm.IsSelected = true;
                        return;
                    }

                    // Each intermediate node is expanded so the final selected node lies in an
                    // open branch; the search then moves down to its children.
                    matchingVm.IsExpanded = true;
                    allNodesByLevelOrder = matchingVm.Children.Cast<AxLabelViewModel>();
                }
            }
        }

        /// <summary>
        /// Commit is allowed for a typed code only when the text is non-empty, and otherwise only
        /// when the pending tree node carries a Label.
        /// </summary>
        bool CanCommitCurrentSelection()
        {
            if(SelectedSectionViewModel == null)
                return false;

            if(SelectedSectionViewModel.Type == AxLabelSourceViewModelType.UseLabelCode)
                return !string.IsNullOrEmpty(txt_LabelCode.Text);
            else
                return SelectedLabelViewModel != null && SelectedLabelViewModel.Label != null;
        }

        /// <summary>
        /// Escape always discards. Enter commits only when CanCommitCurrentSelection allows it, and
        /// otherwise does nothing. The base handler runs in every case.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if(IsEditing)
            {
                if(e.Key == Key.Escape)
                {
                    _isEditingCanceled = true;
                    IsEditing = false;
                }
                else if(e.Key == Key.Enter && CanCommitCurrentSelection())
                {
                    _isEditingCanceled = false;
                    IsEditing = false;
                }
            }
            base.OnKeyDown(e);
        }

        static void OnElementPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = (LabelPicker)sender;
            // Clearing LabelValue reruns RefreshBase, which blanks the display.
            if(ctrl.Element == null)
            {
                ctrl.LabelValue = null;
                return;
            }

            ctrl.LabelValue = ctrl.Element.Value;
        }

        static void OnLabelValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = (LabelPicker)sender;
            ctrl.RefreshBase();
        }

        static void OnIsEditingPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = (LabelPicker)sender;
            // Without an element there is no document to read sections from, so the change is
            // ignored.
            if(ctrl.Element == null)
                return;

            if(ctrl.IsEditing)
            {
                // With no data sources, editing is switched straight back off; that re-enters this
                // callback in the closing branch with the cancel flag set, so only the display is
                // refreshed.
                if(!ctrl.Element.OwnerAddInDocument.DataSources.Any())
                {
                    ctrl._isEditingCanceled = true;
                    ctrl.IsEditing = false;
                    return;
                }
                
                // Editing starts as cancelled, so only an explicit commit stores a new value.
                ctrl._isEditingCanceled = true;
                ctrl._isSelectedSectionChangedSuppressed = true;

                var sourceViewModels = AxLabelSourceViewModel.CreateList(ctrl.Element.OwnerAddInDocument.AxDataSourcePackageManager);
                ctrl.lsb_LabelSource.ItemsSource = sourceViewModels;

                if(ctrl.LabelValue != null)
                {
                    // A value with a code but no data section opens on the label section that owns
                    // the label. If the code does not resolve or has no section, it opens on the
                    // typed-code entry.
                    if(ctrl.LabelValue.DataSectionType == AxDataSectionType.None && !string.IsNullOrEmpty(ctrl.LabelValue.Code))
                    {
                        AxLabel label;
                        if(ctrl.Element.OwnerAddInDocument.AxDataSourcePackageManager.TryGetLabel(ctrl.LabelValue.Code, out label) && label.Section != null)
                            ctrl.SelectedSectionViewModel = sourceViewModels.First(dsvm => dsvm.LabelSource.Equals(label.Section));
                        else
                            ctrl.SelectedSectionViewModel = sourceViewModels.First(dsvm => dsvm.Type == AxLabelSourceViewModelType.UseLabelCode);
                    }
                    else if(ctrl.LabelValue.DataSectionType != AxDataSectionType.None)
                    {
                        // A data-bound value opens on the section with the same data-section type.
                        ctrl.SelectedSectionViewModel = sourceViewModels.First(dsvm => dsvm.DataSectionType.HasValue && dsvm.DataSectionType.Value == ctrl.LabelValue.DataSectionType);
                    }
                }
                // Main data is the fallback only when no section is set; a section left from an
                // earlier session that was not cleared stays selected.
                if(ctrl.SelectedSectionViewModel == null)
                    ctrl.SelectedSectionViewModel = sourceViewModels.First(dsvm => dsvm.DataSectionType.HasValue && dsvm.DataSectionType.Value == AxDataSectionType.MainData);

                ctrl._isSelectedSectionChangedSuppressed = false;

                // The drop-down is built only after the section is fixed, and the stored value is
                // then located in it.
                ctrl.RefreshDropDown();
                ctrl.SelectPathInTreeView();
            }
            else
            {
                if(!ctrl._isEditingCanceled)
                {
                    // A typed code becomes a manual value with no name, no data section and no
                    // XPath. Assigning LabelValue refreshes the display before the element is
                    // updated, and the box is then cleared.
                    if(ctrl.SelectedSectionViewModel.Type == AxLabelSourceViewModelType.UseLabelCode)
                    {
                        ctrl.LabelValue = new LabelValue(null, AxDataSectionType.None, null, ctrl.txt_LabelCode.Text, true);
                        ctrl.Element.Value = ctrl.LabelValue;
                        ctrl.txt_LabelCode.Text = null;
                    }
                    else if(ctrl.SelectedLabelViewModel != null && ctrl.SelectedLabelViewModel.Label != null)
                    {
                        // The data-section type and XPath are recorded only for data sections;
                        // label sections store None and null. The section and pending label are
                        // then cleared, so the next session starts again from LabelValue.
                        ctrl.LabelValue = new LabelValue(
                            ctrl.SelectedLabelViewModel.LabelName,
                            ctrl.SelectedSectionViewModel.Type == AxLabelSourceViewModelType.DataSection ?
                            ctrl.SelectedSectionViewModel.DataSectionType.Value : AxDataSectionType.None,
                            ctrl.SelectedSectionViewModel.Type == AxLabelSourceViewModelType.DataSection ? ctrl.GetDataXPathForSelectedLabel() : null,
                            ctrl.SelectedLabelViewModel.Label != null ? ctrl.SelectedLabelViewModel.Label.Code : null,
                            false
                            );
                        ctrl.Element.Value = ctrl.LabelValue;
                        ctrl.SelectedSectionViewModel = null;
                        ctrl.SelectedLabelViewModel = null;
                    }
                }
                // The tree's selection is cleared on every close, whether committed or cancelled.
                if(ctrl.trv_Labels.SelectedItem != null)
                {
                    ((AxLabelViewModel)ctrl.trv_Labels.SelectedItem).IsSelected = false;
                }
                // On cancel, this restores the display from the unchanged LabelValue.
                ctrl.RefreshBase();
            }
        }

        private void lsb_LabelSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes while the control is not visible are ignored.
            if(!IsVisible)
                return;

            OnSectionChanged();
        }

        /// <summary>
        /// Takes the same commit path as Enter and double-click.
        /// </summary>
        private void cmd_Ok_Click(object sender, RoutedEventArgs e)
        {
            if(!CanCommitCurrentSelection())
                return;

            _isEditingCanceled = false;
            IsEditing = false;
        }

        private void cmd_Cancel_Click(object sender, RoutedEventArgs e)
        {
            _isEditingCanceled = true;
            IsEditing = false;
        }

        /// <summary>
        /// Clicking only records the node as pending; nothing is stored until a commit.
        /// </summary>
        private void tvi_Xml_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            var xmlElementVm = ((TreeViewItem)sender).DataContext as AxLabelViewModel;
            if(xmlElementVm == null)
                return;

            SelectTmpLabel(xmlElementVm);
        }

        private void tvi_Xml_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var tvi = e.OriginalSource as TreeViewItem;
            if(tvi == null)
                return;

            // Key.Return and Key.Enter are the same key, and this preview handler runs before
            // OnKeyDown. The node is therefore selected and recorded first, and the same keystroke
            // can then commit it.
            if(e.Key == Key.Return)
            {
                tvi.IsSelected = true;
                var selected = trv_Labels.SelectedItem as AxLabelViewModel;
                if(selected == null)
                    return;

                SelectTmpLabel(selected);
            }
        }

        void SelectTmpLabel(AxLabelViewModel selectedViewModel)
        {
            SelectedLabelViewModel = selectedViewModel;
        }

        /// <summary>
        /// Builds the XPath from the first schema object of the section's data source to the
        /// pending node. It returns null outside data sections, without a node, or when that first
        /// object is not a DxsElement.
        /// </summary>
        string GetDataXPathForSelectedLabel()
        {
            if(SelectedSectionViewModel != null && SelectedSectionViewModel.Type == AxLabelSourceViewModelType.DataSection && SelectedLabelViewModel != null && SelectedLabelViewModel.DxsNode != null)
            {
                var dxsedRootElement = SelectedSectionViewModel.DataSource.SchemaObject.AsDXS().FirstOrDefault() as DxsElement;
                if(dxsedRootElement != null)
                    return dxsedRootElement.GetXPath(SelectedLabelViewModel.DxsNode);
            }

            return null;
        }

        /// <summary>
        /// A double-click commits just as OK does, and is ignored while nothing committable is
        /// pending.
        /// </summary>
        private void tvi_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if(!CanCommitCurrentSelection())
                return;

            _isEditingCanceled = false;
            IsEditing = false;
        }

        private void trv_TreeViewItemSelected(object sender, RoutedEventArgs e)
        {
            var tvi = e.OriginalSource as TreeViewItem;
            if(tvi == null)
                return;

            // Scrolls nodes that SelectPathInTreeView selected deep in the tree into view.
            tvi.BringIntoView();
        }

        void Popup_Opened(object sender, EventArgs e)
        {
            // Pins the border to its measured height while open; Popup_Closed restores automatic
            // sizing with NaN.
            DropDownBorder.Height = DropDownBorder.ActualHeight;
            if(SelectedSectionViewModel.Type != AxLabelSourceViewModelType.UseLabelCode)
            {
                // Gives Win32 focus to the window hosting the tree, or to the text box's window in
                // typed-code mode, so keys reach the popup rather than Word.
                var source = (HwndSource)PresentationSource.FromVisual(trv_Labels);
                if(source != null)
                    Win32Helpers.SetFocus(source.Handle);
            }
            else
            {
                var source = (HwndSource)PresentationSource.FromVisual(txt_LabelCode);
                if(source != null)
                    Win32Helpers.SetFocus(source.Handle);
            }

            // Keyboard focus then moves from the section list to the next focusable element.
            lsb_LabelSource.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        void Popup_Closed(object sender, EventArgs e)
        {
            DropDownBorder.Height = double.NaN;
            // Returns focus to Word's active document window, if there is one.
            if(Globals.ThisAddIn.Application.ActiveWindow != null)
                Globals.ThisAddIn.Application.ActiveWindow.SetFocus();
        }

        void Popup_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // If keyboard focus leaves while the popup is still open, Win32 focus is pulled back
            // to the tree's window.
            if((bool)e.NewValue == false)
            {
                if(DropDownPopup.IsOpen)
                {
                    var source = (HwndSource)PresentationSource.FromVisual(trv_Labels);
                    if(source != null)
                        Win32Helpers.SetFocus(source.Handle);
                }
            }
        }

        void BindingControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Disabled state is shown by dimming only the display area, to 0.4 opacity.
            if(IsEnabled)
                grid_Display.Opacity = 1.0;
            else
                grid_Display.Opacity = 0.4;
        }

        void Source_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var panel = sender as Panel;
            if(panel != null)
            {
                // The panel holding keyboard focus gets the highlight brush; on leaving, the local
                // value is cleared so the styled background returns.
                if(panel.IsKeyboardFocusWithin)
                    panel.Background = (Brush)FindResource("HighlightedPanelSectionBrush");
                else
                    panel.ClearValue(BackgroundProperty);
            }
        }

        private void mi_CopyLabelCodeToClipboard_Click(object sender, RoutedEventArgs e)
        {
            // Warns instead of copying when no value is set or its code is empty; typed codes are
            // copied like resolved ones.
            if(LabelValue == null)
            {
                NotificationBox.ShowWarning("Label is not set.");
                return;
            }
            if(string.IsNullOrEmpty(LabelValue.Code))
            {
                NotificationBox.ShowWarning("Label code is unknown.");
                return;
            }
            Clipboard.SetData(DataFormats.UnicodeText, LabelValue.Code);
        }
    }
}
