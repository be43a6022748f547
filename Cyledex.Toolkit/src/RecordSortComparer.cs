/*
 * Orders Power Fx records for a repeater by going through its sort descriptors in order. For each
 * descriptor it evaluates the binding against both records through the template execution engine,
 * and the first nonzero comparison wins. One overload takes plain records. The other takes DValue
 * wrappers and also places blank and error wrappers. Results are compared per type, and the
 * descending direction flips the sign.
 */
using System;
using System.Collections.Generic;

using Microsoft.PowerFx.Types;

using Cyledex;
using Cyledex.Toolkit.Reporting.Execution.PowerFx;
using Cyledex.Toolkit.Reporting.Model;

internal sealed class RecordSortComparer : IComparer<DValue<RecordValue>>, IComparer<RecordValue>
{
    private readonly PowerFxTemplateExecutionEngine _templateExecuteEngine;

    private readonly TemplateExecutionContext _context;
    private readonly RepeaterElementModel     _repeater;

    private System.Collections.Comparer _comparer = new System.Collections.Comparer(System.Globalization.CultureInfo.CurrentCulture);

    public RecordSortComparer(TemplateExecutionContext context, RepeaterElementModel repeater)
    {
        _context  = context;
        // The engine is read through GetContext, which relies on _context being assigned on the
        // line above. Construction fails unless the context's engine is a
        // PowerFxTemplateExecutionEngine.
        _templateExecuteEngine = GetContext().GetEngine() as PowerFxTemplateExecutionEngine ?? throw new ValueOfUnexpectedTypeException<PowerFxTemplateExecutionEngine>(context.GetEngine());
        _repeater = repeater;
    }

    private PowerFxTemplateExecutionEngine GetExecutionEngine()
    {
        return _templateExecuteEngine;
    }

    private TemplateExecutionContext GetContext()
    {
        return _context;
    }

    private RepeaterElementModel GetRepeater()
    {
        return _repeater;
    }

    public int Compare(RecordValue a, RecordValue b)
    {
        if (a is null) 
            throw new ArgumentNullException(nameof(a));
        if (b is null) 
            throw new ArgumentNullException(nameof(b));

        // Descriptors without a binding are skipped. Records that tie on every descriptor, or a
        // repeater with no descriptors, compare as 0.
        foreach (SortDescriptor2 descriptor in this.GetRepeater().GetSortDescriptors())
        {
            if (descriptor.GetBinding() != null)
            {
                bool ascending = descriptor.GetDirection() == SortDirection.Ascending;
                int result = this.CompareValues(a, b, descriptor.GetBinding(), ascending);
                if (result != 0)
                    return result;
            }
        }

        return 0;
    }

    public int Compare(DValue<RecordValue> a, DValue<RecordValue> b)
    {
        if (a is null) 
            throw new ArgumentNullException(nameof(a));
        if (b is null) 
            throw new ArgumentNullException(nameof(b));

        foreach (SortDescriptor2 descriptor in this.GetRepeater().GetSortDescriptors())
        {
            if (descriptor.GetBinding() != null)
            {
                // A tie between two values moves on to the next descriptor. Any other pairing of
                // states is decided at once, without the sort direction: errors come before blanks
                // and blanks before values.
                if (a.IsValue && b.IsValue)
                {
                    bool ascending = descriptor.GetDirection() == SortDirection.Ascending;
                    int comparison = this.CompareValues(a.Value, b.Value, descriptor.GetBinding(), ascending);
                    if (comparison == 0)
                        continue;
                    return comparison;
                }
                if (a.IsValue && b.IsBlank)
                    return 1;
                if (a.IsValue && b.IsError)
                    return 1;

                if (a.IsBlank && b.IsValue)
                    return -1;
                if (a.IsBlank && b.IsBlank)
                    return 0;
                if (a.IsBlank && b.IsError)
                    return 1;

                if (a.IsError && b.IsValue)
                    return -1;
                if (a.IsError && b.IsBlank)
                    return -1;
                if (a.IsError && b.IsError)
                    return 0;

                // Reached only when a wrapper is in none of the value, blank or error states.
                throw new Exception(ResourceStrings2.GetString(1197416261));
            }
        }

        return 0;
    }

    private int CompareValues(RecordValue a, RecordValue b, BindingModel sortingSource, bool ascending)
    {
        // If the binding cannot be evaluated for either record, the descriptor counts as a tie, so
        // the next descriptor decides.
        if (GetExecutionEngine().TryExecuteBinding(sortingSource, a, GetContext(), out FormulaValue str1) == false) 
            return 0;
        if (GetExecutionEngine().TryExecuteBinding(sortingSource, b, GetContext(), out FormulaValue str2) == false) 
            return 0;

        return CompareFormulaValues(str1, str2, ascending);
    }

    public int CompareFormulaValues(FormulaValue a, FormulaValue b, bool ascending)
    {
        // Example: sorting 3 and 5 descending, 3.CompareTo(5) is -1, and multiplying by -1 gives
        // 1, so 5 sorts first.
        int ascFact = ascending ? 1 : -1;

        // A blank result sorts after every non-blank result in both directions, because this check
        // runs before the direction factor is applied.
        if (a is BlankValue)
            return b is BlankValue ? 0 : 1;
        if (b is BlankValue)
            return -1;

        // Strings use the current culture's comparison, and option sets compare option names
        // ordinally. Dates and date-times are converted to the local time zone before comparing.
        if (a is StringValue aStr && b is StringValue bStr)
            return System.Globalization.CultureInfo.CurrentCulture.CompareInfo.Compare(aStr.Value, bStr.Value) * ascFact;
        if (a is DateValue && b is DateValue)
            return ((DateValue)a).GetConvertedValue(TimeZoneInfo.Local).CompareTo(((DateValue)b).GetConvertedValue(TimeZoneInfo.Local)) * ascFact;
        if (a is DateTimeValue && b is DateTimeValue)
            return ((DateTimeValue)a).GetConvertedValue(TimeZoneInfo.Local).CompareTo(((DateTimeValue)b).GetConvertedValue(TimeZoneInfo.Local)) * ascFact;
        if (a is TimeValue aTime && b is TimeValue bTime)
            return aTime.Value.CompareTo(bTime.Value) * ascFact;
        if (a is BooleanValue && b is BooleanValue)
            return ((BooleanValue)a).Value.CompareTo(((BooleanValue)b).Value) * ascFact;
        if (a is GuidValue && b is GuidValue)
            return ((GuidValue)a).Value.CompareTo(((GuidValue)b).Value) * ascFact;
        if (a is NumberValue bl && b is NumberValue bl1)
            return bl.Value.CompareTo(bl1.Value) * ascFact;
        if (a is DecimalValue aDec && b is DecimalValue bDec)
            return aDec.Value.CompareTo(bDec.Value) * ascFact;
        if (a is OptionSetValue aOpt && b is OptionSetValue bOpt)
            return string.Compare(aOpt.Option, bOpt.Option, StringComparison.Ordinal) * ascFact;
        // Two records always tie. Any other pairing, including values of different types such as a
        // number and a string, throws.
        if (a is RecordValue && b is RecordValue)
            return 0;

        throw new InvalidOperationException();
    }
}
