/*
 * Binds an element to a collection and can reorder the collection's items by sort keys read from
 * the element definition. Loading the definition creates one SortDescriptor per key. Each
 * descriptor's binding gets a ListItemBindingSource on this element as its source. At
 * initialization the bound value is checked for enumerability, then its items are enumerated,
 * sorted with ItemComparer and merged back into BindingContext and Value. The comparer retargets
 * each descriptor's binding to one item, evaluates it, then does the same for the other item, so
 * one sort must finish before the same descriptors are used again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Documents.Reporting.Model.Data;
using Cyledex.Documents.Reporting.Model.Definitions;

namespace Cyledex.Documents.Reporting.Model
{
	public class ListElement : BindableElement, ICollectionBoundElement
	{
		/// <summary>
		/// Stays null until the definition data is loaded; SortValueIfNecessary treats null or
		/// empty as "no sorting".
		/// </summary>
		IList<SortDescriptor> _sortDescriptors;

		internal ListElement(DocumentGenerator documentGenerator, ElementDefinitionBase definition, ElementBase parent,
			DataContext parentDataContext)
			: base(documentGenerator, definition, parent, parentDataContext)
		{
		}

		public IList<SortDescriptor> SortDescriptors
		{
			get
			{
				return _sortDescriptors;
			}
			set
			{
				_sortDescriptors = value;
			}
		}

		/// <summary>
		/// Hides the base Value to expose it as a sequence; the cast throws if the base value holds
		/// a non-enumerable object.
		/// </summary>
		public new IEnumerable Value
		{
			get { return (IEnumerable)base.Value; }
			set { base.Value = value; }
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

			// A non-enumerable binding reports an error only when it holds a non-null object, and
			// a null value is treated as an empty list without an error. Either way Value becomes
			// an empty array and sorting is skipped.
			if (BindingContext != null && !BindingContext.IsValueEnumerable())
			{
				if (BindingContext.Value != null)
					DocumentGenerator.ReportErrorAndNotify(Severity.Error, string.Format(Strings.Generator_Error_BoundObjectIsNotEnumerable,
						GetType().Name, ValueBinding, BindingContext.GetPath()));

				Value = new object[0];
				return;
			}

			SortValueIfNecessary();
		}

		protected override void OnLoadDefinitionData()
		{
			base.OnLoadDefinitionData();

			var ld = (ListElementDefinition)Definition;
			// Rebuilt on every load, so descriptors from an earlier load are dropped.
			SortDescriptors = new List<SortDescriptor>();

			foreach (var sortDescriptorDefinition in ld.SortDescriptors)
			{
				var binding = BindingBase.GetBinding(this, sortDescriptorDefinition.Binding);
				// Each binding gets its own item source, which the comparer points at the item
				// being compared before it evaluates the binding.
				binding.Source = new ListItemBindingSource(this);
				var sd = new SortDescriptor(binding, sortDescriptorDefinition.SortDirection);
				SortDescriptors.Add(sd);
			}
		}

		private void SortValueIfNecessary()
		{
			if (BindingContext == null || SortDescriptors == null || SortDescriptors.Count == 0)
				return;

			// The items are materialized so Array.Sort can reorder them in place. The sorted array
			// is then merged into a new binding context that replaces the original, and Value is
			// taken from it.
			var items = BindingContext.EnumerateItems().ToArray();

			Array.Sort(items, new ItemComparer(DocumentGenerator, SortDescriptors));
			BindingContext = ValueObjectBase.MergeValues(items);
			Value = BindingContext != null ? (IEnumerable)BindingContext.Value : null;
		}

		private sealed class ItemComparer : IComparer<ValueObjectBase>
		{
			private readonly DocumentGenerator _documentGenerator;
			private readonly IList<SortDescriptor> _sortDescriptors;


			public ItemComparer(DocumentGenerator documentGenerator, IList<SortDescriptor> sortDescriptors)
			{
				_documentGenerator = documentGenerator;
				_sortDescriptors = sortDescriptors;
			}

			/// <summary>
			/// Null items, then items with a null value, sort before all others whatever the
			/// direction. Otherwise the descriptors are tried in order, and the first one with a
			/// nonzero comparison decides, while ties fall through to the next. Example with keys
			/// Name ascending then Age descending: equal names give 0 and move on; ages 30 and 25
			/// give 1 * -1 = -1, so the item with 30 comes first. A failed evaluation, or values
			/// that cannot be compared, ends with 0 and skips later keys.
			/// </summary>
			public int Compare(ValueObjectBase x, ValueObjectBase y)
			{
				if (x == null && y == null)
					return 0;
				if (x == null)
					return -1;
				if (y == null)
					return 1;

				if (x.Value == null && y.Value == null)
					return 0;
				if (x.Value == null)
					return -1;
				if (y.Value == null)
					return 1;

				int result = 0;

				foreach (var sd in _sortDescriptors)
				{
					// Multiplying by -1 reverses every result for descending keys, including where
					// null keys land below.
					var orderFactor = sd.SortDirection == SortDirection.Ascending ? 1 : -1;
					
					((ListItemBindingSource)sd.Binding.Source).SetInitialValue(x); 
					sd.Binding.Initialize();
					var resultX = sd.Binding.GetResult();
					if (!resultX.IsSuccessful)
					{
						_documentGenerator.ReportErrorAndNotify(Severity.Warning, string.Format(
							Strings.Generator_Warning_SortElementEvaluationFailed, resultX.ErrorMessage));
						return 0;
					}
					
					((ListItemBindingSource)sd.Binding.Source).SetInitialValue(y);
					sd.Binding.Initialize();
					var resultY = sd.Binding.GetResult();
					if (!resultY.IsSuccessful)
					{
						_documentGenerator.ReportErrorAndNotify(Severity.Warning, string.Format(
							Strings.Generator_Warning_SortElementEvaluationFailed, resultY.ErrorMessage));
						return 0;
					}

					if (resultX.ValueObject == null && resultY.ValueObject == null)
						return 0;
					// A null key sorts first in ascending order and last in descending order.
					if (resultX.ValueObject == null)
						return -orderFactor;
					if (resultY.ValueObject == null)
						return orderFactor;

					if (resultX.ValueObject.FinalValue is IComparable && resultY.ValueObject.FinalValue is IComparable)
					{
						result = ((IComparable)resultX.ValueObject.FinalValue).CompareTo(resultY.ValueObject.FinalValue) * orderFactor;
						if (result == 0)
							continue;
						break;
					}
					else
					{
						// Fallback for values that implement only the generic IComparable<T>:
						// CompareTo is called through reflection when the other value is
						// assignable to T.
						var ifcs = resultX.ValueObject.FinalValue.GetType().GetInterfaces();
						Type ifc = ifcs.SingleOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IComparable<>));
						if (ifc != null && ifc.GetGenericArguments()[0].IsAssignableFrom(resultY.ValueObject.FinalValue.GetType()))
						{
							result = (int)ifc.GetMethod("CompareTo").Invoke(resultX.ValueObject.FinalValue, new object[] { resultY.ValueObject.FinalValue }) * orderFactor;
							if (result == 0)
								continue;
							break;
						}
					}

					// Values with no usable comparison are treated as equal.
					return 0;
				}

				return result;
			}
		}
	}
}
