/*
 * Presents a data-source type as a lazily expanded tree of type and field nodes. A node holds
 * either a type (a root, or the element type of a list) or a field, and its children come from
 * that type's fields sorted by name. _depth limits how many levels are built at once. Expanding a
 * node resets the depth to 2 and refreshes it, so deeper levels appear only on demand. GetPath
 * turns a node's chain of field ancestors into a dotted path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Cyledex.CyledexTypeSystem.Metadata;


namespace Cyledex.Word.AddIn.ViewModels
{
	/// <summary>
	/// View-model for .Net data source type member.
	/// </summary>
	public class DtsTypeMemberViewModel : TreeNodeViewModelBase
	{
		#region Methods

		/// <summary>
		/// Creates a new instance of the view-model.
		/// </summary>
		/// <param name="netType">The data source type.</param>
		/// <param name="field">The data source field.</param>
		/// <param name="depth">The depth</param>
		public DtsTypeMemberViewModel(TypeBase netType, FieldInfo field, int depth, bool fieldTreeOnly)
			: base(null)
		{
			_dtsType = netType;
			_field = field;
			_depth = depth;
			_fieldTreeOnly = fieldTreeOnly;

			// Any node built from a type, including a list's element-type child, is marked as a
			// dummy root.
			IsDummyRoot = _dtsType != null;

			if (_dtsType != null)
			{
				ModelObject = _dtsType;
				// A depth of -1 means the root starts expanded with two levels built.
				if (_depth == -1)
				{
					IsExpanded = true;
					_depth = 2;
				}
			}
			else if (_field != null)
			{
				ModelObject = _field;
			}

			this.PropertyChanged += NetTypeMemberViewModel_PropertyChanged;
			Refresh();
		}

		protected override void OnRefresh()
		{
			if (_dtsType != null)
			{
				FillChildren(_dtsType);
			}
			else if (_field != null)
			{
				FillChildren(_field.FieldType);
			}
		}

		private void FillChildren(TypeBase dtsType)
		{
			// At depth 0 no children are built. For example, a root at depth 2 builds field nodes
			// at depth 1, and those build grandchildren at depth 0, which stay empty until
			// expanded.
			if (_depth == 0)
				return;

			// When fieldTreeOnly is true, list types show no element-type child, so only field
			// nodes appear.
			if (dtsType is ListType && !_fieldTreeOnly) // fields of the list element are accessible only within the list property body
				Children.Add(new DtsTypeMemberViewModel(((ListType)dtsType).ElementType, null, _depth - 1, _fieldTreeOnly));

			var complexType = dtsType as ComplexTypeBase;
			if (complexType != null)
				foreach (FieldInfo field in complexType.Fields.OrderBy(m => m.Name))
					Children.Add(new DtsTypeMemberViewModel(null, field, _depth - 1, _fieldTreeOnly));
		}
		private void NetTypeMemberViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsExpanded")
				if (IsExpanded)
				{
					// Expanding any node makes two more levels available below it.
					_depth = 2;
					Refresh();
				}
		}
		#endregion // Methods

		#region Properties

		public TypeBase DtsType { get { return _dtsType; } }
		public FieldInfo Field { get { return _field; } }
		public string FieldType
		{
			get
			{
				if(_field != null)
					return _field.FieldType.DisplayName;

				if (_dtsType != null)
					return _dtsType.DisplayName;

				return null;
			}
		}

		public DtsTypeMemberViewModelKind Kind
		{
			get
			{
				TypeBase dtsType;

				if (_dtsType != null)
					dtsType = _dtsType;
				else if (_field != null)
					dtsType = _field.FieldType;
				else
					throw new Exception("Invalid 'DtsTypeMemberViewModel' node.");

				// The type checks run in order and the first match wins.
				if (dtsType is ListType)
					return DtsTypeMemberViewModelKind.List;

				if (dtsType is GroupType)
					return DtsTypeMemberViewModelKind.Group;

				if (dtsType is ComplexType)
					return DtsTypeMemberViewModelKind.Object;

				// ReSharper disable once SuspiciousTypeConversion.Global
				var simpleType = (SimpleType) dtsType;
				switch (simpleType.SimpleKind)
				{
					case SimpleTypeKind.Boolean  : return DtsTypeMemberViewModelKind.SimpleBooleanValue;
					case SimpleTypeKind.DateTime : return DtsTypeMemberViewModelKind.SimpleDateTimeValue;
					case SimpleTypeKind.Number   : return DtsTypeMemberViewModelKind.SimpleNumberValue;
					case SimpleTypeKind.Binary   : return DtsTypeMemberViewModelKind.SimpleBinaryValue;
					case SimpleTypeKind.Text     : return DtsTypeMemberViewModelKind.SimpleTextValue;
					default                      : return DtsTypeMemberViewModelKind.Object;
				}
			}
		}

		public bool IsBindingSourceNode { get; set; } // the root node that will be bound to the Document Structure

		public string Category { get; set; }
		public bool IsCategory { get { return !string.IsNullOrEmpty(Category); } }

		public string Caption
		{
			get
			{
				if (_dtsType != null)
					return _dtsType.DisplayName;

				if (_field != null)
					return _field.Name;

				throw new Exception("Invalid node.");
			}
		}
		public override string Text { get { return Caption; } }


		public string GetPath()
		{
			DtsTypeMemberViewModel ret = this;
			List<string> path = new List<string>();
			// The walk stops at the node that has no parent, so the root's own name is never part
			// of the path.
			while (ret.Parent != null)
			{
				string pathElement;
				if (ret.Field != null)
					pathElement = ret.Field.Name;
				else
					throw new Exception("GetPath: Invalid 'DtsTypeMemberViewModel' object.");

				path.Add(pathElement);
				ret = (DtsTypeMemberViewModel)ret.Parent;
			}

			// Names are gathered from leaf to root and then reversed. For example, a leaf Name
			// under a field Customer gives "Customer.Name".
			path.Reverse();
			return string.Join(".", path);
		}

		#endregion // Properties

		#region Fields

		private TypeBase _dtsType;
		private FieldInfo _field;
		private bool _fieldTreeOnly;
		private int _depth;

		#endregion // Fields
	}
}
