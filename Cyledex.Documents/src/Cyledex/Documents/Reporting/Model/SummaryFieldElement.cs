/*
 * Aggregates a bound collection into one displayed value. OnLoadDefinitionData reads the per-item
 * binding, the aggregate function and the null-handling flag from the definition, and attaches a
 * ListItemBindingSource to that binding. OnInitialize then evaluates the binding once per item of
 * the bound collection. calculateAggregate reduces the results: it detects an element type from
 * the first non-null result, drops or defaults nulls, converts to a typed array and dispatches to
 * a per-type LINQ reduction. Storing the result through SetAggregateValueObject rebuilds Text with
 * the format string.
 */
using Cyledex.Documents.Reporting.Resources;
using System;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using Cyledex.Documents.Reporting.Model.Data;
using Cyledex.Documents.Reporting.Model.Definitions;


namespace Cyledex.Documents.Reporting.Model
{
    /// <summary>
    /// Represents a group of nodes and summary calculation applied to the collection of nodes.
    /// </summary>
    [ComVisible(true)]
    public class SummaryFieldElement : FieldElement, ICollectionBoundElement
    {
        /// <summary>
        /// Holds the computed aggregate wrapped as a value object. It stays null until an aggregate
        /// is assigned, and updateText then renders an empty string.
        /// </summary>
        private ValueObjectBase _aggregatedValue;
        /// <summary>
        /// Created in OnLoadDefinitionData. Its Source is a ListItemBindingSource whose value
        /// object is replaced for each collection item during OnInitialize.
        /// </summary>
        private BindingBase _aggregateBinding;
        private AggregateFunction _aggregateFunction;
        /// <summary>
        /// Read only by buildCollection. When true, null item results are dropped; when false, they
        /// become the element type's default value.
        /// </summary>
        private bool _ignoreNullValues;

        internal SummaryFieldElement(DocumentGenerator generator, ElementDefinitionBase definition, ElementBase parent, DataContext context) :
            base(generator, definition, parent, context)
        {
        }


        /// <summary>
        /// Gets or sets the collection the current element is bound to.
        /// </summary>
        public new IEnumerable Value
        {
            // The base value is cast directly, so a non-enumerable value raises
            // InvalidCastException here. OnInitialize instead reports it as a generator error.
            get { return (IEnumerable) base.Value; }
            set { base.Value = value; }
        }

        internal ValueObjectBase GetAggregateValueObject()
        {
            return _aggregatedValue;
        }

        internal void SetAggregateValueObject(ValueObjectBase value)
        {
            // Every assignment goes through here, so Text is recomputed immediately from the new
            // aggregate.
            _aggregatedValue = value;
            updateText();
        }

        /// <summary>
        /// Gets or sets the value calculated by the <see cref="SummaryFieldElement.AggregateFunction"/> over the bound collection.
        /// </summary>
        public object AggregatedValue
        {
            get
            {
                // Exposes the unwrapped FinalValue, or null when nothing has been aggregated yet.
                return GetAggregateValueObject() != null? GetAggregateValueObject().FinalValue : null;
            }
            // Wraps the raw result as an untyped DotNetObject value object. The setter then
            // reaches updateText, so assigning this property also refreshes Text.
            set { SetAggregateValueObject(ValueObjectBase.CreateWithoutType(value, DataKind.DotNetObject)); }
        }

        /// <summary>
        /// Gets a <see cref="BindingBase"/> object the current expression should be evaluated against.
        /// </summary>
        public BindingBase AggregateBinding
        {
            get { return _aggregateBinding; }
        }

        private void setAggregateBinding(BindingBase bindingBase)
        {
            _aggregateBinding = bindingBase;
        }

        /// <summary>
        /// Gets the <see cref="AggregateFunction"/>.
        /// </summary>
        public AggregateFunction AggregateFunction
        {
            get { return _aggregateFunction; }
        }

        private void setAggregateFunction(AggregateFunction aggregateFunction)
        {
            _aggregateFunction = aggregateFunction;
        }

        /// <summary>
        /// Gets or sets whether null values in <see cref="SummaryFieldElement.AggregateBinding"/>
        /// should be ignored in <see cref="SummaryFieldElement.AggregateFunction"/> calculation.
        /// </summary>
        public bool IgnoreNullValues
        {
            get { return _ignoreNullValues; }
            set { _ignoreNullValues = value; }
        }

