using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Cyledex.Word.AddIn.Model.Data;
using Cyledex.Xml;

namespace Cyledex.Word.AddIn.Model
{
    using Word = Microsoft.Office.Interop.Word;

    internal interface IElement : IBusinessObject
    {
        ElementType Type { get; }
        string Id { get; }
        string GlobalId { get; }
        string Name { get; set; }
        AddInDocument OwnerAddInDocument { get; set; }
        IRegion OwnerRegion { get; set; }
        IElement ParentElement { get; set; }
        ElementList Children { get; }
        Word.ContentControl ElementControl { get; }
        VisualFormatOverrideList VisualFormatOverrides { get; }
        bool ShouldDataContextExist { get; }
        void AttachToElementControl(string id);
        SchemaObject GetProvidingDataContext();
        IEnumerable<IBindingSource> GetAllPossibleBindingSources();
        void Serialize(XElement xElement);
        void Deserialize(XElement xElement);
        void RepairBindings();
        void Validate();
    }

    internal interface IBindableElement : IElement
    {
        IBinding ValueBinding { get; set; }
        bool Unbound { get; set; }
    }

    internal interface IListElement : IBindableElement
    {
        SortDescriptorList SortDescriptors { get; }
        SchemaObject GetListItemBindingSourceSchemaObject();
    }

    internal interface IFormattableElement : IElement
    {
        string FormatString { get; set; }
    }

    /// <summary>
    /// Base of the template elements: one Word content control (by its id) and the element's definition, kept in the
    /// template's XML part and restored from it.
    /// </summary>
    internal abstract class ElementBase<T> : BusinessObject<T>, IElement where T : ElementBase<T>
    {
        private string _name;
        private readonly ElementList _children;

        protected ElementBase()
        {
            _children = new ElementList(this);
        }

        public abstract ElementType Type { get; }

        public string Id { get; private set; }

        public string GlobalId { get; private set; }

        public AddInDocument OwnerAddInDocument { get; set; }

        public IRegion OwnerRegion { get; set; }

        public IElement ParentElement { get; set; }

        public ElementList Children => _children;

        public VisualFormatOverrideList VisualFormatOverrides { get; } = new VisualFormatOverrideList();

        protected bool IsDeserializing { get; private set; }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                    return;
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>The content control the element stands on, found by its id; null once it is gone.</summary>
        public Word.ContentControl ElementControl => OwnerAddInDocument?.FindContentControl(Id);

        /// <summary>An element inside another one that provides data gets its data context from it.</summary>
        public bool ShouldDataContextExist => DataContext.FindProvider(this) != null;

        public void AttachToElementControl(string id)
        {
            Id = id;
            GlobalId = ModelHelper.GetElementGlobalId(OwnerAddInDocument, id);
        }

        public virtual SchemaObject GetProvidingDataContext() => SchemaObject.Null;

        /// <summary>The element's data context (when it has one) and the document's data sources.</summary>
        public IEnumerable<IBindingSource> GetAllPossibleBindingSources()
        {
            var sources = new List<IBindingSource>();
            if (ShouldDataContextExist)
                sources.Add(new DataContext(this));
            sources.AddRange(OwnerAddInDocument.DataSources);
            return sources;
        }

        /// <summary>Shows the text in the content control, or the placeholder when there is none.</summary>
        protected void SetElementControlText(string text, string placeholderText)
        {
            var control = ElementControl;
            if (control == null)
                return;
            if (string.IsNullOrEmpty(text))
            {
                control.SetPlaceholderText(Text: placeholderText);
                control.Range.Text = "";
            }
            else
                control.Range.Text = text;
        }

        public void Serialize(XElement xElement)
        {
            xElement.AddAttribute("Id", Id);
            xElement.AddAttribute("Type", (int)Type);
            if (!string.IsNullOrEmpty(Name))
                xElement.AddAttribute("Name", Name);
            OnSerialize(xElement);
        }

