/*
 * WPF task pane that lists the document's binding sources, shows the schema tree of the selected
 * one, and inserts bound Word elements or labels from a popup opened on a tree node. Setting the
 * document, changing the selected element or its ValueBinding, and changes to the document's data
 * sources all lead to RefreshSchemaUI, which rebuilds the source list, picks a source and rebuilds
 * the visible tree. Right-clicking a node stores its view model as the popup's DataContext. The
 * AddElement and AddLabel commands then combine that context with the list's selected source to
 * build a path, insert the element through AddInDocument and bind it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cyledex.ClrTypeSystem.Implementation.Types;
using Cyledex.ClrTypeSystem.Metadata;
using Cyledex.Word.AddIn.Model;
using Cyledex.Word.AddIn.Model.Data;
using Cyledex.Word.AddIn.Model.Data.Dts;
using Cyledex.Word.AddIn.Model.Data.Xml;
using Cyledex.Word.AddIn.ProductModel;
using Cyledex.Word.AddIn.UI;
using Cyledex.Word.AddIn.ViewModels;

namespace Cyledex.Word.AddIn
{
    /// <summary>
    /// Interaction logic for ElementBuilderTaskPaneControl.xaml
    /// </summary>
    internal partial class ElementBuilderTaskPaneControl : TaskPaneControlBase
    {
        /// <summary>
        /// Registered with a change callback, so every assignment that changes the value rebuilds
        /// the schema tree through OnSelectedBindingSourceChanged.
        /// </summary>
        public static readonly DependencyProperty SelectedBindingSourceProperty = DependencyProperty.Register(
            "SelectedBindingSource", typeof(IBindingSource), typeof(ElementBuilderTaskPaneControl),
            new PropertyMetadata(SelectedBindingSource_Changed));

        /// <summary>
        /// Kept so that its PropertyChanged handler can be detached when another element becomes
        /// selected; null when nothing is selected or the selection is not bindable.
        /// </summary>
        private IBindableElement _selectedElement;
        /// <summary>
        /// Remembers the last real DataSource the user looked at, so a refresh can restore it
        /// instead of jumping back to the first list entry.
        /// </summary>
        private DataSource _lastSelectedDataSource;

        public ElementBuilderTaskPaneControl()
        {
            InitializeComponent();
        }

        public IBindingSource SelectedBindingSource
        {
            get { return (IBindingSource)GetValue(SelectedBindingSourceProperty); }
            set { SetValue(SelectedBindingSourceProperty, value); }
        }

        /// <summary>
        /// The Label button appears only in the CyledexAx product.
        /// </summary>
        public bool IsAddLabelButtonVisible
        {
            // Read from static product info on each access and never raises a change notification.
            get { return ProductInfo.This.Id == ProductId.CyledexAx; }
        }

        protected override void OnAddInDocumentSet()
        {
            // The DataContext must be set before RefreshSchemaUI, which reads AddInDocument and
            // fails while no document is set.
            DataContext = AddInDocument;
            RefreshSchemaUI();
        }

        protected override void OnAddInDocumentUnset()
        {
            // Clears every view that RefreshSchemaUI fills, leaving the pane empty until a
            // document is set again.
            DataContext = null;
            lst_BindingSources.ItemsSource = null;
            cc_ElementSelected.Content = null;
            SelectedBindingSource = null;
        }

        protected override void OnSelectedElementChanged(IElement selectedElement)
        {
            if (_selectedElement != null && !ReferenceEquals(_selectedElement, selectedElement))
            {
                _selectedElement.PropertyChanged -= SelectedElement_PropertyChanged;
            }

            // Elements that are not IBindableElement end up as null here and get no
            // PropertyChanged subscription.
            _selectedElement = selectedElement as IBindableElement;

            if (_selectedElement != null)
            {
                _selectedElement.PropertyChanged += SelectedElement_PropertyChanged;
            }

            RefreshSchemaUI();
        }

        protected override void OnAdddInDocumentPropertyChanged(string propertyName)
        {
            base.OnAdddInDocumentPropertyChanged(propertyName);

            // Only these two document properties change what the source list or the trees show;
            // all others are ignored here.
            if (propertyName == "DataSources" || propertyName == "UserExperienceMode")
            {
                RefreshSchemaUI();
            }
        }

        protected override void OnDataSourcePropertyChanged(DataSource dataSource, string propertyName)
        {
            // Any property change on any data source rebuilds the whole pane, regardless of the
            // property name.
            RefreshSchemaUI();
        }

        private void OnSelectedBindingSourceChanged(IBindingSource oldSelectedBindingSource)
        {
            // With no source selected the trees keep whatever visibility they had before.
            if (SelectedBindingSource == null)
            {
                return;
            }

            // Exactly one of the three trees is shown, matching the source's DataKind; an empty
            // schema hides all three.
            if (!SelectedBindingSource.SchemaObject.IsEmpty)
            {
                switch (SelectedBindingSource.DataKind)
                {
                    case DataKind.DotNetObject:
                        // Public properties are listed only in Developer user experience mode.
                        var netTypeViewModel = new NetTypeViewModel(
                            SelectedBindingSource.SchemaObject.AsDotNetType(),
                            deepLevel: -1,
                            showPublicProperties: AddInSettings.GetUserExperienceMode(this) == UserExperienceMode.Developer,
                            showIndexers: true);
                        trv_DotNetObjectSchema.ItemsSource = netTypeViewModel.Children;
                        trv_DotNetObjectSchema.Visibility = Visibility.Visible;
                        trv_XmlSchema.Visibility = Visibility.Collapsed;
                        trv_DtsSchema.Visibility = Visibility.Collapsed;
                        break;
                    case DataKind.Xml:
                        // The root view models themselves are not displayed: their children are
                        // flattened into one list, so two roots with three children each give six
                        // top-level tree items.
                        var dxsRoots = DxsObjectViewModel.Create(SelectedBindingSource.SchemaObject.AsDXS(), AddInDocument.UserExperienceMode);
                        var dxsAllChildren = new System.Collections.ObjectModel.ObservableCollection<TreeNodeViewModelBase>(
                                       dxsRoots.SelectMany(dxsnvm => dxsnvm.Children));
                        trv_XmlSchema.ItemsSource = dxsAllChildren;
                        trv_DotNetObjectSchema.Visibility = Visibility.Collapsed;
                        trv_XmlSchema.Visibility = Visibility.Visible;
                        trv_DtsSchema.Visibility = Visibility.Collapsed;
                        break;
                    case DataKind.DtsObject:
                        // Built with no parent and only the field tree, and its children become
                        // the tree's top level.
                        var schemas = new DtsTypeMemberViewModel(SelectedBindingSource.SchemaObject.AsDtsType(),
                                                                        null, -1, fieldTreeOnly: true);
                        trv_DtsSchema.ItemsSource = schemas.Children;
                        trv_DotNetObjectSchema.Visibility = Visibility.Collapsed;
                        trv_XmlSchema.Visibility = Visibility.Collapsed;
                        trv_DtsSchema.Visibility = Visibility.Visible;
                        break;
                    default:
                        // A DataKind other than these three stops the refresh with an exception.
                        throw new Exception(string.Format("Unsupported data source kind '{0}'", SelectedBindingSource.DataKind.ToString()));
                }
            }
            else
            {
                trv_DotNetObjectSchema.Visibility = Visibility.Collapsed;
                trv_XmlSchema.Visibility = Visibility.Collapsed;
                trv_DtsSchema.Visibility = Visibility.Collapsed;
            }

            if (SelectedBindingSource is DataSource)
            {
                // A ProvidingDataContext is never remembered, since it belongs to one selected
                // element and not to the document.
                _lastSelectedDataSource = (DataSource)SelectedBindingSource;
            }
        }

        private void RefreshSchemaUI()
        {
            // Requires AddInDocument to be set; the header shows either the selected element or
            // the document-root text.
            if (AddInDocument.SelectedElement != null)
            {
                cc_ElementSelected.Content = AddInDocument.SelectedElement;
                cc_ElementSelected.Visibility = Visibility.Visible;
                txb_DocumentRoot.Visibility = Visibility.Collapsed;
            }
            else
            {
                cc_ElementSelected.Content = null;
                cc_ElementSelected.Visibility = Visibility.Collapsed;
                txb_DocumentRoot.Visibility = Visibility.Visible;
            }

            IEnumerable<IBindingSource> bindingSources = AddInDocument.DataSources;
            // A providing context is offered only when an element is selected and its context is
            // not null.
            bool shouldAddProvidingDataContext = AddInDocument.SelectedElement != null && !AddInDocument.SelectedElement.GetProvidingDataContext().IsNull;

            if (shouldAddProvidingDataContext)
            {
                // The element's own context goes first, so with data sources A and B the list
                // becomes the providing context, A, B.
                bindingSources = new ProvidingDataContext[] { new ProvidingDataContext(AddInDocument.SelectedElement) }.Concat(bindingSources).ToArray();
            }

            // The list is rebuilt from scratch on every refresh, so its previous selection is lost
            // and has to be set again below.
            lst_BindingSources.ItemsSource = BindingSourceViewModel.CreateList(bindingSources);
            /*
             * Reselect 
             */

            if (!shouldAddProvidingDataContext && AddInDocument.DataSources.Contains(_lastSelectedDataSource))
            {
                // Restores the remembered source only when no providing context was added and the
                // document still contains that source.
                SelectedBindingSource = _lastSelectedDataSource;
            }
            else
            {
                // Otherwise the first entry is chosen: the providing context when present, else
                // the first data source, or null when the list is empty.
                SelectedBindingSource = bindingSources.FirstOrDefault();
            }

            OnSelectedBindingSourceChanged(SelectedBindingSource); // Events are not fired when over Collection is changed (SelectedBindingSource setter).
        }


        private IElement AddElementToCurrentRange(ElementType elementType)
        {
            // The source comes from the list's selection, not from SelectedBindingSource.
            IBindingSource bindingSource = (IBindingSource)lst_BindingSources.SelectedValue;

            string xPath;
            if (MenuPopup.DataContext == null) // the popup will not be open if it does not have any datacontext... it should not crash, so it will have Equal Sign "="
            {
                // An empty path is passed to BindingManager.GetBinding below for the button-opened
                // popup.
                xPath = "";
            }
            else
            {
                switch (bindingSource.DataKind)
                {
                    case DataKind.DotNetObject:
                        // Each kind accepts only its own node view model type; any other popup
                        // context returns null before anything is inserted into the document.
                        NetTypeMemberViewModel netTypeNodeViewModel = MenuPopup.DataContext as NetTypeMemberViewModel;
                        if (netTypeNodeViewModel == null)
                        {
                            return null;
                        }

                        xPath = netTypeNodeViewModel.GetPath();
                        break;
                    case DataKind.Xml:
                        DxsObjectViewModel selectedDxsNodeViewModel = MenuPopup.DataContext as DxsObjectViewModel;
                        if (selectedDxsNodeViewModel == null)
                        {
                            return null;
                        }

                        // The XPath is computed from the first schema root when it is a
                        // DxsElement; other roots give an empty path.
                        DxsElement rootDxsElement = bindingSource.SchemaObject.AsDXS().FirstOrDefault() as DxsElement;
                        if (rootDxsElement != null)
                        {
                            xPath = rootDxsElement.GetXPath(selectedDxsNodeViewModel.DxsObject);
                        }
                        else
                        {
                            xPath = "";
                        }
                        break;
                    case DataKind.DtsObject:
                        DtsTypeMemberViewModel dtsTypeMemberViewModel = MenuPopup.DataContext as DtsTypeMemberViewModel;
                        if (dtsTypeMemberViewModel == null)
                        {
                            return null;
                        }

                        xPath = dtsTypeMemberViewModel.GetPath();
                        break;
                    default:
                        throw new Exception(string.Format("Unsupported data source kind '{0}'", bindingSource.DataKind.ToString()));
                }
            }

            // The path is computed before insertion so that a rejected popup context leaves the
            // document untouched.
            IBindableElement element = (IBindableElement)AddInDocument.AddElementToCurrentRange(elementType);
            if (element == null)
            {
                NotificationBox.ShowWarning("The element could not be created.");
                return null;
            }

            if (bindingSource is ProvidingDataContext)
            {
                // A providing context is rebuilt around the newly inserted element, so the binding
                // resolves against the new element's own data context.
                bindingSource = new DataContext(element);
            }

            element.ValueBinding = BindingManager.GetBinding(element, bindingSource, xPath);

            // The cast yields null for elements that are not FieldElement, and the helper then
            // returns without change.
            AddElementToCurrentRange_AutomaticallySetFormatString(element as FieldElement);


            if ((elementType == ElementType.Field) ||
                (elementType == ElementType.Image) ||
                (elementType == ElementType.Hyperlink) ||
                (elementType == ElementType.SummaryField) ||
                (elementType == ElementType.SubDocument) ||
                (elementType == ElementType.Chart) ||
                (elementType == ElementType.Barcode))
            {
                // For these types the caret moves to one position past the new element's range
                // end, so the next insert lands after it; other types leave the Word selection
                // where AddInDocument left it.
                AddInDocument.WordApplication.Selection.SetRange(element.ElementControl.Range.End + 1, element.ElementControl.Range.End + 1); // the new current range (after the inserted element)
            }

            return element;
        }




        /// <summary>
        /// Picks a default FormatString from the type the new binding resolves to: "d" (short date)
        /// for dates and "n" (number) for numeric types.
        /// </summary>
        private void AddElementToCurrentRange_AutomaticallySetFormatString(FieldElement element)
        {
            if (element == null || element.ValueBinding == null)
            {
                return;
            }

            // A result that is empty, null or erroneous leaves FormatString untouched.
            SchemaObject valueSchemaObject = element.ValueBinding.GetResult();

            if (valueSchemaObject.IsEmpty || valueSchemaObject.IsNull || valueSchemaObject.IsErroneous)
            {
                return;
            }

            string formatString = null;
            switch (valueSchemaObject.DataKind)
            {
                case DataKind.DotNetObject:
                    TypeInfo typeInfo = valueSchemaObject.AsDotNetType();

                    // Compared by full type name, so both DateTime and DateTime? get "d".
                    if (typeInfo.FullName.Equals(typeof(DateTime).FullName) || typeInfo.FullName.Equals(typeof(DateTime?).FullName))
                    {
                        formatString = "d";
                    }
                    else if (typeInfo.IsNumber)
                    {
                        formatString = "n";
                    }
                    break;
                case DataKind.Xml:
                    // Only the first node of the XML result is checked; with no node the format
                    // stays null.
                    DxsObject dxsNodeResult = valueSchemaObject.AsDXS().FirstOrDefault();

                    if (dxsNodeResult != null)
                    {
                        if (dxsNodeResult.DataType == typeof(DateTime))
                        {
                            formatString = "d";
                        }
                        else if (dxsNodeResult.DataType == typeof(short) ||
                                 dxsNodeResult.DataType == typeof(int) ||
                                 dxsNodeResult.DataType == typeof(long) ||
                                 dxsNodeResult.DataType == typeof(float) ||
                                 dxsNodeResult.DataType == typeof(double) ||
                                 dxsNodeResult.DataType == typeof(decimal))
                        {
                            formatString = "n";
                        }

                    }
                    break;
                default: break;
            }

            // A result that matches no rule still assigns null here, clearing any existing format
            // string.
            element.FormatString = formatString;
        }

        private void SelectedElement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a ValueBinding change triggers a refresh; other element property changes are
            // ignored.
            if (e.PropertyName.Equals("ValueBinding"))
            {
                RefreshSchemaUI();
            }
        }

        /// <summary>
        /// Static because DependencyProperty callbacks are static; it forwards to the instance that
        /// raised the change.
        /// </summary>
        private static void SelectedBindingSource_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((ElementBuilderTaskPaneControl)sender).OnSelectedBindingSourceChanged((IBindingSource)e.OldValue);
        }

        private void TreeViewNode_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is FrameworkElement))
            {
                return;
            }

            // The sender is either a tree node template element carrying a node view model or the
            // pane's button.
            ITreeNodeModelView nodeViewModel = ((FrameworkElement)sender).DataContext as ITreeNodeModelView;
            Button btn = sender as Button;

            if (nodeViewModel != null)
            {
                // Selecting the node and storing it as the popup's context is what later decides
                // the path the commands use.
                nodeViewModel.IsSelected = true;

                MenuPopup.DataContext = nodeViewModel;
                MenuPopup.Placement = System.Windows.Controls.Primitives.PlacementMode.Mouse;
            }
            else if (btn != null)
            {
                // A button-opened popup has a null context, which makes AddElementToCurrentRange
                // use an empty path.
                MenuPopup.DataContext = null;
                MenuPopup.PlacementTarget = btn;
            }
            else
            {
                // Any other sender leaves the popup closed and the event unhandled.
                return;
            }

            MenuPopup.IsOpen = true;
            // Marking the event handled stops it from bubbling to enclosing elements.
            e.Handled = true;
        }



        private static RoutedUICommand _AddElement = null;
        /// <summary>
        /// Created once on first access and shared by every instance of the pane.
        /// </summary>
        public static RoutedUICommand AddElement
        {
            get
            {
                if (_AddElement == null)
                {
                    _AddElement = new RoutedUICommand("Add Element", "AddElement", typeof(ElementBuilderTaskPaneControl));
                }

                return _AddElement;
            }
        }

        private void cb_AddElement_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // With no document set CanExecute keeps its default of false.
            if (AddInDocument == null)
            {
                return;
            }

            try
            {
                // The command parameter must be an ElementType; an exception from the cast or the
                // check is swallowed, leaving CanExecute false.
                e.CanExecute = AddInDocument.CanAddElementToCurrentRange((ElementType)e.Parameter);
            }
            catch
            { }
        }

        private void cb_AddElement_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The popup is closed before inserting; its DataContext stays set, since
            // AddElementToCurrentRange still reads it.
            MenuPopup.IsOpen = false;
            AddElementToCurrentRange((ElementType)e.Parameter);
        }

        private static RoutedUICommand _AddLabel = null;
        /// <summary>
        /// Created once on first access and shared, like AddElement.
        /// </summary>
        public static RoutedUICommand AddLabel
        {
            get
            {
                if (_AddLabel == null)
                {
                    _AddLabel = new RoutedUICommand("Add Label", "AddLabel", typeof(ElementBuilderTaskPaneControl));
                }

                return _AddLabel;
            }
        }

        /// <summary>
        /// Labels are never offered for .NET nodes, nor when the popup has no XML node. In
        /// CyledexAx a DxsNode with a label reference is required; other products use the node's
        /// own HasLabel.
        /// </summary>
        private void cb_AddLabel_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (AddInDocument == null)
            {
                return;
            }

            try
            {
                // An exception from this check is ignored and evaluation goes on; only an explicit
                // false ends it early.
                if (!AddInDocument.CanAddElementToCurrentRange(ElementType.Label)) { return; }
            }
            catch { }

            if (MenuPopup.DataContext is NetTypeMemberViewModel)
            {
                return;
            }
            else
            {
                var selectedDxsNodeViewModel = MenuPopup.DataContext as DxsObjectViewModel;
                if (selectedDxsNodeViewModel != null)
                {
                    if (AddInDocument.ProductId == ProductId.CyledexAx)
                    {
                        // In CyledexAx only a DxsNode with a non-empty LabelReference qualifies.
                        e.CanExecute = selectedDxsNodeViewModel.DxsObject is DxsNode && !string.IsNullOrEmpty(((DxsNode)selectedDxsNodeViewModel.DxsObject).LabelReference);
                    }
                    else
                    {
                        // Other products rely on the view model's HasLabel.
                        e.CanExecute = selectedDxsNodeViewModel.HasLabel;
                    }

                    return;
                }
            }
        }

        /// <summary>
        /// CyledexAx inserts a label element. Other products insert the label as plain text.
        /// </summary>
        private void cb_AddLabel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            MenuPopup.IsOpen = false;

            if (MenuPopup.DataContext is NetTypeMemberViewModel)
            {
                // Reaching here with a .NET node or a context that is not an XML node throws,
                // which CanExecute normally prevents.
                throw new Exception("Not supported.");
            }
            else
            {
                var selectedDxsNodeViewModel = MenuPopup.DataContext as DxsObjectViewModel;
                if (selectedDxsNodeViewModel != null)
                {
                    if (AddInDocument.ProductId == ProductId.CyledexAx)
                    {
                        AddAxLabel(selectedDxsNodeViewModel);
                    }
                    else
                    {
                        // Outside CyledexAx the label is inserted as plain text with no binding.
                        AddInDocument.InsertText(selectedDxsNodeViewModel.Label);
                    }

                    return;
                }

                throw new Exception("Not supported.");
            }
        }

        private void AddAxLabel(DxsObjectViewModel selectedDxsNodeViewModel)
        {
            // Anything other than a DxsNode returns without a message.
            DxsNode selectedDxsNode = selectedDxsNodeViewModel.DxsObject as DxsNode;

            if (selectedDxsNode == null)
            {
                return;
            }

            string xPath;
            // The origin data source is used, so a providing context in the list still resolves to
            // the document data source behind it.
            DataSource selectedDataSource = ((IBindingSource)lst_BindingSources.SelectedValue).SchemaObject.OriginDataSource;
            DxsElement rootDxsElement = selectedDataSource.SchemaObject.AsDXS().FirstOrDefault() as DxsElement;
            if (rootDxsElement != null)
            {
                xPath = rootDxsElement.GetXPath(selectedDxsNodeViewModel.DxsObject);
            }
            else
            {
                xPath = "";
            }

            AxLabel axLabel;

            // The label is looked up before inserting, so a missing label reference leaves the
            // document unchanged.
            if (!AddInDocument.AxDataSourcePackageManager.TryGetLabel(selectedDxsNode.LabelReference, out axLabel))
            {
                NotificationBox.ShowWarning(string.Format("Label with code '{0}' does not exist.", selectedDxsNode.LabelReference));
                return;
            }
            LabelElement element = (LabelElement)AddInDocument.AddElementToCurrentRange(ElementType.Label);

            if (element == null)
            {
                NotificationBox.ShowWarning("The Label element could not be created.");
                return;
            }

            // The label's Name is preferred; an empty one falls back to the node's own name.
            string labelValue = String.IsNullOrEmpty(axLabel.Name) ? selectedDxsNode.Name : axLabel.Name;
            element.Value = new LabelValue(labelValue, selectedDataSource.AxDataSectionType, xPath, selectedDxsNode.LabelReference, false);
            // Moves the caret just past the new label, as AddElementToCurrentRange does for
            // field-like elements.
            AddInDocument.WordApplication.Selection.SetRange(element.ElementControl.Range.End + 1, element.ElementControl.Range.End + 1); // the new current range (after the inserted element)
        }

        /// <summary>
        /// Binding-source wrapper for the selected element's providing data context, offered at the
        /// top of the source list.
        /// </summary>
        internal class ProvidingDataContext : IBindingSource
        {
            public ProvidingDataContext(IElement element)
            {
                Element = element;
            }

            public IElement Element { get; private set; }

            public DataKind DataKind { get { return SchemaObject.DataKind; } }

            /// <summary>
            /// Recomputed from the element on each read, so it and DataKind follow later changes to
            /// that element.
            /// </summary>
            public SchemaObject SchemaObject
            {
                get
                {
                    return Element.GetProvidingDataContext();
                }
            }

            /// <summary>
            /// Explicitly implemented and always true, marking this source as a data context rather
            /// than a document data source.
            /// </summary>
            bool IBindingSource.IsDataContext { get { return true; } }
        }
    }
}
