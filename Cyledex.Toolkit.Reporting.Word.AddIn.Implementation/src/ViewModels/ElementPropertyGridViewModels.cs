/*
 * Word-specific property grid view models for repeater elements, lists and groups. The generic
 * base asks the WordTemplateController which repeat modes apply to the element and wraps each one
 * in a RepeatModeViewModel. SelectedRepeatMode reads and writes the element's RepeatMode attached
 * property directly. Advanced properties open a dialog over
 * RepeaterElementAdvancedPropertiesViewModel. The concrete subclasses supply only the ElementType
 * caption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn;
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;
using Cyledex.Toolkit.Reporting.Word.Model;

namespace Cyledex.Toolkit.Reporting.Word.AddIn.ViewModels
{
    internal abstract class RepeaterElementPropertyGridViewModel<E> : Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels.RepeaterElementPropertyGridViewModel<E>
        where E : RepeaterElement
    {
        public RepeaterElementPropertyGridViewModel(E element, OfficeTemplateController templateController)
            : base(element, templateController)
        {
            // The cast requires the controller to be a WordTemplateController and throws
            // InvalidCastException otherwise; the second result of the call is discarded.
            RepeatMode[] applicableRepeatModes = ((WordTemplateController)TemplateController).GetApplicableRepeatModesForRepeaterElements(Element, out _);
            // ToList runs the lazy iterator at once, so an unknown repeat mode code throws during
            // construction rather than when the grid first binds.
            RepeatModeViewModels = GetRepeatModeViewModels(applicableRepeatModes).ToList().AsReadOnly();
        }

        public RepeatMode SelectedRepeatMode
        {
            // There is no backing field; the value lives on the element, so changes are visible to
            // anything else that reads the attached property.
            get => Element.GetAttachedPropertyValue<RepeaterElement, RepeatMode>(AttachedProperties.RepeatMode);
            set => Element.SetAttachedPropertyValue<RepeaterElement, RepeatMode>(AttachedProperties.RepeatMode, value);
        }

        public IEnumerable<RepeatModeViewModel> RepeatModeViewModels { get; }

        public IEnumerable<RepeatModeViewModel> GetRepeatModeViewModels(RepeatMode[] applicableRepeatModes)
        {
            foreach (RepeatMode repeatMode in applicableRepeatModes)
            {
                // Each code maps to the static RepeatMode instance, not to the object passed in,
                // so the view models always hold those instances; any other code throws.
                yield return repeatMode.Code switch
                {
                    RepeatModeCode.ArbitraryContent => new RepeatModeViewModel(RepeatMode.ArbitraryContent),
                    RepeatModeCode.TableCell => new RepeatModeViewModel(RepeatMode.TableCell),
                    RepeatModeCode.TableRow => new RepeatModeViewModel(RepeatMode.TableRow),
                    _ => throw new Exception($"Invalid {nameof(RepeatModeCode)} value '{repeatMode.Code}'.")
                };
            }
        }

        protected override void OnOpenAdvancedProperties()
        {
            // The dialog title is built from ElementType, for example "List Advanced Properties".
            WindowHelpers.ShowDialog(new RepeaterElementAdvancedPropertiesViewModel(Element), $"{ElementType} Advanced Properties",
                resizeMode: System.Windows.WindowStyle.SingleBorderWindow);
        }

        /// <summary>
        /// As a record it compares by its RepeatMode value, which lets a selected item match an
        /// entry in the list.
        /// </summary>
        public record RepeatModeViewModel(RepeatMode RepeatMode)
        {
            public string Name => RepeatMode.Name;

            public string Description => RepeatMode.Description;
        }
    }

    internal class ListElementPropertyGridViewModel : RepeaterElementPropertyGridViewModel<ListElement>
    {
        public ListElementPropertyGridViewModel(ListElement listElement, OfficeTemplateController templateController)
            : base(listElement, templateController)
        {
        }

        public override string ElementType => "List";
    }

    internal class GroupElementPropertyGridViewModel : RepeaterElementPropertyGridViewModel<GroupElement>
    {
        public GroupElementPropertyGridViewModel(GroupElement groupElement, OfficeTemplateController templateController)
            : base(groupElement, templateController)
        {
        }

        public override string ElementType => "Group";
    }
}