        public void Deserialize(XElement xElement)
        {
            IsDeserializing = true;
            try
            {
                OnDeserialize(xElement);
            }
            finally
            {
                IsDeserializing = false;
            }
            Validate();
        }

        protected virtual void OnSerialize(XElement xElement)
        {
            if (VisualFormatOverrides.Count == 0)
                return;
            XElement overridesElement = xElement.AddElement("VisualFormatOverrides");
            foreach (var vfo in VisualFormatOverrides)
            {
                XElement vfoElement = overridesElement.AddElement("VisualFormatOverride");
                if (vfo.TargetWordObject != null)
                    vfoElement.AddAttribute("TargetWordObjectType", (int)vfo.TargetWordObject.Type);
                if (vfo.FormatProperty != null)
                    vfoElement.AddAttribute("FormatProperty", (int)vfo.FormatProperty.Code);
                if (vfo.Binding != null)
                    BindingManager.SerializeBinding(vfoElement, vfo.Binding, "Binding");
            }
        }

        protected virtual void OnDeserialize(XElement xElement)
        {
            Name = xElement.GetAttributeString("Name");
            foreach (XElement vfoElement in xElement.XPathSelectElements("VisualFormatOverrides/VisualFormatOverride"))
            {
                var vfo = new VisualFormatOverride(this);
                var targetType = vfoElement.GetAttributeEnum<TargetWordObjectType>("TargetWordObjectType");
                if (targetType != null)
                    vfo.TargetWordObject = TargetWordObject.Get(targetType.Value);
                var code = vfoElement.GetAttributeEnum<FormatPropertyCode>("FormatProperty");
                if (code != null)
                    vfo.FormatProperty = FormatProperty.TryGetFromCode(code.Value);
                vfo.Binding = BindingManager.DeserializeBinding(this, vfoElement, "Binding");
                VisualFormatOverrides.Add(vfo);
            }
        }

        /// <summary>Copies the definition of another element of the same kind (bindings follow this element).</summary>
        public void CopyFrom(T sourceElement) => OnCopyFrom(sourceElement);

        protected virtual void OnCopyFrom(T sourceElement)
        {
            Name = sourceElement.Name;
        }

        public void RepairBindings() => OnRepairBindings();

        protected virtual void OnRepairBindings()
        {
            foreach (var vfo in VisualFormatOverrides)
                if (vfo.Binding != null)
                    vfo.Binding = vfo.Binding.Repair();
        }

        /// <summary>Re-checks the nested elements, whose data context may have changed with this element.</summary>
        protected void ValidateChildren()
        {
            foreach (IElement child in Children)
            {
                child.RepairBindings();
                child.Validate();
            }
        }
    }

    internal class VisualFormatOverrideList : ObservableCollection<VisualFormatOverride>
    {
    }

    /// <summary>The elements of a region or the children of an element, in document order.</summary>
    internal class ElementList : ObservableCollection<IElement>
    {
        public ElementList(IElement owner)
        {
            Owner = owner;
        }

        public IElement Owner { get; private set; }
    }

    internal class SortDescriptor : BusinessObject<SortDescriptor>
    {
        private SortDirection _sortDirection = SortDirection.Ascending;
        private IBinding _binding;

        public SortDirection SortDirection
        {
            get { return _sortDirection; }
            set
            {
                if (_sortDirection == value)
                    return;
                _sortDirection = value;
                OnPropertyChanged(nameof(SortDirection));
            }
        }

        public IBinding Binding
        {
            get { return _binding; }
            set
            {
                if (_binding == value)
                    return;
                _binding = value;
                OnPropertyChanged(nameof(Binding));
            }
        }

        protected override void SetValidationRules()
        {
            base.SetValidationRules();
            AddValidationRule(nameof(Binding), ValidationRule_Binding);
        }

        private static bool ValidationRule_Binding(SortDescriptor target, ValidationContext context)
        {
            if (target.Binding == null || string.IsNullOrEmpty(target.Binding.Path))
            {
                context.Message = "The sort path is not set.";
                return false;
            }
            if (target.Binding.GetResult().IsErroneous)
            {
                context.Message = "The sort path is invalid and does not yield a result.";
                context.Severity = Severity.Error;
                return false;
            }
            return true;
        }
    }

