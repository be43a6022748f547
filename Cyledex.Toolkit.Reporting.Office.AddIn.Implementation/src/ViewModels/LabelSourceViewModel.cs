/*
 * Builds the list of sources a label can be taken from: one entry for typing a label code, one per
 * distinct label section of the template's data source package, and one per data source. Each
 * entry records its kind and a display name. Only data-source entries carry a data source, which
 * supplies their icon color.
 */
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    public class LabelSourceViewModel : SelectableItemViewModel
    {
        private DataSource _dataSource;

        #region Constructors

        internal LabelSourceViewModel(OfficeTemplateController templateController, LabelSourceViewModelType type, string? labelSection, DataSource? dataSource)
        {
            Type = type;

            // The kind decides which argument is required. A data-source entry needs dataSource
            // and takes its name from it, while the two label kinds need labelSection as their
            // name. A missing required argument throws.
            switch (type)
            {
                case LabelSourceViewModelType.DataSource:
                    if (dataSource == null)
                    {
                        throw new System.Exception("Data source is null.");
                    }

                    _dataSource = dataSource;
                    Name = _dataSource.Name;
                    break;

                case LabelSourceViewModelType.CustomLabelSection:
                    Name = labelSection ?? throw new System.Exception("Label source name was not provided");
                    break;

                case LabelSourceViewModelType.UseLabelCode:
                    Name = labelSection ?? throw new System.Exception("Label source name was not provided");
                    break;

                default:
                    throw new System.Exception($"Invalid value '{0}'.");
            }
        }

        public static ObservableCollection<LabelSourceViewModel> CreateCollection(OfficeTemplateController templateController)
        {
            return new ObservableCollection<LabelSourceViewModel>(CreateCollection_Impl(templateController));
        }

        private static IEnumerable<LabelSourceViewModel> CreateCollection_Impl(OfficeTemplateController templateController)
        {
            // The code-entry item comes first in the list, with a fixed display name.
            yield return new LabelSourceViewModel(templateController, LabelSourceViewModelType.UseLabelCode, "Enter label code", null);

            // Blank sections are skipped and repeated sections collapse to one entry, kept in
            // order of first appearance.
            foreach (string section in templateController.Template.DataSourcePackage.Labels.Where(l => !string.IsNullOrWhiteSpace(l.Section)).Select(l => l.Section).Distinct())
            {
                yield return new LabelSourceViewModel(templateController, LabelSourceViewModelType.CustomLabelSection, section, null);
            }

            foreach (var dataSource in templateController.Template.DataSources)
            {
                yield return new LabelSourceViewModel(templateController, LabelSourceViewModelType.DataSource, null, dataSource);
            }
        }
        #endregion

        #region Public properties

        public LabelSourceViewModelType Type { get; }

        /// <summary>
        /// Throws for section and label-code entries, because they have no data source.
        /// </summary>
        public DataSource DataSource => _dataSource ?? throw new System.Exception("Data source is null.");

        public string Name { get; }

        public Brush DataSourceIconColor
        {
            get
            {
                // Entries without a data source get a transparent brush. Data-source colors are
                // converted channel by channel, exactly as stored.
                if (_dataSource == null)
                    return Brushes.Transparent;

                var color = DataSource.GetAttachedPropertyValue<DataSource, Documents.Color>(Reporting.TemplateManagement.AttachedProperties.IconColor);
                return new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
            }
        }
        #endregion
    }
}