        /// <summary>
        /// <para>Called by the document generator while initializing the element.</para>
        /// <para>
        /// Initialization of an element occurs after the data context has been built up to the point of the element.
        /// This allows <see cref="ElementBase"/> object to build up references to all dependent template metadata and collect some control specific information.
        /// </para>
        /// </summary>
        protected override void OnInitialize()
        {
            // The base pass is expected to produce the bound collection read below.
            // AggregateBinding must already be set by OnLoadDefinitionData, or the loop
            // dereferences null.
            base.OnInitialize();

            // A missing binding result or a null collection leaves no aggregate, so Text stays as
            // updateText last set it.
            if (GetValueObject() == null || GetValueObject().Value == null)
            {
                return;
            }

            // A non-enumerable result is reported as an error with the binding and the actual type
            // name. Aggregation is then skipped.
            if (!GetValueObject().IsEnumerable())
            {
                GetDocumentGenerator().AddMessage(Severity.Error, string.Format(Errors.AggregationBindingDoesNotEvaluateToEnumerableFormatStr, ValueBinding, GetValueObject().GetTypeName()));
                return;
            }

            // Materialized once so the item count is known for the results array, which has one
            // slot per item.
            ValueObjectBase[] dataContext = GetValueObject().EnumerateValues().ToArray();
            object[] items = new object[dataContext.Count()];
            for (int i = 0; i < dataContext.Length; i++)
            {
                ((ListItemBindingSource)AggregateBinding.Source).SetValueObject(dataContext[i]);

                // Reset follows the source swap so the binding re-evaluates against the new item
                // rather than returning the previous item's result.
                AggregateBinding.Reset();

                // The final value of each item is stored at the same index. Nulls are kept here;
                // calculateAggregate decides what to do with them.
                items[i] = AggregateBinding.GetResult(DataContext).ValueObject.FinalValue;
            }

            // Assigning the property wraps the result and updates Text in one step.
            AggregatedValue = this.calculateAggregate(items);
        }

        /// <summary>
        /// Raised when the value to be rendered by the element changes.
        /// </summary>
        protected override void OnValueObjectChanged()
        {
        }

        private void updateText()
        {
            // No aggregate yields empty text rather than a formatted null.
            if (GetAggregateValueObject() == null)
            {
                Text = string.Empty;
                return;
            }

            // FormatValue applies FormatString to the aggregate. A FormatException is reported and
            // the plain ToString of the value is shown instead, so rendering continues.
            try
            {
                Text = FieldElement.FormatValue(GetAggregateValueObject(), FormatString);
            }
            catch (FormatException)
            {
                GetDocumentGenerator().AddMessage(Severity.Error, string.Format(Errors.ErrorEvaluatingFormatStringFormatStr, ValueBinding, FormatString, GetAggregateValueObject().FinalValue.GetType()));
                Text = GetAggregateValueObject().FinalValue.ToString();
            }
        }

        protected override void OnLoadDefinitionData()
        {
           base.OnLoadDefinitionData();

            SummaryFieldElementDefinition elementDefinition = (SummaryFieldElementDefinition)GetDefinition();

            // The aggregate binding comes from the definition and is evaluated in this element's
            // context.
            setAggregateBinding(BindingBase.Create(this, elementDefinition.AggregateBinding));
            // The binding's source is replaced with a list-item source, which OnInitialize fills
            // with one collection item at a time.
            AggregateBinding.Source = new ListItemBindingSource(this);

            setAggregateFunction(elementDefinition.AggregateFunction);
            // All three definition values are copied before OnInitialize runs, since
            // calculateAggregate reads them.
            IgnoreNullValues = elementDefinition.IgnoreNullValues;
        }

        private object calculateAggregate(object[] items)
        {
            // Count runs before any null handling, so it counts every item including nulls. For
            // results [2, null, 5] it is 3 whatever IgnoreNullValues says.
            if (AggregateFunction == AggregateFunction.Count)
            {
                return items.Length;
            }

            // The element type is detected before nulls are removed, so a dropped null cannot hide
            // the type. If all items are null, int is assumed.
            bool isAllNull;
            var elementType = getElementType(items, out isAllNull);

            // Defaults for nulls use the detected type. For [2, null, 5], IgnoreNullValues true
            // gives [2, 5], so Sum is 7 and Average is 3.5. False gives [2, 0, 5], so Sum is 7 and
            // Average is about 2.33.
            buildCollection(ref items, elementType);
            // Recomputed because buildCollection may have removed items. Only an empty list now
            // counts as all-null; [null, null] without IgnoreNullValues becomes [0, 0] and
            // averages to 0.
            isAllNull = items.Length == 0;

