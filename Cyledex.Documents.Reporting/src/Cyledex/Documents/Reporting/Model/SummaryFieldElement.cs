/*
 * Computes an aggregate over a bound collection and shows it as formatted text. Loading the
 * definition sets up an aggregate binding with a ListItemBindingSource, the aggregate function and
 * the null policy. Initialization then evaluates that binding once per collection item, collects
 * the final values and passes them to PerformAggregation. The result is wrapped as a value object
 * through AggregatedValue, which refreshes Text, so setting AggregatedValue from outside has the
 * same effect as an internal aggregation. The aggregation picks a .NET element type from the first
 * non-null value and dispatches to typed LINQ operations.
 */
using System;
using System.Collections;
using System.Linq;
using Cyledex.Documents.Reporting.Model.Data;
using Cyledex.Documents.Reporting.Model.Definitions;

namespace Cyledex.Documents.Reporting.Model
{
	/// <summary>
	/// Represents a reference to a summary field in a report template. 
	/// </summary>
	public class SummaryFieldElement : FieldElement, ICollectionBoundElement
	{
		/// <summary>
		/// Holds the aggregate result, kept apart from Value; UpdateText derives Text from it.
		/// </summary>
		private ValueObjectBase _value;
		private BindingBase _aggregateBinding;
		private AggregateFunction _aggregateFunction;
		private bool _ignoreNullValues;

		internal SummaryFieldElement(DocumentGenerator documentGenerator, ElementDefinitionBase definition, ElementBase parent,
			DataContext parentDataContext)
			: base(documentGenerator, definition, parent, parentDataContext)
		{
		}
		
		public new IEnumerable Value
		{
			get { return (IEnumerable)base.Value; }
			set { base.Value = value; }
		}

		internal ValueObjectBase GetAggregateValueObject()
		{
			return _value;
		}
		
		/// <summary>
		/// Every change to the result passes through here, so Text is refreshed each time.
		/// </summary>
		internal void SetAggregateValueObject(ValueObjectBase value)
		{
            _value = value;
            UpdateText();
        }

		/// <summary>
		/// Gets or sets the result of the aggregate function performed on bound data. You can set this property directly when aggregating data is done by some external logic. 
		/// </summary>
		public object AggregatedValue
		{
			get { if (GetAggregateValueObject() != null) return GetAggregateValueObject().FinalValue; else return null; }
			// Wraps any object, including null, as an untyped .NET value object before storing it.
			set { SetAggregateValueObject(ValueObjectBase.CreateUntyped(value, DataKind.DotNetObject)); }
		}

		/// <summary>
		/// Gets the binding used to collect the bound data for the aggregate function.
		/// </summary>
		public BindingBase AggregateBinding
		{
			get { return _aggregateBinding; }
			private set { _aggregateBinding = value; }
		}

		/// <summary>
		/// Gets the aggregate function performed on the bound data.
		/// </summary>
		public AggregateFunction AggregateFunction
		{
			get { return _aggregateFunction; }
			private set { _aggregateFunction = value; }
		}

		/// <summary>
		/// Gets or sets whether null values in the bound collection should be ignored.
		/// <para>
		/// Note that this property has no effect for the <see cref="AggregateFunction.Count">AggregateFunction.Count</see> function.
		/// </para>
		/// </summary>
		public bool IgnoreNullValues
		{
			get { return _ignoreNullValues; }
			set { _ignoreNullValues = value; }
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

			// Without a binding context the aggregate is left as it was, so an externally set
			// AggregatedValue is kept.
			if (BindingContext == null)
				return;

			if (BindingContext != null && !BindingContext.IsValueEnumerable())
			{
				DocumentGenerator.ReportErrorAndNotify(Severity.Error, string.Format(Strings.Generator_Error_BoundObjectIsNotEnumerable,
					ValueBinding, BindingContext.GetPath()));
				return;
			}

			var items = BindingContext.EnumerateItems().ToArray();
            var aggregations = new object[items.Count()];
			// The shared aggregate binding is pointed at each item in turn, so values are
			// collected in collection order, which First and Last rely on.
			for (int i = 0; i < items.Length; i++)
			{
                ((ListItemBindingSource)AggregateBinding.Source).SetInitialValue(items[i]);
			    AggregateBinding.Initialize();
				aggregations[i] = AggregateBinding.GetResult().ValueObject.FinalValue;
			}
            AggregatedValue = PerformAggregation(aggregations);
		}

