/*
 * Wraps schema objects (elements, attributes, values) from a data source's XPath schema as lazily
 * loaded tree items for a schema browser. Static factories build root items from a data source, a
 * set of nodes or an XPath result. Each element item builds its children in OnLoadChildren,
 * sorting them by the user experience mode and marking group-by key attributes. Each item looks up
 * its label in the template's data source package when it is constructed and classifies its
 * content type for binding. An item can also compute its own path, or walk a slash-separated path
 * down the tree to select a node.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyledex.Toolkit.Reporting.Data;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.XPath;
using Cyledex.Toolkit.Reporting.Model.XPath.CyledexXmlSchema;
using Cyledex.Toolkit.Reporting.Model.XPath.ScriptingEngineData;
using Cyledex.Toolkit.Reporting.TemplateManagement;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    /// <summary>
    /// Every child an item creates gets the item's controller, user experience mode and label flag.
    /// </summary>
    internal class DxsObjectViewModel : TreeViewItemViewModel, IDataSchemaNodeViewModel
    {
        /// <summary>
        /// Nodes to flag through IsXpathCurrentDxsNode; the same set instance is handed to each
        /// child created in OnLoadChildren, so a whole subtree shares it.
        /// </summary>
        private HashSet<DxsNode> _xPathCurrentDxsNodes;

        private OfficeTemplateController TemplateController { get; }

        /// <summary>
        /// Private, so items come only from the factories and from OnLoadChildren. The label lookup
        /// runs only for a DxsNode with a non-empty LabelReference; if the package has no such
        /// label, LabelCode is set but Label stays null, so HasReferencedLabel is false.
        /// LabelDisplayName is copied for every DxsNode, whether or not it has a reference.
        /// </summary>
        private DxsObjectViewModel(
            OfficeTemplateController templateController,
            DxsObject dxsObject,
            bool showLabelInfo,
            HashSet<DxsNode> xPathCurrentDxsNodes,
            DxsNodeSpecialRole dxsNodeSpecialRole,
            UserExperienceMode userExperienceMode) : base(dxsObject)
        {
            TemplateController = templateController;
            DxsObject = dxsObject;
            ShowLabelInfo = showLabelInfo;
            _xPathCurrentDxsNodes = xPathCurrentDxsNodes;
            _userExperienceMode = userExperienceMode;
            DxsNodeSpecialRole = dxsNodeSpecialRole;

            if (DxsObject is DxsNode dxsNode)
            {
                if (!string.IsNullOrEmpty(dxsNode.LabelReference))
                {
                    this.LabelCode = dxsNode.LabelReference;

                    if (TemplateController.Template.DataSourcePackage.Labels.TryGetLabel(LabelCode, out var label))
                    {
                        Label = label;
                    }
                }

                LabelDisplayName = dxsNode.LabelText;
            }
        }

        /// <summary>
        /// Lazy iterator: nothing is created until the result is enumerated, and each enumeration
        /// creates new items. It yields nothing when the data source's scripting schema is not an
        /// XPathEngineDataSourceSchema. Roots get no current-node set and the normal role.
        /// </summary>
        public static IEnumerable<DxsObjectViewModel> CreateCollectionForDataSource(OfficeTemplateController templateController, DataSource dataSource, bool showLabelInfo, UserExperienceMode userExperienceMode)
        {
            if (dataSource.ScriptingEngineSchema is XPathEngineDataSourceSchema dataSourceSchema)
            {
                foreach (var xPathDxsNode in dataSourceSchema.RootDxsElements)
                {
                    yield return new DxsObjectViewModel(templateController, xPathDxsNode, showLabelInfo, null, DxsNodeSpecialRole.NormalNode, userExperienceMode);
                }
            }
        }

        /// <summary>
        /// Items are ordered by node Name and created at once into the collection.
        /// </summary>
        public static ObservableCollection<DxsObjectViewModel> CreateCollection(OfficeTemplateController templateController, IEnumerable<DxsNode> dxsNodes, bool showLabelInfo, UserExperienceMode userExperienceMode)
        {
            return new ObservableCollection<DxsObjectViewModel>(dxsNodes
                .OrderBy(dxsn => dxsn.Name)
                .Select(dxsn => new DxsObjectViewModel(templateController, dxsn, showLabelInfo, null, DxsNodeSpecialRole.NormalNode, userExperienceMode)));
        }

        /// <summary>
        /// A scalar result becomes a one-item collection, and a node set goes through
        /// CreateCollection and so is sorted by name. Any other kind gives an empty collection.
        /// </summary>
        public static ObservableCollection<DxsObjectViewModel> CreateCollectionFromResult(OfficeTemplateController templateController, XPathResult result, bool showLabelInfo, UserExperienceMode userExperienceMode)
        {
            switch (result.Kind)
            {
                case XPathResultKind.ScalarValue:
                    return new ObservableCollection<DxsObjectViewModel>()
                    {
                        new DxsObjectViewModel(templateController, result.AsScalarValue, showLabelInfo, null, DxsNodeSpecialRole.NormalNode, userExperienceMode)
                    };
                case XPathResultKind.NodeSet:
                    return CreateCollection(templateController, result.AsNodeSet, showLabelInfo, userExperienceMode);
                default:
                    return new ObservableCollection<DxsObjectViewModel>();
            }
        }

        public DataSchemaNodeViewModelUsage Usage => DataSchemaNodeViewModelUsage.DataSourceSchemaView;

        public DxsObject DxsObject { get; }

        /// <summary>
        /// Throws instead of returning null when the wrapped object is not an element; DxsAttribute
        /// below behaves the same way, so check Kind first.
        /// </summary>
        public DxsElement DxsElement => DxsObject as DxsElement ?? throw new Exception($"{DxsObject.GetType().Name} cannot be converted to 'DxsElement'.");
        
        public DxsAttribute DxsAttribute => DxsObject as DxsAttribute ?? throw new Exception($"{DxsObject.GetType().Name} cannot be converted to 'DxsAttribute'.");

        /// <summary>
        /// Maps the wrapped object's runtime type. Any type other than element, attribute or value
        /// throws, and GetPath and OnLoadChildren read this property.
        /// </summary>
        public DxsObjectViewModelKind Kind
        {
            get
            {
                switch (DxsObject)
                {
                    case DxsElement _: return DxsObjectViewModelKind.Element;
                    case DxsAttribute _: return DxsObjectViewModelKind.Attribute;
                    case DxsValue _: return DxsObjectViewModelKind.Value;
                    default: throw new Exception($"Unexpected DXS node type '{DxsObject.GetType().Name}'.");
                }
            }
        }

        public DxsNodeSpecialRole DxsNodeSpecialRole { get; }

        /// <summary>
        /// One-based position of this attribute among its parent group record's group-by key
        /// fields, so key field index 0 gives 1. It is 0 when the item is not a group-by key
        /// attribute or the name is not found. Throws if a key attribute has no parent or the
        /// parent has no group record info.
        /// </summary>
        public int GroupByKeyFieldNumber
        {
            get
            {
                if (DxsNodeSpecialRole != DxsNodeSpecialRole.GroupByKeyAttribute)
                {
                    return 0;
                }

                var dxsGroupRecordElement = DxsAttribute.Parent;
                if (dxsGroupRecordElement == null)
                {
                    throw new Exception("XML attribute has no parent element.");
                }

                if (dxsGroupRecordElement.GroupRecordInfo == null)
                {
                    throw new Exception("Parent XML element does not represent a group record.");
                }

                if (dxsGroupRecordElement.GroupRecordInfo.TryGetGroupByKeyFieldIndex(DxsAttribute.Name, out var index))
                {
                    return index + 1;
                }

                return 0;
            }
        }

        /// <summary>
        /// Checked in order. For the CyledexAx product, an element gets a special kind from its
        /// XmlSchemaTypeName, or from being an array EDT. Next, complex or group elements are
        /// Complex. Then the .NET DataType picks Number, DateTime, Boolean or Binary. Any other
        /// type, including a null DataType, falls through to Text.
        /// </summary>
        public DxsObjectContentType ContentType
        {
            get
            {
                if (TemplateController.ProductType == ProductType.CyledexAx)
                {
                    if (DxsObject is DxsElement axElement)
                    {
                        switch (axElement.XmlSchemaTypeName)
                        {
                            case "LedgerDimension":
                            case "DefaultDimension":
                            case "Dimension":
                            case "DynamicLedgerAccounts":
                                return DxsObjectContentType.AxDimension;
                            case "Enum":
                            case "UserDefEnum":
                                return DxsObjectContentType.AxEnum;
                        }

                        if (axElement.IsArrayEdt)
                        {
                            return DxsObjectContentType.AxArrayEdt;
                        }
                    }
                }

                if (DxsObject is DxsElement element && (element.ElementContentType == DxsElementContentType.Complex || element.ElementContentType == DxsElementContentType.Group))
                {
                    return DxsObjectContentType.Complex;
                }

                var type = DxsObject.DataType;

                if (type == typeof(byte) ||
                    type == typeof(short) || type == typeof(ushort) ||
                    type == typeof(int) || type == typeof(uint) ||
                    type == typeof(long) || type == typeof(ulong) ||
                    type == typeof(float) ||
                    type == typeof(double) ||
                    type == typeof(decimal))
                {
                    return DxsObjectContentType.Number;
                }

                if (type == typeof(DateTime))
                {
                    return DxsObjectContentType.DateTime;
                }

                if (type == typeof(bool))
                {
                    return DxsObjectContentType.Boolean;
                }

                if (type == typeof(byte[]))
                {
                    return DxsObjectContentType.Binary;
                }

                return DxsObjectContentType.Text;
            }
        }

        public string DataType => DxsObject.DataType != null ? DxsObject.DataType.Name : null;
        public override string Text => Caption;

        /// <summary>
        /// The qualified name for nodes; for any other object it is an empty string, which matches
        /// no non-empty filter text.
        /// </summary>
        public string Caption
        {
            get
            {
                if (this.DxsObject is DxsNode dxsNode)
                {
                    return dxsNode.QualifiedName;
                }

                return string.Empty;
            }
        }

        public bool CanSelectForBindingPath => true;
        public bool HasLabelDisplayName => !string.IsNullOrEmpty(LabelDisplayName);
        public string LabelCode { get; }
        public string LabelDisplayName { get; }
        public bool HasReferencedLabel => Label != null;
        public Cyledex.Toolkit.Reporting.Data.DataSourcePackage.Label Label { get; }
        public bool ShowLabelInfo { get; }

        /// <summary>
        /// False whenever no set was given or the object is not a node.
        /// </summary>
        public bool IsXpathCurrentDxsNode => _xPathCurrentDxsNodes != null && DxsObject is DxsNode && _xPathCurrentDxsNodes.Contains(DxsObject);

        public string GetScriptForCurrentSchemaPath()
        {
            return GetSchemaPath();
        }

        /// <summary>
        /// Climbs Parent links while they are DxsObjectViewModel items to reach the root item, then
        /// asks the root element for the XPath to this item's node. Returns an empty string if the
        /// root wraps something other than an element.
        /// </summary>
        public string GetSchemaPath()
        {
            DxsObjectViewModel dataSourceViewModel = this;
            while (dataSourceViewModel.Parent is DxsObjectViewModel parent)
            {
                dataSourceViewModel = parent;
            }

            if (dataSourceViewModel.DxsObject is DxsElement dxsElement)
            {
                return dxsElement.GetXPath((DxsNode)DxsObject);
            }

            return "";
        }

        public void SelectSchemaPath(string schemaPath)
        {
            var schemaPathParts = schemaPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

            // Matching starts at this item's children, so the path must not name this item itself.
            IEnumerable<DxsObjectViewModel> viewModels = this.Children.Cast<DxsObjectViewModel>().ToArray();
            for (int i = 0; i < schemaPathParts.Length; i++)
            {
                var pathPart = schemaPathParts[i];

                DxsObjectViewModel viewModel;

                if (pathPart[0] == '@')
                {
                    pathPart = pathPart.Substring(1);
                    viewModel = viewModels.SingleOrDefault(vm => vm.DxsObject is DxsAttribute dxsAttribute && dxsAttribute.QualifiedName.Equals(pathPart));
                }
                else
                {
                    viewModel = viewModels.SingleOrDefault(vm =>
                        vm.DxsObject is DxsElement dxsElement && dxsElement.QualifiedName.Equals(pathPart));
                }

                // A part with no match ends the walk silently; parts matched before it stay
                // expanded. SingleOrDefault above throws if two siblings match.
                if (viewModel == null)
                {
                    return;
                }

                if (i == schemaPathParts.Length - 1)
                {
                    viewModel.IsSelected = true;
                    break;
                }
                else
                {
                    viewModel.IsExpanded = true;
                    viewModels = viewModel.Children.Cast<DxsObjectViewModel>();
                }
            }
        }

        /// <summary>
        /// Case-insensitive substring search over Text, so Text "Invoice" with filter "voi" gives
        /// (true, 2, 3). When the filter is absent the index is -1 and doesMatch is false, but the
        /// length is still FilterText.Length.
        /// </summary>
        protected override (bool doesMatch, int filterMatchStart, int filterMatchLength) OnMatchFilter()
        {
            var index = Text.IndexOf(FilterText, StringComparison.InvariantCultureIgnoreCase);
            return (index > -1, index, FilterText.Length);
        }

        public string GetPath(DxsElement bindingSourceDxsElement)
        {
            if (DxsObject is DxsValue)
                return null;

            var vm = this;
            if (vm.Kind == DxsObjectViewModelKind.Element || vm.Kind == DxsObjectViewModelKind.Attribute)
            {
                var node = vm.DxsObject as DxsNode;
                var dxsNodes = new List<DxsNode>();

                while (node.Parent != null)
                {
                    dxsNodes.Add(node);
                    node = node.Parent;
                }

                string path = "";

                dxsNodes.Reverse();
                for (int i = 0; i < dxsNodes.Count; i++)
                {
                    node = dxsNodes[i];
                    if (node is DxsElement)
                    {
                        if (i > 0) path += "/";
                        path += node.QualifiedName;
                    }
                    else if (node is DxsAttribute)
                    {
                        if (i > 0) path += "/";
                        path += "@" + node.QualifiedName;
                    }
                    else
                    {
                        throw new Exception($"Dxs object '{node.GetType()}' not supported.");
                    }
                }

                return path;
            }

            return "";
        }

        /// <summary>
        /// Only elements have children; attributes and values load none. Children are ordered by
        /// SortDxsNodes and share this item's controller, label flag, current-node set and mode.
        /// Each child's role is computed against this element's group record info.
        /// </summary>
        protected override IEnumerable<TreeViewItemViewModel> OnLoadChildren()
        {
            if (Kind == DxsObjectViewModelKind.Element)
            {
                var sortedDxsNodes = SortDxsNodes(((DxsElement)DxsObject).Nodes, DxsElement.GroupRecordInfo);
                foreach (var node in sortedDxsNodes)
                {
                    yield return new DxsObjectViewModel(TemplateController, node, ShowLabelInfo, _xPathCurrentDxsNodes, GetDxsNodeSpecialRole(node), _userExperienceMode);
                }
            }
        }

        /// <summary>
        /// An attribute is a group-by key attribute only when this parent element has group record
        /// info listing the attribute's name as a key field; elements and all other attributes are
        /// normal nodes.
        /// </summary>
        private DxsNodeSpecialRole GetDxsNodeSpecialRole(DxsNode dxsNode)
        {
            if (!(dxsNode is DxsAttribute dxsAttribute))
            {
                return DxsNodeSpecialRole.NormalNode;
            }

            if (DxsElement.GroupRecordInfo != null && DxsElement.GroupRecordInfo.TryGetGroupByKeyFieldIndex(dxsAttribute.Name, out var index))
            {
                return DxsNodeSpecialRole.GroupByKeyAttribute;
            }

            return DxsNodeSpecialRole.NormalNode;
        }

        /// <summary>
        /// Developer mode lists all attributes by Name, then all elements by Name. EndUser mode
        /// delegates to SortDxsNodes_EndUser, and any other mode value throws.
        /// </summary>
        private IEnumerable<DxsNode> SortDxsNodes(IEnumerable<DxsNode> dxsNodes, GroupRecordInfo groupRecordInfo)
        {
            switch (_userExperienceMode)
            {
                case UserExperienceMode.Developer:
                    return
                        dxsNodes.OfType<DxsAttribute>().OrderBy(a => a.Name).Cast<DxsNode>()
                        .Concat(
                            dxsNodes.OfType<DxsElement>().OrderBy(a => a.Name));

                case UserExperienceMode.EndUser:
                    return SortDxsNodes_EndUser(dxsNodes, groupRecordInfo);

                default: throw new InvalidValueException<UserExperienceMode>(_userExperienceMode);
            }
        }

        /// <summary>
        /// With group record info, only the attributes that are group-by key fields are kept, in
        /// key field order, followed by all elements by Name; other attributes do not appear.
        /// Without it, every node is sorted by Name, with attributes and elements mixed.
        /// </summary>
        private IEnumerable<DxsNode> SortDxsNodes_EndUser(IEnumerable<DxsNode> dxsNodes, GroupRecordInfo groupRecordInfo)
        {
            if (groupRecordInfo != null)
            {
                return
                    dxsNodes.OfType<DxsAttribute>()
                        .Where(a => groupRecordInfo.TryGetGroupByKeyFieldIndex(a.Name, out var index)).OrderBy(a => groupRecordInfo.GetGroupByKeyFieldIndex(a.Name)).Cast<DxsNode>()
                        .Concat(
                            dxsNodes.OfType<DxsElement>().OrderBy(a => a.Name));

            }
            else
            {
                return dxsNodes.OrderBy(a => a.Name);
            }
        }

        /// <summary>
        /// Set once in the constructor and passed on to each child, so a whole tree uses one
        /// sorting mode.
        /// </summary>
        private readonly UserExperienceMode _userExperienceMode;
    }
}
