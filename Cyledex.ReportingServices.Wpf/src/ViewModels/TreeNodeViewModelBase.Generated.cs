using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using Cyledex.ReportingServices.Wpf.EntityModel;

namespace Cyledex.ReportingServices.Wpf.ViewModels
{
	// ReSharper disable RedundantTypeArgumentsOfMethod

	#region Main Class

	/// <summary>
	/// Base class that implements <see cref="INotifyPropertyChanged" /> and provides children.
	/// </summary>
	public abstract class TreeNodeViewModelBase<T> : ViewModelBase, ITreeNodeModelView
		where T : TreeNodeViewModelBase<T>
	{
		private string _text;
		private bool _isExpanded;
		private bool _isSelected;

		private bool _canEdit;
		private bool _isInEditMode;
		private int _expandedLevel;

		private ObservableCollection<T> _children;

		/// <summary>
		/// Abstract method to create the children of the current item.
		/// </summary>
		protected abstract void OnRefresh();

		/// <summary>
		/// Constructor that creates the children's collection, listens to its <see cref="INotifyCollectionChanged" /> event and resets the expanded level.
		/// </summary>
		protected TreeNodeViewModelBase()
		{
			// Subscribing before any child is added ensures every child, including those added by
			// OnRefresh, gets its Parent set.
			_children = new ObservableCollection<T>();
			_children.CollectionChanged += Children_CollectionChanged;
			_expandedLevel = 0;
		}

		/// <summary>
		/// Indicates whether the current element is a dummy root.
		/// </summary>
		public bool IsDummyRoot { get; protected set; }

		/// <summary>
		/// The parent of the current element.
		/// </summary>
		public T Parent { get; private set; }

		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				if (_text != value)
				{
					_text = value;
					OnPropertyChanged("Text");
				}
			}
		}

		public bool IsExpanded
		{
			get
			{
				return _isExpanded;
			}
			set
			{
				if (_isExpanded != value)
				{
					_isExpanded = value;
					// Expanding a node expands every ancestor, because each parent's setter
					// repeats this step. Collapsing does not propagate.
					if (_isExpanded && Parent != null)
						Parent.IsExpanded = true;
					OnPropertyChanged("IsExpanded");
				}
			}
		}

		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				if (_isSelected != value)
				{
					_isSelected = value;
					OnPropertyChanged("IsSelected");
				}
			}
		}

		public bool CanEdit
		{
			get
			{
				return _canEdit;
			}
			set
			{
				if (_canEdit != value)
				{
					_canEdit = value;
					OnPropertyChanged("CanEdit");
				}
			}
		}

		public bool IsInEditMode
		{
			get
			{
				return _isInEditMode;
			}
			set
			{
				// When CanEdit is false the value is ignored. Otherwise the node is selected even
				// if the value is unchanged.
				if (!CanEdit)
					return;
				IsSelected = true;
				if (_isInEditMode != value)
				{
					_isInEditMode = value;
					OnPropertyChanged("IsInEditMode");
				}
			}
		}

		/// <summary>
		/// The children of the current item.
		/// </summary>
		public virtual ObservableCollection<T> Children
		{
			get
			{
				return _children;
			}
		}

		/// <summary>
		/// Gets the maximum level of depth in the hierarchy
		/// </summary>
		public int MaxLevel
		{
			get
			{
				// Recomputed on each read by walking the whole subtree. A leaf is 0, and a node
				// whose children are all leaves is 1.
				int max = 0;
				int cMax;
				foreach (T child in Children)
				{
					cMax = child.MaxLevel + 1;
					if (cMax > max)
						max = cMax;
				}
				return max;
			}
		}

		/// <summary>
		/// Expand the hierarchy by one level
		/// </summary>
		public void Expand()
		{
			// The level stops at MaxLevel - 1. For example, with MaxLevel 3 repeated calls give 1,
			// then 2, then stay at 2.
			if (_expandedLevel < MaxLevel - 1)
				_expandedLevel++;
			Expand(_expandedLevel);
		}

		/// <summary>
		/// Expand the tree until that level
		/// </summary>
		/// <param name="levels">The level to expand the tree to</param>
		public void Expand(int levels)
		{
			_expandedLevel = levels;
			IsExpanded = true;
			for (T l = Parent; l != null; l = l.Parent)
				l.IsExpanded = true;
			// With levels 0 only this node and its ancestors expand. Each deeper step goes one
			// generation further.
			if (levels <= 0)
				return;
			foreach (T child in Children)
				child.Expand(levels - 1);
		}

		/// <summary>
		/// Expand all sub levels
		/// </summary>
		public void ExpandAll()
		{
			IsExpanded = true;
			_expandedLevel = MaxLevel - 1;
			foreach (T child in Children)
				child.ExpandAll();
		}

		/// <summary>
		/// Collapse the hierarchy by one level
		/// </summary>
		public void Collapse()
		{
			// Collapses at the current level, then lowers it. The level never drops below -1, and
			// at -1 this node itself collapses.
			Collapse(_expandedLevel);
			if (_expandedLevel >= 0)
				_expandedLevel--;
		}

		/// <summary>
		/// Collapse the tree to a specific level
		/// </summary>
		/// <param name="levels">The level to collapse the tree to</param>
		public void Collapse(int levels)
		{
			// Only nodes at the given depth collapse; nodes above them stay expanded. Descendants
			// keep their own _expandedLevel.
			if (levels > 0)
				foreach (T child in Children)
					child.Collapse(levels - 1);
			else
                IsExpanded = false;
		}

		/// <summary>
		/// Collapse all the child nodes
		/// </summary>
		public void CollapseAll()
		{
			IsExpanded = false;
			_expandedLevel = -1;
			foreach (T child in Children)
				child.CollapseAll();
		}

		public void Refresh()
		{
			// Clearing raises a reset with no new items, so removed children keep their Parent.
			Children.Clear();
			OnRefresh();
		}

		public IList<T> WrapInCollection()
		{
			// Returns a one-item collection holding this node.
			return new ObservableCollection<T>(new[] { (T)this });
		}

		/// <summary>
		/// Find the node that contains the specified object by comparing Model property.
		/// </summary>
		/// <param name="obj">The object that is contained in the Model property that we're looking for</param>
		public T FindByModelObject(object obj)
		{
			// Uses reference equality and a depth-first search, and returns the first match or
			// null.
			if (Model == obj)
				return (T)this;
			foreach (T item in Children)
			{
				T depItem = item.FindByModelObject(obj);
				if (depItem != null)
					return depItem;
			}
			return null;
		}

		public IEnumerable<T> GetDescendentsAndSelf()
		{
			return GetDescendentsAndSelf(null);
		}

		public IEnumerable<T> GetDescendentsAndSelf(Func<T, bool> predicate)
		{
			// Evaluated lazily in pre-order. A node that fails the predicate is skipped, but its
			// descendants are still visited.
			if (predicate == null || predicate((T)this))
				yield return (T)this;
			foreach (T child in _children)
				foreach (T item in child.GetDescendentsAndSelf(predicate))
					yield return item;
		}

		private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Set the parent in the child.
			if (e.NewItems != null)
				foreach (T child in e.NewItems)
					child.Parent = (T)this;
		}
	}

	// ReSharper restore RedundantTypeArgumentsOfMethod

	#endregion
}
