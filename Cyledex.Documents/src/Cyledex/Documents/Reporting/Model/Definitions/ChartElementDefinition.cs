/*
 * Reads a chart element from its XML definition. After the base class sets the unbound flag and
 * value binding, a category binding is read only for bound charts. Each selected series element
 * then becomes a ChartSeriesDefinition that pairs its name attribute with its own binding.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using Cyledex.Xml;

namespace Cyledex.Documents.Reporting.Model.Definitions
{
    /// <summary>
    ///  Represents an bound chart element definition.
    /// </summary>
    [ComVisible(true)]
    public class ChartElementDefinition : BindableElementDefinition
    {
        /// <summary>
        /// Stays null when the chart is unbound or no category binding element is found.
        /// </summary>
        private BindingDefinition _categoryBinding;
        private IList<ChartSeriesDefinition> _series;

        internal ChartElementDefinition(DocumentGenerator ownerDocumentGenerator) : base(ownerDocumentGenerator) { }

        internal override ElementType GetElementType()
        {
            return ElementType.Chart;
        }

        /// <summary>
        /// Gets the category binding definition.
        /// </summary>
        /// <value>The category binding definition.</value>
        public BindingDefinition CategoryBinding
        {
            get { return _categoryBinding; } 
        }

        private void SetCategoryBinding(BindingDefinition categoryBinding)
        {
            _categoryBinding = categoryBinding;
        }

        /// <summary>
        /// Gets the list of series defined with this chart.
        /// </summary>
        /// <value>The list of series.</value>
        public IList<ChartSeriesDefinition> SeriesList
        {
            get { return _series; }
        }

        private void SetSeries(IList<ChartSeriesDefinition> series)
        {
            _series = series;
        }

        protected override void OnDeserialize(XmlElement elementXElement)
        {
            base.OnDeserialize(elementXElement);

            if (!Unbound)
            {
                SetCategoryBinding(BindingDefinition.LoadFromXml(GetGenerator(), elementXElement, ResourceStrings.GetString(1626279081)));
            }

            // A new list is created on each deserialization, so SeriesList is null until
            // OnDeserialize runs. Series are read even when the chart is unbound, and a series
            // binding may be null if its element is missing.
            SetSeries(new List<ChartSeriesDefinition>());
            // The loop casts each selected node to XmlElement, so the series XPath must select
            // only elements.
            foreach (XmlElement node in elementXElement.SelectNodes(ResourceStrings.GetString(1626279091)))
            {
                var name = XmlValueReader.GetAttribute(node, ResourceStrings.GetString(1626281321));
                var bindingDefinition = BindingDefinition.LoadFromXml(GetGenerator(), node,
                                                           ResourceStrings.GetString(1626279067));
                var chartSerieDefinition = new ChartSeriesDefinition(name, bindingDefinition);
                SeriesList.Add(chartSerieDefinition);
            }
        }
    }
}
