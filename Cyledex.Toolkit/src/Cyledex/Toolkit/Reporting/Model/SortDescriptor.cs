using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Model
{
	/// <summary>
	/// Defines how repeater item elements will be sorted.
	/// </summary>
	[ComVisible(true)]
	public class SortDescriptor : ModelObject
	{
		/// <summary>The SortDescriptorCollection this object is in (null when it is in none).</summary>
		public new SortDescriptorCollection OwnerCollection => (SortDescriptorCollection)base.OwnerCollection;

		/// <summary>
		/// Instantiate and initialize the <see cref="SortDescriptor"/> object.
		/// </summary>
		public SortDescriptor()
		{
			SortDirection = SortDirection.Ascending;
		}

		/// <summary>
		/// Direction is always taken from the data object; the binding is built only when one is
		/// present, so otherwise it stays null.
		/// </summary>
		internal SortDescriptor(SortDescriptor2 sortDescriptorMDO) : base(sortDescriptorMDO)
		{
			SortDirection = sortDescriptorMDO.GetDirection();
			if (sortDescriptorMDO.GetBinding() != null)
				Binding = new Binding(sortDescriptorMDO.GetBinding());
		}


		/// <summary>
		/// Throws when the descriptor has not been added to a repeater's collection.
		/// </summary>
		internal RepeaterElement OwnerElement => (RepeaterElement)ParentModelObject ?? throw new Exception("The repeater element of this collection is not set.");

		/// <summary>
		/// Gets or sets the <see cref="Model.Binding"/> that data source provides for sorting and is relative to the context of each item produced by the repeater element.
		/// If <see langword="null"/>, the output models items for the Repeater are sorted according to the <c>SortOrder</c>.
		/// <para>
		/// <example>
		/// <para>Binding sort descriptor to a data source:</para>
		/// <para><code>sortDescriptor.Binding = new Binding(docxmlDataSource, "Order/OrderDate");</code></para>
		/// </example>
		/// </para>
		/// <para>
		/// <example>
		/// <para>Binding sort descriptor to a script:</para>
		/// <para><code>sortDescriptor.Binding = new Binding(expression: "Order.OrderDate");</code></para>
		/// </example>
		/// </para>
		/// <para>Default value is <see langword="null"/>.</para>
		/// </summary>
		public Binding? Binding
		{
			get => _binding;
			set => Binding.SetBinding(this.BindingSite, nameof(Binding), ref _binding, value, Binding_PropertyChanged);
		}

		/// <summary>
		/// Created lazily on first use and reused afterwards.
		/// </summary>
		internal BindingSite BindingSite => _bindingSite ??= new BindingSite(this, BindingSiteKind2.SortDescriptorBinding);

		/// <summary>
		/// Gets or sets the <see cref="SortDirection"/> of the sort descriptor <see cref="Binding"/>.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Default value is <see cref="SortDirection.Ascending"/>.
		/// </para>
		/// </remarks>
		public SortDirection SortDirection
		{
			get => _sortDirection;
			set
			{
				// Setting the same value raises no PropertyChanged event.
				if (_sortDirection == value) return;
				_sortDirection = value;
				OnPropertyChanged(nameof(SortDirection));
			}
		}

		private protected override IEnumerable<IValidator> GetValidators()
		{
			foreach (IValidator validator in base.GetValidators())
			{
				yield return validator;
			}
			yield return new DataBindingValidator();
		}

		/// <summary>
		/// The copy has no parent until it is added to a collection; the binding is deep-cloned,
		/// not shared.
		/// </summary>
		internal SortDescriptor CloneDeep()
		{
			return new SortDescriptor
			{
				SortDirection = this.SortDirection, Binding = Binding?.CloneDeep()
			};
		}

		/// <inheritdoc />
		public override string ToString()
		{
			// Without a binding source this gives "N/A Ascending" or "N/A Descending"; with a
			// source and a null script, the text starts with an empty script followed by a space.
			var sb = (Binding?.Source != null) ? Binding.Script ?? string.Empty : "N/A";
			return sb + " " + (SortDirection == SortDirection.Ascending ? "Ascending" : "Descending");
		}

		/// <summary>
		/// Changes inside the bound Binding surface as a change of this descriptor's Binding
		/// property.
		/// </summary>
		private void Binding_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged(nameof(Binding));
		}

		private Binding? _binding;
		private BindingSite? _bindingSite;
		private SortDirection _sortDirection;
	}
}