    internal class SortDescriptorList : ObservableCollection<SortDescriptor>
    {
        public SortDescriptorList(IListElement owner)
        {
            Owner = owner;
        }

        public IListElement Owner { get; private set; }
    }

    /// <summary>A label chosen for a label element: its name, code and the data section it was taken from.</summary>
    internal class LabelValue
    {
        public LabelValue(string labelName, AxDataSectionType dataSectionType, string dataXPath, string code, bool isCodeManuallyEntered)
        {
            LabelName = labelName;
            DataSectionType = dataSectionType;
            DataXPath = dataXPath;
            Code = code;
            IsCodeManuallyEntered = isCodeManuallyEntered;
        }

        public string LabelName { get; private set; }
        public AxDataSectionType DataSectionType { get; private set; }
        public string DataXPath { get; private set; }
        public string Code { get; private set; }
        public bool IsCodeManuallyEntered { get; private set; }
    }

    /// <summary>The Word object a visual format override applies to; one shared instance per kind.</summary>
    internal class TargetWordObject
    {
        private static readonly Dictionary<TargetWordObjectType, TargetWordObject> _all = Enum.GetValues(typeof(TargetWordObjectType)).Cast<TargetWordObjectType>()
            .ToDictionary(t => t, t => new TargetWordObject(t));

        private TargetWordObject(TargetWordObjectType type)
        {
            Type = type;
        }

        public TargetWordObjectType Type { get; private set; }

        public static TargetWordObject Get(TargetWordObjectType type) => _all[type];

        public override string ToString() => Type.ToString();
    }

    public enum FormatPropertyType
    {
        Any = 0
    }

    #region Element kinds

    internal class FieldElement : BindableElement<FieldElement>, IFormattableElement
    {
        private string _formatString;

        public override ElementType Type => ElementType.Field;

        public string FormatString
        {
            get { return _formatString; }
            set
            {
                if (_formatString == value)
                    return;
                _formatString = value;
                OnPropertyChanged(nameof(FormatString));
            }
        }

        protected override void OnSerialize(XElement xElement)
        {
            base.OnSerialize(xElement);
            if (!string.IsNullOrEmpty(_formatString))
                xElement.AddAttribute("FormatString", _formatString);
        }

        protected override void OnDeserialize(XElement xElement)
        {
            base.OnDeserialize(xElement);
            _formatString = xElement.GetAttributeString("FormatString");
        }

        protected override void OnCopyFrom(FieldElement sourceElement)
        {
            base.OnCopyFrom(sourceElement);
            FormatString = sourceElement.FormatString;
        }
    }

    internal class SummaryFieldElement : BindableElement<SummaryFieldElement>, IFormattableElement
    {
        private string _formatString;

        public override ElementType Type => ElementType.SummaryField;

        public string FormatString
        {
            get { return _formatString; }
            set
            {
                if (_formatString == value)
                    return;
                _formatString = value;
                OnPropertyChanged(nameof(FormatString));
            }
        }

        protected override void OnSerialize(XElement xElement)
        {
            base.OnSerialize(xElement);
            if (!string.IsNullOrEmpty(_formatString))
                xElement.AddAttribute("FormatString", _formatString);
        }

        protected override void OnDeserialize(XElement xElement)
        {
            base.OnDeserialize(xElement);
            _formatString = xElement.GetAttributeString("FormatString");
        }
    }

    internal class GroupElement : ListElementBase<GroupElement>
    {
        public override ElementType Type => ElementType.Group;
    }

    internal class ImageElement : BindableElement<ImageElement>
    {
        public override ElementType Type => ElementType.Image;
    }

    internal class IfElement : BindableElement<IfElement>
    {
        private bool _invert;

        public override ElementType Type => ElementType.If;

