/*
 * Adds no members; it narrows the bindable base to composite elements, so subclasses keep the
 * delayed popup flag and the advanced-properties command.
 */
using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    internal abstract class CompositeElementPropertyGridViewModel<E> : BindableElementPropertyGridViewModel<E>
       where E : CompositeElement
    {
        public CompositeElementPropertyGridViewModel(E element, OfficeTemplateController templateController)
            : base(element, templateController)
        {
        }
    }
}
