using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Word.AddIn.Model.Data.Xml;

namespace Cyledex.Word.AddIn.ViewModels
{
    public enum DxsNodeViewModelKind { ElementType, Attribute }

    public class DxsNodeViewModel : TreeNodeViewModelBase<DxsNodeViewModel>
    {
        private DxsNode _dxsNode;
        private int _depth;

        private DxsNodeViewModel(DxsNode dxsNode, int depth)
        {
            _dxsNode = dxsNode;
            _depth = depth;
            ModelObject = _dxsNode;

            if (Kind == DxsNodeViewModelKind.ElementType && _depth == -1)
            {
                IsExpanded = true;
                _depth = 2;
            }
            PropertyChanged += DxsNodeViewModel_PropertyChanged;
            Refresh();
        }

        public static IEnumerable<DxsNodeViewModel> Create(IEnumerable<DxsObject> dxsNodes)
        {
            return dxsNodes.OfType<DxsNode>().Select(dxsn => new DxsNodeViewModel(dxsn, -1)).ToArray();
        }

        public DxsNode DxsNode { get { return _dxsNode; } }
        public DxsElement DxsElement { get { return _dxsNode as DxsElement; } }
        public DxsAttribute DxsAtrribute { get { return _dxsNode as DxsAttribute; } }

        public DxsNodeViewModelKind Kind
        {
            get
            {
                if (_dxsNode is DxsElement)
                    return DxsNodeViewModelKind.ElementType;

                return DxsNodeViewModelKind.Attribute;
            }
        }

        public string Caption
        {
            get { return _dxsNode.QualifiedName; }
        }

        public string GetPath()
        {
            var vm = this;

            if (vm.Kind == DxsNodeViewModelKind.ElementType || vm.Kind == DxsNodeViewModelKind.Attribute)
            {
                var dxsNode = vm.DxsNode;
                var stack = new List<DxsNode>();
                for (; dxsNode.Parent != null; dxsNode = dxsNode.Parent)
                {
                    stack.Add(dxsNode);
                }
                string result = "";
                stack.Reverse();
                for (int i = 0; i < stack.Count; i++)
                {
                    dxsNode = stack[i];
                    if (dxsNode is DxsElement)
                    {
                        if (i > 0) result += "/";
                        result += dxsNode.QualifiedName;
                    }
                    else if (dxsNode is DxsAttribute)
                    {
                        if (i > 0) result += "/";
                        result += "@" + dxsNode.QualifiedName;
                    }
                    else
                    {
                        throw new Exception(string.Format("Dxs object '{0}' not supported.", dxsNode.GetType()));
                    }
                }
                return result;
            }
            return "";
        }

        protected override void OnRefresh()
        {
            if (_depth == 0)
                return;

            if (Kind == DxsNodeViewModelKind.ElementType)
            {
                foreach (var dxsNode in ((DxsElement)_dxsNode).Attributes.Where(a => a.Namespace != XsdToDxsConverter._docdtNamespace).OrderBy(a => a.Name))
                    Children.Add(new DxsNodeViewModel(dxsNode, _depth - 1));

                foreach (var dxsNode in ((DxsElement)_dxsNode).Children.OrderBy(a => a.Name))
                    Children.Add(new DxsNodeViewModel(dxsNode, _depth - 1));
            }
        }

        private void DxsNodeViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsExpanded" && IsExpanded)
            {
                _depth = 2;
                Refresh();
            }
        }
    }
}
