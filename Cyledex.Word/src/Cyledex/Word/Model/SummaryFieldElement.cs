/*
 * Computes one aggregate over a bound collection and shows it as formatted field text.
 * OnLoadDefinitionData reads the aggregate binding, function and null handling from the definition
 * and points the binding at a ListItemBindingSource of this element. OnInitialize evaluates that
 * binding once per collection item to build an object array, and Aggregate reduces it to one value
 * chosen by function and by the runtime type of the first non-null key. Assigning AggregatedValue
 * wraps the result in a value object and refreshes Text, while the bound collection itself stays
 * in the base value.
 */
using System;
using System.Collections;
using System.Linq;
using Cyledex.Word.Model.Data;
using Cyledex.Word.Model.Definitions;

namespace Cyledex.Word.Model
{
    /// <summary>
    /// Represents a <see cref="FieldElement"/>, which value is calculated through an <see cref="AggregateFunction"/> 
    /// from a collection of values extracted using an <see cref="AggregateBinding"/>.
    /// </summary>
    public class SummaryFieldElement : FieldElement, ICollectionBoundElement
    {
        /// <summary>
        /// Holds the aggregate result, kept apart from the base value object, which holds the bound
        /// collection.
        /// </summary>
        private ValueObjectBase _valueObject;
        private BindingBase _aggregateBinding;
        private AggregateFunction _aggregateFunction;
        private bool _ignoreNullValues;

        /// <summary>
        /// Gets or sets the collection of data that is bound to this <see cref="SummaryFieldElement"/>.
        /// </summary>
        public new IEnumerable Value
        {
            get { return (IEnumerable)base.Value; }
            set { base.Value = value; }
        }

        internal ValueObjectBase GetAggregateValueObject()
        {
            return _valueObject;
        }

        /// <summary>
        /// Every store goes through here, so Text is refreshed together with the stored result.
        /// </summary>
        internal void SetAggregateValueObject(ValueObjectBase value)
        {
            _valueObject = value;
            UpdateValueFromValueObject();
        }

        internal SummaryFieldElement(DocumentGenerator owner, ElementDefinitionBase elementDefinition, ElementBase parent, DataContext dataContext)
            : base(owner, elementDefinition, parent, dataContext)
        {
        }

        /// <summary>
        /// Gets or sets the aggregated value of this <see cref="SummaryFieldElement"/>.
        /// </summary>
        /// <value>A <see cref="T:System.Object"/>, which represents the calculated aggregate.</value>
        public object AggregatedValue
        {
            get
            {
                return GetAggregateValueObject() != null ? GetAggregateValueObject().FinalValue : null;
            }
            set
            {
                // Setting wraps the value as an untyped value object of kind DotNetObject, and
                // SetAggregateValueObject then refreshes Text.
                SetAggregateValueObject(ValueObjectBase.CreateUntyped(value, DataKind.DotNetObject));
            }
        }

        /// <summary>
        /// Gets the binding for collecting aggregate values.
        /// </summary>
        /// <value>A <see cref="BindingBase"/> object which extracts the aggregate values.</value>
        public BindingBase AggregateBinding
        {
            get { return _aggregateBinding; }
        }

        private void SetAggregateBinding(BindingBase value)
        {
            _aggregateBinding = value;
        }

        /// <summary>
        /// Gets the aggregate function which calculates the aggregate value.
        /// </summary>
        /// <value>An <see cref="AggregateFunction"/> which calculates this <see cref="SummaryFieldElement"/>.</value>
        public AggregateFunction AggregateFunction
        {
            get { return _aggregateFunction; }
        }

        private void SetFuncType(AggregateFunction value)
        {
            _aggregateFunction = value;
        }

