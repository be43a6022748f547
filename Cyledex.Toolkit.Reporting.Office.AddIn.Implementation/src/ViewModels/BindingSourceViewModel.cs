using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using Color = Cyledex.Toolkit.Documents.Color;
using Brush = System.Windows.Media.Brush;
using Element = Cyledex.Toolkit.Reporting.Model.Element;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;

// ReSharper disable StringLiteralTypo
// ReSharper disable IdentifierTypo
// ReSharper disable ConvertToAutoPropertyWhenPossible

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    /// <summary>
    /// Represents an item in the <see cref="QuickBuilderTaskPaneViewModel.BindingSources"/> collection.
    /// </summary>
    internal class BindingSourceViewModel : SelectableItemViewModel
    {
        #region ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="BindingSourceViewModel"/> class.
        /// </summary>
        /// <param name="bindingSite">The <see cref="BindingSite"/> whose results are to be evaluated.</param>
        /// <param name="bindingSource">The <see cref="IBindingSource"/> for this view model.</param>
        public BindingSourceViewModel(BindingSite bindingSite, IBindingSource bindingSource) : this(
            bindingSite, bindingSource, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BindingSourceViewModel"/> class.
        /// </summary>
        /// <param name="bindingSource">The <see cref="IBindingSource"/> for this view model.</param>
        /// <param name="bindingSourceResult">A <see cref="Result"/> claiming information about the availability and related errors of the <paramref name="bindingSource"/>.</param>
        /// <param name="isUnavailable"><c>true</c> if <paramref name="bindingSource"/> is not available, <c>false</c> otherwise.</param>
        /// <param name="template">The office template.</param>
        public BindingSourceViewModel(IBindingSource bindingSource, Result bindingSourceResult, bool isUnavailable, OfficeTemplate template)
        {
            // Set first, because the data source lookup below reads it through the Template
            // property.
            this.Template = template;
            
            BindingSource = bindingSource;
            // IsErroneous and ErrorMessage dereference this whenever IsUnavailable is false, so a
            // null result throws from those getters.
            BindingSourceResult = bindingSourceResult;
            // When true, this takes precedence: IsErroneous is true and ErrorMessage reports a
            // missing source whatever the result holds.
            IsUnavailable = isUnavailable;


            // Data context and other binding sources skip this block and keep IsPrimary false and
            // DataSourceColor at default(Color).
            if (bindingSource is DataSourceBindingSource dataSourceBindingSource)
            {
                // If the template has no data source with this name, IsPrimary stays false and
                // DataSourceColor keeps default(Color). DataSourceIconColor falls back to the
                // automatic colour in that case instead, so the two can disagree.
                if (Template.DataSources.TryGet(dataSourceBindingSource.DataSourceName, out DataSource dataSource))
                {
                    // Read once at construction, so a later change to the attached property is not
                    // reflected here.
                    IsPrimary = dataSource.GetAttachedPropertyValue<DataSource, bool>(AttachedProperties.IsPrimary);

                    Color dataSourceIconColor =
                        dataSource.GetAttachedPropertyValue<DataSource, Color>(AttachedProperties.IconColor);

                    // The file's Color alias is the toolkit colour, so it is copied channel by
                    // channel into a WPF colour. FromArgb takes alpha first, then red, green and
                    // blue.
                    DataSourceColor = System.Windows.Media.Color.FromArgb(
                        dataSourceIconColor.A, dataSourceIconColor.R, dataSourceIconColor.G, dataSourceIconColor.B);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BindingSourceViewModel"/> class.
        /// </summary>
        /// <param name="bindingSite">The <see cref="BindingSite"/> whose results are to be evaluated.</param>
        /// <param name="bindingSource">The <see cref="IBindingSource"/> for this view model.</param>
        /// <param name="isUnavailable"><c>true</c> if <paramref name="bindingSource"/> is not available, <c>false</c> otherwise.</param>
        public BindingSourceViewModel(BindingSite bindingSite, IBindingSource bindingSource, bool isUnavailable) : this(
            bindingSource, bindingSite.GetBindingSourceResult(bindingSource), isUnavailable, (OfficeTemplate)bindingSite.OwnerModelObject.OwnerTemplate)
        {
        }

        /// <summary>
        /// Creates a collection of <see cref="BindingSourceViewModel"/> objects.
        /// </summary>
        /// <param name="bindingSite">The <see cref="BindingSite"/> whose results are to be evaluated.</param>
        /// <param name="applicableBindingSources"> A list of <see cref="IBindingSource"/> objects used to create the <see cref="BindingSourceViewModel"/> objects.</param>
        public static ObservableCollection<BindingSourceViewModel> CreateCollection(BindingSite bindingSite, IEnumerable<IBindingSource> applicableBindingSources)
        {
            // The ObservableCollection constructor enumerates the Select at once, so each binding
            // site result is evaluated here, one per source. Every item is created with
            // isUnavailable false.
            return new ObservableCollection<BindingSourceViewModel>(applicableBindingSources.Select(bs => new BindingSourceViewModel(bindingSite, bs)));
        }

        /// <summary>
        /// Creates a collection of <see cref="BindingSourceViewModel"/> objects indicating whether each binding source is valid for the selected tree element.
        /// </summary>
        /// <param name="template">The current template.</param>
        /// <param name="selectedElement">The selected tree element.</param>
        /// <param name="applicableBindingSources">A list of <see cref="IBindingSource"/> objects used to create the <see cref="BindingSourceViewModel"/> objects.</param>
        public static IEnumerable<BindingSourceViewModel> CreateCollectionForQuickBuilder(OfficeTemplate template, Element selectedElement, IEnumerable<IBindingSource> applicableBindingSources)
        {
            // The result is evaluated against the selected element rather than a binding site, and
            // isUnavailable is always false. The collection is built eagerly even though the
            // return type is IEnumerable.
            return new ObservableCollection<BindingSourceViewModel>(applicableBindingSources.Select(bs => new BindingSourceViewModel(bs, QuickBuilderTaskPaneViewModel.GetBindingSourceResult(selectedElement, bs, template), false, template)));
        }
        #endregion

        #region Properties
        /// <summary>
        /// <see cref="OfficeTemplate"/> associated with the View Model.
        /// </summary>
        public OfficeTemplate Template { get; }

        /// <summary>
        /// Gets a value indicating whether the associated <see cref="IBindingSource"/> object is a <c>data source</c>.
        /// </summary>
        public bool IsDataSource => BindingSource is DataSourceBindingSource;

        /// <summary>
        /// Gets a value indicating whether the associated <see cref="IBindingSource"/> object is a <c>data context</c>.
        /// </summary>
        public bool IsDataContext => BindingSource is DataContextBindingSource;

        /// <summary>
        /// Gets the associated <see cref="IBindingSource"/> object.
        /// </summary>
        public IBindingSource BindingSource { get; }

        /// <summary>
        /// Gets the <see cref="Result"/> object claiming information about the availability and related errors of the associated <see cref="IBindingSource"/> object.
        /// </summary>
        public Result BindingSourceResult { get; }

        /// <summary>
        /// Gets a value indicating whether the associated <see cref="IBindingSource"/> object is a <see cref="DataSourceBindingSource"/>
        /// and its corresponding data source's <see cref="AttachedProperties.IsPrimary"/> attached property value is <c>true</c>.
        /// This property is <c>false</c> if <see cref="IsDataSource"/> is <c>false</c>.
        /// </summary>
        public bool IsPrimary { get; }

        /// <summary>
        /// Gets the associated <see cref="IBindingSource"/> object's <c>Name</c>.
        /// </summary>
        public string Name => BindingSource is DataContextBindingSource ? "Data Context" : (BindingSource is DataSourceBindingSource dataSourceBindingSource ? dataSourceBindingSource.DataSourceName : "Binding Source");

        /// <summary>
        /// Gets a value indicating whether the associated <see cref="IBindingSource"/> object is unavailable.
        /// </summary>
        public bool IsUnavailable { get; }

        /// <summary>
        /// Gets a value indicating whether the associated <see cref="IBindingSource"/> object is invalid.
        /// </summary>
        public bool IsErroneous => IsUnavailable || BindingSourceResult.IsErroneous;

        /// <summary>
        /// Gets the error message when the associated <see cref="IBindingSource"/> object is invalid or unavailable, or <c>null</c> if there are no errors.
        /// </summary>
        public string ErrorMessage => IsUnavailable ? "Binding source does not exist." : (BindingSourceResult.IsErroneous ? "Binding source is erroneous." : null);

        /// <summary>
        /// Gets the color of the associated <c>data source</c>, or the default color if no matching <c>data source</c> is found in the template.
        /// </summary>
        public System.Windows.Media.Color DataSourceColor { get; }

        /// <summary>
        /// Gets a <see cref="Brush"/> corresponding to the color of the associated <c>data source</c>.
        /// If no matching <c>data source</c> is found, this property returns a brush with the automatic icon color.
        /// </summary>
        public Brush DataSourceIconColor
        {
            // Looked up again on every read and returns a new brush each time, so it follows the
            // current IconColor value. DataSourceColor is fixed at construction.
            get
            {
                if (BindingSource is DataSourceBindingSource dataSourceBindingSource &&
                    Template.DataSources.TryGet(dataSourceBindingSource.DataSourceName, out DataSource dataSource))
                {
                    Color dataSourceIconColor =
                        dataSource.GetAttachedPropertyValue<DataSource, Color>(AttachedProperties.IconColor);

                    return new SolidColorBrush(System.Windows.Media.Color.FromArgb(
                        dataSourceIconColor.A,
                        dataSourceIconColor.R,
                        dataSourceIconColor.G,
                        dataSourceIconColor.B));
                }

                // Reached for non-data-source binding sources and for data source names not found
                // in the template.
                return GetDataSourceIconAutoColor();
            }
        }

        /// <summary>
        /// Static because the automatic colour does not depend on the instance. Each call builds a
        /// new brush.
        /// </summary>
        private static Brush GetDataSourceIconAutoColor()
        {
            Color dataSourceIconColor = DataSourceIconColorProvider.AutoColor;

            return new SolidColorBrush(System.Windows.Media.Color.FromArgb(
                dataSourceIconColor.A,
                dataSourceIconColor.R,
                dataSourceIconColor.G,
                dataSourceIconColor.B));
        }
        #endregion
    }
}
