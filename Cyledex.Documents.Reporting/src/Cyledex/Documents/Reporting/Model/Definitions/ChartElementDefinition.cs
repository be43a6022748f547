/*
 * Reads a chart element definition. After the base class loads the value binding, a bound chart
 * also loads a category binding. Every chart, bound or not, gets a fresh series list with one
 * entry per chartProperties/series element in document order. Each entry pairs the series name
 * with its valueBinding child.
 */
using System.Collections.Generic;
using System.Xml;

namespace Cyledex.Documents.Reporting.Model.Definitions
{
    public class ChartElementDefinition : BindableElementDefinition
    {

        private BindingDefinition mCategoryBinding;

        internal override ElementType GetElementType()
        {
            return ElementType.Chart;
        }

        public BindingDefinition CategoryBinding
        {
            get { return this.mCategoryBinding; }
        }

        private void SetCategoryBinding(BindingDefinition value)
        {
            this.mCategoryBinding = value;
        }


        private IList<ChartSeriesDefinition> mSeriesList;

        public IList<ChartSeriesDefinition> SeriesList
        {
            get { return this.mSeriesList; }
        }

        private void SetSeriesList(IList<ChartSeriesDefinition> value)
        {
            this.mSeriesList = value;
        }


        internal ChartElementDefinition(DocumentGenerator ownerDocumentGenerator) : base(ownerDocumentGenerator)
        { }

        protected override void OnDeserialize(System.Xml.XmlElement elementXElement)
        {
            base.OnDeserialize(elementXElement);

            // Unbound charts keep a null category binding.
            if (!this.Unbound)
            {
                this.SetCategoryBinding(BindingDefinition.LoadFromElement(this.getOwnerDocumentGenerator(), elementXElement, "chartProperties/categoryBinding"));
            }

            // The list is replaced on each deserialization, so repeated calls do not accumulate
            // series.
            this.SetSeriesList(new List<ChartSeriesDefinition>());
            XmlNodeList seriesElements = elementXElement.SelectNodes("chartProperties/series");

            foreach (XmlElement seriesElement in seriesElements)
            {
                string seriesName = XmlAttributes.GetAttributeValue(seriesElement, @"name");
                // A series without a valueBinding child gets a null binding.
                BindingDefinition bindingDefinition = BindingDefinition.LoadFromElement(this.getOwnerDocumentGenerator(), seriesElement,
                    "valueBinding");
                ChartSeriesDefinition s = new ChartSeriesDefinition(seriesName, bindingDefinition);
                this.SeriesList.Add(s);
            }
        }
    }
}
