/*
 * Exposes an Excel repeater element's repeat direction and repeat mode to a property grid, keeping
 * no state of its own. The selected values are read from and written straight to attached
 * properties on the element. Fixed option lists pair each direction and mode with a description
 * and wrap them in small records for display. Subclasses fix the concrete element type through E.
 */
using System.Collections.Generic;

using Cyledex.Toolkit.Reporting.Excel.Model;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn;

namespace Cyledex.Toolkit.Reporting.Excel.AddIn.ViewModels
{
    /// <summary>
    /// View model for <see cref="RepeaterElement"/>.
    /// </summary>
    internal abstract class RepeaterElementPropertyGridViewModel<E> : Office.AddIn.ViewModels.RepeaterElementPropertyGridViewModel<E>
        where E : RepeaterElement
    {
        /// <summary>
        /// Each get reads the attached value from the element again, so a value changed elsewhere
        /// shows up on the next read.
        /// </summary>
        public RepeatDirection SelectedRepeatDirection
        {
            get
            {
                return Element.GetAttachedPropertyValue<RepeaterElement, RepeatDirection>(
                    AttachedProperties.RepeatDirection);
            }

            // Writes straight to the element's attached property, which is the only place the
            // choice is kept.
            set
            {
                Element.SetAttachedPropertyValue<RepeaterElement, RepeatDirection>(
                    AttachedProperties.RepeatDirection, value);
            }
        }

        /// <summary>
        /// Written as an iterator, so every enumeration builds two new option instances,
        /// left-to-right first.
        /// </summary>
        public IEnumerable<RepeatDirectionViewModel> RepeatDirectionViewModels
        {
            get
            {
                yield return new RepeatDirectionViewModel(RepeatDirection.LeftToRight,
                    "The content will be rendered horizontally from left to right.");
                yield return new RepeatDirectionViewModel(RepeatDirection.TopDown,
                    "The content will be rendered vertically top-down.");
            }
        }

        public RepeatMode SelectedRepeatMode
        {
            get
            {
                return Element.GetAttachedPropertyValue<RepeaterElement, RepeatMode>(
                    AttachedProperties.RepeatMode);
            }

            set
            {
                Element.SetAttachedPropertyValue<RepeaterElement, RepeatMode>(
                    AttachedProperties.RepeatMode, value);
            }
        }

        /// <summary>
        /// Push and FullPush differ only in scope: FullPush moves every cell in the affected row or
        /// column.
        /// </summary>
        public IEnumerable<RepeatModeViewModel> RepeatModeViewModels
        {
            get
            {
                yield return new RepeatModeViewModel(RepeatMode.Push,
                    "The cells that are positioned in the repeat direction after this list tagging element will be pushed further in the repeat direction to make space for the cells produced produced by this list tagging element.");
                yield return new RepeatModeViewModel(RepeatMode.FullPush,
                    "The cells that are positioned in the repeat direction after this list tagging element will be pushed further in the repeat direction to make space for the cells produced produced by this list tagging element. This repeat mode moves all cells in a row or column, depending on the repeat direction.");
                yield return new RepeatModeViewModel(RepeatMode.Overwrite,
                    "The cells that are positioned in the repeat direction after this list tagging element will be overwritten by the list tagging element during rendering values in cells.");
            }
        }

        /// <summary>
        /// Needs no setup beyond the base, because all state lives in the element.
        /// </summary>
        public RepeaterElementPropertyGridViewModel(E element, OfficeTemplateController templateController)
            : base(element, templateController)
        {
        }

        /// <summary>
        /// Record equality compares by value, so options built by separate enumerations still
        /// compare equal.
        /// </summary>
        public record RepeatDirectionViewModel(
            RepeatDirection RepeatDirection, string Description)
        {
            /// <summary>
            /// Forwards the wrapped direction's Name for display.
            /// </summary>
            public string Name => RepeatDirection.Name;
        }

        public record RepeatModeViewModel(RepeatMode RepeatMode, string Description)
        {
            public string Name => RepeatMode.Name;
        }
    }
}