            // The element type may be widened here (byte to int), so later dispatch uses the
            // updated type.
            var typedCollection = convertCollection(items, ref elementType);
            if (typedCollection == null)
            {
                return null;
            }

            switch (AggregateFunction)
            {
                case AggregateFunction.Sum:
                    return sum(typedCollection, elementType);
                case AggregateFunction.Average:
                    // Average, Min and Max return null on an empty list instead of calling LINQ,
                    // which throws on empty non-nullable sequences. Sum of an empty list is 0.
                    return isAllNull ? null : average(typedCollection, elementType);
                case AggregateFunction.Min:
                    return isAllNull ? null : min(typedCollection, elementType);
                case AggregateFunction.Max:
                    return isAllNull ? null : max(typedCollection, elementType);
                case AggregateFunction.StdDev:
                    // StdDev and First/Last need no empty guard: standardDeviation returns 0 for
                    // fewer than two values and the *OrDefault calls return null.
                    return stdDev(typedCollection, elementType);
                case AggregateFunction.First:
                    return first(typedCollection, elementType);
                case AggregateFunction.Last:
                    return last(typedCollection, elementType);
                default:
                    // Reached only for an AggregateFunction value not handled above.
                    throw new Exception(string.Format(Errors.MethodCalledWithNotSupportedAggregateFunctionTypeFormatStr, AggregateFunction));
            }
        }

        private void buildCollection(ref object[] items, Type elementType)
        {
            // Dropping nulls shrinks the array, so the caller passes it by ref and sees the new
            // array.
            if (IgnoreNullValues)
            {
                items = items.Where(item => item != null).ToArray();
            }
            else
            {
                for (var i = 0; i < items.Length; i++)
                {
                    if (items[i] == null)
                    {
                        // Value types get their default (0 for numbers). Reference types stay
                        // null, so strings and other objects keep their nulls for First and Last.
                        items[i] = elementType.IsValueType ? Activator.CreateInstance(elementType) : null;
                    }
                }
            }
        }

        private Type getElementType(object[] items, out bool isAllNull)
        {
            // An empty input falls back to int, which lets Sum and StdDev produce 0 rather than
            // fail on an unknown type.
            if (items.Length == 0)
            {
                isAllNull = true;
                return typeof(int);
            }

            isAllNull = false;
            // Only the first non-null item decides the type. Later items are cast to it during
            // conversion, so they are expected to share it.
            object firstNotNull = items.FirstOrDefault(obj => obj != null);
            if (firstNotNull == null)
            {
                return typeof(int);
            }
            else
            {
                // GetType on a boxed value returns the underlying type, never a Nullable type.
                return firstNotNull.GetType();
            }
        }

        private System.Collections.IEnumerable convertCollection(object[] items, ref Type elementType)
        {
            // Bytes are widened to int because LINQ has no Sum, Average, Min or Max overloads for
            // byte. The ref parameter tells the caller the new type.
            if (elementType == typeof(byte))
            {
                elementType = typeof(int);
                return items.Select(item => (int)(byte)item).ToArray();
            }
            else if (elementType == typeof(byte?))
            {
                elementType = typeof(int?);
                return items.Select(item =>
                {
                    byte? value = (byte?)item;
                    return value != null ? (int?)value.GetValueOrDefault() : null;
                }).ToArray();
            }
            else if (elementType == typeof(int))
            {
                // Each branch builds a strongly typed array whose type matches the checks in sum,
                // average, min and max.
                return items.Cast<int>().ToArray();
            }
            else if (elementType == typeof(int?))
            {
                return items.Cast<int?>().ToArray();
            }

            else if (elementType == typeof(long))
            {
                return items.Cast<long>().ToArray();
            }
            else if (elementType == typeof(long?))
            {
                return items.Cast<long?>().ToArray();
            }

            else if (elementType == typeof(float))
            {
                return items.Cast<float>().ToArray();
            }
            else if (elementType == typeof(float?))
            {
                return items.Cast<float?>().ToArray();
            }

            else if (elementType == typeof(double))
            {
                return items.Cast<double>().ToArray();
            }
            else if (elementType == typeof(double?))
            {
                return items.Cast<double?>().ToArray();
            }

            else if (elementType == typeof(decimal))
            {
                return items.Cast<decimal>().ToArray();
            }
            else if (elementType == typeof(decimal?))
            {
                return items.Cast<decimal?>().ToArray();
            }

            else if (elementType == typeof(DateTime))
            {
                return items.Cast<DateTime>().ToArray();
            }
            else if (elementType == typeof(DateTime?))
            {
                return items.Cast<DateTime?>().ToArray();
            }

            // Other types are returned unchanged; only first, last or an error message can handle
            // them.
            return items;
        }

