using System.Collections.Generic;
using System.Linq;
using Cyledex.ClrTypeSystem.Metadata;
using Cyledex.Word.AddIn.Model.Data.Xml;

namespace Cyledex.Word.AddIn.ViewModels
{
    /// <summary>Tree nodes whose trees mix node kinds: children of any node class, text shown per node.</summary>
    public abstract class TreeNodeViewModelBase : TreeNodeViewModelBase<TreeNodeViewModelBase>
    {
        protected TreeNodeViewModelBase(object modelObject)
        {
            ModelObject = modelObject;
        }

        public new virtual string Text => ModelObject?.ToString();
    }

    /// <summary>The root of a .NET type's member tree: a node per member, loaded to the given depth (-1: two levels).</summary>
    internal class NetTypeViewModel : TreeNodeViewModelBase
    {
        private readonly TypeInfo _type;
        private readonly int _depth;
        private readonly bool _showPublicProperties;

        public NetTypeViewModel(TypeInfo type, int deepLevel, bool showPublicProperties, bool showIndexers)
            : base(null)
        {
            _type = type;
            _depth = deepLevel == -1 ? 2 : deepLevel;
            _showPublicProperties = showPublicProperties;
            ModelObject = type;
            IsDummyRoot = true;
            Refresh();
        }

        public TypeInfo Type => _type;

        protected override void OnRefresh()
        {
            foreach (var child in NetTypeMemberViewModel.CreateChildren(_type, null, _depth, _showPublicProperties))
                Children.Add(child);
        }
    }

    /// <summary>A member of a .NET type; a collection member shows its item type's members below it.</summary>
    internal class NetTypeMemberViewModel : TreeNodeViewModelBase
    {
        private readonly NetTypeMemberViewModel _parentMember;
        private int _depth;
        private readonly bool _showPublicProperties;

        private NetTypeMemberViewModel(MemberInfo member, NetTypeMemberViewModel parentMember, int depth, bool showPublicProperties)
            : base(parentMember)
        {
            Member = member;
            _parentMember = parentMember;
            _depth = depth;
            _showPublicProperties = showPublicProperties;
            ModelObject = member;
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "IsExpanded" && IsExpanded && _depth < 2)
                {
                    _depth = 2;
                    Refresh();
                }
            };
            Refresh();
        }

        public MemberInfo Member { get; private set; }

        public override string Text => Member.Name;

        internal static IEnumerable<NetTypeMemberViewModel> CreateChildren(TypeInfo type, NetTypeMemberViewModel parent, int depth, bool showPublicProperties)
        {
            if (type == null || depth == 0)
                return new NetTypeMemberViewModel[0];
            if (type.IsCollection && type.CollectionItemType != null)
                type = type.CollectionItemType;
            return type.Members.Where(m => showPublicProperties || m.Kind == MemberKind.Property).OrderBy(m => m.Name)
                .Select(m => new NetTypeMemberViewModel(m, parent, depth - 1, showPublicProperties)).ToArray();
        }

        /// <summary>The binding path from the root type: member names joined by '.'.</summary>
        public string GetPath() => (_parentMember == null ? "" : _parentMember.GetPath() + ".") + Member.Name;

        protected override void OnRefresh()
        {
            foreach (var child in CreateChildren(Member.Type, this, _depth, _showPublicProperties))
                Children.Add(child);
        }
    }

    /// <summary>A node of an XML schema tree (element or attribute) with the AX label its schema names.</summary>
    internal class DxsObjectViewModel : TreeNodeViewModelBase
    {
        private readonly UserExperienceMode _mode;

        private DxsObjectViewModel(DxsObject dxsObject, UserExperienceMode mode)
            : base(null)
        {
            DxsObject = dxsObject;
            _mode = mode;
            ModelObject = dxsObject;
            Refresh();
        }

        public static IEnumerable<DxsObjectViewModel> Create(IEnumerable<DxsObject> dxsObjects, UserExperienceMode mode)
        {
            return dxsObjects.Select(o => new DxsObjectViewModel(o, mode)).ToArray();
        }

        public DxsObject DxsObject { get; private set; }

        public override string Text => (DxsObject as DxsNode)?.QualifiedName ?? DxsObject.DataType?.Name;

        public bool HasLabel => !string.IsNullOrEmpty(Label);

        /// <summary>The AX label code the schema names for the node, if any.</summary>
        public string Label => (DxsObject as DxsNode)?.LabelReference;

        /// <summary>Attributes first, then child elements; end users do not see the type-system attributes.</summary>
        protected override void OnRefresh()
        {
            var element = DxsObject as DxsElement;
            if (element == null)
                return;
            foreach (var attribute in element.Attributes.Where(a => _mode == UserExperienceMode.Developer || a.Namespace != XsdToDxsConverter._docdtNamespace))
                Children.Add(new DxsObjectViewModel(attribute, _mode));
            foreach (var child in element.Children)
                Children.Add(new DxsObjectViewModel(child, _mode));
        }
    }
}
