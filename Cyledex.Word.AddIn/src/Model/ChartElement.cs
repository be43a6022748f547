/*
 * Models a chart element whose value binding names a list source, with one binding for categories
 * and a list of named series, each read relative to the list item. Setting the value binding
 * rebuilds the category and series bindings against a fresh list-item source while keeping their
 * paths; clearing it drops the category binding and empties the series list. Series added to the
 * list are given their owner and a new binding on insertion, so code that adds a series must set
 * its binding afterwards. Serialization, deserialization and copying follow that order, and
 * validation reports problems in the category binding or in any series.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.XPath;
using Cyledex.Word.AddIn.Model.Data;
using Cyledex.Xml;

namespace Cyledex.Word.AddIn.Model
{
    /// <summary>
    /// Every inserted series, whether added or inserted at an index, gets this chart as owner and a
    /// new binding on a list-item source with a null path, replacing whatever binding it had
    /// before.
    /// </summary>
    internal class ChartElementSeriesList : ObservableCollection<ChartElementSeries>
    {
        public ChartElementSeriesList(ChartElement element)
        {
            Element = element;
        }

        public ChartElement Element { get; private set; }

        protected override void InsertItem(int index, ChartElementSeries item)
        {
            item.Element = Element;
            item.Binding = BindingManager.GetBinding(Element, new ListElementBase<ChartElement>.ListItemBindingSource(Element), null);
            base.InsertItem(index, item);
        }
    }

    internal class ChartElementSeries : BusinessObject<ChartElementSeries>
    {
        /// <summary>
        /// Validation runs at construction, before the series has a name or a binding or is added
        /// to a list.
        /// </summary>
        internal ChartElementSeries()
        {
            Validate();
        }
        
        /// <summary>
        /// The owner of this series
        /// </summary>
        public ChartElement Element { get; set; }

        private string _name;
        /// <summary>
        /// The name of this series
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name == value)
                    return;

                _name = value;

                OnPropertyChanged(nameof(Name));
            }
        }

        private Data.IBinding _binding;
        /// <summary>
        /// The binding to the actual values source - a list within the chart element list source
        /// </summary>
        public Data.IBinding Binding
        {
            get
            {
                return _binding;
            }
            set
            {
                if (_binding == value)
                    return;

                _binding = value;

                OnPropertyChanged(nameof(Binding));
            }
        }

        protected override void SetValidationRules()
        {
            base.SetValidationRules();
            AddValidationRule(nameof(Name), ValidationRule_Name);
            AddValidationRule(nameof(Binding), ValidationRule_Binding);
        }

        private static bool ValidationRule_Name(ChartElementSeries target, ValidationContext context)
        {
            if (string.IsNullOrEmpty(target.Name))
            {
                context.Message = "The 'Name' field is not set.";
                context.Severity = Severity.Warning;
                return false;
            }
            return true;
        }

        private static bool ValidationRule_Binding(ChartElementSeries target, ValidationContext context)
        {
            if (target.Binding == null)
            {
                context.Message = "The binding is not set.";
                context.Severity = Severity.Error;
                return false;
            }


            if (string.IsNullOrEmpty(target.Binding.Path))
            {
                context.Message = "The 'Path' is not set.";
                context.Severity = Severity.Warning;
                return false;
            }

            if (target.Binding.GetResult().IsErroneous)
            {
                context.Message = "The 'Path' is invalid and does not yield a result. Check the binding path value.";
                context.Severity = Severity.Error;
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Cyledex AddIn element that targets a chart in the template.
    /// </summary>
    internal class ChartElement : ListElementBase<ChartElement>
    {
        private Data.IBinding _categoryBinding;

        /// <summary>
        /// The collection handler is attached here so that every series added later is watched for
        /// property changes.
        /// </summary>
        public ChartElement()
        {
            _seriesList = new ChartElementSeriesList(this);
            _seriesList.CollectionChanged += SeriesList_CollectionChanged;
        }

        /// <summary>
        /// Returns <see cref="ElementType.Chart"/>.
        /// </summary>
        public override ElementType Type => ElementType.Chart;

        /// <summary>
        /// Specifies the source of category data
        /// </summary>
        public Data.IBinding CategoryBinding
        {
            get
            {
                return _categoryBinding;
            }
            set
            {
                if (_categoryBinding == value)
                    return;

                _categoryBinding = value;

                OnPropertyChanged(nameof(CategoryBinding));
                // CanBindCategory is raised here too, and child validation rerun, so views and
                // rules tied to the category refresh.
                OnPropertyChanged(nameof(CanBindCategory));

                ValidateChildren();
            }
        }

        /// <summary>
        /// A category can only be bound once the chart has a list source through ValueBinding.
        /// </summary>
        public bool CanBindCategory => ValueBinding != null;

        private ChartElementSeriesList _seriesList;
        /// <summary>
        /// The series that map to the chart columns in the template. Each series is associated with the same list source
        /// with a different <em>relative</em> binding path 
        /// </summary>
        public ChartElementSeriesList SeriesList
        {
            get
            {
                return _seriesList;
            }
        }

        /// <summary>
        /// For example, series A with path "x", series B without a binding and series C with path
        /// "y" give "A (x), C (y)".
        /// </summary>
        public string SeriesText
        {
            get
            {
                var result = "";
                foreach(var series in _seriesList)
                {
                    // A series without a binding is omitted, separator included.
                    if (series.Binding != null)
                    {
                        if (!string.IsNullOrEmpty(result))
                            result += ", ";
                        result += series.Name + " (" + series.Binding.Path + ")";
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Runs on every ValueBinding assignment, including the one made by the base deserializer,
        /// so at that point the category gets a binding with an empty path before the stored one is
        /// read.
        /// </summary>
        protected override void OnValueBindingChanged()
        {
            base.OnValueBindingChanged();

            //Note: no relative namespaces supported in a chart template, so we don't have to create sub-sources
            if (ValueBinding != null)
            {
                string categoryBindingPath = CategoryBinding != null ? CategoryBinding.Path : "";

                CategoryBinding = BindingManager.GetBinding(this, new ListItemBindingSource(this), categoryBindingPath);
            }
            else
            {
                CategoryBinding = null;
            }

            if (ValueBinding != null)
            {
                foreach (var series in SeriesList)
                {
                    var seriesBindingPath = series.Binding != null ? series.Binding.Path : "";
                    // Assigning a new binding raises the series' PropertyChanged, which this chart
                    // reports as a SeriesList change.
                    series.Binding = BindingManager.GetBinding(this, new ListItemBindingSource(this), seriesBindingPath);
                }
            }
            else
            {
                // Without a list source the series have nothing to read, so all of them are
                // removed.
                SeriesList.Clear();
            }
        }

        protected override void OnSerialize(System.Xml.Linq.XElement xElement)
        {
            base.OnSerialize(xElement);

            if (CategoryBinding != null)
            {
                BindingManager.SerializeBinding(xElement, CategoryBinding, nameof(CategoryBinding));
            }

            // The SeriesList element is written even when there are no series.
            var xSeriesList = xElement.AddElement("SeriesList");
            foreach(var series in SeriesList)
            {
                var xSeries = xSeriesList.AddElement("Series");
                xSeries.AddAttribute(nameof(ChartElementSeries.Name), series.Name);

                if (series.Binding != null)
                {
                    BindingManager.SerializeBinding(xSeries, series.Binding, nameof(ChartElementSeries.Binding));
                }
            }
        }

        protected override void OnDeserialize(System.Xml.Linq.XElement xElement)
        {
            base.OnDeserialize(xElement);

            var categoryBinding = BindingManager.DeserializeBinding(this, xElement, nameof(CategoryBinding));
            if (categoryBinding != null)
            {
                // The stored binding's source is replaced with a source on this chart's list item,
                // matching what OnValueBindingChanged builds.
                categoryBinding.Source = new ListItemBindingSource(this);
                CategoryBinding = categoryBinding;
            }

            foreach (var xSeries in xElement.XPathSelectElements("SeriesList/Series"))
            {
                var series = new ChartElementSeries();
                // The series is added before its binding is read because insertion replaces the
                // binding; a series stored without a binding keeps the one created on insertion.
                SeriesList.Add(series);

                series.Name = xSeries.GetAttributeString(nameof(ChartElementSeries.Name));
              
                var binding = BindingManager.DeserializeBinding(this, xSeries, nameof(ChartElementSeries.Binding));
                if (binding != null)
                {
                    binding.Source = new ListItemBindingSource(this);
                    series.Binding = binding;
                }
            }
        }

        /// <summary>
        /// Keeps per-series subscriptions in line with list membership and reports both the list
        /// and its text summary as changed on each collection change.
        /// </summary>
        private void SeriesList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach(ChartElementSeries series in e.OldItems)
                {
                    series.PropertyChanged -= ChartElementSeries_PropertyChanged;
                }
            }

            if (e.NewItems != null)
            {
                foreach (ChartElementSeries series in e.NewItems)
                {
                    series.PropertyChanged += ChartElementSeries_PropertyChanged;
                }
            }

            OnPropertyChanged(nameof(SeriesList));
            OnPropertyChanged(nameof(SeriesText));
        }

        private void ChartElementSeries_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any change to a single series, such as its name or binding, is reported as a change
            // of the whole SeriesList.
            OnPropertyChanged(nameof(SeriesList));
        }

        protected override void OnCopyFrom(ChartElement sourceElement)
        {
            base.OnCopyFrom(sourceElement);

            if (sourceElement.CategoryBinding != null)
            {
                CategoryBinding = sourceElement.CategoryBinding.CopyForElement(this);
            }

            foreach(var s in sourceElement._seriesList)
            {
                // Insertion replaces the binding, so the copied binding is set after adding.
                var series = new ChartElementSeries
                {
                    Name = s.Name
                };
                _seriesList.Add(series);
                if (s.Binding != null)
                    series.Binding = s.Binding.CopyForElement(this);
            }
        }

        /// <summary>
        /// The chart offers no data context to nested elements, as the null schema object shows.
        /// </summary>
        public override SchemaObject GetProvidingDataContext()
        {
            return SchemaObject.Null;
        }

        public void SynchronizeWithChartObject()
        {
        }

        protected override void SetValidationRules()
        {
            base.SetValidationRules();
            AddValidationRule(nameof(CategoryBinding), ValidationRule_CategoryBinding);
            AddValidationRule(nameof(SeriesList), ValidationRule_SeriesList);
        }

        /// <summary>
        /// An unbound chart passes; a category binding without a source, or whose source has an
        /// empty schema, also passes because the source is assigned later; then an empty path is a
        /// warning and an erroneous result an error.
        /// </summary>
        private static bool ValidationRule_CategoryBinding(ChartElement target, ValidationContext context)
        {
            if (target.Unbound)
            {
                return true;
            }

            if (target.CategoryBinding == null || target.CategoryBinding.Source == null
                || target.CategoryBinding.Source.SchemaObject.IsEmpty)
            {
                //if source is null or unset then it will be set by the data binding document when the containing list changes
                //same is for event binding source
                return true;
            }

            if (string.IsNullOrEmpty(target.CategoryBinding.Path))
            {
                context.Message = "The 'Category' binding 'Path' is not set.";
                context.Severity = Severity.Warning;
                return false;
            }

            if (target.CategoryBinding.GetResult().IsErroneous)
            {
                context.Message = "The 'Category' binding has an error and does not yield a result. Check the binding path value.";
                context.Severity = Severity.Error;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Any invalid series, even one failing with an error, is reported here as a single warning
        /// on the chart.
        /// </summary>
        private static bool ValidationRule_SeriesList(ChartElement target, ValidationContext context)
        {
            if (target.SeriesList == null)
                return true;

            if (target.SeriesList.Any(ces => !ces.IsValid))
            {
                context.Message = "One of the series has errors or warnings";
                context.Severity = Severity.Warning;
                return false;
            }

            return true;
        }
    }

}