        /// <summary>
        /// Dispatches on the converted type to the matching typed LINQ Sum. For nullable arrays,
        /// LINQ skips nulls.
        /// </summary>
        private object sum(System.Collections.IEnumerable typedCollection, System.Type elementType)
        {
            if (elementType == typeof(int))
            {
                return ((int[])typedCollection).Sum();
            }
            else if (elementType == typeof(int?))
            {
                return ((int?[])typedCollection).Sum();
            }
            else if (elementType == typeof(long))
            {
                return ((long[])typedCollection).Sum();
            }
            else if (elementType == typeof(long?))
            {
                return ((long[])typedCollection).Sum();
            }
            else if (elementType == typeof(float))
            {
                return ((float[])typedCollection).Sum();
            }
            else if (elementType == typeof(float?))
            {
                return ((float?[])typedCollection).Sum();
            }
            else if (elementType == typeof(double))
            {
                return ((double[])typedCollection).Sum();
            }
            else if (elementType == typeof(double?))
            {
                return ((double?[])typedCollection).Sum();
            }
            else if (elementType == typeof(decimal))
            {
                return ((decimal[])typedCollection).Sum();
            }
            else if (elementType == typeof(decimal?))
            {
                return ((decimal?[])typedCollection).Sum();
            }

            // A non-numeric type such as string is reported as unsupported for the function, and
            // no value is aggregated.
            GetDocumentGenerator().AddMessage(Severity.Error, string.Format(Errors.MethodCalledWithNotSupportedTypeFormatStr, elementType, AggregateFunction));
            return null;
        }

        /// <summary>
        /// Average dispatches like sum. The empty case has already been filtered by
        /// calculateAggregate.
        /// </summary>
        private object average(System.Collections.IEnumerable typedCollection, System.Type elementType)
        {
            if (elementType == typeof(int))
            {
                return ((int[])typedCollection).Average();
            }
            else if (elementType == typeof(int?))
            {
                return ((int?[])typedCollection).Average();
            }
            else if (elementType == typeof(long))
            {
                return ((long[])typedCollection).Average();
            }
            else if (elementType == typeof(long?))
            {
                return ((long[])typedCollection).Average();
            }
            else if (elementType == typeof(float))
            {
                return ((float[])typedCollection).Average();
            }
            else if (elementType == typeof(float?))
            {
                return ((float?[])typedCollection).Average();
            }
            else if (elementType == typeof(double))
            {
                return ((double[])typedCollection).Average();
            }
            else if (elementType == typeof(double?))
            {
                return ((double?[])typedCollection).Average();
            }
            else if (elementType == typeof(decimal))
            {
                return ((decimal[])typedCollection).Average();
            }
            else if (elementType == typeof(decimal?))
            {
                return ((decimal?[])typedCollection).Average();
            }

            // Unsupported types are reported the same way as in sum.
            GetDocumentGenerator().AddMessage(Severity.Error, string.Format(Errors.MethodCalledWithNotSupportedTypeFormatStr, elementType, AggregateFunction));
            return null;
        }

        /// <summary>
        /// Min and Max also accept DateTime, giving the earliest or latest date in the collection.
        /// </summary>
        private object min(System.Collections.IEnumerable typedCollection, System.Type elementType)
        {
            if (elementType == typeof(int))
            {
                return ((int[])typedCollection).Min();
            }
            else if (elementType == typeof(int?))
            {
                return ((int?[])typedCollection).Min();
            }
            else if (elementType == typeof(long))
            {
                return ((long[])typedCollection).Min();
            }
            else if (elementType == typeof(long?))
            {
                return ((long[])typedCollection).Min();
            }
            else if (elementType == typeof(float))
            {
                return ((float[])typedCollection).Min();
            }
            else if (elementType == typeof(float?))
            {
                return ((float?[])typedCollection).Min();
            }
            else if (elementType == typeof(double))
            {
                return ((double[])typedCollection).Min();
            }
            else if (elementType == typeof(double?))
            {
                return ((double?[])typedCollection).Min();
            }
            else if (elementType == typeof(decimal))
            {
                return ((decimal[])typedCollection).Min();
            }
            else if (elementType == typeof(decimal?))
            {
                return ((decimal?[])typedCollection).Min();
            }
            else if (elementType == typeof(DateTime))
            {
                return ((DateTime[])typedCollection).Min();
            }
            else if (elementType == typeof(DateTime?))
            {
                return ((DateTime?[])typedCollection).Min();
            }

