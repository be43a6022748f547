/*
 * Edits the data binding of one element. Outside edit mode it shows the committed Binding; in edit
 * mode it works on a separate TempBinding, lists the candidate sources, and shows one schema tree
 * that matches the data kind. Turning IsEditing on prepares TempBinding and the source list.
 * RefreshUI then builds the tree view models, and SelectPathInTreeView expands the tree to the
 * current path. Picking tree items or typing writes TempBinding.Path. Turning IsEditing off copies
 * TempBinding into Binding unless _isEditingCanceled is set, so every exit path sets that flag
 * before it clears IsEditing.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Cyledex.Word.AddIn.Model;
using Cyledex.Word.AddIn.Model.Data;
using Cyledex.Word.AddIn.Model.Data.Dts;
using Cyledex.Word.AddIn.Model.Data.Net;
using Cyledex.Word.AddIn.Model.Data.Xml;
using Cyledex.Word.AddIn.ProductModel;
using Cyledex.Word.AddIn.ViewModels;
using Cyledex.Wpf.Shared;
using Microsoft.Office.Core;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;

namespace Cyledex.Word.AddIn
{
    #region BindingControlNew

    /// <summary>
    /// Interaction logic for BindingControl.xaml
    /// </summary>
    internal partial class BindingControlNew : UserControl
    {
        #region constructors

        /// <summary>
        /// At construction IsEditing is false, so RefreshUI only collapses the trees and sets the
        /// source layout and the display visibility.
        /// </summary>
        public BindingControlNew()
        {
            InitializeComponent();

            // Makes the control its own focus scope, so the logical focus of the path box and
            // trees is tracked apart from the host window's.
            FocusManager.SetIsFocusScope(this, true);

            RefreshUI();

            DropDownPopup.Opened += Popup_Opened;
            DropDownPopup.Closed += Popup_Closed;
            DropDownPopup.IsKeyboardFocusWithinChanged += Popup_IsKeyboardFocusWithinChanged;

            IsEnabledChanged += BindingControl_IsEnabledChanged;

            // Registered with handledEventsToo set to true, so txt_Path_KeyDown still sees Up and
            // Down after the TextBox has marked them handled for caret movement.
            txt_Path.AddHandler(KeyDownEvent, new KeyEventHandler(txt_Path_KeyDown), true);
        }

        #endregion

        #region DependencyProperty Element

        /// <summary>
        /// Element whose binding is edited; its OwnerAddInDocument supplies the data sources, and
        /// it offers the possible binding sources.
        /// </summary>
        public static readonly DependencyProperty ElementProperty =
            DependencyProperty.Register(
                "Element", typeof(IElement), typeof(BindingControlNew),
                new PropertyMetadata(OnElementPropertyChanged));

        private static void OnElementPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            BindingControlNew ctrl = (BindingControlNew)sender;
        }

        public IElement Element
        {
            get { return (IElement)GetValue(ElementProperty); }
            set { SetValue(ElementProperty, value); }
        }

        #endregion

        #region DependencyProperty Binding

        /// <summary>
        /// Committed binding. It binds two-way by default, so a commit written here flows back to
        /// whatever the host bound it to.
        /// </summary>
        public static readonly DependencyProperty BindingProperty =
            DependencyProperty.Register(
                "Binding", typeof(IBinding), typeof(BindingControlNew),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    new PropertyChangedCallback(OnBindingPropertyChanged)));

        /// <summary>
        /// Moves the PropertyChanged subscription from the old binding to the new one, so a later
        /// change of Source on the current binding redraws the control.
        /// </summary>
        private static void OnBindingPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            BindingControlNew ctrl = (BindingControlNew)sender;
            if (e.OldValue != null)
                ((IBinding)e.OldValue).PropertyChanged -= ctrl.BindingControl_PropertyChanged;
            if (e.NewValue != null)
                ((IBinding)e.NewValue).PropertyChanged += ctrl.BindingControl_PropertyChanged;

            // RefreshUI throws for an unsupported data kind; the exception is swallowed here so
            // that assigning Binding does not fail.
            try
            {
                ctrl.RefreshUI();
            }
            catch
            {
            }
        }

        public IBinding Binding
        {
            get { return (IBinding)GetValue(BindingProperty); }
            set { SetValue(BindingProperty, value); }
        }

        #endregion

        #region DependencyProperty TempBinding

        /// <summary>
        /// Working copy used only while editing. The path text box writes into it through its Text
        /// binding, which is flushed with UpdateSource before a commit or before the XPath editor
        /// opens.
        /// </summary>
        public static readonly DependencyProperty TempBindingProperty =
            DependencyProperty.Register(
                "TempBinding", typeof(IBinding), typeof(BindingControlNew),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public IBinding TempBinding
        {
            get { return (IBinding)GetValue(TempBindingProperty); }
            set { SetValue(TempBindingProperty, value); }
        }

        #endregion

        #region DependencyProperty IsEditing

        /// <summary>
        /// Toggling this property drives the whole edit cycle through OnIsEditingPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty IsEditingProperty =
            DependencyProperty.Register(
                "IsEditing", typeof(bool), typeof(BindingControlNew),
                new PropertyMetadata(OnIsEditingPropertyChanged));

        public bool IsEditing
        {
            get { return (bool)GetValue(IsEditingProperty); }
            set { SetValue(IsEditingProperty, value); }
        }

        /// <summary>
        /// Single root view model built by RefreshUI for DtsObject sources, and walked by
        /// SelectPathInTreeView_CyledexObject.
        /// </summary>
        private IEnumerable<DtsTypeMemberViewModel> _bindingSourceDtsTypeViewModels;
        /// <summary>
        /// Read when IsEditing turns false: true discards TempBinding, false commits it.
        /// </summary>
        private bool _isEditingCanceled;
        /// <summary>
        /// Set while the source list's ItemsSource is replaced, so the SelectionChanged that
        /// results does not overwrite TempBinding with a new empty-path binding.
        /// </summary>
        private bool _isSelectedSourceChangedSuppressed;

        private static void OnIsEditingPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            BindingControlNew ctrl = (BindingControlNew)sender;
            if (ctrl.Element == null)
                return;

            if (ctrl.IsEditing)
            {
                // Setting IsEditing back to false re-enters this callback with the cancel flag
                // set, so nothing is committed. The return then skips the rest of the setup.
                if (!ctrl.Element.OwnerAddInDocument.DataSources.Any())
                {
                    MessageBox.Show("There is no data source(s) to bind to. First add at least one data source to the template and then try again.",
                                    "Cyledex Toolkit", MessageBoxButton.OK, MessageBoxImage.Warning);
                    ctrl._isEditingCanceled = true;
                    ctrl.IsEditing = false;
                    return;
                }

                // Editing starts as canceled by default. Only the commit paths (Return, OK, and
                // the double-click handlers) clear the flag before ending the edit.
                ctrl._isEditingCanceled = true;
                ctrl._isSelectedSourceChangedSuppressed = true;
                IEnumerable<IBindingSource> possibleBindingSources;
                // With an implicit source, the list holds only the current binding's source, or
                // nothing when there is no binding; RefreshUI also collapses the source column.
                if (ctrl.HasImplicitlySetBindingSource)
                {
                    if(ctrl.Binding != null)
                        ctrl.lsb_BindingSource.ItemsSource = BindingSourceViewModel.CreateList(new IBindingSource[] { ctrl.Binding.Source });
                    else
                        ctrl.lsb_BindingSource.ItemsSource = null;
                }
                else
                {
                    possibleBindingSources = ctrl.Element.GetAllPossibleBindingSources();
                    ctrl.lsb_BindingSource.ItemsSource = BindingSourceViewModel.CreateList(possibleBindingSources);
                }

                // Clones the binding so edits leave the committed binding untouched until commit.
                if (ctrl.Binding != null)
                    ctrl.TempBinding = ctrl.Binding.Clone();
                else
                {
                    ctrl.txt_Path.Text = "";

                    // With no binding yet, a new empty-path binding is made on a default source.
                    // For the product id checked here, that is the first DataContext candidate,
                    // then the document's main data source, then the first candidate. First()
                    // throws when the element offers no possible sources.
                    possibleBindingSources = ctrl.Element.GetAllPossibleBindingSources();
                    IBindingSource bindingSource;
                    if (ProductInfo.This.Id == ProductId.CyledexAx)
                    {
                        bindingSource = possibleBindingSources.OfType<DataContext>().FirstOrDefault();
                        if (bindingSource == null)
                            bindingSource = ctrl.Element.OwnerAddInDocument.AxDataSourcePackageManager.MainDataSource;
                        if (bindingSource == null)
                            bindingSource = possibleBindingSources.First();
                    }
                    else
                        bindingSource = possibleBindingSources.First();
                    ctrl.TempBinding = BindingManager.GetBinding(ctrl.Element, bindingSource, "");
                }

                // TextBox.Select clamps the start to the text length, so this puts the caret at
                // the end of the path.
                ctrl.txt_Path.Select(int.MaxValue, 0);

                ctrl._isSelectedSourceChangedSuppressed = false;
            }
            else
            {
                // Pushes the typed text into TempBinding.Path first, then commits. Assigning
                // Binding resubscribes to PropertyChanged and refreshes through
                // OnBindingPropertyChanged.
                if (!ctrl._isEditingCanceled)
                {
                    var bindingExpression = BindingOperations.GetBindingExpression(ctrl.txt_Path, TextBox.TextProperty);
                    bindingExpression.UpdateSource();
                    ctrl.Binding = ctrl.TempBinding;
                    ctrl.TempBinding = null;
                }

                // Clears the tree selections so the next edit session does not start from a stale
                // selected item.
                if (ctrl.trv_DotNetObjectSchema.SelectedItem != null)
                    ((NetTypeMemberViewModel)ctrl.trv_DotNetObjectSchema.SelectedItem).IsSelected = false;
                if (ctrl.trv_XmlSchema.SelectedItem != null)
                    ((DxsObjectViewModel)ctrl.trv_XmlSchema.SelectedItem).IsSelected = false;
            }

            // In edit mode this builds the tree from TempBinding. Otherwise it only collapses the
            // trees and updates the display.
            ctrl.RefreshUI();

            // Must follow RefreshUI, because the path walk reads the view models that RefreshUI
            // just rebuilt.
            if (ctrl.IsEditing)
                ctrl.SelectPathInTreeView();
        }

        #endregion

        #region DependencyProperty HasImplicitlySetBindingSource

        /// <summary>
        /// When true, the source chooser's row and column are sized to zero and only the binding's
        /// own source is listed. A change re-runs RefreshUI to apply the layout.
        /// </summary>
        public static readonly DependencyProperty HasImplicitlySetBindingSourceProperty =
            DependencyProperty.Register(
                "HasImplicitlySetBindingSource", typeof(bool), typeof(BindingControlNew),
                new FrameworkPropertyMetadata(OnHasImplicitlySetBindingSourcePropertyChanged));

        public bool HasImplicitlySetBindingSource
        {
            get { return (bool)GetValue(HasImplicitlySetBindingSourceProperty); }
            set { SetValue(HasImplicitlySetBindingSourceProperty, value); }
        }

        private static void OnHasImplicitlySetBindingSourcePropertyChanged(DependencyObject sender,
                                                                           DependencyPropertyChangedEventArgs e)
        {
            ((BindingControlNew)sender).RefreshUI();
        }

        #endregion

        #region binding source change

        /// <summary>
        /// Replaces TempBinding with an empty-path binding on the newly picked source, then redraws
        /// the tree for that source's kind. It is ignored while suppressed, or when the list has no
        /// selected value.
        /// </summary>
        private void OnBindingSourceChanged()
        {
            if (!_isSelectedSourceChangedSuppressed &&
                lsb_BindingSource.SelectedValue != null)
            {
                var bindingSource = (IBindingSource)lsb_BindingSource.SelectedValue;
                String path = "";
                this.TempBinding = BindingManager.GetBinding(this.Element, bindingSource, path);

                this.RefreshUI();
            }
        }
        #endregion

        #region UI Refresh

        /// <summary>
        /// Collapses all three trees and both path buttons first, then shows at most one tree,
        /// chosen by TempBinding.DataKind. The last part sizes the source chooser and shows the
        /// committed binding.
        /// </summary>
        private void RefreshUI()
        {
            trv_DotNetObjectSchema.Visibility = Visibility.Collapsed;
            trv_XmlSchema.Visibility = Visibility.Collapsed;
            trv_CyledexObjectSchema.Visibility = Visibility.Collapsed;
            cmd_ClearPath.Visibility = Visibility.Collapsed;
            cmd_EditXPath.Visibility = Visibility.Collapsed;

            if (IsEditing && TempBinding != null)
            {
                // Repair may return null, and the result replaces TempBinding; the null check
                // below then leaves every tree collapsed.
                TempBinding = TempBinding.Repair();
                if (TempBinding != null && TempBinding.Source != null)
                {
                    // A source with an empty schema shows no tree and no clear-path button.
                    if (!TempBinding.Source.SchemaObject.IsEmpty)
                    {
                        cmd_ClearPath.Visibility = Visibility.Visible;
                        switch (TempBinding.DataKind)
                        {
                            case DataKind.DotNetObject:
                                {
                                    // Developer mode passes showAll, so the .NET tree lists every
                                    // member instead of a reduced set.
                                    bool showAll = AddInSettings.GetUserExperienceMode(this) == UserExperienceMode.Developer;
                                    _bindingSourceNetTypeViewModel = new NetTypeViewModel(TempBinding.Source.SchemaObject.AsDotNetType(), -1, showAll, true);
                                    trv_DotNetObjectSchema.ItemsSource = _bindingSourceNetTypeViewModel.Children;
                                    trv_DotNetObjectSchema.Visibility = Visibility.Visible;
                                }
                                break;
                            case DataKind.Xml:
                                {
                                    cmd_EditXPath.Visibility = Visibility.Visible;
                                    // View models are created for each DXS root. The tree gets
                                    // their children flattened into one list, so the roots
                                    // themselves are not shown; SelectPathInTreeView_Xml flattens
                                    // the same way.
                                    _bindingSourceDxsNodeViewModels = DxsObjectViewModel.Create(TempBinding.Source.SchemaObject.AsDXS(),
                                                                                                        Element.OwnerAddInDocument.UserExperienceMode);
                                    var bindingSourceDxsOViewModels = new ObservableCollection<DxsObjectViewModel>(_bindingSourceDxsNodeViewModels.SelectMany(dxsnvm => dxsnvm.Children.Cast<DxsObjectViewModel>()));

                                    trv_XmlSchema.ItemsSource = bindingSourceDxsOViewModels;
                                    trv_XmlSchema.Visibility = Visibility.Visible;
                                }
                                break;
                            case DataKind.DtsObject:
                                {
                                    // A single root node, flagged IsBindingSourceNode, is shown
                                    // above the members. The path walk uses that flag to find the
                                    // starting point.
                                    DtsTypeMemberViewModel bindingSourceDtsTypeViewModel =
                                        new DtsTypeMemberViewModel(TempBinding.Source.SchemaObject.AsDtsType(), null, -1, true)
                                        {
                                            Category = "Binding Path Root",
                                            IsBindingSourceNode = true
                                        };
                                    _bindingSourceDtsTypeViewModels = new[] { bindingSourceDtsTypeViewModel };
                                    trv_CyledexObjectSchema.ItemsSource = _bindingSourceDtsTypeViewModels;
                                    trv_CyledexObjectSchema.Visibility = Visibility.Visible;
                                    // The clear-path button made visible above is hidden again for
                                    // this kind.
                                    cmd_ClearPath.Visibility = Visibility.Collapsed;
                                }
                                break;
                            default:
                                // An unknown kind throws; only the Binding property callback
                                // catches it.
                                throw new Exception(String.Format("Unsupported data source kind '{0}'", TempBinding.DataKind.ToString()));
                        }
                    }
                }
            }

            // A zero-height row and zero-width column hide the source chooser. Otherwise the row
            // sizes to content and the popup source column is 180 wide.
            if (HasImplicitlySetBindingSource)
            {
                rd_ButtonSource.Height = new GridLength(0);
                cd_PopupSource.Width = new GridLength(0);
            }
            else
            {
                rd_ButtonSource.Height = GridLength.Auto;
                cd_PopupSource.Width = new GridLength(180);
            }

            // Hidden rather than Collapsed, so the display keeps its layout space when there is no
            // committed binding.
            if (Binding != null)
                grid_Display.Visibility = Visibility.Visible;
            else
                grid_Display.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Caches written by RefreshUI and read by the path-selection walks. They keep their last
        /// values while their tree is collapsed.
        /// </summary>
        private NetTypeViewModel _bindingSourceNetTypeViewModel;
        private IEnumerable<DxsObjectViewModel> _bindingSourceDxsNodeViewModels;

        //select the actual item in the tree
        private void SelectPathInTreeView()
        {
            if (TempBinding == null ||
                String.IsNullOrEmpty(TempBinding.Path))
            {
                return;
            }

            switch (TempBinding.DataKind)
            {
                case DataKind.DotNetObject:
                    SelectPathInTreeView_DotNetObject();
                    break;
                case DataKind.Xml:
                    SelectPathInTreeView_Xml();
                    break;
                case DataKind.DtsObject:
                    SelectPathInTreeView_CyledexObject();
                    break;
                default:
                    throw new Exception(String.Format("Unsupported data source kind '{0}'", TempBinding.DataKind.ToString()));
            }
        }

        /// <summary>
        /// Splits the path on '.' and matches each part against Member.Name among the current
        /// children. Intermediate items are expanded and the last one is selected. For example,
        /// "Customer.Address.City" expands Customer and Address and selects City. The walk stops
        /// silently at the first part with no match, and SingleOrDefault throws if two siblings
        /// share a name.
        /// </summary>
        private void SelectPathInTreeView_DotNetObject()
        {
            if (_bindingSourceNetTypeViewModel == null)
                return;

            string[] pathParts = TempBinding.Path.Split('.');
            var vmcollection = _bindingSourceNetTypeViewModel.Children.Cast<NetTypeMemberViewModel>();
            for (int index = 0; index < pathParts.Length; index++)
            {
                string pathPart = pathParts[index];
                NetTypeMemberViewModel item = vmcollection.SingleOrDefault(vm => vm.Member != null && vm.Member.Name.Equals(pathPart));
                if (item == null)
                    return;

                if (index == pathParts.Length - 1)
                {
                    item.IsSelected = true;
                    return;
                }
                item.IsExpanded = true;
                vmcollection = item.Children.Cast<NetTypeMemberViewModel>();
            }
        }

        private void SelectPathInTreeView_Xml()
        {
            if (_bindingSourceDxsNodeViewModels == null)
                return;

            string[] pathParts = TempBinding.Path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            // Materialized so the flattened top level is enumerated only once.
            IEnumerable<DxsObjectViewModel> vmcollection = _bindingSourceDxsNodeViewModels.SelectMany(dxsnvm => dxsnvm.Children.Cast<DxsObjectViewModel>()).ToArray();

            for (int index = 0; index < pathParts.Length; index++)
            {
                string pathPart = pathParts[index];
                DxsObjectViewModel item;
                if (pathPart[0] == '@')
                {
                    pathPart = pathPart.Substring(1);
                    item = vmcollection.SingleOrDefault(
                        vm => vm.DxsObject is DxsAttribute
                           && ((DxsNode)vm.DxsObject).QualifiedName.Equals(pathPart));
                }
                else
                {
                    item = vmcollection.SingleOrDefault(vm => vm.DxsObject is DxsElement && ((DxsNode)vm.DxsObject).QualifiedName.Equals(pathPart));
                }
                if (item == null)
                    return;

                if (index == pathParts.Length - 1)
                {
                    item.IsSelected = true;
                    return;
                }
                item.IsExpanded = true;
                vmcollection = item.Children.Cast<DxsObjectViewModel>();
            }
        }

        /// <summary>
        /// Splits on '.' and stops at any empty part. The first pass enters the root flagged
        /// IsBindingSourceNode and matches the first part among its children, so paths do not name
        /// the root. For example, "Order.Total" expands Order and selects Total.
        /// </summary>
        private void SelectPathInTreeView_CyledexObject()
        {
            if (_bindingSourceDtsTypeViewModels == null)
                return;

            string[] pathParts = TempBinding.Path.Split(new[] { '.' });
            var vmcollection = _bindingSourceDtsTypeViewModels.AsEnumerable();
            DtsTypeMemberViewModel item = null;

            for (int index = 0; index < pathParts.Length; index++)
            {
                string pathPart = pathParts[index];
                if (pathPart.Length == 0)
                    return;
                if (index == 0)
                {
                    item = vmcollection.SingleOrDefault(vm => vm.IsBindingSourceNode);
                    if (item == null)
                        return;
                    vmcollection = item.Children.Cast<DtsTypeMemberViewModel>();
                }


                item = vmcollection.SingleOrDefault(vm => vm.Field != null && vm.Field.Name.Equals(pathPart));
                if (item == null)
                    return;

                if (index == pathParts.Length - 1)
                {
                    item.IsSelected = true;
                    return;
                }
                item.IsExpanded = true;
                vmcollection = item.Children.Cast<DtsTypeMemberViewModel>();
            }
        }

        #endregion

        #region Keyboard processing

        /// <summary>
        /// Escape cancels and Return commits, but only while editing; the base handler always runs.
        /// The tree items mark Return handled in their preview handlers, so Return inside a tree
        /// fills in the path instead of committing.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (IsEditing)
            {
                if (e.Key == Key.Escape) 
                {
                    _isEditingCanceled = true;
                    IsEditing = false;
                }
                else if (e.Key == Key.Return)
                {
                    _isEditingCanceled = false;
                    IsEditing = false;
                }
            }
            base.OnKeyDown(e);
        }

        #endregion

        #region XPath Editor

        /// <summary>
        /// Closes the popup before opening the modal editor, and passes both bindings and the
        /// implicit-source mode to it. A null or false result leaves everything unchanged. On OK,
        /// the form's TempBinding becomes the committed Binding directly, without changing
        /// IsEditing.
        /// </summary>
        private void ShowXPathEditor()
        {
            DropDownPopup.IsOpen = false;

            XPathBindingForm form = new XPathBindingForm();
            form.SetBinding(Binding, TempBinding, Element, HasImplicitlySetBindingSource);
            bool? showFormResult = UtilityMethods.ShowForm(form, "XPath Editor", 900, 500, true, WindowStyle.ToolWindow);
            if (!showFormResult.GetValueOrDefault())
                return;

            Binding = form.TempBinding;
            TempBinding = null;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Only a change of the binding's Source needs a redraw; other property changes are
        /// ignored.
        /// </summary>
        private void BindingControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Source")
                RefreshUI();
        }

        /// <summary>
        /// Selection changes while the control is not visible do not replace TempBinding.
        /// </summary>
        private void lsb_BindingSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsVisible)
                return;

            OnBindingSourceChanged();
        }

        /// <summary>
        /// Double-clicking a source commits the edit with its empty-path binding.
        /// </summary>
        private void lsb_BindingSource_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _isEditingCanceled = false;
            IsEditing = false;
        }

        /// <summary>
        /// Up and Down move focus out of the text box to the next element, such as a tree.
        /// </summary>
        private void txt_Path_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                txt_Path.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                return;
            }
        }

        /// <summary>
        /// Opens the XPath editor only when the working binding's source is XML.
        /// </summary>
        private void txt_Path_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (TempBinding != null && TempBinding.Source != null)
                if (TempBinding.Source.DataKind == DataKind.Xml)
                    ShowXPathEditor();
        }

        /// <summary>
        /// Flushes the typed path into TempBinding so the editor starts from it.
        /// </summary>
        private void cmd_EditXPath_Click(object sender, RoutedEventArgs e)
        {
            BindingOperations.GetBindingExpression(txt_Path, TextBox.TextProperty).UpdateSource();
            ShowXPathEditor();
        }

        /// <summary>
        /// Clears only the working path. The edit still has to be committed to take effect.
        /// </summary>
        private void cmd_ClearPath_Click(object sender, RoutedEventArgs e)
        {
            TempBinding.Path = "";
        }

        private void cmd_ClearPath_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _isEditingCanceled = false;
            IsEditing = false;
        }

        /// <summary>
        /// The cancel flag is set first so that ending the edit discards TempBinding. Binding is
        /// then set to null, which commits the removal of the binding.
        /// </summary>
        private void cmd_None_Click(object sender, RoutedEventArgs e)
        {
            _isEditingCanceled = true;
            IsEditing = false;
            Binding = null;
        }

        /// <summary>
        /// Clearing the flag before leaving edit mode makes the callback commit TempBinding.
        /// </summary>
        private void cmd_Ok_Click(object sender, RoutedEventArgs e)
        {
            _isEditingCanceled = false;
            IsEditing = false;
        }

        private void cmd_Cancel_Click(object sender, RoutedEventArgs e)
        {
            _isEditingCanceled = true;
            IsEditing = false;
        }

        /// <summary>
        /// Mouse clicks on tree items write the item's path into TempBinding; items whose
        /// DataContext is not the expected view model type are ignored.
        /// </summary>
        private void tvi_DotNetObject_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            TreeViewItem tvi = (TreeViewItem)sender;
            NetTypeMemberViewModel selectedTreeViewItem = tvi.DataContext as NetTypeMemberViewModel;
            if (selectedTreeViewItem == null)
                return;
            SetPathFromTreeViewItem(selectedTreeViewItem);
        }

        private void tvi_Xml_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            TreeViewItem tvi = (TreeViewItem)sender;
            DxsObjectViewModel selectedTreeViewItem = tvi.DataContext as DxsObjectViewModel;
            if (selectedTreeViewItem == null)
                return;
            SetPathFromTreeViewItem(selectedTreeViewItem);
        }

        private void tvi_Dts_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            TreeViewItem tvi = (TreeViewItem)sender;
            DtsTypeMemberViewModel selectedTreeViewItem = tvi.DataContext as DtsTypeMemberViewModel;
            if (selectedTreeViewItem == null)
                return;
            SetPathFromTreeViewItem(selectedTreeViewItem);
        }

        /// <summary>
        /// Return on a tree item sets the path, moves focus back to the path box with the caret at
        /// the end, and marks the key handled so it does not commit.
        /// </summary>
        private void tvi_DotNetObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                NetTypeMemberViewModel selectedTreeViewItem = trv_DotNetObjectSchema.SelectedItem as NetTypeMemberViewModel;
                if (selectedTreeViewItem == null)
                    return;
                SetPathFromTreeViewItem(selectedTreeViewItem);
                txt_Path.Focus();
                txt_Path.Select(int.MaxValue, 0);
                e.Handled = true;
            }
        }

        private void tvi_Xml_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                DxsObjectViewModel selectedTreeViewItem = trv_XmlSchema.SelectedItem as DxsObjectViewModel;
                if (selectedTreeViewItem == null)
                    return;
                SetPathFromTreeViewItem(selectedTreeViewItem);
                txt_Path.Focus();
                txt_Path.Select(int.MaxValue, 0);
                e.Handled = true;
            }
        }

        private void tvi_Dts_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                DtsTypeMemberViewModel selectedTreeViewItem = trv_CyledexObjectSchema.SelectedItem as DtsTypeMemberViewModel;
                if (selectedTreeViewItem == null)
                    return;
                SetPathFromTreeViewItem(selectedTreeViewItem);
                txt_Path.Focus();
                txt_Path.Select(int.MaxValue, 0);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Builds the path in the form each data kind uses. For XML, the XPath is computed relative
        /// to the schema's first root; if that root is not a DxsElement, the path is left
        /// unchanged. The storyboard then plays on the path box as visual feedback.
        /// </summary>
        private void SetPathFromTreeViewItem(TreeNodeViewModelBase selectedTreeViewItem)
        {
            switch (TempBinding.DataKind)
            {
                case DataKind.DotNetObject:
                    TempBinding.Path = ((NetTypeMemberViewModel)selectedTreeViewItem).GetPath();
                    break;
                case DataKind.Xml:
                    SchemaObject schemaObject = TempBinding.Source.SchemaObject;
                    DxsElement element = schemaObject.AsDXS().FirstOrDefault() as DxsElement;
                    if (element != null)
                        TempBinding.Path = element.GetXPath(((DxsObjectViewModel)selectedTreeViewItem).DxsObject);
                    break;
                case DataKind.DtsObject:
                    TempBinding.Path = ((DtsTypeMemberViewModel)selectedTreeViewItem).GetPath();
                    break;
                default:
                    throw new Exception(String.Format("Unsupported data source kind '{0}'", TempBinding.DataKind.ToString()));
            }

            // The storyboard is looked up from the text box's resources and targeted at it
            // explicitly before it starts.
            Storyboard pathSelectedStoryboard = (Storyboard)txt_Path.FindResource("sb_PathSelected");
            Storyboard.SetTarget(pathSelectedStoryboard, txt_Path);
            pathSelectedStoryboard.Begin();
        }

        /// <summary>
        /// Double-clicking a tree item commits the edit.
        /// </summary>
        private void tvi_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _isEditingCanceled = false;
            IsEditing = false;
        }

        /// <summary>
        /// Scrolls each newly selected item into view, including items selected in code by the path
        /// walk.
        /// </summary>
        private void trv_TreeViewItemSelected(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = e.OriginalSource as TreeViewItem;
            if (item == null)
                return;
            item.BringIntoView();
        }

        /// <summary>
        /// Pins the border to its current height so that expanding tree nodes does not resize the
        /// open popup. Popup_Closed resets it to automatic size.
        /// </summary>
        private void Popup_Opened(object sender, EventArgs e)
        {
            DropDownBorder.Height = DropDownBorder.ActualHeight;
            txt_Path.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        /// <summary>
        /// NaN restores automatic height. Focus then returns to the host application's active
        /// window, and any exception from that call is ignored.
        /// </summary>
        private void Popup_Closed(object sender, EventArgs e)
        {
            DropDownBorder.Height = Double.NaN;

            try
            {
                if (ThisAddIn.Instance.Application.ActiveWindow != null)
                    ThisAddIn.Instance.Application.ActiveWindow.SetFocus();
            }
            catch { }
        }

        private void Popup_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == false && DropDownPopup.IsOpen)
            {
                // close the popup when it loses keyboard focus,
                // because WPF does not do this when another popup is clicked
                var hostWindow = (HwndSource)PresentationSource.FromVisual(txt_Path);
                // The cast throws if the visual is hosted by another kind of presentation source;
                // a null result, when the box is not connected, skips the focus change.
                if (hostWindow != null)
                    Win32Helpers.SetFocus(hostWindow.Handle);
            }
        }

        /// <summary>
        /// A disabled control dims the display grid to 40 percent opacity instead of hiding it.
        /// </summary>
        private void BindingControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsEnabled)
            {
                grid_Display.Opacity = 1;
            }
            else
            {
                grid_Display.Opacity = 0.4;
            }
        }

        /// <summary>
        /// The path box highlights its surrounding border, and a panel highlights itself.
        /// ClearValue removes the local value, so the styled or inherited background comes back
        /// instead of a fixed brush.
        /// </summary>
        private void Section_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Control control = sender as Control;
            Panel panel = sender as Panel;
            if (control == txt_Path)
            {
                if (control.IsKeyboardFocusWithin)
                    border_PathTextBox.Background = (Brush)FindResource("HighlightedPanelSectionBrush");
                else
                    border_PathTextBox.ClearValue(Border.BackgroundProperty);
            }
            else if (panel != null)
            {
                if (panel.IsKeyboardFocusWithin)
                    panel.Background = (Brush)FindResource("HighlightedPanelSectionBrush");
                else
                    panel.ClearValue(BackgroundProperty);
            }
        }

        #endregion
    }
    #endregion
}
