/*
 * Represents a repeater in a document template model: an element that holds sort descriptors and
 * lazily builds an input item provider from the owning template's result provider factory. The
 * provider is cached and cleared whenever the element is attached to or detached from a template,
 * so the next request rebuilds it against the current template. Adding, removing or copying sort
 * descriptors raises a "SortDescriptors" property change. The provider is also added to the base
 * result providers, and validation gains an ItemProducer check plus one child rule check per sort
 * descriptor.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Model
{
	/// <summary>
	/// Used as base type for <c>Repeater</c> element types in a document template.
	/// </summary>
	[ComVisible(true)]
	public abstract class RepeaterElement : CompositeElement, CollectionInputElement
	{
		private readonly SortDescriptorCollection _sortDescriptors;
		private IInputItemProvider _inputCollectionItemProvider;

		/// <param name="id">See <see cref="Element.Id"/>.</param>
		internal RepeaterElement(string id) : base(id)
		{
			_sortDescriptors = new SortDescriptorCollection(this);
			_sortDescriptors.CollectionChanged += SortDescriptors_CollectionChanged;
		}

		internal RepeaterElement(RepeaterElementModel repeaterElementMdo) : base(repeaterElementMdo)
		{
			_sortDescriptors = new SortDescriptorCollection(this);
			// Descriptors from the stored model are added before the change handler is subscribed,
			// so loading them raises no property change.
			foreach (SortDescriptor sortDescriptor in repeaterElementMdo.GetSortDescriptors().Select(sd => new SortDescriptor(sd)))
			{
				SortDescriptors.Add(sortDescriptor);
			}

			_sortDescriptors.CollectionChanged += SortDescriptors_CollectionChanged;
		}

		/// <summary>
		/// Gets sort descriptors defining how element items are sorted in the produced document.
		/// </summary>
		public SortDescriptorCollection SortDescriptors => _sortDescriptors;

		internal IInputItemProvider BuildInputCollectionItemProvider()
		{
			// The provider comes from OwnerTemplate's factory, so it cannot be built without one.
			if (!IsAttachedToTemplate)
				throw new Exception($"'{GetType().Name}' must be attached to a template before being used in any script.");

			// One provider per attachment; the attach and detach hooks reset this field to null.
			return _inputCollectionItemProvider ??
			       (_inputCollectionItemProvider = OwnerTemplate.GetResultProviderFactory().CreateInputItemProvider(this));
		}

		IInputItemProvider CollectionInputElement.InputCollectionItemProvider => BuildInputCollectionItemProvider();

		private protected override IEnumerable<ResultProvider> GetAllResultProviders()
		{
			foreach (ResultProvider formulaOrBindingResultProvider in base.GetAllResultProviders())
			{
				yield return formulaOrBindingResultProvider;
			}
			// Enumerating all result providers therefore throws if the repeater is not attached to
			// a template.
			yield return BuildInputCollectionItemProvider();
		}

		private protected override void OnDetachedFromTemplate()
		{
			_inputCollectionItemProvider = null;
			base.OnDetachedFromTemplate();
		}

		private protected override void OnAttachedToTemplate()
		{
			_inputCollectionItemProvider = null;
			base.OnAttachedToTemplate();
		}

		private protected override IEnumerable<IValidator> GetValidators()
		{
			foreach (IValidator validator in base.GetValidators())
			{
				yield return validator;
			}
			yield return new ItemProducer();
			yield return ChildRuleValidator<RepeaterElement, SortDescriptor>.Create(nameof(SortDescriptors), nameof(SortDescriptors), repeater => repeater.SortDescriptors);
		}

		private protected override void OnChildAdded(ModelObject sender)
		{
			if (sender is SortDescriptor)
			{
				OnPropertyChanged("SortDescriptors");
			}
			base.OnChildAdded(sender);
		}

		private void SortDescriptors_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			OnPropertyChanged("SortDescriptors");
		}

		/// <inheritdoc />
		protected override void OnCopyPropertiesFrom(Element sourceElement)
		{
			base.OnCopyPropertiesFrom(sourceElement);

			var sourceRepeaterElement = (RepeaterElement) sourceElement;
			// Deep clones are appended after any descriptors already present, so the source's
			// bindings are not shared.
			foreach (SortDescriptor sourceDescriptor in sourceRepeaterElement.SortDescriptors)
			{
				SortDescriptor sortDescriptor = sourceDescriptor.CloneDeep();
				SortDescriptors.Add(sortDescriptor);
			}
		}
	}
}
