using Cyledex.Documents.Reporting.Reporting.Resources;
using System;
using System.Runtime.InteropServices;

namespace Cyledex.Documents.Reporting.Model.Data
{
	/// <summary>
	/// Represents a source of an internal collection binding clause, an item binding clause and a group binding clause of the legacy object model.
	/// - The internal collection binding clause establishes a data-bound document fragment for a given data collection and specifies how the collection is to be iterated.
	/// - The item binding clause represents an item of the collection.
	/// - The group binding clause represents the group key in a collection of groups.
	/// </summary>
	[ComVisible(true)]
	public class ListItemBindingSource : IBindingSource
	{
		ICollectionBoundElement _collectionBoundElement;

		ValueObjectBase _valueObject;

		/// <summary>
		/// ValueObject stays null until SetValueObject is called, so Value throws before the first
		/// item is assigned.
		/// </summary>
		internal ListItemBindingSource(ICollectionBoundElement collectionBoundElement)
		{
			if (collectionBoundElement == null)
			{
				throw new Exception(ReportingTextResources.LIBS_NullParam);
			}

			SetCollectionBoundElement(collectionBoundElement);
		}

		internal ICollectionBoundElement GetCollectionElement()
		{
			return _collectionBoundElement;
		}

		private void SetCollectionBoundElement(ICollectionBoundElement collectionBoundElement)
		{
			_collectionBoundElement = collectionBoundElement;
		}

		/// <summary>
		/// See the <see cref="IBindingSource.DataKind"/> property for details on the inherited members of this class.
		/// </summary>
		public DataKind DataKind
		{
			// The kind comes from the collection's value binding, not from the current item.
			get
			{
				return this.GetCollectionElement().ValueBinding.DataKind;
			}
		}

		DataSourceBase IBindingSource.OriginDataSource
		{
			get
			{
				// The origin follows the collection binding's source, so every item reports the
				// same origin data source as the collection.
				return this.GetCollectionElement().ValueBinding.Source.OriginDataSource;
			}
		}

		/// <summary>
		/// See the <see cref="IBindingSource.Value"/> property for details on the inherited members of this class.
		/// </summary>
		public object Value
		{
			get
			{
				return this.ValueObject.Value;
			}
		}

		/// <summary>
		/// See the <see cref="IBindingSource.ValueObject"/> property for details on the inherited members of this class.
		/// </summary>
		public ValueObjectBase ValueObject
		{
			get
			{
				return _valueObject;
			}
		}

		/// <summary>
		/// This is reassigned once per item during iteration and grouping; after a pass it still
		/// holds the last item.
		/// </summary>
		internal void SetValueObject(ValueObjectBase value)
		{
			_valueObject = value;
		}
	}
}
