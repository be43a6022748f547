/*
 * Adds no members; it restricts the composite base to repeater elements, for which the inherited
 * advanced-properties command is enabled by default.
 */
using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    internal abstract class RepeaterElementPropertyGridViewModel<E> : CompositeElementPropertyGridViewModel<E>
        where E : RepeaterElement
    {
        public RepeaterElementPropertyGridViewModel(E element, OfficeTemplateController templateController)
            : base(element, templateController)
        {
        }
    }
}
