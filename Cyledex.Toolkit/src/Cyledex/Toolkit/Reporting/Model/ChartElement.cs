/*
 * Models a chart element that holds a category binding and a collection of series, each of which
 * can carry its own binding. A single input item provider is created on demand by the owner
 * template's result provider factory and cached. It serves both as the collection input and as the
 * chart's only result provider. ClearResultProviders drops that provider, while InvalidateResults
 * keeps it and clears its result. Series collection changes and added series children raise a
 * property change under one shared name, and copying clones the category binding and each series
 * with new Binding objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Model
{
    /// <summary>
    /// Represents a chart in the template.
    /// </summary>
    [ComVisible(true)]
    public class ChartElement : BindableElement, CollectionInputElement, IBindableElement, IDisplayableElement, ICopyableElement, INotifyPropertyChanged, IResultOwner
    {
        private Binding m_categoryBinding;
        /// <summary>
        /// Created on first use by CategoryBindingSite and then reused, so subscribers to its
        /// BindingChanged stay attached for the chart's lifetime.
        /// </summary>
        private BindingSite m_categoryBindingSite;

        private readonly ChartSeriesCollection m_seriesList;
        /// <summary>
        /// Cached input item provider; null until GetInputItemProvider first runs, and again after
        /// ClearResultProviders.
        /// </summary>
        private IInputItemProvider m_categoryBindingSourceProvider;


        /// <summary>
        /// Initializes a new instance of the <see cref="ChartElement"/> class.
        /// </summary>
        /// <param name="id">Element unique identifier</param>
        public ChartElement(string id) : base(id)
        {
            m_seriesList = new ChartSeriesCollection(this);

            SeriesList.CollectionChanged += SeriesList_CollectionChanged;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChartElement"/> class.
        /// </summary>
        /// <param name="definition">Element definition</param>
        internal ChartElement(ChartModel definition) : base(definition)
        {
            m_seriesList = new ChartSeriesCollection(this);

            foreach (ChartSeries chartSeries in definition.GetSeries().Select(ss => new ChartSeries(ss)))
            {
                SeriesList.Add(chartSeries);
            }

            // The handler is attached after the loop, so adding the definition's series does not
            // reach SeriesList_CollectionChanged.
            SeriesList.CollectionChanged += SeriesList_CollectionChanged;
        }

        internal override ElementType Type => ElementType.Chart;

        /// <summary>
        /// Binding for the categories of the chart
        /// </summary>
        public Binding CategoryBinding
        {
            get { return m_categoryBinding; }
            // Storing goes through Binding.SetBinding, which gets this chart's category binding
            // site, the backing field by reference and OnCategoryBindingChanged as the callback.
            set { Binding.SetBinding(CategoryBindingSite, ResourceStrings2.DecodeString(1197272014), ref m_categoryBinding, value, OnCategoryBindingChanged); }
        }


        internal BindingSite CategoryBindingSite =>
            m_categoryBindingSite ?? (m_categoryBindingSite = new BindingSite(this, BindingSiteKind2.CategoryBinding));


        /// <summary>
        /// <see cref="ChartSeries"/> charted for this chart element.
        /// </summary>
        public ChartSeriesCollection SeriesList => m_seriesList;
        #region CollectionInputElement implementation

        /// <summary>
        /// Cached until ClearResultProviders clears it; needs an attached template, since
        /// OwnerTemplate is read on the first call.
        /// </summary>
        internal IInputItemProvider GetInputItemProvider() => m_categoryBindingSourceProvider ?? (m_categoryBindingSourceProvider = OwnerTemplate.GetResultProviderFactory().CreateInputItemProvider(this));

        /// <summary>
        /// Reading this property creates and caches the provider if needed, so it also requires an
        /// attached template.
        /// </summary>
        IInputItemProvider CollectionInputElement.InputCollectionItemProvider => GetInputItemProvider();

        #endregion

        /// <exclude />
        public override ElementDisplayInfo DisplayInfo
        {
            get
            {
                var elementName = ResourceStrings2.DecodeString(1197272016);
                // The display text is built from ValueBinding, with fallback text when it is null;
                // CategoryBinding is not part of it.
                var displayString = elementName + ResourceStrings2.DecodeString(1197269331) + (ValueBinding?.ToDisplayString() ?? ResourceStrings2.DecodeString(1197392399)) + ResourceStrings2.DecodeString(1197406660);

                return new ElementDisplayInfo(elementName, displayString);
            }
        }

        #region IResultOwner implementation
        IEnumerable<ResultProvider> IResultOwner.GetResultProviders()
        {
            // Enumerating creates the cached provider if it is missing, so it reads OwnerTemplate.
            yield return GetInputItemProvider();
        }

        void IResultOwner.ClearResultProviders()
        {
            // invalidate what this element produces
            m_categoryBindingSourceProvider = null;
        }

        void IResultOwner.InvalidateResults()
        {
            // Keeps the cached provider but clears its result, unlike ClearResultProviders which
            // discards the provider itself.
            m_categoryBindingSourceProvider?.InvalidateResult();
        }
        #endregion


        #region Overriden Element methods

        private protected override IEnumerable<IValidator> GetValidators()
        {
            foreach (var validator in base.GetValidators())
                yield return validator;

            yield return ChildRuleValidator<ChartElement, ChartSeries>.Create(ResourceStrings2.DecodeString(1197272042), ResourceStrings2.DecodeString(1197272059), chartElement => chartElement.SeriesList);

        }

        #endregion

        #region model events
        private protected override void OnChildAdded(ModelObject model)
        {
            // Only series children raise the series property change; every child still goes on to
            // the base handler.
            if (model is ChartSeries)
                OnPropertyChanged(ResourceStrings2.DecodeString(1197272042));
            base.OnChildAdded(model);
        }

        private void SeriesList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(ResourceStrings2.DecodeString(1197272042));
        }
        #endregion

        #region overriden ModelObject methods

        /// <exclude />
        protected override void OnCopyPropertiesFrom(Element sourceElement)
        {
            base.OnCopyPropertiesFrom(sourceElement);

            // Precondition: the source is a ChartElement; any other element fails this cast.
            var sourceChartElement = (ChartElement) (object) sourceElement;

            if (sourceChartElement.CategoryBinding != null)
            {
                // A new Binding copies Source and Script, so the two charts never share a Binding
                // instance, and assigning through the property runs the same SetBinding path as
                // any other edit.
                CategoryBinding = new Binding
                {
                    Source = sourceChartElement.CategoryBinding.Source,
                    Script = sourceChartElement.CategoryBinding.Script
                };
            }

            // Copied series are added after any series this chart already holds; this method
            // removes none.
            foreach (var series in sourceChartElement.SeriesList)
            {
                var chartSeries = new ChartSeries();

                chartSeries.Name = series.Name;

                if (series.Binding != null)
                {
                    // Each series also gets its own new Binding, so editing a copied series leaves
                    // the source chart's series binding untouched.
                    chartSeries.Binding = new Binding
                    {
                        Source = series.Binding.Source,
                        Script = series.Binding.Script
                    };
                }

                SeriesList.Add(chartSeries);
            }
        }
        #endregion

        private void OnCategoryBindingChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(ResourceStrings2.DecodeString(1197272014));
        }
    }
}