		/// <summary>
		/// Left empty so that changes to the bound value object do not run the base reaction; Text
		/// is driven only by the aggregate result.
		/// </summary>
		protected override void OnValueObjectChanged()
		{
		}
		
		private void UpdateText()
		{
		    if (GetAggregateValueObject() == null)
				Text = string.Empty;
            else
                Text = FieldElement.GetFormattedValue(GetAggregateValueObject(), FormatString);
		}

		protected override void OnLoadDefinitionData()
		{
			base.OnLoadDefinitionData();
			var sfd = (SummaryFieldElementDefinition)Definition;
			AggregateBinding = BindingBase.GetBinding(this, sfd.AggregateBinding);
			AggregateBinding.Source = new ListItemBindingSource(this);
			AggregateFunction = sfd.AggregateFunction;
			IgnoreNullValues = sfd.IgnoreNullValues;
		}

		private object PerformAggregation(object[] values)
		{
			// Count is the number of evaluated items, nulls included, whatever IgnoreNullValues
			// says.
			if (AggregateFunction == AggregateFunction.Count)
				return values.Length;

			bool isEmpty;
			var itemType = GetItemType(values, out isEmpty);

			//filter nulls[i.e. reference items only]
			if (IgnoreNullValues)
			{
				values = values.Where(o => o != null).ToArray();
				isEmpty = values.Length == 0;
			}
			else
			{
				// When nulls are kept, each is replaced by the type's default, so it counts as
				// zero. Example for int items 2, null, 4: Average is (2 + 0 + 4) / 3 = 2, whereas
				// with IgnoreNullValues it is (2 + 4) / 2 = 3.
				for (int i = 0; i < values.Length; i++)
				{
					if (values[i] == null)
						values[i] = itemType.IsValueType ? Activator.CreateInstance(itemType) : null;
				}
			}

			var typedValues = GetTypedValues(values, itemType);

			if (typedValues == null)
				return null;

			switch (AggregateFunction)
			{
				case AggregateFunction.Sum:
					return Sum(typedValues, itemType);
				case AggregateFunction.Average:
					// isEmpty means zero items left after filtering. In that case Average, Min and Max
					// return null, while Sum of the default int type returns 0.
					if (isEmpty)
						return null;
					return Average(typedValues, itemType);
				case AggregateFunction.Min:
					if (isEmpty)
						return null;
					return Min(typedValues, itemType);
				case AggregateFunction.Max:
					if (isEmpty)
						return null;
					return Max(typedValues, itemType);
				case AggregateFunction.StdDev:
					return CalculateStandardDeviation(typedValues, itemType);
				case AggregateFunction.First:
					return First(typedValues, itemType);
                case AggregateFunction.Last:
					return Last(typedValues, itemType);
				default:
					throw new Exception(string.Format(Strings.Generator_Error_UnsupportedAggregateFunction, AggregateFunction));
			}
		}

		/// <summary>
		/// The element type comes from the first non-null value. An empty list, or one that is all
		/// null, falls back to int, so a Sum of all-null values gives 0. isEmpty is true only for a
		/// list with no entries.
		/// </summary>
		private Type GetItemType(object[] values, out bool isEmpty)
		{
			if (values.Length == 0)
			{
				isEmpty = true;
				return typeof(int);
			}

			isEmpty = false;

			var item = values.FirstOrDefault(o => o != null);

			if (item == null)
				return typeof(int);

			return item.GetType();
		}
		
		/// <summary>
		/// Unboxes into a typed array so the numeric LINQ overloads apply. Every non-null value
		/// must have exactly the detected type, since Cast does not convert between numeric types.
		/// Any type not listed comes back as the object array, which only First and Last can use.
		/// </summary>
		private IEnumerable GetTypedValues(object[] values, Type itemType)
		{
			if (itemType == typeof(int))
				return values.Cast<int>().ToArray();

			if (itemType == typeof(Nullable<int>))
				return values.Cast<Nullable<int>>().ToArray();

			if (itemType == typeof(Int64))
				return values.Cast<Int64>().ToArray();

			if (itemType == typeof(Nullable<Int64>))
				return values.Cast<Nullable<Int64>>().ToArray();

			if (itemType == typeof(float))
				return values.Cast<float>().ToArray();

			if (itemType == typeof(Nullable<float>))
				return values.Cast<Nullable<float>>().ToArray();

			if (itemType == typeof(double))
				return values.Cast<double>().ToArray();

			if (itemType == typeof(Nullable<double>))
				return values.Cast<Nullable<double>>().ToArray();

			if (itemType == typeof(decimal))
				return values.Cast<decimal>().ToArray();

			if (itemType == typeof(Nullable<decimal>))
				return values.Cast<Nullable<decimal>>().ToArray();

			if (itemType == typeof(DateTime))
				return values.Cast<DateTime>().ToArray();

			return values;
		}

