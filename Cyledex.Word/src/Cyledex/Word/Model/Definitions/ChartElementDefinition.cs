/*
 * Reads a chart element: besides the inherited value binding, it loads a category binding and a
 * list of named series, each with its own value binding. The series list is rebuilt on each
 * deserialization, with one entry per doc:DataBindingSeries child in document order. Series are
 * read even when the chart is unbound.
 */
using System.Collections.Generic;
using System.Xml;
using Cyledex.Word.Model.Data;

namespace Cyledex.Word.Model.Definitions
{
    public class ChartElementDefinition : BindableElementDefinition
    {
        #region data
        private BindingDefinition _categoryBinding;
        private IList<ChartSeriesDefinition> _seriesList;
        #endregion

        #region public and protected

        internal ChartElementDefinition(DocumentGenerator ownerDocumentGenerator) : base(ownerDocumentGenerator) { }
        #endregion

        #region internal
        internal override ElementType GetElementType()
        {
            return ElementType.Chart;
        }

        /// <summary>
        /// The definition of the chart category data binding.
        /// </summary>
        public BindingDefinition CategoryBinding
        {
            get { return _categoryBinding; }
        }

        private void setIntCategoryBinding(BindingDefinition value)
        {
            _categoryBinding = value;
        }

        public IList<ChartSeriesDefinition> SeriesList
        {
            get { return _seriesList; }
        }

        private void setIntSeriesBindingList(IList<ChartSeriesDefinition> value)
        {
            _seriesList = value;
        }
        #endregion
        #region base overrides
        protected override void OnDeserialize(XmlElement elementXElement)
        {
            base.OnDeserialize(elementXElement);

            // Like the value binding, the category binding is read only for bound charts; it is
            // null otherwise or when the child is missing.
            if (!this.Unbound)
                this.setIntCategoryBinding(BindingDefinition.Load(this.GetGenerator(), elementXElement, "doc:CategoryBinding"));

            this.setIntSeriesBindingList(new List<ChartSeriesDefinition>());
            XmlNodeList seriesList = elementXElement.SelectNodes("doc:DataBindingSeries");

            // A series without a doc:ValueBinding child is still added, with a null binding.
            foreach (XmlElement seriesNode in seriesList)
            {
                var name = XmlAttributeHelpers.GetAttribute(seriesNode, "name");
                var bindingDefinition = BindingDefinition.Load(this.GetGenerator(), seriesNode, "doc:ValueBinding");

                ChartSeriesDefinition series = new ChartSeriesDefinition(name, bindingDefinition);

                this.SeriesList.Add(series);
            }
        }
        #endregion
    }
}
