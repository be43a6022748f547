using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn;

namespace Cyledex.Toolkit.Reporting.Excel.AddIn.ViewModels
{
    internal class ListElementPropertyGridViewModel : RepeaterElementPropertyGridViewModel<ListElement>
    {
        public ListElementPropertyGridViewModel(ListElement element, OfficeTemplateController templateController)
            : base(element, templateController)
        {
        }

        public override string ElementType => "List";
    }

    internal class GroupElementPropertyGridViewModel : RepeaterElementPropertyGridViewModel<GroupElement>
    {
        public GroupElementPropertyGridViewModel(GroupElement element, OfficeTemplateController templateController)
            : base(element, templateController)
        {
        }

        public override string ElementType => "Group";
    }
}
