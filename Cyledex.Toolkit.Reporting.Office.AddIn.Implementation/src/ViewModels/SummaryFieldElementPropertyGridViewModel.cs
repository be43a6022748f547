/*
 * Property-grid view model for summary field elements. It exposes the element's aggregate-by
 * binding site and every AggregateFunction value for selection.
 */
using System.Collections.Generic;
using System.Linq;

using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    internal class SummaryFieldElementPropertyGridViewModel : BindableElementPropertyGridViewModel<SummaryFieldElement>
    {
        public SummaryFieldElementPropertyGridViewModel(SummaryFieldElement summaryFieldElement, OfficeTemplateController templateController)
           : base(summaryFieldElement, templateController)
        {
        }


        public override string ElementType => "Summary Field";

        public BindingSite AggregateByBindingSite
        {
            get { return Element.AggregateByBindingSite; }
        }


        /// <summary>
        /// Enum.GetValues returns the members sorted by underlying value, and each read enumerates
        /// them again.
        /// </summary>
        public IEnumerable<AggregateFunction> AggregateFunctions => System.Enum.GetValues(typeof(AggregateFunction)).Cast<AggregateFunction>();
    }
}