		/// <summary>
		/// Each branch casts back to the array type made by GetTypedValues. A type that is not
		/// listed, such as DateTime, reports an error and returns null. Summing an empty array
		/// gives zero.
		/// </summary>
		private object Sum(IEnumerable typedValues, Type itemType)
		{
			if (itemType == typeof(int))
				return ((int[])typedValues).Sum();

			if (itemType == typeof(Nullable<int>))
				return ((Nullable<int>[])typedValues).Sum();

			if (itemType == typeof(Int64))
				return ((Int64[])typedValues).Sum();

			if (itemType == typeof(Nullable<Int64>))
				return ((Int64[])typedValues).Sum();

			if (itemType == typeof(float))
				return ((float[])typedValues).Sum();

			if (itemType == typeof(Nullable<float>))
				return ((Nullable<float>[])typedValues).Sum();

			if (itemType == typeof(double))
				return ((double[])typedValues).Sum();

			if (itemType == typeof(Nullable<double>))
				return ((Nullable<double>[])typedValues).Sum();

			if (itemType == typeof(decimal))
				return ((decimal[])typedValues).Sum();

			if (itemType == typeof(Nullable<decimal>))
				return ((Nullable<decimal>[])typedValues).Sum();

			DocumentGenerator.ReportErrorAndNotify(Severity.Error, string.Format(Strings.Generator_Error_TypeNotSupportedForSummaryOperation,
				itemType, AggregateFunction));

			return null;
		}

		/// <summary>
		/// Returns a double for int, long and double input, a float for float and a decimal for
		/// decimal; the caller rules out empty input.
		/// </summary>
		private object Average(IEnumerable typedValues, Type itemType)
		{
			if (itemType == typeof(int))
				return ((int[])typedValues).Average();

			if (itemType == typeof(Nullable<int>))
				return ((Nullable<int>[])typedValues).Average();

			if (itemType == typeof(Int64))
				return ((Int64[])typedValues).Average();

			if (itemType == typeof(Nullable<Int64>))
				return ((Int64[])typedValues).Average();

			if (itemType == typeof(float))
				return ((float[])typedValues).Average();

			if (itemType == typeof(Nullable<float>))
				return ((Nullable<float>[])typedValues).Average();

			if (itemType == typeof(double))
				return ((double[])typedValues).Average();

			if (itemType == typeof(Nullable<double>))
				return ((Nullable<double>[])typedValues).Average();

			if (itemType == typeof(decimal))
				return ((decimal[])typedValues).Average();

			if (itemType == typeof(Nullable<decimal>))
				return ((Nullable<decimal>[])typedValues).Average();

			DocumentGenerator.ReportErrorAndNotify(Severity.Error, string.Format(Strings.Generator_Error_TypeNotSupportedForSummaryOperation,
				itemType, AggregateFunction));

			return null;
		}

		/// <summary>
		/// Unlike Sum and Average, also supports DateTime. The caller rules out empty input, since
		/// Min on an empty non-nullable array throws.
		/// </summary>
		private object Min(IEnumerable typedValues, Type itemType)
		{
			if (itemType == typeof(int))
				return ((int[])typedValues).Min();

			if (itemType == typeof(Nullable<int>))
				return ((Nullable<int>[])typedValues).Min();

			if (itemType == typeof(Int64))
				return ((Int64[])typedValues).Min();

			if (itemType == typeof(Nullable<Int64>))
				return ((Int64[])typedValues).Min();

			if (itemType == typeof(float))
				return ((float[])typedValues).Min();

			if (itemType == typeof(Nullable<float>))
				return ((Nullable<float>[])typedValues).Min();

			if (itemType == typeof(double))
				return ((double[])typedValues).Min();

			if (itemType == typeof(Nullable<double>))
				return ((Nullable<double>[])typedValues).Min();

