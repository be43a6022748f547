/*
 * Backs a dialog that edits the per-instance visual format overrides stored on one Element. The
 * outer view model wraps each of the element's overrides in an item view model. It also keeps the
 * element's override collection and the observable list matched when items are added or deleted.
 * Each item writes its target object and target property choices straight into its override, and
 * clears the property whenever the object changes. Target object and property lists are rebuilt
 * from the template controller on every read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;

namespace Cyledex.Toolkit.Reporting.Office.AddIn;

// ReSharper disable once InconsistentNaming
// ViewModel class for the form used for choosing of a per-instance visual format override.
internal class VisualFormatOverrideListFormViewModel : WindowFormViewModel
{
    /// <summary>
    /// Pairs a document object with the text shown for it in the target list; that text comes from
    /// the template controller relative to the owner element.
    /// </summary>
    public record DocumentObjectViewModel(IDocumentObject DocumentObject, string DocumentObjectDescription);

    public class DocumentObjectPropertyOverrideViewModel : SelectableItemViewModel
    {
        public DocumentObjectPropertyOverrideViewModel(
            OfficeTemplateController templateController,
            DocumentObjectPropertyOverride documentObjectPropertyOverride)
        {
            TemplateController = templateController;
            DocumentObjectPropertyOverride = documentObjectPropertyOverride;
        }

        public OfficeTemplateController TemplateController { get; }

        public DocumentObjectPropertyOverride DocumentObjectPropertyOverride { get; }

        /// <summary>
        /// Found by walking up the override's ancestors; a detached override throws here, so
        /// reading TargetObjects fails for it too.
        /// </summary>
        public Element OwnerElement => DocumentObjectPropertyOverride.GetAncestor<Element>() ?? throw new Exception("This DocumentObjectPropertyOverride is not attached to an Element.");

        public IDocumentObject SelectedTargetObject
        {
            get => DocumentObjectPropertyOverride.TargetObject;
            set
            {
                // The callback writes the new value into the wrapped override; the follow-up runs
                // only when SetProperty reports a change.
                if (SetProperty(DocumentObjectPropertyOverride.TargetObject, value, DocumentObjectPropertyOverride, (o, v) => o.TargetObject = v))
                    OnSelectedTargetObjectChanged();
            }
        }

        public IEnumerable<DocumentObjectViewModel> TargetObjects
        {
            get
            {
                // Queried anew on each read, and the Select is lazy, so descriptions are computed
                // only as the view enumerates the result.
                var applicableDocumentObjects = TemplateController.GetApplicableDocumentObjectsForElementVisualFormatOverride(OwnerElement);

                return applicableDocumentObjects
                    .Select(wdo =>
                        new DocumentObjectViewModel(
                            wdo,
                            TemplateController.GetContextualDocumentObjectDescription(OwnerElement, wdo)));
            }
        }

        public IDocumentObjectProperty SelectedTargetProperty
        {
            get => DocumentObjectPropertyOverride.TargetProperty;
            set
            {
                if (SetProperty(DocumentObjectPropertyOverride.TargetProperty, value, DocumentObjectPropertyOverride, (o, v) => o.TargetProperty = v))
                    OnSelectedTargetPropertyChanged();
            }
        }

        public bool CanSelectTargetProperty => SelectedTargetObject != null;

        public ListCollectionView TargetProperties
        {
            get
            {
                // With no object chosen, an empty view is returned and the property provider is
                // never asked.
                if (SelectedTargetObject == null) return new ListCollectionView(Array.Empty<IDocumentObjectProperty>());
                var properties = TemplateController.DocumentObjectPropertyProvider.GetDocumentObjectProperties(SelectedTargetObject);

                // Properties are copied into a list and grouped by CategoryDescription, so the
                // view shows them under category headings.
                return new ListCollectionView(properties.ToList())
                {
                    GroupDescriptions = { new PropertyGroupDescription(nameof(IDocumentObjectProperty.CategoryDescription)) }
                };
            }
        }

        /// <summary>
        /// Binding editing needs both an object and a property, matching the order the user picks
        /// them in.
        /// </summary>
        public bool CanSelectBinding => CanSelectTargetProperty && SelectedTargetProperty != null;

        public BindingSite BindingSite => DocumentObjectPropertyOverride.BindingSite;

        private void OnSelectedTargetObjectChanged()
        {
            //reset possibly incompatible selected property
            SelectedTargetProperty = null;

            // update target properties
            OnPropertyChanged(nameof(TargetProperties));
            // Raised again here because the null assignment above notifies only when a property
            // had been selected before.
            OnPropertyChanged(nameof(SelectedTargetProperty));
            OnPropertyChanged(nameof(CanSelectTargetProperty));
            OnPropertyChanged(nameof(CanSelectBinding));
        }

        private void OnSelectedTargetPropertyChanged()
        {
            //update binding ui enabled status in binding site 
            OnPropertyChanged(nameof(CanSelectBinding));
        }
    }

    /// <summary>
    /// Each existing override is wrapped in order; Cast throws if any entry is not a
    /// DocumentObjectPropertyOverride.
    /// </summary>
    public VisualFormatOverrideListFormViewModel(UIServices uiServices, Element element)
        : base(uiServices)
    {
        Element = element;

        DocumentObjectPropertyOverrideViewModels =
            new ObservableCollection<DocumentObjectPropertyOverrideViewModel>(
                element.DocumentObjectPropertyOverrides.Cast<DocumentObjectPropertyOverride>()
                    .Select(
                        dopo => new DocumentObjectPropertyOverrideViewModel(uiServices.TemplateController, dopo)));
    }

    public Element Element { get; }

    public ObservableCollection<DocumentObjectPropertyOverrideViewModel>
        DocumentObjectPropertyOverrideViewModels { get; private set; }

    public DocumentObjectPropertyOverrideViewModel SelectedDocumentObjectPropertyOverrideViewModel
    {
        get => _selectedItem;
        set => SetProperty(ref _selectedItem, value, true);
    }

    private DocumentObjectPropertyOverrideViewModel _selectedItem;

    private ICommand _addItemCommand;
    private ICommand _deleteItemCommand;
    private ICommand _okCommand;

    /// <summary>
    /// No commit step is needed: edits, additions and deletions are applied to Element as they
    /// happen, so OK only closes the window.
    /// </summary>
    private void OnOk()
    {
        DialogResult = DialogResult.OK;
        WindowAction = WindowAction.Close;
    }

    /// <summary>
    /// The new override is attached to the element before it is wrapped, so OwnerElement resolves
    /// as soon as the view reads its targets.
    /// </summary>
    private void OnAddItem()
    {
        var propertyOverride = new DocumentObjectPropertyOverride();
        Element.DocumentObjectPropertyOverrides.Add(propertyOverride);
        var propertyOverrideViewModel = new DocumentObjectPropertyOverrideViewModel(UIServices.TemplateController, propertyOverride);
        DocumentObjectPropertyOverrideViewModels.Add(propertyOverrideViewModel);
        // Selecting the new item lets the editor show it at once.
        SelectedDocumentObjectPropertyOverrideViewModel = propertyOverrideViewModel;
    }

    private bool OnCanDeleteItem()
    {
        return SelectedDocumentObjectPropertyOverrideViewModel != null;
    }

    private void OnDeleteItem()
    {
        // Repeats the OnCanDeleteItem condition for calls that bypass the command's can-execute
        // check.
        if (SelectedDocumentObjectPropertyOverrideViewModel == null)
            throw new Exception("SelectedDocumentObjectPropertyOverrideViewModel is null.");

        // The override is removed from the element and its wrapper from the list, so the two
        // collections stay matched.
        Element.DocumentObjectPropertyOverrides.Remove(SelectedDocumentObjectPropertyOverrideViewModel.DocumentObjectPropertyOverride);
        DocumentObjectPropertyOverrideViewModels.Remove(SelectedDocumentObjectPropertyOverrideViewModel);
    }


    #region Commands

    /// <summary>
    /// Each command is created on first access and reused afterwards; delete is enabled only while
    /// an item is selected.
    /// </summary>
    public ICommand AddItemCommand => _addItemCommand ??= new RelayCommand(OnAddItem);
    public ICommand DeleteItemCommand => _deleteItemCommand ??= new RelayCommand(OnDeleteItem, OnCanDeleteItem);
    public ICommand OkCommand => _okCommand ??= new RelayCommand(OnOk);
    #endregion
}