        /// <summary>
        /// Gets or sets a value indicating if null values must be ignored in the aggregate calculation.
        /// </summary>
        /// <value><c>true</c>, if null values must be ignored; otherwise, <c>false</c>.</value>
        public bool IgnoreNullValues
        {
            get { return _ignoreNullValues; }
            set { _ignoreNullValues = value; }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Without a bound value no aggregate is computed, so AggregatedValue and Text are not
            // set here.
            if (GetValueObject() == null)
                return;

            if (GetValueObject() != null && !GetValueObject().IsEnumerable())
            {
                GetGenerator().AddError(
                    Severity.Error,
                    string.Format(AppStrings.SummaryField_Init_BindingNotACollection, ValueBinding, GetValueObject().ActualTypeDescription));
                return;
            }

            ValueObjectBase[] items = GetValueObject().EnumerateItems().ToArray();
            object[] aggrValues = new object[items.Count()];
            // The one binding source is moved from item to item and the binding reset each time,
            // so aggrValues[i] holds the key of items[i], with null kept for items whose key is
            // null.
            for (int i = 0; i < items.Length; i++)
            {
                ((ListItemBindingSource) AggregateBinding.Source).SetValueObject(items[i]);
                AggregateBinding.ResetResult();
                aggrValues[i] = AggregateBinding.GetResult().ValueObject.FinalValue;
            }

            AggregatedValue = Aggregate(aggrValues);
        }

        /// <summary>
        /// Left empty, so a change of the bound collection's value object runs none of the base
        /// class handling; Text follows only the aggregate through UpdateValueFromValueObject.
        /// </summary>
        protected override void OnValueObjectChanged()
        {
        }

        private void UpdateValueFromValueObject()
        {
            // With no aggregate stored, the text is empty rather than a formatted null.
            Text = GetAggregateValueObject() != null
                ? FormatValue(GetAggregateValueObject(), FormatString)
                : string.Empty;
        }


        protected override void OnLoadDefinitionData()
        {
            base.OnLoadDefinitionData();

            SummaryFieldElementDefinition field = (SummaryFieldElementDefinition) GetDefinition();

            // OnInitialize casts this source back to ListItemBindingSource and retargets it per
            // item, so the aggregate binding's source has to stay of that type.
            SetAggregateBinding(BindingBase.CreateBinding(this, field.AggregateBinding));
            AggregateBinding.Source = new ListItemBindingSource(this);

            SetFuncType(field.AggregateFunction);
            IgnoreNullValues = field.IgnoreNullValues;
        }

        /// <summary>
        /// Example with keys 2, null, 5: Count gives 3 either way; with nulls kept the int default
        /// fills in, giving 2, 0, 5, so Sum is 7 and Average is 7/3, about 2.33; with
        /// IgnoreNullValues the set is 2, 5, so Sum is 7 and Average is 3.5.
        /// </summary>
        private object Aggregate(object[] values)
        {
            // Count is taken before null handling, so it includes null keys even when
            // IgnoreNullValues is set.
            if (AggregateFunction == AggregateFunction.Count)
            {
                return values.Length;
            }

            // The type of the first non-null key picks the typed branch for the whole set; when
            // every key is null, or there are none, int is assumed. A boxed nullable value reports
            // its underlying type, so an int? key yields typeof(int).
            Type type = GetNonNullType(values);

            if (type == null)
                type = typeof(int);

            FixSourceValues(ref values, type);

            if (values.Length == 0 && AggregateFunction != AggregateFunction.Sum && AggregateFunction != AggregateFunction.StdDev)
                return null;

            IEnumerable typedValues = ToTypedSet(values, type);

            if (typedValues == null)
                return null;

            switch (AggregateFunction)
            {
                case AggregateFunction.Sum:
                    return Sum(typedValues, type);

                case AggregateFunction.Average:
                    return Average(typedValues, type);

                case AggregateFunction.Min:
                    return Min(typedValues, type);

                case AggregateFunction.Max:
                    return Max(typedValues, type);

                case AggregateFunction.StdDev:
                    return StdDev(typedValues, type);

                case AggregateFunction.First:
                    return First(typedValues, type);

                case AggregateFunction.Last:
                    return Last(typedValues, type);

                // unreachable
                default:
                    throw new Exception(string.Format(AppStrings.SummaryField_Aggregate_Unsupported, AggregateFunction));
            }
        }

