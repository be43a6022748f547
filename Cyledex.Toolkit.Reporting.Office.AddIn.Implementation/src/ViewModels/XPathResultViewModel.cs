/*
 * Presents an XPath result as a list of schema tree items, built once in the constructor with
 * label info turned off and with the controller's user experience mode deciding how children are
 * sorted.
 */
using System.Collections.ObjectModel;
using Cyledex.Toolkit.Reporting.Model.XPath;
using Cyledex.Toolkit.Reporting.TemplateManagement;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    internal class XPathResultViewModel : ResultViewModel
    {
        public XPathResultViewModel(XPathResult result, OfficeTemplateController templateController) : 
            base(result)
        {
            DxsObjectViewModels = DxsObjectViewModel.CreateCollectionFromResult(templateController, result, false, templateController.UserExperienceMode);
        }

        private XPathResult Result => (XPathResult)base.Result;
        public ObservableCollection<DxsObjectViewModel> DxsObjectViewModels { get; }
    }
}
