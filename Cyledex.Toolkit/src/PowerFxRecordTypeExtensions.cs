/*
 * Collects the Power Fx record types behind a set of bindings: for each binding that owns a
 * binding site, it takes its non-null result provider's result and, where that is a PowerFxResult,
 * flattens its ForgedRecordTypes into one lazily evaluated sequence.
 */
using System.Collections.Generic;
using System.Linq;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.PowerFx;
using Microsoft.PowerFx.Types;

internal static class PowerFxRecordTypeExtensions
{
    public static IEnumerable<RecordType> FlattenRecordTypes(this IEnumerable<ModelBindingBase> evaluatables)
    {
        return evaluatables
            .OfType<IBindingSiteOwner>()
            .Select(e => e.GetResultProvider())
            .Where(p => p != null)
            .Select(p => p.Result)
            .OfType<PowerFxResult>()
            .SelectMany(r => r.ForgedRecordTypes);
    }
}
