/*
 * Supplies a chart-series validation rule whose enumeration ignores the container and always
 * yields exactly one new ChartSeriesNode.
 */
using System.Collections.Generic;
using Cyledex.Toolkit.Reporting.Model;

internal sealed class ChartSeriesCollection2 : ValidationRuleBase<ChartSeries>
{
    protected override IEnumerable<ModelNode<ChartSeries>> EnumerateElements(ElementContainer container)
    {
        yield return new ChartSeriesNode();
    }
}
