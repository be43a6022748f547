/*
 * Backs an elements task pane with a lazily built tree of story view models taken from the
 * template controller's template. It keeps the tree's selected item and the controller's selected
 * element in step in both directions. It also exposes a property grid view model picked by the
 * selected element's type. Selection messages resync the tree selection, the active-story flags
 * and the property grid. Tree-rebuilt messages either discard the story tree or update it in
 * place, then restore the selection. Commands remove the selected element, edit its binding
 * expression in a dialog for the template's scripting language, or copy its script to the
 * clipboard.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    internal class ElementsTaskPaneViewModel :
        FormViewModel,
        IRecipient<SelectedElementChangedMessage>,
        IRecipient<ElementTreeRebuiltMessage>
    {
        /// <summary>
        /// Holds whatever the tree view reports as selected, which may be null or an item that is
        /// not an ElementViewModel; the element commands treat both as "nothing to act on".
        /// </summary>
        private object _selectedElementsTreeViewItem;
        /// <summary>
        /// Null until StoryViewModels is first read; resetting it to null makes the next read
        /// rebuild the whole tree.
        /// </summary>
        private ObservableCollection<IStoryViewModel> _storyViewModels;
        /// <summary>
        /// Each command field is filled on the first read of its property and then reused.
        /// </summary>
        private ICommand _removeElementCommand;
        private ICommand _removeElementWithContentCommand;
        private ICommand _editExpressionCommand;
        private ICommand _copyExpressionCommand;

        #region Construction

        public ElementsTaskPaneViewModel(UIServices uiServices)
            : base(uiServices)
        {
        }

        #endregion Construction

        #region Binding properties

        public object SelectedElementsTreeViewItem
        {
            get => _selectedElementsTreeViewItem;
            set
            {
                // SetProperty returns false for an equal value, so assigning the already selected
                // item does not push the selection to the controller again.
                if (!SetProperty(ref _selectedElementsTreeViewItem, value))
                {
                    return;
                }

                // Only an element view model reaches the controller; other items leave the
                // controller's selection unchanged.
                OnElementTreeViewSelectedItemChanged(_selectedElementsTreeViewItem);
            }
        }

        /// <summary>
        /// Computed from the controller's current selection on every read, so the view only sees a
        /// new grid when PropertyChanged is raised for this name, as Receive does.
        /// </summary>
        public object PropertyGridViewModel => GetPropertyGridViewModel(TemplateController.SelectedElement);

        public ObservableCollection<IStoryViewModel> StoryViewModels
        {
            get
            {
                if (_storyViewModels == null)
                {
                    // The cast requires the chain to yield an ObservableCollection instance; any
                    // other collection type throws InvalidCastException here.
                    _storyViewModels = (ObservableCollection<IStoryViewModel>)StoryViewModelHelper.GetStoryViewModels(TemplateController.Template, UIServices)
                        .WithLoadedDescendants()
                        .Expand();
                    // The field is already assigned at this point, so MarkCurrentStoryActive
                    // reading StoryViewModels does not re-enter this branch.
                    MarkCurrentStoryActive();
                }

                return _storyViewModels;
            }
        }

        /// <summary>
        /// With true, the collection is dropped and PropertyChanged makes the binding re-read the
        /// getter, which rebuilds it; with false, the existing collection is updated in place.
        /// </summary>
        public void ResetStoryViewModels(bool needsRebuildViewModels)
        {
            if (needsRebuildViewModels)
            {
                _storyViewModels = null;
                OnPropertyChanged(nameof(StoryViewModels));
            }
            else
            {
                StoryViewModelHelper.UpdateStoryViewModels(StoryViewModels, TemplateController.Template, UIServices);
            }

            // must be done before selection of an element view model is restored
            MarkCurrentStoryActive();

            // If the controller's element has no view model in the tree, the previous tree
            // selection is left as it was.
            if (TemplateController.SelectedElement != null)
            {
                TreeViewItemViewModel selectedElementViewModel;
                if (StoryViewModels.TryGetByModelObject(TemplateController.SelectedElement, out selectedElementViewModel))
                {
                    // Going through the setter also marks the item selected and writes the same
                    // element back to the controller.
                    SelectedElementsTreeViewItem = selectedElementViewModel;
                }
            }
            else
            {
                // Clear selection in element tree view
                SelectedElementsTreeViewItem = null;
            }
        }

        /// <summary>
        /// The provider gets the first chance to supply a grid. Otherwise the first matching case
        /// wins, so a derived element type must appear above its base. A null element yields no
        /// grid, and an unlisted type throws.
        /// </summary>
        private ViewModelBase GetPropertyGridViewModel(Element element)
        {
            ViewModelBase result;
            if (UIArtifactProvider.This.TryProvideElementPropertyGridViewModel(element, TemplateController, out result))
            {
                return result;
            }

            switch (element)
            {
                case FieldElement fieldElement:
                    return new FieldElementPropertyGridViewModel(fieldElement, TemplateController);
                case ListElement listElement:
                    // List and group grids must come from the provider; reaching these cases
                    // throws.
                    return ThrowIfPropertyGridIsOfficeSpecific(listElement);
                case GroupElement groupElement:
                    return ThrowIfPropertyGridIsOfficeSpecific(groupElement);
                case ImageElement imageElement:
                    return new ImageElementPropertyGridViewModel(imageElement, TemplateController);
                case IfElement ifElement:
                    return new IfElementPropertyGridViewModel(ifElement, TemplateController);
                case ChartElement chartElement:
                    return new ChartElementPropertyGridViewModel(chartElement, TemplateController);
                case HyperlinkElement hyperlinkElement:
                    return new HyperlinkElementPropertyGridViewModel(hyperlinkElement, TemplateController);
                case SummaryFieldElement summaryFieldElement:
                    return new SummaryFieldElementPropertyGridViewModel(summaryFieldElement, TemplateController);
                case SubDocumentElement subDocumentElement:
                    return new SubDocumentElementPropertyGridViewModel(subDocumentElement, TemplateController);
                case BarcodeElement barcodeElement:
                    return new BarcodeElementPropertyGridViewModel(barcodeElement, TemplateController);
                case LabelElement labelElement:
                    return new LabelElementPropertyGridViewModel(labelElement, TemplateController);
                case VarElement varElement:
                    return new VarElementPropertyGridViewModel(varElement, TemplateController);
                case ContextElement contextElement:
                    return new ContextElementPropertyGridViewModel(contextElement, TemplateController);
                case null:
                    return null;
                default:
                    throw new Exception($"Invalid element type '{element.GetType()}'.");
            }
        }

        private ViewModelBase ThrowIfPropertyGridIsOfficeSpecific(Element element)
        {
            throw new Exception($"View model for {element.GetType()} should be defined by the specific Office project.");
        }

        private void OnElementTreeViewSelectedItemChanged(object newSelectedItem)
        {
            // Null or a non-element item is ignored, so elementViewModel is only set when the cast
            // succeeds.
            if (!(newSelectedItem is ElementViewModel elementViewModel))
            {
                return;
            }

            // The item is flagged selected before the controller is told, so it is already marked
            // when the controller's selection changes.
            elementViewModel.IsSelected = true;
            TemplateController.SelectedElement = elementViewModel.Element;
        }

        #region Story Navigation
        // Story Navigation

        private void MarkCurrentStoryActive()
        {
            // An empty tree has no stories to flag, so the controller is not asked for the current
            // range.
            if (StoryViewModels.Count == 0)
            {
                return;
            }

            // Stories are matched by Equals on their identifier. When the current range maps to no
            // story, every story is marked inactive instead.
            IStoryIdentifier active = TemplateController.GetStoryIdentifierForCurrentRange();
            if (active != null)
            {
                foreach (IStoryViewModel section in StoryViewModels)
                {
                    section.IsActive = section.Story.Identifier.Equals(active);
                }
            }
            else
            {
                foreach (IStoryViewModel section in StoryViewModels)
                {
                    section.IsActive = false;
                }
            }
        }

        #endregion Story Navigation

        #endregion Binding properties

        #region IRecipient<SelectedElementChangedMessage> Members

        /// <summary>
        /// Suppose a message carries element A while the tree already shows A's view model; the
        /// tree is then left alone. Any other case re-selects the matching tree item or clears the
        /// selection.
        /// </summary>
        public void Receive(SelectedElementChangedMessage message)
        {
            // Check if selected element didn't change in the elements tree view
            if (!(message.Value != null
                  && SelectedElementsTreeViewItem is ElementViewModel treeViewItem
                  && treeViewItem.Element == message.Value))
            {
                // Change the selected item in elements tree view
                if (message.Value != null
                    && StoryViewModels.TryGetByModelObject(message.Value, out TreeViewItemViewModel selectedElementViewModel))
                {
                    SelectedElementsTreeViewItem = selectedElementViewModel;
                }
                else
                {
                    // Reached for a null element or an element with no view model in the tree.
                    SelectedElementsTreeViewItem = null;
                }
            }

            // Runs on every message, including when the tree selection was left as is, because the
            // active story follows the controller's current range.
            MarkCurrentStoryActive();

            // Makes the view re-read the computed property so the grid matches the new selection.
            OnPropertyChanged(nameof(PropertyGridViewModel));
            // Asks WPF to re-query CanExecute for commands that listen to
            // CommandManager.RequerySuggested.
            CommandManager.InvalidateRequerySuggested();
        }

        #endregion IRecipient<SelectedElementChangedMessage> Members

        #region IRecipient<ElementTreeRebuiltMessage> Members

        public void Receive(ElementTreeRebuiltMessage message)
        {
            // The message's boolean value decides between a full rebuild (true) and an in-place
            // update (false).
            ResetStoryViewModels(message.Value);
        }

        #endregion IRecipient<ElementTreeRebuiltMessage> Members

        #region Binding commands

        /// <summary>
        /// Shared by both remove commands: they are available only while an element item is
        /// selected.
        /// </summary>
        private bool OnCanRemoveElement()
        {
            return SelectedElementsTreeViewItem is ElementViewModel;
        }

        private void OnRemoveElement()
        {
            if (SelectedElementsTreeViewItem is ElementViewModel viewModel)
            {
                // The tree view model is not touched here; the tree is only refreshed when the
                // controller's changes arrive as messages.
                UIServices.TemplateController.RemoveElement(viewModel.Element);
            }
        }

        private void OnRemoveElementWithContent()
        {
            if (SelectedElementsTreeViewItem is ElementViewModel viewModel)
            {
                UIServices.TemplateController.RemoveElementWithContent(viewModel.Element);
            }
        }

        /// <summary>
        /// Shared by edit and copy: both need a selected element that is a BindableElement.
        /// </summary>
        private bool OnCanEditOrCopyExpression()
        {
            if (!(SelectedElementsTreeViewItem is ElementViewModel viewModel))
            {
                return false;
            }

            if (!(viewModel.Element is BindableElement))
            {
                return false;
            }

            return true;
        }

        private void OnEditExpression()
        {
            if (!(SelectedElementsTreeViewItem is ElementViewModel viewModel))
            {
                return;
            }

            if (!(viewModel.Element is BindableElement element))
            {
                return;
            }

            // The dialog edits a virtual binding, so the element's ValueBinding is only replaced
            // when the dialog is not cancelled.
            VirtualBinding virtualBinding = element.ValueBindingSite.CreateVirtualBinding();
            bool cancelled;

            switch (UIServices.TemplateController.Template.ScriptingLanguage)
            {
                case ScriptingLanguage.XPath:
                    // A non-zero dialog result counts as cancelled and zero as confirmed; the
                    // editor opens as a 900 by 500 tool window.
                    cancelled = WindowHelpers.ShowDialog(new XPathBindingEditorFormViewModel(virtualBinding, UIServices), "XPath Editor", 900d, 500d, true, WindowStyle.ToolWindow) != 0;
                    break;
                case ScriptingLanguage.PowerFx:
                    cancelled = WindowHelpers.ShowDialog(new PowerFxBindingEditorFormViewModel(virtualBinding, UIServices), "Power Fx Editor", 900d, 500d, true, WindowStyle.ToolWindow) != 0;
                    break;
                default:
                    // Any scripting language other than XPath and Power Fx throws before a dialog
                    // is shown.
                    throw new Exception($"Invalid {nameof(ScriptingLanguage)} value '{UIServices.TemplateController.Template.ScriptingLanguage}'.");
            }

            if (!cancelled)
            {
                element.ValueBinding = element.ValueBindingSite.ApplyBinding(virtualBinding);
            }
        }

        private void OnCopyExpression()
        {
            if (!(SelectedElementsTreeViewItem is ElementViewModel viewModel))
            {
                return;
            }

            if (!(viewModel.Element is BindableElement element))
            {
                return;
            }

            // A missing binding or a blank script copies nothing and leaves the clipboard
            // unchanged.
            if (string.IsNullOrWhiteSpace(element.ValueBinding?.Script))
            {
                return;
            }

            Clipboard.SetText(element.ValueBinding.Script);
        }

        public ICommand RemoveElementCommand
        {
            // RelayCommand is created on first access; the same instance is returned on every
            // later read.
            get => _removeElementCommand ??= new RelayCommand(OnRemoveElement, OnCanRemoveElement);
        }

        public ICommand RemoveElementWithContentCommand
        {
            get => _removeElementWithContentCommand ??= new RelayCommand(OnRemoveElementWithContent, OnCanRemoveElement);
        }

        public ICommand EditExpressionCommand
        {
            get => _editExpressionCommand ??= new RelayCommand(OnEditExpression, OnCanEditOrCopyExpression);
        }

        public ICommand CopyExpressionCommand
        {
            get => _copyExpressionCommand ??= new RelayCommand(OnCopyExpression, OnCanEditOrCopyExpression);
        }

        #endregion Binding commands
    }
}