            // Unsupported types are reported the same way as in sum.
            GetDocumentGenerator().AddMessage(Severity.Error, string.Format(Errors.MethodCalledWithNotSupportedTypeFormatStr, elementType, AggregateFunction));
            return null;
        }

        private object max(System.Collections.IEnumerable typedCollection, System.Type elementType)
        {
            if (elementType == typeof(int))
            {
                return ((int[])typedCollection).Max();
            }
            else if (elementType == typeof(int?))
            {
                return ((int?[])typedCollection).Max();
            }
            else if (elementType == typeof(long))
            {
                return ((long[])typedCollection).Max();
            }
            else if (elementType == typeof(long?))
            {
                return ((long[])typedCollection).Max();
            }
            else if (elementType == typeof(float))
            {
                return ((float[])typedCollection).Max();
            }
            else if (elementType == typeof(float?))
            {
                return ((float?[])typedCollection).Max();
            }
            else if (elementType == typeof(double))
            {
                return ((double[])typedCollection).Max();
            }
            else if (elementType == typeof(double?))
            {
                return ((double?[])typedCollection).Max();
            }
            else if (elementType == typeof(decimal))
            {
                return ((decimal[])typedCollection).Max();
            }
            else if (elementType == typeof(decimal?))
            {
                return ((decimal?[])typedCollection).Max();
            }
            else if (elementType == typeof(DateTime))
            {
                return ((DateTime[])typedCollection).Max();
            }
            else if (elementType == typeof(DateTime?))
            {
                return ((DateTime?[])typedCollection).Max();
            }

            // Unsupported types are reported the same way as in sum.
            GetDocumentGenerator().AddMessage(Severity.Error, string.Format(Errors.MethodCalledWithNotSupportedTypeFormatStr, elementType, AggregateFunction));
            return null;
        }

        /// <summary>
        /// DateTime is excluded, so StdDev is numeric only. Every numeric type is widened to double
        /// first.
        /// </summary>
        private object stdDev(System.Collections.IEnumerable typedCollection, System.Type elementType)
        {
            if (elementType == typeof(int) || elementType == typeof(int?) ||
                elementType == typeof(long) || elementType == typeof(long?) ||
                elementType == typeof(float) || elementType == typeof(float?) ||
                elementType == typeof(double) || elementType == typeof(double?) ||
                elementType == typeof(decimal) || elementType == typeof(decimal?))
            {
                double[] collection = typedCollection.Cast<object>().Select(item => Convert.ToDouble(item)).ToArray();
                    
                return standardDeviation(collection);
            }

            GetDocumentGenerator().AddMessage(Severity.Error, string.Format(Errors.MethodCalledWithNotSupportedTypeFormatStr, elementType, AggregateFunction));
            return null;
        }

        /// <summary>
        /// Computes the population standard deviation, dividing by the item count. For [2, 4, 4, 4,
        /// 5, 5, 7, 9], the mean is 5 and the squared deviations sum to 32; 32 / 8 = 4, so the
        /// result is 2.
        /// </summary>
        private double standardDeviation(double[] values)
        {
            double stdDev = 0;
            var itemsCount = values.Count();
            // With zero or one value the result stays 0, avoiding a division by zero and LINQ
            // Average on an empty sequence.
            if (itemsCount > 1)
            {
                double avg = values.Average();
                stdDev = Math.Sqrt(values.Sum(v => (v - avg) * (v - avg)) / itemsCount);
            }
            return stdDev;
        }

        /// <summary>
        /// Works for any element type, including unsupported ones. An empty collection gives null.
        /// </summary>
        private object first(System.Collections.IEnumerable typedCollection, System.Type elementType)
        {
            return typedCollection.Cast<object>().FirstOrDefault();
        }

        /// <summary>
        /// Like first, this works for any type and returns null when the collection is empty.
        /// </summary>
        private object last(System.Collections.IEnumerable typedCollection, System.Type elementType)
        {
            return typedCollection.Cast<object>().LastOrDefault();
        }
    }
}
