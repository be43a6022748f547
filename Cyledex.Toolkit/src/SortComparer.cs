/*
 * Orders XPath values for a repeater by its sort descriptors. Each descriptor with a binding is
 * evaluated on both values through the XPath engine. The first non-zero comparison decides and is
 * negated unless the direction is Ascending. If no descriptor decides, the values count as equal.
 */
using Cyledex;
using Cyledex.Toolkit.Reporting.Execution.XPath;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.XPath;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

internal sealed class SortComparer : IComparer<XPathValue>
{
  /// <summary>
  /// Culture-aware Comparer, so string results compare by the current culture's rules.
  /// </summary>
  private readonly Comparer valueComparer = new Comparer(CultureInfo.CurrentCulture);
  private readonly TemplateExecutionContext executionContext;
  private readonly RepeaterElementModel repeater;

  public SortComparer(TemplateExecutionContext context, RepeaterElementModel repeaterElement)
  {
    this.executionContext = context;
    this.repeater = repeaterElement;
  }

  private TemplateExecutionContext GetExecutionContext() => this.executionContext;

  /// <summary>
  /// Any other engine type throws ValueOfUnexpectedTypeException.
  /// </summary>
  private XPathTemplateExecutionEngine GetExecutionEngine() => this.GetExecutionContext().GetEngine() as XPathTemplateExecutionEngine ?? throw new ValueOfUnexpectedTypeException<XPathTemplateExecutionEngine>(this.GetExecutionContext().GetEngine());

  private RepeaterElementModel GetRepeater() => this.repeater;

  public int Compare(XPathValue x, XPathValue y)
  {
    foreach (SortDescriptor2 sortDescriptor in (IEnumerable<SortDescriptor2>) this.GetRepeater().GetSortDescriptors())
    {
      if (sortDescriptor.GetBinding() != null)
      {
        int num = this.CompareBindingValues(x, y, sortDescriptor.GetBinding());
        if (num != 0)
          return sortDescriptor.GetDirection() == SortDirection.Ascending ? num : -num;
      }
    }
    return 0;
  }

  private int CompareBindingValues(XPathValue x, XPathValue y, BindingModel binding)
  {
    XPathValue resultX;
    // If the binding fails on either value, this descriptor treats them as equal and the next
    // descriptor is tried.
    if (!this.GetExecutionEngine().TryExecuteBinding(binding, x, this.GetExecutionContext(), out resultX))
      return 0;
    XPathValue resultY;
    if (!this.GetExecutionEngine().TryExecuteBinding(binding, y, this.GetExecutionContext(), out resultY))
      return 0;
    object valueX = this.GetComparableValue(resultX, binding);
    object valueY = this.GetComparableValue(resultY, binding);
    return this.valueComparer.Compare(valueX, valueY);
  }

  private object GetComparableValue(XPathValue value, BindingModel binding)
  {
    if (value.GetKind() == XPathResultType3.ScalarValue)
      return value.Value;
    // Only scalars and node sets are accepted; any other kind throws.
    if (value.GetKind() != XPathResultType3.NodeSet)
      throw new InvalidValueException<XPathResultType3>(value.GetKind());
    // Node sets are converted to the binding's target type, or to string when it has none.
    Type type = binding.DataType.GetTargetTypeOrNull() ?? typeof (string);
    object converted;
    // On a non-zero result, bool, int and double fall back to false, 0 and 0.0; other types return
    // converted as it is.
    if (value.ConvertTo(type, out converted) != 0)
    {
      if (type == typeof (bool))
        return (object) false;
      if (type == typeof (int))
        return (object) 0;
      if (type == typeof (double))
        return (object) 0.0;
    }
    return converted;
  }
}
