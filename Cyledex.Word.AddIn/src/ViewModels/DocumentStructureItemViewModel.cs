/*
 * Builds a tree of view-model nodes that mirrors the document's regions and elements for a
 * structure view. A node plays one of three roles depending on which constructor argument is set:
 * a dummy root over a region list, a region, or an element. Each constructor calls Refresh, and
 * Refresh creates the child nodes, so the whole subtree is built eagerly when a node is created.
 * Nodes subscribe to PropertyChanged on their model objects and re-raise it as a change to every
 * property. Dispose removes those handlers and then disposes the child nodes recursively.
 */
using System;
using System.ComponentModel;

using Cyledex.Word.AddIn.Model;
using Cyledex.Word.AddIn.ProductModel;


namespace Cyledex.Word.AddIn.ViewModels
{
	/// <summary>
	/// View-model for document structure item.
	/// </summary>
	internal class DocumentStructureItemViewModel : TreeNodeViewModelBase, IDisposable
	{
		/// <summary>
		/// Creates a new instance of the view-model.
		/// </summary>
		/// <param name="regionList">The region list</param>
		/// <param name="region">The region</param>
		/// <param name="element">The element</param>
		public DocumentStructureItemViewModel(RegionList regionList, IRegion region, IElement element)
			: base(null)
		{
			_regionList = regionList;
			_region = region;
			if (_region != null)
				_region.PropertyChanged += Region_PropertyChanged;

			_element = element;
			if (_element != null)
			{
				// An element node also listens to its owning region, because IsRegionActive and
				// the refresh of this node depend on that region. The owner must not be null, or
				// the next subscription throws.
				_elementOwnerRegion = _element.OwnerRegion;
				_element.PropertyChanged += Element_PropertyChanged;
				_elementOwnerRegion.PropertyChanged += Region_PropertyChanged;
			}

			// A region list marks the dummy root, and OnRefresh expands it into region nodes.
			IsDummyRoot = _regionList != null;
			// The model object is the region when there is one, and otherwise the element, which
			// is null for a pure dummy root.
			ModelObject = (_region == null) ? (object)_element : _region;
			IsExpanded = true;

			Refresh();
		}

		public bool IsRegion { get { return _region != null; } }
		public IElement Element { get { return _element; } }
		/// <summary>
		/// Element nodes report the active state of their owning region.
		/// </summary>
		public bool IsRegionActive
		{
			get
			{
				if (IsRegion)
					return _region.IsActive;
				else
					return _elementOwnerRegion.IsActive;
			}
		}

		public RegionType RegionType
		{
			// -1 is a sentinel meaning the node has no region, and it is not a defined member of
			// the enum.
			get { return _region == null ? (RegionType)(-1) : _region.Type; }
		}

		public ElementType ElementType
		{
			get { return _element == null ? (ElementType)(-1) : _element.Type; }
		}

		public bool ElementUnbound
		{
			get
			{
				var bindableElement = _element as IBindableElement;
				return bindableElement != null && bindableElement.Unbound;
			}
		}

		public bool IsFormatSet
		{
			// Only formattable elements can report a format, and an empty string counts as not
			// set.
			get { return (_element is IFormattableElement && !string.IsNullOrEmpty(((IFormattableElement)_element).FormatString)); }
		}

		public string Format
		{
			get
			{
				var fieldElement = _element as FieldElement;
				if (fieldElement != null)
					return fieldElement.FormatString;

				var summaryElement = _element as SummaryFieldElement;
				if (summaryElement != null)
					return summaryElement.FormatString;

				return null;
			}
		}

		public bool IsSorted
		{
			get { return (_element is IListElement && ((IListElement)_element).SortDescriptors.Count > 0); }
		}

		public SortDirection SortDirection
		{
			// Only the first sort descriptor's direction is reported. Unsorted nodes report
			// Ascending.
			get { return IsSorted ? ((IListElement)_element).SortDescriptors[0].SortDirection : SortDirection.Ascending; }
		}

		public bool IsVisualFormatOverrides
		{
			get
			{
				return _element != null && _element.VisualFormatOverrides != null && _element.VisualFormatOverrides.Count > 0;
			}
		}

		public string Name
		{
			get { return _element == null ? null : _element.Name; }
		}
		public bool HasName { get { return !string.IsNullOrEmpty(Name); } }

		public bool Invert { get { return _element is IfElement && ((IfElement)_element).Invert; } }
		public bool Unbound { get { return _element is IBindableElement && ((IBindableElement)_element).Unbound; } }

		public string Caption
		{
			get
			{
				if (IsRegion)
					return _region.Name;

				string caption = "";
				var boundElement = _element as IBindableElement;
				// Only bound elements with a binding produce a source prefix and a path, and
				// unbound ones fall through to the label branch.
				if (boundElement != null && !boundElement.Unbound && boundElement.ValueBinding != null)
				{
					var ds = boundElement.ValueBinding.Source as Model.Data.DataSource;

					// The source name is added as a prefix only when it is not the usual source:
					// under AX, any section other than MainData; under other products, any source
					// that is not the default.
					if (ProductInfo.This.Id == ProductId.CyledexAx && ds != null && ds.AxDataSectionType != Cyledex.Word.AddIn.Model.Data.AxDataSectionType.MainData
						||
						ProductInfo.This.Id != ProductId.CyledexAx && ds != null && !ds.IsDefault)
					{
						// For example, a GeneralData source named Orders with path Customer.Name
						// gives "[Orders] Customer.Name".
						caption = "[" + ((Model.Data.DataSource)boundElement.ValueBinding.Source).Name + "] ";
					}
						

					if (!string.IsNullOrEmpty(boundElement.ValueBinding.Path))
						caption += boundElement.ValueBinding.Path;
				}
				else if (_element is LabelElement)
				{
					var labelElement = (LabelElement)_element;
					if(labelElement.Value != null)
						caption = labelElement.Value.LabelName ?? labelElement.Value.Code;
				}

				// Trim drops the prefix's trailing space when there is no path, so "[Orders] "
				// becomes "[Orders]".
				return caption.Trim();
			}
		}

		public override string Text { get { return Caption; } }

		protected override void OnRefresh()
		{
			// Children are rebuilt from scratch, and each new child builds its own subtree in its
			// constructor.
			Children.Clear();
			if (IsDummyRoot)
				foreach (IRegion region in _regionList)
					Children.Add(new DocumentStructureItemViewModel(null, region, null));
			else if (IsRegion)
				foreach (IElement element in _region.Elements)
					Children.Add(new DocumentStructureItemViewModel(null, null, element));
			else
				foreach (IElement element in _element.Children)
					Children.Add(new DocumentStructureItemViewModel(null, null, element));
		}

		private void Region_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// An empty property name raises change notification for all properties, because any
			// model change can affect the caption, the flags and the icons.
			OnPropertyChanged("");
		}

		private void Element_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged("");
		}

		public void Dispose()
		{
			if (_region != null)
				_region.PropertyChanged -= Region_PropertyChanged;

			if (_element != null)
				_element.PropertyChanged -= Element_PropertyChanged;

			if (_elementOwnerRegion != null)
				_elementOwnerRegion.PropertyChanged -= Region_PropertyChanged;

			// Children are disposed recursively so that every node in the subtree drops its model
			// subscriptions.
			foreach (DocumentStructureItemViewModel ds in Children)
				ds.Dispose();
		}

		private RegionList _regionList;
		private IRegion _region;
		private IElement _element;
		private IRegion _elementOwnerRegion;
	}
}