        /// <summary>
        /// Replaces null values with defaults or ignores null values.
        /// </summary>
        private void FixSourceValues(ref object[] values, Type defType)
        {
            // Ignoring nulls can leave the array empty. Then Average, Min, Max, First and Last
            // give null, while Sum gives zero and StdDev gives 0.
            if (IgnoreNullValues)
            {
                // Filtering builds a new, possibly shorter array, which is why the array is passed
                // by ref.
                values = values.Where(o => o != null).ToArray();
                return;
            }

            for (int i = 0; i < values.Length; i++)
            {
                // Value types get their default, such as 0 for int or 0.0 for double; for
                // reference types the null stays in place.
                if (values[i] == null)
                    values[i] = defType.IsValueType ? Activator.CreateInstance(defType) : null;
            }
        }

        private Type GetNonNullType(object[] values)
        {
            object val = values.FirstOrDefault(o => o != null);

            if (val == null)
                return null;

            return val.GetType();
        }

        private IEnumerable ToTypedSet(object[] values, Type type)
        {
            // Cast unboxes each element to exactly the chosen type, so a set mixing, say, int and
            // long keys throws InvalidCastException here; types not listed come back as the object
            // array unchanged.
            if (type == typeof(int))
                return values.Cast<int>().ToArray();
            if (type == typeof(int?))
                return values.Cast<int?>().ToArray();
            if (type == typeof(long))
                return values.Cast<long>().ToArray();
            if (type == typeof(long?))
                return values.Cast<long?>().ToArray();
            if (type == typeof(float))
                return values.Cast<float>().ToArray();
            if (type == typeof(float?))
                return values.Cast<float?>().ToArray();
            if (type == typeof(double))
                return values.Cast<double>().ToArray();
            if (type == typeof(double?))
                return values.Cast<double?>().ToArray();
            if (type == typeof(decimal))
                return values.Cast<decimal>().ToArray();
            if (type == typeof(decimal?))
                return values.Cast<decimal?>().ToArray();
            if (type == typeof(DateTime))
                return values.Cast<DateTime>().ToArray();

            return values;
        }

        /// <summary>
        /// Only numeric types are summed; DateTime and any other type log a non-numeric error and
        /// yield null.
        /// </summary>
        private object Sum(IEnumerable values, Type type)
        {
            if (type == typeof(int))
                return ((int[])values).Sum();
            if (type == typeof(int?))
                return ((int?[])values).Sum();
            if (type == typeof(long))
                return ((long[])values).Sum();
            if (type == typeof(long?))
                return ((long[])values).Sum();
            if (type == typeof(float))
                return ((float[])values).Sum();
            if (type == typeof(float?))
                return ((float?[])values).Sum();
            if (type == typeof(double))
                return ((double[])values).Sum();
            if (type == typeof(double?))
                return ((double?[])values).Sum();
            if (type == typeof(decimal))
                return ((decimal[])values).Sum();
            if (type == typeof(decimal?))
                return ((decimal?[])values).Sum();

            GetGenerator().AddError(Severity.Error,
                string.Format(AppStrings.SummaryField_Aggregate_NonNumericSource, type, AggregateFunction));
            return null;
        }

        /// <summary>
        /// Average of int or long keys gives a double, as Enumerable.Average does; DateTime and
        /// other types log an error and yield null.
        /// </summary>
        private object Average(IEnumerable values, Type type)
        {
            if (type == typeof(int))
                return ((int[])values).Average();
            if (type == typeof(int?))
                return ((int?[])values).Average();
            if (type == typeof(long))
                return ((long[])values).Average();
            if (type == typeof(long?))
                return ((long[])values).Average();
            if (type == typeof(float))
                return ((float[])values).Average();
            if (type == typeof(float?))
                return ((float?[])values).Average();
            if (type == typeof(double))
                return ((double[])values).Average();
            if (type == typeof(double?))
                return ((double?[])values).Average();
            if (type == typeof(decimal))
                return ((decimal[])values).Average();
            if (type == typeof(decimal?))
                return ((decimal?[])values).Average();

            GetGenerator().AddError(Severity.Error,
                string.Format(AppStrings.SummaryField_Aggregate_NonNumericSource, type, AggregateFunction));
            return null;
        }

