using System.Collections.Generic;
using System.Linq;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    /// <summary>
    /// A label of a custom label section of the data source package.
    /// </summary>
    public class CustomLabelViewModel : SelectableItemViewModel, ILabelViewModel
    {
        public CustomLabelViewModel(Label label)
        {
            Label = label;
        }

        public Label Label { get; }

        public string LabelDisplayName => Label.Name;

        public static IEnumerable<CustomLabelViewModel> CreateCollection(OfficeTemplateController templateController, string section) =>
            templateController.Template.DataSourcePackage.Labels.Where(l => l.Section == section).Select(l => new CustomLabelViewModel(l)).ToList();
    }
}
