/*
 * Builds a browsable tree of view models over schema nodes and labels. Each node's label comes
 * from its LabelReference when it has one; otherwise it keeps the label passed in. The constructor
 * subscribes to PropertyChanged and calls Refresh, and OnRefresh adds children up to _depth levels
 * below the node. Expanding a node later sets its depth to 2 and refreshes, which fills in further
 * levels on demand. Nodes built from a label section have no schema node, so they never subscribe,
 * refresh or get children.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Cyledex.Word.AddIn.Model.Data;
using Cyledex.Word.AddIn.Model.Data.Xml;
using Cyledex.Word.AddIn.ProductModel;

namespace Cyledex.Word.AddIn.ViewModels
{
	internal class AxLabelViewModel : TreeNodeViewModelBase
	{
		private AxDataSourcePackageManager _axDataSourcePackageManager;

		private DxsNode _dxsNode;
		private AxLabel _label;
		/// <summary>
		/// Levels still to build below this node: 0 makes a leaf, and -1 marks a root element that
		/// has not been given a depth yet.
		/// </summary>
		private int _depth;

		private AxLabelViewModel(AxDataSourcePackageManager dataSourcePackageManager, DxsNode dxsNode, AxLabel label, int depth) :
			base(dxsNode)
		{
			this._axDataSourcePackageManager = dataSourcePackageManager;
			this._dxsNode = dxsNode;
			this._label = label;
			this._depth = depth;

			if (dxsNode != null)
			{
				if (!string.IsNullOrEmpty(dxsNode.LabelReference))
				{
					this._axDataSourcePackageManager.TryGetLabel(dxsNode.LabelReference, out this._label);
				}

				// A root element created with -1 starts expanded with two levels. Root depth 2
				// gives children depth 1 and grandchildren depth 0, and the grandchildren build
				// nothing.
				if (this._dxsNode is DxsElement && this._depth == -1)
				{
					this.IsExpanded = true;
					this._depth = 2;
				}

				// IsExpanded was set above before this subscription, so that change does not run
				// the handler.
				this.PropertyChanged += this.AxLabelViewModel_PropertyChanged;
				
				this.Refresh();
			}
		}

		public static List<AxLabelViewModel> CreateLabelSection(AxDataSourcePackageManager dataSourcePackageManager, string labelSection)
		{
			var list = new List<AxLabelViewModel>();
			
			// Labels are sorted by name and wrapped with no schema node and depth -1.
			foreach (AxLabel label in dataSourcePackageManager.SectionToLabelListMappings[labelSection].OrderBy(l => l.Name))
			{
				list.Add(new AxLabelViewModel(dataSourcePackageManager, null, label, -1));
			}

			return list;
		}

		public static List<AxLabelViewModel> CreateDataSection(AxDataSourcePackageManager dataSourcePackageManager, AxDataSectionType dataSectionType)
		{
			var ds = dataSourcePackageManager.GetDataSourceFromDataSectionType(dataSectionType);

			var list = new List<AxLabelViewModel>();

			var so = ds.SchemaObject;

			// Only entries that are DxsNode become roots.
			foreach (var dxso in so.AsDXS())
			{
				var dxsn = dxso as DxsNode;
				if (dxsn != null)
				{
					list.Add(new AxLabelViewModel(dataSourcePackageManager, dxsn, null, -1));
				}
			}

			return list;
		}

		public DxsNode DxsNode
		{
			get
			{
				return this._dxsNode;
			}
		}

		public DxsObjectContentType ContentType
		{
			get
			{
				if (this._dxsNode == null)
				{
					return DxsObjectContentType.None;
				}

				// The product-specific schema type names are checked first, so they win over the
				// generic element and data type rules below.
				if (ProductInfo.This.Id == ProductId.CyledexAx && this._dxsNode is DxsElement)
				{
					var e = ((DxsElement) this._dxsNode);
					switch (e.XmlSchemaTypeName)
					{
						case "LedgerDimension":
						case "DefaultDimension":
						case "Dimension":
						case "DynamicLedgerAccounts":
							return DxsObjectContentType.AxDimension;

						case "Enum":
							return DxsObjectContentType.AxEnum;
					}
				}

				// Elements with element-only or empty content count as Complex whatever their data
				// type.
				if (this._dxsNode is DxsElement)
				{
					if (((DxsElement) this._dxsNode).ElementContentType == DxsElementContentType.ElementOnly ||
						((DxsElement) this._dxsNode).ElementContentType == DxsElementContentType.Empty)
					{
						return DxsObjectContentType.Complex;
					}
				}

				// Only the listed numeric CLR types count as Number, so an int is Number; any type
				// not matched below, such as string, falls through to Text.
				var type = this._dxsNode.DataType;
				if (type == typeof (byte) ||
					type == typeof (short) ||
					type == typeof (ushort) ||
					type == typeof (int) ||
					type == typeof (uint) ||
					type == typeof (long) ||
					type == typeof (ulong) ||
					type == typeof (float) ||
					type == typeof (double) ||
					type == typeof (decimal))
				{
					return DxsObjectContentType.Number;
				}

				if (type == typeof (DateTime))
				{
					return DxsObjectContentType.DateTime;
				}

				if (type == typeof (bool))
				{
					return DxsObjectContentType.Boolean;
				}

				if (type == typeof (byte[]))
				{
					return DxsObjectContentType.Binary;
				}

				return DxsObjectContentType.Text;
			}
		}

		public override string Text
		{
			get
			{
				string text = this.LabelName;

				if (this._label != null)
				{
					// With a label, a node named "Amount" shows as "Amount (" plus the label code
					// plus ")".
					text = text + " (" + this._label.Code + ")";
				}

				return text;
			}
		}

		public AxLabel Label
		{
			get
			{
				return this._label;
			}
		}

		public string LabelName
		{
			get
			{
				// The schema node's name takes precedence over the label's name.
				if (this._dxsNode != null)
				{
					return this._dxsNode.Name;
				}

				if (this._label != null)
				{
					return this._label.Name;
				}

				return "";
			}
		}

		public bool IsLabelDefined
		{
			get
			{
				return this._label != null;
			}
		}

		public string LabelText
		{
			get
			{
				if (this._label == null)
				{
					return null;
				}

				AxLabelText labelText;
				if (this._axDataSourcePackageManager.TryGetLabelText(this._label, out labelText))
				{
					return labelText.Value;
				}

				return null;
			}
		}

		protected override void OnRefresh()
		{
			if (this._depth == 0)
			{
				return;
			}

			if (this._dxsNode is DxsElement)
			{
				var children = new List<AxLabelViewModel>();
				// Attributes in this namespace are left out of the tree.
				foreach (DxsAttribute a in
					((DxsElement) this._dxsNode).Attributes.Where(a => a.Namespace != "http://www.cyledex.com/datatypes").OrderBy(a => a.Name))
				{
					children.Add(new AxLabelViewModel(this._axDataSourcePackageManager, a, null, this._depth - 1));
				}

				foreach (DxsElement e in ((DxsElement) this._dxsNode).Children.OrderBy(a => a.Name))
				{
					children.Add(new AxLabelViewModel(this._axDataSourcePackageManager, e, null, this._depth - 1));
				}

				// The merged list is re-sorted by display text, so attributes and elements are
				// interleaved. OrderBy is stable, so the earlier per-group name order only settles
				// equal texts.
				children = children.OrderBy(vm => vm.Text).ToList();

				foreach (AxLabelViewModel vm in children)
				{
					this.Children.Add(vm);
				}
			}
		}

		private void AxLabelViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only a change to true reacts; collapsing a node leaves its children as they are.
			if (e.PropertyName == "IsExpanded" && this.IsExpanded)
			{
				this._depth = 2;
				this.Refresh();
			}
		}
	}
}