        public bool Invert
        {
            get { return _invert; }
            set
            {
                if (_invert == value)
                    return;
                _invert = value;
                OnPropertyChanged(nameof(Invert));
            }
        }

        protected override void OnSerialize(XElement xElement)
        {
            base.OnSerialize(xElement);
            if (_invert)
                xElement.AddAttribute("Invert", _invert);
        }

        protected override void OnDeserialize(XElement xElement)
        {
            base.OnDeserialize(xElement);
            _invert = xElement.GetAttributeBoolean("Invert") ?? false;
        }
    }

    internal class HyperlinkElement : BindableElement<HyperlinkElement>
    {
        public override ElementType Type => ElementType.Hyperlink;
    }

    internal class SubDocumentElement : BindableElement<SubDocumentElement>
    {
        public override ElementType Type => ElementType.SubDocument;
    }

    internal class BarcodeElement : BindableElement<BarcodeElement>
    {
        public override ElementType Type => ElementType.Barcode;
    }

    internal class VarElement : BindableElement<VarElement>
    {
        public override ElementType Type => ElementType.Var;

        protected override bool IsNameAlwaysRequired => true;
    }

    /// <summary>Provides the result of its binding as the data context of the elements inside it.</summary>
    internal class ContextElement : BindableElement<ContextElement>
    {
        public override ElementType Type => ElementType.Context;

        public override SchemaObject GetProvidingDataContext()
        {
            if (Unbound || ValueBinding == null || ValueBinding.Source == null)
                return SchemaObject.Null;
            return ValueBinding.GetResult();
        }
    }

    #endregion

    #region Regions

    internal interface IRegion : INotifyPropertyChanged
    {
        string Name { get; }
        RegionType Type { get; }
        bool IsActive { get; }
        ElementList Elements { get; }
        RegionContentControlContainer ContentControlContainer { get; }
        void RefreshIsActive();
    }

    internal class RegionList : ObservableCollection<IRegion>
    {
        /// <summary>Every element of every region, depth first.</summary>
        public IEnumerable<IElement> GetTreeElements()
        {
            return this.SelectMany(r => Flatten(r.Elements));
        }

        private static IEnumerable<IElement> Flatten(IEnumerable<IElement> elements)
        {
            return elements.SelectMany(e => new[] { e }.Concat(Flatten(e.Children)));
        }
    }

    /// <summary>The content controls of a region's story that stand for elements.</summary>
    internal class RegionContentControlContainer
    {
        private readonly AddInDocument _addInDocument;

        public RegionContentControlContainer(AddInDocument addInDocument)
        {
            _addInDocument = addInDocument;
        }

        public IEnumerable<Word.ContentControl> AllContentControls =>
            _addInDocument.WordDocument.StoryRanges[Word.WdStoryType.wdMainTextStory].ContentControls.Cast<Word.ContentControl>()
                .Where(cc => ModelHelper.GetElementType(cc.Title) != null).ToArray();
    }

    #endregion
}

namespace Cyledex.Word.AddIn.Model.Data
{
    /// <summary>The data context of an element: what the nearest enclosing element that provides data gives.</summary>
    internal class DataContext : IElementOwnedBindingSource
    {
        public DataContext(IElement element)
        {
            Element = element;
        }

        public IElement Element { get; private set; }

        /// <summary>The nearest enclosing element that provides a data context.</summary>
        internal static IElement FindProvider(IElement element)
        {
            for (var parent = element.ParentElement; parent != null; parent = parent.ParentElement)
                if (!parent.GetProvidingDataContext().IsNull)
                    return parent;
            return null;
        }

        public DataKind DataKind => SchemaObject.IsNull ? DataKind.DotNetObject : SchemaObject.DataKind;

        public SchemaObject SchemaObject => FindProvider(Element)?.GetProvidingDataContext() ?? SchemaObject.Null;

        public string Name => "Data Context";

        bool IBindingSource.IsDataContext => true;

        public IElementOwnedBindingSource CopyForElement(IElement element) => new DataContext(element);

        public override string ToString() => Name;
    }
}