			if (itemType == typeof(decimal))
				return ((decimal[])typedValues).Min();

			if (itemType == typeof(Nullable<decimal>))
				return ((Nullable<decimal>[])typedValues).Min();

			if (itemType == typeof(DateTime))
				return ((DateTime[])typedValues).Min();

			if (itemType == typeof(Nullable<DateTime>))
				return ((Nullable<DateTime>[])typedValues).Min();

			DocumentGenerator.ReportErrorAndNotify(Severity.Error, string.Format(Strings.Generator_Error_TypeNotSupportedForSummaryOperation,
				itemType, AggregateFunction));

			return null;
		}

		/// <summary>
		/// Mirrors Min with the same supported types and the same empty-input rule.
		/// </summary>
		private object Max(IEnumerable typedValues, Type itemType)
		{
			if (itemType == typeof(int))
				return ((int[])typedValues).Max();

			if (itemType == typeof(Nullable<int>))
				return ((Nullable<int>[])typedValues).Max();

			if (itemType == typeof(Int64))
				return ((Int64[])typedValues).Max();

			if (itemType == typeof(Nullable<Int64>))
				return ((Int64[])typedValues).Max();

			if (itemType == typeof(float))
				return ((float[])typedValues).Max();

			if (itemType == typeof(Nullable<float>))
				return ((Nullable<float>[])typedValues).Max();

			if (itemType == typeof(double))
				return ((double[])typedValues).Max();

			if (itemType == typeof(Nullable<double>))
				return ((Nullable<double>[])typedValues).Max();

			if (itemType == typeof(decimal))
				return ((decimal[])typedValues).Max();

			if (itemType == typeof(Nullable<decimal>))
				return ((Nullable<decimal>[])typedValues).Max();

			if (itemType == typeof(DateTime))
				return ((DateTime[])typedValues).Max();

			if (itemType == typeof(Nullable<DateTime>))
				return ((Nullable<DateTime>[])typedValues).Max();

			DocumentGenerator.ReportErrorAndNotify(Severity.Error, string.Format(Strings.Generator_Error_TypeNotSupportedForSummaryOperation,
				itemType, AggregateFunction));

			return null;
		}

		/// <summary>
		/// Every listed numeric type is converted to double first, so the result is a double, or
		/// null after an error for any other type.
		/// </summary>
		private object CalculateStandardDeviation(IEnumerable typedValues, Type itemType)
		{
			if (itemType == typeof(int) || itemType == typeof(Nullable<int>) ||
				itemType == typeof(Int64) || itemType == typeof(Nullable<Int64>) ||
				itemType == typeof(float) || itemType == typeof(Nullable<float>) ||
				itemType == typeof(double) || itemType == typeof(Nullable<double>) ||
				itemType == typeof(decimal) || itemType == typeof(Nullable<decimal>))
			{
				var values = typedValues.Cast<object>().Select(o => Convert.ToDouble(o)).ToArray();
				return CalculateStandardDeviation(values);
			}

			DocumentGenerator.ReportErrorAndNotify(Severity.Error, string.Format(Strings.Generator_Error_TypeNotSupportedForSummaryOperation,
				itemType, AggregateFunction));

			return null;
		}

		/// <summary>
		/// Population standard deviation: the squared deviations from the mean are divided by the
		/// count, not by count - 1. Example 2, 4, 4, 4, 5, 5, 7, 9: the mean is 5 and the squares
		/// sum to 32, so 32 / 8 = 4 and the result is 2. Fewer than two values give 0, which also
		/// covers an empty list.
		/// </summary>
		private double CalculateStandardDeviation(double[] values)
		{
			var result = 0.0;
			var count = values.Count();
			if (count > 1)
			{
				var avg = values.Average();
				var sum = values.Sum(number => (number - avg) * (number - avg));
				result = Math.Sqrt(sum / count);
			}
			return result;
		}

		/// <summary>
		/// Takes the first value in collection order, or null when there is none. It works for any
		/// element type because no typed array is needed.
		/// </summary>
		private object First(IEnumerable typedValues, Type itemType)
		{
			return typedValues.Cast<object>().FirstOrDefault();
		}

		/// <summary>
		/// Counterpart of First, taking the last value in collection order.
		/// </summary>
		private object Last(IEnumerable typedValues, Type itemType)
		{
			return typedValues.Cast<object>().LastOrDefault();
		}
	}
}
