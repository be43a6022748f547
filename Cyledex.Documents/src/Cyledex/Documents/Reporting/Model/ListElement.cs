using Cyledex.Documents.Reporting.Model.Data;
using Cyledex.Documents.Reporting.Model.Definitions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Cyledex.Documents.Reporting.Model
{
	/// <summary>
	/// Represents a List element in the document template. This element is treated
	/// like a placeholder for repeated content which is inserted during the generation
	/// process once for each item in the underlying collection.
	/// Represents an XML node with the same name in the document-specific template definition.
	/// </summary>
	/// <remarks>This type is not intended to be used by the product users
	///</remarks>
	[ComVisible(true)]
	public class ListElement : BindableElement, ICollectionBoundElement
	{
		#region Fields

		/// <summary>
		/// Null until OnLoadDefinitionData runs. An empty list means the items keep their source
		/// order.
		/// </summary>
		private IList<SortDescriptor> _sortDescriptors;
		#endregion

		#region Construtors
		internal ListElement(DocumentGenerator reportGenerator, ElementDefinitionBase elementDefinition, ElementBase parent, DataContext dataContext)
			: base(reportGenerator, elementDefinition, parent, dataContext)
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the descriptors (for property names and direction) used to sort the items
		/// of this List element.
		/// </summary>
		/// <value>
		/// Read-write. Each item of this list describes the binding of the value
		/// to sort by and the sort direction.
		/// </value>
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

		///	<summary>
		///	Gets or sets the elements of this List element as an IEnumerable for the purpose of
		///	providing the List items to the Document Generator.
		///	</summary>
		///	<value>The items of the underlying collection.</value>
		public IEnumerable Value
		{
			get
			{
				return (IEnumerable)base.Value;
			}

			set
			{
				base.Value = value;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// For internal use only. This method is not intended to be used by the product users
		/// </summary>
		protected override void OnInitialize()
		{
			base.OnInitialize();

			// A value that is not enumerable becomes an empty list, so no items are rendered. The
			// error is added only when a value existed, so a null binding result yields an empty
			// list silently.
			if (_valueObject != null && !_valueObject.IsEnumerable())
			{
				if (_valueObject.Value != null)
				{
					_container.AddMessage(Severity.Error, string.Format(DataResources.ListElementBindingResultHasNoChildrenValue, GetType().Name, this.ValueBinding, _valueObject.GetTypeName()));
				}
				Value = new object[] { };
				return;
			}

			// With no sort descriptors, PopulateSortedData returns at once and Value stays as base
			// initialization left it.
			PopulateSortedData();
		}

		/// <summary>
		/// For internal use only. This method is not intended to be used by the product users
		/// </summary>
		protected override void OnLoadDefinitionData()
		{
			base.OnLoadDefinitionData();
			ListElementDefinition listElementDefinition = (ListElementDefinition)base._elementDefinition;
			SortDescriptors = new List<SortDescriptor>();
			foreach (SortDescriptorDefinition sortDescriptorDefinition in listElementDefinition.SortDescriptors)
			{
				BindingBase binding = BindingBase.Create(this, sortDescriptorDefinition.Binding);
				// The comparer repoints this source at each item before evaluating the binding, so
				// each descriptor needs its own source instance.
				binding.Source = new ListItemBindingSource(this);
				SortDescriptor descriptor = new SortDescriptor(binding, sortDescriptorDefinition.SortDirection);
				SortDescriptors.Add(descriptor);
			}
		}

		private void PopulateSortedData()
		{
			if (_valueObject == null || this.SortDescriptors == null || this.SortDescriptors.Count == 0)
				return;

			ValueObjectBase[] items = _valueObject.EnumerateValues().ToArray();
			// Array.Sort is not stable, so items that tie on every key may change their relative
			// order.
			Array.Sort<ValueObjectBase>(items, new SortDescriptorComparer(_container, SortDescriptors));
			// The sorted items replace the value object, so Value then enumerates them in sorted
			// order.
			SetValue(ValueObjectBase.CreateFromItems(items));

			Value = _valueObject != null ? (IEnumerable)_valueObject.Value : null;
		}
		#endregion

		#region Nested types
		/// <summary>
		/// Compare mutates the binding sources it shares with the element, so one set of
		/// descriptors must not serve two sorts at the same time.
		/// </summary>
		private sealed class SortDescriptorComparer : IComparer<ValueObjectBase>
		{
			private DocumentGenerator _documentGenerator;
			private IList<SortDescriptor> _sortDescriptors;

			public SortDescriptorComparer(DocumentGenerator documentGenerator, IList<SortDescriptor> sortDescriptors)
			{
				_documentGenerator = documentGenerator;
				_sortDescriptors = sortDescriptors;
			}

			public int Compare(ValueObjectBase x, ValueObjectBase y)
			{
				// Null items, and items whose Value is null, sort first whatever the sort
				// direction.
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
				foreach (SortDescriptor sortDescriptor in _sortDescriptors)
				{
					// Any direction other than Ascending counts as descending.
					int direction = sortDescriptor.SortDirection == SortDirection.Ascending ? 1 : -1;

					((ListItemBindingSource)sortDescriptor.Binding.Source).SetValueObject(x);
					// The binding is invalidated after repointing, so GetResult evaluates against
					// x instead of the item from the previous call.
					sortDescriptor.Binding.Reset();
					BindingResult resultX = sortDescriptor.Binding.GetResult(null);
					// An unresolved sort value makes the pair compare equal and adds a warning.
					// Compare runs many times per sort, so the same warning can repeat.
					if (!resultX.IsSuccessful)
					{
						_documentGenerator.AddMessage(Severity.Warning, string.Format(DataResources.SortValueCouldNotBeResolvedFormat, resultX.ErrorMessage));
						return 0;
					}

					((ListItemBindingSource)sortDescriptor.Binding.Source).SetValueObject(y);
					sortDescriptor.Binding.Reset();
					BindingResult resultY = sortDescriptor.Binding.GetResult(null);
					if (!resultY.IsSuccessful)
					{
						_documentGenerator.AddMessage(Severity.Warning, string.Format(DataResources.SortValueCouldNotBeResolvedFormat, resultY.ErrorMessage));
						return 0;
					}

					if (resultX.ValueObject == null && resultY.ValueObject == null)
						return 0;
					// Missing sort values come before present ones when ascending and after them
					// when descending.
					if (resultX.ValueObject == null)
						return -direction;
					if (resultY.ValueObject == null)
						return direction;

					object valueX = resultX.ValueObject.FinalValue;
					object valueY = resultY.ValueObject.FinalValue;
					if (valueX == null && valueY == null)
						return 0;
					if (valueX == null)
						return -direction;
					if (valueY == null)
						return direction;

					// Both values should share a type. For example, an int compared with a long
					// makes CompareTo throw, and Array.Sort then fails.
					if (valueX is IComparable && valueY is IComparable)
					{
						// A tie passes to the next descriptor, and the first nonzero result
						// decides. With Name ascending and Age descending, equal names put age 40
						// before age 30.
						result = ((IComparable)valueX).CompareTo(valueY) * direction;
						if (result == 0)
							continue;
						break;
					}

					// Fallback for types that implement only IComparable<T>. SingleOrDefault
					// throws if a type implements it for more than one T.
					Type comparableInterface = valueX.GetType().GetInterfaces()
						.SingleOrDefault(type => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IComparable<>));
					if (comparableInterface != null && comparableInterface.GetGenericArguments()[0].IsAssignableFrom(valueY.GetType()))
					{
						// IComparable<T> declares only CompareTo, so the first method found is
						// that one.
						result = (int)comparableInterface.GetMethods()[0].Invoke(valueX, new object[] { valueY }) * direction;
						if (result == 0)
							continue;
						break;
					}

					// Values that cannot be compared count as equal, and later descriptors are not
					// consulted.
					return 0;
				}

				return result;
			}
		}
		#endregion
	}
}