        /// <summary>
        /// Unlike Sum and Average, Min and Max also accept DateTime keys; other types, such as
        /// strings, log a non-comparable error and yield null.
        /// </summary>
        private object Min(IEnumerable values, Type type)
        {
            if (type == typeof(int))
                return ((int[])values).Min();
            if (type == typeof(int?))
                return ((int?[])values).Min();
            if (type == typeof(long))
                return ((long[])values).Min();
            if (type == typeof(long?))
                return ((long[])values).Min();
            if (type == typeof(float))
                return ((float[])values).Min();
            if (type == typeof(float?))
                return ((float?[])values).Min();
            if (type == typeof(double))
                return ((double[])values).Min();
            if (type == typeof(double?))
                return ((double?[])values).Min();
            if (type == typeof(decimal))
                return ((decimal[])values).Min();
            if (type == typeof(decimal?))
                return ((decimal?[])values).Min();
            if (type == typeof(DateTime))
                return ((DateTime[])values).Min();
            if (type == typeof(DateTime?))
                return ((DateTime?[])values).Min();

            GetGenerator().AddError(Severity.Error,
                string.Format(AppStrings.SummaryField_Aggregate_NonComparableSource, type, AggregateFunction));
            return null;
        }

        private object Max(IEnumerable values, Type type)
        {
            if (type == typeof(int))
                return ((int[])values).Max();
            if (type == typeof(int?))
                return ((int?[])values).Max();
            if (type == typeof(long))
                return ((long[])values).Max();
            if (type == typeof(long?))
                return ((long[])values).Max();
            if (type == typeof(float))
                return ((float[])values).Max();
            if (type == typeof(float?))
                return ((float?[])values).Max();
            if (type == typeof(double))
                return ((double[])values).Max();
            if (type == typeof(double?))
                return ((double?[])values).Max();
            if (type == typeof(decimal))
                return ((decimal[])values).Max();
            if (type == typeof(decimal?))
                return ((decimal?[])values).Max();
            if (type == typeof(DateTime))
                return ((DateTime[])values).Max();
            if (type == typeof(DateTime?))
                return ((DateTime?[])values).Max();

            GetGenerator().AddError(Severity.Error,
                string.Format(AppStrings.SummaryField_Aggregate_NonComparableSource, type, AggregateFunction));
            return null;
        }

        /// <summary>
        /// Each numeric key is converted to double first, so decimal keys lose precision down to
        /// that of double.
        /// </summary>
        private object StdDev(IEnumerable values, Type type)
        {
            if (type == typeof(int) ||
                type == typeof(int?) ||
                type == typeof(long) ||
                type == typeof(long?) ||
                type == typeof(float) ||
                type == typeof(float?) ||
                type == typeof(double) ||
                type == typeof(double?) ||
                type == typeof(decimal) ||
                type == typeof(decimal?))
            {
                var x = values.Cast<object>().Select(Convert.ToDouble).ToArray();
                return StdDev(x);
            }

            GetGenerator().AddError(Severity.Error,
                string.Format(AppStrings.SummaryField_Aggregate_NonNumericSource, type, AggregateFunction));
            return null;
        }

        /// <summary>
        /// Population standard deviation: squared deviations from the mean are divided by the
        /// count, not by count minus one. Example: 2, 4, 4, 4, 5, 5, 7, 9 has mean 5 and squared
        /// deviations summing to 32, so the result is the square root of 32/8, which is 2. Fewer
        /// than two values give 0.0.
        /// </summary>
        private double StdDev(double[] values)
        {
            double ret = 0.0;

            int count = values.Count();
            if (count > 1)
            {
                double avg = values.Average();
                double sum = values.Sum(d => (d - avg)*(d - avg));
                ret = Math.Sqrt(sum/count);
            }

            return ret;
        }

        /// <summary>
        /// Works on any key type, including the untyped object array; an empty set never reaches
        /// here because Aggregate returns null first.
        /// </summary>
        private object First(IEnumerable values, Type type)
        {
            return values.Cast<object>().First();
        }

        /// <summary>
        /// Takes the final key in collection order after null handling; with nulls kept, a trailing
        /// null among int keys comes back as 0.
        /// </summary>
        private object Last(IEnumerable values, Type type)
        {
            return values.Cast<object>().Last();
        }
    }
}
