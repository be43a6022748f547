/*
 * Property-grid view model for Var elements. It adds only the display label and inherits the
 * delayed popup flag and the advanced-properties command.
 */
using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    internal class VarElementPropertyGridViewModel : BindableElementPropertyGridViewModel<VarElement>
    {
        public VarElementPropertyGridViewModel(VarElement varElement, OfficeTemplateController templateController)
           : base(varElement, templateController)
        {
        }


        public override string ElementType => "Var";
    }
}
