/*
 * Typed collection of chart series. Only this assembly can create it, and it passes the owning
 * chart element to the base collection.
 */
using System.Runtime.InteropServices;
using Cyledex.Toolkit.Reporting.Model.DataObjects;

namespace Cyledex.Toolkit.Reporting.Model;

/// <include file="ModelDoc/ChartSeriesCollection.xml" path='docs/doc-members/member[@name="Class:ChartSeriesCollection"]/*'/>
[ComVisible(true)]
public class ChartSeriesCollection : ModelObjectCollection<ChartSeries>
{
	internal ChartSeriesCollection(ChartElement ownerModelObject) : base(ownerModelObject)
	{
	}
}
