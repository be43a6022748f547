/*
 * Presents one template element as a tree node and exposes view-friendly values for each kind of
 * element: bindable, label, text placeholder, summary field, repeater and if. Every property is
 * read live from the underlying element. Any change to the element, its ancestors or its
 * descendants raises a change notification for all properties at once. Children are created from
 * composite elements on load and can later be reconciled in place by UpdateElementViewModels,
 * which keeps existing nodes whose element has not changed. Commands remove the element, edit its
 * binding script in an XPath or Power Fx dialog, or copy the script to the clipboard.
 */
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.XPath;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using Microsoft.PowerFx.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    using Model = Cyledex.Toolkit.Reporting.Model;
    internal class ElementViewModel : TreeViewItemViewModel
    {
        #region Constructors

        public ElementViewModel(UIServices uiServices, Element element)
            : base(element)
        {
            UIServices = uiServices;
            // All three subscriptions go to handlers that refresh every bound property, so the
            // node reflects edits made anywhere in the element's branch.
            element.PropertyChanged += Element_PropertyChanged;
            element.AncestorChanged += Element_AncestorChanged;
            element.DescendantChanged += Element_DescendantChanged;
            IsExpanded = true;
        }
        #endregion

        #region Properties

        public UIServices UIServices { get; }

        /// <summary>
        /// Typed view of the model object that was passed to the base constructor.
        /// </summary>
        public Element Element => (Element)ModelObject;

        public OfficeTemplate Template => (OfficeTemplate)Element.OwnerTemplate;
        public ElementType ElementType => Element.Type;

        public string ElementTypeName => Element.DisplayInfo.Name;

        public bool IsFormatStringSet => FormatString != null;

        /// <summary>
        /// Elements that are not text placeholders give false. For a placeholder, a Power Fx result
        /// counts as numeric only when its type is DecimalType, and an XPath result uses its own
        /// flag. Any other result, including null, throws ValueOfUnsupportedTypeException.
        /// </summary>
        public bool HasTextPlaceholderElementNumericValue => Element is ITextPlaceholderElement textPlaceholderElement ? textPlaceholderElement.DisplayResult switch
        {
            Model.PowerFx.PowerFxResult r => r.Type is DecimalType,
            Model.XPath.XPathResult r => r.IsResultNumericValue,
            _ => throw new ValueOfUnsupportedTypeException(textPlaceholderElement.DisplayResult)
        } : false;

        /// <summary>
        /// Uses the same dispatch as the numeric check. Here a Power Fx result counts when its type
        /// is date-time, date, or date-time without time zone.
        /// </summary>
        public bool HasTextPlaceholderElementDateTimeValue => Element is ITextPlaceholderElement textPlaceholderElement ? textPlaceholderElement.DisplayResult switch
        {
            Model.PowerFx.PowerFxResult r => r.Type is DateTimeType || r.Type is DateType || r.Type is DateTimeNoTimeZoneType,
            Model.XPath.XPathResult r => r.IsResultDateTimeValue,
            _ => throw new ValueOfUnsupportedTypeException(textPlaceholderElement.DisplayResult)
        } : false;

        public string FormatString
        {
            // The result is null, not empty, when the element is not a text placeholder or its
            // formatting info matches none of the listed kinds; IsFormatStringSet tests exactly
            // this. HTML formatting is reported as the literal "Html".
            get => Element is ITextPlaceholderElement textPlaceholderElement ?
            textPlaceholderElement.FormattingInfo switch
            {
                NumberFormattingInfo f => f.FormatString,
                DateTimeFormattingInfo f => f.FormatString,
                GenericFormatString f => f.FormatString,
                HtmlFormattingInfo => "Html",
                _ => null
            } : null;
        }

        public bool IsSorted => Element is RepeaterElement r ? r.SortDescriptors.Count > 0 : false;
        /// <summary>
        /// Reports the direction of the first sort descriptor only, and falls back to Ascending
        /// when the element is not a sorted repeater.
        /// </summary>
        public SortDirection SortDirection => IsSorted && Element is RepeaterElement repeater ? repeater.SortDescriptors[0].SortDirection : SortDirection.Ascending;

        public bool HasDocumentObjectPropertyOverrides => Element.DocumentObjectPropertyOverrides.Count > 0;

        public string Name => Element.Name;

        public bool HasName => !string.IsNullOrEmpty(Name);

        public bool Invert => Element is IfElement ifElement ? ifElement.Invert : false;

        public string Caption
        {
            get
            {
                // A bindable element with a binding shows its script in short form. Otherwise a
                // label shows its name, then its code if there is no name, then empty. A bindable
                // element without a binding falls through to the label check.
                if (Element is BindableElement bindableElement && bindableElement.ValueBinding != null)
                {
                    return $"{string.Empty}{BindingViewModel.GetScriptInShortForm(bindableElement.ValueBinding)}";
                }
                else if (Element is LabelElement labelElement)
                {
                    return labelElement.Value?.Name ?? labelElement.Value?.Code ?? string.Empty;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The caption doubles as the node text, so OnMatchFilter searches it.
        /// </summary>
        public override string Text => Caption;

        public BindingSourceViewModel BindingSourceViewModel
        {
            get
            {
                // A new BindingSourceViewModel is built on every read. The result is null when the
                // element is not bindable, has no binding source, or is not attached to a
                // template.
                if (!(Element is BindableElement bindableElement))
                    return null;

                var iBindingSource = bindableElement.ValueBinding?.Source;
                if (iBindingSource == null)
                    return null;

                if (!bindableElement.IsAttachedToTemplate)
                {
                    return null;
                }

                return new BindingSourceViewModel(bindableElement.ValueBindingSite, iBindingSource);
            }
        }

        #region Bindable Element
        public bool IsBindableElement => Element is BindableElement;

        public IBindingSource BindableElementValueBindingSource
        {
            get
            {
                if(!(Element is BindableElement bindableElement))
                    return null;

                return bindableElement.ValueBinding?.Source;
            }
        }

        public string BindableElementValueBindingScript
        {
            get
            {
                if (!(Element is BindableElement bindableElement))
                    return "";

                return bindableElement.ValueBinding?.Script ?? "";
            }
        }
        #endregion

        #region Label Element
        public bool IsLabelElement => Element is LabelElement;

        public string LabelElementLabelName
        {
            get
            {
                if (!(Element is LabelElement labelElement))
                    return "";

                return labelElement.Value?.Name ?? "";
            }
        }

        public string LabelElementLabelCode
        {
            get
            {
                if (!(Element is LabelElement labelElement))
                    return "";

                return labelElement.Value?.Code ?? "";
            }
        }

        #endregion

        #region Text Placeholder Element
        public bool IsTextPlaceholderElement => Element is ITextPlaceholderElement;
        public string TextPlaceholderElementFormatString
        {
            get
            {
                if (!(Element is ITextPlaceholderElement textPlaceholderElement))
                {
                    return "";
                }
                // Mirrors FormatString, but returns empty strings where FormatString returns null.
                switch (textPlaceholderElement.FormattingInfo)
                {
                    case NumberFormattingInfo format:
                        return format.FormatString;
                    case DateTimeFormattingInfo format:
                        return format.FormatString;
                    case GenericFormatString format:
                        return format.FormatString;
                    case HtmlFormattingInfo _:
                        return "Html";
                }
                return "";
            }
        }

        #endregion


        #region Summary Field Element

        public bool IsSummaryFieldElement => Element is SummaryFieldElement;

        public string SummaryFieldElementAggregateFunction
        {
            get
            {
                if (!(Element is SummaryFieldElement summaryFieldElement))
                    return string.Empty;

                return summaryFieldElement.AggregateFunction.ToString();
            }
        }

        public string SummaryFieldElementAggregateBy
        {
            get
            {
                if (!(Element is SummaryFieldElement summaryFieldElement))
                    return string.Empty;

                // Empty when there is no aggregate-by binding or that binding has no script.
                return summaryFieldElement.AggregateByBinding?.Script?.ToString() ?? string.Empty;
            }
        }

        public bool SummaryFieldElementIgnoreNullValues
        {
            get
            {
                if (!(Element is SummaryFieldElement summaryFieldElement))
                    return false;

                return summaryFieldElement.IgnoreNullValues;
            }
        }

        #endregion

        #region Validation
        /// <summary>
        /// Each validation property queries the broken rules again on every read.
        /// HasWarningsNoErrors is true only when there is no error and at least one warning.
        /// </summary>
        public bool IsValid => !Element.GetBrokenValidationRules().Any();
        public bool HasErrors => Element.GetBrokenValidationRules().Any(bvr => bvr.Severity == BrokenRuleSeverity.Error);
        public bool HasWarningsNoErrors => !HasErrors && Element.GetBrokenValidationRules().Any(bvr => bvr.Severity == BrokenRuleSeverity.Warning);
        public IEnumerable<BrokenValidationRule> BrokenValidationRules => Element.GetBrokenValidationRules();
        #endregion

        #endregion

        #region Overrides

        protected override (bool doesMatch, int filterMatchStart, int filterMatchLength) OnMatchFilter()
        {
            // Case-insensitive, culture-invariant search of the node text. For Text "Customer
            // Name" and FilterText "name", IndexOf gives 9, so the result is (true, 9, 4). When
            // there is no match the start is -1 and doesMatch is false.
            var index = Text.IndexOf(FilterText, System.StringComparison.InvariantCultureIgnoreCase);
            return (index > -1, index, FilterText.Length);
        }

        #endregion
        #region Public Static Methods

        /// <summary>
        /// Reconciles a list of node view models with the current element list in one forward pass,
        /// reusing nodes whose element is unchanged. For nodes [A, B, C] and elements [A, C]: A
        /// matches and i becomes 1; C is not at index 1, the search finds it at index 2, so B is
        /// removed and i becomes 2. For nodes [A, C] and elements [A, B, C]: B is not found ahead,
        /// so a new node is inserted at index 1, and C then matches at index 2.
        /// </summary>
        public static void UpdateElementViewModels(IList<TreeViewItemViewModel> elementViewModels, IList<Element> elements, UIServices uiServices)
        {
            int i = 0;
            foreach (var element in elements)
            {
                if (i < elementViewModels.Count)
                {
                    // An exact reference match keeps the node and, for a composite element,
                    // reconciles its children recursively before moving on.
                    if (i < elementViewModels.Count && ((ElementViewModel)elementViewModels[i]).Element is Element elementAtIndextViewModelAtIndex && ReferenceEquals(elementAtIndextViewModelAtIndex, element))
                    {
                        if (element is ICompositeElement childrenContainer)
                        {
                            var childViewModel = elementViewModels[i];
                            UpdateElementViewModels(childViewModel.Children, childrenContainer.Elements, uiServices);
                        }
                        i += 1;
                        continue;
                    }
                    else
                    {
                        var j = 0;
                        // Looks ahead for a node holding this element, comparing with == rather
                        // than reference identity.
                        while ((i + j) < elementViewModels.Count)
                        {
                            if (((ElementViewModel)elementViewModels[i + j]).Element == element) { break; };
                            j += 1;
                        }

                        if ((i + j) < elementViewModels.Count)
                        {
                            // Removes the j nodes between i and the match. Each RemoveAt(i) shifts
                            // the rest left, so the matched node ends up at index i. A node
                            // matched this way keeps its children as they are, because this path
                            // does not recurse.
                            for (int r = i; r <= i + j - 1; r++)
                            {
                                elementViewModels.RemoveAt(i);
                            }
                            i += 1;
                            continue;
                        }
                    }
                }

                // Reached when the list is exhausted or no node for the element exists ahead, so a
                // fresh node takes position i.
                elementViewModels.Insert(i, new ElementViewModel(uiServices, element));
                i += 1;
            }

            // Drops any nodes left past the last element, such as a trailing node whose element
            // was removed.
            while (elementViewModels.Count > elements.Count)
            {
                elementViewModels.RemoveAt(elements.Count);
            }
        }
        #endregion

        protected override IEnumerable<TreeViewItemViewModel> OnLoadChildren()
        {
            // Only a CompositeElement contributes children, and each child is wrapped in a new
            // ElementViewModel sharing the same UI services.
            if (Element is CompositeElement element)
            {
                foreach (Element e in element.Elements)
                {
                    yield return new ElementViewModel(UIServices, e);
                }
            }

            yield break;
        }

        private void Element_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // An empty property name tells WPF bindings that every property may have changed. This
            // suits these computed properties, which all read from the element.
            OnPropertyChanged("");
        }


        private void Element_AncestorChanged(ModelObject sender, ModelObjectChangedEventArgs pcea)
        {
            OnPropertyChanged("");
        }

        private void Element_DescendantChanged(ModelObject sender, ModelObjectChangedEventArgs pcea)
        {
            OnPropertyChanged("");
        }

        #region Command Handlers and CommandsProperties

        private void OnRemoveElement()
        {
            UIServices.TemplateController.RemoveElement(Element);
        }

        private void OnRemoveElementWithContent()
        {
            UIServices.TemplateController.RemoveElementWithContent(Element);
        }

        private bool OnCanEditorCopyExpression()
        {
            if (!(Element is BindableElement))
                return false;

            return true;
        }

        private void OnEditExpression()
        {
            if (!(Element is BindableElement bindableElement))
                return;

            // Edits go to a virtual binding created from the element's binding site, so the
            // element keeps its current binding until the dialog is accepted.
            var virtualBinding = bindableElement.ValueBindingSite.CreateVirtualBinding();
            bool result = false;

            // The dialog follows the template's scripting language. Any other language value
            // throws before a dialog opens.
            switch (UIServices.TemplateController.Template.ScriptingLanguage)
            {
                case ScriptingLanguage.XPath:
                    result = WindowHelpers.ShowDialog(new XPathBindingEditorFormViewModel(virtualBinding, UIServices), "XPath Editor", 900, 500, true, WindowStyle.ToolWindow) != DialogResult.OK;
                    break;
                case ScriptingLanguage.PowerFx:
                    result = WindowHelpers.ShowDialog(new PowerFxBindingEditorFormViewModel(virtualBinding, UIServices), "Power Fx Editor", 900, 500, true, System.Windows.WindowStyle.ToolWindow) != DialogResult.OK;
                    break;
                default:
                    throw new System.Exception($"Invalid {nameof(ScriptingLanguage)} value '{UIServices.TemplateController.Template.ScriptingLanguage}'.");
            }

            // The edited binding is applied only when the dialog result is
            // DialogResult.OK.
            if (!result)
            {
                bindableElement.ValueBinding = bindableElement.ValueBindingSite.ApplyBinding(virtualBinding);
            }
        }

        private void OnCopyExpression()
        {
            if (!(Element is BindableElement bindableElement))
                return;

            // A missing or whitespace-only script leaves the clipboard untouched.
            if (string.IsNullOrWhiteSpace(bindableElement.ValueBinding?.Script))
                return;

            Clipboard.SetText(bindableElement.ValueBinding.Script);
        }

        /// <summary>
        /// Each command is created on first read and cached, so bindings always get the same
        /// instance. Edit and copy are enabled only for bindable elements.
        /// </summary>
        private ICommand _removeElementCommand;
        public ICommand RemoveElementCommand => _removeElementCommand ?? (_removeElementCommand = new RelayCommand(OnRemoveElement));

        private ICommand _removeElementWithContentCommand;
        public ICommand RemoveElementWithContentCommand => _removeElementWithContentCommand ?? (_removeElementWithContentCommand = new RelayCommand(OnRemoveElementWithContent));

        private ICommand _editExpressionCommand;
        public ICommand EditExpressionCommand => _editExpressionCommand ?? (_editExpressionCommand = new RelayCommand(OnEditExpression, OnCanEditorCopyExpression));

        private ICommand _copyExpressionCommand;
        public ICommand CopyExpressionCommand => _copyExpressionCommand ?? (_copyExpressionCommand = new RelayCommand(OnCopyExpression, OnCanEditorCopyExpression));

        #endregion
    }
}
