#region

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cyledex.Toolkit.Reporting.Model;

#endregion

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// Shows a read-only list of the series of a chart element.
    /// </summary>
    public class ChartSeriesListControl : Control
    {
        /// <summary>Information about a chart series: Name and Order.</summary>
        public record ChartSeriesInfo(int OrderNumber, string Name);

        /// <summary>
        /// Registers the default style key so the control picks up its template from the theme
        /// resources. Without it, the control falls back to the base Control style and shows
        /// nothing.
        /// </summary>
        static ChartSeriesListControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ChartSeriesListControl),
                new FrameworkPropertyMetadata(typeof(ChartSeriesListControl)));
        }

        /// <summary>Identifies the <see cref="Element" /> dependency property</summary>
        public static readonly DependencyProperty ElementProperty = DependencyProperty.Register(nameof(Element),
            typeof(ChartElement), typeof(ChartSeriesListControl));

        /// <summary>Gets or sets the chart element whose series are shown.</summary>
        public ChartElement? Element
        {
            get { return (ChartElement)GetValue(ElementProperty); }
            set { SetValue(ElementProperty, value); }
        }

        /// <summary>Identifies the <see cref="ChartSeriesInfos" /> dependency property</summary>
        public static readonly DependencyProperty GroupByKeyInfoProperty = DependencyProperty.Register(
            nameof(ChartSeriesInfos), typeof(ReadOnlyCollection<ChartSeriesInfo>), typeof(ChartSeriesListControl));

        /// <summary>
        /// Gets or sets the infos of the shown chart series.
        /// </summary>
        public ReadOnlyCollection<ChartSeriesInfo> ChartSeriesInfos
        {
            get { return (ReadOnlyCollection<ChartSeriesInfo>)GetValue(GroupByKeyInfoProperty); }
            set { SetValue(GroupByKeyInfoProperty, value); }
        }

        /// <summary>
        /// Refreshes the chart series infos when the Element changes.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Only a change of Element rebuilds the list. ChartSeriesInfos itself is set from
            // here, so reacting to it would not add anything.
            if (e.Property.Name == nameof(Element))
            {
                RefreshChartSeriesInfos();
            }

            base.OnPropertyChanged(e);
        }

        private void RefreshChartSeriesInfos()
        {
            if (Element != null)
            {
                // Order numbers are one-based, so the series at index 0 shows as 1. A null series
                // name shows as an empty string.
                ChartSeriesInfos = Element.SeriesList.Select(sl => new ChartSeriesInfo(sl.OwnerCollectionIndex + 1, sl.Name ?? string.Empty))
                    .ToReadOnlyCollection();
            }
            else
            {
                // With no element, an empty collection is assigned rather than null, so bindings
                // always get a list.
                ChartSeriesInfos = System.Array.Empty<ChartSeriesInfo>().ToReadOnlyCollection();
            }
        }

        private void OnEditChartSeriesInfos()
        {
            UIServices? uiServices = AddInSettings.GetUIServices(this);
            if (uiServices == null)
            {
                // Editing needs the UI services from the add-in settings. Opening the dialog
                // without them is treated as an error rather than ignored.
                throw new Exception($"{nameof(ChartSeriesListControl)} has no value set for {nameof(UIServices)}.");
            }

            // This call assumes Element is set when the command runs. The list is rebuilt after
            // the dialog returns, so edits made in the dialog show up.
            WindowHelpers.ShowDialog(new ChartSeriesListFormViewModel(uiServices, Element!), "Chart Series", 650, 300);
            RefreshChartSeriesInfos();
        }

        private ICommand? _editChartSeriesListCommand;

        /// <summary>Gets the edit command.</summary>
        public ICommand EditChartSeriesListCommand => _editChartSeriesListCommand ??= new RelayCommand(OnEditChartSeriesInfos);
    }
}
