/*
 * Wraps binding sources in view-models for a picker list. For the AX product it first sorts them,
 * putting the current data context first and then data sources by section. Name and
 * ShowDataKindIcon derive their display from the product id and the wrapped source.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Cyledex.Word.AddIn.Model.Data;
using Cyledex.Word.AddIn.ProductModel;

namespace Cyledex.Word.AddIn.ViewModels
{
	/// <summary>
	/// View-model for binding sources.
	/// </summary>
	internal class BindingSourceViewModel : ViewModelBase
	{
		#region BindingSourceComparer

		/// <summary>
		/// Orders data-context sources first. Then, for the AX product only, it puts higher table
		/// values first, so the order is Parameters (3), MainData (2), GeneralData (1).
		/// </summary>
		private class BindingSourceComparer : Comparer<IBindingSource>
		{
			private static readonly Dictionary<AxDataSectionType, int> _axDataSectionTypeToSortOrder = new Dictionary<AxDataSectionType, int>()
				{
					{ AxDataSectionType.Parameters, 3 },
					{ AxDataSectionType.MainData, 2 },
					{ AxDataSectionType.GeneralData, 1 },
				};

			public override int Compare(IBindingSource bindingSource1, IBindingSource bindingSource2)
			{
				if (bindingSource1.IsDataContext)
					return -1;
				else if (bindingSource2.IsDataContext)
					return +1;

				// These casts assume that any source that is not the data context is a DataSource.
				// Any other implementation throws InvalidCastException here.
				var s1 = (DataSource)bindingSource1;
				var s2 = (DataSource)bindingSource2;

				if (ProductInfo.This.Id == ProductId.CyledexAx)
				{
					// A section missing from the table throws KeyNotFoundException.
					if (_axDataSectionTypeToSortOrder[s1.AxDataSectionType] > _axDataSectionTypeToSortOrder[s2.AxDataSectionType])
						return -1;
					else
						return +1;
				}

				// Outside the AX product, data sources compare as equal.
				return 0;
			}
		}

		#endregion // BindingSourceComparer

		#region Methods

		private BindingSourceViewModel(IBindingSource bindingSource)
		{
			_bindingSource = bindingSource;
		}

		public static ObservableCollection<BindingSourceViewModel> CreateList(IEnumerable<IBindingSource> bindingSources)
		{
			List<IBindingSource> sources = bindingSources.ToList();
			// Only AX lists are sorted, and every other product keeps the caller's order.
			if (ProductInfo.This.Id == ProductId.CyledexAx)
				sources.Sort(new BindingSourceComparer());

			return new ObservableCollection<BindingSourceViewModel>(sources.Select(bs => new BindingSourceViewModel(bs)));
		}

		#endregion // Methods

		#region Properties

		public bool IsDataContext { get { return _bindingSource.IsDataContext; } }
		public DataKind DataKind { get { return _bindingSource.DataKind; }  }
		public IBindingSource BindingSource { get { return _bindingSource; } }
		public string Name
		{
			get
			{
				// The data context has no DataSource behind it, so it gets a fixed caption instead
				// of a cast.
				return IsDataContext ? "Current Data Context" : ((DataSource)_bindingSource).Name;
			}
		}
		/// <summary>
		/// The data-kind icon is shown only for the Toolkit product.
		/// </summary>
		public bool ShowDataKindIcon { get { return ProductInfo.This.Id == ProductId.Toolkit; } }

		#endregion // Properties

		#region Fields

		private IBindingSource _bindingSource;

		#endregion // Fields
	}
}
