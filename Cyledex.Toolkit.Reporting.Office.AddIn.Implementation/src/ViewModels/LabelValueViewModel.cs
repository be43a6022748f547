using Cyledex.Toolkit.Reporting.TemplateManagement;
using System;
using System.Linq;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    using Model = Cyledex.Toolkit.Reporting.Model;
    /// <summary>
    /// Represents a value coming from a Data Source or a Label.
    /// </summary>
    public class LabelValueViewModel : ViewModelBase
    {
        internal LabelValueViewModel(OfficeTemplateController templateController, Model.LabelValue labelValue)
        {
            TemplateController = templateController;
            LabelValue = labelValue;

            // Only the source type is used here; the other two parsed parts are discarded.
            LabelValueHelper.TryParseLabelValueOrigin(labelValue,
                out var labelSourceType,
                out _,
                out _);

            // Each recognised source type sets both the view model type and the defined flag, so
            // every member is assigned before use.
            switch (labelSourceType)
            {
                case LabelSourceType.SpecifiedByCodeOnly:
                    LabelSourceViewModelType = LabelSourceViewModelType.UseLabelCode;
                    IsLabelDefined = false;
                    break;

                case LabelSourceType.CustomLabelSection:
                    LabelSourceViewModelType = LabelSourceViewModelType.CustomLabelSection;
                    // A label code from a custom label section counts as defined only if the data
                    // source package has a label with that code.
                    IsLabelDefined = templateController.Template.DataSourcePackage.Labels.TryGetLabel(labelValue.Code, out _);
                    break;

                case LabelSourceType.DataSource:
                    LabelSourceViewModelType = LabelSourceViewModelType.DataSource;
                    IsLabelDefined = true; // irrelevant in this case
                    break;


                // Any source type not listed here makes construction fail instead of leaving the
                // view model half initialised.
                default:
                    throw new Exception($"Invalid {nameof(LabelSourceType)} value '{labelSourceType}'.");
            }
        }

        /// <summary>
        /// Gets the template controller.
        /// </summary>
        public OfficeTemplateController TemplateController { get; }

        /// <summary>
        /// Gets the label source view model type.
        /// </summary>
        public LabelSourceViewModelType LabelSourceViewModelType { get; }

        /// <summary>
        /// Gets the label value.
        /// </summary>
        public Model.LabelValue LabelValue { get; }

        /// <summary>
        /// Gets a flag indicating whether the coresponding label is defined.
        /// </summary>
        public bool IsLabelDefined { get; }

        /// <summary>
        /// Gets the schema path.
        /// </summary>
        public string SchemaPath => LabelValue.Origin;
    }
}
